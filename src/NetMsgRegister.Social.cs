using System;
using System.Collections.Generic;
using UnityEngine;
using MyIails;
using NetWork;
using _HotfixScripts;

/// <summary>
/// The social side of the table: chat (008-001, 008-054), other players' simple info (001-005),
/// friends (008-012, 008-013), mail sending (008-010), the rank boards (031-001, 031-002), teams
/// (007-...) and guilds (020-..., 021-001, 022-001). Each reply carries the numbers of its
/// request; what the server sends unasked uses the same numbers (a chat line said by another
/// player, a friend request made by another player, the friend list at login...).
/// </summary>
public static partial class NetMsgRegister
{
    static void RegisterSocial(TNetMessageProc[,] procs)
    {
        // 008 chat, mail, friends
        Buf(procs, 8, 1, Rec_Chat);
        Buf(procs, 8, 2, Rec_ChatVoice);
        Buf(procs, 8, 10, Rec_MailSend);
        Buf(procs, 8, 12, Rec_Friends);
        Buf(procs, 8, 13, Rec_FriendDel);
        Buf(procs, 8, 54, Rec_ChatBlock);

        // 001-005 simple info of other players
        Buf(procs, 1, 5, Rec_SimpleInfo);

        // 031 rank boards
        Buf(procs, (byte)ReqSubGType.Rank, (byte)ReqGRank.GetRankSelf, Rec_RankSelf);
        Buf(procs, (byte)ReqSubGType.Rank, (byte)ReqGRank.GetRankPlayer, Rec_RankPlayer);

        // 007 team
        for (int sub = (int)eNetTeam.InviteAnswer; sub <= (int)eNetTeam.SpecializeTrain; sub++)
        {
            byte s = (byte)sub;
            Buf(procs, (byte)eNetGroup.Team, s, (ref ByteArray b) => Rec_Team(s, ref b));
        }
        // a new leader (008) is answered by the team as it is now (002)
        GSocket.SetReplyOf((byte)eNetGroup.Team, (byte)eNetTeam.TeamMemberUpdate, (byte)eNetGroup.Team, (byte)eNetTeam.ChangeLeaderRequest);

        // 020 guild, 021-001 guild event dot, 022-001 a member's simple info
        for (int sub = (int)EGuildSubCmd.Create; sub <= (int)EGuildSubCmd.UpdateTask; sub++)
        {
            byte s = (byte)sub;
            Buf(procs, (byte)NetCmdSysType.CmdGuild, s, (ref ByteArray b) => Rec_Guild((EGuildSubCmd)s, ref b));
        }
        Buf(procs, (byte)NetCmdSysType.CmdConfig, (byte)EConfigSubCmd.GetGuildBounsStatus,
            (ref ByteArray b) => Singleton<FactionSys>.Inst.FactionEventDotResults(TPacket.GetBufToByte(ref b) != 0));
        Buf(procs, (byte)NetCmdSysType.CmdGwoup, (byte)EReqBasicSubCmd.PlayerInfo, Rec_GuildMemberInfo);

        // 010-030 the guild's hall of fame, 023-002 its roles' simple info
        Buf(procs, 10, 30, Rec_GuildCelebrity);
        Buf(procs, (byte)EMsgCM.RequestSummonList, (byte)EMsgSC.RequestSummonList, Rec_SummonList);
        // 023-001 / 023-003 the guild fight's sign-up: [byte signed up], to an open UI138
        Buf(procs, (byte)EMsgCM.RequestActTime, (byte)EMsgSC.RequestFightActTime, Rec_FightSignUp);
        Buf(procs, (byte)EMsgCM.ReceiveActivePrize, (byte)EMsgSC.RoleActivePeizeChangeInfo, Rec_FightSignUp);
    }

    #region 008 chat

