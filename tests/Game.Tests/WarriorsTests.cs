using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using MyIails;
using Xunit;

/// <summary>
/// Warriors: a role logs in to the game server stand-in over loopback; its warriors, the pub,
/// promotions and talents go through the registered decoders into GPlayerData and PubSys.
/// </summary>
public class WarriorsTests
{
    const ushort PUB_WARRIOR = 21;      // Zhao Yun, pub 101, joins at feeling 30 (Assets/Data/SeekWarrior)
    const ushort SEEK_ROW = 2;
    const ushort GIFT = 5201;           // food, 10 feeling a piece
    const ushort TALLY = 5202;          // what rank 1 takes

    static void Pump(Func<bool> done, int ms = 10000)
    {
        TestGame.Pump(done, ms);
    }

    /// <summary>
    /// The shipped tables in GData, a server, and a client logged in with a new role (its
    /// warriors read).
    /// </summary>
    static GameServer LogIn(string account)
    {
        GameServer server = TestGame.StartServer(items: true);
        TestGame.Enter(server.Port, account, "pw1234");
        Pump(() => Singleton<GPlayerData>.Inst.mCanInitManTemp);
        return server;
    }

    static void LogOut(GameServer server)
    {
        TestGame.Stop(server);
    }

    static int Held(ushort itemID)
    {
        return Singleton<GPlayerData>.Inst.GetBagItemAy.Where(x => x.ID == itemID).Sum(x => (int)x.NumStack);
    }

    [Fact]
    public void EnteringGivesTheMainWarriorItsValuesAndTalents()
    {
        GameServer server = LogIn("WarEnter");
        try
        {
            GPlayerData player = Singleton<GPlayerData>.Inst;
            Assert.Equal(1, player.GetWarrior(GConst.MainRole).EvoLevel.Lv);
            // The values are computed from then on: the main screen's count gives the team's power.
            player.CountFormationManTemp();
            Assert.True(player.GetTotalBattlePoint() > 0);
            Assert.Equal(48, player.GetJobSkill(0).lv.Length);
            Assert.Equal(0u, player.JobSkillPoint);
        }
        finally { LogOut(server); }
    }

    [Fact]
    public void PubListsItsWarriorAndGiftsWinHimOver()
    {
        GameServer server = LogIn("WarPub");
        try
        {
            PubSys pub = Singleton<PubSys>.Inst;
            pub.nowKind = 101;
            bool listed = false;
            pub.Send003_021(() => listed = true);
            Pump(() => listed);
            Assert.True(listed);
            sPubInfo info = Assert.Single(pub.mPubInfoList);
            Assert.Equal(PUB_WARRIOR, info.WarriorID);
            Assert.Equal(0, info.Feeling);
            Assert.True(info.EndingTime > Singleton<GData>.Inst.ServerDateTime);

            sSeekWarrior seek = Singleton<GData>.Inst.GetSeekWarriorData(SEEK_ROW);
            // Gifts not held are refused and change nothing.
            pub.Send003_022(seek, GIFT, 1);
            Pump(() => !GSocket.ProtocalFlag);
            Pump(() => false, 100);
            Assert.Equal(0, pub.mPubInfoAy[0].Feeling);

            Assert.True(server.GiveItem("WarPub", GIFT, 5));
            pub.Send003_022(seek, GIFT, 2);
            Pump(() => pub.mPubInfoAy[0].Feeling == 20);
            Assert.Equal(20, pub.mPubInfoAy[0].Feeling);
            Assert.Empty(Singleton<GPlayerData>.Inst.GetWarrior(PUB_WARRIOR));

            pub.Send003_022(seek, GIFT, 1);
            // the warrior (003-020) comes before the gift's answer (003-022) that updates the pub
            Pump(() => Singleton<GPlayerData>.Inst.GetWarrior(PUB_WARRIOR).Count == 1 && pub.mPubInfoList.Count == 0);
            Assert.Single(Singleton<GPlayerData>.Inst.GetWarrior(PUB_WARRIOR));
            // Won over, he leaves the pub's list.
            Assert.Empty(pub.mPubInfoList);
        }
        finally { LogOut(server); }
    }

