using UnityEngine;
using UnityEngine.UI;
using MyIails;

/// <summary>
/// Celebration event page: five day pages of three task tabs each from CelebrationEventSys, the
/// red points of pages with claimable tasks and the final reward button.
/// </summary>
public class UI090_CelebrationEvent : BaseUGUI
{
    public const int PAGE_COUNT = 5;
    public const int TAB_COUNT = 3;

    public GameObject[] PageRedPointAy = new GameObject[PAGE_COUNT];
    public Button[] PageBtnAy = new Button[PAGE_COUNT];
    public Button[] TabBtnAy = new Button[TAB_COUNT];
    public Text[] TabTitleAy = new Text[TAB_COUNT];
    public InfiniteScrollSys m_ActiveEventScrollSys;
    public MultiGroupManager m_btnFinalRewardManager;
    public Button BtnFinalReward;
    public Button BtnClose;

    int m_NowPage;
    int m_NowTab;
    ushort m_KindID;

    public int NowPage { get { return m_NowPage; } }
    public int NowTab { get { return m_NowTab; } }

    public override string ResName { get { return "UI090"; } }

    protected override void OnLoadComplete()
    {
        m_ActiveEventScrollSys.Init();
    }

    protected override void InitBtnFunc()
    {
        for (int i = 0; i < PageBtnAy.Length; i++)
        {
            int page = i;
            PageBtnAy[i].onClick.AddListener(() => OnPageClick(page));
        }
        for (int i = 0; i < TabBtnAy.Length; i++)
        {
            int tab = i;
            TabBtnAy[i].onClick.AddListener(() => OnTabClick(tab));
        }
        BtnFinalReward.onClick.AddListener(() => Singleton<CelebrationEventSys>.Inst.SendFinalRewardReceive());
        BtnClose.onClick.AddListener(() => MonoSingleton<UGUIManager>.Inst.LastPage());
    }

    /// <summary>
    /// Back to the first day page and its first tab.
    /// </summary>
    public void Init()
    {
        m_NowPage = 0;
        m_NowTab = 0;
    }

    public void OnPageClick(int page)
    {
        m_NowPage = page;
        m_NowTab = 0;
        SetTabTitle();
        UpdateActiveEventScrollSystemView(0);
    }

    public void OnTabClick(int tab)
    {
        m_NowTab = tab;
        UpdateActiveEventScrollSystemView(0);
    }

    void SetTabTitle()
    {
        uint[] titles = Singleton<CelebrationEventSys>.Inst.GetEventTitleArray(m_NowPage);
        for (int i = 0; i < TabTitleAy.Length; i++)
        {
            TabTitleAy[i].text = (titles != null && i < titles.Length && titles[i] != 0) ? GText.Get(titles[i]) : string.Empty;
        }
    }

    /// <summary>
    /// A page shows its red point while it holds a task whose reward can be claimed.
    /// </summary>
    public void UpdatePageRedPoint()
    {
        for (int i = 0; i < PageRedPointAy.Length; i++)
        {
            PageRedPointAy[i].SetActive(Singleton<CelebrationEventSys>.Inst.GetPageRedPointState(m_KindID, i));
        }
    }

    /// <summary>
    /// Lists the tasks of the current page and tab and scrolls to row moveTo.
    /// </summary>
    public void UpdateActiveEventScrollSystemView(int moveTo)
    {
        int count = Singleton<CelebrationEventSys>.Inst.GetActiveEventDataListCount(m_NowPage, m_NowTab);
        m_ActiveEventScrollSys.CommonExpand(count);
        // the expansion leaves only the controller's listener: the rows are filled here after it
        m_ActiveEventScrollSys.onUpdateItem.AddListener(FillEventUnit);
        if (count > 0)
            m_ActiveEventScrollSys.MoveToSomeOneForOneUnit(Mathf.Clamp(moveTo, 0, count - 1));
        m_ActiveEventScrollSys.RefreshData();
    }

    /// <summary>
    /// Row index of the tab: the task in that place of the page's order (claimable first), with its
    /// prize row's text, its count, its prizes' icons, its state and its claim.
    /// </summary>
    void FillEventUnit(int index, GameObject go)
    {
        CelebrationEventSys sys = Singleton<CelebrationEventSys>.Inst;
        sSimpleActiveEventSequence[] order = sys.GetActiveEventDataArray(m_NowPage);
        int k = m_NowTab * 10 + index;
        if (order == null || k >= order.Length || order[k].ID == 0 || !go.activeSelf)
            return;
        ActiveEventUnit unit = go.GetComponent<ActiveEventUnit>();
        sActiveEventData data = sys.GetActiveEventData(order[k].ID);
        sActData act = Singleton<GData>.Inst.GetFirstActDataByID(data.ID / 100);
        uint explan = Singleton<GData>.Inst.GetActPrize(act.PrizeID).InfoAy[data.ID % 100 / 10 * 10 + data.ID % 10].Explan;
        unit.ID = data.ID;
        unit.Title = string.Format(GText.Get(explan), data.ProgressRate[1]);
        unit.ProgressRate = string.Format("{0}/{1}", data.ProgressRate[0], data.ProgressRate[1]);
        RewardSys.sRewardInfo[] reward = Singleton<RewardSys>.Inst.GetRewardDataNoSort(Singleton<GData>.Inst.GetPrize(data.RewardID).Reward);
        for (int i = 0; i < unit.m_ItemReward.Length; i++)
        {
            if (i < reward.Length)
                ItemIconManager.ProcessReward(ref unit.m_ItemReward[i], reward[i], false, false);
            else
                ItemIconManager.ProcessClose(ref unit.m_ItemReward[i]);
        }
        unit.ShowBtn(data.GetFlag);
        unit.SetClickEvent(sys.ActiveEventClickEvent, data.ID);
    }

    /// <summary>
    /// pageAy[0] is the event kind the page was opened for.
    /// </summary>
    protected override void OnShow(params int[] pageAy)
    {
        if (pageAy.Length > 0)
            m_KindID = (ushort)pageAy[0];
        OnShow(true);
    }

    protected override void OnShow(bool isShow)
    {
        if (isShow)
        {
            // the system, made before the page was loaded, takes it (its claims refresh it)
            Singleton<CelebrationEventSys>.Inst.CheckInit();
            SetTabTitle();
            UpdatePageRedPoint();
            UpdateActiveEventScrollSystemView(0);
        }
    }
}
