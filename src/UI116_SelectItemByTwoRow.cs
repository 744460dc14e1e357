using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The two-column picker: page 0 lists the servers, page 1 the current scene's branches.
/// SelectItemByTwoRowSys supplies the entries and handles the clicks; each row of the scroll
/// (SelectItemByTwoRowUnit) shows two entries.
/// </summary>
public class UI116_SelectItemByTwoRow : BaseUGUI
{
    public InfiniteScrollSys ItemScrollSys;
    public Button BtnReturn;
    public Button BtnExit;

    public override string ResName { get { return "UI116"; } }

    protected override void OnLoadComplete()
    {
        ItemScrollSys.Init();
    }

    protected override void InitBtnFunc()
    {
        // The picker closes before the system acts, as ClickItem does.
        BtnReturn.onClick.AddListener(() =>
        {
            MonoSingleton<UGUIManager>.Inst.CloseUI(UINum, true);
            Singleton<SelectItemByTwoRowSys>.Inst.ClickReturn();
        });
        BtnExit.onClick.AddListener(() =>
        {
            MonoSingleton<UGUIManager>.Inst.CloseUI(UINum, true);
            Singleton<SelectItemByTwoRowSys>.Inst.ClickExit();
        });
    }

    protected override void OnShow(params int[] pageAy)
    {
        // The type is set before anything else, since every call of the system switches on it.
        Singleton<SelectItemByTwoRowSys>.Inst.SetType(pageAy.Length > 0 ? pageAy[0] : 0);
        int count = Singleton<SelectItemByTwoRowSys>.Inst.GetCount();
        ItemScrollSys.CommonExpand((count + 1) / 2);
        ItemScrollSys.MoveToSomeOneForOneUnit(0);
        ItemScrollSys.RefreshData();
    }
}
