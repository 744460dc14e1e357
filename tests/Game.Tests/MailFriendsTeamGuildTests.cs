using System;
using System.Collections.Generic;
using MyIails;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static TestGame;

/// <summary>
/// Mail (UI104), friends (UI105, UI113), team (UI035) and guild (UI137) pages through their
/// shipped prefabs' wiring, with a second role (SocialTests.OtherPlayer or the client's own second
/// login) where a job needs two.
/// </summary>
public class MailFriendsTeamGuildTests : IDisposable
{
    readonly GameServer mServer;

    public MailFriendsTeamGuildTests()
    {
        mServer = TestGame.StartServer();
    }

    public void Dispose()
    {
        TestGame.Stop(mServer);
    }

    static string TextAt(Component page, string path)
    {
        return page.transform.Find(path).GetComponent<Text>().text;
    }

    /// <summary>
    /// One role writes on UI104 (write button, name, text, send); the other opens UI104: the
    /// system tab shows none of the player-mail rows, the mail tab lists the mail, a row opens it
    /// and the tab's delete button deletes it.
    /// </summary>
    [Fact]
    public void MailWrittenOnTheMailPageIsReadAndDeletedByTheOtherRole()
    {
        TestGame.Enter(mServer.Port, "MailTo");
        GSocket.Disconnect(true);
        TestGame.Enter(mServer.Port, "MailFrom");
        UI104_Mail page = PvpTests.LoadPage<UI104_Mail>(104);
        MonoSingleton<UGUIManager>.Inst.NextPage(104);
        TestGame.Pump(() => true);
        Click(page, "SendMailBtn");
        page.SendName.text = "MailTo";
        page.SendText.text = "明日城門見";
        Click(page, "SendMailObj/Button_OK");
        TestGame.Pump(() => !page.SendMailObj.activeSelf);
        Assert.False(page.SendMailObj.activeSelf);
        Click(page, "BtnClose");

        GSocket.Disconnect(true);
        TestGame.Enter(mServer.Port, "MailTo");
        MailSys mail = Singleton<MailSys>.Inst;
        MonoSingleton<UGUIManager>.Inst.NextPage(104);
        TestGame.Pump(() => mail.mMailList.Count == 1);
        Assert.False(page.MailSCRsys.gameObject.activeInHierarchy);

        Click(page, "ButtonAy1");
        Assert.Equal("MailFrom", TextAt(page, "MailScroll/MailSCRsys/0/Text_Chapter"));
        Click(page, "MailScroll/MailSCRsys/0/Button_Chapter");
        Assert.Equal("明日城門見", page.MailContent.text);
        Click(page, "ButtonAy1/BtnObj/Button_Del");
        TestGame.Pump(() => mail.mMailList.Count == 0);
        Assert.Empty(mail.mMailList);
    }

    /// <summary>
    /// A system notice and a GM notice (mail without items, listed before the item mail) as a
    /// listing brings them: each tab's first row and the mail it opens are the notice's.
    /// </summary>
    [Fact]
    public void NoticesHeadTheSystemAndGMTabsAndOpen()
    {
        TestGame.Enter(mServer.Port, "Notices");
        UI104_Mail page = PvpTests.LoadPage<UI104_Mail>(104);
        MonoSingleton<UGUIManager>.Inst.NextPage(104);
        TestGame.Pump(() => true);
        AddNotices(page);
        Assert.Equal("排行獎勵", TextAt(page, "SystemScroll/SystemSCRsys/0/Text_Chapter"));
        Assert.Equal("排行榜名次獎勵，請收取附件。", page.MailContent.text);
        Click(page, "ButtonAy2");
        Assert.Equal("維護", TextAt(page, "GMScroll/GMSCRsys/0/Text_Chapter"));
        Assert.Equal("今晚維護", page.MailContent.text);
    }

    /// <summary>
    /// The take buttons with a notice open (nothing to take) ask nothing and leave nothing half
    /// pushed for the next request.
    /// </summary>
    [Fact]
    public void TakeOnANoticeAsksNothing()
    {
        TestGame.Enter(mServer.Port, "NoticeTake");
        UI104_Mail page = PvpTests.LoadPage<UI104_Mail>(104);
        MonoSingleton<UGUIManager>.Inst.NextPage(104);
        TestGame.Pump(() => true);
        AddNotices(page);
        Click(page, "ButtonAy0/BtnObj/Button_System");
        Click(page, "ButtonAy2");
        Click(page, "ButtonAy2/BtnObj/Button_System");
        Click(page, "ButtonAy2/BtnObj/Btn_2");
        Assert.False(GSocket.ProtocalFlag);
        Assert.Equal(0, TPacket.TakeSendBuf().Size);
    }

