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

    static void Pump(Func<bool> done, int ms = 4000)
    {
        Stopwatch sw = Stopwatch.StartNew();
        while (!done() && sw.ElapsedMilliseconds < ms)
        {
            GSocket.OnSocketRead();
            TPacket.Handle_Commands(ref GSocket.Cmds);
            Thread.Sleep(5);
        }
    }

    /// <summary>
    /// The shipped tables, read by GData's own readers as its LoadData reads what it fetched.
    /// </summary>
    static void LoadShippedData()
    {
        string dir = null;
        foreach (string from in new[] { AppContext.BaseDirectory, Directory.GetCurrentDirectory() })
        {
            for (DirectoryInfo d = new DirectoryInfo(from); d != null && dir == null; d = d.Parent)
            {
                if (Directory.Exists(Path.Combine(d.FullName, "Assets", "Data")))
                    dir = Path.Combine(d.FullName, "Assets", "Data");
            }
        }
        var tables = (List<KeyValuePair<string, Action<byte[]>>>)typeof(GData)
            .GetField("mTables", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Singleton<GData>.Inst);
        foreach (var t in tables)
        {
            string file = Path.Combine(dir, t.Key + ".bytes");
            if (File.Exists(file))
                t.Value(File.ReadAllBytes(file));
        }
    }

    /// <summary>
    /// A new account with a role, logged in and in the game (the requests of UI101 and UI102).
    /// </summary>
    static GameServer StartAndEnter(string name)
    {
        LoadShippedData();
        // No battle left over from an earlier test: the teardown a logout does.
        MonoSingleton<BattleSys>.Inst.BattleClear();
        GameServer server = new GameServer(0);
        server.Start();
        GSocket.Initialization();
        bool? connected = null;
        GSocket.Connect("127.0.0.1", server.Port, true, ok => connected = ok);
        Pump(() => connected != null);
        Assert.True(connected == true);

        TPacket.PushDWord(1);
        TPacket.PushByte(0);
        TPacket.PushByte(0);
        TPacket.PushString(name);
        TPacket.PushString("pass1234");
        TPacket.PushByte(1);
        GSocket.SendMsg(1, 71);
        Singleton<LoginManager>.Inst.IsLogin = false;
        Singleton<LoginManager>.Inst.SendCreateRole(name, 0, 0);
        Pump(() => Singleton<LoginManager>.Inst.IsLogin);
        Assert.True(Singleton<LoginManager>.Inst.IsLogin);
        // The rest of entering (the scene it starts to load) is handled before play begins.
        Pump(() => false, 300);
        GSocket.ProtocalFlag = false;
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
            GSocket.Disconnect(true);
            server.Stop();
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
            GSocket.Disconnect(true);
            server.Stop();
        }
    }
}
