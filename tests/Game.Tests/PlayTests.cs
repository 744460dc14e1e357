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

    /// <summary>
    /// A new account with a role, logged in and in the game (the requests of UI101 and UI102).
    /// </summary>
    static GameServer StartAndEnter(string name)
    {
        GameServer server = TestGame.StartServer();
        TestGame.Enter(server.Port, name);
        return server;
    }

    [Fact]
    public void StageBattleWonSetsStarsTriesAndGivesThePrize()
    {
        GameServer server = StartAndEnter("PlayWin");
        try
        {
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
        }
        finally
        {
            TestGame.Stop(server);
        }
    }

    [Fact]
    public void StageClearNeedsThreeStarsAndGivesThePrizeForEachClear()
    {
        GameServer server = StartAndEnter("PlayClean");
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

            MonoSingleton<BattleSys>.Inst.SendBattleStart(STAGE);
            Pump(() => !GSocket.ProtocalFlag);
            MonoSingleton<BattleSys>.Inst.SendBattleEnd();
            Pump(() => Singleton<GPlayerData>.Inst.CheckStageAchieve(stage.ThreeStarFlag));

            Singleton<ChapterLevelSys>.Inst.CleanLevelSocket(stage, 2);
            Pump(() => box.Rewards.Count != 0);
            Assert.Equal(3, Singleton<GPlayerData>.Inst.GetStageAttack(stage.Challenge, 1));
            Assert.Contains(box.Rewards, r => r.ItemID == 1 && r.Num == 10);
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
}
