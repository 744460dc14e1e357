/*
 * Shows a skill detail popup. The page array gives a hint kind, a skill number and a level.
 * SetInfo fills the name, icon, range, cooldown, description and rank from the skill table, and
 * resizes the window depending on whether the change-skill button is shown.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI039_SkillShow : BaseUGUI
{
    public RectTransform mWindow;
    public Text Name;
    public Image BG;
    public Image Pic;
    public Text Lv;
    public Text Range;
    public Text CD;
    public Text Msg;
    public Image LvRank;
    public Button AllBtn;
    public Button Btn;

    enum ESkillHintKind
    {
        None,
        ChangeHint         //更换技能的提示
    }

    ESkillHintKind mShowType = ESkillHintKind.None;
    ushort mSkillNo;
    ushort mSkillLv;

    void SetInfo(int showType, int skillno, int skilllv)
    {
        sSkillType sst = Singleton<GData>.Inst.GetSkillData((ushort)skillno);

        // A skill ID of 0 marks a number with no table entry, so the popup closes without filling
        // anything.
        if (sst.ID == 0)
        {
            //啥都木有配置，直接关掉就得了
            OnClick_CloseUI();
            return;
        }

        mShowType = EnumUtil.ToEnum<ESkillHintKind>(showType);
        mSkillNo = (ushort)skillno;
        mSkillLv = (ushort)skilllv;
        Name.text = GText.Get(sst.Name);
        BG.color = GColor.GetSkillBGColor(sst.UseType);
        Pic.sprite = GFunction.GetSkillIcon(sst.Icon);
        Lv.text = skilllv.ToString();
        Range.text = string.Format(GText.Get(21450), GText.Get(sst.RangeInfo));
        // A zero cooldown shows a fixed text instead of the formatted cooldown value.
        if (sst.CountDown == 0)
        {
            CD.text = GText.Get(69981);
        }
        else
        {
            CD.text = string.Format(GText.Get(21451), sst.CountDown.ToString());
        }
        Msg.text = Singleton<WarriorSys>.Inst.GetSkillInfoStr(mSkillNo, mSkillLv);
        // Rank icons are looked up one-based, so rank 0 requests icon 1.
        LvRank.sprite = GFunction.GetLvRankIcon((byte)(sst.Rank + 1));

        // Without the change hint the window is 340 tall and shows only AllBtn; ChangeHint also
        // shows Btn and grows the window to 401.4.
        if (mShowType == ESkillHintKind.None)
        {
            Btn.gameObject.SetActive(false);
            AllBtn.gameObject.SetActive(true);
            mWindow.sizeDelta = new Vector2(474.5f, 340f);
        }
        else
        {
            Btn.gameObject.SetActive(true);
            AllBtn.gameObject.SetActive(true);
            mWindow.sizeDelta = new Vector2(474.5f, 401.4f);
        }
    }

    protected override void OnLoadComplete()
    {
        return;
    }

    public void OnClick_CloseUI()
    {
        MonoSingleton<UGUIManager>.Inst.CloseUI(39, true);
    }

    public void OnClick_ChangeSkill()
    {
        OnClick_CloseUI();
        MonoSingleton<UGUIManager>.Inst.NextPage(131);
    }

    protected override void OnShow(bool show)
    {
        // Showing the popup without a page array always displays skill 1 at level 1 with no change
        // hint.
        SetInfo(0, 1, 1);
        return;
    }

    protected override void OnShow(int[] pageAy)
    {
        // Any array other than exactly three values closes the popup instead of being read.
        if (pageAy.Length != 3)
        {
            OnClick_CloseUI();
            return;
        }
        SetInfo(pageAy[0], pageAy[1], pageAy[2]);
        return;
    }

    public override string ResName
    {
        get
        {
            return "UI039";
        }
    }
}