    /// <summary>
    /// 008-001: [byte result] 0 a line was said, else why it was refused (ChatRoomSys'
    /// GetErrorChannelMSG codes). A line: [byte channel][byte kind][dword sender][dword receiver]
    /// [sSimpleInfo sender][sSimpleInfo receiver][double time][string text], then by kind:
    /// 2 [string file][dword length], 4 sSaveItem, 5 sAuctionData, 6 sWarShowInfo, 7 [dword guild],
    /// 8 [byte invite mode]. The server numbers the private and team channels 4 and 5, the chat
    /// screen 5 and 4 (ChatRoomSys swaps them when it sends), so they are swapped back here.
    /// </summary>
    static void Rec_Chat(ref ByteArray buf)
    {
        byte result = TPacket.GetBufToByte(ref buf);
        if (result != 0)
        {
            Singleton<ChatRoomSys>.Inst.GetErrorChannelMSG(result);
            return;
        }
        sChatRoomInfo info = new sChatRoomInfo(true);
        info.channel = TPacket.GetBufToByte(ref buf);
        if (info.channel == 4)
            info.channel = 5;
        else if (info.channel == 5)
            info.channel = 4;
        info.kind = TPacket.GetBufToByte(ref buf);
        info.SenderID = TPacket.GetBufToDWord(ref buf);
        info.GeterID = TPacket.GetBufToDWord(ref buf);
        TPacket.GetBufToType(ref buf, ref info.senderSimpleInfo);
        TPacket.GetBufToType(ref buf, ref info.geterSimpleInfo);
        info.GetMSGTime = DateTime.FromOADate(TPacket.GetBufToDouble(ref buf));
        info.chatMSG = TPacket.GetBufToStr(ref buf);
        switch ((EMessageKind)info.kind)
        {
            case EMessageKind.Audio:
                info.audioFileNameStr = TPacket.GetBufToStr(ref buf);
                info.audioLen = (int)TPacket.GetBufToDWord(ref buf);
                info.isNewWaveMsg = info.SenderID != Singleton<GPlayerData>.Inst.ManID;
                break;
            case EMessageKind.ItemHint:
                TPacket.GetBufToType(ref buf, ref info.itemData);
                break;
            case EMessageKind.Auction:
                TPacket.GetBufToType(ref buf, ref info.AuctionData);
                break;
            case EMessageKind.WarriorInfo:
                TPacket.GetBufToType(ref buf, ref info.warShowInfo);
                break;
            case EMessageKind.Faction:
                info.factionID = (int)TPacket.GetBufToDWord(ref buf);
                break;
            case EMessageKind.InviteTeam:
                info.inviteMode = TPacket.GetBufToByte(ref buf);
                break;
        }
        Singleton<ChatRoomSys>.Inst.SetChatRoomData(info);
    }

    /// <summary>
    /// 008-002: [byte kind][byte result]. Kind 1 answers the ask to record (result 1 allowed: the
    /// recording starts), kind 2 the voice data sent (0 stored, else GetErrorWaveMSG's codes).
    /// </summary>
    static void Rec_ChatVoice(ref ByteArray buf)
    {
        ChatRoomSys chat = Singleton<ChatRoomSys>.Inst;
        byte kind = TPacket.GetBufToByte(ref buf);
        byte result = TPacket.GetBufToByte(ref buf);
        if (kind == 1)
        {
            chat.serverAgreeRecord = chat.SetAgreeRecord(result);
            if (chat.serverAgreeRecord)
            {
                chat.curRecordStatus = ChatRoomSys.EChatroom_Record_Status.Recording;
                chat.StartRecordSound();
            }
            else
            {
                chat.GetErrorWaveMSG(5);
            }
            return;
        }
        chat.curRecordStatus = ChatRoomSys.EChatroom_Record_Status.CanReady;
        if (result != 0)
            chat.GetErrorWaveMSG(result);
    }

    /// <summary>
    /// 008-054: [byte result][byte count] then count [dword] the blocked roles as the server
    /// keeps them.
    /// </summary>
    static void Rec_ChatBlock(ref ByteArray buf)
    {
        byte result = TPacket.GetBufToByte(ref buf);
        byte count = TPacket.GetBufToByte(ref buf);
        uint[] ids = new uint[count];
        for (int i = 0; i < count; i++)
            ids[i] = TPacket.GetBufToDWord(ref buf);
        Singleton<ChatRoomSys>.Inst.RCV008_054(result, ids);
    }

