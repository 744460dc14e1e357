using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using Player;
using Xunit;

/// <summary>
/// The start as a player goes through it: the game boots in the player (downloads, data, the login
/// screen), a new account logs in on the server of the server list, a role is made on UI102, and
/// the main screen shows that role.
/// </summary>
public class StartTests
{
    [Fact]
    public void NewAccountMakesARoleAndEntersTheMainScreen()
    {
        string root = Path.Combine(Path.GetTempPath(), "start-test-" + Guid.NewGuid().ToString("N"));
        string assets = Path.Combine(root, "Assets");
        CopyDir(FindAssets(), assets);

        // The client connects at the server list's address on its fixed port: the game server gets
        // a loopback address of its own where that port is free, and the server list names it.
        var rnd = new Random();
        GameServer game = null;
        string ip = null;
        for (int i = 0; game == null; i++)
        {
            ip = string.Format("127.{0}.{1}.{2}", rnd.Next(1, 255), rnd.Next(1, 255), rnd.Next(1, 255));
            game = new GameServer(15800, IPAddress.Parse(ip));
            try { game.Start(); }
            catch (SocketException) when (i < 20) { game = null; }
        }
        game.DataDir = Path.Combine(assets, "Data");
        game.LoadShopData(assets);
        game.LoadItemData(assets);
        File.WriteAllBytes(Path.Combine(assets, "Data", "Server.bytes"), ServerTable(ip));
        // A fresh game (earlier tests leave the statics); the download addresses are fixed for the
        // process by TestGame before the resource server reads them.
        TestGame.Reset();
        Host host = Host.Boot(Path.Combine(root, "data"), assets);
        var resources = new ResourceServer(assets, 0);
        resources.Start();
        // What http_proxy gives the player, for this process only: WWW's requests and the game's
        // own HttpWebRequest downloads go to the resource server.
        var proxy = new WebProxy("http://127.0.0.1:" + resources.Port);
        IWebProxy defaultProxy = WebRequest.DefaultWebProxy;
        UnityEngine.EngineLoop.HttpProxy = proxy;
        WebRequest.DefaultWebProxy = proxy;
        try
        {
            Assert.True(Until(host, "UI101/AccInput", 40), "the login screen did not open" + Tail(host));
            LoginAndDailyButtonsTests.ClosesTheNoticeAndOpensTheAccountPage(host);
            CreateRefusesAOneCharacterPassword(host);
            RejectsAShortPasswordWithARisingMessage(host);
            MakesARole(host, "starter01", "Starter");
            LoginAndDailyButtonsTests.OpensTheFirstDailyChestAndClosesItsReward(host);
            RefusesTheMagicBoxWithoutEnergy(host);
            PurchasesTests.FirstPurchasesPaymentChoiceEndsUnpaid(host);
            LogsOutAndASecondRoleLeavesTheTrainingGround(host);
            WorldTests.JoystickDragMovesTheRoleUntilReleased(host);
            WorldTests.WorldMapsNpcListWalksTheRoleToTheNpc(host);
            WorldTests.TheBuyerOpensTheCollectionPage(host);
            WorldTests.XuchangsPanelShowsItsPubWarrior(host);
            BattleTapTests.ATapOnTheRivalIsThePickedSkillsTarget(host);
            FirstStageTests.TheWonFirstStageOpensTheChapterSelectWithItsChapter(host);
            FirstStageTests.TheFirstChaptersStarsCountBothItsStages(host);
            PvpTests.TheSiegeGroundsBoardAndItemAreAnswered(host);
            PvpTests.ThePrizeWarriorIsPlacedPickedUpAndMoved(host);
        }
        finally
        {
            host.Quit();
            UnityEngine.EngineLoop.HttpProxy = null;
            WebRequest.DefaultWebProxy = defaultProxy;
            resources.Stop();
            game.Stop();
            try { Directory.Delete(root, true); } catch (IOException) { }
        }
    }

