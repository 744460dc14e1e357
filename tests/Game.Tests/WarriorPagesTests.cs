using System;
using System.Linq;
using MyIails;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// UI015's skill level-up and its arrows, the skill points the first stage's prize
/// gives, UI022's arrows; a role logs in to the game server stand-in over loopback.
/// </summary>
public class WarriorPagesTests
{
    const ushort TOKEN = 6451;          // recruit token (SeekWarriorSys.ITEM_ID_SEEKWARRIOR)
    const byte SEEK_AREA = 1;           // seek area 1 (Assets/Data/SeekWarrior)
    const uint STAGE = 101011;          // the first stage: PrizeType 1, 5 skill points among its prizes
    const ushort TALLY = 5202;          // what rank 1 takes (RankType 1 校尉)
    const ushort PELLET = 6551;         // the skill pellet (kind 174): opens UI027 from the bag, its rate x 1.5
    const ushort REFRESH = 6556;        // the trainers' refresh item (kind 175): opens UI025 from the bag

    static byte Recruit(GameServer server, string account)
    {
        Assert.True(server.GiveItem(account, TOKEN, 1));
        TPacket.PushByte(SEEK_AREA);
        TPacket.PushByte(0);
        GSocket.SendMsg(MSG_C_W.SeekWarror, MSG_W_C.B_SeekWarrior_UseItem, true, null);
        TestGame.Pump(() => !GSocket.ProtocalFlag);
        GPlayerData player = Singleton<GPlayerData>.Inst;
        return Enumerable.Range(1, GConst.Max_GETWARRIORNUM - 1).Select(i => (byte)i).Single(i => player.GetWarrior(i).ID != 0);
    }

    /// <summary>
    /// UI015 as UI002's warriors button opens it (the main warrior's skill page).
    /// </summary>
    static UI015_RoleInfo OpenRoleInfo()
    {
        UI015_RoleInfo page = PvpTests.LoadPage<UI015_RoleInfo>(15);
        Singleton<WarriorSys>.Inst.NowRoleListIdx = 0;
        MonoSingleton<UGUIManager>.Inst.NextPage((ushort)EUINum.WarriorInfoUI, 1, 0);
        EngineLoop.Tick();
        return page;
    }

    /// <summary>
    /// The first stage won pays its skill points; pressing the main warrior's first skill on UI015
    /// shows the raise at the skill's show point (it threw there) and, released, sends 004-022:
    /// the class skill goes up and a point is spent.
    /// </summary>
    [Fact]
    public void MainWarriorsSkillIsRaisedOnUI015WithTheStagesSkillPoints()
    {
        GameServer server = WarriorsTests.LogIn("Skill");
        try
        {
            GPlayerData player = Singleton<GPlayerData>.Inst;
            Assert.Equal(0u, player.SkillPoint);
            TestGame.WinStage(Singleton<GData>.Inst.GetsChapterStage(STAGE));
            TestGame.Pump(() => player.SkillPoint == 5);
            Assert.Equal(5u, player.SkillPoint);

            UI015_RoleInfo page = OpenRoleInfo();
            page.DoClickSkillLvUpBtn(page.transform.Find("mSkillPageObj/mSkillIconInfo0/S01").gameObject);
            Assert.Equal(UI015_RoleInfo.CountState.Doing, page.mState);
            page.SendSkillLvUp();
            TestGame.Pump(() => player.GetWarrior(GConst.MainRole).SkillAy[0].Lv == 2);
            Assert.Equal(2, player.GetWarrior(GConst.MainRole).SkillAy[0].Lv);
            Assert.Equal(4u, player.SkillPoint);
        }
        finally { TestGame.Stop(server); }
    }

