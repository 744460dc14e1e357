/*
 * Keeps the client-side state of the auction screen and builds the packets it sends. Search
 * results and the player's own listings are kept in two lists that response handlers fill through
 * SetAuctionData and SetLaunchData. InitTitleData turns parallel kind and name arrays into root
 * and sub units. SetLeaderTitle shows those units as a collapsible left tree, and the PreSelect
 * coroutine then opens a root and clicks a sub entry, whose SubClick sends the inquiry. Listing an
 * item, buying one, removing one and buying extra listing slots each go through a chain of
 * confirmation boxes whose button callbacks push fields into TPacket and send them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using MyIails;

public class AuctionSys : Singleton<AuctionSys>
{
    /// <summary>
    /// Each member is a distinct bit, so groups can be combined with bitwise OR.
    /// </summary>
    [Flags]
    public enum eAuctionGroup
    {
        None = 0,
        G_Left01 = 1,
        G_Left02 = 1 << 1,
        G_Down01 = 1 << 2,
        G_Down02 = 1 << 3,
        G_Pop01 = 1 << 4,
    }
    public enum eAuction
    {
        [EnumOrder(Order = 0)]
        Fair = 0,
        [EnumOrder(Order = 1)]
        Launch = 1
    }

    public enum eScrollSysKind
    {
        LeftKindScroll = 0,
        MidScroll = 1,
        LaunchScroll = 2
    }

    public enum ePageKind
    {
        [EnumOrder(Order = 0)]
        Equip = 0,
        [EnumOrder(Order = 1)]
        Other = 1,
        [EnumOrder(Order = 2)]
        Warrior = 2
    }

    /// <summary>
    /// RootKind ties a sub unit to the root entry it is listed under; root units leave SubKind at
    /// zero.
    /// </summary>
    struct sKindUnit
    {
        public ushort RootKind;
        public ushort SubKind;
        public uint Name;
    }

    //Field
    public readonly ushort[] LAUNCH_PRICE = new ushort[] { 1000, 2000, 3000, 4000, 5000 };
    /// <summary>
    /// Upper bound on the slot index that SetLaunchData accepts, and the initial capacity of
    /// LaunchDataList.
    /// </summary>
    public const int LAUNCH_MAX_NUM = 5;
    public const byte LAUNCH_MIN_PRICE = 10;

    /// <summary>
    /// ROOT_KIND and ROOT_NAME are parallel arrays. OpenUI(Kind, Data) picks RootIdx 0, 1 or 2 in
    /// the same weapon, equipment, consumables order.
    /// </summary>
    public readonly ushort[] ROOT_KIND = new ushort[] { (ushort)ItemSys.eItemKindRange.WeaponRangeStart_101, (ushort)ItemSys.eItemKindRange.EquipRangeStart_110, (ushort)ItemSys.eItemKindRange.ConsumablesRangeStart_151 };
    public readonly uint[] ROOT_NAME = new uint[] { 20194, 20127, 20474 };

    /// <summary>
    /// Parallel to SUB_NAME_WEAPON, and both must be the same length because InitTitleData indexes
    /// them with one counter; the same holds for the equipment pair.
    /// </summary>
    public readonly ushort[] SUB_KIND_WEAPON = new ushort[] { (ushort)ItemSys.eItemKind.WeaponALL_256, (ushort)ItemSys.eItemKind.Avatar_101, (ushort)ItemSys.eItemKind.Card_102, (ushort)ItemSys.eItemKind.Hair_103, (ushort)ItemSys.eItemKind.Memory_105, (ushort)ItemSys.eItemKind.Source_106, (ushort)ItemSys.eItemKind.HP_107, (ushort)ItemSys.eItemKind.PhysicalAttack_108, (ushort)ItemSys.eItemKind.SpellPower_109 };
    public readonly uint[] SUB_NAME_WEAPON = new uint[] { 20126, 210653, 210654, 210655, 210656, 210657, 210658, 210659, 210660 };

    public readonly ushort[] SUB_KIND_EQUIP = new ushort[] { (ushort)ItemSys.eItemKind.EquipALL_257, (ushort)ItemSys.eItemKind.Helmet_110, (ushort)ItemSys.eItemKind.Necklace_111, (ushort)ItemSys.eItemKind.Armor_112, (ushort)ItemSys.eItemKind.Armguard_113, (ushort)ItemSys.eItemKind.Ring_114, (ushort)ItemSys.eItemKind.Shoes_115 };
    public readonly uint[] SUB_NAME_EQUIP = new uint[] { 20126, 20195, 20196, 20197, 20198, 20199, 20200 };

    readonly byte SUB_KIND_OTHER = (byte)ItemSys.eItemKindRange.ConsumablesRangeStart_151;
    readonly uint SUB_NAME_OTHER = 20474;

    /// <summary>
    /// BuyNowCount and BuyMax are the owned and maximum listing slot counts filled by
    /// GetBuyFieldCount; BuyField refuses a purchase when they are equal.
    /// </summary>
    public byte BuyNowCount;
    public byte BuyMax;
    /// <summary>
    /// Zero-based result page sent with each inquiry and used by GetUpdateLimit.
    /// </summary>
    public byte NowInquirePage;
    public uint LaunchPrice;

    public int RootIdx;
    public ushort SubKind;

    /// <summary>
    /// When set, SetLeaderTitle keeps the current left tree and skips preselection.
    /// </summary>
    public bool NotRefreshLeftScroll;


    /// <summary>
    /// One-shot flag set by OpenUI(Kind, Data) and cleared by the next SubClick that is carried
    /// out, which then queries only mCustomAuctionData's item.
    /// </summary>
    public bool CustomSelect;
    public eAuction NowTopPageKind;

    List<sAuctionData> AuctionDataList = new List<sAuctionData>();
    /// <summary>
    /// Entries are appended in call order; the slot index given to SetLaunchData is only
    /// range-checked.
    /// </summary>
    List<sAuctionData> LaunchDataList = new List<sAuctionData>((int)LAUNCH_MAX_NUM);

    List<sLeaderTitle> mTitleList = new List<sLeaderTitle>();
    List<sKindUnit> mRootList = new List<sKindUnit>();
    List<sKindUnit> mSubList = new List<sKindUnit>();
    List<ItemInfo> mItemDataList = new List<ItemInfo>();

    uint mFieldPrice;

    /// <summary>
    /// Quantity chosen in the stack dialog, kept between the quantity box and the confirmation
    /// callback that sends it.
    /// </summary>
    uint mLaunchStack;
    /// <summary>
    /// Index into mItemDataList for the item being listed; -1 means none selected, and
    /// TryGetItemData then fails.
    /// </summary>
    public int LaunchSelectIdx = -1;
    /// <summary>
    /// Index of the selected row, used against AuctionDataList for buying and against
    /// LaunchDataList for removal; callers must keep it in range for the Check methods, which do
    /// not test it.
    /// </summary>
    public int MainSelectIdx = -1;

    /// <summary>
    /// Sub kind currently highlighted in the left tree; RootClick marks the matching sub unit
    /// selected when it expands a root.
    /// </summary>
    public int LeftSelectKind = (int)ItemSys.eItemKindRange.WeaponRangeStart_101;
    sAuctionData mCustomAuctionData;
    //Field

    //property
    public UI074_Auction UI
    {
        get { return MonoSingleton<UGUIManager>.Inst.GetUIComponent(EUINum.Auction) as UI074_Auction; }
    }

    public int ItemDataCount
    {
        get { return mItemDataList.Count; }
    }

    public List<ItemInfo> ItemDataList
    {
        set { mItemDataList = value; }
    }

    public bool TryGetItemData(int Idx, ref ItemInfo itemInfo)
    {
        return GUtil.CheckIndex<ItemInfo>(mItemDataList, Idx, ref itemInfo);
    }

    //property

    protected override void Init()
    {
        InitTitleData();
    }

    //titleData
    void InitTitleData()
    {
        // One struct is reused for every unit. Root units are added first, so their SubKind stays
        // at its default of zero.
        sKindUnit unit = new sKindUnit();

        List<ushort> SubKindWeaponAy = new List<ushort>(SUB_KIND_WEAPON);
        List<uint> SubNameWeaponAy = new List<uint>(SUB_NAME_WEAPON);

        List<ushort> SubKindEquipAy = new List<ushort>(SUB_KIND_EQUIP);
        List<uint> SubNameEquipAy = new List<uint>(SUB_NAME_EQUIP);

        // The lists are reversed because RootClick inserts each sub unit at find + 1, which
        // reverses them again. For example, WeaponALL_256 ends up last in the reversed weapon
        // list, is inserted last, and so shows directly under its root, giving the order of
        // SUB_KIND_WEAPON.
        SubKindWeaponAy.Reverse();
        SubNameWeaponAy.Reverse();

        SubKindEquipAy.Reverse();
        SubNameEquipAy.Reverse();



        for (int i = 0; i < ROOT_KIND.Length; i++)
        {
            unit.RootKind = ROOT_KIND[i];
            unit.Name = ROOT_NAME[i];
            mRootList.Add(unit);
        }

        for (int i = 0; i < SUB_KIND_WEAPON.Length; i++)
        {
            unit.RootKind = ROOT_KIND[0];
            unit.SubKind = SubKindWeaponAy[i];
            unit.Name = SubNameWeaponAy[i];
            mSubList.Add(unit);
        }

        for (int i = 0; i < SUB_KIND_EQUIP.Length; i++)
        {
            unit.RootKind = ROOT_KIND[1];
            unit.SubKind = SubKindEquipAy[i];
            unit.Name = SubNameEquipAy[i];
            mSubList.Add(unit);
        }

        //SubKind_Other
        unit.RootKind = ROOT_KIND[2];
        unit.SubKind = SUB_KIND_OTHER;
        unit.Name = SUB_NAME_OTHER;
        mSubList.Add(unit);

    }
    //titleData

    //Function

    //openUI
    public void OpenUI(eAuction Kind)
    {
        // Queries the listing-slot purchase info for the auction before the page opens;
        // UpdateBuyField repeats this query after a successful purchase.
        Singleton<UIConsumeSys>.Inst.Send_UIQuery(EUISell.Auction, null, false);

        NowTopPageKind = Kind;

        // The chosen top page, Fair or Launch, is passed to the auction page as its only int
        // argument.
        MonoSingleton<UGUIManager>.Inst.NextPage(EUINum.Auction, new int[] { (int)NowTopPageKind });
    }

    /// <summary>
    /// Opens the auction with the tree preselected on the item in Data. For example, an item of
    /// kind 112 falls in the equipment range 110 to 115, so RootIdx becomes 1 and SubKind becomes
    /// 112.
    /// </summary>
    public void OpenUI(eAuction Kind, sAuctionData Data)
    {
        mCustomAuctionData = Data;
        sItemType itemData = Singleton<GData>.Inst.GetItemType(Data.ItemData.ID);
        if (Singleton<ItemSys>.Inst.CheckKindRange(itemData.Kind, ItemSys.eItemKindRange.WeaponRangeStart_101, ItemSys.eItemKindRange.WeaponRangeEnd_109))
        {
            RootIdx = 0;
        }
        else if (Singleton<ItemSys>.Inst.CheckKindRange(itemData.Kind, ItemSys.eItemKindRange.EquipRangeStart_110, ItemSys.eItemKindRange.EquipRangeEnd_115))
        {
            RootIdx = 1;
        }
        else
        {
            RootIdx = 2;
        }

        SubKind = (ushort)itemData.Kind;

        // Must be set before the page opens so that the SubClick reached through PreSelect sends
        // the single-item query.
        CustomSelect = true;
        Singleton<UIConsumeSys>.Inst.Send_UIQuery(EUISell.Auction, null, false);

        NowTopPageKind = Kind;

        MonoSingleton<UGUIManager>.Inst.NextPage(EUINum.Auction, new int[] { (int)NowTopPageKind });
    }
    //openUI

    //MessageBox
    public void VipNotEnoughHint()
    {
        Singleton<GMessage>.Inst.ShowMessageBoxByOneBtn(GText.Get(20460), GText.Get(21084), null, 0, new OnClickEvent3(GotoVipUI), 0, GText.Get(21085), TextAnchor.MiddleCenter);
    }

    void GotoVipUI(GameObject Obj, int Num)
    {
        MonoSingleton<UGUIManager>.Inst.NextPage(EUINum.VipUI);
    }

    //Buy
    public bool CheckMoneyNotEnough()
    {
        // Compares the selected row's price with the player's money; MainSelectIdx must index
        // AuctionDataList.
        return AuctionDataList[MainSelectIdx].Price > Singleton<GPlayerData>.Inst.Money;
    }

    public void ShowMoneyNotEnough()
    {
        Singleton<GMessage>.Inst.ShowMessage(EMessageType.Error, GText.Get(28104));
    }

    public bool CheckBuySelfItem()
    {
        return AuctionDataList[MainSelectIdx].OwerManID == Singleton<GPlayerData>.Inst.ManID;
    }

    public void ShowBuySelfItem()
    {
        Singleton<GMessage>.Inst.ShowMessage(EMessageType.Error, GText.Get(21250));
    }
    //Buy
    //MessageBox

    //Inqurie
    public void SetAuctionData(sAuctionData data)
    {
        AuctionDataList.Add(data);
    }

    public void ClearAucionDataList()
    {
        if (AuctionDataList != null)
            AuctionDataList.Clear();
    }

    public int GetAuctionDataCount()
    {
        return AuctionDataList.Count;
    }

    public bool GetAuctionData(int i, ref sAuctionData Data)
    {
        if (i < 0 || AuctionDataList.Count == 0 || i >= AuctionDataList.Count)
            return false;
        Data = AuctionDataList[i];
        return true;
    }

    public int GetUpdateLimit()
    {
        // Page size is 18 rows, so the limit covers every page loaded so far; for NowInquirePage 2
        // it is (2 + 1) * 18 = 54.
        return (NowInquirePage + 1) * 18;
    }

    public void ResetNowInquirePage()
    {
        NowInquirePage = 0;
    }
    //Inqurie

    //Sell(Field & Register)
    public void SetLaunchData(int Idx, sAuctionData data)
    {
        // Only indices 0 to LAUNCH_MAX_NUM - 1 are accepted; anything else logs an error and
        // nothing is stored.
        if (Idx < 0 || Idx >= LAUNCH_MAX_NUM)
        {
            D.error("SetLaunchData Idx Error");
            return;
        }
        LaunchDataList.Add(data);
    }

    public void ClearAllLaunchDatAy()
    {
        if (LaunchDataList != null)
            LaunchDataList.Clear();
    }

    public int GetLaunchListCount()
    {
        return LaunchDataList.Count;
    }

    public bool GetLaunchData(int i, ref sAuctionData Data)
    {
        if (i < 0 || LaunchDataList.Count == 0 || i >= LaunchDataList.Count)
            return false;
        // An entry whose SeriaNo is zero counts as an empty slot and is not returned.
        if (LaunchDataList[i].SeriaNo == 0)
            return false;

        Data = LaunchDataList[i];

        return true;
    }
    //Sell

    //LaunchItem
    public void CheckLaunchItem()
    {
        ItemInfo item = null;

        if (!this.TryGetItemData(LaunchSelectIdx, ref item))
            return;

        // Kinds from WeaponRangeStart_101 through EquipRangeEnd_115 are listed one at a time;
        // every other kind first asks for a quantity.
        if (Singleton<ItemSys>.Inst.CheckKindRange(item.Kind, ItemSys.eItemKindRange.WeaponRangeStart_101, ItemSys.eItemKindRange.EquipRangeEnd_115))
        {
            LaunchItemNoStack();
        }
        else
        {
            LaunchItemStack();
        }
    }

    void LaunchItemNoStack()
    {
        ItemInfo item = null;

        if (!this.TryGetItemData(LaunchSelectIdx, ref item))
            return;

        // The listing fee is chosen by colour level, so ColorLv must be between 1 and 5; ColorLv 3
        // reads LAUNCH_PRICE[2], which is 3000.
        ushort price = LAUNCH_PRICE[item.ColorLv - 1];

        Singleton<GMessage>.Inst.ShowMessageBox(GText.Get(20493), string.Format(GText.Get(28108), item.Name, LaunchPrice, price), null, 0, null, 0, string.Empty, new OnClickEvent3(SendLaunchNoStackItem), 0, string.Empty, TextAnchor.MiddleCenter);
    }

    void LaunchItemStack()
    {
        ItemInfo item = null;

        if (!this.TryGetItemData(LaunchSelectIdx, ref item))
            return;

        ushort num = 0;

        // Total of this item ID across the bag, capped at 255, is the highest value the quantity
        // box offers; 300 in the bag offers 1 to 255.
        num = GFunction.GetBagItemTotalNum(item.ID);

     
        if (num > 255)
        {
            num = 255;
        }

        // The value picked in this box reaches CheckLaunchItemStack as Num.
        Singleton<GMessage>.Inst.ShowMessageBoxByCheckValue(GText.Get(20501), GText.Get(21304), 1, num, 1, (OnClickEvent3)null, new OnClickEvent3(CheckLaunchItemStack), string.Empty);
    }

    void CheckLaunchItemStack(GameObject Obj, int Num)
    {
        ItemInfo item = null;

        if (!this.TryGetItemData(LaunchSelectIdx, ref item))
            return;

        ushort price = LAUNCH_PRICE[item.ColorLv - 1];

        // Stored so that SendLaunchStackItem, which runs later from the confirmation box, sends
        // the same quantity.
        mLaunchStack = Convert.ToUInt32(Num);

        Singleton<GMessage>.Inst.ShowMessageBox(GText.Get(20493), string.Format(GText.Get(28108), (string.Format(GText.Get(21249), item.Name, mLaunchStack)), LaunchPrice, price), null, 0, null, 0, string.Empty, new OnClickEvent3(SendLaunchStackItem), 0, string.Empty, TextAnchor.MiddleCenter);
    }

    //LaunchItem

    //LaunchLimitCount
    byte GetLaunchLimitCount()
    {
        // Starts from the owned slot count and adds one for each of the player flags 27 and 28
        // that is set; 3 owned slots with both flags set give 5.
        byte count = BuyNowCount;
        if (Singleton<GPlayerData>.Inst.CheckFlagAy(27))
            count++;
        if (Singleton<GPlayerData>.Inst.CheckFlagAy(28))
            count++;

        return count;
    }
    //LaunchLimitCount

    //RemoveTime
    public string GetRemoveTime(double removeTime)
    {
        // removeTime is an OLE Automation date, and the gap to the server clock decides which text
        // is returned. For example, 45 minutes left gives text 21082, 2000 minutes left gives
        // 21079, and a time already past gives a negative gap and text 21083.
        DateTime dt = DateTime.FromOADate(removeTime);
        TimeSpan ts = dt.Subtract(Singleton<GData>.Inst.ServerDateTime);

        if (ts.TotalMinutes < 30)
        {
            return GText.Get(21083);
        }
        else if (ts.TotalMinutes > 30 && ts.TotalMinutes < 60)
        {
            return GText.Get(21082);
        }
        else if (ts.TotalMinutes > 60 && ts.TotalMinutes < 180)
        {
            return GText.Get(21081);
        }
        else if (ts.TotalMinutes > 180 && ts.TotalDays < 1)
        {
            return GText.Get(21080);
        }
        else if (ts.TotalMinutes > 1440 && ts.TotalMinutes < 2880)
        {
            return GText.Get(21079);
        }
        else
        {
            return GText.Get(21078);
        }
    }
    //RemoveTime

    //BuyField
    public void UpdateBuyField(bool success, EUISell id)
    {
        // Only a successful purchase for the auction refreshes the slot info, shows the message
        // and rebuilds the switch UI.
        if (success && id == EUISell.Auction)
        {
            Singleton<UIConsumeSys>.Inst.Send_UIQuery(EUISell.Auction, null, false);

            Singleton<GMessage>.Inst.ShowMessage(EMessageType.Error, GText.Get(28134));

            UI.SwitchUI.InitUI();
        }
    }

    public void BuyField()
    {
        // The next slot price is read before the limit check so that the confirmation box can show
        // it.
        mFieldPrice = Singleton<UIConsumeSys>.Inst.GetUIConsumerNextPrice(EUISell.Auction);

        if (BuyNowCount == BuyMax)
        {
            Singleton<GMessage>.Inst.ShowMessage(EMessageType.Error, GText.Get(980015));
            return;
        }

        ShowBuyBagMessageBox();
    }

    public void SendRoleCount()
    {
        Singleton<RoleCountSys>.Inst.Send_RoleCountInfo((byte)RoleCountSys.ROLE_COUNT_EXT_KIND.AUCTION, GetBuyFieldCount);
    }

    /// <summary>
    /// Callback for SendRoleCount; on success it reads the Now and Max of the auction entry, and on
    /// failure it keeps the old counts.
    /// </summary>
    void GetBuyFieldCount(bool success, Dictionary<byte, sRoleCountInfo> infoAy)
    {
        if (success)
        {
            BuyNowCount = infoAy[(byte)RoleCountSys.ROLE_COUNT_EXT_KIND.AUCTION].Now;
            BuyMax = infoAy[(byte)RoleCountSys.ROLE_COUNT_EXT_KIND.AUCTION].Max;
        }
    }

    void ShowBuyBagMessageBox()
    {
        Singleton<GMessage>.Inst.ShowMessageBox(GText.Get(21094), string.Format(GText.Get(21095), mFieldPrice), null, 0, null, 0, string.Empty, new OnClickEvent3(BuyFieldProtocol), 0, string.Empty, TextAnchor.MiddleCenter);
    }
    //BuyField

    //RemovedItem
    public void SendRemoveItem()
    {
        if (MainSelectIdx < 0 || LaunchDataList.Count == 0)
            return;
        TPacket.PushDWord(LaunchDataList[MainSelectIdx].SeriaNo);
        GSocket.SendMsg(9, 2, true, null);
    }

    //RemovedItem
    //Function

    //Protocol
    //SEND
    //PG_AT_REQ_REGISTER_CS_REQ
    public void SendLaunchItemProtocol(uint Num)
    {
        ItemInfo item = null;

        if (!this.TryGetItemData(LaunchSelectIdx, ref item))
            return;

        TPacket.PushByte((sbyte)1);
        TPacket.PushDWord((int)item.RealIdx);
        TPacket.PushDWord(Num);
        TPacket.PushDWord(LaunchPrice);
        GSocket.SendMsg(9, 1, true, null);
    }

    public void SendInquireItemPage(byte startKind, byte endKind, byte Page)
    {
        TPacket.PushByte(startKind);
        TPacket.PushByte(endKind);
        TPacket.PushByte(Page);
        GSocket.SendMsg(9, 4, true, null);
    }

    /// <summary>
    /// Count is written as a single byte, so a Count over 255 sends nothing. ItemID must hold at
    /// least Count elements.
    /// </summary>
    public void SendInquireItem(byte startKind, byte endKind, byte Page, int Count, ushort[] ItemID, uint seriaNo = 0)
    {
        if (Count > 255)
        {
            return;
        }

        TPacket.PushByte(startKind);
        TPacket.PushByte(endKind);
        TPacket.PushByte(Page);
        TPacket.PushByte((byte)Count);

        for (int i = 0; i < Count; i++)
        {
            TPacket.PushWord(ItemID[i]);
        }

        // The serial number is only appended when it is non-zero, so the packet has no trailing
        // DWord for an ordinary item query.
        if (seriaNo != 0)
        {
            TPacket.PushDWord(seriaNo);               
        }
       

        GSocket.SendMsg(9, 4, true, null);

      

    }

    //PG_AT_REQ_PURCHASE_CS_REQ

    public void SendBuyItem()
    {
        if (MainSelectIdx < 0 || AuctionDataList.Count == 0)
            return;
        TPacket.PushDWord(AuctionDataList[MainSelectIdx].SeriaNo);
        GSocket.SendMsg(9, 3, true, null);
    }

    //Recive

    public void SelectInquireType(int Kind)
    {
        // The two ALL kinds, 256 and 257, must be tested before the consumables test because both
        // are also >= 151. WeaponALL_256 queries kinds 101 to 109, and any kind from 151 up other
        // than those two queries 151 to 254.
        if (Kind == (int)ItemSys.eItemKind.WeaponALL_256)
        {
            SendInquireItemPage((byte)ItemSys.eItemKindRange.WeaponRangeStart_101, (byte)ItemSys.eItemKindRange.WeaponRangeEnd_109, NowInquirePage);
        }
        else if (Kind == (int)ItemSys.eItemKind.EquipALL_257)
        {
            SendInquireItemPage((byte)ItemSys.eItemKindRange.EquipRangeStart_110, (byte)ItemSys.eItemKindRange.EquipRangeEnd_115, NowInquirePage);
        }
        else if (Kind >= (byte)ItemSys.eItemKindRange.ConsumablesRangeStart_151)
        {
            SendInquireItemPage((byte)ItemSys.eItemKindRange.ConsumablesRangeStart_151, (byte)ItemSys.eItemKindRange.ConsumablesRangeEnd_254, NowInquirePage);
        }
        else
        {
            // A single kind is sent as both ends of the range, and Convert.ToByte would throw for
            // a Kind above 255.
            SendInquireItemPage(Convert.ToByte(Kind), Convert.ToByte(Kind), NowInquirePage);
        }
    }

    void BuyFieldProtocol(GameObject Obj, int Num)
    {

        // The pending TPacket contents are moved into TempBuf, which is then handed to the consume
        // request.
        TPacket.SendBufToTemp();
        Singleton<UIConsumeSys>.Inst.Send_UIConsume(EUISell.Auction, TPacket.TempBuf, new UIConsumeSys.UIConsumerCallback(this.UpdateBuyField), 0);
    }

    void SendLaunchNoStackItem(GameObject Obj, int Num)
    {
        // The popup group is closed whether or not the later money check lets the listing go
        // ahead.
        UI.SetPopGroup(false);
        ItemInfo item = null;

        if (!this.TryGetItemData(LaunchSelectIdx, ref item))
            return;

        // The fee is rechecked here because the player's money can change while the confirmation
        // box is open.
        if (LAUNCH_PRICE[item.ColorLv - 1] > Singleton<GPlayerData>.Inst.Money)
        {
            Singleton<GMessage>.Inst.ShowMessage(EMessageType.Error, GText.Get(28104));
            return;
        }

        SendLaunchItemProtocol(1);
    }

    void SendLaunchStackItem(GameObject Obj, int Num)
    {
        UI.SetPopGroup(false);
        ItemInfo item = null;

        if (!this.TryGetItemData(LaunchSelectIdx, ref item))
            return;

        if (LAUNCH_PRICE[item.ColorLv - 1] > Singleton<GPlayerData>.Inst.Money)
        {
            Singleton<GMessage>.Inst.ShowMessage(EMessageType.Error, GText.Get(28104));
            return;
        }

        // The quantity sent is the one stored by CheckLaunchItemStack, not this callback's Num.
        SendLaunchItemProtocol(Convert.ToUInt32(mLaunchStack));
    }
    //Protocol

    #region Title
    public void SetLeaderTitle(UnityAction callBcak, int rootIdx, int subKind)
    {
        if (NotRefreshLeftScroll)
            return;

        mTitleList.Clear();

        sLeaderTitle title = new sLeaderTitle();

        for (int i = 0; i < mRootList.Count; i++)
        {
            // Skips a root kind that is already in the list, so each root appears once even if
            // mRootList repeats a kind.
            int idx = mTitleList.FindIndex((sLeaderTitle x) => x.TitleKind == ELeaderTitleKind.Root && x.Value1 == mRootList[i].RootKind);               
            if (idx == -1)
            {
                title.TitleKind = ELeaderTitleKind.Root;
                title.Value1 = mRootList[i].RootKind;
                // Value2 false means the root starts collapsed; RootClick flips it on every
                // toggle.
                title.Value2 = false;
                title.Name = GText.Get(mRootList[i].Name);
                title.Click = RootClick;

                mTitleList.Add(title);
            }
        }
        // Runs once the root entries exist and before the preselection coroutine starts.
        callBcak();

        // Kinds from 0x100 up (WeaponALL, EquipALL) are excluded before Convert.ToByte, which
        // would overflow on them. Any consumable kind is folded to the single consumables sub entry.
        if (subKind < 0x100 && Singleton<ItemSys>.Inst.CheckKindRange(Convert.ToByte(subKind), ItemSys.eItemKindRange.ConsumablesRangeStart_151, ItemSys.eItemKindRange.ConsumablesRangeEnd_254))
        {
            subKind = GUtil.ToUshort(ItemSys.eItemKindRange.ConsumablesRangeStart_151);

        }
        // Preselection runs as a coroutine because it has to wait for the left scroll to unlock
        // after the root expands.
        CoroutineMgr.StartCoroutineEx(PreSelect(rootIdx, subKind));
    }

    /// <summary>
    /// isOpen is the root's current state: false expands the root by inserting its sub units right
    /// after it, and true collapses it by removing the run of sub units that follows it.
    /// </summary>
    public void RootClick(GameObject go, ushort kind, bool isOpen)
    {
        if (UI.GetLeftKindScroll.IsLock)
            return;

        int find = mTitleList.FindIndex((sLeaderTitle x) => x.TitleKind == ELeaderTitleKind.Root && x.Value1 == kind);
        if (find == -1)
        {
            return;
        }
        int insertCount = 0;
        sLeaderTitle title = new sLeaderTitle();
        title = mTitleList[find];
        // The stored open flag is inverted so that the next click toggles back.
        title.Value2 = (isOpen == true ? false : true);
        mTitleList[find] = title;
        if (isOpen == false)
        {
            for (int i = 0; i < mSubList.Count; i++)
            {
                if (mSubList[i].RootKind == kind)
                {
                    title.TitleKind = ELeaderTitleKind.Sub;
                    title.Value1 = mSubList[i].SubKind;
                    title.Value2 = (LeftSelectKind == mSubList[i].SubKind ? true : false);
                    title.Name = GText.Get(mSubList[i].Name);
                    title.Click = SubClick;

                    // Each insert goes to find + 1, so later sub units land above earlier ones;
                    // see the reversal in InitTitleData.
                    mTitleList.Insert(find + 1, title);
                    insertCount++;
                }
            }
            // The scroll adds as many units as were inserted into mTitleList, keeping the two in
            // step.
            UI.GetLeftKindScroll.InsertUnit(go, insertCount);
        }
        else
        {
            for (int i = find + 1; i < mTitleList.Count; i++)
            {
                if (mTitleList[i].TitleKind == ELeaderTitleKind.Sub)
                {
                    // The index is stepped back after RemoveAt so that the next element, which
                    // shifts into i, is not skipped. The loop stops at the first non-sub entry,
                    // which is the next root.
                    mTitleList.RemoveAt(i);
                    i--;
                    insertCount++;
                }
                else
                {
                    break;
                }
            }

            UI.GetLeftKindScroll.RemoveUnit(go, insertCount);
        }
    }

    public void SubClick(GameObject go, ushort id, bool isSelect)
    {
        // Clicking a sub unit that is already selected does nothing and sends no new query.
        if (isSelect)
            return;

        if (UI.GetLeftKindScroll.IsLock)
            return;

        sLeaderTitle title = new sLeaderTitle();
        for (int i = 0; i < mTitleList.Count; i++)
        {
            if (mTitleList[i].TitleKind == ELeaderTitleKind.Sub)
            {
                title = mTitleList[i];
                // Exactly the sub units whose kind equals id are marked selected; all the others
                // are cleared.
                title.Value2 = (mTitleList[i].Value1 == id ? true : false);
                mTitleList[i] = title;
            }
        }
        LeftSelectKind = id;
        // A new category always starts from page 0.
        ResetNowInquirePage();

        if (CustomSelect)
        {
            // Queries only the item passed to OpenUI(Kind, Data), by kind, item ID and serial
            // number. The flag is then cleared so that later clicks go back to ordinary category
            // queries.
            SendInquireItem(Convert.ToByte(SubKind), Convert.ToByte(SubKind), 0, 1, new ushort[] { mCustomAuctionData.ItemData.ID }, mCustomAuctionData.SeriaNo);
            CustomSelect = false;
        }
        else
            SelectInquireType(LeftSelectKind);

        UI.GetLeftKindScroll.RefreshData();
    }

    public int GetTitleListCount()
    {
        return mTitleList.Count;
    }

    public sLeaderTitle GetLeaderTitle(int idx)
    {
        if (idx >= 0 && idx < mTitleList.Count)
            return mTitleList[idx];
        // Out-of-range indices give a default title rather than throwing.
        return default(sLeaderTitle);
    }

    /// <summary>
    /// rootIdx is used as an index into mTitleList. At that point the list holds only root titles,
    /// in mRootList order, so the index matches RootIdx.
    /// </summary>
    IEnumerator PreSelect(int rootIdx = 0, int subKind = 0)
    {
        if (mTitleList.Count == 0)
            yield break;

        if (rootIdx >= mSubList.Count)
            yield break;

        AuctionKindUnit[] titles = UI.GetLeftKindScroll.GetComponentsInChildren<AuctionKindUnit>();
        if(titles == null || titles.Length == 0)
            yield break;

        for (int i = 0; i < titles.Length; i++)
        {
            if (titles[i].Unit.activeSelf == true && titles[i].Index == rootIdx)
            {
                // Invokes the root's click handler with its stored closed state, which expands it
                // through RootClick.
                mTitleList[rootIdx].Click(titles[i].Unit, mTitleList[rootIdx].Value1, mTitleList[rootIdx].Value2);
                break;
            }
        }

        

        // Waits until the scroll has finished inserting units, then fetches the unit components
        // again because their set has changed.
        yield return CoroutineUtil.WaitBool(() => UI.GetLeftKindScroll.IsLock == false);

        titles = UI.GetLeftKindScroll.GetComponentsInChildren<AuctionKindUnit>();


        sLeaderTitle firstSub = default(sLeaderTitle);
        for (int i = 0; i < mTitleList.Count; i++)
        {
            if (mTitleList[i].TitleKind == ELeaderTitleKind.Sub)
            {
                // subKind has already been folded for consumables in SetLeaderTitle, so it can
                // match the single consumables sub entry.
                if (mTitleList[i].Value1 == subKind)
                {
                    firstSub = mTitleList[i];
                    break;
                }
            }
        }

        if (firstSub.TitleKind == ELeaderTitleKind.Sub)
        {
            for (int i = 0; i < titles.Length; i++)
            {
                // The unit to click is the one whose Index equals the title's position in
                // mTitleList.
                if (titles[i].Unit.activeSelf == true && titles[i].Index == mTitleList.FindIndex((x) => x.Value1 == firstSub.Value1))
                {
                    firstSub.Click(titles[i].Unit, firstSub.Value1, firstSub.Value2);
                    break;
                }
            }
        }
    }
    #endregion
}
