using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using MyIails;
using Xunit;

/// <summary>
/// The social systems (mail, rank boards, chat block list) through the game server stand-in and
/// back by the handlers NetMsgRegister.Social registers. The game's client is the role under test;
/// a second role, when one is needed, is a bare socket speaking the packet format.
/// </summary>
public class SocialTests : IDisposable
{
    readonly GameServer mServer;
    static int sRoles;

    public SocialTests()
    {
        mServer = TestGame.StartServer();
    }

    public void Dispose()
    {
        TestGame.Stop(mServer);
    }

    static void Pump(Func<bool> done)
    {
        TestGame.Pump(done);
    }

    /// <summary>
    /// The client logs in as a new account and makes its role with this name.
    /// </summary>
    void NewRole(string name)
    {
        TestGame.QuickRole(mServer.Port, name);
    }

    /// <summary>
    /// Another player: its own connection, account and role.
    /// </summary>
    internal sealed class OtherPlayer : IDisposable
    {
        readonly TcpClient mClient = new TcpClient();
        readonly NetworkStream mStream;

        public OtherPlayer(int port, string name)
        {
            mClient.Connect("127.0.0.1", port);
            mStream = mClient.GetStream();
            Send(1, 80);
            Send(1, 72, Str(name), new byte[] { 0, 0 });
            Wait(1, 72);
            Send(1, 86, new byte[] { 1 });
            ID = BitConverter.ToUInt32(Wait(1, 73), 0);
        }

        public readonly uint ID;

        public static byte[] Str(string s)
        {
            byte[] b = Encoding.Unicode.GetBytes(s);
            return new[] { (byte)b.Length, (byte)(b.Length >> 8) }.Concat(b).ToArray();
        }

        public void Send(byte msgNo, byte subNo, params byte[][] parts)
        {
            byte[] payload = parts.SelectMany(x => x).ToArray();
            int len = GSocket.HEADER_SIZE + payload.Length;
            byte[] p = new byte[] { (byte)(GSocket.GATE_HEADER & 0xFF), (byte)(GSocket.GATE_HEADER >> 8), (byte)len, (byte)(len >> 8), msgNo, subNo };
            mStream.Write(p.Concat(payload).ToArray(), 0, len);
        }

        /// <summary>
        /// Reads what the server sends until the packet with these numbers; its payload.
        /// </summary>
        public byte[] Wait(byte msgNo, byte subNo)
        {
            mClient.ReceiveTimeout = 5000;
            while (true)
            {
                byte[] h = Read(GSocket.HEADER_SIZE);
                byte[] body = Read((h[2] | (h[3] << 8)) - GSocket.HEADER_SIZE);
                if (h[4] == msgNo && h[5] == subNo)
                    return body;
            }
        }

        byte[] Read(int n)
        {
            byte[] b = new byte[n];
            for (int got = 0; got < n;)
                got += mStream.Read(b, got, n - got);
            return b;
        }

        public void Dispose() { mClient.Close(); }
    }

    [Fact]
    public void MailSentToARoleIsInItsBoxAndIsReadAndDeleted()
    {
        string me = "MailTo" + sRoles++;
        NewRole(me);
        using (OtherPlayer other = new OtherPlayer(mServer.Port, "MailFrom" + sRoles++))
        {
            other.Send(8, 10, OtherPlayer.Str(me), OtherPlayer.Str("see you at the gate"));
            Assert.Equal(new byte[] { 1 }, other.Wait(8, 10));
            other.Send(8, 10, OtherPlayer.Str("NoSuchRole"), OtherPlayer.Str("lost"));
            Assert.Equal(new byte[] { 2 }, other.Wait(8, 10));
        }

        MailSys mail = Singleton<MailSys>.Inst;
        mail.Clear();
        mail.Load();
        Pump(() => mail.mMailList.Count > 0);
        GetMailData got = Assert.Single(mail.mMailList);
        Assert.Equal("see you at the gate", got.MailData.MailText);
        Assert.StartsWith("MailFrom", got.SendName);
        Assert.False(got.MailFlag);
        Assert.True(mail.HasNewMail());

        mail.ReadMailHandler(got.ID);
        Pump(() => !GSocket.ProtocalFlag);
        Assert.False(mail.HasNewMail());
        mail.Load();
        Pump(() => !GSocket.ProtocalFlag);
        Assert.True(Assert.Single(mail.mMailList).MailFlag);

        mail.DeleteMailHandler(got.ID);
        Pump(() => mail.mMailList.Count == 0);
        mail.Load();
        Pump(() => !GSocket.ProtocalFlag);
        Assert.Empty(mail.mMailList);
    }