    /// <summary>
    /// 001-005: [byte kind][byte count] then count sSimpleInfo, in the order asked. The kind is
    /// the one of the request, the screen that asked: 100 the chat block list, 103 the chat
    /// screen, 105 the friends screen, 108 the role info screen.
    /// </summary>
    static void Rec_SimpleInfo(ref ByteArray buf)
    {
        byte kind = TPacket.GetBufToByte(ref buf);
        byte count = TPacket.GetBufToByte(ref buf);
        sSimpleInfo[] infoAy = ReadSimpleInfos(ref buf, count);
        ChatRoomSys chat = Singleton<ChatRoomSys>.Inst;
        switch (kind)
        {
            case 100:
                chat.SortBlockPerson(infoAy);
                chat.RefreshBlockPerson();
                break;
            case 103:
                if (count > 0)
                    chat.SetSimpleInfo(infoAy[0], infoAy[0].ManID);
                break;
            case 105:
            case 108:
                if (count == 0 || infoAy[0].ManID == 0)
                    break;
                if (kind == 105)
                    Singleton<FriendsSys>.Inst.mHasGetOtherManSimpleInfoDic[infoAy[0].ManID] = infoAy[0];
                chat.SetSimpleInfo(infoAy[0], 0);
                MonoSingleton<UGUIManager>.Inst.OpenUI(UIName.UI108_Info, new int[] { 1, kind });
                break;
            default:
                D.warn("001-005: no screen asked with kind " + kind);
                break;
        }
    }

    static sSimpleInfo[] ReadSimpleInfos(ref ByteArray buf, int count)
    {
        sSimpleInfo[] infoAy = new sSimpleInfo[count];
        for (int i = 0; i < count; i++)
        {
            infoAy[i] = new sSimpleInfo(true);
            TPacket.GetBufToType(ref buf, ref infoAy[i]);
        }
        return infoAy;
    }

    /// <summary>
    /// 010-030: the hall of fame of the role's guild: [byte count]{[word sub kind][byte rank][dword man id]}
    /// (the sub kind is the rank board's, which UI138's titles are keyed by).
    /// </summary>
    static void Rec_GuildCelebrity(ref ByteArray buf)
    {
        byte count = TPacket.GetBufToByte(ref buf);
        List<GuilCelebrity> list = new List<GuilCelebrity>();
        for (int i = 0; i < count; i++)
        {
            GuilCelebrity c = new GuilCelebrity();
            c.SubKind = TPacket.GetBufToWord(ref buf);
            c.Rank = TPacket.GetBufToByte(ref buf);
            c.ManID = TPacket.GetBufToDWord(ref buf);
            list.Add(c);
        }
        Singleton<FactionActivitySys>.Inst.GetGuilCelebrityList(list);
    }

    /// <summary>
    /// 023-002: [byte system (ESys)][byte count] sSimpleInfo each, in the order the ids were asked: the hall of
    /// fame's names go to an open UI138.
    /// </summary>
    static void Rec_SummonList(ref ByteArray buf)
    {
        byte sys = TPacket.GetBufToByte(ref buf);
        sSimpleInfo[] infoAy = ReadSimpleInfos(ref buf, TPacket.GetBufToByte(ref buf));
        if (sys == (byte)ESys.Summon && MonoSingleton<UGUIManager>.Inst.IsUIVisible(138))
            (MonoSingleton<UGUIManager>.Inst.GetUIComponent(138) as UI138_FactionActivity).SendCelebrityInfo(infoAy);
    }

    static void Rec_FightSignUp(ref ByteArray buf)
    {
        bool signed = TPacket.GetBufToByte(ref buf) == 1;
        if (MonoSingleton<UGUIManager>.Inst.IsUIVisible(138))
            (MonoSingleton<UGUIManager>.Inst.GetUIComponent(138) as UI138_FactionActivity).FightSignUp(signed);
    }

    #endregion

    #region 008 mail, friends

    /// <summary>
    /// 008-010: [byte result] 1 the mail was sent (the send panel closes), 2 no role of that
    /// name, 3 the text is too long or empty.
    /// </summary>
    static void Rec_MailSend(ref ByteArray buf)
    {
        byte result = TPacket.GetBufToByte(ref buf);
        UI104_Mail ui;
        if (result == 1)
        {
            if (MonoSingleton<UGUIManager>.Inst.IsUIVisible(EUINum.Mail)
                && MonoSingleton<UGUIManager>.Inst.TryGetUI<UI104_Mail>((int)EUINum.Mail, out ui))
                ui.CloseSendHandler(1);
            return;
        }
        Singleton<GMessage>.Inst.ShowMessage(EMessageType.Special, GText.Get(result == 2 ? 90003u : 90005u));
    }

