/*
 * Keeps the client's copy of the player's team and of a simple-team menu list. The team is a fixed
 * array of member slots, and slot 0 is read as the leader. Server replies (SetTeamData,
 * LeaveTeamCallback, SetSimpleTeamData and the Answer methods) update this state. They then push
 * it to the team-information window and to the main screen's team button text. User actions write
 * their fields into TPacket and send them through GSocket in the Team group. m_InviteTargetID and
 * m_InviteManID hold the ID of a pending request between the send call and its later answer or
 * button callback.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;
using MyIails;

public class TeamMemberSys : Singleton<TeamMemberSys>
{
    /// <summary>
    /// Team-information window. CheckInit looks it up, and every UI update below is skipped while
    /// it is null.
    /// </summary>
    UI035_TeamMember	m_UITeamMemberInfo;
	/// <summary>
	/// Member-join condition. It is changed only by the Limit setter or by AnswerChangeLimit when
	/// kind is 0.
	/// </summary>
	eTeamMemberLimit 	m_tmlLimit;
	ETeamKind			mTeamKind;
	/// <summary>
	/// Player or captain targeted by the last invite, add or search. SendSimpleTeamAdd with no
	/// argument resends to it, and AnswerRequestJoinSimpleTeam looks it up in the list.
	/// </summary>
	uint				m_InviteTargetID;
	/// <summary>
	/// Leader name saved by SearchTeamLeaderScene so that AnswerSearchTeamLeader can put it in its
	/// confirmation text.
	/// </summary>
	string				mSearchTeamLeaderTemp;

	/// <summary>
	/// Player whose join request is waiting for an answer. RequestJoinSimpleTeamClickEvent sends
	/// this ID and then resets it to 0.
	/// </summary>
	uint				m_InviteManID;
	bool				m_HaveTeam;

	/// <summary>
	/// One entry per member slot, sized by eTeamMemberNumber.TMN_Other. A slot whose ID is 0 counts
	/// as empty.
	/// </summary>
	TeamMemberData[]	m_TeamMemberData = new TeamMemberData[(int)eTeamMemberNumber.TMN_Other];

	//간이 파티 관련
	List<SimpleTeamData> SimpleTeamList = new List<SimpleTeamData>();
	/// <summary>
	/// Menu type received with the last simple-team list. It is reset to 0 when member data arrives
	/// or Clear runs, and it is compared with eSimpleTeamMenu values when joining or rejecting.
	/// </summary>
	int					m_SimpleTeamType;

    /// <summary>
    /// Looked up from UGUIManager on every access, so it is null whenever that component is missing
    /// or is not a UI002_Main.
    /// </summary>
    private UI002_Main m_UIMain
    {
        get
        {
            UIComponent ui = UGUIManager.Inst.GetUIComponent((int)EUINum.UI002_Main);
            return ui as UI002_Main;
        }
    }
    // ----------------------------------//
    public eTeamMemberLimit Limit 
	{ 
		get{ return m_tmlLimit; } 
		set{ m_tmlLimit = value;} 
	}

	public ETeamKind TeamKind
	{
		set
		{
			// An equal value returns early, so the window refreshes only on a real change of kind.
			if(mTeamKind == value) return;
			mTeamKind = value;

			if(m_UITeamMemberInfo != null)
				m_UITeamMemberInfo.UpdateTeamMemberInfo();
		}
		get
		{
			return mTeamKind;
		}
	}
	
	public bool HaveTeam
	{
		get{ return m_HaveTeam; }
	}

	public int TeamMemberNum
	{
		get
		{
			// Counts slots with ID > 0. For example, slot IDs {5, 0, 9, 0} give 2.
			int CheckNum = 0;
			for(int i =0, max = m_TeamMemberData.Length;i < max; ++i)
			{
				if(m_TeamMemberData[i].ID > 0)CheckNum++;
			}
			return CheckNum;
		}
	}

	public string UIMainTeamMemberBtnText
	{
		get
		{
			// The getter returns null and the setter does nothing unless the main UI exists, its
			// button-name array is not empty and the team-manage entry is set.
			if(m_UIMain != null && m_UIMain.mMainBtnNameAy.Length > 0 && m_UIMain.mMainBtnNameAy[(int)eUI002Type.UI002_TEAM_MANAGE] != null)
                return m_UIMain.mMainBtnNameAy[(int)eUI002Type.UI002_TEAM_MANAGE].text;
				
			return null; 
		}
		set 
		{
			if(m_UIMain != null && m_UIMain.mMainBtnNameAy.Length > 0 && m_UIMain.mMainBtnNameAy[(int)eUI002Type.UI002_TEAM_MANAGE] != null)
                m_UIMain.mMainBtnNameAy[(int)eUI002Type.UI002_TEAM_MANAGE].text = value;
		}
	}

	public int SimpleTeamType
	{
		get{ return m_SimpleTeamType;}
	}


	protected override void Init()
    {
		CheckInit();
	}

	/// <summary>
	/// Looks up the window only while none is held, and calls its Init each time the window is
	/// present. It can be called again if the window was missing at Init.
	/// </summary>
	public void CheckInit()
    {
		if( !m_UITeamMemberInfo)
			m_UITeamMemberInfo = UGUIManager.Inst.GetUIComponent((int)EUINum.TeamInformation) as UI035_TeamMember;

		if( m_UITeamMemberInfo)
		{
			m_UITeamMemberInfo.Init();
		}
	}

	public void Clear()
	{
		// TeamDisbanded also refreshes the window and button and may show a message. The
		// simple-team state is reset after it.
		TeamDisbanded();
		m_SimpleTeamType = 0;
		SimpleTeamList.Clear();
	}

	public TeamMemberData GetMemberData(int Idx)
	{
		// An out-of-range index returns a new default TeamMemberData instead of throwing.
		if(Idx > -1 && Idx < m_TeamMemberData.Length)
			return m_TeamMemberData[Idx];

		return new TeamMemberData();
	}

	/// <summary>
	/// 해당 팀인원의 아바타 아이콘 스피릿을 translate 해준다 
	/// </summary>
	public Sprite GetHeroIcon(int Idx)
	{
		Sprite icon = null;
		
		// Returns null for an out-of-range index or an empty slot.
		if(Idx < 0 || Idx >= m_TeamMemberData.Length || m_TeamMemberData[Idx].ID == 0)
			return icon;
		
		var WarriorID	= m_TeamMemberData[Idx].WarriorID;	// 팀원 워리어 정보
		var EvoID		= m_TeamMemberData[Idx].EvoModule;	// 팀원 아바타 정보 

		var warriorData = Singleton<GData>.Inst.GetWarriorData( WarriorID );	//워리어 정보 
		
		UInt16 appID = 0;
		// The member's EvoModule value indexes the warrior's EvoModule table to get the appearance
		// ID.
		appID				= warriorData.EvoModule[EvoID];							// 진화된 어바타 정보
		
		var appearanceData	= Singleton<GData>.Inst.GetSimpleAppearanceData( appID );	// 간소화된 아바타 정보
		
		if(appearanceData.ID > 0)	// 있으면 우선 아바타 ID
		{
			// 팀 멤버 이미지 변경 
			string aniSprit = string.Format("H_{0}", appearanceData.HeadIcon.ToString().PadLeft(4,'0')) ;
			// The sprite name is "H_" followed by the head icon number left-padded with zeros to
			// four digits. For example, head icon 37 gives "H_0037".
			icon = UGUIManager.Inst.GetSprite ( aniSprit) ;
		}

		return icon;
	}

	public void CheckTeamMemberNum()
	{
		string szName = string.Empty;

		// With members, text 21518 is formatted with the count. With none, text 21074 is used
		// instead.
		int num = TeamMemberNum;
		if(num> 0)
		{
			szName = string.Format(GText.Get(21518), num);
		}
		else
		{
			szName = GText.Get(21074);
		}

		UIMainTeamMemberBtnText = szName;
	}

	public SimpleTeamData GetSimpleTeamMenuData(int Idx)
	{
		if(Idx > -1 && Idx < SimpleTeamList.Count)
			return SimpleTeamList[Idx];
		
		return new SimpleTeamData();
	}

	public SimpleTeamData GetSimpleTeamMenuData(uint RoleID)
	{
		// Linear search by captain ID. The first match is returned, or a default entry if there is
		// none.
		if(RoleID<0)
			return new SimpleTeamData();

		for(int i =0, max = SimpleTeamList.Count;i < max; ++i)
		{
			if(RoleID == SimpleTeamList[i].CaptainID)
			{
				return SimpleTeamList[i];
			}
		}
		return new SimpleTeamData();
	}

	public int GetSimpleTeamMenuDataIndex(uint RoleID)
	{
		// Returns the index of the first entry with this captain, or -1. SetSimpleTeamData uses it
		// to keep one entry per captain.
		if(RoleID<0)
			return -1;
		
		for(int i =0, max = SimpleTeamList.Count;i < max; ++i)
		{
			if(RoleID == SimpleTeamList[i].CaptainID)
			{
				return i;
			}
		}
		return -1;
	}

	public void JoinSimpleTeamClickEvent(GameObject Obj, int Value)
	{
		// Value is a list index, and only entries with TeamStatus 0 act. Without a team it asks to
		// join the captain's team; with a team it invites the captain. The entry is then stored
		// back with TeamStatus 1, so further clicks do nothing until a reject sets it back to 0.
		SimpleTeamData sTeamData = GetSimpleTeamMenuData(Value);
		if(sTeamData.TeamStatus == 0)
		{
			if(SimpleTeamType == (byte)eSimpleTeamMenu.NoneTeam)
			{
				SendSimpleTeamAdd(sTeamData.CaptainID);
			}
			else
			{
				SendInviteTeamMember(sTeamData.CaptainID);
			}
			sTeamData.TeamStatus = 1;
			SetSimpleTeamData(sTeamData);
		}
	}

	int SortEvet(SimpleTeamData x, SimpleTeamData y)
	{
		// Comparison for List.Sort. TeamStatus decides first, and Relation is used only on a tie.
		// Both use the entries' current list positions, which are read with IndexOf during the
		// sort.
		int xIdx = SimpleTeamList.IndexOf(x);
		int yIdx = SimpleTeamList.IndexOf(y);
		int rValue = 0;
		rValue = SortProcess(xIdx, x.TeamStatus, yIdx, y.TeamStatus);
		if(rValue == 0)
			rValue = SortProcess(xIdx, x.Relation, yIdx, y.Relation);
		return rValue;
	}

	int SortProcess(int xIdx, byte xValue , int y_Idx, byte yValue)
	{
		// The higher value sorts first: xValue > yValue gives -1, smaller gives 1, and equal gives
		// 0. Both index branches give the same result, and equal indexes give 0. For example,
		// TeamStatus 1 against 0 gives -1, so the status-1 entry comes earlier.
		if(xIdx < y_Idx)
		{
			if(xValue < yValue)
			{
				return 1;
			}
			else if(xValue > yValue)
			{
				return -1;
			}
		}
		else if(xIdx > y_Idx)
		{
			if(xValue < yValue)
			{
				return 1;
			}
			else if(xValue > yValue)
			{
				return -1;
			}
		}
		return 0;
	}
	
	public void SendInviteTeamMember(uint InviteID)
	{
		// Stores the target, sends its ID as InviteAnswer, and shows text 20882 at once without
		// waiting for the server reply.
		m_InviteTargetID = InviteID;
		TPacket.PushDWord(m_InviteTargetID);
		GSocket.SendMsg((int)eNetGroup.Team,(int)eNetTeam.InviteAnswer,true, null);
		string str = GText.Get(20882);
		Singleton<GMessage>.Inst.ShowMessage( EMessageType.SystemLocal1200x1500, str );
	}

	public void AnswerInviteTeamMember(int AnswerValue, uint InviteTargetID = 0)
	{
		// Only SimpleTeamReject is handled. In Recruit mode, each entry whose captain matches
		// InviteTargetID returns to TeamStatus 0 and a message names that captain; other modes
		// show text 21471. The target is cleared for every answer.
		if(AnswerValue ==(int)eNetTeam.SimpleTeamReject)
		{
			if(m_SimpleTeamType == (byte)eSimpleTeamMenu.Recruit)
			{
				for (int i = 0, max = SimpleTeamList.Count; i < max; ++i)
				{
					SimpleTeamData sTeamData = GetSimpleTeamMenuData(i);
					if(sTeamData.CaptainID == InviteTargetID)
					{
						sTeamData.TeamStatus = 0;
						SetSimpleTeamData(sTeamData);
						string str = string.Format(GText.Get(28140), sTeamData.CaptainName);
						Singleton<GMessage>.Inst.ShowMessage( EMessageType.SystemLocal1200x1500, str );
					}
				}
			}
			else
			{
				Singleton<GMessage>.Inst.ShowMessage( EMessageType.SystemLocal1200x1500, GText.Get(21471) );
			}
		}
		m_InviteTargetID = 0;
	}

	public void RequestJoinTeam(uint InviteManID, string InviteManName, ushort SceneID)
	{
		// Only the inviter's ID is kept here.
		m_InviteManID = InviteManID;
	}

	public void RequestClickEvent(UnityEngine.Object obj,int value)
	{
		// Clears the stored inviter ID whatever value the button passes.
		m_InviteManID = 0;
	}
	
	// Team Function
	public void SetTeamData(TeamMemberData[] teamDataAy)
	{
		// Entry i belongs to slot i. Entries with ID > 0 are stored through the single-member
		// overload; otherwise slot i is cleared and removed from the window. The button count is
		// updated once, at the end.
		if(teamDataAy == null)
			return;

		for(int i = 0, max = teamDataAy.Length;i < max; ++i)
		{
            if (teamDataAy[i].ID > 0)
            {
                SetTeamData(teamDataAy[i], false);
            }
			else
			{
				m_TeamMemberData[i].Clear();
				if(m_UITeamMemberInfo)
					m_UITeamMemberInfo.SetLeaveTeamMember( i );

			}
		}

		CheckTeamMemberNum();
	}
	
	/// <summary>
	/// 팀 멤버 데이타 추가 (서버 -> 클라)
	/// </summary>
	public void SetTeamData(TeamMemberData teamData, bool CheckNum = true)
	{
		// The slot comes from the data's own Idx, and an out-of-range Idx is dropped.
		int Idx = teamData.Idx;
		if(Idx < 0 || Idx >= m_TeamMemberData.Length)
			return;

		//teamData에 사는 지역 설정
		teamData.SceneName = GFunction.GetSceneName( teamData.SceneID );

		Friend mainfriend = Singleton<FriendsSys>.Inst.GetMenuData(teamData.ID);
		// A member found as a friend with TFriendStatus 3 gets Relation Friend. Otherwise the
		// received Relation stays.
		if(mainfriend.ManID>0 && mainfriend.TFriendStatus == 3)
		{
			teamData.Relation = (int)eSimpleTeamRelation.Friend;
		}
		
		m_TeamMemberData[Idx] = teamData;
		// Storing any member marks that a team exists and resets the simple-team menu type.
		m_HaveTeam = true;
		m_SimpleTeamType = 0;
		
		if(m_UITeamMemberInfo)
			m_UITeamMemberInfo.SetTeamMemberInfo( m_TeamMemberData[Idx] );

		// The array overload passes false so the count is updated once per batch.
		if(CheckNum)
			CheckTeamMemberNum();
	}

	public void LeaveTeam(int LeaveIdx)
	{
		// Only sends a request; the slots change when LeaveTeamCallback arrives. The first byte is
		// 1 when the slot holds the local player and 2 otherwise, followed by that slot's ID.
		if(LeaveIdx<0 || LeaveIdx >= m_TeamMemberData.Length)
			return;

		uint LeaveManID = m_TeamMemberData[LeaveIdx].ID;

		if(MonoSingleton<PlayerManager>.Inst.Self.ManID == m_TeamMemberData[LeaveIdx].ID)
		{
			TPacket.PushByte((byte)1);
		}
		else
		{
			TPacket.PushByte((byte)2);
		}

		TPacket.PushDWord(LeaveManID);
		GSocket.SendMsg((int)eNetGroup.Team,(int)eNetTeam.TeamMemberUpdate,true, null);
	}

	public void LeaveTeamCallback(uint RoleID)
	{
		// If RoleID is the local player, the whole team is dropped. Otherwise only that slot is
		// cleared and the window and button are updated. It stops at the first matching slot, and
		// an unknown ID changes nothing.
		for(int i =0, max = m_TeamMemberData.Length;i < max; ++i)
		{
			if(RoleID == m_TeamMemberData[i].ID)
			{
				if(MonoSingleton<PlayerManager>.Inst.Self.ManID == m_TeamMemberData[i].ID)
				{
					TeamDisbanded();
				}
				else
				{
					m_TeamMemberData[i].Clear();
					if(m_UITeamMemberInfo != null)
						m_UITeamMemberInfo.SetLeaveTeamMember( i );
					if(m_UIMain != null)
						CheckTeamMemberNum();
				}
				break;
			}
		}
	}

	public void TeamDisbanded()
	{
		// Setting Normal through the property refreshes the window if the kind changes. Then every
		// slot is cleared, HaveTeam is reset and the button text is updated.
		TeamKind = ETeamKind.Normal;

		for(int i  = 0, max = m_TeamMemberData.Length ; i < max ; ++i) //각자 파장 로컬 팀 데이터 삭제
		{
			m_TeamMemberData[i].Clear();
		}
	
		m_HaveTeam = false;
        if (m_UITeamMemberInfo)
            m_UITeamMemberInfo.TeamDisbanded();

		CheckTeamMemberNum();

        // Message 21433 is shown only while LoginManager reports IsLogin.
        if (Singleton<LoginManager>.Inst.IsLogin)
		Singleton<GMessage>.Inst.ShowMessage( EMessageType.SystemLocal1200x1500, GText.Get(21433) );
	}

	/// <summary>
	/// 첨 추가 조건 설정 창
	/// </summary>
	public void SendChangeLimit(int Limit)
	{
		// Sent as one byte. m_tmlLimit changes only when AnswerChangeLimit arrives with kind 0.
		TPacket.PushByte((byte) Limit);
		GSocket.SendMsg((int)eNetGroup.Team,(int)eNetTeam.ChangeConditionReqest,true, null);
	}

	public void AnswerChangeLimit(byte kind, int Limit)
	{
		// Any kind other than 0 is ignored.
		if(kind == 0)
		{
			m_tmlLimit = (eTeamMemberLimit) (byte)Limit;
			if(m_UITeamMemberInfo )
				m_UITeamMemberInfo.SetLimitShow(Limit);
		}
	}

	public void SetBuffInfoRate(byte type, byte value)
	{
		if(m_UITeamMemberInfo )
			m_UITeamMemberInfo.SetBuffInfoRate(type, value);
	}

	/// <summary>
	/// 간이 파티 메뉴
	/// </summary>
	public void SendSimpleTeamMenu(int MenuType)
	{
		// A MenuType outside NoneTeam..Recruit, inclusive, is dropped without sending.
		if(MenuType < (int)eSimpleTeamMenu.NoneTeam || MenuType > (int)eSimpleTeamMenu.Recruit)
			return;

		TPacket.PushByte((byte)MenuType);
		GSocket.SendMsg((int)eNetGroup.Team,(int)eNetTeam.SimpleTeamRequest,true, null);

	}


	public void SetSimpleTeamData(int SimpleTeamType, SimpleTeamData[] SimpleTeamAy)
	{
		if(SimpleTeamAy == null)
			return;

		// The list is rebuilt from this batch alone, so only captains repeated within the batch
		// get merged.
		SimpleTeamList.Clear();
		m_SimpleTeamType = SimpleTeamType;

		for (int i = 0, max = SimpleTeamAy.Length; i < max; ++i)
		{
			//Faction(가문)에 가입되어 있는지 확인
			FactionMemberData Faction = Singleton<FactionSys>.Inst.GetMemberData(SimpleTeamAy[i].CaptainID);
			// Faction membership takes precedence, and friendship is checked only when there is
			// none.
			if(Faction.ID != 0)
			{
				SimpleTeamAy[i].Relation = (int)eSimpleTeamRelation.Faction;
			}
			else
			{
				//friend에 가입되어 있는지 확인
				Friend fd = Singleton<FriendsSys>.Inst.GetMenuData(SimpleTeamAy[i].CaptainID);
				if(fd.ManID > 0 && fd.TFriendStatus == 3)
				{
					SimpleTeamAy[i].Relation = (int)eSimpleTeamRelation.Friend;
				}
			}

			// A repeated captain replaces the earlier entry in place but keeps its TeamStatus. New
			// entries with CaptainID 0 are skipped.
			int AddIdx = GetSimpleTeamMenuDataIndex(SimpleTeamAy[i].CaptainID);
			if(AddIdx > -1)
			{
				SimpleTeamAy[i].TeamStatus = SimpleTeamList[AddIdx].TeamStatus;
				SimpleTeamList[AddIdx] = SimpleTeamAy[i];
			}
			else
			{
				if(SimpleTeamAy[i].CaptainID > 0)
					SimpleTeamList.Add(SimpleTeamAy[i]);
			}
		}
		
		SimpleTeamList.Sort (SortEvet);		// 순서대로 정렬 

		// If the window exists and is visible, the list is pushed now. Otherwise the
		// TeamInformation page is opened with parameter {1}.
		if(m_UITeamMemberInfo && MonoSingleton<UGUIManager>.Inst.IsUIVisible((int)EUINum.TeamInformation))
        {
			SetSimpleTeamDataToUI();
        }
		else
        {
			int[] param = new int[]{1};
			UGUIManager.Inst.NextPage((int)EUINum.TeamInformation, param);
        }
	}

	public void SetSimpleTeamData(SimpleTeamData stData)
	{
		// Inserts or replaces one entry by captain, and CaptainID 0 is ignored. Unlike the array
		// overload, the list is not re-sorted and the window receives only this entry.
		if(stData.CaptainID == 0)
			return;

		var Idx	= SimpleTeamList.Count;

		if(Idx == 0)
		{
			SimpleTeamList.Add(stData);
		}
		else
		{
			bool isSet = false;
			int SameIdx = GetSimpleTeamMenuDataIndex(stData.CaptainID);

			if(SameIdx > -1)
			{
				SimpleTeamList[SameIdx] = stData;
				isSet = true;
			}
			
			if(isSet == false)
			{
				SimpleTeamList.Add(stData);
			}
		}

		if(m_UITeamMemberInfo)
			m_UITeamMemberInfo.SetUnitData(stData);
	}
	
	public void SetSimpleTeamDataToUI()
	{	
		// Passes a copy made with ToArray. The only caller shown checks first that the window is
		// present and visible.
		SimpleTeamData[] sData = SimpleTeamList.ToArray();
		m_UITeamMemberInfo.SetSimpleTeamInfoList(sData);
	}

	public void SearchTeamLeaderScene(uint SimpleTeamID, string LeaderName)
	{
		// Target and name are kept for AnswerSearchTeamLeader, which receives the cost of the
		// search.
		m_InviteTargetID = SimpleTeamID;
		mSearchTeamLeaderTemp	= LeaderName;
		TPacket.PushDWord(m_InviteTargetID);

		GSocket.SendMsg((int)eNetGroup.Team, (int)eNetTeam.SearchLeaderPosition, true, null);
	}


	public void SendSimpleTeamAdd(uint SimpleTeamID = 0)
	{
		// With the default 0, the stored target is reused.
		if(SimpleTeamID != 0)
			m_InviteTargetID = SimpleTeamID;

		TPacket.PushDWord(m_InviteTargetID);
		GSocket.SendMsg((int)eNetGroup.Team,(int)eNetTeam.SimpleTeamAdd,true, null);
	}

	public void AnswerSearchTeamLeader(uint money)
	{
		// The box's callback calls SendSimpleTeamAdd with no argument, so it reaches the leader
		// stored by SearchTeamLeaderScene.
		Singleton<GMessage>.Inst.ShowMessageBox(GText.Get(220097)//현재 위치정보
		                                        , string.Format(GText.Get(21619), mSearchTeamLeaderTemp, money)// 을(를) 찾으시겠습니까?
		                                        ,null
		                                        ,0
		                                        ,null
		                                        ,0
		                                        ,GText.Get(20002)
		                                        ,delegate (GameObject a, int b ){
			SendSimpleTeamAdd();
			return ;
		}
		                                        ,0
		                                        ,GText.Get(20001)
		                                        ,TextAnchor.MiddleCenter);
	}

	public void AnswerSimpleTeamAdd(int AnswerValue, string Info ="")
	{

		// Each listed result code shows its own local text, and codes not listed show nothing.
		if(AnswerValue ==(int)eNetTeam.InviteFail_Map)
		{
			Singleton<GMessage>.Inst.ShowMessage( EMessageType.SystemLocal1200x1500, GText.Get(220124) );
		}
		else if(AnswerValue == (int)eNetTeam.InviteFail_No)
		{
			Singleton<GMessage>.Inst.ShowMessage( EMessageType.SystemLocal1200x1500, GText.Get(28138) );
		}
		else if(AnswerValue == (int)eNetTeam.InviteFail_CantJoin)
		{
			Singleton<GMessage>.Inst.ShowMessage( EMessageType.SystemLocal1200x1500, GText.Get(220172) );
		}
		else if(AnswerValue == (int)eNetTeam.InviteFail_AlreadyJoin || AnswerValue ==(int)eNetTeam.SimpleTeamDone )	
		{
			Singleton<GMessage>.Inst.ShowMessage( EMessageType.SystemLocal1200x1500, GText.Get(28139) );
		}
		else if(AnswerValue == (int)eNetTeam.InviteReject_DontAccept)
		{
			Singleton<GMessage>.Inst.ShowMessage( EMessageType.SystemLocal1200x1500, GText.Get(28136) );
		}
		else if(AnswerValue == (int)eNetTeam.InviteFail_DontSameMap)
		{
			Singleton<GMessage>.Inst.ShowMessage( EMessageType.SystemLocal1200x1500, GText.Get(220119) );
		}
		else if(AnswerValue == (int)eNetTeam.InviteFail_DontSameChannel)
		{
			Singleton<GMessage>.Inst.ShowMessage( EMessageType.SystemLocal1200x1500, GText.Get(220120) );
		}
		else if(AnswerValue == (int)eNetTeam.InviteFail_DontSameLegend)
		{
			Singleton<GMessage>.Inst.ShowMessage( EMessageType.SystemLocal1200x1500, GText.Get(220121) );
		}
		else if(AnswerValue == (int)eNetTeam.InviteFail_DontError)
		{
			Singleton<GMessage>.Inst.ShowMessage( EMessageType.SystemLocal1200x1500, GText.Get(220118) );
		}
		else if(AnswerValue == (int)eNetTeam.WorldTeamAdd)
		{
			Singleton<GMessage>.Inst.ShowMessage( EMessageType.SystemLocal1200x1500, GText.Get(21720) );
		}
		else if(AnswerValue == (int)eNetTeam.WorldTeamReject)
		{
			Singleton<GMessage>.Inst.ShowMessage( EMessageType.SystemLocal1200x1500, GText.Get(21721) );
		}
		else if(AnswerValue == (int)eNetTeam.WorldTeamAlreadyGroup)
		{
			Singleton<GMessage>.Inst.ShowMessage( EMessageType.SystemLocal1200x1500, GText.Get(21748) );
		}
	}

	public void RequestJoinSimpleTeam(uint RequestManID, string RequestManName)
	{
		// Stores the requester and passes RequestJoinSimpleTeamClickEvent as each of the box's
		// callbacks, with values 0, 1 and 2.
		m_InviteManID = RequestManID;
		string str1 =GText.Get(21320);
		string str2 = GText.ColorText( RequestManName , GColor.ParserGold );
		string str = string.Format(str1,  str2 );
		Singleton<GMessage>.Inst.ShowMessageTimeWaitBox(GText.Get(21321), str, 1, RequestJoinSimpleTeamClickEvent, 0, RequestJoinSimpleTeamClickEvent, 1, GText.Get(20688), RequestJoinSimpleTeamClickEvent, 2, string.Empty, string.Empty, 1);
	}

	void RequestJoinSimpleTeamClickEvent(UnityEngine.Object obj, int value)
	{
		// A value above 1, such as 2, rejects; 0 or 1 accepts. The stored requester ID follows the
		// answer byte and is then reset.
		if(value > 1)
		{
			TPacket.PushByte((byte) eSimpleTeamAnswerType.Reject);
		}
		else
		{
			TPacket.PushByte((byte) eSimpleTeamAnswerType.Accpet);
		}
	
		TPacket.PushDWord(m_InviteManID);
		GSocket.SendMsg((int)eNetGroup.Team,(int)eNetTeam.RequestAnswer,true, null);
		m_InviteManID = 0;
	}

	public void AnswerRequestJoinSimpleTeam(int AnswerValue)
	{
		// 1 clears the target. 2 resets the target's list entry to TeamStatus 0 and names its
		// captain, or shows 21471 if it is not listed. 3, 4, 5 and 7 show texts, and other values
		// show nothing.
		if(AnswerValue == 1)
		{
			m_InviteTargetID = 0;
		}
		else if(AnswerValue == 2)
		{
			SimpleTeamData sTeamData = GetSimpleTeamMenuData(m_InviteTargetID);
			if(sTeamData.CaptainID > 0)
			{
				sTeamData.TeamStatus = 0;
				SetSimpleTeamData(sTeamData);
				string str = string.Format(GText.Get(28140), sTeamData.CaptainName);
				Singleton<GMessage>.Inst.ShowMessage( EMessageType.SystemLocal1200x1500, str );
			}
			else
			{
				Singleton<GMessage>.Inst.ShowMessage( EMessageType.SystemLocal1200x1500, GText.Get(21471) );
			}
		}
		else if(AnswerValue == 3)
		{
			Singleton<GMessage>.Inst.ShowMessage( EMessageType.SystemLocal1200x1500, GText.Get(28136) );
		}
		else if(AnswerValue == 4)
		{
			Singleton<GMessage>.Inst.ShowMessage( EMessageType.SystemLocal1200x1500, GText.Get(28137) );
		}
		else if(AnswerValue == 5)
		{
			Singleton<GMessage>.Inst.ShowMessage( EMessageType.SystemLocal1200x1500, GText.Get(28138) );
		}
		else if(AnswerValue == 7)
		{
			Singleton<GMessage>.Inst.ShowMessage( EMessageType.SystemLocal1200x1500, GText.Get(21432) );
		}
	}

	public void ChangeLeader(int TeammateIdx)
	{
		// Empty or out-of-range slots are ignored. Otherwise the member's ID is sent, and no local
		// data changes here.
		if(TeammateIdx > -1 && TeammateIdx < m_TeamMemberData.Length)
		{
			if(m_TeamMemberData[TeammateIdx].ID == 0)
				return;
			
			D.log ("ChangerLeader" + TeammateIdx);
			
			TPacket.PushDWord( m_TeamMemberData[TeammateIdx].ID );
			GSocket.SendMsg((int)eNetGroup.Team,(int)eNetTeam.ChangeLeaderRequest,true, null);
		}
	}
	public bool isBeTrain
	{
		get{ return mTeamKind == ETeamKind.BeTrain; }
	}
	public bool isLeader
	{
		// Compares slot 0's ID with the local player's ManID.
		get{ return m_TeamMemberData[0].ID == Singleton<GPlayerData>.Inst.ManID; }
	}
	public PlayerData TeamLeader
	{
		get{return PlayerManager.Inst.GetPlayer( m_TeamMemberData[0].ID ); }
	}
	public void SendChangeTeamKind()
	{
		// Normal requests BeTrain and any other kind requests Normal. mTeamKind itself changes
		// only through the TeamKind setter.
		if(mTeamKind == ETeamKind.Normal)
		{
			TPacket.PushByte( (byte)ETeamKind.BeTrain );
		}
		else
		{
			TPacket.PushByte( (byte)ETeamKind.Normal );
		}
		GSocket.SendMsg((int)eNetGroup.Team,(int)eNetTeam.SpecializeTrain,true, null);
	}
	// 팀 대장의 ID를 구한다
	public uint GetLeaderID()
	{
		// Returns 0 when there is no team.
		if(HaveTeam)
			return m_TeamMemberData[0].ID;
		return 0;
	}
	public string GetTeammateName( uint RoleID )
	{
		// Returns the name in the first slot with this ID, or string.Empty.
		for(int i = 0; i < m_TeamMemberData.Length; ++i )
		{
			if(m_TeamMemberData[i].ID == RoleID )
				return m_TeamMemberData[i].HeroName;
		}
		return string.Empty;
	}
	public string GetLeaderName()
	{
		if(m_TeamMemberData[0].ID != 0)
			return m_TeamMemberData[0].HeroName;
		else
			return string.Empty;
	}
	/// <summary> 팀 멤버중 해당 레벨 제한에 맞는 사람이 있는지 확인 </summary>
	public bool CheckTeamPlayerLv(ushort LimitLv)
	{
		bool bPopup = false;
		// True as soon as any slot's Level reaches LimitLv, whether or not that slot is in use.
		for(int i = 0; i < m_TeamMemberData.Length; ++i )
		{
			if( m_TeamMemberData[i].Level >= LimitLv )
			{
				bPopup = true;
				break;
			}
		}
		return bPopup;
	}

    /// <summary>
    /// 파티원 인지 아닌지 체크 
    /// </summary>
    public bool CheckIsSameTeam( uint roleid)
    {
        // True if any slot holds this ID.
        for (int i = 0; i < m_TeamMemberData.Length; ++i)
        {
            if (m_TeamMemberData[i].ID == roleid)
            {
                return true;
            }
        }

        return false;
    }
}
