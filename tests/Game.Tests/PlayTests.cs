using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using MyIails;
using Xunit;

/// <summary>
/// Play: a chapter stage's battle and records, from the systems' requests through the game
/// server stand-in to the registered handlers and the systems' state.
/// </summary>
public class PlayTests
{
    const uint STAGE = 101011;      // rank 1, chapter 1, stage 1, normal (Assets/Data/ChapterStage)

    static void Pump(Func<bool> done)
    {
        TestGame.Pump(done);
    }

    [Fact]
    public void StageBattleWonSetsStarsTriesAndGivesThePrize()
    {
        GameServer server = TestGame.StartAndEnter("PlayWin");
        try
        {
            // the entry pushes the stamina that UI045's challenge weighs the stage's cost against
            PowerSys power = Singleton<PowerSys>.Inst;
            Pump(() => power.MaxPower != 0);
            Assert.True(power.MaxPower != 0 && power.NowPower == power.MaxPower);
            sChapterStage stage = Singleton<GData>.Inst.GetsChapterStage(STAGE);
            BattleSys battle = MonoSingleton<BattleSys>.Inst;
            battle.BattleLimit = new sBattleLimit(false);
            MonoSingleton<BattleSys>.Inst.SendBattleStart(STAGE);
            Pump(() => battle.BattleLimit.ShowWin != 0);

            Assert.True(battle.IsInBattle);
            Assert.Equal(EBattleKind.Stage, battle.BattleKind);
            Assert.Equal(STAGE, battle.StageID);

            battle.SendBattleEnd();
            Pump(() => Singleton<BattleResultSys>.Inst.StarNum != 0);

            Assert.Equal(3, Singleton<BattleResultSys>.Inst.StarNum);
            Assert.True(Singleton<GPlayerData>.Inst.CheckStageAchieve(stage.PassFlag));
            Assert.True(Singleton<GPlayerData>.Inst.CheckStageAchieve(stage.ThreeStarFlag));
            Assert.Equal(1, Singleton<GPlayerData>.Inst.GetStageAttack(stage.Challenge, 1));
            Assert.Equal(3, Singleton<GPlayerData>.Inst.GetStageStar(STAGE).Star);
            Assert.Equal(60u, Singleton<BattleResultSys>.Inst.ExpValue);
            Assert.Equal(60u, Singleton<GPlayerData>.Inst.Exp);
            // the prize's items are in the bag (003-001 came before the result): 5 potions and
            // the wooden sword, a weapon by its kind
            Assert.Equal(5, GFunction.GetBagItemTotalNum(6501));
            Assert.Contains(GFunction.GetBagItemRangeKindAy((byte)ItemSys.eItemKindRange.WeaponRangeStart_101,
                (byte)ItemSys.eItemKindRange.WeaponRangeEnd_109), it => it.ID == 2);
        }
        finally
        {
            TestGame.Stop(server);
        }
    }