    [Fact]
    public void RankBoardListsTheRolesByLevelWithTheRoleItsOwnRow()
    {
        string me = "RankA" + sRoles++;
        NewRole(me);
        Singleton<GPlayerData>.Inst.Name = me;
        LeaderboardSys board = Singleton<LeaderboardSys>.Inst;
        board.Clear();
        board.SendGetSelfData(1, 1);
        Pump(() => board.IsReFreshSelf);
        Assert.True(board.IsReFreshSelf);
        Assert.Equal(me, board.SelfPlayer.Name);
        ushort myRank = board.SelfPlayer.Rank;
        Assert.True(myRank >= 1);

        board.SendGetLeaderPlayer(1, 1, myRank);
        Pump(() => board.GetLeaderUnitNum() > 0);
        sLeaderPlayer first = board.GetLeaderPlayer(0);
        Assert.Equal(myRank, first.Rank);
        Assert.Equal(me, first.Name);
        Assert.Equal(1u, first.Score1);
    }

    /// <summary>
    /// The board the leaderboard screen opens on (a common one) has a prize: LeaderboardSys.SubClick
    /// shows UI106's PrizeBtn for it, and the button lists the board's ActPrize steps on UI107 with
    /// the role's own step by its place.
    /// </summary>
    [Fact]
    public void TheLevelBoardsPrizeListsItsStepsWithTheRolesOwnByItsPlace()
    {
        NewRole("Prize" + sRoles++);
        sLeaderType shown = Singleton<GData>.Inst.GetLeaderList().First(x => x.IsComon);
        Assert.True(shown.HasPrize);
        LeaderboardSys board = Singleton<LeaderboardSys>.Inst;
        board.Clear();
        board.SetCurrentLeader(shown.ID, 1);
        board.SendGetSelfData(board.CurrentLeader.Kind, board.CurrentLeader.SubKind);
        Pump(() => board.IsReFreshSelf);
        Assert.Equal(1, board.SelfPlayer.Rank);

        StepPrizeSys steps = Singleton<StepPrizeSys>.Inst;
        steps.SetActPrize(board.CurrentLeader.ActPrize, board.SelfPlayer.Rank);
        Assert.Equal(new uint[] { 1, 3, 10 }, Enumerable.Range(0, steps.GetStepNum()).Select(i => (uint)steps.GetStepPrize(i).Step));
        Assert.Equal(0, steps.GetSelfPrizeCount());
        Assert.Equal(5102, steps.GetPrizeReward(0, 0).ItemID);
        Assert.Equal("我的名次：1", steps.GetSelfInfo());
    }