    /// <summary>
    /// 008-012: [byte kind][byte result] (0 done, else FriendsSys' ShowErrorCode codes), then by
    /// kind: 0 (at login) [byte count] Friend each; 1 [dword role][byte status] a request made
    /// (status 1, by the role itself) or received (status 2); 2 [dword] x4 the roles found;
    /// 3 [dword role] now a friend; 4 [byte count] FriendInfo each; 12 [byte count][dword] each
    /// friend greeted.
    /// </summary>
    static void Rec_Friends(ref ByteArray buf)
    {
        FriendsSys fs = Singleton<FriendsSys>.Inst;
        byte kind = TPacket.GetBufToByte(ref buf);
        byte result = TPacket.GetBufToByte(ref buf);
        if (result != 0)
        {
            fs.ShowErrorCode(result);
            return;
        }
        switch (kind)
        {
            case 0:
                fs.SetFriendsData(ReadArray<Friend>(ref buf));
                break;
            case 1:
                {
                    uint manID = TPacket.GetBufToDWord(ref buf);
                    byte status = TPacket.GetBufToByte(ref buf);
                    fs.AddFriendsData(manID, status);
                    break;
                }
            case 2:
                {
                    uint m1 = TPacket.GetBufToDWord(ref buf);
                    uint m2 = TPacket.GetBufToDWord(ref buf);
                    uint m3 = TPacket.GetBufToDWord(ref buf);
                    uint m4 = TPacket.GetBufToDWord(ref buf);
                    // The infos of the roles found (kind 4) go to the search results.
                    fs.isSearch = true;
                    fs.SetSearchList(m1, m2, m3, m4);
                    break;
                }
            case 3:
                fs.UpdateFriendsData(TPacket.GetBufToDWord(ref buf));
                break;
            case 4:
                fs.SetFriendInfo(ReadArray<FriendInfo>(ref buf));
                // the sworn page (UI113) shows these infos too
                if (Singleton<SwornSys>.Inst.isSwornUI)
                    Singleton<SwornSys>.Inst.swornUI.Refresh();
                break;
            case 12:
                {
                    byte count = TPacket.GetBufToByte(ref buf);
                    for (int i = 0; i < count; i++)
                        fs.SetMenuFlag(TPacket.GetBufToDWord(ref buf), "Flag", 0);
                    fs.SetFriendAllFlag();
                    break;
                }
            default:
                D.warn("008-012: no reading for kind " + kind);
                break;
        }
        RefreshRemind();
    }

    /// <summary>
    /// The reminder page (UI115), when shown, lists the requests and their askers' infos again.
    /// </summary>
    static void RefreshRemind()
    {
        UI115_Remind remind;
        if (MonoSingleton<UGUIManager>.Inst.IsUIVisible((int)GData.eUI.UI115_Remind)
            && MonoSingleton<UGUIManager>.Inst.TryGetUI((int)GData.eUI.UI115_Remind, out remind))
            remind.Refresh();
    }

    /// <summary>
    /// [byte count] then count structs of T.
    /// </summary>
    static T[] ReadArray<T>(ref ByteArray buf)
    {
        T[] ay = new T[TPacket.GetBufToByte(ref buf)];
        for (int i = 0; i < ay.Length; i++)
            TPacket.GetBufToType(ref buf, ref ay[i]);
        return ay;
    }

    /// <summary>
    /// 008-013: [byte result][dword role] the friend (or request) is gone, on both sides.
    /// </summary>
    static void Rec_FriendDel(ref ByteArray buf)
    {
        byte result = TPacket.GetBufToByte(ref buf);
        uint manID = TPacket.GetBufToDWord(ref buf);
        if (result != 0)
        {
            Singleton<FriendsSys>.Inst.ShowErrorCode(result);
            return;
        }
        Singleton<FriendsSys>.Inst.UpdateDelFriendsData(manID);
        RefreshRemind();
    }

    #endregion

    #region 031 rank boards