    /// <summary>
    /// UI015's arrows move the list, and the warrior moved to is the one shown (its skills priced
    /// in money, not skill points); UI022's arrows likewise change the warrior its pages show.
    /// </summary>
    [Fact]
    public void ArrowsShowTheWarriorMovedTo()
    {
        GameServer server = WarriorsTests.LogIn("Arrows");
        try
        {
            GPlayerData player = Singleton<GPlayerData>.Inst;
            byte idx = Recruit(server, "Arrows");
            UI015_RoleInfo page = OpenRoleInfo();
            Assert.Equal(player.SkillPoint.ToString(), page.mPlayerMoney.text);
            page.DoClickMoveToNext();
            EngineLoop.Tick();
            Assert.Equal(player.Money.ToString(), page.mPlayerMoney.text);
            page.DoClickMoveToLast();
            EngineLoop.Tick();
            Assert.Equal(player.SkillPoint.ToString(), page.mPlayerMoney.text);

            // the training button: UI022's star page of the warrior shown; its arrows switch it
            page.DoClickMoveToNext();
            EngineLoop.Tick();
            UI022_WarriorUpgrade upgrade = PvpTests.LoadPage<UI022_WarriorUpgrade>(22);
            Singleton<TrainOverviewSys>.Inst.GetPageInfor();
            page.GoTrainUI();
            Assert.Equal(idx, upgrade.GetNowManID());
            upgrade.onChangeLeft();
            TestGame.Pump(() => { EngineLoop.Tick(); return upgrade.mNowManIdx == GConst.MainRole; }, 3000);
            Assert.Equal(GConst.MainRole, upgrade.mNowManIdx);
            upgrade.onChangeRight();
            TestGame.Pump(() => { EngineLoop.Tick(); return upgrade.mNowManIdx == idx; }, 3000);
            Assert.Equal(idx, upgrade.mNowManIdx);
        }
        finally { TestGame.Stop(server); }
    }

    /// <summary>
    /// UI022's rank page (UI002's training button: TrainOverviewSys' rank page) promotes the main
    /// warrior with the tally it holds: the box's OK sends 004-026 and the success page shows the new rank.
    /// </summary>
    [Fact]
    public void RankPagesPromotionOpensTheSuccessPage()
    {
        GameServer server = WarriorsTests.LogIn("Promote");
        try
        {
            GPlayerData player = Singleton<GPlayerData>.Inst;
            Assert.True(server.GiveItem("Promote", TALLY, 1));
            TestGame.Reenter(() => GFunction.GetBagItemTotalNum(TALLY) == 1);
            UI001_PublicInquiry box = PvpTests.LoadPage<UI001_PublicInquiry>(1);
            UI022_WarriorUpgrade page = PvpTests.LoadPage<UI022_WarriorUpgrade>(22);
            Singleton<TrainOverviewSys>.Inst.GetPageInfor();
            Singleton<TrainOverviewSys>.Inst.OpenUIPage(TrainOverviewSys.eUIPage.WarriorRank, true);
            page.mWarriorOffice.mUpdateBtn.onClick.Invoke();
            TestGame.Press(box, "InquiryObj/InquiryBtnAy2");
            TestGame.Pump(() => page.SuccessPage.activeSelf);
            Assert.Equal(string.Format(GText.Get(20845), GText.Get(Singleton<GData>.Inst.GetRankData(1).StringNum)), page.PnlGetText.text);
            Assert.Equal(1, player.GetWarrior(GConst.MainRole).Officer);
        }
        finally { TestGame.Stop(server); }
    }

    /// <summary>
    /// The bag item named name used (the bag's use button on it).
    /// </summary>
    static void UseFromBag(UI071_Bag bag, uint name)
    {
        Singleton<BagSys>.Inst.OpenBagUI(BagSys.eBagKind.Bag);
        Text shown = bag.transform.Find("mMainInfo/Name").GetComponent<Text>();
        for (int i = 0; i < Singleton<BagSys>.Inst.ItemDataCount && shown.text != GText.Get(name); i++)
            bag.ItemInfoDisplay(i);
        TestGame.Click(bag, "mMainInfo/LeftBtn");
    }

