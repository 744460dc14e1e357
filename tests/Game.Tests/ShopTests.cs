using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using MyIails;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The shop's requests (StoreSys, AuctionSys) through the game server stand-in and back into the
/// systems by the handlers NetMsgRegister registers.
/// </summary>
public class ShopTests : IDisposable
{
    readonly GameServer mServer;
    int mRoles;

    public ShopTests()
    {
        mServer = TestGame.StartServer(shop: true);
        Singleton<GPlayerData>.Inst.InitBag(50);
    }

    public void Dispose()
    {
        TestGame.Stop(mServer);
    }

    static void Pump(Func<bool> done)
    {
        TestGame.Pump(done);
    }

    /// <summary>
    /// Connects a new quick-login account and makes its role (1000 money, no gold, empty bag);
    /// the login's own replies are only counted here.
    /// </summary>
    void NewRole()
    {
        TestGame.QuickRole(mServer.Port, "shop" + mRoles++);
        Singleton<GPlayerData>.Inst.ClearBag();
        Singleton<GPlayerData>.Inst.Money = 1000;
        Singleton<GPlayerData>.Inst.GoldMoney = 0;
    }

    static sStore Goods(ushort id, ushort item, byte num, ushort priceKind, int price)
    {
        sStore goods = new sStore(true);
        goods.ID = id;
        goods.ItemID = item;
        goods.Num = num;
        goods.PriceKind = priceKind;
        goods.Pricing = price;
        goods.Discount = price;
        return goods;
    }

    [Fact]
    public void BuyingGoodsPaysTheirPriceAndFillsTheBag()
    {
        // a new role has no gold; the server is given 100 as a paid purchase would
        TestGame.Enter(mServer.Port, "shopgold");
        Assert.Equal(0u, Singleton<GPlayerData>.Inst.GoldMoney);
        Assert.True(mServer.SetGold("shopgold", 100));
        Singleton<GPlayerData>.Inst.ClearBag();
        Singleton<GPlayerData>.Inst.GoldMoney = 100;
        StoreSys store = Singleton<StoreSys>.Inst;
        // goods 2 of the shipped store: 5 potions (item 6502) for 50 money
        store.StoreList = new List<sStore> { Goods(2, 6502, 5, 3, 50) };
        store.NowSelectIdx = 0;
        store.BuyNotStackItem();
        Pump(() => Singleton<GPlayerData>.Inst.Money != 1000);

        Assert.Equal(950u, Singleton<GPlayerData>.Inst.Money);
        sSaveItem got = Singleton<GPlayerData>.Inst.GetBagItem(0);
        Assert.Equal(6502, got.ID);
        Assert.Equal(5, got.NumStack);

        // goods 1 costs 100 gold: the role has it once, not twice
        store.StoreList = new List<sStore> { Goods(1, 6501, 1, 1, 100) };
        store.BuyNotStackItem();
        Pump(() => Singleton<GPlayerData>.Inst.GoldMoney != 100);
        Assert.Equal(0u, Singleton<GPlayerData>.Inst.GoldMoney);
        Assert.Equal(6501, Singleton<GPlayerData>.Inst.GetBagItem(1).ID);

        Singleton<GPlayerData>.Inst.SetBagItem(1, new sSaveItem(true));
        store.BuyNotStackItem();
        Pump(() => !GSocket.ProtocalFlag);
        Assert.Equal(0u, Singleton<GPlayerData>.Inst.GoldMoney);
        Assert.Equal(0, Singleton<GPlayerData>.Inst.GetBagItem(1).ID);
    }

    [Fact]
    public void GoodsPricedInActivityCoinArePaidFromTheRolesCoin()
    {
        TestGame.Enter(mServer.Port, "shopcoin");
        GPlayerData player = Singleton<GPlayerData>.Inst;
        player.ClearBag();
        StoreSys store = Singleton<StoreSys>.Inst;
        // goods 5 of the merit store: a potion (6501) for 10 activity coin (value kind 5)
        store.StoreList = new List<sStore> { Goods(5, 6501, 1, 5, 10) };
        store.NowSelectIdx = 0;
        store.BuyNotStackItem();
        Pump(() => !GSocket.ProtocalFlag);
        Assert.Equal(0, player.GetBagItem(0).ID);

        Assert.True(mServer.GiveItem("shopcoin", (ushort)ItemSys.eItemValueKind.ActivityCoin_5, 30));
        player.ActivityCoin = 30;
        store.BuyNotStackItem();
        Pump(() => player.ActivityCoin != 30);
        Assert.Equal(20u, player.ActivityCoin);
        Assert.Equal(6501, player.GetBagItem(0).ID);
    }

