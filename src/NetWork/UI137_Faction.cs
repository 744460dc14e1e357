/*
 * Shows the guild screen. Whether the player has a guild is read from FactionSys.MyFaction: an ID
 * above zero means a guild. With no guild the screen shows the joining view; with one it shows the
 * own-guild view, where each page is drawn from FactionSys counts and rows. OnShow resets state
 * through Init, then either opens tab 0 or asks FactionSys for the joinable guilds of
 * SelectAddingCamp. That list comes back through SetExistingMenuData, which keeps its own copy in
 * mMenuList and selects a row. The four scroll systems are set up in OnLoadComplete; the page
 * methods then size them with CommonExpand and refill them with RefreshData.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using MyIails;

namespace NetWork
{
    /// <summary>
    /// Guild page. Without a guild it lists the guilds of the chosen camp to join (with a search
    /// box) and makes one by the name typed; with one it shows the guild's info and bulletin, its
    /// members, the join requests and the mission state, page by page (m_ShowPage, eFactionPage),
    /// all from FactionSys.
    /// </summary>
    public class UI137_Faction : BaseUGUI
    {
        /// <summary>
        /// Sizes both PageObjAy and PageTabDotAy, but OnTopTabPageClickEvent and SetPageTabDotShow
        /// go by the arrays' actual lengths as set in the inspector.
        /// </summary>
        public const int TOP_TAB_COUNT = 4;
        /// <summary>Top tab values from 50 on redraw page (value - 50).</summary>
        public const int REDRAW_TAB_BASE = 50;
        /// <summary>
        /// Page number handed to GFunction.ClickUINavigate when the salaries tab is chosen.
        /// </summary>
        public const uint FACTION_ACTIVITY_UI = 138;

        [System.Serializable]
        public class ApplyAddedMenuTab
        {
            public InfiniteScrollSys isAddedFactionChecklistScrollSys;
        }

        [System.Serializable]
        public class FactionMemberUI
        {
            public InfiniteScrollSys MembersScrollSys;
            public ApplyAddedMenuTab m_ApplyAddedMenuTab = new ApplyAddedMenuTab();
        }

        public GameObject NoFactionObj;
        public GameObject FactionObj;
        public GameObject[] PageObjAy = new GameObject[TOP_TAB_COUNT];
        public GameObject[] PageTabDotAy = new GameObject[TOP_TAB_COUNT];

        // Joining.
        public InfiniteScrollSys ExistingScrollSys;
        public InputField m_ifFactionInquiry;
        public Text SelectFactionName;
        public Text SelectFactionInfo;
        public Button BtnInquiry;
        public Button BtnJoin;
        // Making one (the role's camp).
        public InputField m_ifFactionName;
        public Button BtnCreate;

        // Own guild.
        public Text FactionName;
        public Text FactionLevel;
        public Text FactionMoney;
        public Text FactionMembers;
        public Text FactionBulletin;
        public Text MissionStatus;
        public FactionMemberUI m_FactionMemberUI = new FactionMemberUI();
        /// <summary>The guild's activities and services (FactionActivityUnit rows), each following its link.</summary>
        public InfiniteScrollSys ActivitiesScrollSys;
        public Button BtnClose;

        /// <summary>
        /// Index of the page shown; SetMembersData resizes the member list only while this equals
        /// eFactionPage.Member.
        /// </summary>
        public int m_ShowPage;
        /// <summary>Camp whose guilds are listed for joining.</summary>
        public int SelectAddingCamp;

        /// <summary>
        /// Copy of the last joinable list; mSelectFaction indexes it, and every reader checks that
        /// index against its Count first.
        /// </summary>
        List<FactionMenuData> mMenuList = new List<FactionMenuData>();
        int mSelectFaction;

        public override string ResName { get { return "UI137"; } }

        protected override void OnLoadComplete()
        {
            ExistingScrollSys.Init();
            m_FactionMemberUI.MembersScrollSys.Init();
            m_FactionMemberUI.m_ApplyAddedMenuTab.isAddedFactionChecklistScrollSys.Init();
            ActivitiesScrollSys.Init();
        }

        protected override void InitBtnFunc()
        {
            BtnInquiry.onClick.AddListener(() =>
            {
                string info = m_ifFactionInquiry.text;
                if (string.IsNullOrEmpty(info))
                    return;
                // Text whose StringUtil.ToInt value is above zero is searched by ID (type 1),
                // anything else by name (type 0); e.g. "1024" searches by ID, "Wolves" by name.
                byte type = StringUtil.ToInt(info) > 0 ? (byte)eInquiryType.ID : (byte)0;
                Singleton<FactionSys>.Inst.SendInquiryFaction(type, info);
            });
            BtnJoin.onClick.AddListener(() =>
            {
                if (mSelectFaction >= 0 && mSelectFaction < mMenuList.Count)
                    Singleton<FactionSys>.Inst.JoinFactionClickEvent(BtnJoin.gameObject, mMenuList[mSelectFaction].ID);
            });
            BtnCreate.onClick.AddListener(() =>
            {
                // The new guild takes the player's own camp from GPlayerData, not
                // SelectAddingCamp.
                if (!string.IsNullOrEmpty(m_ifFactionName.text))
                    Singleton<FactionSys>.Inst.SendCreateFaction(m_ifFactionName.text, Singleton<GPlayerData>.Inst.Camp);
            });
            BtnClose.onClick.AddListener(() => MonoSingleton<UGUIManager>.Inst.LastPage());
        }

        public void Init()
        {
            // OnShow calls this on every opening, so a previous visit's page, selection and list
            // are dropped.
            m_ShowPage = 0;
            mSelectFaction = 0;
            mMenuList.Clear();
        }

        /// <summary>
        /// Tab 0 is the guild info with its activities; tab N (or 50 + N to redraw it) shows page N;
        /// the salaries tab opens the activity page UI138 on its salaries (its kind is the page).
        /// </summary>
        public void OnTopTabPageClickEvent(int tab)
        {
            // Tab 52 and tab 2 both give page 2 and run the same switch below.
            m_ShowPage = tab >= REDRAW_TAB_BASE ? tab - REDRAW_TAB_BASE : tab;
            // Only the page equal to m_ShowPage stays active; a number past the array's length
            // hides every page.
            for (int i = 0; i < PageObjAy.Length; i++)
                PageObjAy[i].SetActive(i == m_ShowPage);
            switch (m_ShowPage)
            {
                case (int)eFactionPage.Member:
                    m_FactionMemberUI.MembersScrollSys.CommonExpand(Singleton<FactionSys>.Inst.MembersCount);
                    m_FactionMemberUI.MembersScrollSys.RefreshData();
                    break;
                case (int)eFactionPage.ApplyAdded:
                    UpdateApplyAddedScrollSystemView(0);
                    break;
                case (int)eFactionPage.Salaries:
                    // The salaries page (3) is not drawn here: UI138 is opened with 3 as its
                    // parameter.
                    GFunction.ClickUINavigate(InstructionType.UI, FACTION_ACTIVITY_UI, m_ShowPage);
                    break;
                default:
                    // Page 0 and any unlisted number land here; the activity list holds activities
                    // plus services, e.g. 4 activities and 2 services give 6 rows.
                    SetFactionData(Singleton<FactionSys>.Inst.MyFaction);
                    ActivitiesScrollSys.CommonExpand(Singleton<FactionSys>.Inst.ActivitiesListCount + Singleton<FactionSys>.Inst.ServiceListCount);
                    ActivitiesScrollSys.RefreshData();
                    break;
            }
        }

        /// <summary>
        /// Selects guild idx of the joinable list and shows it.
        /// </summary>
        public void OnSelectFactionClickEvent(int idx)
        {
            mSelectFaction = idx;
            // An index out of range, such as -1 or one left over after the list shrank, disables
            // joining and clears the texts instead of reading the list.
            bool has = idx >= 0 && idx < mMenuList.Count;
            BtnJoin.interactable = has;
            if (!has)
            {
                SelectFactionName.text = string.Empty;
                SelectFactionInfo.text = string.Empty;
                return;
            }
            FactionMenuData data = mMenuList[idx];
            SelectFactionName.text = data.Name;
            SelectFactionInfo.text = string.Format("Lv.{0}  {1}/{2}  {3}", data.Level, data.Num, data.NumMax, data.LeaderName);
        }

        public void SetExistingMenuData(List<FactionMenuData> list)
        {
            // A new list is made so later changes to the caller's list don't reach mMenuList.
            mMenuList = new List<FactionMenuData>(list);
            ExistingScrollSys.CommonExpand(mMenuList.Count);
            ExistingScrollSys.RefreshData();
            // Keeps the old selection while it is still in range, else row 0; with an empty list
            // row 0 is out of range too, so the texts clear and BtnJoin is disabled.
            OnSelectFactionClickEvent(mSelectFaction < mMenuList.Count ? mSelectFaction : 0);
        }

        /// <summary>
        /// Replaces one listed guild (e.g. its state after applying).
        /// </summary>
        public void SetExistingMenuData(FactionMenuData data)
        {
            // Matched by guild ID; a guild not yet listed is appended at the end.
            int idx = mMenuList.FindIndex(x => x.ID == data.ID);
            if (idx < 0)
                mMenuList.Add(data);
            else
                mMenuList[idx] = data;
            ExistingScrollSys.RefreshData();
        }

        public void SetFactionData(FactionData data)
        {
            // An ID of 0 or less counts as no guild: the joining view shows, though the own-guild
            // texts are still filled from data.
            bool has = data.ID > 0;
            NoFactionObj.SetActive(!has);
            FactionObj.SetActive(has);
            FactionName.text = data.Name;
            FactionLevel.text = string.Format("Lv.{0}", data.Level);
            FactionMoney.text = data.Money.ToString();
            FactionMembers.text = data.Num.ToString();
            FactionBulletin.text = data.Bulletin;
        }

        public void SetMembersData(List<FactionMemberData> members)
        {
            // The member count text is updated on any page; the scroll list is resized only while
            // the member page shows.
            FactionMembers.text = members.Count.ToString();
            if (m_ShowPage != (int)eFactionPage.Member)
                return;
            m_FactionMemberUI.MembersScrollSys.CommonExpand(members.Count);
            m_FactionMemberUI.MembersScrollSys.RefreshData();
        }

        public void UpdateFactionBulletin()
        {
            FactionBulletin.text = Singleton<FactionSys>.Inst.MyFaction.Bulletin;
        }

        /// <summary>
        /// Key is the mission reply code (GText id of its message).
        /// </summary>
        public void SetFactionMissionStatus(int key)
        {
            // A key of 0 or below clears the status instead of looking up text.
            MissionStatus.text = key > 0 ? GText.Get((uint)key) : string.Empty;
        }

        public void SetPageTabDotShow(int page, bool show)
        {
            // Pages outside the dot array are ignored.
            if (page >= 0 && page < PageTabDotAy.Length)
                PageTabDotAy[page].SetActive(show);
        }

        public void UpdateApplyAddedScrollSystemView(int moveTo)
        {
            InfiniteScrollSys scroll = m_FactionMemberUI.m_ApplyAddedMenuTab.isAddedFactionChecklistScrollSys;
            int count = Singleton<FactionSys>.Inst.ApplyAddedListCount;
            scroll.CommonExpand(count);
            // Clamp keeps the target inside the rows, e.g. moveTo 10 with 4 requests scrolls to
            // row 3; with no requests nothing is moved.
            if (count > 0)
                scroll.MoveToSomeOneForOneUnit(Mathf.Clamp(moveTo, 0, count - 1));
            scroll.RefreshData();
        }

        /// <summary>
        /// Fills join request row idx of the apply page: the row's ID and texts, and its confirm
        /// button takes the role in.
        /// </summary>
        public void OnUpdateApplyAddedItem(int idx, GameObject obj)
        {
            ApplyAddedFactionUnit unit = obj.GetComponent<ApplyAddedFactionUnit>();
            FactionApplyAddedData data = Singleton<FactionSys>.Inst.GetApplyAddedData(idx);
            unit.ID = data.ID;
            unit.m_Item.Name = data.Name;
            unit.m_Item.Level = string.Format("Lv.{0}", data.Level);
            unit.m_Item.Job = GFunction.GetJobStr(data.Job);
            unit.m_Item.Recommend = data.Recommend;
            // Rows are reused by the scroll system, so the old listener is dropped first;
            // otherwise one click would also run the handlers added for earlier rows.
            unit.m_Item.btnAddConfirm.onClick.RemoveAllListeners();
            // Confirm accepts the applicant, passing eAgreeType.Agree (1) to the unit.
            unit.m_Item.btnAddConfirm.onClick.AddListener(() => unit.OnClicEvent((int)eAgreeType.Agree));
        }

        protected override void OnShow(bool isShow)
        {
            if (!isShow)
                return;
            Init();
            FactionData data = Singleton<FactionSys>.Inst.MyFaction;
            // With a guild, tab 0 also calls SetFactionData; without one, the joining view shows
            // and the list for SelectAddingCamp is requested.
            if (data.ID > 0)
            {
                OnTopTabPageClickEvent(0);
            }
            else
            {
                SetFactionData(data);
                Singleton<FactionSys>.Inst.SendExistingFactionMenu(SelectAddingCamp);
            }
        }
    }
}
