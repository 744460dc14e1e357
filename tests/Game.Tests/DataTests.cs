/*
 * Checks the shipped data tables and the resource list's save-and-load path against files on disk.
 * Two tests parse Server.bytes and LoadText.bytes from the test assets with StructReader. One test
 * saves an AssetInfoList encrypted into a temp folder and reads it back with DESdecrypt and
 * Json.NET. Another runs the resource loader against a local ResourceServer, reached through an
 * HTTP proxy, and inspects the lists it saves. The last opens the new-hand book page and compares
 * its texts with TipType row 1; it and the loader test call TestGame.Reset first, because both
 * depend on the game's shared singletons.
 */
using System;
using System.IO;
using Newtonsoft.Json;
using Xunit;
using MyIails;

public class DataTests
{
    /// <summary>
    /// The shipped .bytes tables are read from the Data folder under this root.
    /// </summary>
    private static string AssetsDir()
    {
        return TestGame.Assets;
    }

    [Fact]
    public void ShippedServerTableListsTheLocalGameServer()
    {
        // The test expects the whole table to parse into exactly one row, pointing at the loopback
        // address with a non-zero ID.
        sServer[] servers = StructReader.ReadsServerArray(File.ReadAllBytes(Path.Combine(AssetsDir(), "Data", "Server.bytes")));

        Assert.Single(servers);
        Assert.Equal("127.0.0.1", servers[0].IP);
        Assert.NotEqual(0, servers[0].ID);
    }

    [Fact]
    public void ShippedTextTableHoldsTheLoginMessages()
    {
        sLoadText[] texts = StructReader.ReadsLoadTextArray(File.ReadAllBytes(Path.Combine(AssetsDir(), "Data", "LoadText.bytes")));
        // GText.Get below can only return the row's text after this Load has run on the parsed
        // rows.
        GText.Load(texts);

        // The too-short password message of the login screen.
        Assert.Contains(texts, t => t.stringID == 21305);
        Assert.Equal(Array.Find(texts, t => t.stringID == 21305).Text, GText.Get(21305));
    }

    [Fact]
    public void SavedResourceListDecryptsAndKeepsTheFirstOfTwoEntries()
    {
        AssetInfoList list = new AssetInfoList();
        list.Version = "1";
        // Both entries use the key "UI101", but they differ in bundle and CRC. The asserts below
        // expect only this first one ("ui", 1234) to survive the second AddAssetsInfo.
        list.AddAssetsInfo("UI101", new AssetsInfo("UI101", "Assets/Bundles/ui/UI101.prefab", "ui", 1234, 10));
        list.AddAssetsInfo("UI101", new AssetsInfo("UI101", "Assets/Bundles/other/UI101.prefab", "other", 99, 10));

        // A fresh folder for each run, so repeated or parallel runs never read each other's
        // ResourceList.txt.
        string dir = Path.Combine(Path.GetTempPath(), "DataTests_" + Guid.NewGuid().ToString("N"));
        try
        {
            // With true, the written text must not contain the asset name in plain form. It only
            // reads back after DESdecrypt.
            list.Save(dir, "ResourceList", true);
            string saved = File.ReadAllText(Path.Combine(dir, "ResourceList.txt"));
            Assert.DoesNotContain("UI101", saved);

            AssetInfoList back = JsonConvert.DeserializeObject<AssetInfoList>(RMSGlobal.DESdecrypt(saved));
            Assert.Equal("1", back.Version);
            Assert.Single(back.Infos);
            Assert.Equal("ui", back.Infos["UI101"].AssetName);
            Assert.Equal(1234, back.Infos["UI101"].CRC);
        }
        finally
        {
            // The folder is removed even when an assert fails. The Exists check covers a Save that
            // failed before creating it.
            if (Directory.Exists(dir))
                Directory.Delete(dir, true);
        }
    }