    /// The new account page (Create) holds its password to the rule it shows, 6 to 20 letters or
    /// digits: a matching one-character password is refused and logs nobody in. Back on the key-in
    /// page, the message's 3 s go by, so the next step's message takes the first slot again.
    static void CreateRefusesAOneCharacterPassword(Host host)
    {
        host.Execute("click UI101/CreateGroup/KeyInCancel");
        host.Execute("click UI101/LogoutGroup/BtnCreate");
        host.Execute("type UI101/AccInput starter01");
        host.Execute("type UI101/PwdInput 1");
        host.Execute("type UI101/PwdInput2 1");
        host.Execute("click UI101/CreateGroup/KeyInOK");
        Assert.True(Until(host, "m_txtCenterMessageAy0 \"" + GText.Get(20304) + "\"", 2), "no refusal shown" + Tail(host));
        host.Execute("click UI101/CreateGroup/KeyInCancel");
        host.Execute("click UI101/LogoutGroup/BtnKeyIn");
        host.Wait(3.5);
    }

    /// The start's screen loading (Main's LoadGameUI, after the resource list has loaded) ends
    /// though its screens are not in the resource list: a screen that does not load is passed over.
    [Fact]
    public void ScreenLoadingEndsWhenItsScreensAreMissing()
    {
        TestGame.Reset();
        foreach (string loaded in new[] { "mLoadStarted", "mLoadFinished" })
            typeof(RMSData).GetField(loaded, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(RMS.RD, true);
        CoroutineMgr.CoroutineEx load = CoroutineMgr.StartCoroutineEx(MonoSingleton<UGUIManager>.Inst.LoadGameUI());
        UnityEngine.EngineLoop.RunFrames(30);
        Assert.False(load.IsRunning);
    }

    /// A too-short password is refused with UI005's centre message, whose slot rises (a DOTween
    /// tween the message job starts) to the screen's move position while the message still shows.
    static void RejectsAShortPasswordWithARisingMessage(Host host)
    {
        host.Execute("type UI101/AccInput starter01");
        host.Execute("type UI101/PwdInput 123");
        host.Execute("click UI101/CreateGroup/KeyInOK");
        Assert.True(Until(host, "UI005/m_rtCenterMessageAy0/m_txtCenterMessageAy0", 2), "no centre message" + Tail(host));
        UI005_AllMessage messages = UnityEngine.Object.FindObjectOfType<UI005_AllMessage>();
        UnityEngine.Transform slot = messages.m_rtCenterMessageAy[0];
        Stopwatch sw = Stopwatch.StartNew();
        while (slot.localPosition != messages.m_verCenterMsgMovePos && sw.Elapsed.TotalSeconds < 2)
            host.Frame();
        Assert.True(slot.localPosition == messages.m_verCenterMsgMovePos, "the message stopped at " + slot.localPosition);
        Assert.NotEqual("", messages.m_txtCenterMessageAy[0].text);
    }

    /// The magic box switched on without energy is refused with a message of the code's Hint
    /// kind, which UI005 shows as a centre message.
    static void RefusesTheMagicBoxWithoutEnergy(Host host)
    {
        host.Execute("call UI002 OpenMagicBox");
        Assert.True(Until(host, "UI019", 5), "the magic box did not open" + Tail(host));
        host.Execute("click UI019/BtnSwitch");
        Assert.True(Until(host, "m_txtCenterMessageAy0 \"" + GText.Get(21369) + "\"", 5), "no refusal shown" + Tail(host));
        host.Execute("click UI019/BtnClose");
    }

    /// Logging out from UI053 leads back to UI101, where a second account logs in again and makes
    /// a role: it leaves the new-hand training ground for the town as the first one did (MakesARole).
    static void LogsOutAndASecondRoleLeavesTheTrainingGround(Host host)
    {
        Assert.True(Until(host, "UI002/mNameText", 5), "the main screen did not come back" + Tail(host));
        LogsOut(host);
        Assert.True(Until(host, "UI101/AccInput", 15), "the login screen did not come back" + Tail(host));
        LoginAndDailyButtonsTests.LogsInAgainThenOpensTheAccountPage(host, "Starter");
        MakesARole(host, "starter02", "Second");
    }

    /// A new account logs in on UI101 and makes its role on UI102: the main screen shows it.
    static void MakesARole(Host host, string account, string name)
    {
        host.Execute("type UI101/AccInput " + account);
        host.Execute("type UI101/PwdInput 123456");
        host.Execute("click UI101/CreateGroup/KeyInOK");
        Assert.True(Until(host, "UI102/PlayerName", 15), "the create-role screen did not open" + Tail(host));
        host.Execute("type UI102/PlayerName " + name);
        host.Execute("click UI102/BtnOK");
        Assert.True(Until(host, "UI002/mNameText \"" + name + "\"", 20), "the main screen does not show the role" + Tail(host));
        Assert.True(InTown(host, 30), "the role did not leave the training ground for the town" + Tail(host));
    }

    /// Runs frames until the role stands in the loaded town (true) or the seconds are up (false):
    /// till then the loading screen covers the main screen, and a player presses nothing.
    internal static bool InTown(Host host, double seconds)
    {
        Func<bool> inTown = () => MonoSingleton<SceneSys>.Inst.SceneID == 1 && MonoSingleton<SceneSys>.Inst.IsLoadingComplete;
        Stopwatch sw = Stopwatch.StartNew();
        while (!inTown() && sw.Elapsed.TotalSeconds < seconds)
            host.Wait(0.2);
        return inTown();
    }

    /// The settings page's logout (UI053 button 1), pressed once no resource bundle is being fetched
    /// (at most 10 s), as a player's logout comes after what the screen shows has loaded: the logout
    /// stops every load still running, and a bundle whose fetch was stopped stays fetching for each
    /// later load from it.
    internal static void LogsOut(Host host)
    {
        host.Execute("call UI002 OpenSysSetting");
        Assert.True(Until(host, "UI053", 5), "the settings did not open" + Tail(host));
        var bundles = (Dictionary<string, UsingAssetsInfo>)typeof(RMSData)
            .GetField("mUsingAssetsList", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(RMS.RD);
        Stopwatch sw = Stopwatch.StartNew();
        while (bundles.Values.Any(b => b.State == ELoadState.Loading) && sw.Elapsed.TotalSeconds < 10)
            host.Frame();
        host.Execute("call UI053 OnClick_Btn 1");
    }

    /// Runs frames until `ui` shows the text (true) or the seconds are up (false).
    internal static bool Until(Host host, string text, double seconds)
    {
        Stopwatch sw = Stopwatch.StartNew();
        while (sw.Elapsed.TotalSeconds < seconds)
        {
            if (host.Execute("ui").Contains(text))
                return true;
            host.Wait(0.2);
        }
        return false;
    }

    internal static string Tail(Host host)
    {
        var log = host.Log;
        var sb = new StringBuilder("\n");
        for (int i = Math.Max(0, log.Count - 40); i < log.Count; i++)
            sb.AppendLine(log[i]);
        return sb.ToString();
    }

    /// The server table (Int32 count, then [word ID][byte kind][name][ip], strings as a word byte count and UTF-16).
    static byte[] ServerTable(string ip)
    {
        var ms = new MemoryStream();
        var w = new BinaryWriter(ms);
        w.Write(1);
        w.Write((ushort)1);
        w.Write((byte)0);
        foreach (string s in new[] { "Test", ip })
        {
            byte[] b = Encoding.Unicode.GetBytes(s);
            w.Write((ushort)b.Length);
            w.Write(b);
        }
        return ms.ToArray();
    }

    /// The repo's Assets, found from this source file (the build's output may lie elsewhere).
    static string FindAssets([CallerFilePath] string source = "")
    {
        for (var d = new DirectoryInfo(Path.GetDirectoryName(source)); d != null; d = d.Parent)
            if (Directory.Exists(Path.Combine(d.FullName, "Assets", "Bundles")))
                return Path.Combine(d.FullName, "Assets");
        throw new DirectoryNotFoundException("Assets");
    }

    static void CopyDir(string from, string to)
    {
        foreach (string dir in Directory.GetDirectories(from, "*", SearchOption.AllDirectories))
            Directory.CreateDirectory(dir.Replace(from, to));
        Directory.CreateDirectory(to);
        foreach (string file in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
            File.Copy(file, file.Replace(from, to));
    }
}