    [Fact]
    public void PromotionTakesTheTallyAndRaisesTheRank()
    {
        GameServer server = LogIn("WarRank");
        try
        {
            GPlayerData player = Singleton<GPlayerData>.Inst;
            // Without the tally: refused, nothing changes.
            TPacket.PushByte(GConst.MainRole);
            for (int i = 0; i < 4; i++) TPacket.PushByte(255);
            GSocket.SendMsg(4, 26, true, null);
            Pump(() => !GSocket.ProtocalFlag);
            Assert.Equal(0, player.GetWarrior(GConst.MainRole).Officer);

            Assert.True(server.GiveItem("WarRank", TALLY, 1));
            TPacket.PushByte(GConst.MainRole);
            for (int i = 0; i < 4; i++) TPacket.PushByte(255);
            GSocket.SendMsg(4, 26, true, null);
            Pump(() => player.GetWarrior(GConst.MainRole).Officer == 1);
            Assert.Equal(1, player.GetWarrior(GConst.MainRole).Officer);
            Pump(() => Held(TALLY) == 0);
            Assert.Equal(0, Held(TALLY));
        }
        finally { LogOut(server); }
    }

    [Fact]
    public void TalentPointsComeFromStarsAndPagesOpenByLevel()
    {
        GameServer server = LogIn("WarTalent");
        try
        {
            GPlayerData player = Singleton<GPlayerData>.Inst;
            // Three stars won on the first stage give three points.
            MonoSingleton<BattleSys>.Inst.BattleClear();
            MonoSingleton<BattleSys>.Inst.SendBattleStart(101011);
            Pump(() => !GSocket.ProtocalFlag);
            MonoSingleton<BattleSys>.Inst.SendBattleEnd();
            Pump(() => player.CheckStageAchieve(3));
            GSocket.SendMsg(4, 60, true, null);
            Pump(() => player.JobSkillPoint == 3);
            Assert.Equal(3u, player.JobSkillPoint);

            // The first page opens at level 20: the talent stays unlearnt.
            TPacket.PushWord(0);
            GSocket.SendMsg(4, 36);
            Pump(() => false, 300);
            Assert.Equal(0, player.GetJobSkill(0).lv[0]);
            MonoSingleton<BattleSys>.Inst.BattleClear();
        }
        finally { LogOut(server); }
    }
    /// <summary>
    /// The star page (UI022 page 2, as TrainOverviewSys opens it): the main warrior's battle
    /// values come from its job's rates, base attributes and star 1 (HP 60 + (LED 18 + 50 a level)
    /// x 100%), its base values from the warrior's row and level growth (STR 20 + 1), and the next
    /// star's preview from star 2's 110% (STR 23).
    /// </summary>
    [Fact]
    public void StarPageShowsTheMainWarriorsValuesAndTheNextStars()
    {
        GameServer server = LogIn("WarStar");
        try
        {
            UI022_WarriorUpgrade page = PvpTests.LoadPage<UI022_WarriorUpgrade>(22);
            Singleton<TrainOverviewSys>.Inst.GetPageInfor();
            Singleton<TrainOverviewSys>.Inst.OpenUIPage(TrainOverviewSys.eUIPage.WarriorStar, true);
            Assert.True(page.Visible);
            Assert.Equal(UI022_WarriorUpgrade.eUIType.Star, page.UIState);
            Assert.Equal("128", page.mLValueTextAy[0].Value.text);
            Assert.Equal("34", page.mLValueTextAy[1].Value.text);
            Assert.Equal("21", page.mWarriorStarUI.LValue[0].Value.text);
            Assert.Equal("23", page.mWarriorStarUI.RValue[0].Value.text);
        }
        finally { LogOut(server); }
    }

    /// <summary>
    /// The simple role info (UI017) opened by a warrior id alone, as the seek page's town warriors
    /// open it, shows that warrior as a level-1 one of its row (Simple); its tabs (B01..B03, told
    /// apart by name) switch the page.
    /// </summary>
    [Fact]
    public void SimpleRoleInfoByWarriorIdShowsThatWarrior()
    {
        TestGame.Reset();
        UI017_SimpleRoleInfo page = PvpTests.LoadPage<UI017_SimpleRoleInfo>(17);
        Singleton<WarriorSys>.Inst.OpenSimpleRoleUI(PUB_WARRIOR);
        Assert.True(page.Visible);
        Assert.Equal(GText.Get(Singleton<GData>.Inst.GetWarriorData(PUB_WARRIOR).Name), page.mName.text);
        Assert.Equal(string.Format(GText.Get(20008), 1), page.mLv.text);
        Assert.False(page.mPageBtn[2].gameObject.activeSelf);   // equipment: a Detail page's tab only
        page.mPageBtn[1].onClick.Invoke();
        Assert.True(page.mTiesPageObj.activeSelf);
        Assert.False(page.mInfoPageObj.activeSelf);
    }
}
