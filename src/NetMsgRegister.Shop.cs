using System.Collections.Generic;
using MyIails;

/// <summary>
/// The shop's replies: store purchases and the exchange list (003), the auction house (009),
/// daily missions and their activity boxes (004), the online prize times (015-024). Replies that
/// change the bag carry the changed slots, and those that spend a currency carry its new balance.
/// </summary>
public static partial class NetMsgRegister
{
    static void RegisterShop(TNetMessageProc[,] procs)
    {
        // 003 store
        Buf(procs, 3, 10, Rec_StoreBuy);
        Buf(procs, 3, 34, Rec_ExchangeList);

        // 009 auction house
        Buf(procs, 9, 1, Rec_AuctionLaunch);
        Buf(procs, 9, 2, Rec_AuctionLaunch);
        Buf(procs, 9, 3, Rec_AuctionBuy);
        Buf(procs, 9, 4, Rec_AuctionList);

        // 004 daily missions
        Buf(procs, 4, 17, Rec_RandomMission);
        Buf(procs, 4, 18, Rec_MissionComplete);
        Buf(procs, 4, 19, Rec_DailyEventBox);

        // 015-024 online time
        Buf(procs, 15, 24, Rec_OnlineTime);
    }

    #region shared blocks

    /// <summary>
    /// [byte count] then each changed bag slot: [word realIdx][sSaveItem] (item ID 0: the slot is
    /// empty now).
    /// </summary>
    static void ReadBagSlots(ref ByteArray buf)
    {
        GPlayerData player = Singleton<GPlayerData>.Inst;
        byte count = TPacket.GetBufToByte(ref buf);
        for (int i = 0; i < count; i++)
        {
            ushort idx = TPacket.GetBufToWord(ref buf);
            sSaveItem item = new sSaveItem(true);
            TPacket.GetBufToType(ref buf, ref item);
            if (item.ID == 0)
            {
                player.DeletBagItem(idx);
                Singleton<ItemSys>.Inst.RemoveItemData(idx);
            }
            else
            {
                player.SetBagItem(idx, item);
                Singleton<ItemSys>.Inst.UpdateItemData(item, idx);
            }
        }
    }

    /// <summary>
    /// [byte value kind][dword balance]: the new balance of the currency a price was paid in
    /// (the kinds StoreSys prices in).
    /// </summary>
    static void ReadBalance(ref ByteArray buf)
    {
        byte kind = TPacket.GetBufToByte(ref buf);
        uint value = TPacket.GetBufToDWord(ref buf);
        GPlayerData player = Singleton<GPlayerData>.Inst;
        switch (kind)
        {
            case 1: player.GoldMoney = value; break;
            case 3: player.Money = value; break;
            case 4: player.Bonus = value; break;
            case 5: player.ActivityCoin = value; break;
            case 27: player.HonorCoin = value; break;
            case 28: player.PKCoin = value; break;
            case 43: player.FactionMoney = value; break;
            case 49: player.SoulStone = value; break;
        }
    }

    static List<sPrizeReward> mGot = new List<sPrizeReward>();

    /// <summary>
    /// Shows what was got on the reward screen.
    /// </summary>
    static void ShowGot(string title)
    {
        if (mGot.Count == 0)
            return;
        Singleton<RewardSys>.Inst.SetRewardData(mGot.ToArray());
        Singleton<RewardSys>.Inst.OpenRewardUI(title);
        mGot.Clear();
    }

    static void Got(ushort itemID, uint num)
    {
        sPrizeReward got = new sPrizeReward(true);
        got.ItemID = itemID;
        got.Num = num;
        mGot.Add(got);
    }

    #endregion

    #region 003 store

    /// <summary>
    /// 003-010: [byte result][word store ID][byte count]; on 1 (bought) the balance and the bag
    /// slots follow; 2 the price is not affordable, 3 the bag is full, 4 no such goods or sold out.
    /// </summary>
    static void Rec_StoreBuy(ref ByteArray buf)
    {
        StoreSys store = Singleton<StoreSys>.Inst;
        byte result = TPacket.GetBufToByte(ref buf);
        sStore goods = Singleton<GData>.Inst.GetStore(TPacket.GetBufToWord(ref buf));
        byte count = TPacket.GetBufToByte(ref buf);
        switch (result)
        {
            case 1:
                ReadBalance(ref buf);
                ReadBagSlots(ref buf);
                if (goods.BuyKind == 2)
                    Singleton<GPlayerData>.Inst.AddFlag(goods.BuySign);
                Got(goods.ItemID, (uint)goods.Num * count);
                if (MonoSingleton<UGUIManager>.Inst.IsUIVisible(EUINum.Store))
                {
                    store.UI.RefreshCurrencyInfo();
                    store.UI.ScrollRefreshData();
                }
                ShowGot(GText.Get(20005));
                break;
            case 2:
                GFunction.NotEnoughHint(EnumUtil.ToEnum<ItemSys.eItemValueKind>(goods.PriceKind));
                break;
            case 3:
                Singleton<GMessage>.Inst.ShowMessage(EMessageType.Around, GText.Get(28097));
                break;
            case 4:
                Singleton<GMessage>.Inst.ShowMessage(EMessageType.Around, GText.Get(28092u));
                break;
            default:
                Singleton<GMessage>.Inst.ShowMessage(EMessageType.MsgBox, string.Format(GText.Get(980073), result));
                break;
        }
    }

