using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Step prize page: the prize of each rank step from StepPrizeSys (rows are StepUnit) and the
/// player's own step at the bottom.
/// </summary>
public class UI107_StepPrize : BaseUGUI
{
    public InfiniteScrollSys StepScrollSys;
    public StepUnit SelfUnit;
    public Text SelfInfo;
    public Button BtnClose;

    public override string ResName { get { return "UI107"; } }

    protected override void OnLoadComplete()
    {
        StepScrollSys.Init();
    }

    protected override void InitBtnFunc()
    {
        BtnClose.onClick.AddListener(() => MonoSingleton<UGUIManager>.Inst.CloseUI(UINum, true));
    }

    protected override void OnShow(bool isShow)
    {
        if (!isShow)
            return;
        StepScrollSys.CommonExpand(Singleton<StepPrizeSys>.Inst.GetStepNum());
        StepScrollSys.RefreshData();
        SelfInfo.text = Singleton<StepPrizeSys>.Inst.GetSelfInfo();
        // The own row shows only when the player's step has a prize.
        bool hasSelf = Singleton<StepPrizeSys>.Inst.GetSelfPrizeCount() >= 0;
        SelfUnit.gameObject.SetActive(hasSelf);
        if (hasSelf)
            SelfUnit.UpdateSelfUnit();
    }
}
