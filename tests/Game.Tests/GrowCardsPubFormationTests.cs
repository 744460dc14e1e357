using System;
using System.Linq;
using MyIails;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static TestGame;

/// <summary>
/// The melting exchange tab, pub pages, cards, growing items and formation books: a new role
/// logs in to the game server stand-in, the screens are the shipped prefabs and their buttons are
/// pressed as their wiring calls.
/// </summary>
public class GrowCardsPubFormationTests
{
    static void Pump(Func<bool> done)
    {
        TestGame.Pump(done);
    }

    static GameServer LogIn(string account)
    {
        GameServer server = TestGame.StartServer(items: true);
        TestGame.Enter(server.Port, account, "pw1234");
        Pump(() => Singleton<GPlayerData>.Inst.GetBagItemAy.Any(x => x.ID == 5004));
        return server;
    }

    internal static void Use(ushort itemID)
    {
        TPacket.PushWord(itemID); TPacket.PushWord(1);
        GSocket.SendMsg(NetMsgRegister.MSG_ITEM, NetMsgRegister.SUB_USE_ITEM, true);
        Pump(() => !GSocket.ProtocalFlag);
    }

    static sSaveItem Item(ushort itemID)
    {
        return Singleton<GPlayerData>.Inst.GetBagItemAy.First(x => x.ID == itemID);
    }

    static ushort Idx(ushort itemID)
    {
        return (ushort)Array.FindIndex(Singleton<GPlayerData>.Inst.GetBagItemAy, x => x.ID == itemID);
    }

    /// <summary>
    /// The helmet grown three times from UI032's grow button (each answer redraws the page with the
    /// next level's GrowItem row), then the page closed by its button.
    /// </summary>
    [Fact]
    public void AnItemIsGrownThreeTimesAndItsPageCloses()
    {
        GameServer server = LogIn("acc-grow");
        try
        {
            UI032_GrowItem page = PvpTests.LoadPage<UI032_GrowItem>(32);
            uint money = Singleton<GPlayerData>.Inst.Money;
            Singleton<GrowItemSys>.Inst.OpenGrowItemUI((int)ItemSys.eEquipKind.Helmet, Idx(5005));
            for (int i = 0; i < 3; i++)
                Press(page, "mRightBtn");
            Assert.Equal(3, Item(5005).GrowLv);
            Assert.Equal(money - 10 - 20 - 30, Singleton<GPlayerData>.Inst.Money);

            Press(page, "BtnClose");
            Assert.False(MonoSingleton<UGUIManager>.Inst.IsUIVisible(32));
        }
        finally { TestGame.Stop(server); }
    }

    /// <summary>
    /// UI018's exchange tab (B03) asks for the exchange goods; the answer leaves the melting page for
    /// the exchange store, which lists them.
    /// </summary>
    [Fact]
    public void TheMeltingExchangeTabOpensTheExchangeStoreWithItsGoods()
    {
        GameServer server = LogIn("acc-exchange");
        try
        {
            UI018_WarriorMulti melting = PvpTests.LoadPage<UI018_WarriorMulti>(18);
            PvpTests.LoadPage<UI080_Store>(80);
            Singleton<MeltingSys>.Inst.OpenUI(MeltingSys.eMeltingKind.Warrior);
            Press(melting, "B03");
            Assert.False(MonoSingleton<UGUIManager>.Inst.IsUIVisible(18));
            Assert.True(MonoSingleton<UGUIManager>.Inst.IsUIVisible(80));
            Assert.NotEmpty(Singleton<StoreSys>.Inst.ExchangeItemList);
        }
        finally { TestGame.Stop(server); }
    }

    /// <summary>
    /// The pub's enter page goes in to the pub's list by its click, and the back button closes the pub.
    /// </summary>
    [Fact]
    public void ThePubsEnterPageAndThePubClose()
    {
        GameServer server = LogIn("acc-pub");
        try
        {
            UI012_PubAndJail pub = PvpTests.LoadPage<UI012_PubAndJail>(12);
            MonoSingleton<UGUIManager>.Inst.NextPage(12, new int[] { 1, 101 });
            Singleton<HintSys>.Inst.MainUI = PvpTests.LoadPage<UI002_Main>(2);
            Assert.True(pub.G_ENTER.activeSelf);
            Press(pub, "G_ENTER");
            Pump(() => pub.gameObject.activeSelf);
            Assert.False(pub.G_ENTER.activeSelf);
            Assert.Single(Singleton<PubSys>.Inst.mPubInfoList);

            Press(pub, "BtnBack");
            Assert.False(MonoSingleton<UGUIManager>.Inst.IsUIVisible(12));
        }
        finally { TestGame.Stop(server); }
    }