    /// <summary>
    /// The reminder page (UI115, the daily page's friend-reminder link) lists the requests the role
    /// received (status 2); its refuse button (DelFriendsHandler status 2) ends the request on both
    /// sides.
    /// </summary>
    [Fact]
    public void ARequestReceivedIsRemindedUntilTheRoleRefusesIt()
    {
        TestGame.Enter(mServer.Port, "Remind" + sRoles++);
        FriendsSys fs = Singleton<FriendsSys>.Inst;
        using (OtherPlayer other = new OtherPlayer(mServer.Port, "Asker" + sRoles))
        {
            other.Send(8, 12, new byte[] { 1 }, BitConverter.GetBytes(Singleton<GPlayerData>.Inst.ManID));
            Pump(() => fs.FriendsInfoDicAy.Count > 0);
            Assert.Equal(new[] { other.ID }, fs.FriendsInfoDicAy.FindAll(x => x.TFriendStatus == UI115_Remind.ASKED_STATUS).Select(x => x.ManID));
            Assert.Empty(fs.FriendsApplyAy);

            fs.DelFriendsHandler(2, other.ID);
            Pump(() => fs.FriendsInfoDicAy.Count == 0);
            Assert.Empty(fs.FriendsInfoDicAy);
            Assert.Equal(new byte[] { 0 }.Concat(BitConverter.GetBytes(Singleton<GPlayerData>.Inst.ManID)), other.Wait(8, 13));
        }
    }

    [Fact]
    public void BlockedRolesAreKeptByTheServerAndTheirInfoFetched()
    {
        NewRole("Blocker" + sRoles++);
        uint otherID;
        using (OtherPlayer other = new OtherPlayer(mServer.Port, "Noisy" + sRoles++))
        {
            ChatRoomSys chat = Singleton<ChatRoomSys>.Inst;
            chat.chatSettingData = new ChatRoomSys.sChatSettingData();
            chat.blockPersonInfoAy = null;
            otherID = other.ID;

            chat.BlockID = otherID;
            ChatRoomSys.curBlockStatus = ChatRoomSys.EChatroom_Block_Status.Add;
            chat.sendBlockPersonList.Clear();
            chat.sendBlockPersonList.Add(otherID);
            chat.SyncBlockPersonAyFromServer(ChatRoomSys.curBlockStatus, chat.sendBlockPersonList);
            Pump(() => chat.blockPersonInfoAy != null);

            Assert.True(chat.IsBlockPerson(otherID));
            Assert.Equal(ChatRoomSys.EChatroom_Block_Status.None, ChatRoomSys.curBlockStatus);
            sSimpleInfo info = Assert.Single(chat.blockPersonInfoAy);
            Assert.Equal(otherID, info.ManID);
            Assert.StartsWith("Noisy", info.Name);
            Assert.True(info.IsOnline);

            chat.DelBlockPerson((int)otherID);
            Pump(() => !chat.IsBlockPerson(otherID));
            Assert.False(chat.IsBlockPerson(otherID));
        }
    }

    /// <summary>
    /// The chat page stays through a logout (ChatRoomSys.Clear empties the private slots); at the
    /// next entry the first private line another role sends (008-001 channel 4) opens a slot.
    /// </summary>
    [Fact]
    public void APrivateLineAfterALogoutOpensItsSlot()
    {
        string name = "Hearer" + sRoles++;
        NewRole(name);
        PvpTests.LoadPage<UI103_ChatRoom>(103);
        ChatRoomSys chat = Singleton<ChatRoomSys>.Inst;
        chat.Clear();
        using (OtherPlayer other = new OtherPlayer(mServer.Port, "Teller" + sRoles++))
        {
            other.Send(8, 1, new byte[] { 4 }, OtherPlayer.Str(name), new byte[] { 0 }, OtherPlayer.Str("hi"));
            Pump(() => chat.mPrivateChatInfoListAy[0] != null && chat.mPrivateChatInfoListAy[0].Count > 0);
            Assert.NotNull(chat.mPrivateChatInfoListAy[0]);
            Assert.Equal("hi", Assert.Single(chat.mPrivateChatInfoListAy[0]).chatMSG);
            Assert.Equal(other.ID, chat.mPrivateChatInfoListAy[0][0].SenderID);
        }
    }