    /// <summary>
    /// 003-034: [double free refresh time][byte free refreshes left][byte count] then each goods
    /// on offer: [word store ID][byte 1 already bought]. Answers both the query (1) and a refresh (2).
    /// </summary>
    static void Rec_ExchangeList(ref ByteArray buf)
    {
        StoreSys store = Singleton<StoreSys>.Inst;
        store.FreeCDTime = TPacket.GetBufToDouble(ref buf);
        store.FreeCount = TPacket.GetBufToByte(ref buf);
        byte count = TPacket.GetBufToByte(ref buf);
        store.ExchangeItemList.Clear();
        store.ExchangeCanbuyList.Clear();
        for (int i = 0; i < count; i++)
        {
            store.ExchangeItemList.Add(TPacket.GetBufToWord(ref buf));
            store.ExchangeCanbuyList.Add(TPacket.GetBufToBool(ref buf));
        }
        store.InquiryExchangeTimeFlag = false;
        if (MonoSingleton<UGUIManager>.Inst.IsUIVisible(EUINum.Store) && store.StoreUIKind == StoreSys.eStoreUI.Exchange)
        {
            store.UI.SetScroll();
            store.RefreshExChangeBtn();
        }
    }

    #endregion

    #region 009 auction

    static sAuctionData ReadAuction(ref ByteArray buf)
    {
        sAuctionData data = new sAuctionData(true);
        data.SeriaNo = TPacket.GetBufToDWord(ref buf);
        TPacket.GetBufToType(ref buf, ref data.ItemData);
        data.Price = TPacket.GetBufToDWord(ref buf);
        data.OwerManID = TPacket.GetBufToDWord(ref buf);
        data.RemoveTime = TPacket.GetBufToDouble(ref buf);
        return data;
    }

    static void RefreshAuctionUI()
    {
        if (MonoSingleton<UGUIManager>.Inst.IsUIVisible(EUINum.Auction))
            Singleton<AuctionSys>.Inst.UI.SwitchUI.InitData();
    }

    /// <summary>
    /// 009-001 (put up) and 009-002 (taken down): [byte result] (1 done, 2 no such item or count,
    /// 3 no free place, 4 not the seller's), the bag slots, then the seller's goods now on sale:
    /// [byte count] and each sAuctionData ([dword serial][sSaveItem][dword price][dword seller]
    /// [double time taken down]).
    /// </summary>
    static void Rec_AuctionLaunch(ref ByteArray buf)
    {
        AuctionSys auction = Singleton<AuctionSys>.Inst;
        byte result = TPacket.GetBufToByte(ref buf);
        ReadBagSlots(ref buf);
        byte count = TPacket.GetBufToByte(ref buf);
        auction.ClearAllLaunchDatAy();
        for (int i = 0; i < count; i++)
            auction.SetLaunchData(i, ReadAuction(ref buf));
        if (result != 1)
            Singleton<GMessage>.Inst.ShowMessage(EMessageType.Error, string.Format(GText.Get(980073), result));
        else if (MonoSingleton<UGUIManager>.Inst.IsUIVisible(EUINum.Auction))
            auction.UI.SetPopGroup(false);
        RefreshAuctionUI();
    }