    /// <summary>
    /// Deleting the notice selected on the system tab, then on the GM tab, asks its own box to
    /// delete it (this server has no notices, so it refuses); the player's mail stays.
    /// </summary>
    [Fact]
    public void DeletingANoticeLeavesThePlayersMail()
    {
        TestGame.Enter(mServer.Port, "NoticeTo");
        using (SocialTests.OtherPlayer other = new SocialTests.OtherPlayer(mServer.Port, "NoticeFrom"))
        {
            other.Send(8, 10, SocialTests.OtherPlayer.Str("NoticeTo"), SocialTests.OtherPlayer.Str("hi"));
            other.Wait(8, 10);
        }
        MailSys mail = Singleton<MailSys>.Inst;
        UI104_Mail page = PvpTests.LoadPage<UI104_Mail>(104);
        MonoSingleton<UGUIManager>.Inst.NextPage(104);
        TestGame.Pump(() => mail.mMailList.Count == 1);
        AddNotices(page);
        List<string> asked = new List<string>();
        TNetMessageProc answer = GSocket.Cmds.NetMsgProcs[8, 11];
        GSocket.Cmds.NetMsgProcs[8, 11] = (ref TNetMsg m) =>
        {
            ByteArray b = m.Value;
            asked.Add(TPacket.GetBufToByte(ref b) + " " + TPacket.GetBufToByte(ref b));
            answer(ref m);
        };
        page.DelMailHandler();
        TestGame.Pump(() => asked.Count == 1);
        Click(page, "ButtonAy2");
        page.DelMailHandler();
        TestGame.Pump(() => asked.Count == 2);
        Assert.Equal(new[] { "3 3", "4 3" }, asked);
        Assert.Single(mail.mMailList);
    }

    /// <summary>
    /// Notice 900 on the system tab and 901 on the GM tab, the page redrawn as after a listing.
    /// </summary>
    static void AddNotices(UI104_Mail page)
    {
        MailSys mail = Singleton<MailSys>.Inst;
        GetMailData notice = new GetMailData(true);
        notice.ID = 900;
        notice.MailData.Msg.TitleID = 992001;
        notice.MailData.Msg.MsgID = 992002;
        mail.mSystemList.Add(notice);
        GetGMMailData gm = new GetGMMailData(true);
        gm.ID = 901;
        gm.gmData.TitleMsg = "維護";
        gm.gmData.MailMsg = "今晚維護";
        mail.mGMList.Add(gm);
        page.ReSCRsys();
    }

    /// <summary>
    /// Another player asks the role to be friends and the role takes the ask; returns that player.
    /// </summary>
    internal static SocialTests.OtherPlayer Friend(int port, string me, string other)
    {
        TestGame.Enter(port, me);
        FriendsSys fs = Singleton<FriendsSys>.Inst;
        SocialTests.OtherPlayer p = new SocialTests.OtherPlayer(port, other);
        p.Send(8, 12, new byte[] { 1 }, BitConverter.GetBytes(Singleton<GPlayerData>.Inst.ManID));
        TestGame.Pump(() => fs.GetMenuData(p.ID).TFriendStatus == 2);
        fs.SendFrHandler(3, p.ID);
        TestGame.Pump(() => fs.GetMenuData(p.ID).TFriendStatus == 3);
        return p;
    }

    /// <summary>
    /// The friends page's list asks for its roles' infos: the friend's row shows name and level; a role
    /// found on the search tab shows them in its row's info.
    /// </summary>
    [Fact]
    public void FriendsPageRowShowsTheFriendsNameAndLevel()
    {
        using (Friend(mServer.Port, "Liu", "Guan"))
        using (new SocialTests.OtherPlayer(mServer.Port, "Ma"))
        {
            UI105_Friends page = PvpTests.LoadPage<UI105_Friends>(105);
            MonoSingleton<UGUIManager>.Inst.NextPage(105);
            TestGame.Pump(() => TextAt(page, "FriendsScroll/FriendsListSCRsys/0/mItem/Name") != string.Empty);
            Assert.Equal("Guan", TextAt(page, "FriendsScroll/FriendsListSCRsys/0/mItem/Name"));
            Assert.Equal("1級", TextAt(page, "FriendsScroll/FriendsListSCRsys/0/mItem/Lv"));
            Click(page, "ButtonAy2");
            page.SearchInput.text = "Ma";
            Click(page, "PageAy2/BtnSearch");
            TestGame.Pump(() => TextAt(page, "FriendsScroll/FriendsListSCRsys/0/mItem/Name") == "Ma");
            Click(page, "FriendsScroll/FriendsListSCRsys/0/mItem/Btn");
            Assert.Equal("Ma 1級", page.InfoName.text + " " + page.InfoLv.text);
        }
    }