    /// <summary>
    /// 031-001: [word rank (0 unranked)][dword points] the role's own row of the board asked.
    /// </summary>
    static void Rec_RankSelf(ref ByteArray buf)
    {
        ushort rank = TPacket.GetBufToWord(ref buf);
        uint points = TPacket.GetBufToDWord(ref buf);
        Singleton<LeaderboardSys>.Inst.SetSelfLeaderData(rank, points);
        Singleton<LeaderboardSys>.Inst.ReflashLeaderboard();
    }

    /// <summary>
    /// 031-002: [byte count] then count sLeaderPlayer, the page from the rank asked.
    /// </summary>
    static void Rec_RankPlayer(ref ByteArray buf)
    {
        byte count = TPacket.GetBufToByte(ref buf);
        for (int i = 0; i < count; i++)
        {
            sLeaderPlayer player = new sLeaderPlayer(true);
            if (!TPacket.GetBufToType(ref buf, ref player))
                break;
            Singleton<LeaderboardSys>.Inst.AddLeaderPlayerList(player);
        }
        Singleton<LeaderboardSys>.Inst.ReflashLeaderboard();
    }

    #endregion

    #region 007 team

    /// <summary>
    /// 007-...: the team's answers and news, by the number of the request.
    /// 001 [byte code][dword target] the invitation (0 sent, else an eNetTeam code);
    /// 002 [byte op] 0 [byte count] then each member [dword id][byte slot][string name][word scene]
    ///     [word lv][word warrior][byte online] (slot 0 the leader), 1 [dword id] that member left,
    ///     2 the team is no more;
    /// 003 [byte kind 0 set][byte limit]; 004 [byte code] the join request
    ///     (0 sent, else an eNetTeam code), or from the server [byte 255][dword role][string name]:
    ///     a role asks to join (or invites), to answer with 007-007;
    /// 005 [dword money] what finding the leader costs; 006 [byte menu][byte count] SimpleTeamData each;
    /// 007 [byte answer] (1 taken, 2 refused, 3.. TeamMemberSys' codes);
    /// 009 [byte team kind].
    /// </summary>
    static void Rec_Team(byte sub, ref ByteArray buf)
    {
        TeamMemberSys team = Singleton<TeamMemberSys>.Inst;
        switch ((eNetTeam)sub)
        {
            case eNetTeam.InviteAnswer:
                {
                    byte code = TPacket.GetBufToByte(ref buf);
                    uint target = TPacket.GetBufToDWord(ref buf);
                    if (code == (byte)eNetTeam.SimpleTeamReject || code == 0)
                        team.AnswerInviteTeamMember(code, target);
                    else
                        team.AnswerSimpleTeamAdd(code);
                    break;
                }
            case eNetTeam.TeamMemberUpdate:
                {
                    byte op = TPacket.GetBufToByte(ref buf);
                    if (op == 1)
                    {
                        team.LeaveTeamCallback(TPacket.GetBufToDWord(ref buf));
                        break;
                    }
                    if (op == 2)
                    {
                        team.TeamDisbanded();
                        break;
                    }
                    byte count = TPacket.GetBufToByte(ref buf);
                    TeamMemberData[] members = new TeamMemberData[(int)eTeamMemberNumber.TMN_Other];
                    for (int i = 0; i < count; i++)
                    {
                        TeamMemberData m = new TeamMemberData(true);
                        m.ID = TPacket.GetBufToDWord(ref buf);
                        m.Idx = TPacket.GetBufToByte(ref buf);
                        m.HeroName = TPacket.GetBufToStr(ref buf);
                        m.SceneID = TPacket.GetBufToWord(ref buf);
                        m.Level = TPacket.GetBufToWord(ref buf);
                        m.WarriorID = TPacket.GetBufToWord(ref buf);
                        m.Online = TPacket.GetBufToByte(ref buf);
                        if (m.Idx >= 0 && m.Idx < members.Length)
                            members[m.Idx] = m;
                    }
                    team.SetTeamData(members);
                    break;
                }
            case eNetTeam.ChangeConditionReqest:
                {
                    byte kind = TPacket.GetBufToByte(ref buf);
                    team.AnswerChangeLimit(kind, TPacket.GetBufToByte(ref buf));
                    break;
                }
            case eNetTeam.SimpleTeamRequest:
                {
                    byte menu = TPacket.GetBufToByte(ref buf);
                    byte count = TPacket.GetBufToByte(ref buf);
                    SimpleTeamData[] teams = new SimpleTeamData[count];
                    for (int i = 0; i < count; i++)
                    {
                        teams[i] = new SimpleTeamData(true);
                        TPacket.GetBufToType(ref buf, ref teams[i]);
                    }
                    team.SetSimpleTeamData(menu, teams);
                    break;
                }
            case eNetTeam.SearchLeaderPosition:
                team.AnswerSearchTeamLeader(TPacket.GetBufToDWord(ref buf));
                break;
            case eNetTeam.SimpleTeamAdd:
                {
                    byte code = TPacket.GetBufToByte(ref buf);
                    if (code == byte.MaxValue)
                    {
                        uint manID = TPacket.GetBufToDWord(ref buf);
                        team.RequestJoinSimpleTeam(manID, TPacket.GetBufToStr(ref buf));
                    }
                    else if (code != 0)
                    {
                        team.AnswerSimpleTeamAdd(code);
                    }
                    break;
                }
            case eNetTeam.RequestAnswer:
                team.AnswerRequestJoinSimpleTeam(TPacket.GetBufToByte(ref buf));
                break;
            case eNetTeam.SpecializeTrain:
                team.TeamKind = (ETeamKind)TPacket.GetBufToByte(ref buf);
                break;
        }
    }