    /// <summary>
    /// 009-003: [byte result] (1 bought, 2 gone already, 3 money short, 4 own goods, 5 bag full)
    /// [dword serial];
    /// on 1 the balance and bag slots follow.
    /// </summary>
    static void Rec_AuctionBuy(ref ByteArray buf)
    {
        AuctionSys auction = Singleton<AuctionSys>.Inst;
        byte result = TPacket.GetBufToByte(ref buf);
        TPacket.GetBufToDWord(ref buf);
        switch (result)
        {
            case 1:
                sAuctionData data = new sAuctionData(true);
                auction.GetAuctionData(auction.MainSelectIdx, ref data);
                ReadBalance(ref buf);
                ReadBagSlots(ref buf);
                Got(data.ItemData.ID, data.ItemData.NumStack);
                auction.SelectInquireType(auction.LeftSelectKind);
                ShowGot(GText.Get(20005));
                break;
            case 3:
                auction.ShowMoneyNotEnough();
                break;
            case 4:
                auction.ShowBuySelfItem();
                break;
            case 5:
                Singleton<GMessage>.Inst.ShowMessage(EMessageType.Error, GText.Get(28097));
                break;
            default:
                Singleton<GMessage>.Inst.ShowMessage(EMessageType.Error, GText.Get(28101));
                auction.SelectInquireType(auction.LeftSelectKind);
                break;
        }
    }

    /// <summary>
    /// 009-004: [byte page][byte count] then each sAuctionData; page 0 starts a new list, later
    /// pages add to it.
    /// </summary>
    static void Rec_AuctionList(ref ByteArray buf)
    {
        AuctionSys auction = Singleton<AuctionSys>.Inst;
        byte page = TPacket.GetBufToByte(ref buf);
        byte count = TPacket.GetBufToByte(ref buf);
        if (page == 0)
            auction.ClearAucionDataList();
        for (int i = 0; i < count; i++)
            auction.SetAuctionData(ReadAuction(ref buf));
        RefreshAuctionUI();
    }

    #endregion

    #region 004 daily missions

    /// <summary>
    /// 004-017: [byte count] then each of today's random missions (sDayMission).
    /// </summary>
    static void Rec_RandomMission(ref ByteArray buf)
    {
        byte count = TPacket.GetBufToByte(ref buf);
        List<sDayMission> list = new List<sDayMission>(count);
        for (int i = 0; i < count; i++)
        {
            sDayMission mission = new sDayMission();
            if (!TPacket.GetBufToType(ref buf, ref mission))
                break;
            list.Add(mission);
        }
        Singleton<DailyEventSys>.Inst.SetRandomEvent(list);
    }

    /// <summary>
    /// 004-018: [byte result][word mission ID][word sign]: on 1 the mission's sign flag is set, so
    /// it is not reported again and its points count.
    /// </summary>
    static void Rec_MissionComplete(ref ByteArray buf)
    {
        byte result = TPacket.GetBufToByte(ref buf);
        TPacket.GetBufToWord(ref buf);
        ushort sign = TPacket.GetBufToWord(ref buf);
        if (result == 1 && !Singleton<GPlayerData>.Inst.CheckFlagAy(sign))
            Singleton<GPlayerData>.Inst.AddFlag(sign);
    }

    /// <summary>
    /// 004-019: [byte result][byte box][word flag]; on 1 (given) the bag slots follow, the box's
    /// flag is set and its rewards are shown; 2 not enough activity points, 3 taken already.
    /// </summary>
    static void Rec_DailyEventBox(ref ByteArray buf)
    {
        DailyEventSys daily = Singleton<DailyEventSys>.Inst;
        byte result = TPacket.GetBufToByte(ref buf);
        byte box = TPacket.GetBufToByte(ref buf);
        ushort flag = TPacket.GetBufToWord(ref buf);
        if (result != 1)
        {
            Singleton<GMessage>.Inst.ShowMessage(EMessageType.Argument, GText.Get(210616));
            return;
        }
        ReadBagSlots(ref buf);
        Singleton<GPlayerData>.Inst.AddFlag(flag);
        if (daily.TargetPrize != null && daily.TargetPrize.ID == box)
        {
            mGot.AddRange(daily.TargetPrize.Rewards);
            ShowGot(daily.TargetPrize.Title);
        }
        daily.CheckRedDot();
    }

    #endregion

    #region 015-024 online time

    /// <summary>
    /// 015-024: [byte kind] then for 1 (today) [dword seconds on line today][byte bit i+1 set:
    /// card i paid out], for 2 (the limited-time event) [dword seconds on line in it][word login days].
    /// </summary>
    static void Rec_OnlineTime(ref ByteArray buf)
    {
        OnLinePrizzeSys online = Singleton<OnLinePrizzeSys>.Inst;
        byte kind = TPacket.GetBufToByte(ref buf);
        if (kind == 1)
        {
            uint seconds = TPacket.GetBufToDWord(ref buf);
            online.ReceiveOnlineDayTimeData(seconds, TPacket.GetBufToByte(ref buf));
        }
        else
        {
            uint seconds = TPacket.GetBufToDWord(ref buf);
            online.ReceiveOnlineSpecialTimeData(seconds, TPacket.GetBufToWord(ref buf));
        }
    }

    #endregion
}