    [Fact]
    public void StageClearNeedsThreeStarsAndGivesThePrizeForEachClear()
    {
        GameServer server = TestGame.StartAndEnter("PlayClean");
        try
        {
            sChapterStage stage = Singleton<GData>.Inst.GetsChapterStage(STAGE);
            RewardBoxSys box = Singleton<RewardBoxSys>.Inst;
            box.Rewards.Clear();

            // Not fought yet: no stars, so the clear is refused and nothing is given.
            Singleton<ChapterLevelSys>.Inst.CleanLevelSocket(stage, 1);
            Pump(() => !GSocket.ProtocalFlag);
            Assert.Equal(0, Singleton<GPlayerData>.Inst.GetStageAttack(stage.Challenge, 1));
            Assert.Empty(box.Rewards);

            TestGame.WinStage(stage);

            Singleton<ChapterLevelSys>.Inst.CleanLevelSocket(stage, 2);
            Pump(() => box.Rewards.Count != 0);
            Assert.Equal(3, Singleton<GPlayerData>.Inst.GetStageAttack(stage.Challenge, 1));
            Assert.Contains(box.Rewards, r => r.ItemID == 6501 && r.Num == 10);
            Assert.Contains(box.Rewards, r => r.ItemID == BattleResultSys.EXP_ITEM_ID && r.Num == 120);
            // 60 from the fight and 120 from the clears: level 2 takes 100.
            Assert.Equal(2, Singleton<GPlayerData>.Inst.Lv);
            Assert.Equal(80u, Singleton<GPlayerData>.Inst.Exp);
        }
        finally
        {
            TestGame.Stop(server);
        }
    }
    [Fact]
    public void StageTriesAreBoughtWithGoldAtThePriceShown()
    {
        GameServer server = TestGame.StartAndEnter("PlayTries");
        try
        {
            sChapterStage stage = Singleton<GData>.Inst.GetsChapterStage(STAGE);
            GPlayerData player = Singleton<GPlayerData>.Inst;
            // one fight won with three stars and four clears use the day's five tries
            TestGame.WinStage(stage);
            Singleton<ChapterLevelSys>.Inst.CleanLevelSocket(stage, 4);
            Pump(() => player.GetStageAttack(stage.Challenge, 1) == stage.ChallengeTime);
            Assert.Equal(stage.ChallengeTime, player.GetStageAttack(stage.Challenge, 1));

            // Challenge with no try left asks the price (ChapterLevelSys.Button_ChallengeOnClickCheck)
            BuyTimeSys buy = Singleton<BuyTimeSys>.Inst;
            buy.SetLevelID(0, STAGE);
            buy.LevelInquireCostSocket();
            Pump(() => !GSocket.ProtocalFlag);
            // a new role has no gold: not enough, and the server sells nothing without it
            Assert.False(buy.CheckMoneyEnough());
            buy.BuyTime(null, 0);
            Pump(() => !GSocket.ProtocalFlag);
            Assert.Equal(stage.ChallengeTime, player.GetStageAttack(stage.Challenge, 1));

            // the price shown is 20 gold; the role is given 100
            Assert.True(server.SetGold("PlayTries", 100));
            player.GoldMoney = 19;
            Assert.False(buy.CheckMoneyEnough());
            player.GoldMoney = 100;
            Assert.True(buy.CheckMoneyEnough());
            buy.BuyTime(null, 0);
            Pump(() => player.GoldMoney != 100);
            Assert.Equal(80u, player.GoldMoney);
            Assert.Equal(stage.ChallengeTime - 1, player.GetStageAttack(stage.Challenge, 1));
            Assert.Equal(1, player.GetStageAttack(stage.Challenge, 2));
        }
        finally
        {
            TestGame.Stop(server);
        }
    }

    [Fact]
    public void StaminaComesBackWhenItsClockRunsOut()
    {
        GameServer server = TestGame.StartServer();
        server.StaminaPeriod = TimeSpan.FromMilliseconds(200);
        TestGame.Enter(server.Port, "PlayStamina");
        try
        {
            PowerSys power = Singleton<PowerSys>.Inst;
            MonoSingleton<BattleSys>.Inst.SendBattleStart(STAGE);
            Pump(() => power.NowPower != 0);
            Assert.Equal(4, power.NowPower);

            // the main screen's clock (UI002 Update): no time yet, so the server starts it (004-110)
            UnityEngine.UI.Text clock = new UnityEngine.GameObject().AddComponent<UnityEngine.UI.Text>();
            power.CheckPowerTime(clock);
            Pump(() => Singleton<RoleCountSys>.Inst.GetRoleTimeCount(GameServer.STAMINA_TIME) != 0);
            Assert.Equal(4, power.NowPower);

            // when it runs out, a point has come and the stamina is full again
            Thread.Sleep(250);
            Singleton<GData>.Inst.UpdateServerTime();
            power.CheckPowerTime(clock);
            Pump(() => power.NowPower == 5);
            Assert.Equal(5, power.NowPower);
            Assert.True(power.IsFull);
        }
        finally
        {
            TestGame.Stop(server);
        }
    }