    /// <summary>
    /// A search that finds nobody asks no infos; the sworn page's infos (008-012 kind 4) that come
    /// after it are the sworn page's, not the search's (which threw on the closed friends page).
    /// </summary>
    [Fact]
    public void SwornPageAfterASearchThatFindsNobodyThrowsNothing()
    {
        using (SocialTests.OtherPlayer zhao = Friend(mServer.Port, "Zhang", "Zhao"))
        {
            UI105_Friends friends = PvpTests.LoadPage<UI105_Friends>(105);
            MonoSingleton<UGUIManager>.Inst.NextPage(105);
            TestGame.Pump(() => true);
            Click(friends, "ButtonAy2");
            friends.SearchInput.text = "Nobody";
            Click(friends, "PageAy2/BtnSearch");
            TestGame.Pump(() => false, 1000);   // the search's answer (008-012 asks for no wait)
            MonoSingleton<UGUIManager>.Inst.CloseUI(105);

            // the sworn page's ask for its friends' infos (UI113_Sworn.OnShow)
            FriendsSys fs = Singleton<FriendsSys>.Inst;
            List<string> errors = new List<string>();
            Action<LogType, string> log = (type, text) => { if (type != LogType.Log && type != LogType.Warning) errors.Add(text); };
            UnityEngine.Debug.logged += log;
            try
            {
                fs.SendFriendsHandler(4, new System.Collections.ArrayList { zhao.ID });
                TestGame.Pump(() => false, 1000);
            }
            finally
            {
                UnityEngine.Debug.logged -= log;
            }
            Assert.DoesNotContain(errors, x => x.Contains("UI105_Friends"));
            Assert.Equal("Zhao", fs.GetFrInfoData(zhao.ID).manName);
        }
    }

    /// <summary>
    /// The role, entered as seeker, asks from the team page's list to make a team with another
    /// player (the chief), who takes the ask and leads; returns that player.
    /// </summary>
    static SocialTests.OtherPlayer JoinTeam(int port, string seeker, string chief, out UI035_TeamMember page)
    {
        TestGame.Enter(port, seeker);
        page = PvpTests.LoadPage<UI035_TeamMember>(35);
        TeamMemberSys team = Singleton<TeamMemberSys>.Inst;
        SocialTests.OtherPlayer p = new SocialTests.OtherPlayer(port, chief);
        new GameObject("UI002").AddComponent<UI002_Main>().OnTeamInformationClickEvent();
        TestGame.Pump(() => team.GetSimpleTeamMenuData(0).CaptainID != 0);
        Click(page, "m_rtSimpleTeamInfo/Scroll/m_isSTMenuScrollSys/0/m_MultiGroupManager/btnWant");
        p.Wait(7, 4);
        p.Send(7, 7, new byte[] { 1 }, BitConverter.GetBytes(Singleton<GPlayerData>.Inst.ManID));
        TestGame.Pump(() => team.HaveTeam);
        return p;
    }

    /// <summary>
    /// The team page shows its members' names once a team is made, and its close button closes it.
    /// </summary>
    [Fact]
    public void TeamPageShowsTheMembersNamesAndCloses()
    {
        UI035_TeamMember page;
        using (JoinTeam(mServer.Port, "Seeker", "Chief", out page))
        {
            TestGame.Pump(() => TextAt(page, "m_rtTeamMemberInfo/m_tmuInfo1/txtHeroName") != string.Empty);
            Assert.Equal("Chief", TextAt(page, "m_rtTeamMemberInfo/m_tmuInfo0/txtHeroName"));
            Assert.Equal("Seeker", TextAt(page, "m_rtTeamMemberInfo/m_tmuInfo1/txtHeroName"));

            Click(page, "m_rtTeamMemberInfo/m_btnTeamMemberInfoClose");
            Assert.False(MonoSingleton<UGUIManager>.Inst.IsUIVisible(35));
        }
    }

