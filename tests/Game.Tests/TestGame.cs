using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using MyIails;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// What the network tests share. The game keeps its state in statics (GSocket, TPacket's send
/// buffer, the singletons, the engine's objects and coroutines) and the tests run one after another
/// in one process, so each starts from a fresh game as a new process has it, with the shipped
/// tables in GData; then a game server stand-in on a loopback port and the client as a new role.
/// </summary>
public static class TestGame
{
    /// <summary>
    /// The repo's Assets, found from this source file (the build's output may lie anywhere).
    /// </summary>
    public static readonly string Assets = FindAssets();
    public static readonly string DataDir = Path.Combine(Assets, "Data");

    static string FindAssets([CallerFilePath] string here = "")
    {
        return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(here), "..", "..", "Assets"));
    }

    /// <summary>
    /// The start's first step (Main), done once for the process before any test: RMSGlobal fixes
    /// its download addresses when first used, which in this process may be by any test.
    /// </summary>
    [ModuleInitializer]
    internal static void SetDomain()
    {
        ProjectDataManager.Init();
        CoroutineMgr.StartCoroutineEx(ProjectDataManager.ReSetDomain());
    }

    /// <summary>
    /// A fresh game: no connection, nothing queued or half pushed, no engine object or coroutine
    /// left by an earlier test, no resource load begun, every plain singleton made anew, and GData
    /// holding the shipped tables.
    /// </summary>
    public static void Reset()
    {
        GSocket.Disconnect(true);
        TPacket.TakeSendBuf();
        TPacket.TempBuf = default(ByteArray);
        UnityEngine.EngineLoop.Shutdown();
        // no resource load begun: an earlier test's screen may have started one (that no server
        // answered); RMS holds it in statics, which get their first values again
        const BindingFlags STATIC = BindingFlags.NonPublic | BindingFlags.Static;
        typeof(RMS).GetField("mRMSData", STATIC).SetValue(null, new RMSData());
        typeof(RMS).GetField("asyncLoadCount", STATIC).SetValue(null, 0);
        ((System.Collections.IList)typeof(RMS).GetField("asyncWaitingLoad", STATIC).GetValue(null)).Clear();
        RMSGlobal.ResetRMS();
        object pages = typeof(UGUIManager).GetField("mMyStack", STATIC).GetValue(null);   // no page on the page stack
        pages.GetType().GetMethod("Clear").Invoke(pages, null);
        foreach (Type t in typeof(GData).Assembly.GetTypes())
        {
            if (t.IsAbstract || t.ContainsGenericParameters)
                continue;
            for (Type b = t.BaseType; b != null; b = b.BaseType)
            {
                if (b.IsGenericType && b.GetGenericTypeDefinition() == typeof(Singleton<>) && b.GetGenericArguments()[0] == t)
                {
                    b.GetMethod("DestroyInst").Invoke(null, null);
                    break;
                }
            }
        }
        LoadShippedData();
    }

    /// <summary>
    /// The shipped tables, read by GData's own readers as its LoadData reads what it fetched.
    /// </summary>
    static void LoadShippedData()
    {
        var tables = (List<KeyValuePair<string, Action<byte[]>>>)typeof(GData)
            .GetField("mTables", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Singleton<GData>.Inst);
        foreach (var t in tables)
        {
            string file = Path.Combine(DataDir, t.Key + ".bytes");
            if (File.Exists(file))
                t.Value(File.ReadAllBytes(file));
        }
    }

    /// <summary>
    /// A fresh game and a started game server with the shipped tables; the shop's (goods, item
    /// types, prizes) and the items' (recipes, cards, warriors, the start bag) only when asked for.
    /// </summary>
    public static GameServer StartServer(bool shop = false, bool items = false)
    {
        Reset();
        GameServer server = new GameServer(0) { DataDir = DataDir };
        if (shop || items)
            server.LoadShopData(Assets);
        if (items)
            server.LoadItemData(Assets);
        server.Start();
        return server;
    }

    /// <summary>
    /// A started server (as StartServer) and a new account with a role, logged in and in the game
    /// (the requests of UI101 and UI102).
    /// </summary>
    public static GameServer StartAndEnter(string name, bool shop = false, bool items = false)
    {
        GameServer server = StartServer(shop, items);
        Enter(server.Port, name);
        return server;
    }

    /// <summary>
    /// Drops the connection and stops the server; what the test left is cleared by the next Reset.
    /// </summary>
    public static void Stop(GameServer server)
    {
        GSocket.Disconnect(true);
        server.Stop();
    }

    /// <summary>
    /// Runs the client's frame work (read the socket, handle what came) until done and no request
    /// waits for its answer (the answer, a server's last message for a request, ends the wait), or
    /// the time is up.
    /// </summary>
    public static void Pump(Func<bool> done, int ms = 10000)
    {
        Stopwatch sw = Stopwatch.StartNew();
        while (!(done() && !GSocket.ProtocalFlag) && sw.ElapsedMilliseconds < ms)
        {
            GSocket.OnSocketRead();
            TPacket.Handle_Commands(ref GSocket.Cmds);
            Thread.Sleep(5);
        }
    }

    /// <summary>
    /// The button at path under page pressed, as its click does.
    /// </summary>
    public static void Click(Component page, string path)
    {
        page.transform.Find(path).GetComponent<Button>().onClick.Invoke();
    }

    /// <summary>
    /// The button pressed, then the client run until what it asked is answered.
    /// </summary>
    public static void Press(Component page, string path)
    {
        Press(page.transform.Find(path).gameObject);
    }

    public static void Press(GameObject button)
    {
        button.GetComponent<Button>().onClick.Invoke();
        Pump(() => !GSocket.ProtocalFlag);
    }

    /// <summary>
    /// Enters the game again (001-086), so 001-073 lists the role's warriors and bag anew (what the
    /// server gave meanwhile), until done.
    /// </summary>
    public static void Reenter(Func<bool> done)
    {
        TPacket.PushByte(1);
        GSocket.SendMsg(1, 86);
        Pump(done);
    }

    /// <summary>
    /// The stage fought and won as the chapter page starts and ends it, till its three stars are set.
    /// </summary>
    public static void WinStage(sChapterStage stage)
    {
        MonoSingleton<BattleSys>.Inst.SendBattleStart(stage.ID);
        Pump(() => !GSocket.ProtocalFlag);
        MonoSingleton<BattleSys>.Inst.SendBattleEnd();
        Pump(() => Singleton<GPlayerData>.Inst.CheckStageAchieve(stage.ThreeStarFlag));
    }

    public static void Connect(int port)
    {
        GSocket.Initialization();
        bool? connected = null;
        GSocket.Connect("127.0.0.1", port, true, ok => connected = ok);
        Pump(() => connected != null);
        Assert.True(connected == true);
    }

    /// <summary>
    /// Counts the 002-010 (the scene the role is in), the last message of entering the game, and
    /// still hands it to the handler in place.
    /// </summary>
    static Func<bool> WatchEntered()
    {
        int entered = 0;
        TNetMessageProc scene = GSocket.Cmds.NetMsgProcs[2, 10];
        GSocket.Cmds.NetMsgProcs[2, 10] = (ref TNetMsg m) =>
        {
            entered++;
            if (scene != null)
                scene(ref m);
        };
        return () => entered > 0;
    }

    /// <summary>
    /// A quick-login account makes its role with this name and enters; the login's own replies
    /// (001-071/073/080/086, 002-010) are only counted. Returns once all of entering has come and
    /// every request sent meanwhile is answered.
    /// </summary>
    public static void QuickRole(int port, string name)
    {
        Connect(port);
        int made = 0;
        TNetMessageProc ignore = (ref TNetMsg m) => { };
        foreach (int sub in new[] { 71, 73, 80, 86 })
            GSocket.Cmds.NetMsgProcs[1, sub] = ignore;
        GSocket.Cmds.NetMsgProcs[2, 10] = ignore;
        GSocket.Cmds.NetMsgProcs[1, 72] = (ref TNetMsg m) => made++;
        Func<bool> entered = WatchEntered();
        GSocket.SendMsg(1, 80);
        Singleton<LoginManager>.Inst.SendCreateRole(name, 0, 0);
        Pump(() => made == 1 && entered() && !GSocket.ProtocalFlag);
        Assert.Equal(1, made);
        Assert.True(entered());
        Assert.False(GSocket.ProtocalFlag);
    }

    /// <summary>
    /// A new account logs in and makes its role with this name (the requests of UI101 and UI102),
    /// through the game's own handlers. Returns once the role is in the game, all of entering has
    /// come and every request sent meanwhile is answered.
    /// </summary>
    public static void Enter(int port, string name, string password = "pass1234")
    {
        Connect(port);
        Func<bool> entered = WatchEntered();
        TPacket.PushDWord(1);
        TPacket.PushByte(0);
        TPacket.PushByte(0);
        TPacket.PushString(name);
        TPacket.PushString(password);
        TPacket.PushByte(1);
        GSocket.SendMsg(1, 71);
        Singleton<LoginManager>.Inst.IsLogin = false;
        Singleton<LoginManager>.Inst.SendCreateRole(name, 0, 0);
        Pump(() => Singleton<LoginManager>.Inst.IsLogin && entered() && !GSocket.ProtocalFlag);
        Assert.True(Singleton<LoginManager>.Inst.IsLogin);
        Assert.True(entered());
        Assert.False(GSocket.ProtocalFlag);
    }
}