    /// <summary>
    /// The level-up guide (LvUpGuideSys, screen UI010): a fight that brings no level queues no
    /// level-up screen, and the main screen's next function is the button the level-1 row names;
    /// the level the clears bring queues one, and the next function is then the level-2 row's.
    /// </summary>
    [Fact]
    public void LevelUpQueuesTheGuideAndTheNextFunctionMovesOn()
    {
        GameServer server = TestGame.StartAndEnter("PlayLvUp");
        try
        {
            sChapterStage stage = Singleton<GData>.Inst.GetsChapterStage(STAGE);
            LvUpGuideSys guide = Singleton<LvUpGuideSys>.Inst;
            TestGame.WinStage(stage);
            Assert.Equal(1, Singleton<GPlayerData>.Inst.Lv);
            Assert.Equal(0, guide.LvUpDataListCount);
            sMainBtnType next = guide.GetNextFunction();
            Assert.Equal(3, next.Idx);
            Assert.Equal(2, next.OpenLv);

            Singleton<ChapterLevelSys>.Inst.CleanLevelSocket(stage, 2);
            Pump(() => Singleton<GPlayerData>.Inst.Lv == 2);
            Assert.Equal(1, guide.LvUpDataListCount);
            next = guide.GetNextFunction();
            Assert.Equal(4, next.Idx);
            Assert.Equal(3, next.OpenLv);
        }
        finally
        {
            TestGame.Stop(server);
        }
    }

    [Fact]
    public void StageBattleLostPaysNothing()
    {
        GameServer server = TestGame.StartAndEnter("PlayLose");
        try
        {
            // stage 1-1-2 asks level 5: a new role's fight there is lost
            sChapterStage stage = Singleton<GData>.Inst.GetsChapterStage(101021);
            BattleSys battle = MonoSingleton<BattleSys>.Inst;
            battle.BattleLimit = new sBattleLimit(false);
            battle.SendBattleStart(stage.ID);
            Pump(() => battle.BattleLimit.ShowWin != 0);
            battle.Result = EBattleResult.None;
            battle.SendBattleEnd();
            Pump(() => battle.Result != EBattleResult.None);

            Assert.Equal(EBattleResult.Lose, battle.Result);
            Assert.False(Singleton<GPlayerData>.Inst.CheckStageAchieve(stage.PassFlag));
            Assert.Equal(0u, Singleton<GPlayerData>.Inst.Exp);
            Assert.Equal(0, GFunction.GetBagItemTotalNum(6501));
        }
        finally
        {
            TestGame.Stop(server);
        }
    }

    [Fact]
    public void WarReportListsTheStagesWinner()
    {
        GameServer server = TestGame.StartAndEnter("PlayReport");
        try
        {
            WarReportSys reports = Singleton<WarReportSys>.Inst;
            MonoSingleton<BattleSys>.Inst.SendBattleStart(STAGE);
            Pump(() => !GSocket.ProtocalFlag);
            MonoSingleton<BattleSys>.Inst.SendBattleEnd();
            Pump(() => Singleton<BattleResultSys>.Inst.StarNum != 0);

            reports.LevelSendSocket(STAGE);
            Pump(() => reports.LevelData[0].PlayerName != string.Empty);

            Assert.Equal("PlayReport", reports.LevelData[0].PlayerName);
            Assert.Equal(Singleton<GPlayerData>.Inst.GetWarrior(0).ID, reports.LevelData[0].TeamWarrior[0].WarriorID);
            Assert.Equal(1, reports.LevelData[0].TeamWarrior[0].WarriorLv);
            Assert.Equal(string.Empty, reports.LevelData[1].PlayerName);
        }
        finally
        {
            TestGame.Stop(server);
        }
    }

    /// <summary>
    /// The functions a level opens (GFunction.CheckFunctionLock): the auction, opened at level 2,
    /// is locked for a new role, opens with the level the clears bring (LvUpGuideSys), and comes
    /// with the role's entry data when it logs in again.
    /// </summary>
    [Fact]
    public void TheLevelOpensTheAuction()
    {
        GameServer server = TestGame.StartAndEnter("PlayAuction");
        try
        {
            sChapterStage stage = Singleton<GData>.Inst.GetsChapterStage(STAGE);
            // the guide watches the level from the main screen's first drawing (its next function)
            Singleton<LvUpGuideSys>.Inst.GetNextFunction();
            Assert.True(GFunction.CheckFunctionLock(EFunctionNum.Auction));
            TestGame.WinStage(stage);
            Singleton<ChapterLevelSys>.Inst.CleanLevelSocket(stage, 2);
            Pump(() => Singleton<GPlayerData>.Inst.Lv == 2);
            Assert.False(GFunction.CheckFunctionLock(EFunctionNum.Auction));

            GSocket.Disconnect(true);
            Array.Clear(Singleton<GPlayerData>.Inst.FunctionLock, 0, 8);
            TestGame.Enter(server.Port, "PlayAuction");
            Assert.False(GFunction.CheckFunctionLock(EFunctionNum.Auction));
        }
        finally
        {
            TestGame.Stop(server);
        }
    }

