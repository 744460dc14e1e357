using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Skill change page: the warrior's skills (ChangeSkillUnit rows), the selected skill with its
/// level, and the skills it can be swapped for, all from ChangeSkillSys.
/// </summary>
public class UI131_ChangeSkill : BaseUGUI
{
    public InfiniteScrollSys SkillScrollSys;
    public InfiniteScrollSys ChangeScrollSys;
    public Text SkillName;
    public Text SkillLv;
    public Text SkillInfo;
    public Image SkillIcon;
    public Text SkillPoint;
    public Button BtnSkillUp;
    public Button BtnClose;

    public override string ResName { get { return "UI131"; } }

    protected override void OnLoadComplete()
    {
        SkillScrollSys.Init();
        ChangeScrollSys.Init();
    }

    protected override void InitBtnFunc()
    {
        BtnSkillUp.onClick.AddListener(() => Singleton<ChangeSkillSys>.Inst.Protocol_SendSkillUp(Singleton<ChangeSkillSys>.Inst.GetClassSkill(Singleton<ChangeSkillSys>.Inst.SelectSkillIdx).Sort));
        BtnClose.onClick.AddListener(() => MonoSingleton<UGUIManager>.Inst.LastPage());
    }

    /// <summary>
    /// Redraws the lists and the selected skill; keepScroll leaves the skill list where it is.
    /// </summary>
    public void ResetUI(bool keepScroll)
    {
        SkillScrollSys.CommonExpand(Singleton<ChangeSkillSys>.Inst.GetSkillCount());
        if (!keepScroll)
            SkillScrollSys.ResetPage();
        SkillScrollSys.RefreshData();
        ChangeScrollSys.CommonExpand(Singleton<ChangeSkillSys>.Inst.GetChangeSkillCount());
        ChangeScrollSys.ResetPage();
        ChangeScrollSys.RefreshData();

        sSkillType skill = Singleton<ChangeSkillSys>.Inst.Skill;
        SkillName.text = skill.ID == 0 ? string.Empty : GText.Get(skill.Name);
        SkillLv.text = Singleton<ChangeSkillSys>.Inst.GetLvString();
        SkillInfo.text = skill.ID == 0 ? string.Empty : GText.Get(skill.Info);
        SkillIcon.sprite = skill.ID == 0 ? null : GFunction.GetSkillIcon(skill.Icon);
        SkillPoint.text = Singleton<GPlayerData>.Inst.SkillPoint.ToString();
    }

    /// <summary>
    /// pageAy[0] is the warrior's index (TrainOverviewSys opens it so); shown alone it is the
    /// player's own character (index 0).
    /// </summary>
    protected override void OnShow(params int[] pageAy)
    {
        Open(pageAy.Length > 0 ? (byte)pageAy[0] : (byte)0);
    }

    protected override void OnShow(bool isShow)
    {
        if (isShow)
            Open(0);
    }

    /// <summary>
    /// Lists the class skills of warrior manIdx with its first skill selected, asks the server
    /// for the skill levels (their reply redraws the page) and draws the page.
    /// </summary>
    void Open(byte manIdx)
    {
        ChangeSkillSys sys = Singleton<ChangeSkillSys>.Inst;
        if (sys.SetSelect(manIdx) && sys.GetSkillCount() > 0)
            sys.SetSelectSkill(0);
        sys.Protocol_SendSkillLv();
        ResetUI(false);
    }
}
