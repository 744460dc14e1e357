using System;
using System.IO;
using Newtonsoft.Json;
using Xunit;
using MyIails;

public class DataTests
{
    private static string AssetsDir()
    {
        return TestGame.Assets;
    }

    [Fact]
    public void ShippedServerTableListsTheLocalGameServer()
    {
        sServer[] servers = StructReader.ReadsServerArray(File.ReadAllBytes(Path.Combine(AssetsDir(), "Data", "Server.bytes")));

        Assert.Single(servers);
        Assert.Equal("127.0.0.1", servers[0].IP);
        Assert.NotEqual(0, servers[0].ID);
    }

    [Fact]
    public void ShippedTextTableHoldsTheLoginMessages()
    {
        sLoadText[] texts = StructReader.ReadsLoadTextArray(File.ReadAllBytes(Path.Combine(AssetsDir(), "Data", "LoadText.bytes")));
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
        list.AddAssetsInfo("UI101", new AssetsInfo("UI101", "Assets/Bundles/ui/UI101.prefab", "ui", 1234, 10));
        list.AddAssetsInfo("UI101", new AssetsInfo("UI101", "Assets/Bundles/other/UI101.prefab", "other", 99, 10));

        string dir = Path.Combine(Path.GetTempPath(), "DataTests_" + Guid.NewGuid().ToString("N"));
        try
        {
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
            if (Directory.Exists(dir))
                Directory.Delete(dir, true);
        }
    }
}