    #endregion

    #region 020 guild

    /// <summary>
    /// 020-...: the guild's answers, by the number of the request.
    /// 001 [byte eCreateFactionResults] then on success [word id][byte camp][string name];
    /// 002 [byte count] FactionMenuData each; 003, 004 [byte result];
    /// 005 [byte found][byte camp] FactionMenuData; 006 [byte left];
    /// 007 [word id][dword leader][string name][byte camp][dword level][dword num][dword money]
    ///     [string bulletin][byte member max][byte boxes][byte hall of fame prizes][byte punch-ins today][byte yesterday];
    /// 008 [byte result][string bulletin]; 009 [byte state][byte limit idx][byte n][word] x n
    ///     [byte ranks][byte kinds] then ranks x kinds [byte] now, the same again operable;
    /// 012 [byte count] then each [dword id][string name][byte rank][word lv][byte job]
    ///     [dword contribution][byte online][dword this week's][dword last week's][byte box given];
    /// 013 [dword id][byte rank]; 014 [byte type][dword id]; 015 [byte count] then each
    ///     [dword id][string name][word lv][byte job][string recommend];
    /// 016, 017, 018, 019, 021 [byte result]; 020 [byte count] then each [byte kind]
    ///     [dword text][string][string][dword value][double time].
    /// </summary>
    static void Rec_Guild(EGuildSubCmd sub, ref ByteArray buf)
    {
        FactionSys fs = Singleton<FactionSys>.Inst;
        switch (sub)
        {
            case EGuildSubCmd.Create:
                {
                    byte result = TPacket.GetBufToByte(ref buf);
                    if (result == (byte)eCreateFactionResults.Success)
                    {
                        ushort id = TPacket.GetBufToWord(ref buf);
                        byte camp = TPacket.GetBufToByte(ref buf);
                        fs.SetCampAndFactionID(id, camp, TPacket.GetBufToStr(ref buf));
                    }
                    fs.CreateFactionResults(result);
                    break;
                }
            case EGuildSubCmd.List:
                {
                    byte count = TPacket.GetBufToByte(ref buf);
                    FactionMenuData[] menu = new FactionMenuData[count];
                    for (int i = 0; i < count; i++)
                        menu[i] = ReadGuildMenu(ref buf);
                    fs.ExistingMenuDataResults(menu);
                    break;
                }
            case EGuildSubCmd.JoinReq:
                fs.RequestFactionResults(TPacket.GetBufToByte(ref buf));
                break;
            case EGuildSubCmd.JoinCancel:
                fs.RequestCancelFactionResults(TPacket.GetBufToByte(ref buf));
                break;
            case EGuildSubCmd.Quiry:
                {
                    byte found = TPacket.GetBufToByte(ref buf);
                    byte camp = TPacket.GetBufToByte(ref buf);
                    FactionMenuData data = ReadGuildMenu(ref buf);
                    if (found != 0)
                        fs.InquiryResults(camp, data);
                    else
                        Singleton<GMessage>.Inst.ShowMessage(EMessageType.Hint, GText.Get(210283));
                    break;
                }
            case EGuildSubCmd.Leave:
                {
                    bool left = TPacket.GetBufToByte(ref buf) != 0;
                    if (left)
                        fs.SetCampAndFactionID(0, Singleton<GPlayerData>.Inst.Camp, string.Empty);
                    fs.LeaveFactionResults(left);
                    break;
                }
            case EGuildSubCmd.Info:
                {
                    FactionData data = fs.MyFaction;
                    data.ID = TPacket.GetBufToWord(ref buf);
                    data.LeaderID = TPacket.GetBufToDWord(ref buf);
                    data.Name = TPacket.GetBufToStr(ref buf);
                    data.Camp = TPacket.GetBufToByte(ref buf);
                    data.Level = (int)TPacket.GetBufToDWord(ref buf);
                    data.Num = (int)TPacket.GetBufToDWord(ref buf);
                    data.Money = TPacket.GetBufToDWord(ref buf);
                    data.Bulletin = TPacket.GetBufToStr(ref buf);
                    data.ManCountMax = TPacket.GetBufToByte(ref buf);
                    data.ActBoxdNum = TPacket.GetBufToByte(ref buf);
                    data.ActRankdNum = TPacket.GetBufToByte(ref buf);
                    data.PunchCardToday = TPacket.GetBufToByte(ref buf);
                    data.PunchCardYesterday = TPacket.GetBufToByte(ref buf);
                    fs.ObtainFactionDataResults(data, true);
                    break;
                }
            case EGuildSubCmd.EditBulletin:
                {
                    byte result = TPacket.GetBufToByte(ref buf);
                    string bulletin = TPacket.GetBufToStr(ref buf);
                    if (result != 0)
                        fs.UpdateFactionBulletinResults(bulletin);
                    break;
                }
            case EGuildSubCmd.LimitGet:
                {
                    byte state = TPacket.GetBufToByte(ref buf);
                    byte limitIdx = TPacket.GetBufToByte(ref buf);
                    ushort[] limits = new ushort[TPacket.GetBufToByte(ref buf)];
                    for (int i = 0; i < limits.Length; i++)
                        limits[i] = TPacket.GetBufToWord(ref buf);
                    byte ranks = TPacket.GetBufToByte(ref buf);
                    byte kinds = TPacket.GetBufToByte(ref buf);
                    byte[,] now = new byte[ranks, kinds];
                    byte[,] operable = new byte[ranks, kinds];
                    for (int r = 0; r < ranks; r++)
                        for (int k = 0; k < kinds; k++)
                            now[r, k] = TPacket.GetBufToByte(ref buf);
                    for (int r = 0; r < ranks; r++)
                        for (int k = 0; k < kinds; k++)
                            operable[r, k] = TPacket.GetBufToByte(ref buf);
                    fs.FactionLimitGetResults(state, limitIdx, limits, now, operable);
                    break;
                }
            case EGuildSubCmd.Member:
                {
                    byte count = TPacket.GetBufToByte(ref buf);
                    FactionMemberData[] members = new FactionMemberData[count];
                    for (int i = 0; i < count; i++)
                    {
                        members[i].Idx = (byte)i;
                        members[i].ID = TPacket.GetBufToDWord(ref buf);
                        members[i].Name = TPacket.GetBufToStr(ref buf);
                        members[i].Rank = TPacket.GetBufToByte(ref buf);
                        members[i].Level = TPacket.GetBufToWord(ref buf);
                        members[i].Job = TPacket.GetBufToByte(ref buf);
                        members[i].ContributionAll = TPacket.GetBufToDWord(ref buf);
                        members[i].IsOnline = TPacket.GetBufToByte(ref buf) != 0;
                        members[i].ContributionWeek = TPacket.GetBufToDWord(ref buf);
                        members[i].ContributionLastWeek = TPacket.GetBufToDWord(ref buf);
                        members[i].GetAward = TPacket.GetBufToByte(ref buf);
                    }
                    fs.ObtainFactionMembersResults(members);
                    break;
                }
            case EGuildSubCmd.RankChg:
                {
                    uint id = TPacket.GetBufToDWord(ref buf);
                    fs.ChangeMemberRankResults(id, TPacket.GetBufToByte(ref buf));
                    break;
                }
            case EGuildSubCmd.KickOut:
                {
                    byte type = TPacket.GetBufToByte(ref buf);
                    fs.KickFactionMemberResults(type, TPacket.GetBufToDWord(ref buf));
                    break;
                }
            case EGuildSubCmd.EditApplyAdd:
                {
                    byte count = TPacket.GetBufToByte(ref buf);
                    FactionApplyAddedData[] apply = new FactionApplyAddedData[count];
                    for (int i = 0; i < count; i++)
                    {
                        apply[i].ID = TPacket.GetBufToDWord(ref buf);
                        apply[i].Name = TPacket.GetBufToStr(ref buf);
                        apply[i].Level = TPacket.GetBufToWord(ref buf);
                        apply[i].Job = TPacket.GetBufToByte(ref buf);
                        apply[i].Recommend = TPacket.GetBufToStr(ref buf);
                    }
                    fs.FactionApplyAddedDataResults(apply);
                    break;
                }
            case EGuildSubCmd.Refuse:
                fs.RefuseAllApplyResults(TPacket.GetBufToByte(ref buf));
                break;
            case EGuildSubCmd.AgreeJoin:
            case EGuildSubCmd.Sign:
                fs.AgreeApplyFactionResults(TPacket.GetBufToByte(ref buf));
                break;
            case EGuildSubCmd.InviteAdd:
                fs.InviteAddFactionResults(TPacket.GetBufToByte(ref buf));
                break;
            case EGuildSubCmd.News:
                {
                    byte count = TPacket.GetBufToByte(ref buf);
                    for (int i = 0; i < count; i++)
                    {
                        byte kind = TPacket.GetBufToByte(ref buf);
                        uint textID = TPacket.GetBufToDWord(ref buf);
                        string s1 = TPacket.GetBufToStr(ref buf);
                        string s2 = TPacket.GetBufToStr(ref buf);
                        uint value = TPacket.GetBufToDWord(ref buf);
                        DateTime time = DateTime.FromOADate(TPacket.GetBufToDouble(ref buf));
                        fs.FactionNewsResults(kind, textID, s1, s2, value, time);
                    }
                    break;
                }
            case EGuildSubCmd.UpdateTask:
                fs.FactionMissionResults(TPacket.GetBufToByte(ref buf));
                break;
            default:
                D.warn("020: no reading for " + sub);
                break;
        }
    }