    /// <summary>
    /// The bag's evolution and open light (UI071, functions 46 and 47) open at levels 35 and 45: a
    /// role that jumps from level 1 to 45 at once (gift code LV45's experience, brought by the next
    /// stage win) has both, and the helmet's evolution and open light tabs open UI133.
    /// </summary>
    [Fact]
    public void ALevelJumpOpensTheBagsEvolutionAndOpenLight()
    {
        GameServer server = TestGame.StartServer(items: true);
        TestGame.Enter(server.Port, "PlayEquipGrow");
        try
        {
            Singleton<LvUpGuideSys>.Inst.GetNextFunction();
            Assert.True(GFunction.CheckFunctionLock(EFunctionNum.EquipEvolution));
            Singleton<SerialNumberInputSys>.Inst.SerialNumber = "LV45";
            Singleton<SerialNumberInputSys>.Inst.ChangePrize();
            Pump(() => !GSocket.ProtocalFlag);
            MonoSingleton<BattleSys>.Inst.SendBattleStart(STAGE);
            Pump(() => !GSocket.ProtocalFlag);
            MonoSingleton<BattleSys>.Inst.SendBattleEnd();
            Pump(() => Singleton<GPlayerData>.Inst.Lv == 45);
            Assert.False(GFunction.CheckFunctionLock(EFunctionNum.EquipEvolution));
            Assert.False(GFunction.CheckFunctionLock(EFunctionNum.EquipLight));

            UI071_Bag bag = PvpTests.LoadPage<UI071_Bag>(71);
            PvpTests.LoadPage<UI133_EquipGrow>(133);
            Singleton<BagSys>.Inst.OpenBagUI(BagSys.eBagKind.Bag);
            ItemInfo helmet = null;
            for (int i = 0; helmet == null || helmet.ID != 5005; i++)
                Singleton<BagSys>.Inst.TryGetItemData(i, ref helmet);
            bag.EquipGrowOpenUI(helmet);
            foreach (string tab in new[] { "mEquipEvolutionGroup", "mEquipOpenLightGroup" })
            {
                bag.transform.Find("mEquipGrow/" + tab + "/mBtn").GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
                Assert.True(MonoSingleton<UGUIManager>.Inst.IsUIVisible(133), tab);
                MonoSingleton<UGUIManager>.Inst.CloseUI(133);
            }
        }
        finally
        {
            TestGame.Stop(server);
        }
    }

    /// <summary>
    /// The tutorial that the level-up guide runs when level 2 opens the leaderboard (TeachSys, page
    /// UI056): its first step shows its talk and points at the leaderboard button (the finger's button
    /// presses it), the second waits for Next, the last asks the server for the tutorial's flag, whose
    /// reply ends it and closes the page.
    /// </summary>
    [Fact]
    public void LeaderboardTutorialStepsToItsFlag()
    {
        GameServer server = TestGame.StartAndEnter("PlayTeach");
        try
        {
            UI056_Teach page = PvpTests.LoadPage<UI056_Teach>(56);
            bool pressed = false;
            new UnityEngine.GameObject("mMainBtnAy2").AddComponent<UnityEngine.UI.Button>().onClick.AddListener(() => pressed = true);
            TeachSys teach = Singleton<TeachSys>.Inst;
            teach.OpenTeach = true;
            // a role at level 2 is past the new-hand part (in it, the finger's button goes on by itself)
            Singleton<GPlayerData>.Inst.AddFlag((ushort)ENEWHAND.HUIHEB);
            teach.RunTeach(ETeachKind.Funtion, Singleton<GData>.Inst.GetLvUpGuideInfo(2).OpenFunctionAy[0].TeachNo);
            Assert.True(page.Visible);
            Assert.Equal("排行榜開放了！點擊這裡查看。", page.Model_Talk.text);

            page.Arrow_Button.onClick.Invoke();
            Assert.True(pressed);
            Assert.Equal("在排行榜可以查看各項排名。", page.Model_Talk.text);
            page.Arrow_NextButton.onClick.Invoke();
            Pump(() => !teach.IsTeach);
            Assert.True(Singleton<GPlayerData>.Inst.CheckFlagAy(751));
            Assert.False(page.Visible);
        }
        finally
        {
            TestGame.Stop(server);
        }
    }
}