    /// <summary>
    /// A first start whose resource list names 60 bundles takes the whole base package instead: the
    /// resource list is then saved as ResourceList (so the next start fetches nothing again) and
    /// kept for the loads, and the saved BasePackageList stays the package's.
    /// </summary>
    [Fact]
    public void ManyNewBundlesTakeTheBasePackageAndSaveTheResourceList()
    {
        TestGame.Reset();
        string root = Path.Combine(Path.GetTempPath(), "DataTests_" + Guid.NewGuid().ToString("N"));
        string assets = Path.Combine(root, "Assets"), data = Path.Combine(root, "data");
        // One folder and one file per bundle, SWITCH_DOWNLOAD_BASEPACKAGE_COUNT_LIMIT of them, so
        // the resource list names exactly the limit's count. Each file holds its own index as
        // text.
        for (int i = 0; i < RMSGlobal.SWITCH_DOWNLOAD_BASEPACKAGE_COUNT_LIMIT; i++)
        {
            Directory.CreateDirectory(Path.Combine(assets, "Bundles", "b" + i));
            File.WriteAllText(Path.Combine(assets, "Bundles", "b" + i, "x" + i + ".txt"), i.ToString());
        }
        Directory.CreateDirectory(Path.Combine(assets, "Data"));
        File.WriteAllText(Path.Combine(assets, "Data", "Notice.txt"), "[]");
        // Configure changes process-wide engine paths, so the old ones are kept here and put back
        // in finally.
        string oldAssets = UnityEngine.Application.dataPath, oldData = UnityEngine.Application.persistentDataPath;
        UnityEngine.EngineLoop.Configure(assets, data);
        var resources = new ResourceServer(assets, 0);
        resources.Start();
        // Both the engine's HTTP and System.Net's default proxy are pointed at the local resource
        // server. The previous default proxy is saved so finally can restore it.
        var proxy = new System.Net.WebProxy("http://127.0.0.1:" + resources.Port);
        System.Net.IWebProxy defaultProxy = System.Net.WebRequest.DefaultWebProxy;
        UnityEngine.EngineLoop.HttpProxy = proxy;
        System.Net.WebRequest.DefaultWebProxy = proxy;
        try
        {
            CoroutineMgr.StartCoroutineEx(RMSGlobal.LoadResourcePath());
            // The engine loop is ticked inside each pump step so the coroutine advances. StartLoad
            // is started only once RESOURCES_VERSION is no longer empty.
            TestGame.Pump(() => { UnityEngine.EngineLoop.Tick(); return RMSGlobal.RESOURCES_VERSION != string.Empty; });
            CoroutineMgr.StartCoroutineEx(RMS.StartLoad());
            // 20000 is passed as the pump's limit, since the whole package is fetched before
            // loadFinished is set.
            TestGame.Pump(() => { UnityEngine.EngineLoop.Tick(); return RMS.RD.loadFinished; }, 20000);

            Assert.True(RMS.RD.loadFinished);
            AssetInfoList saved = JsonConvert.DeserializeObject<AssetInfoList>(RMSGlobal.DESdecrypt(File.ReadAllText(Path.Combine(data, "ResourceList.txt"))));
            Assert.Equal(RMSGlobal.SWITCH_DOWNLOAD_BASEPACKAGE_COUNT_LIMIT, saved.Infos.Count);
            // The key "x0" is the first bundle's file name without its extension.
            Assert.True(RMS.RD.assetInfoList.Infos.ContainsKey("x0"));
            // BasePackageList.txt is read as plain JSON, with no decrypt, and must still hold the
            // package's "Data" entry.
            Assert.True(JsonConvert.DeserializeObject<AssetInfoList>(File.ReadAllText(Path.Combine(data, "BasePackageList.txt"))).Infos.ContainsKey("Data"));
        }
        finally
        {
            UnityEngine.EngineLoop.HttpProxy = null;
            System.Net.WebRequest.DefaultWebProxy = defaultProxy;
            resources.Stop();
            UnityEngine.EngineLoop.Configure(oldAssets, oldData);
            // An IOException while deleting is swallowed, so cleanup cannot replace the test's own
            // result.
            try { Directory.Delete(root, true); } catch (IOException) { }
        }
    }

    /// <summary>
    /// The new-hand book (UI057, the settings' button 3) lists the shipped tips: GData hands the
    /// TipType rows to NewHandBookSys, the page shows the root title and, once its first root opens,
    /// the first tip's title and text.
    /// </summary>
    [Fact]
    public void NewHandBookListsTheShippedTips()
    {
        TestGame.Reset();
        UI057_NewHandBook page = PvpTests.LoadPage<UI057_NewHandBook>(57);
        MonoSingleton<UGUIManager>.Inst.NextPage(57);
        // The pump waits until the left scroll holds more than two units and is no longer locked,
        // which shows the list has been built.
        TestGame.Pump(() => { UnityEngine.EngineLoop.Tick(); return page.GetLeftKindScroll.GetComponentsInChildren<NewHandBooklUnit>().Length > 2 && !page.GetLeftKindScroll.IsLock; });
        // Each of TipType row 1's three text numbers is compared with one getter: MaxTitleNo with
        // the first root's name, MinTitleNo with the title and MsgNo with the message.
        sTipType tip = Singleton<GData>.Inst.GetTipInfo(1);
        Assert.Equal(GText.Get(tip.MaxTitleNo), Singleton<NewHandBookSys>.Inst.GetTipsTitle(0).Name);
        Assert.Equal(GText.Get(tip.MinTitleNo), Singleton<NewHandBookSys>.Inst.GetTitle());
        Assert.Equal(GText.Get(tip.MsgNo), Singleton<NewHandBookSys>.Inst.GetMsg());
    }
}
