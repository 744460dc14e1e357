/*
 * Drives item features end to end. Most tests start a game server with items, log in a new role
 * and send requests by pushing fields onto TPacket and then calling GSocket.SendMsg with a service
 * and sub id. They then pump until the decoded reply shows up in GPlayerData's bag and values or
 * in a system singleton's state. Where the send passes true, the wait is for GSocket.ProtocalFlag
 * to clear. Changes the server makes outside the socket (SetGold, GiveItem, GiveWarrior) reach the
 * client through TestGame.Reenter. Slot, Count and Item look items up by ID, and Done stops the
 * server in each finally. The last static method is run by StartTests' player, not by xUnit.
 */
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
    static void Pump(Func<bool> done)
    {
        TestGame.Pump(done);
    }

    /// <summary>
    /// A server and the client's GData with the shipped tables, and a client logged in with a new
    /// role (its start bag read).
    /// </summary>
    static GameServer LogIn(string account)
    {
        GameServer server = TestGame.StartServer(items: true);
        TestGame.Enter(server.Port, account, "pw1234");
        // Login counts as finished once the start bag has been decoded. Item 5004 is in that bag,
        // so finding its slot marks the bag as read.
        Pump(() => Slot(5004) >= 0);
        return server;
    }

    /// <summary>
    /// Slot returns the first bag index holding the ID, or -1 when none does. Callers cast it to
    /// ushort, so they rely on the item being present; a cast -1 becomes 65535.
    /// </summary>
    static int Slot(ushort itemID)
    {
        sSaveItem[] bag = Singleton<GPlayerData>.Inst.GetBagItemAy;
        return Array.FindIndex(bag, x => x.ID == itemID);
    }

    static int Count(ushort itemID)
    {
        // Count sums NumStack over every matching slot, so an item spread over several slots
        // counts in full, and an absent item gives 0.
        return Singleton<GPlayerData>.Inst.GetBagItemAy.Where(x => x.ID == itemID).Sum(x => (int)x.NumStack);
    }

    static void Done(GameServer server)
    {
        TestGame.Stop(server);
    }

    [Fact]
    public void TheStartBagArrivesAfterLogin()
    {
        GameServer server = LogIn("items-start");
        try
        {
            // The start bag holds two 5002, one 5003 and five 5004, the counts the later tests
            // start from.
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
            // A use request carries the item ID and then the count, both as words. Here both held
            // 5002 are used, and the pump waits until the stack is gone and the money has changed.
            TPacket.PushWord(5002); TPacket.PushWord(2);
            GSocket.SendMsg(NetMsgRegister.MSG_ITEM, NetMsgRegister.SUB_USE_ITEM);
            Pump(() => Count(5002) == 0 && Singleton<GPlayerData>.Inst.Money != money);

            Assert.Equal(0, Count(5002));
            // Each 5002 is worth 100 money: using 2 gives +200.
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
            // Opening the box removes the 5003 and leaves exactly one 5001 in the bag.
            Pump(() => Count(5001) == 1);

            Assert.Equal(0, Count(5003));
            Assert.Equal(1, Count(5001));
            // the helmet took the box's slot: the bag's list shows it, not the box
            Assert.DoesNotContain(Singleton<ItemSys>.Inst.GetBagItemResult(BagSys.eBagPageKind.All), x => x.ID == 5003);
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
            // Asks to use 3 while only 2 are held. The wait is only on ProtocalFlag because no
            // state change should follow.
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
            // Compounding costs three 5004 (5 down to 2) and 20 money, and yields one 5001.
            Singleton<CompoundItemSys>.Inst.SendCompoundInfo((byte)EUINum.CompoundItem, 1, 1, new System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<CompoundStuff>>());
            Pump(() => Count(5001) == 1);

            Assert.Equal(1, Count(5001));
            Assert.Equal(2, Count(5004));
            Assert.Equal(money - 20, Singleton<GPlayerData>.Inst.Money);
        }
        finally { Done(server); }
    }

    /// <summary>
    /// A collection row is handed in once till a paid reset of its ResetIdx (10 gold) clears it; the day's
    /// most resets (UIQuery's count) is 2, a third is refused, and the count comes back at the next entry.
    /// </summary>
    [Fact]
    public void ACollectionIsHandedInOnceTillAPaidResetUpToTheDaysMost()
    {
        GameServer server = LogIn("items-collect");
        try
        {
            GPlayerData player = Singleton<GPlayerData>.Inst;
            CollectionSys collection = Singleton<CollectionSys>.Inst;
            Assert.True(server.SetGold("items-collect", 30));
            // SetGold changes only the server's record, so Reenter logs in again until the client
            // reads 30 gold.
            TestGame.Reenter(() => player.GoldMoney == 30);
            bool ready = false;
            collection.SetInfo(1, ok => ready = ok);
            Pump(() => ready);
            // reset sends a paid CollectionSpend consume and waits for its callback. paid stays
            // null until the answer arrives, so the lambda returns true only when the server
            // accepted and charged.
            Func<bool> reset = () =>
            {
                bool? paid = null;
                Singleton<UIConsumeSys>.Inst.Send_UIConsume(EUISell.CollectionSpend, (ok, id) => paid = ok, 1);
                Pump(() => paid != null);
                return paid == true;
            };
            // In each round, row 1 is handed in twice. The first hand-in takes two 5004 and sets
            // flag 3201; the second is refused, so the count stays the same (first round 5 to 3,
            // second round 3 to 1). The paid reset then clears the flag.
            foreach (int ore in new[] { 3, 1 })
            {
                for (int i = 0; i < 2; i++)
                {
                    TPacket.PushWord(1);
                    GSocket.SendMsg(NetMsgRegister.MSG_ITEM, NetMsgRegister.SUB_COLLECTION, true);
                    Pump(() => !GSocket.ProtocalFlag);
                    Assert.True(player.CheckFlagAy(3201));
                    Assert.Equal(ore, Count(5004));
                }
                Assert.False(collection.CheckResetFull());
                Assert.True(reset());
                Assert.False(player.CheckFlagAy(3201));
            }
            // The two accepted resets reach the day's most, so the third is refused: 30 gold minus
            // 2 × 10 leaves 10.
            Assert.Equal(2, collection.GetResetCount());
            Assert.True(collection.CheckResetFull());
            Assert.False(reset());
            Assert.Equal(10u, player.GoldMoney);

            // The reset count must also come back from the server after logging in again.
            TestGame.Reenter(() => player.GetCollectionCount(1) == 2);
            Assert.Equal(2, player.GetCollectionCount(1));
        }
        finally { Done(server); }
    }

    /// <summary>
    /// Item reads the slot of the first matching item, so that item must be in the bag.
    /// </summary>
    static sSaveItem Item(ushort itemID)
    {
        return Singleton<GPlayerData>.Inst.GetBagItem((ushort)Slot(itemID));
    }

    /// <summary>
    /// SoldOutFlag is set before the request. The tests check that the reply clears it, since the
    /// store waits on it between sales. The request fields are a byte 1, then the bag slot, the
    /// item ID and the count.
    /// </summary>
    static void Sell(ushort itemID, byte num)
    {
        Singleton<StoreSys>.Inst.SoldOutFlag = true;
        TPacket.PushByte(1);
        TPacket.PushWord((ushort)Slot(itemID)); TPacket.PushWord(itemID); TPacket.PushByte(num);
        GSocket.SendMsg(NetMsgRegister.MSG_ITEM, NetMsgRegister.SUB_SELL, true);
        Pump(() => !GSocket.ProtocalFlag);
    }

    [Fact]
    public void SellingToAStorePaysTheSellMoneyAndLetsTheNextSaleGo()
    {
        GameServer server = LogIn("items-sell");
        try
        {
            uint money = Singleton<GPlayerData>.Inst.Money;
            Sell(5004, 3);

            Assert.Equal(2, Count(5004));
            // Three 5004 sold for 6 money, so 2 money each.
            Assert.Equal(money + 6, Singleton<GPlayerData>.Inst.Money);
            Assert.False(Singleton<StoreSys>.Inst.SoldOutFlag);

            // A second sale of 3 while only 2 are held changes no count, yet the flag is still
            // cleared, so the store is not left blocked.
            Sell(5004, 3);
            Assert.Equal(2, Count(5004));
            Assert.False(Singleton<StoreSys>.Inst.SoldOutFlag);
        }
        finally { Done(server); }
    }

    [Fact]
    public void TheExchangeQueryFillsTheExchangeGoods()
    {
        GameServer server = LogIn("items-exchange");
        try
        {
            // The list is cleared first so the assert sees only what the reply filled in.
            Singleton<StoreSys>.Inst.ExchangeItemList.Clear();
            Singleton<MeltingSys>.Inst.SendInquiryExcangeData();
            Pump(() => !GSocket.ProtocalFlag);

            // The goods are sorted before comparing, because their order is not part of the check.
            Assert.Equal(new ushort[] { 3, 4 }, Singleton<StoreSys>.Inst.ExchangeItemList.OrderBy(x => x));
        }
        finally { Done(server); }
    }

    [Fact]
    public void GrowingAHelmetWithATigerTicketRaisesItsGrowLevel()
    {
        GameServer server = LogIn("items-grow");
        try
        {
            uint money = Singleton<GPlayerData>.Inst.Money;
            // The upgrade request carries the item ID, its bag slot, the ticket kind and then the
            // bytes 0 and 1.
            TPacket.PushWord(5005); TPacket.PushWord((ushort)Slot(5005));
            TPacket.PushByte((byte)GrowItemSys.eTicketKind.Tiger); TPacket.PushByte(0); TPacket.PushByte(1);
            GSocket.SendMsg((byte)SERVICE_ID.GITEM, (byte)GITEM_ID.UPGRADE, true);
            Pump(() => !GSocket.ProtocalFlag);

            Assert.Equal(1, Item(5005).GrowLv);
            Assert.Equal(2, Count(6521));
            // One grow costs 10 money and leaves two 6521 tickets.
            Assert.Equal(money - 10, Singleton<GPlayerData>.Inst.Money);
        }
        finally { Done(server); }
    }

    [Fact]
    public void ACardItemGivesTheCardWhichEatsExperienceCardsAndIsWornInACombination()
    {
        GameServer server = LogIn("items-card");
        try
        {
            CardSys cards = Singleton<CardSys>.Inst;
            TPacket.PushWord(5006); TPacket.PushWord(1);
            GSocket.SendMsg(NetMsgRegister.MSG_ITEM, NetMsgRegister.SUB_USE_ITEM, true);
            Pump(() => !GSocket.ProtocalFlag);
            Assert.True(cards.IsHaveCard(1));
            Assert.Equal(0, Count(5006));

            // ItemDataToEatList builds the eat list from the bag. Entry 0's Now sets how many to
            // feed and is written back with SetEatCard before SendMsg002 feeds card 1.
            cards.ItemDataToEatList();
            sEatCard eat = cards.GetEatCard(0);
            eat.Now = 2;
            cards.SetEatCard(0, eat);
            cards.SendMsg002(1);
            Pump(() => !GSocket.ProtocalFlag);
            // Feeding two 5007 gives card 1 30 experience and uses them all up.
            Assert.Equal(30, cards.Get_CardExp(1));
            Assert.Equal(0, Count(5007));

            // SendMsg003(1, 1) puts card 1 into the first equip slot of CardEquips.
            cards.SendMsg003(1, 1);
            Pump(() => !GSocket.ProtocalFlag);
            Assert.Equal(1, cards.CardEquips[0]);
        }
        finally { Done(server); }
    }

    [Fact]
    public void TheMagicBoxChargedByItsItemSwitchesOn()
    {
        GameServer server = LogIn("items-magic");
        try
        {
            MagicBoxSys box = Singleton<MagicBoxSys>.Inst;
            // Switching before the box is charged leaves it off.
            box.ChangeSwitch();
            Pump(() => !GSocket.ProtocalFlag);
            Assert.False(box.IsOpen);

            // After GET_MAGIC_ITEM is used, the second switch turns the box on with value 30. Role
            // time count 11 then holds today's date in Delphi time.
            TPacket.PushWord(GConst.GET_MAGIC_ITEM); TPacket.PushWord(1);
            GSocket.SendMsg(NetMsgRegister.MSG_ITEM, NetMsgRegister.SUB_USE_ITEM, true);
            Pump(() => !GSocket.ProtocalFlag);
            box.ChangeSwitch();
            Pump(() => box.IsOpen && box.MagicBoxValue == 30);

            Assert.True(box.IsOpen);
            Assert.Equal(30, box.MagicBoxValue);
            Assert.Equal(DateTime.Now.Date, GFunction.DelphiTimeToDateTime(Singleton<RoleCountSys>.Inst.GetRoleTimeCount(11)).Date);
        }
        finally { Done(server); Singleton<MagicBoxSys>.Inst.Clear(); }
    }

    [Fact]
    public void EquipmentWornByAnotherWarriorComesBackWhenTheWarriorIsMelted()
    {
        GameServer server = LogIn("items-warrior");
        try
        {
            // GiveWarrior places warrior 2 in warrior slot 1, which the client only sees after
            // logging in again.
            Assert.Equal(1, server.GiveWarrior("items-warrior", 2, 3));
            TestGame.Reenter(() => Singleton<GPlayerData>.Inst.GetWarrior(1).ID == 2);
            Assert.Equal(2, Singleton<GPlayerData>.Inst.GetWarrior(1).ID);

            // Puts the 5005 helmet on warrior 1. The sale that follows is refused while it is
            // worn, so one 5005 remains.
            TPacket.PushByte(1);
            TPacket.PushByte(1); TPacket.PushByte(0); TPacket.PushWord((ushort)Slot(5005));
            GSocket.SendMsg(NetMsgRegister.MSG_ITEM, NetMsgRegister.SUB_WEAR_EQUIP, true);
            Pump(() => !GSocket.ProtocalFlag);
            Sell(5005, 1);
            Assert.Equal(1, Count(5005));

            // Melting warrior 1 empties its slot, gives 100 soul stones and leaves the helmet with
            // UseIdx 255, worn by nobody. After that the same sale succeeds.
            TPacket.PushByte(1); TPacket.PushByte(1);
            GSocket.SendMsg((byte)CG_CMD.MELT, (byte)CG_MELT_CMD.WARRIOR_REQ, true);
            Pump(() => !GSocket.ProtocalFlag);
            Assert.Equal(0, Singleton<GPlayerData>.Inst.GetWarrior(1).ID);
            Assert.Equal(100u, Singleton<GPlayerData>.Inst.SoulStone);
            Assert.Equal(255, Item(5005).UseIdx);

            Sell(5005, 1);
            Assert.Equal(0, Count(5005));
        }
        finally { Done(server); }
    }

    [Fact]
    public void ACardItemFedToItsOwnCardCountsItsRateOfExperience()
    {
        GameServer server = LogIn("items-cardrate");
        try
        {
            server.GiveItem("items-cardrate", 5006, 1);
            TestGame.Reenter(() => Count(5006) == 2);
            CardSys cards = Singleton<CardSys>.Inst;
            TPacket.PushWord(5006); TPacket.PushWord(1);
            GSocket.SendMsg(NetMsgRegister.MSG_ITEM, NetMsgRegister.SUB_USE_ITEM, true);
            Pump(() => !GSocket.ProtocalFlag);
            Assert.True(cards.IsHaveCard(1));
            Assert.Equal(1, Count(5006));

            // 5006 feeds 10 experience at 150 percent to card 1, its own card.
            cards.ItemDataToEatList();
            // The eat list's order follows the bag, so 5006's index is looked up among the first 8
            // entries.
            int idx = Enumerable.Range(0, 8).First(i => cards.GetEatCard(i).ItemID == 5006);
            sEatCard eat = cards.GetEatCard(idx);
            eat.Now = 1;
            cards.SetEatCard((byte)idx, eat);
            // One 5006 feeds 10 experience at 150 percent: 10 × 1.5 = 15.
            Assert.Equal(15, cards.GetEatExp(1));
        }
        finally { Done(server); }
    }

    [Fact]
    public void EvolvingEquipmentUsesUpItsTwinForARank()
    {
        GameServer server = LogIn("items-evolve");
        try
        {
            server.GiveItem("items-evolve", 5005, 1);
            server.SetGold("items-evolve", 100);
            GPlayerData player = Singleton<GPlayerData>.Inst;
            TestGame.Reenter(() => Count(5005) == 2 && player.GoldMoney == 100);
            sSaveItem[] bag = player.GetBagItemAy;
            // Both copies of 5005 are found by slot: item is the first and twin the last. The
            // evolution request names both.
            ushort item = (ushort)Array.FindIndex(bag, x => x.ID == 5005), twin = (ushort)Array.FindLastIndex(bag, x => x.ID == 5005);
            uint money = player.Money;

            // The request is a UI use of EquipEvolution1, carrying the two bag slots.
            TPacket.PushByte((byte)EUISell.EquipEvolution1); TPacket.PushWord(item); TPacket.PushWord(twin);
            GSocket.SendMsg((int)PacketCMDType.PCMD_TYPE_UI_USE, (byte)PacketCMD.PCMD_USE, true);
            Pump(() => !GSocket.ProtocalFlag);

            Assert.Equal(1, Count(5005));
            Assert.Equal(1, player.GetBagItem(item).Rank);
            // charged the price and kind UIQuery reports (10 gold), not money
            Assert.Equal(90u, player.GoldMoney);
            Assert.Equal(money, player.Money);
        }
        finally { Done(server); }
    }

    /// <summary>
    /// The level board's step prize of the role's place comes as system item mail; taking it (as
    /// UI104.Send008_011Handler sends it) puts its item in the bag and the mail leaves the box.
    /// </summary>
    [Fact]
    public void TheRankPrizeMailsItemIsTakenIntoTheBag()
    {
        GameServer server = LogIn("items-mail");
        try
        {
            MailSys mail = Singleton<MailSys>.Inst;
            mail.Load();
            // The rank prize arrives as the mailbox's only system item mail.
            Pump(() => mail.mSystemItemList.Count > 0);
            GetItemMailData got = Assert.Single(mail.mSystemItemList);
            // The take request is the box, the operation and the mail's serial number, sent as
            // 8-11.
            TPacket.PushByte(MailSys.BOX_SYSTEM_ITEM);
            TPacket.PushByte(MailSys.OP_TAKE);
            TPacket.PushDWord(got.ItemData.SN);
            GSocket.SendMsg(8, 11, true, null);
            Pump(() => mail.mSystemItemList.Count == 0);

            Assert.Equal(1, Count(5102));
            // The box is loaded again to show the server no longer lists the mail, not just that
            // the client dropped it.
            mail.Load();
            Pump(() => !GSocket.ProtocalFlag);
            Assert.Empty(mail.mSystemItemList);
        }
        finally { Done(server); }
    }

    /// <summary>
    /// The helmet's details (the bag's detail button) open UI072 with its set.
    /// </summary>
    [Fact]
    public void TheHelmetsDetailsOpenWithItsSet()
    {
        // No server is needed here: after Reset, the shipped page and tables are enough to open
        // item 5001's details.
        TestGame.Reset();
        UI072_DetailInfo page = PvpTests.LoadPage<UI072_DetailInfo>(72);
        Singleton<DetailInfoSys>.Inst.OpenUI(DetailInfoSys.eOpenKind.OpenUI, 5001);
        Assert.True(MonoSingleton<UGUIManager>.Inst.IsUIVisible(72));
        Assert.Equal("初陣套裝", page.transform.Find("mOneSet/Self/Title").GetComponent<UnityEngine.UI.Text>().text);
    }

    /// <summary>
    /// A serial number (SerialNumberInputSys.ChangePrize, 028-001) gives its prize once (GIFT2026's 30 gold too); the answer
    /// ends the wait either way, and brings the role's growth (LV45's level at once).
    /// </summary>
    [Fact]
    public void ASerialNumberGivesItsPrizeOnce()
    {
        GameServer server = LogIn("items-serial");
        try
        {
            SerialNumberInputSys serial = Singleton<SerialNumberInputSys>.Inst;
            // The same code is sent twice. Only one 5101 and one 30 gold may result, and each
            // answer must still clear ProtocalFlag.
            for (int i = 0; i < 2; i++)
            {
                serial.SerialNumber = "GIFT2026";
                serial.ChangePrize();
                Pump(() => !GSocket.ProtocalFlag);
            }
            Assert.Equal(1, Count(5101));
            // its prize 1101 carries the role's gold, once; no VIP comes with it
            Assert.Equal(30u, Singleton<GPlayerData>.Inst.GoldMoney);
            Assert.Equal(0, Singleton<GPlayerData>.Inst.VipLv);
            // LV45's answer sets the role to level 45 straight away.
            serial.SerialNumber = "LV45";
            serial.ChangePrize();
            Pump(() => !GSocket.ProtocalFlag);
            Assert.Equal(45, Singleton<GPlayerData>.Inst.Lv);
        }
        finally { Done(server); }
    }

    /// <summary>
    /// (Run by StartTests' player on the siege ground, for its item's gold.) GIFT2026 keyed in on UI093 (UI053's Btn5) shows each reward it gave as a
    /// centre message (text 990462).
    /// </summary>
    internal static void TheGiftCodeShowsWhatItGave(Player.Host host)
    {
        host.Execute("call UI002 OpenSysSetting");
        // Each step waits with StartTests.Until for the next control to appear before clicking it,
        // and adds StartTests.Tail's output to the failure message.
        Assert.True(StartTests.Until(host, "UI053/BtnObj/Btn5", 5), "no settings" + StartTests.Tail(host));
        host.Execute("click UI053/BtnObj/Btn5");
        Assert.True(StartTests.Until(host, "UI093/mBtn", 5), "no serial page" + StartTests.Tail(host));
        // Keys the code into the serial page's input field before its button is clicked.
        host.Execute("type UI093/mSerialNumber GIFT2026");
        host.Execute("click UI093/mBtn");
        // The first reward message to wait for is the gold. The bag item's message is then checked
        // in the same UI dump.
        Assert.True(StartTests.Until(host, "\"獲得金元寶 x30\"", 5), "no prize shown" + StartTests.Tail(host));
        Assert.Contains("\"獲得簽到錦囊 x1\"", host.Execute("ui"));
        host.Execute("click UI053/BtnClose");
    }

    /// <summary>
    /// Bag space (UIUse BuyBag, 10 gold) grows the bag by role count 101's step x 5 as the buy box says, the step
    /// moving on (50 -> 55, 65, 80, 100); at the step's most (5) it is refused and nothing is paid.
    /// </summary>
    [Fact]
    public void BuyingBagSpaceGrowsTheBagByItsStepTillItsMost()
    {
        GameServer server = LogIn("items-bagspace");
        try
        {
            GPlayerData player = Singleton<GPlayerData>.Inst;
            Assert.True(server.SetGold("items-bagspace", 50));
            TestGame.Reenter(() => player.GoldMoney == 50);
            UI001_PublicInquiry box = PvpTests.LoadPage<UI001_PublicInquiry>(1);
            // BuyBag's first press only opens the inquiry box. Its text is 28133 formatted with 5,
            // the slots the current step adds.
            Singleton<BagSys>.Inst.BuyBag();   // the buy row's first press: the box with the step's slots
            Pump(() => box.InquiryMessage.text == string.Format(GText.Get(28133), 5));
            Assert.Equal(string.Format(GText.Get(28133), 5), box.InquiryMessage.text);
            bool asked = false;
            // The query's answer is awaited before any buy is sent.
            Singleton<UIConsumeSys>.Inst.Send_UIQuery(EUISell.BuyBag, (ok, ids) => asked = true);
            Pump(() => asked);
            // Starting from 50 slots, each accepted buy adds step × 5: +5 gives 55, +10 gives 65,
            // +15 gives 80, +20 gives 100. The fifth buy is refused and leaves 100; four paid buys
            // at 10 gold take 50 down to 10.
            foreach (int size in new[] { 55, 65, 80, 100, 100 })
            {
                Singleton<UIConsumeSys>.Inst.Send_UIConsume(EUISell.BuyBag);
                Pump(() => player.BagNowNum == size);
                Assert.Equal(size, player.BagNowNum);
            }
            Assert.Equal(10u, player.GoldMoney);
            byte step = 0;
            // The role count's Now for BuyBag reads 5, the step's most.
            Singleton<RoleCountSys>.Inst.Send_RoleCountInfo((byte)ERoleCount.BuyBag, (ok, counts) => step = counts[(byte)ERoleCount.BuyBag].Now);
            Assert.Equal(5, step);
        }
        finally { Done(server); }
    }

    [Fact]
    public void AWornHelmetAddsItsRolledValueToItsWearer()
    {
        GameServer server = LogIn("items-helmet");
        try
        {
            GPlayerData player = Singleton<GPlayerData>.Inst;
            ushort helmet = (ushort)Slot(5005);
            // made with its value rolled within its row's bounds (10..10, strength)
            Assert.Equal(10, player.GetBagItem(helmet).AttrAy[0]);
            // The wearer's strength is counted before wearing, to compare with the value after
            // AutoWearEquip.
            float strength = player.CountManTemp(GConst.MainRole, player.GetWarrior(GConst.MainRole)).BaseValue.STR;
            Singleton<BagSys>.Inst.AutoWearEquip(GConst.MainRole);
            // The wait lasts until the helmet's slot appears in the main role's worn items.
            Pump(() => player.GetManTemp(GConst.MainRole).ItemAy.Contains(helmet));
            Assert.Equal(strength + 10, player.CountManTemp(GConst.MainRole, player.GetWarrior(GConst.MainRole)).BaseValue.STR);
        }
        finally { Done(server); }
    }

    /// <summary>
    /// The worn helmet stripped (its slot left empty) is back in the bag, worn by nobody, and its
    /// value leaves its wearer.
    /// </summary>
    [Fact]
    public void AStrippedHelmetIsBackInTheBagAndItsValueLeavesItsWearer()
    {
        GameServer server = LogIn("items-strip");
        try
        {
            GPlayerData player = Singleton<GPlayerData>.Inst;
            ushort helmet = (ushort)Slot(5005);
            float strength = player.CountManTemp(GConst.MainRole, player.GetWarrior(GConst.MainRole)).BaseValue.STR;
            Singleton<BagSys>.Inst.AutoWearEquip(GConst.MainRole);
            Pump(() => player.GetManTemp(GConst.MainRole).ItemAy.Contains(helmet));
            ItemInfo info = GFunction.GetBagItemInfoData(helmet);
            // The removal takes the helmet's bag slot and the equip index that TransEquipIdx
            // derives from its kind. The asserts that follow run without pumping.
            Singleton<BagSys>.Inst.ReomveEquip(helmet, GConst.MainRole, GFunction.TransEquipIdx(info.Kind), info);
            Assert.Equal(255, player.GetBagItem(helmet).UseIdx);
            Assert.DoesNotContain(helmet, player.GetManTemp(GConst.MainRole).ItemAy);
            // After stripping, strength is back to its value before wearing.
            Assert.Equal(strength, player.CountManTemp(GConst.MainRole, player.GetWarrior(GConst.MainRole)).BaseValue.STR);
        }
        finally { Done(server); }
    }
}
