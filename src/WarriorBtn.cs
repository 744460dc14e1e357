using UnityEngine;
using UnityEngine.UI;
using ResourceManagement;

/// <summary>
/// Own warrior's button in the battle page (UI011): portrait, HP and SP bars, the next skill's
/// name, the ultimate-ready effect and the dead mark. Pooled by UI011.
/// </summary>
public class WarriorBtn : MonoBehaviourEx, IRecycled
{
    public Button Btn;
    public Image Icon;
    public Image HpBar;
    public Image SpBar;
    public Text SkillName;
    public GameObject UltEffect;
    public GameObject DieMask;

    int mDataId = -1;
    public int DataId { get { return mDataId; } }

    /// <summary>
    /// hp and sp are fractions of full (0..1).
    /// </summary>
    public void Init(int dataId, float hp, float sp, ushort modelAppr)
    {
        mDataId = dataId;
        BattleManData man = MonoSingleton<BattleSys>.Inst.GetBattleManData(dataId);
        if (man != null)
            Icon.sprite = GFunction.GetWarriorIcon(man.WarrorID);
        Icon.gameObject.SetActive(modelAppr != 0 || man != null);
        SetHp(hp);
        SetSp(sp);
        SetSkill(string.Empty, 0, false);
        ShowUltEffect(0);
        DieMask.SetActive(false);
        SetBtnCanClick(true);
        Btn.onClick.RemoveAllListeners();
        // Picks this warrior as the target of the skill being chosen.
        Btn.onClick.AddListener(() => MonoSingleton<BattleSys>.Inst.SelectTarget(mDataId));
    }

    public void SetBtnCanClick(bool canClick)
    {
        Btn.interactable = canClick;
    }

    public void SetHp(float value)
    {
        HpBar.fillAmount = Mathf.Clamp01(value);
    }

    public void SetSp(float value)
    {
        SpBar.fillAmount = Mathf.Clamp01(value);
    }

    /// <summary>
    /// An empty name hides the label; a rotated skill (changed by another warrior's skill) is shown
    /// tilted so it stands out.
    /// </summary>
    public void SetSkill(string skillName, byte useType, bool isRotate)
    {
        SkillName.text = skillName;
        SkillName.gameObject.SetActive(!string.IsNullOrEmpty(skillName));
        SkillName.transform.localEulerAngles = isRotate ? new Vector3(0f, 0f, 10f) : Vector3.zero;
    }

    /// <summary>
    /// Any positive count shows the ultimate-ready effect.
    /// </summary>
    public void ShowUltEffect(int count)
    {
        UltEffect.SetActive(count > 0);
    }

    public void DieHandle()
    {
        SetHp(0f);
        SetSp(0f);
        ShowUltEffect(0);
        SetSkill(string.Empty, 0, false);
        DieMask.SetActive(true);
        SetBtnCanClick(false);
    }

    public void DoReset()
    {
        mDataId = -1;
    }

    public void DoClear()
    {
        Btn.onClick.RemoveAllListeners();
        mDataId = -1;
    }
}