    /// <summary>
    /// A role whose join request a guild's leader takes has the guild at its next entry (001-073),
    /// and the guild button's call (UI002.OnFactionClickEvent -> FactionSys.ObtainFactionData)
    /// fetches the guild and its members, which UI137 shows. The join is the button of the
    /// guild's inquiry box (FactionSys.InquiryResults); the leader is another player.
    /// </summary>
    [Fact]
    public void RoleTakenIntoAGuildHasItAtItsNextEntryWithTheGuildsData()
    {
        string me = "Joiner" + sRoles++;
        using (OtherPlayer lead = new OtherPlayer(mServer.Port, "Leader" + sRoles++))
        {
            lead.Send(20, 1, OtherPlayer.Str("Iron" + sRoles), new byte[] { 1 });
            byte[] made = lead.Wait(20, 1);
            Assert.Equal(0, made[0]);
            ushort guild = BitConverter.ToUInt16(made, 1);

            TestGame.Enter(mServer.Port, me);
            FactionSys fs = Singleton<FactionSys>.Inst;
            fs.JoinFactionClickEvent(null, guild);
            // the request answered before the leader takes it: its reply clears the pending id
            System.Reflection.FieldInfo menu = typeof(FactionSys).GetField("m_FactionMenuInfo", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
            Pump(() => (ushort)menu.FieldType.GetProperty("RequestFactionID").GetValue(menu.GetValue(fs)) == 0);
            lead.Send(20, 17, BitConverter.GetBytes(Singleton<GPlayerData>.Inst.ManID));
            Assert.Equal(new byte[] { 1 }, lead.Wait(20, 17));
            Assert.Equal(0, Singleton<GPlayerData>.Inst.FactionID);

            GSocket.Disconnect(true);
            TestGame.Enter(mServer.Port, me);
            Assert.Equal(guild, Singleton<GPlayerData>.Inst.FactionID);
            fs.ObtainFactionData(true);
            Pump(() => fs.MembersCount == 2);
            Assert.Equal("Iron" + sRoles, fs.MyFaction.Name);
            Assert.Equal(new[] { "Leader", me }, new[] { fs.GetMemberData(0).Name.Substring(0, 6), fs.GetMemberData(1).Name });
        }
    }

    /// <summary>
    /// The sworn page (UI113, UI002's sworn button) lists the friends both sides took (status 3)
    /// with the infos it asks for (008-012 kind 4). Another player asks; the role takes the ask
    /// with the call UI108's add-friend button makes for an ask received (SendFrHandler kind 3).
    /// </summary>
    [Fact]
    public void SwornPageListsTheFriendTheRoleTookWithItsInfo()
    {
        TestGame.Enter(mServer.Port, "Liu" + sRoles++);
        FriendsSys fs = Singleton<FriendsSys>.Inst;
        using (OtherPlayer other = new OtherPlayer(mServer.Port, "Guan" + sRoles))
        {
            other.Send(8, 12, new byte[] { 1 }, BitConverter.GetBytes(Singleton<GPlayerData>.Inst.ManID));
            Pump(() => fs.GetMenuData(other.ID).TFriendStatus == 2);
            fs.SendFrHandler(3, other.ID);
            Pump(() => fs.GetMenuData(other.ID).TFriendStatus == UI113_Sworn.FRIEND_STATUS);
            Assert.Equal(new[] { other.ID }, fs.FriendsInfoDicAy.FindAll(x => x.TFriendStatus == UI113_Sworn.FRIEND_STATUS).Select(x => x.ManID));

            fs.SendFriendsHandler(4, new System.Collections.ArrayList { other.ID });
            Pump(() => fs.GetFrInfoData(other.ID).ManID != 0);
            Assert.Equal("Guan" + sRoles, fs.GetFrInfoData(other.ID).manName);
            Assert.Equal(1, fs.GetFrInfoData(other.ID).Lv);
        }
    }

    /// <summary>
    /// The main screen's team button (UI002.OnTeamInformationClickEvent) of a role without a team
    /// asks for the teams it may join (007-006, menu 1 NoneTeam); the answer opens the team screen
    /// (UI035) on that list, and a row's button asks the team's leader to take the role (007-004),
    /// which the leader, another player, does (007-007): the role is in the leader's team.
    /// </summary>
    [Fact]
    public void TeamButtonOfARoleWithoutATeamListsTheTeamsToJoinAndARowJoinsOne()
    {
        TestGame.Enter(mServer.Port, "Seeker" + sRoles++);
        uint me = Singleton<GPlayerData>.Inst.ManID;
        UI035_TeamMember page = PvpTests.LoadPage<UI035_TeamMember>(35);
        TeamMemberSys team = Singleton<TeamMemberSys>.Inst;
        using (OtherPlayer chief = new OtherPlayer(mServer.Port, "Chief" + sRoles))
        {
            new UnityEngine.GameObject("UI002").AddComponent<UI002_Main>().OnTeamInformationClickEvent();
            Pump(() => team.GetSimpleTeamMenuData(0).CaptainID != 0);
            Assert.Equal((int)eSimpleTeamMenu.NoneTeam, team.SimpleTeamType);
            Assert.True(page.Visible);
            UnityEngine.Transform row = page.m_isSTMenuScrollSys.mItemList[0];
            Assert.Equal("Chief" + sRoles, row.Find("txtHeroName").GetComponent<UnityEngine.UI.Text>().text);

            row.Find("m_MultiGroupManager/btnWant").GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
            Assert.Equal(me, BitConverter.ToUInt32(chief.Wait(7, 4), 1));
            chief.Send(7, 7, new byte[] { 1 }, BitConverter.GetBytes(me));
            Pump(() => team.HaveTeam);
            Assert.Equal(new[] { chief.ID, me }, new[] { team.GetMemberData(0).ID, team.GetMemberData(1).ID });
        }
    }

    /// <summary>
    /// A role without a guild: the guild button's call (FactionSys.ObtainFactionData) jumps to
    /// UI137, whose name box and create button make a guild the role then sees with its members.
    /// </summary>
    [Fact]
    public void AGuildlessRolesGuildPageMakesAGuild()
    {
        NewRole("Maker" + sRoles++);
        NetWork.UI137_Faction page = PvpTests.LoadPage<NetWork.UI137_Faction>(137);
        Singleton<FactionSys>.Inst.ObtainFactionData(true);
        Assert.True(MonoSingleton<UGUIManager>.Inst.IsUIVisible(137));

        page.m_ifFactionName.text = "Oak" + sRoles;
        page.BtnCreate.onClick.Invoke();
        Pump(() => Singleton<FactionSys>.Inst.MembersCount == 1);
        Assert.True(page.FactionObj.activeSelf);
        Assert.Equal("Oak" + sRoles, page.FactionName.text);
    }
    /// <summary>
    /// UI138's hall of fame (kind 4, as UI999's faction activity button opens it): the guild's members placed on
    /// the rank boards (010-030), titled by act 34's tiers and named by 023-002; a guild's only member leads the
    /// level board. The page draws once the guild's members arrive (FactionSys hands them on).
    /// </summary>
    [Fact]
    public void HallOfFameListsTheGuildsMembersPlacedOnTheBoardsByName()
    {
        string me = "Famed" + sRoles++;
        NewRole(me);
        PvpTests.LoadPage<NetWork.UI137_Faction>(137);
        Singleton<FactionSys>.Inst.SendCreateFaction("Elm" + sRoles, 0);
        Pump(() => Singleton<FactionSys>.Inst.MembersCount == 1);
        UI138_FactionActivity page = PvpTests.LoadPage<UI138_FactionActivity>(138);
        MonoSingleton<UGUIManager>.Inst.NextPage(138, new int[] { 4 });
        UnityEngine.Transform row = page.transform.Find("mWelfareInfo/GroupSelf/Scroll/mScrollSys/0/conditionItem");
        Pump(() => row.Find("mConditionInfo").GetComponent<UnityEngine.UI.Text>().text == me);
        Assert.Equal("等級榜第1名", row.Find("mTitle").GetComponent<UnityEngine.UI.Text>().text);
    }
}