    /// <summary>
    /// [word id][string name][dword level][byte country][dword num][dword max][string leader]
    /// [word level limit][byte eFactionState].
    /// </summary>
    static FactionMenuData ReadGuildMenu(ref ByteArray buf)
    {
        FactionMenuData d = new FactionMenuData();
        d.ID = TPacket.GetBufToWord(ref buf);
        d.Name = TPacket.GetBufToStr(ref buf);
        d.Level = (int)TPacket.GetBufToDWord(ref buf);
        d.Country = TPacket.GetBufToByte(ref buf);
        d.Num = (int)TPacket.GetBufToDWord(ref buf);
        d.NumMax = (int)TPacket.GetBufToDWord(ref buf);
        d.LeaderName = TPacket.GetBufToStr(ref buf);
        d.Limit = TPacket.GetBufToWord(ref buf);
        d.State = TPacket.GetBufToByte(ref buf);
        return d;
    }

    /// <summary>
    /// 022-001: [byte screen][byte SimpleType] sSimpleInfo, a guild member's info.
    /// </summary>
    static void Rec_GuildMemberInfo(ref ByteArray buf)
    {
        TPacket.GetBufToByte(ref buf);
        TPacket.GetBufToByte(ref buf);
        sSimpleInfo info = new sSimpleInfo(true);
        TPacket.GetBufToType(ref buf, ref info);
        Singleton<FactionSys>.Inst.UpdateMemberSimpleInfo(info);
    }

    #endregion
}