    /// <summary>
    /// The gold-ingot store opened and closed from the main screen, then the complex store: its merit page shows
    /// its one goods and hides the cell beside it (the gold-ingot store's goods stayed shown there).
    /// </summary>
    [Fact]
    public void ComplexStoreShowsOnlyItsOwnCellsAfterTheGoldIngotStore()
    {
        TestGame.Enter(mServer.Port, "shopcells");
        UI002_Main main = ScreenExitsAndButtonsTests.ShowMain();
        UI080_Store store = PvpTests.LoadPage<UI080_Store>(80);
        TestGame.Press(main.mMainBtnAy[26]);
        TestGame.Click(store, "BtnClose");
        TestGame.Press(main.mMainBtnAy[28]);
        Transform row = store.transform.Find("Scroll/mScrollSysG01/1");
        Assert.Equal("小還丹X1", row.Find("mDragUnitG010/Self/Name").GetComponent<Text>().text);
        Assert.False(row.Find("mDragUnitG011/Self").gameObject.activeInHierarchy);
    }

    /// <summary>
    /// The 榮譽商店 redrawn after its goods drop from two to one: the cell beside the one goods is hidden (the
    /// dropped goods' name and price stayed shown there).
    /// </summary>
    [Fact]
    public void HonorPageHidesTheCellOfGoodsNoLongerListed()
    {
        TestGame.Enter(mServer.Port, "shophonor");
        ScreenExitsAndButtonsTests.ShowMain();
        UI080_Store store = PvpTests.LoadPage<UI080_Store>(80);
        StoreSys shop = Singleton<StoreSys>.Inst;
        shop.OpenStoreUI(StoreSys.eStoreUI.Honor, StoreSys.eHonorNum.Product);
        TestGame.Pump(() => store.Visible);
        Assert.IsType<HonorStore>(store.SwitchStoreUI);
        Transform row = store.transform.Find("Scroll/mScrollSysG01/1");
        shop.StoreList = new List<sStore> { Goods(1, 6501, 1, 1, 100), Goods(2, 6502, 1, 1, 100) };
        row.GetComponent<DragUnitG01>().UpdateUnit(0);
        Assert.True(row.Find("mDragUnitG011/Self").gameObject.activeSelf);
        shop.StoreList = new List<sStore> { Goods(1, 6501, 1, 1, 100) };
        row.GetComponent<DragUnitG01>().UpdateUnit(0);
        Assert.Equal("小還丹X1", row.Find("mDragUnitG010/Self/Name").GetComponent<Text>().text);
        Assert.False(row.Find("mDragUnitG011/Self").gameObject.activeSelf);
    }

    /// <summary>
    /// The complex store's 武鬥商店 and 榮譽商店 pages sell goods for PK coin and honor, refused to a new role; a
    /// won contest fight pays its points in PK coin, an arena fight in honor, and each page's goods is then bought.
    /// </summary>
    [Fact]
    public void MilitantAndHonorPagesSellForTheCoinsContestAndArenaWinsPay()
    {
        TestGame.Enter(mServer.Port, "shoppk");
        GPlayerData player = Singleton<GPlayerData>.Inst;
        UI002_Main main = ScreenExitsAndButtonsTests.ShowMain();
        UI080_Store store = PvpTests.LoadPage<UI080_Store>(80);
        UI001_PublicInquiry box = PvpTests.LoadPage<UI001_PublicInquiry>(1);
        PvpTests.LoadPage<UI006_Reward>(6);   // what was bought is shown there
        Singleton<SerialNumberInputSys>.Inst.SerialNumber = "LV45";
        Singleton<SerialNumberInputSys>.Inst.ChangePrize();
        Pump(() => player.Lv == 45);
        foreach (var (page, num, coin, item) in new (PKRivalPage, int, Func<uint>, ushort)[] {
            (PvpTests.LoadPage<UI125_Contest>(125), 1, () => player.PKCoin, 6502),
            (PvpTests.LoadPage<UI130_Tourney>(130), 2, () => player.HonorCoin, 6501) })
        {
            TestGame.Press(main.mMainBtnAy[28]);
            TestGame.Click(store, "MainPage" + num + "/Self/Btn");
            TestGame.Click(store, "Scroll/mScrollSysG01/1/mDragUnitG010/Self");
            Assert.False(box.Visible);
            TestGame.Click(store, "BtnClose");

            GFunction.ClickUINavigate(InstructionType.UI, (uint)page.UINum, 0);
            Pump(() => { EngineLoop.Tick(); return page.RivalAy[0].Name.text != ""; });
            TestGame.Click(page, "RivalAy0/Btn");
            TestGame.Press(page.BtnFight.gameObject);
            Pump(() => coin() > 10);
            uint had = coin();
            int held = GFunction.GetBagItemTotalNum(item);
            TestGame.Click(page, "BtnClose");

            TestGame.Press(main.mMainBtnAy[28]);
            TestGame.Click(store, "MainPage" + num + "/Self/Btn");
            TestGame.Click(store, "Scroll/mScrollSysG01/1/mDragUnitG010/Self");
            TestGame.Press(box, "InquiryObj/InquiryBtnAy2");
            Assert.Equal(had - 10, coin());
            Assert.Equal(held + 1, GFunction.GetBagItemTotalNum(item));
            TestGame.Click(store, "BtnClose");
        }
    }

