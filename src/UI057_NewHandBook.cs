/*
 * Shows the new-hand guide: a scroll list sized from NewHandBookSys's title count, plus a title
 * and message text taken from the same system. Showing the page first resets the tips in
 * NewHandBookSys, either to the default or to a page given as two numbers, and then rebuilds the
 * list. Hiding resets the selected kind to -1.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UI057_NewHandBook : BaseUGUI
{
    [SerializeField]
    private InfiniteScrollSys mScrollSys;
    [SerializeField]
    private Text mFunTitle;
    [SerializeField]
    private Text mFunMsg;

    /// <summary>
    /// Exposes the list so code outside this class can reach it.
    /// </summary>
    public InfiniteScrollSys GetLeftKindScroll { get { return this.mScrollSys; } }

    public void OnClick_CloseUI()
    {
        MonoSingleton<UGUIManager>.Inst.ReturnToMainUI();
    }

    public void OnClick_Inquire()
    {
    }

    #region UI setup

    public void SetPageInfo()
    {
        mFunTitle.text = Singleton<NewHandBookSys>.Inst.GetTitle();
        mFunMsg.text = Singleton<NewHandBookSys>.Inst.GetMsg();
    }

    public void ReSetUI()
    {
        // Grows the list to one item per title before refreshing, so RefreshData sees the new
        // count.
        mScrollSys.CommonExpand(Singleton<NewHandBookSys>.Inst.GetTitleListCount());
        mScrollSys.RefreshData();
    }
    #endregion

    #region BaseUGUI overrides
    protected override void OnLoadComplete()
    {
        mScrollSys.Init();
    }
    protected override void OnShow(bool show)
    {
        if(show)
        {
            Singleton<NewHandBookSys>.Inst.InitTips();
            ReSetUI();
        }
        else
        {
            // Puts the left-side selection back to -1 when the page closes, so the next opening
            // starts with no kind picked.
            Singleton<NewHandBookSys>.Inst.LeftSelectKind = -1;
        }
    }

    protected override void OnShow(params int[] pageAy)
    {
        // Only a two-value page array is passed on to InitTips; any other length uses the default
        // tips.
        if (pageAy.Length == 2)
        {
            Singleton<NewHandBookSys>.Inst.InitTips(pageAy);
        }
        else
        {
            Singleton<NewHandBookSys>.Inst.InitTips();
        }
        ReSetUI();
    }

    public override string ResName { get { return "UI057"; } }
    #endregion

}