    /// <summary>
    /// Both card items used, card 1 fed an experience card and levelled by UI127's level-up button,
    /// then combination 1 worn in the first slot and the second combination (cards 1 and 2) worn in
    /// its place.
    /// </summary>
    [Fact]
    public void ACardIsLevelledAndASecondCombinationWorn()
    {
        GameServer server = LogIn("acc-card");
        try
        {
            CardSys cards = Singleton<CardSys>.Inst;
            Use(5006);
            Use(5008);
            Assert.True(cards.IsFinishCombin(2));
            UI127_Card page = PvpTests.LoadPage<UI127_Card>(127);
            MonoSingleton<UGUIManager>.Inst.NextPage(127);
            page.OpenLvUpUI(1);
            page.LvUpUI_EatCard(0);
            Press(page, "mLvUpBtn");
            byte lv;
            cards.Get_CardLv(1, out lv);
            Assert.Equal(1, lv);

            Press(page, "BtnCombine");
            page.EquipCombin(1);
            Pump(() => !GSocket.ProtocalFlag);
            page.EquipCombin(2);
            Pump(() => !GSocket.ProtocalFlag);
            Assert.Equal(2, cards.CardEquips[0]);
        }
        finally { TestGame.Stop(server); }
    }

    /// <summary>
    /// The portable formation item opens UI028 (003-035, BagSys.ProcessPortable); the start bag's book
    /// is chosen for a slot in UI029 and trains with a warrior for an hour; finished at
    /// once (the bought quick finish), 004-051 takes it back and the book's level rises.
    /// </summary>
    [Fact]
    public void APortableItemOpensUI028WhereABookIsLearnedAndRaised()
    {
        GameServer server = LogIn("acc-formation");
        try
        {
            int w = server.GiveWarrior("acc-formation", 21, 1);
            TestGame.Reenter(() => Singleton<GPlayerData>.Inst.GetWarrior((byte)w).ID == 21);
            UI028_FormationLvUp page = PvpTests.LoadPage<UI028_FormationLvUp>(28);
            UI029_FormationList list = PvpTests.LoadPage<UI029_FormationList>(29);
            Use(6567);
            Assert.True(MonoSingleton<UGUIManager>.Inst.IsUIVisible(28));
            Pump(() => false);

            Press(page, "mFormaSlotAy0/FormaIcon/IconBtn");
            Assert.True(MonoSingleton<UGUIManager>.Inst.IsUIVisible(29));
            list.DoClickEnter();
            Assert.Equal(5401, Singleton<FormationSys>.Inst.mFormaLvUpAy[0].Use.ID);
            Singleton<FormationSys>.Inst.mFormaLvUpAy[0].WIdx = (byte)w;
            page.transform.Find("mFormaSlotAy0/DoBtn").GetComponent<Button>().onClick.Invoke();
            Pump(() => page.CostInfo[0].text != "");
            Assert.True(page.mSubUI.activeSelf);
            Press(page, "mSubUI/B02");
            Pump(() => Singleton<GPlayerData>.Inst.GetWarrior((byte)w).State == 2);
            Assert.Equal(2, Singleton<GPlayerData>.Inst.GetWarrior((byte)w).State);

            Assert.True(server.SetGold("acc-formation", 10));
            Singleton<GPlayerData>.Inst.GoldMoney = 10;
            Singleton<UIConsumeSys>.Inst.Send_UIQuery(EUISell.FormationQuickL, null);
            Pump(() => Singleton<UIConsumeSys>.Inst.GetUIConsumerNextPrice(EUISell.FormationQuickL) > 0);
            TPacket.PushByte(1);
            TPacket.SendBufToTemp();
            Singleton<UIConsumeSys>.Inst.Send_UIConsume(EUISell.FormationQuickL, TPacket.TempBuf, null);
            Pump(() => !GSocket.ProtocalFlag);
            TPacket.PushByte(1);
            GSocket.SendMsg(4, 51, true, null);
            Pump(() => Item(5401).GrowLv > 0);
            Assert.True(Item(5401).GrowLv > 0);
            Assert.Equal(0, Singleton<GPlayerData>.Inst.GetWarrior((byte)w).State);
        }
        finally { TestGame.Stop(server); }
    }
}
