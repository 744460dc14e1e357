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
    const ushort TOKEN = 6451;          // recruit token (SeekWarriorSys.ITEM_ID_SEEKWARRIOR)
    const byte SEEK_AREA = 1;           // seek area 1: Zhao Yun and Liu Bei (Assets/Data/SeekWarrior)
    const uint STAGE = 101011;          // the first stage, 60 experience a clear

    static void Pump(Func<bool> done, int ms = 10000)
    {
        TestGame.Pump(done, ms);
    }

    /// <summary>
    /// The shipped tables in GData, a server, and a client logged in with a new role (its
    /// warriors read).
    /// </summary>
    internal static GameServer LogIn(string account)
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
            Assert.Equal(0u, player.Money);

            // From rank 1 the main warrior's line goes on at 101 (UI022 shows it so); its 1000 money short: refused.
            for (int k = 0; k < 2; k++)
            {
                TPacket.PushByte(GConst.MainRole);
                for (int i = 0; i < 4; i++) TPacket.PushByte(255);
                GSocket.SendMsg(4, 26, true, null);
                Pump(() => !GSocket.ProtocalFlag);
                Assert.Equal(k == 0 ? 1 : 101, player.GetWarrior(GConst.MainRole).Officer);
                Assert.True(server.GiveItem("WarRank", (ushort)ItemSys.eItemValueKind.Money_3, 1000));
            }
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
            TPacket.PushWord(1);
            GSocket.SendMsg(4, 36);
            Pump(() => false, 300);
            Assert.Equal(0, player.GetJobSkill(0).lv[0]);
            MonoSingleton<BattleSys>.Inst.BattleClear();

            // At level 45, with six points and money for two levels, it is learnt once: its top level (Lvlimlt) is 1.
            Singleton<SerialNumberInputSys>.Inst.SerialNumber = "LV45";
            Singleton<SerialNumberInputSys>.Inst.ChangePrize();
            TestGame.WinStage(Singleton<GData>.Inst.GetsChapterStage(101021));
            Assert.True(server.GiveItem("WarTalent", (ushort)ItemSys.eItemValueKind.Money_3, 5000));
            for (int i = 0; i < 2; i++)
            {
                TPacket.PushWord(1);
                GSocket.SendMsg(4, 36);
                Pump(() => false, 300);
            }
            Assert.Equal(1, player.GetJobSkill(0).lv[0]);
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
    /// The role logs in again on the same server (a fresh client, as a new process has it).
    /// </summary>
    internal static void LogInAgain(GameServer server, string account)
    {
        GSocket.Disconnect(true);
        TestGame.Reset();
        TestGame.Enter(server.Port, account, "pw1234");
        Pump(() => Singleton<GPlayerData>.Inst.mCanInitManTemp);
    }

    /// <summary>
    /// A warrior put into the team (UI016's pick, FormationSys.SetNewFormation) and the start
    /// bag's formation book chosen (UI029's, DoSendSetFormationUse) go to the server (004-020) and
    /// are the team again at the next login.
    /// </summary>
    [Fact]
    public void FormationAndItsBookAreKeptForTheNextLogin()
    {
        GameServer server = LogIn("WarForm");
        try
        {
            int idx = server.GiveWarrior("WarForm", PUB_WARRIOR, 1);
            LogInAgain(server, "WarForm");
            FormationSys formation = Singleton<FormationSys>.Inst;
            formation.SetNewFormation((byte)idx);
            formation.UpdateFormationList();
            ushort book = formation.GetFormationList(0).BagIdx;
            formation.DoSendSetFormationUse(0);
            Pump(() => !GSocket.ProtocalFlag);

            LogInAgain(server, "WarForm");
            formation = Singleton<FormationSys>.Inst;
            Assert.Equal(idx, formation.GetFormation(0).batMan[1].WIdx);
            Assert.Equal(GConst.MainRole, formation.GetFormation(0).batMan[0].WIdx);
            Assert.Equal(book, formation.NowUseIdx);
        }
        finally { LogOut(server); }
    }

    /// <summary>
    /// The indexes of the role's warriors beside the main one.
    /// </summary>
    static byte[] Warriors()
    {
        GPlayerData player = Singleton<GPlayerData>.Inst;
        return Enumerable.Range(1, GConst.Max_GETWARRIORNUM - 1).Select(i => (byte)i).Where(i => player.GetWarrior(i).ID != 0).ToArray();
    }

    static void Recruit(int ten)
    {
        TPacket.PushByte(SEEK_AREA);
        TPacket.PushByte((byte)ten);
        GSocket.SendMsg(MSG_C_W.SeekWarror, MSG_W_C.B_SeekWarrior_UseItem, true, null);
        Pump(() => !GSocket.ProtocalFlag);
    }

    [Fact]
    public void RecruitingWithATokenBringsAWarriorWithItsSkills()
    {
        GameServer server = LogIn("WarSeek");
        try
        {
            GPlayerData player = Singleton<GPlayerData>.Inst;
            // the main warrior's skills came at entry: its type's two, at level 1
            Assert.Equal(Singleton<GData>.Inst.GetWarriorData(player.GetWarrior(GConst.MainRole).ID).SkillAy[0], player.GetWarrior(GConst.MainRole).SkillAy[0].Id);
            Assert.True(server.GiveItem("WarSeek", TOKEN, 1));
            Recruit(0);
            byte idx = Assert.Single(Warriors());
            sSaveMan man = player.GetWarrior(idx);
            sWarriorType type = Singleton<GData>.Inst.GetWarriorData(man.ID);
            Assert.Equal(type.SkillAy[1], man.SkillAy[1].Id);
            Assert.Equal(1, man.SkillAy[1].Lv);
            // the token is used up: the next recruit is refused
            Recruit(0);
            Assert.Single(Warriors());
        }
        finally { LogOut(server); }
    }

    [Fact]
    public void ChangeSkillPageRaisesAndChangesTheMainWarriorsClassSkills()
    {
        GameServer server = LogIn("WarClass");
        try
        {
            ChangeSkillSys sys = Singleton<ChangeSkillSys>.Inst;
            sys.Protocol_SendSkillLv();
            Pump(() => !GSocket.ProtocalFlag);
            Assert.True(sys.SetSelect(GConst.MainRole));
            sys.SetSelectSkill(0);
            Assert.Equal(1, sys.Lv);
            // the job's third class skill can take the place of the first
            sClassSkill other = sys.GetClassChangeSkill(0);
            Assert.Equal(1, sys.GetChangeSkillCount());

            Assert.True(server.GiveItem("WarClass", (ushort)ItemSys.eItemValueKind.SkillBook_26, 1));
            TPacket.PushByte(sys.GetClassSkill(0).Sort);
            TPacket.PushWord(1);
            GSocket.SendMsg(4, 23, true, null);
            Pump(() => sys.Lv == 2);
            Assert.Equal(2, sys.Lv);
            Assert.Equal(2, Singleton<GPlayerData>.Inst.GetWarrior(GConst.MainRole).SkillAy[0].Lv);
            Assert.Equal(0u, Singleton<GPlayerData>.Inst.SkillPoint);

            sys.Protocol_SendSkillChange(sys.GetSelectInEquipIdx(), other.Sort);
            Pump(() => !GSocket.ProtocalFlag);
            Assert.Equal(other.SkillNo, Singleton<GPlayerData>.Inst.GetWarrior(GConst.MainRole).SkillAy[0].Id);
        }
        finally { LogOut(server); }
    }

    [Fact]
    public void UpgradeRaisesAWarriorsLevelAndThenItsSkill()
    {
        GameServer server = LogIn("WarLvUp");
        try
        {
            GPlayerData player = Singleton<GPlayerData>.Inst;
            Assert.True(server.GiveItem("WarLvUp", TOKEN, 1));
            Recruit(0);
            byte idx = Assert.Single(Warriors());
            // the warrior's level stays at the role's: refused at level 1
            Assert.True(server.GiveItem("WarLvUp", (ushort)ItemSys.eItemValueKind.Exp_6, 100));
            Action levelUp = () =>
            {
                TPacket.PushByte((byte)EUISell.UI022_WarriorUpgrade); TPacket.PushWord(idx);
                TPacket.PushByte(1); TPacket.PushByte(idx); TPacket.PushByte(1);
                GSocket.SendMsg((int)PacketCMDType.PCMD_TYPE_UI_USE, (byte)PacketCMD.PCMD_USE, true);
                Pump(() => !GSocket.ProtocalFlag);
            };
            levelUp();
            Assert.Equal(1, player.GetWarrior(idx).Level.Lv);

            // a stage won and cleared twice brings the role to level 2
            sChapterStage stage = Singleton<GData>.Inst.GetsChapterStage(STAGE);
            TestGame.WinStage(stage);
            Singleton<ChapterLevelSys>.Inst.CleanLevelSocket(stage, 2);
            Pump(() => player.Lv == 2);
            uint money = player.Money;
            levelUp();
            Assert.Equal(2, player.GetWarrior(idx).Level.Lv);
            Assert.Equal(0u, player.ExpPoolValue);
            Assert.Equal(money - 50, player.Money);

            // its first skill can now go up to the warrior's level: 100 money
            TPacket.PushByte(idx); TPacket.PushByte(0); TPacket.PushWord(1);
            GSocket.SendMsg(4, (byte)GameStructure.Game.RoleMsg.KindEnum.Skill, true, null);
            Pump(() => !GSocket.ProtocalFlag);
            Assert.Equal(2, player.GetWarrior(idx).SkillAy[0].Lv);
            Assert.Equal(money - 150, player.Money);
        }
        finally { LogOut(server); }
    }

    [Fact]
    public void StarUpTakesATwinAndTheTally()
    {
        GameServer server = LogIn("WarStarUp");
        try
        {
            GPlayerData player = Singleton<GPlayerData>.Inst;
            Assert.True(server.GiveItem("WarStarUp", TOKEN, 10));
            Recruit(1);
            Assert.Equal(10, Warriors().Length);
            // ten of two warriors: one of them twice at least
            byte idx = Warriors().First(i => Warriors().Count(j => player.GetWarrior(j).ID == player.GetWarrior(i).ID) > 1);
            byte twin = Warriors().Last(i => player.GetWarrior(i).ID == player.GetWarrior(idx).ID);
            Action starUp = () =>
            {
                TPacket.PushByte((byte)EUISell.UI022_WarriorStarUI_0); TPacket.PushWord(0);
                TPacket.PushByte(idx); TPacket.PushByte(twin);
                for (int i = 0; i < 3; i++) TPacket.PushByte(255);
                GSocket.SendMsg((int)PacketCMDType.PCMD_TYPE_UI_USE, (byte)PacketCMD.PCMD_USE, true);
                Pump(() => !GSocket.ProtocalFlag);
            };
            // without the tally: refused, the twin stays
            starUp();
            Assert.Equal(1000u, player.Money);
            Assert.Equal(10, Warriors().Length);

            Assert.True(server.GiveItem("WarStarUp", TALLY, 1));
            starUp();
            Assert.Equal(9, Warriors().Length);
            Assert.Equal(0, player.GetWarrior(twin).ID);
            // paid in money: the second star's price
            Assert.Equal(1000u - 200u, player.Money);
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
