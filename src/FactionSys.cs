/*
 * Keeps the client's guild state and sends the guild requests to the server, then applies each
 * reply when it comes back. The public Send and action methods push their fields with TPacket and
 * send a CmdGuild subcommand through GSocket. The matching public Results methods store the reply
 * in four private structs (menu list, own faction data, members with applicants and news,
 * activities and services) and then refresh the faction, info or main UI. Own-faction edits follow
 * one pattern: read MyFaction, change the local copy, and hand it back to
 * ObtainFactionDataResults. Init must run before anything else, because it creates the collections
 * that every lookup, update and Clear uses.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using NetWork;
using DG.Tweening;
using Pathfinding;
using MyIails;

/// <summary>
/// 公会山
/// </summary>
public class FactionSys : Singleton<FactionSys>
{
    #region Members

    /// <summary>
    /// Factions listed for joining, keyed by faction ID, plus the last inquiry result and the
    /// faction ID of the join or cancel request still in flight.
    /// </summary>
    private FactionMenuInfo m_FactionMenuInfo;
    /// <summary>
    /// Holds the player's own FactionData; MyFaction reads it and ObtainFactionDataResults replaces
    /// it.
    /// </summary>
    private FactionDataInfo m_FactionDataInfo;
    /// <summary>
    /// Set by ObtainFactionData and read when the member list arrives; when true, that reply also
    /// moves the UI on to the faction page.
    /// </summary>
    private bool m_ShowUI;
    /// <summary>
    /// Member table, applicant table, news list and the player ID of the pending agree or refuse
    /// request.
    /// </summary>
    private MembersDataInfo m_MembersDataInfo;
    /// <summary>
    /// Not set up in Init; its two lists are built lazily by ActivitiesListCount and
    /// ServiceListCount on first use.
    /// </summary>
    private ActivitiesAndService m_ActivitiesAndBonus;
    //可以领取公会薪水
    private bool m_bCanReceiveSalaries;

    /// <summary>
    /// Cache of player detail replies, keyed by player ID. UpdateMemberSimpleInfo adds only current
    /// members, and it is emptied whenever a fresh member list arrives, so a reopened member card
    /// is served from here without another request.
    /// </summary>
    private Dictionary<uint, sSimpleInfo> SimpleInfoDicAy = new Dictionary<uint, sSimpleInfo>();
    #endregion

    #region Interface

    /// <summary>
    /// The UI accessors look the component up again on every read. The as cast gives null when the
    /// component is not that type, which is why several callers test for null first.
    /// </summary>
    private UI002_Main m_UIMain
    {
        get { return MonoSingleton<UGUIManager>.Inst.GetUIComponent(UIName.MainUI) as UI002_Main; }
    }

    private UI137_Faction m_UIFactionInfo
    {
        get { return MonoSingleton<UGUIManager>.Inst.GetUIComponent(UIName.FactionUI) as UI137_Faction; }
    }

    private UI108_Info UIInfo
    {
        get { return MonoSingleton<UGUIManager>.Inst.GetUIComponent(UIName.InfoUI) as UI108_Info; }
    }

    /// <summary>
    /// Returns the stored FactionData. Callers that change it store their copy back through
    /// ObtainFactionDataResults, so the change is kept.
    /// </summary>
    public FactionData MyFaction
    {
        get { return m_FactionDataInfo.FactionData; }
    }

    public int MembersCount
    {
        get { return m_MembersDataInfo.MembersCount; }
    }

    #endregion

    #region Functions

    /// <summary>
    /// CheckInit runs first so the faction UI component is reset before the data structs create or
    /// reset their collections. The activity struct is left for lazy setup.
    /// </summary>
    protected override void Init()
    {
        CheckInit();
        m_FactionMenuInfo.Init();
        m_FactionDataInfo.Init();
        m_MembersDataInfo.Init();

        SimpleInfoDicAy.Clear();
    }

    public void CheckInit()
    {
        if (m_UIFactionInfo != null)
        {
            m_UIFactionInfo.Init();
        }
    }

    /// <summary>
    /// Resets all guild state after leaving. This includes the salary flag, so the salary tab dot
    /// does not linger for a player with no guild.
    /// </summary>
    public void Clear()
    {
        m_FactionMenuInfo.ClearMenuData();
        m_FactionDataInfo.Clear();
        m_MembersDataInfo.Clear();
        SimpleInfoDicAy.Clear();
        m_ActivitiesAndBonus.Clear();
        m_bCanReceiveSalaries = false;
    }

    /// <summary>
    /// 加入公会Click事件
    /// </summary>
    public void JoinFactionClickEvent(GameObject Obj, int Value)
    {
        // Value is a faction ID, not a list index. Because ID is a ushort, the call below resolves
        // to the ID lookup overload, whereas GetFactionMenuData passes an int and gets the index
        // overload.
        ushort ID = (ushort)Value;
        FactionMenuData MenuData = m_FactionMenuInfo.GetMenuData(ID);
        // A faction found only through an inquiry is not in the menu dictionary, so the lookup
        // returns the empty entry; in that case the stored inquiry result is used when its ID
        // matches.
        if (MenuData.ID == 0 && ID == m_FactionMenuInfo.InquiryData.ID)
        {
            MenuData = m_FactionMenuInfo.InquiryData;
        }

        // Open and level-limited factions both send a join request, a faction already applied to
        // sends a cancel, and any other state does nothing.
        if (MenuData.State == (byte)eFactionState.CanApply ||
            MenuData.State == (byte)eFactionState.Joinlimit)
        {
            //请求加入
            SendRequestJoinFaction(ID);
        }
        else if (MenuData.State == (byte)eFactionState.Applying)
        {
            //取消请求
            SendRequestCancelFaction(ID);
        }
    }

    /// <summary>
    /// Index access: it builds the dictionary's value list and picks the entry at Idx, so the
    /// position follows the dictionary's enumeration order.
    /// </summary>
    public FactionMenuData GetFactionMenuData(int Idx)
    {
        return m_FactionMenuInfo.GetMenuData(Idx);
    }

    public void UpdateFactionBulletin(string BulletinInfo)
    {
        // 更新公会公告权限
        bool CanOperating = CheckOperatingPermissionRank((int)FactionOpeType.Bulletin);
        // Only sends when the player's rank holds the bulletin permission; otherwise the call is
        // silently dropped.
        if (CanOperating)
        {
            SendUpdateFactionBulletin(BulletinInfo);
        }
    }

    /// <summary>
    /// 获取公会资料与成员信息
    /// </summary>
    public void ObtainFactionData(bool ShowUI = true)
    {
        // The six requests are independent and each reply arrives at its own Results method:
        // faction info, member list, permission limits, applicants, news and the salary dot. With
        // no guild, the player is sent to the faction navigation target instead.
        if (Singleton<GPlayerData>.Inst.FactionID > 0)
        {
            // Must be set before the member request goes out, because ObtainFactionMembersResults
            // reads it when deciding whether to open the faction page.
            m_ShowUI = ShowUI;
            SendObtainFactionData();
            SendObtainFactionMembers();
            SendFactionLimitGet();
            SendFactionApplyAddedData();
            SendFactionNews();
            SendFactionEventDot();

            Singleton<FactionActivitySys>.Inst.CheckCelebrity();
        }
        else
        {
            GFunction.ClickUINavigate(InstructionType.Move, (uint)ID.MoveName.Faction, (int)ID.MoveWhere.Jump);
        }
    }

    /// <summary>
    /// Steps the join policy shown on the settings page and returns its label. Click -1 only reads
    /// the current policy, 0 steps back, and any other value steps forward. The change is kept
    /// locally until SendFactionAddMemberlLimit sends it.
    /// </summary>
    public string SetApplyForTypeNext(int Click)
    {
        string Str = string.Empty;
        FactionData FData = MyFaction;
        if (Click > -1)
        {
            if (Click == 0)
            {
                // State is a byte, so stepping back from 0 wraps to 255, which is then mapped to
                // 3, the top of the cycle. Landing on Applying moves on to CanApply, because
                // Applying is an applicant's status rather than a faction policy.
                FData.State--;
                if (FData.State == 255)
                {
                    FData.State = 3;
                }
                else if (FData.State == (byte)eFactionState.Applying)
                {
                    FData.State = (byte)eFactionState.CanApply;
                }
            }
            else
            {
                // Going forward past 3 wraps to CanApply, and landing on Applying skips ahead to
                // Joinlimit, so the policy cycle never stops on Applying in either direction.
                FData.State++;
                if (FData.State > 3)
                {
                    FData.State = (byte)eFactionState.CanApply;
                }
                else if (FData.State == (byte)eFactionState.Applying)
                {
                    FData.State = (byte)eFactionState.Joinlimit;
                }
            }

            ObtainFactionDataResults(FData, false);
        }

        // Only three states have a label; any other state returns the empty string.
        if (FData.State == (byte)eFactionState.CanApply)
        {
            Str = GText.Get(210184);
        }
        else if (FData.State == (byte)eFactionState.Joinlimit)
        {
            Str = GText.Get(210185);
        }
        else if (FData.State == (byte)eFactionState.CantApply)
        {
            Str = GText.Get(210186);
        }

        return Str;
    }

    /// <summary>
    /// Same read-or-step contract as SetApplyForTypeNext, but cycling an index into
    /// AddMemberLevelLimitAy. Index 0 means no level limit.
    /// </summary>
    public string SetLevelLimitNext(int Click)
    {
        string Str = string.Empty;

        FactionData FData = MyFaction;
        if (Click > -1)
        {
            if (Click == 0)
            {
                // For example, with four entries and index 0, stepping back gives byte 255, which
                // becomes 3; stepping forward from 3 reaches the length 4 and wraps to 0.
                FData.AddMemberLevelLimitIdx--;
                if (FData.AddMemberLevelLimitIdx == 255)
                {
                    FData.AddMemberLevelLimitIdx = (byte)(FData.AddMemberLevelLimitAy.Length - 1);
                }
            }
            else
            {
                FData.AddMemberLevelLimitIdx++;
                if (FData.AddMemberLevelLimitIdx == FData.AddMemberLevelLimitAy.Length)
                {
                    FData.AddMemberLevelLimitIdx = 0;
                }
            }

            ObtainFactionDataResults(FData, false);
        }

        // For any index but 0, the level at that position fills the placeholder of text 21101.
        int temp = FData.AddMemberLevelLimitIdx;
        if (temp == 0)
        {
            Str = GText.Get(21100);
        }
        else
        {
            Str = string.Format(GText.Get(21101), FData.AddMemberLevelLimitAy[temp]);
        }

        return Str;
    }

    /// <summary>
    /// Ranks 1, 2 and 3 map to the deputy leader, army adviser and ordinary member counters; any
    /// other rank, such as 0, returns 1.
    /// </summary>
    public int GetRankManNumNow(int Rank)
    {
        FactionData FData = MyFaction;
        int Ret = 1;
        if (Rank == 1)
        {
            Ret = FData.DeputyLeaderNumNow;
        }
        else if (Rank == 2)
        {
            Ret = FData.ArmyAdviserNumNow;
        }
        else if (Rank == 3)
        {
            Ret = FData.ManCountNow;
        }

        return Ret;
    }

    public int GetRankManNumMax(int Rank)
    {
        FactionData FData = MyFaction;
        // Uses the same rank mapping as GetRankManNumNow. For rank 3 it reports one less than
        // ManCountMax; any other rank returns 1.
        int Ret = 1;
        if (Rank == 1)
        {
            Ret = FData.DeputyLeaderNumMax;
        }
        else if (Rank == 2)
        {
            Ret = FData.ArmyAdviserNumMax;
        }
        else if (Rank == 3)
        {
            Ret = FData.ManCountMax - 1;
        }

        return Ret;
    }

    /// <summary>
    /// Permission columns under the names the info popup uses: changing a member's rank is the
    /// column ChangeMemberRank checks, and Foundat the kick column KickFactionMember checks.
    /// </summary>
    public enum eOperatingPermission
    {
        /// <summary>
        /// Each value reuses the FactionOpeType column number, so it can be passed straight to
        /// CheckOperatingPermissionRank.
        /// </summary>
        ChangeRank = (int)FactionOpeType.InfoEdit,
        Foundat = (int)FactionOpeType.Kick,
    }

    /// <summary>
    /// 检查职称权限
    /// </summary>
    /// <param name="Idx">功能类型(参考FactionOpeType)</param>
    public bool CheckOperatingPermissionRank(int Idx, byte Rank = byte.MaxValue)
    {
        // Without a faction it returns false. Rank byte.MaxValue means "look up the player's own
        // rank". Rank 0 passes every check. Any other rank reads row Rank-1, column Idx of
        // PurviewLimitedNowAy and passes only when that cell is 1. For example, rank 2 with Idx 3
        // reads cell [1,3]. A column outside the grid gives false.
        bool ret = false;
        byte R = Rank;
        if (MyFaction.ID > 0)
        {
            if (R == byte.MaxValue)
            {
                FactionMemberData FMenberData = GetMemberData(Singleton<GPlayerData>.Inst.ManID);
                R = FMenberData.Rank;
            }

            if (R == 0)
            {
                ret = true;
            }
            else
            {
                R--;
                if (Idx > -1)
                {
                    if (Idx < MyFaction.PurviewLimitedNowAy.GetLength(1))
                    {
                        ret = (MyFaction.PurviewLimitedNowAy[R, Idx] == 1);
                    }
                }
            }
        }

        return ret;
    }

    /// <summary>
    /// 检查是否还有编辑权限
    /// </summary>
    public bool CheckOperatingPermissionEdit(int Idx, byte Rank = byte.MaxValue)
    {
        // Asks whether a rank's cell can still be toggled, using PurviewLimitOperableAy and
        // FactionOpeState.Able. Rank 0 has no row and always returns false here, which is the
        // opposite of CheckOperatingPermissionRank. Unlike that method, it does not test whether
        // the player has a faction.
        bool ret = false;
        byte R = Rank;
        FactionData FData = MyFaction;
        if (R == byte.MaxValue)
        {
            R = Singleton<FactionSys>.Inst.GetMemberData(Singleton<GPlayerData>.Inst.ManID).Rank;
        }

        if (R == 0)
        {
            ret = false;
        }
        else
        {
            R--;
            if (Idx > -1 && Idx < FData.PurviewLimitOperableAy.GetLength(1))
            {
                ret = (FData.PurviewLimitOperableAy[R, Idx] == (int)FactionOpeState.Able);
            }
        }

        return ret;
    }

    public void SetOperatingPermission(int Idx, int Rank, bool IsOn)
    {
        FactionData FData = MyFaction;

        // Here Rank is already a grid row index, with no minus one applied, unlike the two check
        // methods, which take a member rank. Both the row and the column are bounds-checked. The
        // edit is local until SendFactionPurviewLimited sends the grid.
        if (Rank > -1 && Rank < FData.PurviewLimitedNowAy.GetLength(0) &&
            Idx > -1 && Idx < FData.PurviewLimitedNowAy.GetLength(1))
        {
            if (IsOn)
            {
                FData.PurviewLimitedNowAy[Rank, Idx] = 1;
            }
            else
            {
                FData.PurviewLimitedNowAy[Rank, Idx] = 0;
            }
            ObtainFactionDataResults(FData, false);
        }
    }

    public FactionMemberData GetMemberData(uint ID)
    {
        return m_MembersDataInfo.GetMemberData(ID);
    }

    public FactionMemberData GetMemberData(int Idx)
    {
        return m_MembersDataInfo.GetMemberData(Idx);
    }

    public void ShowMemberInfoClickEvent(uint Value)
    {
        // Clicking one's own entry does nothing.
        if (Singleton<GPlayerData>.Inst.ManID == Value)
            return;

        // A cached reply is shown at once; otherwise the request goes out and
        // UpdateMemberSimpleInfo shows the result when it arrives.
        if (SimpleInfoDicAy.ContainsKey(Value))
        {
            ShowSimpInfo(SimpleInfoDicAy[Value]);
        }
        else
        {
            SendFMemberSimpleInfo(Value);
        }
    }

    private void ShowSimpInfo(sSimpleInfo SimpleInfo, int Mode = 1)
    {
        Singleton<InfoSys>.Inst.SetSimpInfo(SimpleInfo);
        MonoSingleton<UGUIManager>.Inst.OpenUI(UIName.InfoUI, 2, (int)UIName.FactionUI, Mode);
    }

    public void ChangeMemberRank(uint ID, byte NewRank)
    {
        FactionMemberData MData = m_MembersDataInfo.GetMemberData(ID);
        // The empty entry returned for an unknown ID has ID 0, so non-members are ignored.
        if (MData.ID == 0)
            return;

        // InfoEdit is the column that eOperatingPermission.ChangeRank names.
        bool CanOperating = CheckOperatingPermissionRank((int)FactionOpeType.InfoEdit);
        if (CanOperating)
        {
            SendChangeMemberRank(ID, NewRank);
        }
    }

    public void KickFactionMember(uint ID)
    {
        FactionMemberData MData = m_MembersDataInfo.GetMemberData(ID);
        if (MData.ID == 0)
            return;

        // 更新公会踢出成员权限
        bool CanOperating = CheckOperatingPermissionRank((int)FactionOpeType.Kick);
        if (CanOperating)
        {
            // Text 210317 is formatted with the member's name for the confirmation box.
            string String = string.Format(GText.Get(210317), MData.Name);
            // Three buttons share one callback. Only the last one carries the member ID; the other
            // two pass 0, which KickFactionMemberBackEvent ignores. So only that button leads to
            // the kick being sent.
            Singleton<GMessage>.Inst.ShowMessageTimeWaitBox(
                GText.Get(210194),
                String,
                (byte)eMsgType.MB_OK_CANCEL,
                KickFactionMemberBackEvent, 0,
                KickFactionMemberBackEvent, 0,
                GText.Get(210388),
                KickFactionMemberBackEvent, (int)MData.ID,
                GText.Get(210387),
                GText.Get(210386),
                0,
                TextAnchor.MiddleCenter);
        }
    }

    private void KickFactionMemberBackEvent(object obj, int value)
    {
        // A value of 0 means one of the dismiss buttons was pressed; any positive value is the
        // member ID to kick.
        if (value > 0)
        {
            SendKickFactionMember((uint)value);
        }
    }

    #region ApplyAdded

    public void ClearApplyAddedList()
    {
        m_MembersDataInfo.ClearApplyAddedData();
    }

    public int ApplyAddedListCount
    {
        get
        {
            return m_MembersDataInfo.ApplyAddedListCount;
        }
    }

    public FactionApplyAddedData GetApplyAddedData(uint ID)
    {
        return m_MembersDataInfo.GetApplyAddedData(ID);
    }

    public FactionApplyAddedData GetApplyAddedData(int Idx)
    {
        return m_MembersDataInfo.GetApplyAddedData(Idx);
    }

    /// <summary>
    /// 邀请传达ID
    /// </summary>
    /// <param name="ID">要邀请的ID</param>
    public void InviteAddFaction(uint ID)
    {
        // An ID of 0 is ignored. Invites are gated by the InfoQuery permission column, and a
        // player without it gets hint 210041 instead.
        if (ID == 0)
            return;

        // 更新公会新成员操作权限
        bool CanOperating = CheckOperatingPermissionRank((int)FactionOpeType.InfoQuery);
        if (CanOperating)
        {
            SendInviteAddFaction(ID);
        }
        else
        {
            Singleton<GMessage>.Inst.ShowMessage(EMessageType.Hint, GText.Get(210041));
        }
    }

    #endregion

    #region News

    public int NewsCount
    {
        get { return m_MembersDataInfo.NewsCount; }
    }

    public void NewsClear()
    {
        m_MembersDataInfo.ClearNewsInfoData();
    }

    public FactionNewsInfoData GetNewsData(int Idx)
    {
        return m_MembersDataInfo.GetNewsByIdx(Idx);
    }

    #endregion

    #region ActivitiesAndBonus

    public int ActivitiesListCount
    {
        get
        {
            if (m_ActivitiesAndBonus.ActivitiesList == null)
            {
                // The list is still null before the first Init, so it is built here for the
                // faction's camp before being counted.
                m_ActivitiesAndBonus.Init(MyFaction.Camp);
            }
            return m_ActivitiesAndBonus.ActivitiesList.Count;
        }
    }

    public sActData GetActivitiesListData(int Idx)
    {
        // Going through ActivitiesListCount also triggers the lazy build; an index out of range
        // returns an empty sActData.
        if (Idx > -1 && Idx < ActivitiesListCount)
        {
            return m_ActivitiesAndBonus.ActivitiesList[Idx];
        }
        else
        {
            return new sActData();
        }
    }

    public void GoToMissionMission(uint MissionID)
    {
        GFunction.ClickUINavigateForActive(MissionID, (moveMent) =>
        {
            // The callback gets the movement type the navigation resolved to; only the mission
            // type returns to the main UI.
            if (moveMent == (byte)InstructionMoveType.Mission)
            {
                MonoSingleton<UGUIManager>.Inst.ReturnToMainUI();
            }
        });
    }

    public int ServiceListCount
    {
        get
        {
            if (m_ActivitiesAndBonus.ServiceList == null)
            {
                m_ActivitiesAndBonus.Init(MyFaction.Camp);
            }
            return m_ActivitiesAndBonus.ServiceList.Count;
        }
    }

    public sActData GetServiceListData(int Idx)
    {
        if (Idx > -1 && Idx < ServiceListCount)
        {
            return m_ActivitiesAndBonus.ServiceList[Idx];
        }
        else
        {
            return new sActData();
        }
    }
 
    #endregion

    #region Salaries

    public bool CanReceiveSalaries
    {
        get
        {
            return m_bCanReceiveSalaries;
        }
    }
    #endregion

    #region CheckFactionName

    public void SendCheckFactionName(string Name)
    {
    }
    #endregion
    #region CreateFaction

    public void SendCreateFaction(string Name, int Camp)
    {
        TPacket.PushString(Name);
        TPacket.PushByte((byte)Camp);
        GSocket.SendMsg((byte)NetCmdSysType.CmdGuild, (byte)EGuildSubCmd.Create);
    }

    public void CreateFactionResults(byte kind)
    {
        switch (kind)
        {
            case ((byte)eCreateFactionResults.Success):
                // On success, a visible faction UI is first reset to tab 0, then the new guild's
                // data is fetched with the default ShowUI, which opens the faction page once
                // members arrive.
                if (MonoSingleton<UGUIManager>.Inst.IsUIVisible(UIName.FactionUI) && m_UIFactionInfo)
                {
                    m_UIFactionInfo.OnSelectFactionClickEvent(0);
                }

                // 重新获取自己公会的资料
                ObtainFactionData();

                string factionCreateSuc = GText.Get(210032);
                Singleton<GMessage>.Inst.ShowMessage(EMessageType.Hint, factionCreateSuc);
                break;

            // Every failure kind only shows its own hint text; a kind not listed here does
            // nothing.
            case ((byte)eCreateFactionResults.PreConditionError):
                string preCondtion = GText.Get(210030);
                Singleton<GMessage>.Inst.ShowMessage(EMessageType.Hint, preCondtion);
                break;

            case ((byte)eCreateFactionResults.ManyGold):
                string manyGold = GText.Get(210031);
                Singleton<GMessage>.Inst.ShowMessage(EMessageType.Hint, manyGold);
                break;

            case ((byte)eCreateFactionResults.NameExist):
                string nameErr = GText.Get(210024);
                Singleton<GMessage>.Inst.ShowMessage(EMessageType.Hint, nameErr);
                break;

            case ((byte)eCreateFactionResults.NameError):
                string checkNameErr = GText.Get(210029);
                Singleton<GMessage>.Inst.ShowMessage(EMessageType.Hint, checkNameErr);
                break;

            case ((byte)eCreateFactionResults.Well):
                string well = GText.Get(210023);
                Singleton<GMessage>.Inst.ShowMessage(EMessageType.Hint, well);
                break;
            case ((byte)eCreateFactionResults.Many):
                string camp = GText.Get(210027);
                Singleton<GMessage>.Inst.ShowMessage(EMessageType.Hint, camp);
                break;
            case ((byte)eCreateFactionResults.SameCamp):
                string campErr = GText.Get(210526);
                Singleton<GMessage>.Inst.ShowMessage(EMessageType.Hint, campErr);
                break;
        }
    }

    public void SetCampAndFactionID(ushort FactionID, byte Camp, string Name)
    {
        // Updates the shared player data first, then the player's role label, but only when the
        // self RoleController exists.
        Singleton<GPlayerData>.Inst.FactionID = FactionID;
        Singleton<GPlayerData>.Inst.Camp = Camp;
        if (MonoSingleton<PlayerManager>.Inst.Self.RoleController != null)
        {
            MonoSingleton<PlayerManager>.Inst.Self.RoleController.SetGuildInfo(Camp, Name);
        }
    }

    #endregion

    #region ExistingMenu

    public void ReSendExistingFactionMenu()
    {
        // Re-requests the list for the camp currently selected in the faction UI, so that UI must
        // exist when this is called.
        SendExistingFactionMenu(m_UIFactionInfo.SelectAddingCamp);
    }

    /// <summary>
    /// 取得公会列表
    /// </summary>
    public void SendExistingFactionMenu(int Camp)
    {
        TPacket.PushByte((byte)Camp);
        GSocket.SendMsg((byte)NetCmdSysType.CmdGuild, (byte)EGuildSubCmd.List);
    }

    /// <summary>
    /// Replaces the whole list. Entries with ID 0 are dropped by UpdateMenuData, and a repeated ID
    /// keeps the last copy.
    /// </summary>
    public void ExistingMenuDataResults(FactionMenuData[] MenuData)
    {
        m_FactionMenuInfo.ClearMenuData();

        if (MenuData.Length > 0)
        {
            for (int i = 0, count = MenuData.Length; i < count; i++)
            {
                m_FactionMenuInfo.UpdateMenuData(MenuData[i]);
            }
        }

        // MenuDataList builds a new list from the dictionary values, in the dictionary's
        // enumeration order.
        List<FactionMenuData> List = m_FactionMenuInfo.MenuDataList;
        m_UIFactionInfo.SetExistingMenuData(List);
    }

    private void SendRequestJoinFaction(ushort FactionID)
    {
        // 跟伺服器要求加入公會	1:Type、2~3:ID
        m_FactionMenuInfo.RequestFactionID = FactionID;
        // RequestFactionID remembers which faction this request is for, since the reply carries
        // only a result code.
        TPacket.PushWord(m_FactionMenuInfo.RequestFactionID);
        GSocket.SendMsg((byte)NetCmdSysType.CmdGuild, (byte)EGuildSubCmd.JoinReq);
    }

    public void RequestFactionResults(int Results)
    {
        // 請求加入公會回傳 1:成功 2:公會已滿 3:等級不足 4:已經申請過
        if (Results == 1)
        {
            // An ID of 0 means no join request is pending, so a stray success reply changes
            // nothing.
            ushort ID = m_FactionMenuInfo.RequestFactionID;
            if (ID == 0)
                return;

            // The entry is fetched, marked Applying and stored back. Only the one row in the UI is
            // refreshed, and only if the faction is in the list.
            FactionMenuData FData = m_FactionMenuInfo.GetMenuData(ID);
            if (FData.ID > 0)
            {
                FData.State = (byte)eFactionState.Applying;
                m_FactionMenuInfo.UpdateMenuData(FData);
                m_UIFactionInfo.SetExistingMenuData(FData);
            }
            m_FactionMenuInfo.RequestFactionID = 0;
        }
        else if (Results == (byte)eRequestFaction.PreConditionError)
        {
            //构建条件不符
            if (MonoSingleton<UGUIManager>.Inst.IsUIVisible(UIName.FactionUI))
            {
                m_UIFactionInfo.OnSelectFactionClickEvent(0);
            }
        }

        // The inquiry result is dropped after any join reply, so a later click on that ID no
        // longer falls back to it.
        if (m_FactionMenuInfo.InquiryData.ID > 0)
        {
            m_FactionMenuInfo.InquiryData = new FactionMenuData();
        }
    }

    public void SendRequestCancelFaction(ushort FactionID)
    {
        // 取消加入公會邀請	1:Type、2~3:ID
        m_FactionMenuInfo.RequestFactionID = FactionID;
        TPacket.PushWord(m_FactionMenuInfo.RequestFactionID);
        GSocket.SendMsg((byte)NetCmdSysType.CmdGuild, (byte)EGuildSubCmd.JoinCancel);
    }

    public void RequestCancelFactionResults(int Results)
    {
        // 取消加入公會邀請回傳 1:成功 2:公会不存在 3:未申请过
        if (Results == 1)
        {
            // Mirrors RequestFactionResults, but the entry goes back to CanApply. When the faction
            // is not listed, the method returns before the UI update and the reset of
            // RequestFactionID.
            ushort ID = m_FactionMenuInfo.RequestFactionID;
            if (ID == 0)
                return;

            FactionMenuData FData = m_FactionMenuInfo.GetMenuData(ID);
            if (FData.ID > 0)
            {
                FData.State = (byte)eFactionState.CanApply;
                m_FactionMenuInfo.UpdateMenuData(FData);
            }
            else
            {
                return;
            }
            m_UIFactionInfo.SetExistingMenuData(FData);
            m_FactionMenuInfo.RequestFactionID = 0;
        }
    }
    #endregion

    #region Inquiry
    public void SendInquiryFaction(byte Type, string InquiryInfo)
    {
        //Type	byte	1:ID、其他:名称
        //Query	uint.Parse(info)/word	公會ID
        TPacket.PushByte(Type);
        // An ID query is parsed to an int and cast to ushort, and the cast keeps only the low 16
        // bits, so 70000 would be sent as 4464. Any other type sends the raw text.
        if (Type == (byte)eInquiryType.ID)
        {
            ushort ID = (ushort)StringUtil.ToInt(InquiryInfo);
            TPacket.PushWord(ID);
        }
        else
        {
            TPacket.PushString(InquiryInfo);
        }

        GSocket.SendMsg((byte)NetCmdSysType.CmdGuild, (byte)EGuildSubCmd.Quiry);
    }

    /// <summary>
    /// Shows the inquiry result in a one-button box. The result is stored as InquiryData so that
    /// JoinFactionClickEvent can act on it even when the faction is not in the menu list.
    /// </summary>
    public void InquiryResults(byte Camp, FactionMenuData InquiryData)
    {
        string Format = GText.Get(210282);
        string CampStr = GFunction.GetCampStr(Camp);

        if (m_UIFactionInfo != null)
        {
            // The search field in the faction UI is emptied before the result box opens.
            m_UIFactionInfo.m_ifFactionInquiry.text = string.Empty;
        }

        m_FactionMenuInfo.InquiryData = InquiryData;

        // 等级限制、為0顯示無限制字樣
        string LimitStr;
        // A Limit of 0 means no level limit; otherwise the level fills text 21101.
        if (InquiryData.Limit > 0)
        {
            LimitStr = GText.Get(21101);//等级达到lv.xxx开放
            LimitStr = string.Format(LimitStr, InquiryData.Limit);
        }
        else
        {
            LimitStr = GText.Get(21100);//无等级限制
        }

        // Text 210282 must take eight placeholders in this order: name, ID, level, leader, camp,
        // members, member cap, limit text.
        string Str = string.Format(Format, InquiryData.Name, InquiryData.ID, InquiryData.Level,
                                                InquiryData.LeaderName, CampStr, InquiryData.Num,
                                                InquiryData.NumMax, LimitStr);

        // A player who already has a faction gets a box with no action. Otherwise the button is
        // bound to JoinFactionClickEvent with the faction ID, labelled as cancel (210221) when
        // already applying and as apply (210184) otherwise.
        if (MyFaction.ID > 0)
        {
            Singleton<GMessage>.Inst.ShowMessageBoxByOneBtn(
                            GText.Get(210281),
                            Str,
                            null, 0,
                            null, 0,
                            string.Empty,
                            TextAnchor.MiddleLeft);
        }
        else
        {
            string BtnStr = string.Empty;
            if (InquiryData.State == (byte)eFactionState.Applying)
            {
                BtnStr = GText.Get(210221);
            }
            else
            {
                BtnStr = GText.Get(210184);
            }

            Singleton<GMessage>.Inst.ShowMessageBoxByOneBtn(
                GText.Get(210281),
                Str,
                null, 0,
                JoinFactionClickEvent, InquiryData.ID,
                BtnStr,
                TextAnchor.MiddleLeft);
        }
    }
    #endregion

    #region FactionPrivateConversation

    public void FactionLeaderPrivateConversation(string FactionID)
    {
    }

    #endregion

    #region LeaveFaction

    public void SendLeaveFaction()
    {
        // 離開公會
        GSocket.SendMsg((byte)NetCmdSysType.CmdGuild, (byte)EGuildSubCmd.Leave);
    }

    public void LeaveFactionResults(bool Leave)
    {
        // Only a confirmed leave clears the data, returns the faction UI to its first tab and
        // releases warriors still marked as in the faction. That UI must exist here, since there
        // is no null test.
        if (Leave)
        {
            Clear();
            m_UIFactionInfo.OnTopTabPageClickEvent(0);
            ClearTransportState();
        }
    }

    #endregion

    #region Data

    /// <summary>
    /// 取得公會資料
    /// </summary>
    private void SendObtainFactionData()
    {
        // 獲得公會資訊
        GSocket.SendMsg((byte)NetCmdSysType.CmdGuild, (byte)EGuildSubCmd.Info);
    }

    /// <summary>
    /// The single place where the stored FactionData is replaced; every edit elsewhere passes
    /// through here. The UI is redrawn only when asked and when the faction UI is visible.
    /// </summary>
    public void ObtainFactionDataResults(FactionData FData, bool UpdataUI = false)
    {
        m_FactionDataInfo.FactionData = FData;
        if (UpdataUI && MonoSingleton<UGUIManager>.Inst.IsUIVisible(UIName.FactionUI))
        {
            UpdateFactionMainUI(0);
        }
    }

    /// <summary>
    /// 更新公会主界面
    /// </summary>
    /// <param name="UpdateNo">
    /// 0:全更新
    /// 1:只更新公会信息
    /// 2:只更新成员信息
    /// </param>
    public void UpdateFactionMainUI(int UpdateNo = 0)
    {
        // The faction UI parts are skipped when it is absent. The activity check below still runs
        // either way.
        if (m_UIFactionInfo)
        {
            if (UpdateNo == 0 || UpdateNo == 1)
            {
                m_UIFactionInfo.SetFactionData(m_FactionDataInfo.FactionData);
            }

            if (UpdateNo == 0 || UpdateNo == 2)
            {
                m_UIFactionInfo.SetMembersData(m_MembersDataInfo.MemberDataList);
            }
        }

        // Reading the two counts builds the lists if they are null; if either still comes out
        // empty, both are rebuilt for the current camp.
        if (ActivitiesListCount == 0 || ServiceListCount == 0)
        {
            m_ActivitiesAndBonus.Init(MyFaction.Camp);
        }
    }

    /// <summary>
    /// 编辑公会公告
    /// </summary>
    /// <param name="BulletinInfo">公会公告资料</param>
    private void SendUpdateFactionBulletin(string BulletinInfo)
    {
        // 編輯公會公告	1:length、2~Length:bulletin
        TPacket.PushString(BulletinInfo);
        GSocket.SendMsg((byte)NetCmdSysType.CmdGuild, (byte)EGuildSubCmd.EditBulletin);
    }

    public void UpdateFactionBulletinResults(string BulletinInfo)
    {
        FactionData FData = MyFaction;
        // The server's echo of the bulletin is stored as the current text before the bulletin view
        // is told to redraw.
        FData.Bulletin = BulletinInfo;
        ObtainFactionDataResults(FData, false);

        if (m_UIFactionInfo != null)
        {
            m_UIFactionInfo.UpdateFactionBulletin();
        }
    }

    /// <summary>
    /// 取得公會限制操作等級
    /// </summary>
    private void SendFactionLimitGet()
    {
        // 獲得公會限制操作等級
        GSocket.SendMsg((byte)NetCmdSysType.CmdGuild, (byte)EGuildSubCmd.LimitGet);
    }

    /// <summary>
    /// Replaces the join policy, the level-limit index and table, and both permission grids in one
    /// step, so later permission checks see the server's view.
    /// </summary>
    public void FactionLimitGetResults(byte State, byte AddlLimitIdx, ushort[] AddLimitAy, byte[,] PurviewLimitNowAy, byte[,] LimitOperableAy)
    {
        FactionData FData = MyFaction;
        FData.State = State;
        FData.AddMemberLevelLimitIdx = AddlLimitIdx;
        FData.AddMemberLevelLimitAy = AddLimitAy;
        FData.PurviewLimitedNowAy = PurviewLimitNowAy;
        FData.PurviewLimitOperableAy = LimitOperableAy;
        ObtainFactionDataResults(FData, false);
    }

    /// <summary>
    /// 权限信息
    /// </summary>
    public void SendFactionPurviewLimited()
    {
        FactionData FData = MyFaction;
        // Writes the grid row by row: all columns of row 0, then row 1, and so on. For example, a
        // 3 by 4 grid sends 12 bytes, from [0,0] through [2,3].
        for (int i = 0, j = (FData.PurviewLimitedNowAy.GetLength(0)); i < j; i++)
        {
            for (int a = 0, b = (FData.PurviewLimitedNowAy.GetLength(1)); a < b; a++)
            {
                TPacket.PushByte(FData.PurviewLimitedNowAy[i, a]);
            }
        }

        GSocket.SendMsg((byte)NetCmdSysType.CmdGuild, (byte)EGuildSubCmd.Limited);
    }
    /// <summary>
    /// 申请信息
    /// </summary>
    public void SendFactionAddMemberlLimit()
    {
        // Sends the policy chosen with SetApplyForTypeNext and the index chosen with
        // SetLevelLimitNext, in that order.
        FactionData FData = MyFaction;
        TPacket.PushByte(FData.State);
        TPacket.PushByte(FData.AddMemberLevelLimitIdx);
        GSocket.SendMsg((byte)NetCmdSysType.CmdGuild, (byte)EGuildSubCmd.Add);
    }

    /// <summary>
    /// 获取会员信息
    /// </summary>
    private void SendObtainFactionMembers()
    {
        // 獲得公會成員
        GSocket.SendMsg((byte)NetCmdSysType.CmdGuild, (byte)EGuildSubCmd.Member);
    }

    public void ObtainFactionMembersResults(FactionMemberData[] MemberData)
    {
        // An empty reply returns early and keeps the old member list and cache.
        if (MemberData.Length == 0)
            return;

        FactionData FData = MyFaction;
        m_MembersDataInfo.ClearMemberData();
        SimpleInfoDicAy.Clear();
        for (int i = 0, count = MemberData.Length; i < count; i++)
        {
            m_MembersDataInfo.UpdateMemberData(MemberData[i]);
            // Each member is counted by rank: the leader sets LeaderID, deputy leaders and army
            // advisers raise their own counters, and every other rank raises ManCountNow.
            if (MemberData[i].Rank == ((byte)eFAMembers.Leader))
            {
                FData.LeaderID = MemberData[i].ID;
            }
            else if (MemberData[i].Rank == ((byte)eFAMembers.DeputyLeader))
            {
                FData.DeputyLeaderNumNow += 1;
            }
            else if (MemberData[i].Rank == ((byte)eFAMembers.ArmyAdviser))
            {
                FData.ArmyAdviserNumNow += 1;
            }
            else
            {
                FData.ManCountNow += 1;
            }
        }
        ObtainFactionDataResults(FData, false);

        // An open faction activity page redraws its group from the fresh guild data.
        if (MonoSingleton<UGUIManager>.Inst.IsUIVisible(138))
            (MonoSingleton<UGUIManager>.Inst.GetUIComponent(138) as UI138_FactionActivity).ServerUpdateUI();

        // Only a fetch started with ShowUI true opens the faction page; refetches made with false
        // stay on the current screen.
        if (m_ShowUI)
        {
            MonoSingleton<UGUIManager>.Inst.NextPage(UIName.FactionUI);
        }
    }

    public void AddFactionMembersData(FactionMemberData MemberData)
    {
        FactionData FData = MyFaction;
        // A new member is counted as an ordinary member, and only the member part of the faction
        // UI is redrawn.
        FData.ManCountNow += 1;
        m_MembersDataInfo.UpdateMemberData(MemberData);
        ObtainFactionDataResults(FData, false);

        UpdateFactionMainUI(2);  // (2)更新公会成员信息 
    }

    /// <summary>
    /// 请求成员简要信息
    /// </summary>
    /// <param name="Value">ID</param>
    private void SendFMemberSimpleInfo(uint Value)
    {
        // Unlike the guild requests, this one goes to the CmdGwoup command group. It carries the
        // faction UI ID, the member lookup type and the player ID.
        TPacket.PushByte((byte)UIName.FactionUI); //打开个人信息的类型
        TPacket.PushByte((sbyte)SimpleType.Member);
        TPacket.PushDWord(Value);
        GSocket.SendMsg((byte)NetCmdSysType.CmdGwoup, (byte)EReqBasicSubCmd.PlayerInfo);
    }

    public void UpdateMemberSimpleInfo(sSimpleInfo SimpleInfo)
    {
        uint ID = SimpleInfo.ManID;
        FactionMemberData FMData = GetMemberData(ID);
        // Mode 1 marks a current member and is cached; anyone else is shown with Mode 0 and not
        // cached.
        int Mode = 0;
        if (FMData.ID > 0)
        {
            Mode = 1;
            if (SimpleInfoDicAy.ContainsKey(ID))
            {
                SimpleInfoDicAy[ID] = SimpleInfo;
            }
            else
            {
                SimpleInfoDicAy.Add(ID, SimpleInfo);
            }
        }
        ShowSimpInfo(SimpleInfo, Mode);
    }

    private void SendChangeMemberRank(uint ID, byte NewRank)
    {
        TPacket.PushDWord(ID);
        TPacket.PushByte(NewRank);
        GSocket.SendMsg((byte)NetCmdSysType.CmdGuild, (byte)EGuildSubCmd.RankChg);

        // The info popup is closed right after sending, without waiting for the reply.
        UIInfo.OnCloseUI((int)UIName.FactionUI);
    }

    public void ChangeMemberRankResults(uint ID, byte NewRank)
    {
        // An unknown member ID is ignored, so the counters only move for a known member.
        FactionMemberData FMenberData = m_MembersDataInfo.GetMemberData(ID);
        if (FMenberData.ID == 0)
            return;

        FactionData FData = MyFaction;
        // Records the member as leader when the new rank is the leader rank.
        if (NewRank == 0)
            FData.LeaderID = FMenberData.ID;

        // The member moves from the counter for the old rank to the counter for the new one. For
        // example, rank 2 to rank 1 lowers ArmyAdviserNumNow and raises DeputyLeaderNumNow. Rank 0
        // falls into ManCountNow on both sides, just like ordinary ranks.
        if (FMenberData.Rank == 1)
            FData.DeputyLeaderNumNow -= 1;
        else if (FMenberData.Rank == 2)
            FData.ArmyAdviserNumNow -= 1;
        else
            FData.ManCountNow -= 1;

        if (NewRank == 1)
            FData.DeputyLeaderNumNow += 1;
        else if (NewRank == 2)
            FData.ArmyAdviserNumNow += 1;
        else
            FData.ManCountNow += 1;

        // The updated member is stored back, and the news is re-requested so the rank-change entry
        // appears.
        FMenberData.Rank = NewRank;
        m_MembersDataInfo.UpdateMemberData(FMenberData);

        ObtainFactionDataResults(FData, false);
        SendFactionNews();

        if (m_UIFactionInfo != null)
        {
            // The member and applicant tabs are redrawn through tab event 51 only while one of
            // them is showing.
            if (m_UIFactionInfo.m_ShowPage == (int)eFactionPage.Member || m_UIFactionInfo.m_ShowPage == (int)eFactionPage.ApplyAdded)
            {
                m_UIFactionInfo.OnTopTabPageClickEvent(51);
            }
        }
    }

    private void SendKickFactionMember(uint ID)
    {
        TPacket.PushDWord(ID);
        GSocket.SendMsg((byte)NetCmdSysType.CmdGuild, (byte)EGuildSubCmd.KickOut);

        UIInfo.OnCloseUI((int)UIName.FactionUI);
    }

    public void KickFactionMemberResults(byte Type, uint ID)
    {
        //自己被踢出，或自己踢人
        FactionData FData = MyFaction;
        // The member is read before deletion, because its rank decides which counter goes down.
        FactionMemberData MData = GetMemberData(ID);

        //刷新成员数量
        if (MData.Rank == 1)
            FData.DeputyLeaderNumNow -= 1;
        else if (MData.Rank == 2)
            FData.ArmyAdviserNumNow -= 1;
        else
            FData.ManCountNow -= 1;

        m_MembersDataInfo.DeleteMemberData(ID);

        ObtainFactionDataResults(FData, false);
        SendFactionNews();

        //刷新公会成员
        UpdateFactionMainUI(2);

        // With Type 0, a player who was kicked themselves sees the faction UI reset to tab 0;
        // otherwise an open member or applicant tab is redrawn.
        if (Type == 0 && m_UIFactionInfo != null )
        {
            if (Singleton<GPlayerData>.Inst.ManID == ID && MonoSingleton<UGUIManager>.Inst.IsUIVisible(UIName.FactionUI))
            {
                //自己被踢出
                m_UIFactionInfo.OnTopTabPageClickEvent(0);
            }
            else if (m_UIFactionInfo.m_ShowPage == (int)eFactionPage.Member
                || m_UIFactionInfo.m_ShowPage == (int)eFactionPage.ApplyAdded)
            {
                m_UIFactionInfo.OnTopTabPageClickEvent(51);
            }
        }

        // Whether the player left by kick or by some other path, their own warriors marked as in
        // the faction are released.
        if (Singleton<GPlayerData>.Inst.ManID == ID)
        {
            ClearTransportState();
        }
    }

    /// <summary>
    /// 请求添加成员清单
    /// </summary>
    public void SendFactionApplyAddedData()
    {
        GSocket.SendMsg((byte)NetCmdSysType.CmdGuild, (byte)EGuildSubCmd.EditApplyAdd);
    }

    public void FactionApplyAddedDataResults(FactionApplyAddedData[] ApplyAddedData)
    {
        // The applicant list is replaced rather than merged. It is redrawn through tab event 52
        // only while page 2 is showing.
        ClearApplyAddedList();

        for (int i = 0, count = ApplyAddedData.Length; i < count; i++)
        {
            m_MembersDataInfo.UpdateApplyAddedData(ApplyAddedData[i]);
        }

        if (m_UIFactionInfo != null && m_UIFactionInfo.m_ShowPage == 2)
        {
            m_UIFactionInfo.OnTopTabPageClickEvent(52);
        }
    }

    public void SendRefuseAllApply()
    {
        // 检查公会操作认可权限
        bool CanOperating = CheckOperatingPermissionRank((int)FactionOpeType.Agree);
        // Refusing everyone needs the Agree permission column; without it the request is not sent.
        if (!CanOperating)
            return;

        GSocket.SendMsg((byte)NetCmdSysType.CmdGuild, (byte)EGuildSubCmd.Refuse);
    }

    public void RefuseAllApplyResults(int Results)
    {

        if (Results != 1)
            return;

        // Only result 1 clears the local list and empties the applicant scroll view.
        ClearApplyAddedList();
        m_UIFactionInfo.UpdateApplyAddedScrollSystemView(0);
    }

    /// <summary>
    /// 同意加入(或踢出)公会
    /// </summary>
    /// <param name="ManID">验证队列ID</param>
    public void SendAgreeApplyFaction(uint ManID, int kind)
    {
        // 同意加入/踢出公會	1:ID
        m_MembersDataInfo.RequestManID = ManID;
        // RequestManID remembers the applicant, since AgreeApplyFactionResults gets only a result
        // code. The same pushed ID goes out as AgreeJoin for agree and as Sign for any other kind.
        TPacket.PushDWord(m_MembersDataInfo.RequestManID);

        if (kind == (int)eAgreeType.Agree)
        {
            GSocket.SendMsg((byte)NetCmdSysType.CmdGuild, (byte)EGuildSubCmd.AgreeJoin);
        }
        else
        {
            GSocket.SendMsg((byte)NetCmdSysType.CmdGuild, (byte)EGuildSubCmd.Sign);
        }
    }

    public void AgreeApplyFactionResults(int Results)
    {
        // 同意加入/踢出公會回傳	1:Type、2:結果  1:成功 2:已滿 3:请求结果异常
        if (Results == (int)eAgreeResult.Success)
        {            
            // An ID of 0 means no request is pending, so the reply is ignored.
            uint ReqID = m_MembersDataInfo.RequestManID;
            if (ReqID == 0)
                return;

            m_MembersDataInfo.DeleteApplyAddedData(m_MembersDataInfo.RequestManID);

            if (m_UIFactionInfo.m_ShowPage == (int)eFactionPage.ApplyAdded)
            {
                // The applicant scroll is resized to the new count before its rows are refreshed,
                // so the removed row does not leave a gap.
                m_UIFactionInfo.m_FactionMemberUI.m_ApplyAddedMenuTab.isAddedFactionChecklistScrollSys.CommonExpand(ApplyAddedListCount);
                m_UIFactionInfo.m_FactionMemberUI.m_ApplyAddedMenuTab.isAddedFactionChecklistScrollSys.RefreshData();
            }

            m_MembersDataInfo.RequestManID = 0;
            // The guild is fetched again, so the members tab lists the new member at once.
            ObtainFactionData(false);
        }
    }

    private void SendInviteAddFaction(uint ID)
    {
        // 邀請加入公會	1:目標玩家ID
        TPacket.PushDWord(ID);
        GSocket.SendMsg((byte)NetCmdSysType.CmdGuild, (byte)EGuildSubCmd.InviteAdd);
    }

    public void InviteAddFactionResults(int Results)
    {
        // 邀請加入公會回傳 1:成功 2:距離太遠 3:目標等级不符 4已有公会
    }
    #endregion

    #region News

    private void SendFactionNews()
    {
        // Asks for the latest news of every kind; each entry comes back through
        // FactionNewsResults.
        TPacket.PushByte((sbyte)FactionNews.All);
        TPacket.PushByte((sbyte)FactionNewsState.Latest);
        GSocket.SendMsg((byte)NetCmdSysType.CmdGuild, (byte)EGuildSubCmd.News);
    }

    public void FactionNewsResults(byte Kind, uint InfoID, string str_1, string str_2, uint Value, DateTime InfoTime)
    {
        string Str = string.Empty;

        // Each kind fills its own placeholders: a level value, the bulletin text, two names, two
        // names plus a rank label, or a name plus a warrior name coloured by rarity.
        string Format = GText.Get(InfoID);
        if (Kind == (byte)FactionNews.Level)
        {
            Str = string.Format(Format, Value);
        }
        else if (Kind == (byte)FactionNews.EditBulletin)
        {
            Str = string.Format(Format, str_1);
        }
        else if (Kind == (byte)FactionNews.LeaderChange)
        {
            Str = string.Format(Format, str_1, str_2);
        }
        else if (Kind == (byte)FactionNews.RankChg)
        {
            string Rank = GFunction.GetGuildRankStr((int)Value);
            Str = string.Format(Format, str_1, str_2, Rank);
        }
        else if (Kind == (byte)FactionNews.Get)
        {
            string WarriorName = string.Empty;
            // When the warrior ID is unknown, the name stays empty, but the entry is still
            // formatted.
            sWarriorType WData = Singleton<GData>.Inst.GetWarriorData((ushort)Value);
            if (WData.ID > 0)
            {
                WarriorName = GText.Get(WData.Name);
            }

            Str = string.Format(Format, str_1,
                                        GColor.FormatStringColor(GFunction.GetWarColorLv(WData.Rarity), WarriorName)
                                        );
        }

        // Kinds not handled above leave the text empty and are not stored. New entries are
        // appended; the list is only emptied by NewsClear or Clear.
        if (Str.Length > 0)
        {
            m_MembersDataInfo.AddNews(Str, InfoTime);
        }
    }
    #endregion

    #region Mission

    public void SendFactionMission(uint MissionID)
    {
        TPacket.PushByte((sbyte)FactionMissionPage.Dice);
        GSocket.SendMsg((byte)NetCmdSysType.CmdGuild, (byte)EGuildSubCmd.UpdateTask);
    }

    public void FactionMissionResults(int Key)
    {
        m_UIFactionInfo.SetFactionMissionStatus(Key);
    }

    #endregion

    /// <summary>
    /// 清除所有玩家队伍状态
    /// </summary>
    private void ClearTransportState()
    {
        // Walks every warrior slot, skipping empty ones (ID 0). A warrior still marked
        // WarriorFaction is set back to WarriorSave, so it does not stay tied to a guild the
        // player no longer has.
        for (byte i = 0; i < Singleton<GPlayerData>.Inst.WarriorNum; i++)
        {
            sSaveMan Mandata = Singleton<GPlayerData>.Inst.GetWarrior(i);
            if (Mandata.ID == 0)
                continue;

            if (Mandata.State == (byte)eMMState.WarriorFaction)
            {
                Singleton<GPlayerData>.Inst.SetManState(i, (byte)eMMState.WarriorSave);
            }
        }
    }

    public void SendFactionEventDot()
    {
        //要求领取公会每日俸禄提示状态
        bool hasGet = Singleton<GPlayerData>.Inst.CheckFlagAy((ushort)eGainFlag.GuildBonu);
        // If today's bonus flag is already set, the dot is cleared locally and no request is sent.
        if (hasGet)
        {
            FactionEventDotResults(false);
            return;
        }
        GSocket.SendMsg((byte)NetCmdSysType.CmdConfig, (byte)EConfigSubCmd.GetGuildBounsStatus);
    }
    public void FactionEventDotResults(bool Show)
    {
        // One value drives three things: the salary flag, the salary tab dot in the faction UI
        // (when it exists) and the faction dot in HintSys.
        m_bCanReceiveSalaries = Show;
        if (m_UIFactionInfo != null)
        {
            m_UIFactionInfo.SetPageTabDotShow((int)eFactionPage.Salaries, Show);
        }
        Singleton<HintSys>.Inst.ShowFactionDot = Show;
    }
    #endregion

    #region Private class

    private struct FactionMenuInfo
    {
        /// <summary>
        /// Keyed by faction ID. Index access goes through MenuDataList, so positions follow the
        /// dictionary's enumeration order.
        /// </summary>
        private Dictionary<ushort, FactionMenuData> MenuInfoDicAy;

        /// <summary>
        /// The single faction returned by the last inquiry; it is reset by Init, by ClearMenuData
        /// and after any join reply.
        /// </summary>
        public FactionMenuData InquiryData;

        private ushort m_RequestFactionID;
        private List<ushort> m_RequestFactionList;

        public void Init()
        {
            if (MenuInfoDicAy == null)
            {
                MenuInfoDicAy = new Dictionary<ushort, FactionMenuData>();
            }

            if (m_RequestFactionList == null)
            {
                m_RequestFactionList = new List<ushort>();
            }

            // Init keeps the existing collections, but resets the inquiry and the pending request
            // ID on every call.
            InquiryData = new FactionMenuData();
            m_RequestFactionID = 0;
        }

        public void ClearMenuData()
        {
            MenuInfoDicAy.Clear();
            m_RequestFactionList.Clear();
            InquiryData = new FactionMenuData();
        }

        public void UpdateMenuData(FactionMenuData MenuData)
        {
            // Entries with ID 0 are the empty lookup result and are never stored.
            if (MenuData.ID == 0)
                return;

            ushort ID = MenuData.ID;
            if (MenuInfoDicAy.ContainsKey(ID))
            {
                MenuInfoDicAy[ID] = MenuData;
            }
            else
            {
                MenuInfoDicAy.Add(ID, MenuData);
            }
        }

        public void UpdateRequestFaction(FactionMenuData MenuData)
        {
            ushort ID = MenuData.ID;
            // A listed ID stays in the list only while State is 1. An unlisted ID is added only
            // when State is 1, so the list never holds duplicates.
            for (int i = 0, count = m_RequestFactionList.Count; i < count; i++)
            {
                if (m_RequestFactionList[i] == ID)
                {
                    if (MenuData.State != 1)
                        m_RequestFactionList.RemoveAt(i);
                    return;
                }
            }

            if (MenuData.State == 1)
                m_RequestFactionList.Add(ID);
        }

        public List<FactionMenuData> MenuDataList
        {
            get
            {
                // A fresh list is built on every read, so callers may change it without affecting
                // the dictionary.
                List<FactionMenuData> List = new List<FactionMenuData>(MenuInfoDicAy.Values);
                return List;
            }
        }

        public FactionMenuData GetMenuData(ushort ID)
        {
            if (MenuInfoDicAy.ContainsKey(ID))
            {
                return MenuInfoDicAy[ID];
            }

            return new FactionMenuData();
        }

        public FactionMenuData GetMenuData(int Idx)
        {
            // Builds the whole value list just to pick one entry, so each call costs one copy of
            // all entries.
            if (Idx > -1 && Idx < MenuInfoDicAy.Count)
            {
                return MenuDataList[Idx];
            }

            return new FactionMenuData();
        }

        /// <summary>
        /// 请求要加入的公会ID
        /// </summary>
        public ushort RequestFactionID
        {
            set
            {
                m_RequestFactionID = value;
            }

            get
            {
                return m_RequestFactionID;
            }
        }

        /// <summary>
        /// 检查是否可以请求加入。(目前条件为，重复请求不到5间)
        /// </summary>
        /// <returns>
        /// true 可以
        /// false 不可以
        /// </returns>
        public bool CanRequestFaction
        {
            get
            {
                // True while fewer than 5 IDs are tracked in the request list.
                return !(m_RequestFactionList.Count >= 5);
            }
        }
    }

    private struct FactionDataInfo
    {
        /// <summary>
        /// One FactionData record, swapped whole by the setter.
        /// </summary>
        private FactionData m_FactionData;

        public FactionData FactionData
        {
            get { return m_FactionData; }
            set { m_FactionData = value; }
        }

        public void Init()
        {
        }

        public void Clear()
        {
            // Replaces the record with a new FactionData instead of clearing the fields one by
            // one.
            m_FactionData = new FactionData();
        }
    }

    private struct MembersDataInfo
    {
        /// <summary>
        /// Members keyed by player ID; applicants are kept in a separate table with the same
        /// keying.
        /// </summary>
        private Dictionary<uint, FactionMemberData> MemberDataDicAy;

        private Dictionary<uint, FactionApplyAddedData> ApplyAddedDicAy;

        /// <summary>
        /// The applicant being agreed or refused, kept until AgreeApplyFactionResults handles a
        /// success.
        /// </summary>
        private uint m_RequestManID;

        private List<FactionNewsInfoData> InformationList;

        /// <summary>
        /// API
        /// </summary>
        public void Init()
        {
            // Each collection is created only once; later calls keep the contents, so emptying
            // them is left to Clear.
            if (MemberDataDicAy == null)
            {
                MemberDataDicAy = new Dictionary<uint, FactionMemberData>();
            }

            if (ApplyAddedDicAy == null)
            {
                ApplyAddedDicAy = new Dictionary<uint, FactionApplyAddedData>();
            }

            if (InformationList == null)
            {
                InformationList = new List<FactionNewsInfoData>();
            }
        }

        public void Clear()
        {
            ClearMemberData();
            ClearApplyAddedData();
            ClearNewsInfoData();
        }

        public void ClearMemberData()
        {
            MemberDataDicAy.Clear();
        }

        public int MembersCount
        {
            get { return MemberDataDicAy.Count; }
        }

        public void UpdateMemberData(FactionMemberData MemberData)
        {
            // ID 0 marks the empty lookup result and is skipped; an existing ID is overwritten.
            if (MemberData.ID == 0)
                return;

            uint ID = MemberData.ID;
            if (MemberDataDicAy.ContainsKey(ID))
            {
                MemberDataDicAy[ID] = MemberData;
            }
            else
            {
                MemberDataDicAy.Add(ID, MemberData);
            }
        }

        public void DeleteMemberData(uint ID)
        {
            if (MemberDataDicAy.ContainsKey(ID))
            {
                MemberDataDicAy.Remove(ID);
            }
        }

        public List<FactionMemberData> MemberDataList
        {
            get
            {
                List<FactionMemberData> List = new List<FactionMemberData>(MemberDataDicAy.Values);
                return List;
            }
        }

        public FactionMemberData GetMemberData(uint ID)
        {
            if (MemberDataDicAy.ContainsKey(ID))
            {
                return MemberDataDicAy[ID];
            }

            return new FactionMemberData();
        }

        public FactionMemberData GetMemberData(int Idx)
        {
            // The index follows the dictionary's enumeration order through a freshly built list.
            if (Idx > -1 && Idx < MemberDataDicAy.Count)
            {
                return MemberDataList[Idx];
            }

            return new FactionMemberData();
        }

        public int ApplyAddedListCount
        {
            get
            {
                return ApplyAddedDicAy.Count;
            }
        }

        public void ClearApplyAddedData()
        {
            ApplyAddedDicAy.Clear();
        }

        public void DeleteApplyAddedData(uint DeleteID)
        {
            if (ApplyAddedDicAy.ContainsKey(DeleteID))
            {
                ApplyAddedDicAy.Remove(DeleteID);
            }
        }

        public void UpdateApplyAddedData(FactionApplyAddedData ApplyAddedData)
        {
            if (ApplyAddedData.ID == 0)
                return;

            uint ID = ApplyAddedData.ID;
            if (ApplyAddedDicAy.ContainsKey(ID))
            {
                ApplyAddedDicAy[ID] = ApplyAddedData;
            }
            else
            {
                ApplyAddedDicAy.Add(ID, ApplyAddedData);
            }
        }

        public List<FactionApplyAddedData> ApplyAddedDataList
        {
            get
            {
                List<FactionApplyAddedData> List = new List<FactionApplyAddedData>(ApplyAddedDicAy.Values);
                return List;
            }
        }

        public FactionApplyAddedData GetApplyAddedData(uint ID)
        {
            if (ApplyAddedDicAy.ContainsKey(ID))
            {
                return ApplyAddedDicAy[ID];
            }

            return new FactionApplyAddedData();
        }

        public FactionApplyAddedData GetApplyAddedData(int Idx)
        {
            if (Idx > -1 && Idx < ApplyAddedDicAy.Count)
            {
                return ApplyAddedDataList[Idx];
            }

            return new FactionApplyAddedData();
        }

        public uint RequestManID
        {
            set
            {
                m_RequestManID = value;
            }

            get
            {
                return m_RequestManID;
            }
        }

        public int NewsCount
        {
            get { return InformationList.Count; }
        }

        public void ClearNewsInfoData()
        {
            InformationList.Clear();
        }

        public void AddNews(string NewInfo, DateTime InfoTime)
        {
            // An empty text is not stored, matching the empty result FactionNewsResults gives for
            // kinds it does not handle.
            if (NewInfo.Length > 0)
            {
                FactionNewsInfoData Info = new FactionNewsInfoData();
                Info.Information = NewInfo;
                Info.InfoTime = InfoTime;
                InformationList.Add(Info);
            }
        }

        public FactionNewsInfoData GetNewsByIdx(int Idx)
        {
            if (Idx > -1 && Idx < InformationList.Count)
            {
                return InformationList[Idx];
            }

            return new FactionNewsInfoData();
        }
    }

    private struct ActivitiesAndService
    {
        private List<sActData> mActivitiesList;
        private List<sActData> mServiceList;

        public List<sActData> ActivitiesList
        {
            get { return mActivitiesList; }
        }

        public List<sActData> ServiceList
        {
            get { return mServiceList; }
        }

        /// <summary>
        /// Rebuilds both lists from the full activity table. Reusing the existing lists, after
        /// emptying them, keeps any reference already handed out valid.
        /// </summary>
        public void Init(byte Camp)
        {
            if (mActivitiesList == null)
            {
                mActivitiesList = new List<sActData>();
            }
            else
            {
                mActivitiesList.Clear();
            }

            if (mServiceList == null)
            {
                mServiceList = new List<sActData>();
            }
            else
            {
                mServiceList.Clear();
            }

            // 活動資料
            Dictionary<ushort, sActData> ActivityData = Singleton<GData>.Inst.GetActData();
            // The dictionary values are copied into an array, so the lists follow the dictionary's
            // enumeration order.
            sActData[] ActValues = new sActData[ActivityData.Count];
            ActivityData.Values.CopyTo(ActValues, 0);
            for (int i = 0; i < ActValues.Length; i++)
            {
                // UIID 3 entries go to activities and UIID 4 entries to services. Each is kept
                // when UIKind equals the camp or is 0; for camp 2, UIKind 2 and 0 are kept and
                // UIKind 1 is dropped.
                if (ActValues[i].UIID == 3)
                {
                    if (Camp == ActValues[i].UIKind || ActValues[i].UIKind == 0)
                    {
                        mActivitiesList.Add(ActValues[i]);
                    }
                }

                if (ActValues[i].UIID == 4)
                {
                    if (Camp == ActValues[i].UIKind || ActValues[i].UIKind == 0)
                    {
                        mServiceList.Add(ActValues[i]);
                    }
                }
            }
        }

        public void Clear()
        {
            // Tests for null because Clear may run before the lazy build has created the lists.
            if (mActivitiesList != null)
            {
                mActivitiesList.Clear();
            }

            if (mServiceList != null)
            {
                mServiceList.Clear();
            }
        }
    }
    
    #endregion
}