    /// <summary>
    /// The trainers' refresh item held opens UI025 from the bag on the first warrior: its trainers
    /// come (004-031), and a picked one trains the warrior for money (003-031: its trained values move).
    /// </summary>
    [Fact]
    public void RefreshItemOpensPracticeAndATrainerTrainsTheWarrior()
    {
        GameServer server = WarriorsTests.LogIn("Practice");
        try
        {
            GPlayerData player = Singleton<GPlayerData>.Inst;
            byte ma = (byte)server.GiveWarrior("Practice", 22, 1);
            Assert.True(server.GiveItem("Practice", REFRESH, 1));
            TestGame.Reenter(() => GFunction.GetBagItemTotalNum(REFRESH) == 1 && player.GetWarrior(ma).ID == 22);
            UI071_Bag bag = PvpTests.LoadPage<UI071_Bag>(71);
            UI025_WarriorPractice page = PvpTests.LoadPage<UI025_WarriorPractice>(25);
            UseFromBag(bag, 993110);
            Assert.True(page.Visible);
            TestGame.Pump(() => page.MidName[0].text != "");
            TestGame.Click(page, "G_mid/B01");
            TestGame.Press(page, "mTrainBtn");
            TestGame.Pump(() => player.Money == 900);
            Assert.NotEqual(default(sProperty), player.GetWarrior(ma).TransProp);
            Assert.Equal(900u, player.Money);
            // the trained values told again unchanged (as at entry): no value moved, nothing to drop
            sProperty trained = player.GetWarrior(ma).TransProp;
            page.CheckProp(trained, trained);
        }
        finally { TestGame.Stop(server); }
    }

    /// <summary>
    /// The skill pellet held opens UI027 from the bag (its use button): Zhao Yun, the first warrior listed, learns
    /// Ma Chao's skill of their third slot (75%, sure with the pellet's 1.5) and Ma Chao, who gave it, leaves.
    /// </summary>
    [Fact]
    public void SkillPelletOpensInheritingAndAWarriorLearnsTheGiversSkill()
    {
        GameServer server = WarriorsTests.LogIn("Inherit");
        try
        {
            GPlayerData player = Singleton<GPlayerData>.Inst;
            byte zhao = (byte)server.GiveWarrior("Inherit", 21, 1), ma = (byte)server.GiveWarrior("Inherit", 22, 1);
            Assert.True(server.GiveItem("Inherit", PELLET, 1));
            TestGame.Reenter(() => GFunction.GetBagItemTotalNum(PELLET) == 1 && player.GetWarrior(ma).ID == 22);
            UI001_PublicInquiry box = PvpTests.LoadPage<UI001_PublicInquiry>(1);
            UI071_Bag bag = PvpTests.LoadPage<UI071_Bag>(71);
            UI027_RoleSkill page = PvpTests.LoadPage<UI027_RoleSkill>(27);
            UseFromBag(bag, 30106);
            Assert.True(page.Visible);
            EngineLoop.Tick();
            TestGame.Click(page, "OfferScroll/mScrollSys/0/WarriorBut");
            TestGame.Click(page, "storeBG0");
            Assert.Equal("100%", page.mRate.text);
            TestGame.Click(page, "ConfirmBG");
            TestGame.Press(box, "InquiryObj/InquiryBtnAy2");
            TestGame.Pump(() => player.GetWarrior(ma).ID == 0);
            Assert.Equal(0, player.GetWarrior(ma).ID);
            Assert.Equal(2202, player.GetWarrior(zhao).SkillAy[2].Id);
            Assert.Equal(0, GFunction.GetBagItemTotalNum(PELLET));
        }
        finally { TestGame.Stop(server); }
    }

    /// <summary>
    /// UI131 (UI014's class button) raises its selected class skill with its level-up button,
    /// spending the skill point the level takes (it sent the row's index where the Sort is asked).
    /// </summary>
    [Fact]
    public void ChangeSkillPagesLevelUpButtonRaisesTheSelectedClassSkill()
    {
        GameServer server = WarriorsTests.LogIn("Class");
        try
        {
            GPlayerData player = Singleton<GPlayerData>.Inst;
            TestGame.WinStage(Singleton<GData>.Inst.GetsChapterStage(STAGE));
            TestGame.Pump(() => player.SkillPoint == 5);
            UI131_ChangeSkill page = PvpTests.LoadPage<UI131_ChangeSkill>(131);
            UI014_PlayerInfo info = PvpTests.LoadPage<UI014_PlayerInfo>(14);
            info.GoClassUI();
            TestGame.Pump(() => !GSocket.ProtocalFlag);
            Assert.True(page.Visible);
            page.BtnSkillUp.onClick.Invoke();
            TestGame.Pump(() => player.SkillPoint == 4);
            Assert.Equal(4u, player.SkillPoint);
            Assert.Equal(2, player.GetWarrior(GConst.MainRole).SkillAy[0].Lv);
        }
        finally { TestGame.Stop(server); }
    }
}