    /// <summary>
    /// When the leader makes the team a training one, the member's formation button opens UI013's
    /// party page, which asks the party (004-152): the leader's own warrior and the member's stand
    /// on the first free places, the leader's sub warrior slot is empty, and the member may not
    /// move them.
    /// </summary>
    [Fact]
    public void TrainingTeamsFormationPageShowsTheParty()
    {
        UI035_TeamMember page;
        using (SocialTests.OtherPlayer chief = JoinTeam(mServer.Port, "TrainSeeker", "TrainChief", out page))
        {
            chief.Send(7, 9, new byte[] { (byte)ETeamKind.BeTrain });
            TestGame.Pump(() => Singleton<TeamMemberSys>.Inst.isBeTrain);
            UI013_Formation party = PvpTests.LoadPage<UI013_Formation>(13);
            Press(page, "m_rtTeamMemberInfo/Btuuton_Faction");

            sPartyPosMan[] men = Singleton<FormationSys>.Inst.GetPartyFormation();
            ushort warrior = Singleton<GPlayerData>.Inst.GetWarrior(GConst.MainRole).ID;
            Assert.Equal(new[] { warrior, (ushort)0, warrior }, new[] { men[0].WarID, men[1].WarID, men[2].WarID });
            Assert.Equal(new byte[] { 0, 255, 1 }, new[] { men[0].Pos, men[1].Pos, men[2].Pos });
            Assert.Equal(UI013_Formation.UIState.Party, party.mUIState);
            Assert.False(party.mTeamPartyUI.IsLeader);
        }
    }

    /// <summary>
    /// The guild page's top tabs switch its pages: the members tab lists the role.
    /// </summary>
    [Fact]
    public void GuildPageTabsSwitchItsPages()
    {
        TestGame.QuickRole(mServer.Port, "Oath");
        NetWork.UI137_Faction page = PvpTests.LoadPage<NetWork.UI137_Faction>(137);
        Singleton<FactionSys>.Inst.ObtainFactionData(true);
        page.m_ifFactionName.text = "桃園";
        page.BtnCreate.onClick.Invoke();
        TestGame.Pump(() => Singleton<FactionSys>.Inst.MembersCount == 1);

        Click(page, "FactionObj/PageTab1");
        Assert.True(page.PageObjAy[1].activeSelf);
        Assert.False(page.PageObjAy[0].activeSelf);
        Assert.Equal("Oath", TextAt(page, "FactionObj/PageObjAy1/MembersScroll/MembersScrollSys/0/Name"));
        Click(page, "FactionObj/PageTab0");
        Assert.True(page.PageObjAy[0].activeSelf);
    }

    /// <summary>
    /// The leader takes an applicant in on the applicants tab: the members tab lists the new member at once.
    /// </summary>
    [Fact]
    public void AcceptedApplicantIsOnTheMembersTabAtOnce()
    {
        TestGame.QuickRole(mServer.Port, "Liege");
        NetWork.UI137_Faction page = PvpTests.LoadPage<NetWork.UI137_Faction>(137);
        FactionSys fs = Singleton<FactionSys>.Inst;
        fs.ObtainFactionData(true);
        page.m_ifFactionName.text = "Peach";
        Press(page, "NoFactionObj/BtnCreate");
        TestGame.Pump(() => fs.MembersCount == 1);
        using (SocialTests.OtherPlayer other = new SocialTests.OtherPlayer(mServer.Port, "Vassal"))
        {
            other.Send(20, 3, BitConverter.GetBytes(Singleton<GPlayerData>.Inst.FactionID));
            other.Wait(20, 3);
            fs.SendFactionApplyAddedData();
            TestGame.Pump(() => fs.ApplyAddedListCount == 1);
            Click(page, "FactionObj/PageTab2");
            Press(page, "FactionObj/PageObjAy2/ApplyScroll/isAddedFactionChecklistScrollSys/0/btnAddConfirm");
            TestGame.Pump(() => fs.MembersCount == 2);
            Click(page, "FactionObj/PageTab1");
            Assert.Equal("Vassal", TextAt(page, "FactionObj/PageObjAy1/MembersScroll/MembersScrollSys/1/Name"));
        }
    }
}
