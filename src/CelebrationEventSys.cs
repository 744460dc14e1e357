/*
 * Keeps the client-side state of two server-driven celebration events, the schedule-mark (first
 * seven days) kind and the point-gift kind, and drives their main-screen icons, red dots and
 * reward claims. UpdateAllEvent asks ActiveSys for an activity package, and UpdateAllEventCallback
 * unpacks it into sFinalRewardData, a final-reward dictionary and one of two 5x3 grids of
 * dictionaries keyed by encoded event IDs. The callback then either opens the UI090 page or
 * refreshes the main-screen dot. m_usUpdateKindID is shared state that picks the grid most getters
 * and setters use, so it must be set before they run. CheckPagePoint recomputes claim flags per
 * page and sorts them for red dots, while claims go out through TPacket and GSocket and their
 * callbacks update flags and UI.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MyIails;

//后一个登入游戏为31天活动
public class CelebrationEventSys : Singleton<CelebrationEventSys>
{
    //UI Obj;
    private UI090_CelebrationEvent m_UICelebrationEvent;
    /// <summary>
    /// Shows or hides the schedule-mark red dot on the main screen; the main UI is looked up again
    /// on every access.
    /// </summary>
    public bool UIMainFirst7DayPointShow
    {
        get
        {
            return this.m_UIMain.mCelebrationFirst7DayEventDot.activeSelf;
        }
        set
        {
            this.m_UIMain.mCelebrationFirst7DayEventDot.SetActive(value);
        }
    }
    /// <summary>
    /// Slot 11 of the main button array holds this event's icon. The getter reports false when the
    /// slot is empty. The setter shows the icon only when GFunction.CheckMainUIShow(12) also
    /// agrees, so assigning true can still leave it hidden.
    /// </summary>
    public bool UIMainFirst7DayEventIconShow
    {
        get
        {
            if (this.m_UIMain.mMainBtnAy.Length > 0 && this.m_UIMain.mMainBtnAy[11] != null)
            {
                return this.m_UIMain.mMainBtnAy[11].activeSelf;
            }
            return false;
        }
        set
        {
            if (this.m_UIMain.mMainBtnAy.Length > 0 && this.m_UIMain.mMainBtnAy[11] != null)
                this.m_UIMain.mMainBtnAy[11].SetActive(value && GFunction.CheckMainUIShow((byte)12));
        }
    }
    /// <summary>
    /// Shows or hides the point-gift red dot on the main screen.
    /// </summary>
    public bool UIMainActiveEventPointShow
    {
        get
        {
            return this.m_UIMain.mCelebrationActiveEventDot.activeSelf;
        }
        set
        {
            this.m_UIMain.mCelebrationActiveEventDot.SetActive(value);
        }
    }
    /// <summary>
    /// Slot 33 holds the point-gift icon. As with slot 11, assigning true shows it only if
    /// GFunction.CheckMainUIShow(34) allows it.
    /// </summary>
    public bool UIMainActiveEventIconShow
    {
        get
        {
            if (this.m_UIMain.mMainBtnAy.Length > 0 && this.m_UIMain.mMainBtnAy[33] != null)
            {
                return this.m_UIMain.mMainBtnAy[33].activeSelf;
            }
            return false;
        }
        set
        {
            if (this.m_UIMain.mMainBtnAy.Length > 0 && this.m_UIMain.mMainBtnAy[33] != null)
                this.m_UIMain.mMainBtnAy[33].SetActive(value && GFunction.CheckMainUIShow((byte)34));
        }
    }
    /// <summary>
    /// Fetched from UGUIManager on each use rather than cached, so it follows whatever component
    /// the manager currently holds for UI002.
    /// </summary>
    private UI002_Main m_UIMain
    {
        get { return MonoSingleton<UGUIManager>.Inst.GetUIComponent((int)UI_INDEX.UI002_MAIN) as UI002_Main; }
    }
    // Event System
    private Dictionary<ushort, sActiveEventData>[,] First7DayAEDataList = new Dictionary<ushort, sActiveEventData>[5, 3];
    /// <summary>
    /// Both grids are indexed [page, tab]: five pages, one per DayEvent entry, by three tabs of up
    /// to ten events each. The schedule-mark kind uses First7DayAEDataList and any other kind uses
    /// this one. CheckInit must create the dictionaries before the callback fills them.
    /// </summary>
    private Dictionary<ushort, sActiveEventData>[,] ActiveEventDataList = new Dictionary<ushort, sActiveEventData>[5, 3];
    /// <summary>
    /// Supplies progress counts for events, and its own wait flag also counts toward
    /// IsUpdataWaitServer.
    /// </summary>
    private RoleCountInfo m_RoleCountInfo = new RoleCountInfo();
    /// <summary>
    /// For each page, three title text IDs taken from prize entries 9, 19 and 30.
    /// </summary>
    private Dictionary<int, uint[]> m_EventTitle = new Dictionary<int, uint[]>();
    /// <summary>
    /// For each page, the 30-slot sorted sequence built by CheckPagePoint.
    /// </summary>
    private Dictionary<int, sSimpleActiveEventSequence[]> m_EventPointDAy = new Dictionary<int, sSimpleActiveEventSequence[]>();
    /// <summary>
    /// Built with the bool constructor so DayEvent gets its five slots.
    /// </summary>
    private sFinalRewardData m_FinalRewardData = new sFinalRewardData(true);
    public sFinalRewardData FinalRewardData
    {
        get { return m_FinalRewardData; }
    }
    /// <summary>
    /// Final-reward prizes keyed by ActID*100 plus the prize index.
    /// </summary>
    private Dictionary<ushort, sActiveEventData> m_dicFinalRewardActiveList = new Dictionary<ushort, sActiveEventData>();
    public sActiveEventData[] FinalRewardActiveAy
    {
        // Builds a new array on every read, in the dictionary's enumeration order.
        get { return new List<sActiveEventData>(m_dicFinalRewardActiveList.Values).ToArray(); }
    }
    /// <summary>
    /// True while this class's activity request or the role count request is outstanding.
    /// UpdateAllEvent sends nothing while it is true.
    /// </summary>
    public bool IsUpdataWaitServer
    {
        get
        {
            return m_RoleCountInfo.IsUpdataWaitServer || m_IsUpdataWaitServer;
        }
    }
    /// <summary>
    /// ID of the reward claim in flight. While it is non-zero, ActiveEventClickEvent ignores
    /// clicks; a successful callback, UpdateWaitStateClear or Clear resets it.
    /// </summary>
    private UInt16 m_SendEventID = 0;
    private bool m_IsUpdataWaitServer = false;
    /// <summary>
    /// When set, the next successful response opens the UI090 page instead of refreshing the main
    /// dot, and the flag is then cleared.
    /// </summary>
    private bool m_bRedayOpenUI = false;
    /// <summary>
    /// Kind requested from the server; it also chooses which grid the setters and getters use.
    /// </summary>
    private UInt16 m_usUpdateKindID = 0;
    /// <summary>
    /// When true, the callback chains a second request for the point-gift kind.
    /// </summary>
    private bool m_bUpdateAllKind = false;
    // The event pages the main screen opens; each is its event activity kind.
    public enum EReDayRankType : ushort
    {
        sevenAct = (ushort)EventActivityType.EATYPE_SCHEDULEMARK,
        eventAct = (ushort)EventActivityType.EATYPE_POINTGIFTMARK,
    }
    /// <summary>
    /// Casts the enum to its activity kind value and delegates.
    /// </summary>
    public void OpenUIReday(EReDayRankType kind)
    {
        OpenUIReday((UInt16)kind);
    }
    //一些UI在重新登錄前一些狀態可能還是有效的，此函數是為了最初一些調用
    public void OpenUIReday(UInt16 KindID)
    {
        Singleton<LoadingSys>.Inst.OpenBusyLoading(EBusyLoadingKind.ClientUse, 2, 0);
        // These are set before UpdateAllEvent so it keeps KindID instead of choosing one. If a
        // request is already pending, UpdateAllEvent returns early but these fields stay set, so
        // that pending response opens the page with this KindID.
        m_bRedayOpenUI = true;
        m_usUpdateKindID = KindID;
        UpdateAllEvent(false);
        Singleton<LoadingSys>.Inst.CloseBusyLoading(EBusyLoadingKind.ClientUse, 2, 0);
    }
    protected override void Init()
    {
        CheckInit();
    }
    /// <summary>
    /// Can be called repeatedly. It fetches the UI only when missing, calls its Init each time, and
    /// creates only the dictionaries still null, so existing data is kept.
    /// </summary>
    public void CheckInit()
    {
        // Unity's object truth test is false for a null or destroyed component, and either case
        // triggers a fresh lookup.
        if (!m_UICelebrationEvent)
        {
            m_UICelebrationEvent = MonoSingleton<UGUIManager>.Inst.GetUIComponent((int)UI_INDEX.UI090_CELEBRATIONEVENT) as UI090_CelebrationEvent;
        }
        if (m_UICelebrationEvent)
        {
            m_UICelebrationEvent.Init();
        }
        // Event System
        for (int i = 0; i < First7DayAEDataList.GetLength(0); ++i)
        {
            for (int j = 0; j < First7DayAEDataList.GetLength(1); ++j)
            {
                if (First7DayAEDataList[i, j] == null)
                {
                    First7DayAEDataList[i, j] = new Dictionary<ushort, sActiveEventData>();
                }
            }
        }
        for (int i = 0; i < ActiveEventDataList.GetLength(0); ++i)
        {
            for (int j = 0; j < ActiveEventDataList.GetLength(1); ++j)
            {
                if (ActiveEventDataList[i, j] == null)
                {
                    ActiveEventDataList[i, j] = new Dictionary<ushort, sActiveEventData>();
                }
            }
        }
        m_SendEventID = 0;
    }
    /// <summary>
    /// Drops both in-flight markers without touching event data, which lets clicks and new requests
    /// go through. m_RoleCountInfo's wait flag is not reset, so IsUpdataWaitServer can stay true.
    /// </summary>
    public void UpdateWaitStateClear()
    {
        m_SendEventID = 0;
        m_IsUpdataWaitServer = false;
    }
    /// <summary>
    /// Empties the data but keeps every dictionary allocated, so CheckInit is not needed again
    /// afterwards. m_bUpdateAllKind and m_RoleCountInfo are left as they are.
    /// </summary>
    public void Clear()
    {
        // UI
        m_bRedayOpenUI = false;
        m_usUpdateKindID = 0;
        // Event System
        m_SendEventID = 0;
        m_IsUpdataWaitServer = false;
        m_EventTitle.Clear();
        m_EventPointDAy.Clear();
        m_FinalRewardData.Clear();
        m_dicFinalRewardActiveList.Clear();

        // Event System
        for (int i = 0; i < First7DayAEDataList.GetLength(0); ++i)
        {
            for (int j = 0; j < First7DayAEDataList.GetLength(1); ++j)
            {
                if (First7DayAEDataList[i, j] != null)
                {
                    First7DayAEDataList[i, j].Clear();
                }
            }
        }
        for (int i = 0; i < ActiveEventDataList.GetLength(0); ++i)
        {
            for (int j = 0; j < ActiveEventDataList.GetLength(1); ++j)
            {
                if (ActiveEventDataList[i, j] != null)
                {
                    ActiveEventDataList[i, j].Clear();
                }
            }
        }
    }
    //Check Main Button Show;
    public void CheckMainBtnShow()
    {
        // Passing true requests the schedule-mark kind first, and its callback then chains a
        // point-gift request.
        UpdateAllEvent(true);
    }
    /// <summary>
    /// Does nothing unless logged in and no request is pending. Unless a page is waiting to open,
    /// the flag picks the kind: true requests schedule-mark, false requests point-gift.
    /// </summary>
    public void UpdateAllEvent(bool UpdateAllKind)
    {
        if (!Singleton<LoginManager>.Inst.IsLogin || IsUpdataWaitServer)
            return;
        m_bUpdateAllKind = UpdateAllKind;
        if (!m_bRedayOpenUI)
        {
            if (m_bUpdateAllKind)
            {
                m_usUpdateKindID = (UInt16)EventActivityType.EATYPE_SCHEDULEMARK;
            }
            else
            {
                m_usUpdateKindID = (UInt16)EventActivityType.EATYPE_POINTGIFTMARK;

            }

        }
        Singleton<ActiveSys>.Inst.Send_UpdateActive(m_usUpdateKindID, UpdateAllEventCallback);
        // Set after the send. UpdateAllEventCallback clears it whether the request succeeded or
        // failed.
        m_IsUpdataWaitServer = true;
    }
    public void UpdateAllEventCallback(bool success, ActivePackage activePackage)
    {
        if (success)
        {
            // Layout of ActData.ValueAy as read below: [0] dynamic flag ID, [1] point maximum, [2]
            // final reward day, [3] to [7] the five day activity IDs (i + 3 for i in 0..4), and
            // [9] end day.
            sActData ActData = activePackage.GetActData();
            sActPrize ActPrize = activePackage.GetPrize();
            // 7 Days
            m_FinalRewardData.ActivePackage = activePackage;
            m_FinalRewardData.ActDataID = ActData.ActID;
            m_FinalRewardData.ActPrizeID = ActPrize.ID;
            m_FinalRewardData.DynFlagID = (UInt16)ActData.ValueAy[0];
            m_FinalRewardData.PointMax = ActData.ValueAy[1];
            m_FinalRewardData.GetFinalRewardDay = ActData.ValueAy[2];
            m_FinalRewardData.EventEndDay = ActData.ValueAy[9];
            for (int i = 0, imax = m_FinalRewardData.DayEvent.Length; i < imax; i++)
            {
                m_FinalRewardData.DayEvent[i] = ActData.ValueAy[i + 3];
            }
            // Rebuilt from scratch on every response. Each prize with a non-zero PrizeID gets
            // ProgressRate[0] from the dynamic flag's Status.
            m_dicFinalRewardActiveList.Clear();
            sDynamicFlag _sDynamicFlag = Singleton<GPlayerData>.Inst.GetDynamicFlag(m_FinalRewardData.DynFlagID);
            for (int i = 0, iMax = ActPrize.InfoAy.Length; i < iMax; ++i)
            {
                if (ActPrize.InfoAy[i].PrizeID > 0)
                {
                    sActiveEventData sData = new sActiveEventData(true);
                    // Example: ActID 12 and prize index 3 give ID 1203.
                    UInt16 ID = (UInt16)(ActData.ActID * 100 + i);
                    sData.ID = ID;
                    sData.ProgressRate[0] = _sDynamicFlag.Status;
                    sData.UpdateEventData(ActPrize.InfoAy[i]);
                    if (m_dicFinalRewardActiveList.ContainsKey(ID))
                    {
                        m_dicFinalRewardActiveList[ID] = sData;
                    }
                    else
                    {
                        m_dicFinalRewardActiveList.Add(ID, sData);
                    }
                }
            }
            // Each page loads its day's activity and prize tables from GData. The titles read
            // prize entries 9, 19 and 30, so each prize table needs at least 31 entries.
            for (int Page = 0, Pagemax = m_FinalRewardData.DayEvent.Length; Page < Pagemax; ++Page)
            {
                sActData actData = Singleton<GData>.Inst.GetFirstActDataByID((UInt16)m_FinalRewardData.DayEvent[Page]);
                sActPrize actPrize = Singleton<GData>.Inst.GetActPrize(actData.PrizeID);
                uint[] Title = { actPrize.InfoAy[9].Explan, actPrize.InfoAy[19].Explan, actPrize.InfoAy[30].Explan };
                // Only the first response for a page stores its titles; later responses do not
                // replace them until Clear.
                if (!m_EventTitle.ContainsKey(Page))
                {
                    m_EventTitle.Add(Page, Title);
                }
                sRoleDWordCountInfo roleCountInfo = new sRoleDWordCountInfo();

                // The loop stops one short of the last prize entry. For a 31-entry table, i runs
                // 0..29, so entry 30 serves only as a title. i / 10 is the tab: i = 23 lands in
                // tab 2.
                for (int i = 0, iMax = actPrize.InfoAy.Length - 1; i < iMax; ++i)
                {
                    if (actPrize.InfoAy[i].PrizeID == 0)
                        continue;

                    int Tab = Page;
                    int Idx = i / 10;
                    // Runs only when prize 0 of page 0 has a non-zero PrizeID. It empties only
                    // cell [0,0] of the grid whose kind value equals ActDataID. Every other cell
                    // is refreshed by overwriting the same IDs.
                    if (Tab == 0 && i == 0)
                    {
                        if (m_FinalRewardData.ActDataID == (UInt16)EventActivityType.EATYPE_SCHEDULEMARK)
                        {
                            First7DayAEDataList[Tab, Idx].Clear();
                        }
                        if (m_FinalRewardData.ActDataID == (UInt16)EventActivityType.EATYPE_POINTGIFTMARK)
                        {
                            ActiveEventDataList[Tab, Idx].Clear();
                        }
                    }
                    UInt16 actID = actData.ActID;
                    // Each tab reads three consecutive ValueAy entries for kind, type and ID; tab
                    // 1 reads indices 3, 4 and 5.
                    int actValueIdx = Idx * 3;
                    byte EventKind = (byte)actData.ValueAy[actValueIdx];
                    byte EventType = (byte)actData.ValueAy[actValueIdx + 1];
                    byte EventID = (byte)actData.ValueAy[actValueIdx + 2];

                    sActiveEventData eventData = new sActiveEventData(true);
                    // actID*100 + tab*10 + slot. Example: activity 5 and i = 23 give 523, meaning
                    // tab 2, slot 3. The other methods decode IDs in this same shape.
                    eventData.ID = (ushort)(actID * 100 + Idx * 10 + i % 10);
                    eventData.EventKind = EventKind;
                    eventData.EventType = EventType;
                    eventData.EventID = EventID;

                    // Only the first event of each tab triggers a fetch. Passive-skill kinds ask
                    // m_RoleCountInfo to update, and rank kinds send an arena rank query whose
                    // answer arrives through AnswerArenaPlacesCheck.
                    if (i % 10 == 0)
                    {
                        if (eventData.EventKind == (byte)EActiveEventKindType.PassiveSkill)
                        {
                            roleCountInfo = m_RoleCountInfo.GetRoleCount(eventData.EventKind, eventData.EventType, eventData.EventID, true);
                        }
                        else if (eventData.EventKind == (byte)EActiveEventKindType.Rank)
                        {
                            SendArenaPlacesCheck((ushort)ERankingType.Arena, (byte)ERankListKind.Arena);
                        }
                    }

                    eventData.UpdateEventData(actPrize.InfoAy[i]);
                    // The grid here is chosen by m_usUpdateKindID, while the clear above is chosen
                    // by ActDataID.
                    SetActiveEvent(Tab, Idx, eventData.ID, eventData);
                }
            }

            if (m_bRedayOpenUI)
            {
                // Opens the event page with the requested kind as its argument; otherwise only the
                // main-screen dot is recomputed.
                MonoSingleton<UGUIManager>.Inst.NextPage((int)UI_INDEX.UI090_CELEBRATIONEVENT, new int[] { m_usUpdateKindID });
                m_bRedayOpenUI = false;
            }
            else
            {
                UpdateMainUIPoint(m_usUpdateKindID);
            }

        }
        else
        {
            // On failure only the final reward data is cleared; the grids keep their previous
            // entries.
            m_FinalRewardData.Clear();
        }

        // The icon for the requested kind is shown only after a successful response, subject to
        // the main-UI check in the property setter.
        if (m_usUpdateKindID == (UInt16)EventActivityType.EATYPE_SCHEDULEMARK)
        {
            UIMainFirst7DayEventIconShow = success;
        }
        if (m_usUpdateKindID == (UInt16)EventActivityType.EATYPE_POINTGIFTMARK)
        {
            UIMainActiveEventIconShow = success;
        }
        // Cleared before chaining so the guard in UpdateAllEvent lets the follow-up request
        // through. The follow-up passes false, so at most one more request is chained. If the role
        // count request is still pending, the follow-up is skipped.
        m_IsUpdataWaitServer = false;
        if (m_bUpdateAllKind)
        {
            UpdateAllEvent(false);
        }
    }
    /// <summary>
    /// Writes ProgressRate[0] and GetFlag into the caller's data. GetFlag is -2 for an ID of 0 and
    /// -1 when the count index is Bit111. Otherwise it is 2 once the player flag shows the reward
    /// was taken, 1 when claimable, and 0 when progress shows but the reward can't be claimed.
    /// Update lets passive-skill and kind/type lookups refresh their counts.
    /// </summary>
    public void UpdateEventInfo(ref sActiveEventData EventData, bool Update)
    {
        if (EventData.ID > 0)
        {
            // get count
            sRoleDWordCountInfo countInfo;
            if (EventData.EventKind == (byte)EActiveEventKindType.PassiveSkill)
            {
                //專精技能
                countInfo = m_RoleCountInfo.GetRoleCount(EventData.EventKind, EventData.EventType, EventData.EventID, Update);
            }
            else if (EventData.EventType == (byte)EActiveEventTypeFlag.Bit000)
            {
                // For Bit000 types, the target ProgressRate[1] doubles as the lookup key for the
                // count.
                countInfo = m_RoleCountInfo.GetRoleCount(EventData.EventKind, (UInt16)EventData.ProgressRate[1]);
            }
            else
            {
                countInfo = m_RoleCountInfo.GetRoleCount(EventData.EventKind, EventData.EventType, Update);
            }
            EventData.ProgressRate[0] = countInfo.Now;
            if (countInfo.Idx == (byte)EActiveEventTypeFlag.Bit111)
            {
                EventData.GetFlag = -1;  //ID不在范围内 所以无法计算 隐藏等领取
            }
            else if (EventData.EventKind == (byte)EActiveEventKindType.Rank)
            {
                bool GetRewardState = Singleton<GPlayerData>.Inst.CheckFlagAy(EventData.GetFlagID);
                if (GetRewardState)
                {
                    EventData.GetFlag = 2;
                }
                else if (countInfo.Now > 0 && countInfo.Now <= EventData.ProgressRate[1])
                {
                    EventData.GetFlag = 1; //别人计算的领取
                }
                else
                {
                    EventData.GetFlag = 0;//顯示數量但不可領取
                }
            }
            else if (EventData.EventKind == (byte)EActiveEventKindType.Immortal || EventData.EventKind == (byte)EActiveEventKindType.SacrificeAutoMerge)
            {
                bool GetRewardState = Singleton<GPlayerData>.Inst.CheckFlagAy(EventData.GetFlagID);
                if (GetRewardState)
                {
                    EventData.GetFlag = 2;
                }
                else if (countInfo.Now == (byte)EActiveEventTypeFlag.Bit001)
                {
                    EventData.GetFlag = 1; //达成
                }
                else
                {
                    EventData.GetFlag = 0;//顯示數量但不可領取
                }
            }
            else
            {
                bool GetRewardState = Singleton<GPlayerData>.Inst.CheckFlagAy(EventData.GetFlagID);
                if (GetRewardState)
                {
                    EventData.GetFlag = 2;
                }
                else if (countInfo.Now < EventData.ProgressRate[1])
                {
                    EventData.GetFlag = 0;//顯示數量但不可領取
                }
                else
                {
                    EventData.GetFlag = 1; //达成
                }
            }
        }
        else
        {
            EventData.GetFlag = -2;
        }
    }
    /// <summary>
    /// Uses the grid chosen by the current kind, and returns 0 when Page or Tab is out of range.
    /// </summary>
    public int GetActiveEventDataListCount(int Page, int Tab = 0)
    {
        Dictionary<ushort, sActiveEventData>[,] ActiveEventAy;
        if (m_usUpdateKindID == (UInt16)EventActivityType.EATYPE_SCHEDULEMARK)
        {
            ActiveEventAy = First7DayAEDataList;
        }
        else
        {
            ActiveEventAy = ActiveEventDataList;
        }
        if (Page > -1 && Page < ActiveEventAy.GetLength(0))
        {
            if (Tab > -1 && Tab < ActiveEventAy.GetLength(1))
            {
                return ActiveEventAy[Page, Tab].Count;
            }
        }
        return 0;
    }
    /// <summary>
    /// Refreshes every event on a page, then writes its sequences tab by tab into 30 slots, tab t
    /// taking slots t*10 onward. Pages at or beyond ActDay get an array left at default values.
    /// </summary>
    public void CheckPagePoint(ushort KindID, int Page)
    {
        Dictionary<ushort, sActiveEventData>[,] ActiveEventAy;
        if (KindID == (UInt16)EventActivityType.EATYPE_SCHEDULEMARK)
        {
            ActiveEventAy = First7DayAEDataList;
        }
        else
        {
            ActiveEventAy = ActiveEventDataList;
        }
        if (Page > -1 && Page < ActiveEventAy.GetLength(0))
        {
            sSimpleActiveEventSequence[] eventArray = new sSimpleActiveEventSequence[30];
            if (Page < m_FinalRewardData.ActDay)
            {
                for (int i = 0, max = ActiveEventAy.GetLength(1); i < max; i++)
                {
                    // Two insertion cursors: maxadd ends the claimable block and minadd ends the
                    // block of claimable plus not-yet events. Example: flags 0, 1, 2, 1 give the
                    // order 1, 1, 0, 2, so claimable events come first and claimed ones last.
                    int maxadd = 0;
                    int minadd = 0;
                    List<sSimpleActiveEventSequence> listEventPage = new List<sSimpleActiveEventSequence>();
                    for (int j = 0, jmax = (UInt16)ActiveEventAy[Page, i].Count; j < jmax; j++)
                    {
                        int k = i * 10 + j;

                        // This rebuilt ID matches stored entries only when the day's activity ID
                        // equals KindID + Page + 1. The first ID not found ends that tab.
                        int id = KindID + Page + 1;
                        UInt16 ID = (UInt16)(id * 100 + k);
                        if (!ActiveEventAy[Page, i].ContainsKey(ID))
                        {
                            break;
                        }
                        sActiveEventData Data = ActiveEventAy[Page, i][ID];
                        sSimpleActiveEventSequence seq = new sSimpleActiveEventSequence();

                        // Only the first event of each tab asks for fresh counts, matching the
                        // fetch done in the callback.
                        UpdateEventInfo(ref Data, j == 0);
                        SetActiveEvent(Page, i, ID, Data);

                        seq.ID = Data.ID;
                        // The flag is read back from the dictionary after SetActiveEvent has
                        // stored the refreshed copy. Only claimable entries set bShowPoint, which
                        // is what red dots test.
                        if (ActiveEventAy[Page, i][ID].GetFlag == (sbyte)EActiveEventTypeFlag.Bit001)
                        {
                            seq.bShowPoint = true;
                            listEventPage.Insert(maxadd, seq);
                            ++maxadd;
                            ++minadd;
                        }
                        else if (ActiveEventAy[Page, i][ID].GetFlag < (sbyte)EActiveEventTypeFlag.Bit001)
                        {
                            listEventPage.Insert(minadd, seq);
                            ++minadd;
                        }
                        else
                        {
                            listEventPage.Add(seq);
                        }
                    }
                    int ipos = 0;
                    for (int j = 0, jmax = listEventPage.Count; j < jmax; ++j)
                    {
                        int k = i * 10 + ipos;
                        eventArray[k] = listEventPage[j];
                        ++ipos;
                    }
                }
            }
            {
                // The array is stored even when empty, so GetActiveEventDataArray returns non-null
                // for any page this method has seen.
                if (m_EventPointDAy.ContainsKey(Page))
                {
                    m_EventPointDAy[Page] = eventArray;
                }
                else
                {
                    m_EventPointDAy.Add(Page, eventArray);
                }
            }

        }
    }
    public sSimpleActiveEventSequence[] GetActiveEventDataArray(int Page)
    {
        if (m_EventPointDAy.ContainsKey(Page))
        {
            return m_EventPointDAy[Page];
        }
        // Returns null when CheckPagePoint has never run for this page.
        return null;
    }
    /// <summary>
    /// Range-checked store into the current kind's grid. An existing ID is replaced; otherwise the
    /// entry is added under EventData.ID.
    /// </summary>
    public void SetActiveEvent(int Page, int Tab, UInt16 ID, sActiveEventData EventData)
    {
        Dictionary<ushort, sActiveEventData>[,] ActiveEventAy;
        if (m_usUpdateKindID == (UInt16)EventActivityType.EATYPE_SCHEDULEMARK)
        {
            ActiveEventAy = First7DayAEDataList;
        }
        else
        {
            ActiveEventAy = ActiveEventDataList;
        }
        if (Page > -1 && Page < ActiveEventAy.GetLength(0))
        {
            if (Tab > -1 && Tab < ActiveEventAy.GetLength(1))
            {
                if (ActiveEventAy[Page, Tab].ContainsKey(ID))
                {
                    ActiveEventAy[Page, Tab][ID] = EventData;
                }
                else
                {
                    ActiveEventAy[Page, Tab].Add(EventData.ID, EventData);
                }
            }
        }
    }
    public void SetActiveEvent(UInt16 ID, sActiveEventData EventData)
    {
        // Decodes the ID built in the callback: 523 gives activity 5 and tab 2. The page is the
        // DayEvent slot holding that activity, falling back to page 0 when no slot matches.
        UInt16 actID = (UInt16)(ID / 100);
        byte Idx = (byte)(ID % 100 / 10);
        int ActiveEventAydx = 0;

        for (int i = 0, imax = m_FinalRewardData.DayEvent.Length; i < imax; ++i)
        {
            if (actID == (UInt16)m_FinalRewardData.DayEvent[i])
            {
                ActiveEventAydx = i;
                break;
            }
        }
        Dictionary<ushort, sActiveEventData>[,] ActiveEventAy;
        if (m_usUpdateKindID == (UInt16)EventActivityType.EATYPE_SCHEDULEMARK)
        {
            ActiveEventAy = First7DayAEDataList;
        }
        else
        {
            ActiveEventAy = ActiveEventDataList;
        }
        if (ActiveEventAy[ActiveEventAydx, Idx].ContainsKey(ID))
        {
            ActiveEventAy[ActiveEventAydx, Idx][ID] = EventData;
        }
        else
        {
            ActiveEventAy[ActiveEventAydx, Idx].Add(EventData.ID, EventData);
        }
    }
    public sActiveEventData GetActiveEventData(int Page, int Tab, int Idx)
    {
        Dictionary<ushort, sActiveEventData>[,] ActiveEventAy;
        if (m_usUpdateKindID == (UInt16)EventActivityType.EATYPE_SCHEDULEMARK)
        {
            ActiveEventAy = First7DayAEDataList;
        }
        else
        {
            ActiveEventAy = ActiveEventDataList;
        }
        if (Page > -1 && Page < ActiveEventAy.GetLength(0))
        {
            if (Tab > -1 && Tab < ActiveEventAy.GetLength(1))
            {
                // Rebuilds the ID from the day's activity: DayEvent[1] = 6 with Tab 2 and Idx 3
                // gives 623. A missing or out-of-range entry yields a newly constructed
                // sActiveEventData.
                UInt32 actID = m_FinalRewardData.DayEvent[Page];
                UInt16 ID = (UInt16)(actID * 100 + Tab * 10 + Idx);
                if (ActiveEventAy[Page, Tab].ContainsKey(ID))
                {
                    return ActiveEventAy[Page, Tab][ID];
                }
            }
        }
        return new sActiveEventData();
    }
    /// <summary>
    /// Looks up by a full ID in the given cell, with the same range checks and fallback as the
    /// index overload.
    /// </summary>
    public sActiveEventData GetActiveEventData(int Page, int Tab, UInt16 ID)
    {
        Dictionary<ushort, sActiveEventData>[,] ActiveEventAy;
        if (m_usUpdateKindID == (UInt16)EventActivityType.EATYPE_SCHEDULEMARK)
        {
            ActiveEventAy = First7DayAEDataList;
        }
        else
        {
            ActiveEventAy = ActiveEventDataList;
        }
        if (Page > -1 && Page < ActiveEventAy.GetLength(0))
        {
            if (Tab > -1 && Tab < ActiveEventAy.GetLength(1))
            {
                if (ActiveEventAy[Page, Tab].ContainsKey(ID))
                {
                    return ActiveEventAy[Page, Tab][ID];
                }
            }
        }
        return new sActiveEventData();
    }
    public sActiveEventData GetActiveEventData(UInt16 ID)
    {
        // Same decoding and page search as the ID overload of SetActiveEvent.
        UInt16 actID = (UInt16)(ID / 100);
        byte Idx = (byte)(ID % 100 / 10);
        int ActiveEventAydx = 0;

        for (int i = 0, imax = m_FinalRewardData.DayEvent.Length; i < imax; ++i)
        {
            if (actID == (UInt16)m_FinalRewardData.DayEvent[i])
            {
                ActiveEventAydx = i;
                break;
            }
        }
        Dictionary<ushort, sActiveEventData>[,] ActiveEventAy;
        if (m_usUpdateKindID == (UInt16)EventActivityType.EATYPE_SCHEDULEMARK)
        {
            ActiveEventAy = First7DayAEDataList;
        }
        else
        {
            ActiveEventAy = ActiveEventDataList;
        }
        if (ActiveEventAy[ActiveEventAydx, Idx].ContainsKey(ID))
        {
            return ActiveEventAy[ActiveEventAydx, Idx][ID];
        }
        return new sActiveEventData();
    }
    /// <summary>
    /// Value packs event ID times 10 plus a claim digit. Example: 5231 gives ID 523, and since 1 is
    /// odd it sends a claim. Clicks are ignored while a claim is outstanding.
    /// </summary>
    public void ActiveEventClickEvent(GameObject Obj, int Value)
    {
        if (m_SendEventID > 0)
        {
            return;
        }
        UInt16 ID = (UInt16)(Value / 10);
        int flag = (Value % 2);

        if (flag > 0)
        {
            SendActiveEventReceive(ID);
        }
    }
    /// <summary>
    /// Returns null for days whose titles were never stored.
    /// </summary>
    public uint[] GetEventTitleArray(int day)
    {
        if (m_EventTitle.ContainsKey(day))
        {
            return m_EventTitle[day];
        }
        return null;
    }
    /// <summary>
    /// Recomputes the page first, so this also refreshes the stored flags and sequences, and
    /// returns true at the first slot with a dot.
    /// </summary>
    public bool GetPageRedPointState(UInt16 KindID, int Page, bool CheckRed = true)
    {
        CheckPagePoint(KindID, Page);
        sSimpleActiveEventSequence[] eventArray = GetActiveEventDataArray(Page);
        if (eventArray != null)
        {
            for (int i = 0, max = eventArray.Length; i < max; ++i)
            {
                if (eventArray[i].bShowPoint)
                {
                    return true;
                }
            }
        }
        return false;
    }
    /// <summary>
    /// KindID picks which dot is set and which grid supplies the page count. The per-page check
    /// runs with m_usUpdateKindID and stops at the first page with a dot.
    /// </summary>
    public void UpdateMainUIPoint(UInt16 KindID)
    {
        bool show = false;
        Dictionary<ushort, sActiveEventData>[,] ActiveEventAy;
        if (KindID == (UInt16)EventActivityType.EATYPE_SCHEDULEMARK)
        {
            ActiveEventAy = First7DayAEDataList;
        }
        else
        {
            ActiveEventAy = ActiveEventDataList;
        }
        for (int i = 0, max = ActiveEventAy.GetLength(0); i < max; ++i)
        {
            show = GetPageRedPointState(m_usUpdateKindID, i);
            if (show)
            {
                break;
            }
        }
        if (KindID == (UInt16)EventActivityType.EATYPE_SCHEDULEMARK)
        {

            UIMainFirst7DayPointShow = show;
        }
        else if (KindID == (UInt16)EventActivityType.EATYPE_POINTGIFTMARK)
        {
            UIMainActiveEventPointShow = show;
        }
    }
    // 排行榜的领取判断
    public void SendArenaPlacesCheck(UInt16 Type, byte Kind = (byte)ERankListKind.Arena)
    {
        // Pushes the kind byte, then the type word, then sends a QueryMyself ranking request. The
        // reply is expected to reach AnswerArenaPlacesCheck.
        TPacket.PushByte(Kind);
        TPacket.PushWord(Type);
        GSocket.SendMsg((int)ECallSsjjType.Active, (int)ERankingOperation.QueryMyself, true);
    }
    /// <summary>
    /// Stores the rank under Type*100 plus the Immortality index, so later role count lookups for
    /// that key read the rank as the count.
    /// </summary>
    public void AnswerArenaPlacesCheck(UInt16 Type, UInt16 Rank)
    {
        byte Idx = (byte)EActiveEventTypeFlag.Immortality;
        int ID = Type * 100 + Idx;
        sRoleDWordCountInfo countInfo = new sRoleDWordCountInfo(Idx, Rank);
        m_RoleCountInfo.SetRoleCount(ID, countInfo);
    }
    //活動獎勵

    public void SendActiveEventReceive(UInt16 EventID)
    {
        //EventID*100+0
        UInt16 ActID = (UInt16)(EventID / 100);
        // Splits the ID: 523 gives activity 5, tab 2, slot 3. m_SendEventID is set before the send
        // so further clicks are blocked. The packet order is activity word, tab byte, Bit001 byte,
        // slot byte.
        byte Tab = (byte)(EventID % 100 / 10);
        byte Idx = (byte)(EventID % 10);
        m_SendEventID = EventID;
        TPacket.PushWord(ActID);
        TPacket.PushByte(Tab);
        TPacket.PushByte((sbyte)EActiveEventTypeFlag.Bit001);
        TPacket.PushByte(Idx);
        GSocket.SendMsg((int)ECallSsjjType.Active, (int)EActiveMsgCode.GetPrize, true);

    }
    /// <summary>
    /// On success it marks the event claimed (2), stores it back, refreshes the page dots and list,
    /// and releases the claim lock. On failure m_SendEventID stays set, so clicks keep being
    /// ignored until UpdateWaitStateClear or Clear.
    /// </summary>
    public void ActiveEventReceiveCallback(bool success)
    {
        if (success)
        {
            sActiveEventData data = GetActiveEventData(m_SendEventID);
            data.GetFlag = 2;
            SetActiveEvent(m_SendEventID, data);
            m_UICelebrationEvent.UpdatePageRedPoint();
            m_UICelebrationEvent.UpdateActiveEventScrollSystemView(0);
            m_SendEventID = 0;
        }
    }
    /// <summary>
    /// Activity-level data from the last successful response; DayEvent holds the five day activity
    /// IDs that map pages to activities.
    /// </summary>
    public struct sFinalRewardData
    {
        public ActivePackage ActivePackage;
        public UInt16 ActDataID;
        public UInt16 ActPrizeID;
        public UInt16 DynFlagID;
        public UInt32 PointMax;
        public uint GetFinalRewardDay;
        public uint EventEndDay;
        public uint[] DayEvent;
        /// <summary>
        /// Day count reported by the package; 0 when there is none, which makes CheckPagePoint skip
        /// every page.
        /// </summary>
        public byte ActDay
        {
            get
            {
                if (ActivePackage != null)
                {
                    return ActivePackage.GetActDay();
                }
                return 0;
            }
        }
        /// <summary>
        /// The parameter only selects this constructor, which allocates the five DayEvent slots.
        /// </summary>
        public sFinalRewardData(bool flag)
        {
            ActivePackage = null;
            ActDataID = 0;
            ActPrizeID = 0;
            DynFlagID = 0;
            PointMax = 0;
            GetFinalRewardDay = 0;
            EventEndDay = 0;
            DayEvent = new uint[5];
        }
        /// <summary>
        /// Zeros DayEvent in place and keeps the array, so page lookups still index five slots.
        /// </summary>
        public void Clear()
        {
            ActivePackage = null;
            ActDataID = 0;
            ActPrizeID = 0;
            DynFlagID = 0;
            PointMax = 0;
            GetFinalRewardDay = 0;
            EventEndDay = 0;
            for (int i = 0, imax = DayEvent.Length; i < imax; ++i)
            {
                DayEvent[i] = 0;
            }
        }
    }
    public void SendFinalRewardReceive()
    {
        // Sends only the activity ID, with the same message code used for single-event claims.
        TPacket.PushWord(FinalRewardData.ActDataID);
        GSocket.SendMsg((int)ECallSsjjType.Active, (int)EActiveMsgCode.GetPrize, true);
    }
    public void FinalRewardReceiveCallback(bool success)
    {
        if (success)
        {
            // On success, disables button 0 of the final reward button group on the event page.
            m_UICelebrationEvent.m_btnFinalRewardManager.SetButtonInteractable(0, false);
        }
    }
}