    [Fact]
    public void ExchangeListIsDrawnFromTheExchangeStoreAndRefreshedFreeThreeTimes()
    {
        NewRole();
        StoreSys store = Singleton<StoreSys>.Inst;
        store.InquiryExchangeTimeFlag = false;
        store.ExchangeItemList.Clear();
        store.InquiryExchangeTime();
        Pump(() => !store.InquiryExchangeTimeFlag);

        // the shipped exchange store (253) has goods 3 and 4, neither bought
        Assert.Equal(new ushort[] { 3, 4 }, store.ExchangeItemList.OrderBy(x => x).ToArray());
        Assert.Equal(new[] { false, false }, store.ExchangeCanbuyList.ToArray());
        Assert.Equal(3, store.FreeCount);

        // a free refresh uses one of the three; buying goods 3 marks it bought
        store.RefreshExchangeItem();
        Pump(() => store.FreeCount == 2);
        Assert.Equal(2, store.FreeCount);
        store.StoreList = new List<sStore> { Goods(3, 6502, 1, 3, 20) };
        store.NowSelectIdx = 0;
        store.BuyNotStackItem();
        Pump(() => store.ExchangeCanbuyList.Contains(true));
        Assert.True(store.ExchangeCanbuyList[store.ExchangeItemList.IndexOf(3)]);
        Assert.Equal(980u, Singleton<GPlayerData>.Inst.Money);
    }

    [Fact]
    public void GoodsPutUpForAuctionAreFoundAndBoughtByAnotherRole()
    {
        // the seller buys 5 potions and puts 2 up at 30 money
        NewRole();
        StoreSys store = Singleton<StoreSys>.Inst;
        store.StoreList = new List<sStore> { Goods(2, 6502, 5, 3, 50) };
        store.NowSelectIdx = 0;
        store.BuyNotStackItem();
        Pump(() => Singleton<GPlayerData>.Inst.GetBagItem(0).ID == 6502);

        AuctionSys auction = Singleton<AuctionSys>.Inst;
        auction.ClearAllLaunchDatAy();
        auction.ItemDataList = new List<ItemInfo> { new ItemInfo(Singleton<GPlayerData>.Inst.GetBagItem(0), 0) };
        auction.LaunchSelectIdx = 0;
        auction.LaunchPrice = 30;
        auction.SendLaunchItemProtocol(2);
        Pump(() => auction.GetLaunchListCount() == 1);
        Assert.Equal(1, auction.GetLaunchListCount());
        Assert.Equal(3, Singleton<GPlayerData>.Inst.GetBagItem(0).NumStack);

        // another role finds it among the consumables and buys it
        NewRole();
        auction.ClearAucionDataList();
        auction.SendInquireItemPage(151, 254, 0);
        Pump(() => auction.GetAuctionDataCount() == 1);
        sAuctionData found = new sAuctionData(true);
        Assert.True(auction.GetAuctionData(0, ref found));
        Assert.Equal(6502, found.ItemData.ID);
        Assert.Equal(2, found.ItemData.NumStack);
        Assert.Equal(30u, found.Price);

        auction.MainSelectIdx = 0;
        auction.SendBuyItem();
        Pump(() => Singleton<GPlayerData>.Inst.Money != 1000);
        Assert.Equal(970u, Singleton<GPlayerData>.Inst.Money);
        Assert.Equal(2, Singleton<GPlayerData>.Inst.GetBagItem(0).NumStack);

        // it is gone: buying it again finds nothing
        Pump(() => auction.GetAuctionDataCount() == 0);
        Assert.Equal(0, auction.GetAuctionDataCount());
    }
}
