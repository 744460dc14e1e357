/*
 * Drives a team window with two panels: the current party's member slots and a list of recruiting
 * teams. OnLoadComplete first fills any inspector field left empty by looking up child objects by
 * name. After that, the singleton TeamMemberSys supplies member, limit and list data and receives
 * every request the window sends. Member updates only set m_bReadySet. Update applies the
 * leader-dependent button state once the local player exists. ShowWindows switches between the two
 * panels, and the list panel reads its rows back through OnUpdateSimpleTeamMenuItem.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UI035_TeamMember : BaseUGUI
{
    /// <summary>
    /// Lets the body of Init run once; Init clears it as its last step, so later calls return at
    /// once.
    /// </summary>
    private bool m_bRedayInit = true;
    /// <summary>
    /// Both OnShow overloads call TeamMemberSys.CheckInit only on the first show.
    /// </summary>
    private bool m_bFirstOpen = true;
    
    #region TeamMemberInfomation
    public RectTransform m_rtTeamMemberInfo;
    public Text m_txtTeamMemberInfoTitle;

    public MultiGroupManager m_LimitBtnGroup;
    public Button[] m_btnLimit;//队伍限制类型选择按钮,对应ETeamLimit
    public Text[] m_txtLimit;
    /// <summary>
    /// Three member slots. A slot's index matches the member's Idx from TeamMemberSys, and Update
    /// treats slot 0 as the leader's slot.
    /// </summary>
    public TeamMemberUnit[] m_tmuInfo = new TeamMemberUnit[3];
    private bool m_bSetLimit;//是否設定狀態中
    /// <summary>
    /// Starts at 0. SetLimitShow uses it to know which button position to swap with.
    /// </summary>
    private int m_NowLimit;//目前TeamLimit狀態

    public Image[] m_imgBuffInfoBG;
    public Text[] m_txtBuffInfo;
    public Button m_btnTeamMemberInfoClose;

    public Text Text_TeamKind;
    public Button Btuuton_Faction;
    /// <summary>
    /// Raised by SetTeamMemberInfo and SetLeaveTeamMember and cleared by Update once the button
    /// state has been applied, so many member updates lead to one refresh.
    /// </summary>
    private bool m_bReadySet;
    #endregion

    #region SimpleTeam
    //Window
    public RectTransform m_rtSimpleTeamInfo;
    public Text m_txtSimpleTeamInfoTitle;
    public Button m_btnSimpleTeamClose;
    public Button m_btnSimpleTeamRefresh; 
    public Text m_txtSimpleTeamMessage;

    //Tab數量
    public MultiGroupManager m_STTabGroupManager;
    //招募模式清單ScrollSys
    public InfiniteScrollSys m_isSTMenuScrollSys; 
	//選單數量
    private int m_iMenuCountMax;

	public Text Text_Channel;
    public Text Text_LegionChannel;

    //單位List
    public List<SimpleTeamUnit> m_SimpleTeamUnitList = new List<SimpleTeamUnit>();
    #endregion

    void Start()
    {

    }

    /// <summary>
    /// Each lookup runs only for a field that is still null, so references set in the inspector
    /// win. Lookups use a prefix plus a 1-based number.
    /// </summary>
    protected override void OnLoadComplete()
	{
		if (m_rtTeamMemberInfo == null)
        {
            m_rtTeamMemberInfo = ComponentUtil.GetComponent<RectTransform>("rtTeamMemberInfo");
        }
        if (m_txtTeamMemberInfoTitle == null)
        {
            m_txtTeamMemberInfoTitle = ComponentUtil.GetComponent<Text>("txtTeamMemberInfoTitle");
        }
        for (int i = 0, imax = m_tmuInfo.Length; i < imax; i++)
        {
            int index = i + 1;
            // The name is 1-based, so slot i=0 looks for "TeamMember_1" and slot 2 looks for
            // "TeamMember_3".
            string componentName = string.Format("{0}{1}", "TeamMember_", index);
            if (m_tmuInfo[i] == null)
            {
                m_tmuInfo[i] = ComponentUtil.GetComponent<TeamMemberUnit>(componentName);
            }
        }
        if (m_LimitBtnGroup == null)
        {
            m_LimitBtnGroup = ComponentUtil.GetComponent<MultiGroupManager>("LimitGroup");
        }
        for (int i = 0, imax = m_btnLimit.Length; i < imax; i++)
        {
            int index = i + 1;
            string componentName = string.Format("{0}{1}", "btnLimit_", index);
            if (m_btnLimit[i] == null)
            {
                m_btnLimit[i] = ComponentUtil.GetComponent<Button>(componentName);
            }
            // The label is searched under its button, so the button at the same index must be
            // resolved first.
            if (m_txtLimit[i] == null)
            {
                m_txtLimit[i] = ComponentUtil.GetComponentInChild<Text>(m_btnLimit[i].gameObject, "txtLimit");
            }
        }
        // Second pass over the labels, for entries of m_txtLimit not reached through the button
        // loop.
        for (int i = 0, imax = m_txtLimit.Length; i < imax; i++)
        {
            if (m_txtLimit[i] == null)
            {
                m_txtLimit[i] = ComponentUtil.GetComponentInChild<Text>(m_btnLimit[i].gameObject, "txtLimit");
            }
        }
        for (int i = 0, imax = m_imgBuffInfoBG.Length; i < imax; i++)
        {
            int index = i + 1;
            string componentName = string.Format("{0}{1}", "imgBuffBG_", index);
            if (m_imgBuffInfoBG[i] == null)
            {
                m_imgBuffInfoBG[i] = ComponentUtil.GetComponent<Image>(componentName);
            }
            if (m_txtBuffInfo[i] == null)
            {
                // The buff text is found under the background image at the same index, so the
                // image lookup must succeed first.
                m_txtBuffInfo[i] = ComponentUtil.GetComponentInChild<Text>(m_imgBuffInfoBG[i].gameObject, "txtBuff");
            }
        }
        for (int i = 0, imax = m_txtBuffInfo.Length; i < imax; i++)
        {
            if (m_txtBuffInfo[i] == null)
            {
                m_txtBuffInfo[i] = ComponentUtil.GetComponentInChild<Text>(m_imgBuffInfoBG[i].gameObject, "txtBuff");
            }
        }
        if (m_btnTeamMemberInfoClose == null)
        {
            m_btnTeamMemberInfoClose = ComponentUtil.GetComponent<Button>("btnTeamMemberInfoClose");
        }

        if (m_rtSimpleTeamInfo == null)
        {
            m_rtSimpleTeamInfo = ComponentUtil.GetComponent<RectTransform>("rtSimpleTeamInfo");
        }
        // The list panel's root must be resolved here, because every lookup below searches its
        // children.
        GameObject goSimpleTeamInfo = m_rtSimpleTeamInfo.gameObject;
        if (m_txtSimpleTeamInfoTitle == null)
        {
            m_txtSimpleTeamInfoTitle = ComponentUtil.GetComponentInChild<Text>(goSimpleTeamInfo, "Text_Title");
        }
        if (m_btnSimpleTeamClose == null)
        {
            m_btnSimpleTeamClose = ComponentUtil.GetComponentInChild<Button>(goSimpleTeamInfo, "BtnSimpleTeamClose");
        }
        if (m_btnSimpleTeamRefresh == null)
        {
            m_btnSimpleTeamRefresh = ComponentUtil.GetComponentInChild<Button>(goSimpleTeamInfo, "BtnSimpleTeamRefresh");
        }
        if (m_txtSimpleTeamMessage == null)
        {
            m_txtSimpleTeamMessage = ComponentUtil.GetComponentInChild<Text>(goSimpleTeamInfo, "TxtSimpleTeamMessage");
        }
        if (m_STTabGroupManager == null)
        {
            m_STTabGroupManager = ComponentUtil.GetComponentInChild<MultiGroupManager>(goSimpleTeamInfo, "TabGroup");
        }
        if (m_isSTMenuScrollSys == null)
        {
            m_isSTMenuScrollSys = ComponentUtil.GetComponentInChild<InfiniteScrollSys>(goSimpleTeamInfo, "ScrollSystem");
        }

		Text_Channel.text = GText.Get(220175);
        Text_LegionChannel.text = GText.Get(230913);
		// The scroll system is initialized at load time. Init later reads its mItemList to collect
		// the row units.
		m_isSTMenuScrollSys.Init();
    }

    protected override void InitBtnFunc()
	{
		
	}

    /// <summary>
    /// One-time reset of the member panel: empty names and scenes, all three buff texts formatted
    /// with 0, and only the first limit button left visible. It also collects the list row units.
    /// </summary>
    public void Init()
    {
        if (!m_bRedayInit)
        {
            return;
        }
        m_txtTeamMemberInfoTitle.text = GText.Get(20698);
        for (int i = 0, imax = m_tmuInfo.Length; i < imax; i++)
        {
            m_tmuInfo[i].m_tmItem.Name = string.Empty;
            m_tmuInfo[i].m_tmItem.Scene = string.Empty;
        }
        // Buff text index 0 uses 20706, 1 uses 20691 and 2 uses 20692, the same mapping
        // SetBuffInfoRate uses when a real value arrives.
        string text = string.Format(GText.Get(20706), 0);
        m_txtBuffInfo[0].text = text;
        text = string.Format(GText.Get(20691), 0);
        m_txtBuffInfo[1].text = text;
        text = string.Format(GText.Get(20692), 0);
        m_txtBuffInfo[2].text = text;
        // The loop starts at 1, so button 0 keeps its current visibility and the others are
        // hidden.
        for (int i = 1, imax = m_btnLimit.Length; i < imax; i++)
        {
            m_btnLimit[i].gameObject.SetActive(false);
        }
        UpdateSimpleTeamUnitList();
        m_bRedayInit = false;
    }

    /// <summary>
    /// On the first show only, TeamMemberSys is initialized and all slots are filled. Every show
    /// ends with the member panel visible.
    /// </summary>
    protected override void OnShow(bool show)
    {
        if (show)
        {
            if (m_bFirstOpen)
            {
                Singleton<TeamMemberSys>.Inst.CheckInit();
                UpdateTeamMemberInfo();
                m_bFirstOpen = false;
			}
            ShowWindows(1);
        }
    }

    /// <summary>
    /// ShowType needs at least one element, and only the first is read. Value 1 asks TeamMemberSys
    /// to push the team list data to this window. Any other value only runs the first-open
    /// initialization.
    /// </summary>
    protected override void OnShow(params int[] ShowType)
    {
        if (m_bFirstOpen)
        {
            Singleton<TeamMemberSys>.Inst.CheckInit();
            m_bFirstOpen = false;
        }
        switch (ShowType[0])
        {
            case 1:
                Singleton<TeamMemberSys>.Inst.SetSimpleTeamDataToUI();
                break;
        }
    }

	/// <summary>
	/// Resource name used to load this window.
	/// </summary>
	public override string ResName
    {
        get
        {
            return "UI035";
        }
    }

    /// <summary>
    /// Deferred refresh, run only while m_bReadySet is raised and PlayerManager has a Self. If Self
    /// is still null, the flag stays raised and the check repeats next frame.
    /// </summary>
    void Update()
    {
        if (m_bReadySet)
        {
            bool isSet = false;
            int Idx = -1;
            if (MonoSingleton<PlayerManager>.Inst.Self != null)
            {
                for (int i = 0, imax = m_tmuInfo.Length; i < imax; i++)
                {
                    bool isHeroIconSet = m_tmuInfo[i].m_tmItem.HeroIcon != null;
                    m_tmuInfo[i].m_tmItem.HeroIconShow = isHeroIconSet;
                    // Finds the local player's slot by comparing each slot's RoleID with the
                    // player's ManID. If no slot matches, Idx stays -1.
                    if (m_tmuInfo[i].RoleID == Singleton<GPlayerData>.Inst.ManID)
                    {
                        Idx = i;
                    }
                }
                isSet = true;
            }
            if (isSet)
            {
                CheckCompetence(Idx);
                CheckTeamKind();
                // The local player is treated as leader only when they sit in slot 0. With Idx -1,
                // every limit button becomes non-interactable.
                bool isLeader = (Idx == 0);
                for (int i = 0, imax = m_btnLimit.Length; i < imax; i++)
                {
                    m_LimitBtnGroup.SetButtonInteractable(i, isLeader);
                }

                // The formation button is shown only when the team kind is BeTrain.
                Btuuton_Faction.gameObject.SetActive(Singleton<TeamMemberSys>.Inst.TeamKind == ETeamKind.BeTrain);

                m_bReadySet = false;
            }
        }
    }

    /// <summary>
    /// Sets the two action panels on each slot, where idx is the local player's slot. If the player
    /// is leader (idx 0), every slot shows panel 0. An occupied slot shows panel 1 only when that
    /// member is online and is not the player. For example, an online member in slot 1 shows panel
    /// 1, but one whose Online value is 2 does not. If the player is not leader, only their own
    /// slot keeps panel 0. With idx -1, every slot hides both panels.
    /// </summary>
    public void CheckCompetence(int idx)
    {
        for (int i = 0; i < m_tmuInfo.Length; i++)
        {
            if (idx == 0)//自己是隊長
            {
                if (m_tmuInfo[i].RoleID != 0)
                {
                    m_tmuInfo[i].m_tmItem.btnGroup.m_ButtonGroup.BtnColorManagerAy[0].Panel.gameObject.SetActive(true);
                    // The online state is read from TeamMemberSys by slot index, while the
                    // occupied test above uses the slot's own RoleID.
                    if (Singleton<TeamMemberSys>.Inst.GetMemberData(i).Online != 1)
                    {
                        m_tmuInfo[i].m_tmItem.btnGroup.m_ButtonGroup.BtnColorManagerAy[1].Panel.gameObject.SetActive(false);
                    }
                    else
                    {
                        m_tmuInfo[i].m_tmItem.btnGroup.m_ButtonGroup.BtnColorManagerAy[1].Panel.gameObject.SetActive(idx == i ? false : true);
                    }
                    
                    // Occupied slots get text 20699 on the player's own slot and 20700 on others,
                    // both with the "but03" background.
                    m_tmuInfo[i].m_tmItem.BtnGroupManager.SetButtonText(0, idx == i ? GText.Get(20699) : GText.Get(20700));
                    m_tmuInfo[i].m_tmItem.BtnGroupManager.SetButtonBG(0, MonoSingleton<UGUIManager>.Inst.GetSprite("but03"));
                }
                else
                {
                    // Empty slot for a leader: panel 0 only, with text 20694 and the "but01"
                    // background.
                    m_tmuInfo[i].m_tmItem.btnGroup.m_ButtonGroup.BtnColorManagerAy[0].Panel.gameObject.SetActive(true);
                    m_tmuInfo[i].m_tmItem.btnGroup.m_ButtonGroup.BtnColorManagerAy[1].Panel.gameObject.SetActive(false);
                    m_tmuInfo[i].m_tmItem.BtnGroupManager.SetButtonText(0, GText.Get(20694));
                    m_tmuInfo[i].m_tmItem.BtnGroupManager.SetButtonBG(0, MonoSingleton<UGUIManager>.Inst.GetSprite("but01"));
                }
            }
            else//自己不是隊長
            {
                if (idx == i)
                {
                    m_tmuInfo[i].m_tmItem.btnGroup.m_ButtonGroup.BtnColorManagerAy[0].Panel.gameObject.SetActive(true);
                    m_tmuInfo[i].m_tmItem.btnGroup.m_ButtonGroup.BtnColorManagerAy[1].Panel.gameObject.SetActive(false);
                    m_tmuInfo[i].m_tmItem.BtnGroupManager.SetButtonText(0, GText.Get(20699));
                    m_tmuInfo[i].m_tmItem.BtnGroupManager.SetButtonBG(0, MonoSingleton<UGUIManager>.Inst.GetSprite("but03"));
                }
                else
                {
                    m_tmuInfo[i].m_tmItem.btnGroup.m_ButtonGroup.BtnColorManagerAy[0].Panel.gameObject.SetActive(false);
                    m_tmuInfo[i].m_tmItem.btnGroup.m_ButtonGroup.BtnColorManagerAy[1].Panel.gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Picks one of four labels: leader or not, crossed with Normal or any other team kind.
    /// </summary>
    public void CheckTeamKind()
    {
        if (Singleton<TeamMemberSys>.Inst.isLeader == true)
        {
            Text_TeamKind.text = Singleton<TeamMemberSys>.Inst.TeamKind == ETeamKind.Normal ? GText.Get(220099) : GText.Get(220102);
        }
        else
        {
            Text_TeamKind.text = Singleton<TeamMemberSys>.Inst.TeamKind == ETeamKind.Normal ? GText.Get(220100) : GText.Get(220104);
        }
    }

    /// <summary>
    /// Applies the current limit first, then fills each of the three slots. A member whose ID is
    /// above 0 is drawn; any other slot is cleared.
    /// </summary>
    public void UpdateTeamMemberInfo()
    {
        int nowLimit = (int)Singleton<TeamMemberSys>.Inst.Limit;
        SetLimitShow(nowLimit);

        for (int i = 0, imax = m_tmuInfo.Length; i < imax; i++)
        {
            TeamMemberData tmData = Singleton<TeamMemberSys>.Inst.GetMemberData(i);
            if (tmData.ID > 0)
            {
                SetTeamMemberInfo(tmData);
            }
            else
            {
                SetLeaveTeamMember(i);
            }
        }
    }
    /// <summary>
    /// The slot comes from tmData.Idx, not from the caller's loop index. Data with ID 0 changes
    /// nothing. Each accepted call raises m_bReadySet and switches to the member panel.
    /// </summary>
    public void SetTeamMemberInfo(TeamMemberData tmData)
    {
        if (tmData.ID == 0)
        {
            return;
        }
        int idx = tmData.Idx;
        if (idx < 0 || idx > m_tmuInfo.Length)
        {
            return;
        }

        m_tmuInfo[idx].RoleID = tmData.ID;
        m_tmuInfo[idx].m_tmItem.HeroIcon = Singleton<TeamMemberSys>.Inst.GetHeroIcon(idx);
        m_tmuInfo[idx].m_tmItem.Name = GetCampName(tmData.Camp, tmData.HeroName);
        // The name's x position is -28 when a camp mark is shown and -55 when there is none.
        m_tmuInfo[idx].m_tmItem.txtHeroName.rectTransform.anchoredPosition = tmData.Camp == ECampKind.None ? new Vector2(-55f, 18f) : new Vector2(-28f, 18f);
        m_tmuInfo[idx].m_tmItem.HeroLevel = string.Format(GText.Get(20008), tmData.Level);
        m_tmuInfo[idx].m_tmItem.Scene = tmData.SceneName;
        // The scene name is shown only when the Online value is 1.
        m_tmuInfo[idx].m_tmItem.ShowScene = tmData.Online == 1;
        if (tmData.Camp != ECampKind.None)
        {
            m_tmuInfo[idx].m_tmItem.imgCamp.gameObject.SetActive(true);
            m_tmuInfo[idx].m_tmItem.Camp = GFunction.GetCampMarkSprite(tmData.Camp);
        }
        else
        {
            m_tmuInfo[idx].m_tmItem.imgCamp.gameObject.SetActive(false);
        }

        // Online 1 hides the status text and mask. Values 2 and 3 both show them in the same
        // color, each with its own text. Any other value hides them.
        switch (tmData.Online)
        {
            case 1:
                m_tmuInfo[idx].m_tmItem.txtStatus.gameObject.SetActive(false);
                m_tmuInfo[idx].m_tmItem.img_Mask.gameObject.SetActive(false);
                break;
            case 2:
                m_tmuInfo[idx].m_tmItem.txtStatus.gameObject.SetActive(true);
                m_tmuInfo[idx].m_tmItem.img_Mask.gameObject.SetActive(true);
                m_tmuInfo[idx].m_tmItem.Status = GText.Get(20693);
				m_tmuInfo[idx].m_tmItem.StatusColor = GColor.Game_Color_91;
                break;
            case 3:
                m_tmuInfo[idx].m_tmItem.txtStatus.gameObject.SetActive(true);
                m_tmuInfo[idx].m_tmItem.img_Mask.gameObject.SetActive(true);
                m_tmuInfo[idx].m_tmItem.Status = GText.Get(220101);
				m_tmuInfo[idx].m_tmItem.StatusColor = GColor.Game_Color_91;
                break;
            default:
                m_tmuInfo[idx].m_tmItem.txtStatus.gameObject.SetActive(false);
                m_tmuInfo[idx].m_tmItem.img_Mask.gameObject.SetActive(false);
                break;
        }
        
        m_bReadySet = true;
        ShowWindows(1);
    }

    /// <summary>
    /// ClickKey is a slot index. An empty slot requests the member recruiting list; an occupied
    /// slot asks TeamMemberSys to remove that member.
    /// </summary>
    public void UILeaveTeamClickEvent(int ClickKey)
    {
        if (Singleton<TeamMemberSys>.Inst.GetMemberData(ClickKey).ID == 0)
        {
            Singleton<TeamMemberSys>.Inst.SendSimpleTeamMenu((int)TeamMenu.TeamMenu_Member);
        }
        else
        {
            Singleton<TeamMemberSys>.Inst.LeaveTeam(ClickKey);
        }
    }

    public void SetLeaveTeamMember(int MemberIdx)
    {
        // The camp mark and status text are hidden here as well as by the unit's own clean step.
        // Raising m_bReadySet makes Update recompute the slot buttons.
        m_tmuInfo[MemberIdx].CleanTeamMemberUnit();
        m_tmuInfo[MemberIdx].m_tmItem.imgCamp.gameObject.SetActive(false);
        m_tmuInfo[MemberIdx].m_tmItem.txtStatus.gameObject.SetActive(false);
        m_bReadySet = true;
    }

    /// <summary>
    /// Clears every slot, resets the limit display to AutoPass, then closes the window through the
    /// ExitTeamInfo path. It does not raise m_bReadySet.
    /// </summary>
    public void TeamDisbanded()//解散隊伍UI設定
    {
        for (int i = 0, imax = m_tmuInfo.Length; i < imax; i++)
        {
            m_tmuInfo[i].CleanTeamMemberUnit();
        }
        SetLimitShow((int)ETeamLimit.AutoPass);
        OnTeamMemberClickEvent((int)TeamMemberClickKey.ExitTeamInfo);
    }

	public void OnTeamMemberClickEvent(int iClickKey)
	{
		switch (iClickKey)
		{
			case (int)TeamMemberClickKey.Close:
				MonoSingleton<UGUIManager>.Inst.LastPage();
				break;
            case (int)TeamMemberClickKey.ShowLimitSetting:
                // Toggles limit-setting mode. Turning it on shows every limit button. Turning it
                // off leaves the buttons as they are until SetLimitShow runs.
                m_bSetLimit = !m_bSetLimit;
                if (m_bSetLimit)
                {
                    for (int i = 0, imax = m_btnLimit.Length; i < imax; i++)
                    {
                        m_btnLimit[i].gameObject.SetActive(true);
                    }
                }
                break;
            case (int)TeamMemberClickKey.ExitTeamInfo:
                // Steps back a page only while window 35 is visible, so a disband received while
                // it is closed does not pop another page.
                if (MonoSingleton<UGUIManager>.Inst.IsUIVisible(35))
                {
                    MonoSingleton<UGUIManager>.Inst.LastPage();
                }
                break;
		}
	}

	/// <summary>
	/// Ignored unless limit-setting mode is on. Choosing the current limit only collapses the
	/// buttons back to it. Choosing another limit sends a change request and leaves the display
	/// unchanged here.
	/// </summary>
	public void OnLimitClickEvent(int ChangeLimit)
	{
        if (!m_bSetLimit)
        {
            return;
        }

        if (ChangeLimit == m_NowLimit)
        {
            SetLimitShow(ChangeLimit);
        }
        else
        {
            Singleton<TeamMemberSys>.Inst.SendChangeLimit(ChangeLimit);
        }
	}

    #region 按鈕功能
    /// <summary>改變隊伍種類</summary>
	public void Button_ChangeTeamKindClick()
    {
        // Non-leaders only get a log line; no request is sent.
        bool isLeader = Singleton<TeamMemberSys>.Inst.isLeader;
        if (isLeader == false)
        {
            D.log("非隊長不可改變組隊種類");
            return;
        }
        Singleton<TeamMemberSys>.Inst.SendChangeTeamKind();
    }
	/// <summary>更換隊長</summary>
	public void Button_ChangeLeader(int idx)
    {
        Singleton<TeamMemberSys>.Inst.ChangeLeader(idx);
    }
    /// <summary>開啟陣形調整表</summary>
    public void Button_OpenFaction()
    {
        // Opens the party formation only when TeamMemberSys reports BeTrain.
        if (Singleton<TeamMemberSys>.Inst.isBeTrain)
        {
            Singleton<FormationSys>.Inst.OpenPartyFormation();
        }
    }

    /// <summary>發送組隊註冊訊息至Chat系統註冊</summary>
	public void Button_InviteToChat()
    {
        // With a team, only the leader posts, using the TeamLeader key; other members post
        // nothing. Without a team, the player posts with the NotLeader key. Every post shows the
        // same system message.
        if (Singleton<TeamMemberSys>.Inst.HaveTeam)
        {//若自己有隊伍則以隊長身份發送訊息
            if (Singleton<TeamMemberSys>.Inst.isLeader == false)
            {
                return;
            }
            Singleton<ChatRoomSys>.Inst.SendInviteTeamChatMSG((int)ChatKey.Team, Singleton<GPlayerData>.Inst.ManID, (int)InviteTeamMsgSendKey.TeamLeader,
                GText.Get(220170),
                Singleton<GPlayerData>.Inst.Name);
            Singleton<GMessage>.Inst.ShowMessage(EMessageType.System, GText.Get(20882));
        }
        else
        {
            Singleton<ChatRoomSys>.Inst.SendInviteTeamChatMSG((int)ChatKey.Team, Singleton<GPlayerData>.Inst.ManID, (int)InviteTeamMsgSendKey.NotLeader,
                GText.Get(220173),
                Singleton<GPlayerData>.Inst.Name);
            Singleton<GMessage>.Inst.ShowMessage(EMessageType.System, GText.Get(20882));
        }
    }

    //軍團招募
    public void Button_LegionInviteToChat()
    {
        // A FactionID of 0 stops here. Otherwise this follows the same rules as
        // Button_InviteToChat, but on the Legion channel.
        if (Singleton<GPlayerData>.Inst.FactionID == 0)
        {
            return;
        }

        if (Singleton<TeamMemberSys>.Inst.HaveTeam)
        {//若自己有隊伍則以隊長身份發送訊息
            if (Singleton<TeamMemberSys>.Inst.isLeader == false)
            {
                return;
            }
            Singleton<ChatRoomSys>.Inst.SendInviteTeamChatMSG((int)ChatKey.Legion, Singleton<GPlayerData>.Inst.ManID, (int)InviteTeamMsgSendKey.TeamLeader,
                GText.Get(220170),
                Singleton<GPlayerData>.Inst.Name);
            Singleton<GMessage>.Inst.ShowMessage(EMessageType.System, GText.Get(20882));
        }
        else
        {
            Singleton<ChatRoomSys>.Inst.SendInviteTeamChatMSG((int)ChatKey.Legion, Singleton<GPlayerData>.Inst.ManID, (int)InviteTeamMsgSendKey.NotLeader,
                GText.Get(220173),
                Singleton<GPlayerData>.Inst.Name);
            Singleton<GMessage>.Inst.ShowMessage(EMessageType.System, GText.Get(20882));
        }
    }
	#endregion
    /// <summary>更新限制設定的開閉並設定目前狀態的限制類型</summary>
	/// <param name="ChangeLimit">改變至的TeamLimit値 -1 時僅更新表示方式</param>
    public void SetLimitShow(int ChangeLimit)
    {
        // Only 0 to 2 change anything; other values, such as -1, just show the member panel. Only
        // the chosen button stays visible. It then swaps local positions with the previous current
        // button. For example, with m_NowLimit 0 and ChangeLimit 2, button 2 moves to button 0's
        // spot, button 0 takes button 2's old spot, and m_NowLimit becomes 2.
        if (ChangeLimit > -1 && ChangeLimit < 3)
        {
            for (int i = 0, imax = m_btnLimit.Length; i < imax; i++)
            {
                bool show = (ChangeLimit == i);
                m_btnLimit[i].gameObject.SetActive(show);
            }

            if (ChangeLimit != m_NowLimit)
            {
                Vector3 temp = m_btnLimit[ChangeLimit].transform.localPosition;
                m_btnLimit[ChangeLimit].transform.localPosition = m_btnLimit[m_NowLimit].transform.localPosition;
                m_btnLimit[m_NowLimit].transform.localPosition = temp;

                m_NowLimit = ChangeLimit;
            }
        }
        ShowWindows(1);
    }
	/// <summary>更新五角比数値</summary>
	/// <param name="type">更新對象 0:HP 1:ATK 2:DEF</param>
	/// <param name="value"></param>
	public void SetBuffInfoRate(byte type, byte value)
    {
        // A type at or beyond the text array length is ignored. Type 1 uses 20691, type 2 uses
        // 20692 and any other type uses 20706, matching the defaults set in Init.
        if (type < m_txtBuffInfo.Length)
        {
            string text = string.Format(GText.Get(type == 1 ? 20691 : type == 2 ? 20692 : 20706), value);
            m_txtBuffInfo[type].text = text;
        }
    }
    /// <summary>取得陣營標語名稱</summary>
    public string GetCampName(ECampKind kind, string name)
    {
        // Kinds other than Militia and Rebel use the same format as None.
        switch (kind)
        {
            case ECampKind.None:
                return string.Format(GText.Get(21303), name);
            case ECampKind.Militia:
                return  string.Format(GText.Get(21630), name);
            case ECampKind.Rebel:
                return  string.Format(GText.Get(21631), name);
            default:
                return string.Format(GText.Get(21303), name);
        }
    }
    #region SimpleTeam
    /// <summary>
    /// Only the Close key is handled; any other key does nothing.
    /// </summary>
    public void OnSimpleTeamClickEvent(int iClickKey)
    {
        switch (iClickKey)
        {
            case (int)SimpleTeamKey.Close:
                MonoSingleton<UGUIManager>.Inst.LastPage();
                break;
        }
    }

    public void OnSimpleTeamTabClickEvent(int iClickKey)
    {
        // The tab key is sent as the menu type to request.
        Singleton<TeamMemberSys>.Inst.SendSimpleTeamMenu(iClickKey);
    }

    /// <summary>
    /// Stores the row count and selects tab 0 for the Chief menu or tab 1 otherwise. On tab 1, tab
    /// 0 stays clickable only while the player has no team. The empty-list message is visible only
    /// when the array is empty. Showing panel 2 then expands the scroll to the stored count.
    /// </summary>
    public void SetSimpleTeamInfoList(SimpleTeamData[] SimpleTeamAy)
    {
        m_iMenuCountMax = SimpleTeamAy.Length;

        if (Singleton<TeamMemberSys>.Inst.SimpleTeamType == (int)TeamMenu.TeamMenu_Chief)
        {
            m_txtSimpleTeamMessage.text = GText.Get(21462);
            m_STTabGroupManager.OnTabBtnClickEvent(0);
        }
        else
        {
            m_txtSimpleTeamMessage.text = GText.Get(21463);
            m_STTabGroupManager.OnTabBtnClickEvent(1);
            m_STTabGroupManager.SetButtonInteractable(0, !Singleton<TeamMemberSys>.Inst.HaveTeam);
        }
        m_txtSimpleTeamMessage.gameObject.SetActive(m_iMenuCountMax == 0);
        ShowWindows(2);
    }

    private void UpdateSimpleTeamScrollSystemView(int Page)
    {
        // Negative pages are clamped to 0. The scroll is expanded to the row count before moving
        // to the page and refreshing, so the target row exists.
        int page = Page;
        if (page < 0)
        {
            page = 0;
        }
        m_isSTMenuScrollSys.CommonExpand(m_iMenuCountMax);
        m_isSTMenuScrollSys.MoveToSomeOneForOneUnit(page);
        m_isSTMenuScrollSys.RefreshData();
    }

    /// <summary>
    /// 初始化隊友列表用的ScrollSystem
    /// </summary>
    private void UpdateSimpleTeamUnitList()
    {
        // Collects the SimpleTeamUnit of each scroll item. Items without one are skipped. The list
        // is only appended to, and Init calls this once.
        int countmax = m_isSTMenuScrollSys.mItemList.Count;
        for (int i = 0; i < countmax; i++)
        {
            var infoui = m_isSTMenuScrollSys.mItemList[i].GetComponent<SimpleTeamUnit>();
            if (infoui != null)
            {
                m_SimpleTeamUnitList.Add(infoui);
            }
        }
    }

    /// <summary>
    /// Updates only the first collected unit whose shown name equals the captain's name. If none
    /// matches, nothing changes.
    /// </summary>
    public void SetUnitData(SimpleTeamData STData)
    {
        int countmax = m_SimpleTeamUnitList.Count;

        for (int i = 0; i < countmax; i++)
        {
            string CaptainName = STData.CaptainName;
            SimpleTeamUnit itemui = m_SimpleTeamUnitList[i];
            if (itemui.m_Item.Name == CaptainName)
            {
                SetUnitInfo(itemui.m_Item, STData);
                return;
            }
        }
    }

    /// <summary>
    /// Units are reused by the scroll rows. Status text is written only for status 1 or 2, so any
    /// other value keeps the text from the previous data.
    /// </summary>
    private void SetUnitInfo(SimpleTeamUnit.STeamMemberUnit Unit, SimpleTeamData STData)
    {
        //戰士圖像            
        Unit.HreoIcon = GFunction.GetWarriorIcon(STData.WarriorID, STData.EvoModule);

        //與隊長關係
        if (STData.Relation == (int)SimpleRelation.Friend)
        {
            // Friend and Guild relations get a label; any other relation clears it.
            Unit.Relation = GText.Get(20703);
        }
        else if (STData.Relation == (int)SimpleRelation.Guild)
        {
            Unit.Relation = GText.Get(20976);
        }
        else
        {
            Unit.Relation = string.Empty;
        }

        //名稱
        Unit.Name = STData.CaptainName;

        //等級
        Unit.HeroLevel = string.Format(GText.Get(20008), STData.Level);
        // The scene label is the scene name followed directly by the area string.
        Unit.Scene = GFunction.GetSceneName(STData.SceneID) + STData.Area;

        if (STData.Status == 1)
        {
            Unit.Status = GText.Get(20687);//valid
        }
        if (STData.Status == 2)
        {
            Unit.Status = GText.Get(20686);//full
        }

        // TeamStatus 0 enables the row's action button. Any other value disables it with a
        // different label. Both labels depend on whether the list is the Chief menu.
        if (STData.TeamStatus == 0)
        {
            Unit.BtnWantName = Singleton<TeamMemberSys>.Inst.SimpleTeamType == (int)TeamMenu.TeamMenu_Chief ? GText.Get(20680) : GText.Get(20681);
            Unit.m_MultiGroupManager.SetButtonInteractable(0, true);
        }
        else
        {
            Unit.BtnWantName = Singleton<TeamMemberSys>.Inst.SimpleTeamType == (int)TeamMenu.TeamMenu_Chief ? GText.Get(21324) : GText.Get(20695);
            Unit.m_MultiGroupManager.SetButtonInteractable(0, false);
        }
    }

	/// <summary>
	/// Called per row by the scroll system, and returns early when TeamMemberSys has not been
	/// created. Idx is the row's data index; it both fetches the data and is bound to the join
	/// click.
	/// </summary>
	public void OnUpdateSimpleTeamMenuItem(int Idx, GameObject ObjItem)
	{
        if (!Singleton<TeamMemberSys>.IsExist)
        {
            return;
        }

        var infoui = ObjItem.GetComponent<SimpleTeamUnit>();
        SimpleTeamData STData = Singleton<TeamMemberSys>.Inst.GetSimpleTeamMenuData(Idx);

        infoui.SetClickEvent(Singleton<TeamMemberSys>.Inst.JoinSimpleTeamClickEvent, Idx);

        SetUnitInfo(infoui.m_Item, STData);
    }
    #endregion

    /// <summary>
    /// Show different window
    /// </summary>
    /// <param name="iShowType">Window 1-TeamInfo 2-SimpleTeam</param>
    public void ShowWindows(int iShowType)
    {
        // Both panels are hidden first, so an unknown type leaves both hidden. Type 2 also resets
        // the list to page 0.
        m_rtTeamMemberInfo.gameObject.SetActive(false);
        m_rtSimpleTeamInfo.gameObject.SetActive(false);
        switch (iShowType)
        {
            case 1:
                m_rtTeamMemberInfo.gameObject.SetActive(true);
                break;
            case 2:
                m_rtSimpleTeamInfo.gameObject.SetActive(true);
                UpdateSimpleTeamScrollSystemView(0);
                break;
        }
    }
}
