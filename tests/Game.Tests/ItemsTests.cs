using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using MyIails;
using Xunit;

/// <summary>
/// The bag and items: a role logs in to the game server stand-in over loopback and the replies go
/// through the registered decoders into GPlayerData's bag, its values and the systems' state.
/// </summary>
public class ItemsTests
{
    /// <summary>
    /// The repo's Assets: above the test binaries, or above this source file when the build
    /// output lies elsewhere.
    /// </summary>
    static string AssetsDir([System.Runtime.CompilerServices.CallerFilePath] string source = "")
    {
        foreach (string start in new[] { AppContext.BaseDirectory, Path.GetDirectoryName(source) })
        {
            for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
            {
                string path = Path.Combine(d.FullName, "Assets");
                if (Directory.Exists(Path.Combine(path, "Data")))
                    return path;
            }
        }
        throw new DirectoryNotFoundException("Assets/Data");
    }

    static void Pump(Func<bool> done)
    {
        Stopwatch sw = Stopwatch.StartNew();
        while (!done() && sw.ElapsedMilliseconds < 4000)
        {
            GSocket.OnSocketRead();
            TPacket.Handle_Commands(ref GSocket.Cmds);
            Thread.Sleep(5);
        }
    }

    /// <summary>
    /// A server with the shipped tables, and a client logged in with a new role (its start bag
    /// read): the bag slot of each item ID.
    /// </summary>
    static GameServer LogIn(string account)
    {
        GameServer server = new GameServer(0);
        server.LoadShopData(AssetsDir());
        server.LoadItemData(AssetsDir());
        server.Start();
        GSocket.Initialization();
        bool? connected = null;
        GSocket.Connect("127.0.0.1", server.Port, true, ok => connected = ok);
        Pump(() => connected != null);
        Assert.True(connected == true);

        TPacket.PushDWord(0u); TPacket.PushByte(0); TPacket.PushByte(0);
        TPacket.PushString(account); TPacket.PushString("pw1234"); TPacket.PushByte(1);
        GSocket.SendMsg(1, 71);
        TPacket.PushString(account); TPacket.PushByte(0); TPacket.PushByte(0);
        GSocket.SendMsg(1, 72);
        TPacket.PushByte(1);
        GSocket.SendMsg(1, 86);
        Pump(() => Slot(5004) >= 0);
        return server;
    }

    static int Slot(ushort itemID)
    {
        sSaveItem[] bag = Singleton<GPlayerData>.Inst.GetBagItemAy;
        return Array.FindIndex(bag, x => x.ID == itemID);
    }

    static int Count(ushort itemID)
    {
        return Singleton<GPlayerData>.Inst.GetBagItemAy.Where(x => x.ID == itemID).Sum(x => (int)x.NumStack);
    }

    static void Done(GameServer server)
    {
        GSocket.Disconnect(true);
        server.Stop();
        Singleton<GPlayerData>.Inst.ClearBag();
    }

    [Fact]
    public void TheStartBagArrivesAfterLogin()
    {
        GameServer server = LogIn("items-start");
        try
        {
            Assert.Equal(2, Count(5002));
            Assert.Equal(1, Count(5003));
            Assert.Equal(5, Count(5004));
        }
        finally { Done(server); }
    }

    [Fact]
    public void UsingAValueItemAddsItsMoneyAndUsesItUp()
    {
        GameServer server = LogIn("items-use");
        try
        {
            uint money = Singleton<GPlayerData>.Inst.Money;
            TPacket.PushWord(5002); TPacket.PushWord(2);
            GSocket.SendMsg(NetMsgRegister.MSG_ITEM, NetMsgRegister.SUB_USE_ITEM);
            Pump(() => Count(5002) == 0 && Singleton<GPlayerData>.Inst.Money != money);

            Assert.Equal(0, Count(5002));
            Assert.Equal(money + 200, Singleton<GPlayerData>.Inst.Money);
        }
        finally { Done(server); }
    }

    [Fact]
    public void ATreasureBoxGivesItsPrizeIntoTheBag()
    {
        GameServer server = LogIn("items-box");
        try
        {
            TPacket.PushWord(5003); TPacket.PushWord(1);
            GSocket.SendMsg(NetMsgRegister.MSG_ITEM, NetMsgRegister.SUB_USE_ITEM);
            Pump(() => Count(5001) == 1);

            Assert.Equal(0, Count(5003));
            Assert.Equal(1, Count(5001));
        }
        finally { Done(server); }
    }

    [Fact]
    public void UsingMoreThanHeldChangesNothing()
    {
        GameServer server = LogIn("items-short");
        try
        {
            uint money = Singleton<GPlayerData>.Inst.Money;
            TPacket.PushWord(5002); TPacket.PushWord(3);
            GSocket.SendMsg(NetMsgRegister.MSG_ITEM, NetMsgRegister.SUB_USE_ITEM, true);
            Pump(() => !GSocket.ProtocalFlag);

            Assert.Equal(2, Count(5002));
            Assert.Equal(money, Singleton<GPlayerData>.Inst.Money);
        }
        finally { Done(server); }
    }

    [Fact]
    public void CompoundingTakesTheOreAndTheMoneyForAHelmet()
    {
        GameServer server = LogIn("items-compound");
        try
        {
            uint money = Singleton<GPlayerData>.Inst.Money;
            Singleton<CompoundItemSys>.Inst.SendCompoundInfo((byte)EUINum.CompoundItem, 1, 1, new System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<CompoundStuff>>());
            Pump(() => Count(5001) == 1);

            Assert.Equal(1, Count(5001));
            Assert.Equal(2, Count(5004));
            Assert.Equal(money - 20, Singleton<GPlayerData>.Inst.Money);
        }
        finally { Done(server); }
    }

    [Fact]
    public void ACollectionIsHandedInOnce()
    {
        GameServer server = LogIn("items-collect");
        try
        {
            TPacket.PushWord(1);
            GSocket.SendMsg(NetMsgRegister.MSG_ITEM, NetMsgRegister.SUB_COLLECTION);
            Pump(() => Singleton<GPlayerData>.Inst.CheckFlagAy(3201));
            Assert.True(Singleton<GPlayerData>.Inst.CheckFlagAy(3201));
            Assert.Equal(3, Count(5004));
            Assert.Equal(1, Count(5001));

            TPacket.PushWord(1);
            GSocket.SendMsg(NetMsgRegister.MSG_ITEM, NetMsgRegister.SUB_COLLECTION, true);
            Pump(() => !GSocket.ProtocalFlag);
            Assert.Equal(3, Count(5004));
        }
        finally { Done(server); }
    }
}
