/*
 * Holds the client-side state of the in-game store and turns player actions into buy, sell and
 * exchange requests. Store rows come from Singleton<GData> and pass several filters: open flag,
 * store number, kind, player level and open-time window. Rows that share one Sort slot are then
 * collapsed, and the rest are ordered into StoreList, which the UI080_Store screen indexes through
 * NowSelectIdx. A buy click sets NowSelectIdx, and AutoSelect checks the limit, the stock and the
 * balance before it shows a one-unit or a quantity confirmation; the confirmation callback writes
 * a packet through TPacket and sends it with GSocket. Selling takes BagSys's multi-selection and
 * splits it into packets of at most 255 entries, while ProcessCDTime and ProcessStoeOpenTime poll
 * the exchange countdown and the timed store windows.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;
using MyIails;

/// <summary>
/// One shared instance keeps the selection, lists, flags and GetInfoAy buffers between calls, so
/// every method reads and writes the same StoreList, NowSelectIdx and CostKind.
/// </summary>
public class StoreSys : Singleton<StoreSys>
{
    public const byte MAX_DRAG_UNIT_G01_NUM = 2;
    public const byte MID_TOP_EXPAND = 2;
    public const byte MID_TOP_DISPALY_LIMIT = 4;
    public const byte FREE_CD_TIME_PLUS = 3;
    /// <summary>
    /// Number of free exchange refreshes per cycle; ProcessCDTime compares FreeCount with this
    /// limit, and it adds FREE_CD_TIME_PLUS hours to FreeCDTime to get the next free time.
    /// </summary>
    public const byte MAX_FREE_COUNT = 3;
    public const byte SECOND_PAGE_DOT_MAX_NUM = 4;
    public const byte MAIN_PAGE_DOT_MAX_NUM = 3;
    public const byte FIRST_PAGE_IDX = 0;
    public const byte ASSIGN_LIMIT = 3;
    /// <summary>
    /// Icon ids 1 and 3 match the price kinds that SetCostKind maps to GoldMoney and Money.
    /// </summary>
    public const ushort ICON_NO_ITEM = 0;
    public const ushort ICON_GROW_VALUE = 42;
    public const ushort ICON_MOMEY = 3;
    public const ushort ICON_GOLD_MONEY = 1;
    public const ushort MID_TOP_GROUP_LIMIT = 6;
    private const float FADE_OUT_TIME = 1f;
    /// <summary>
    /// Store item id that may still be bought when the bag is full; ProcessMultiBuy and
    /// ProcessNotSatck skip the bag-full message only for this item.
    /// </summary>
    private const byte BAG_SPACE_ITEM_ID = 38;

    /// <summary>
    /// Each colour is given in 0–255 channels and divided by 255 to reach Unity's 0–1 range, e.g.
    /// 229/255 ≈ 0.898 for the green channel of STRING_NEW. GetSuggesStringColor returns the
    /// STRING_ set.
    /// </summary>
    public readonly Color STRING_NEW = new Color(255f, 229f, 46f, 255f) / 255f;
    public readonly Color STRING_LIMIT = new Color(254f, 162f, 206f, 255f) / 255f;
    public readonly Color STRING_FREE = new Color(182f, 255f, 150f, 255f) / 255f;
    public readonly Color STRING_SUGGEST = new Color(247f, 255f, 127f, 255f) / 255f;
    public readonly Color STRING_DISCOUNT = new Color(181f, 205f, 255f, 255f) / 255f;

    /// <summary>
    /// Outline counterparts of the STRING_ colours, scaled the same way, 0–255 channels over 255.
    /// </summary>
    public readonly Color OUTLINE_NEW = new Color(199f, 84f, 0f, 255f) / 255f;
    public readonly Color OUTLINE_LIMIT = new Color(113f, 0f, 69f, 255f) / 255f;
    public readonly Color OUTLINE_FREE = new Color(0f, 84f, 58f, 255f) / 255f;
    public readonly Color OUTLINE_SUGGEST = new Color(33f, 0f, 0f, 255f) / 255f;
    public readonly Color OUTLINE_DISCOUNT = new Color(0f, 12f, 92f, 255f) / 255f;

    /// <summary>
    /// GetSuggesBGColor returns these background colours; tag kinds 2 and 3 both map to BG_LIMIT.
    /// </summary>
    public readonly Color BG_NEW = new Color(255f, 138f, 0f, 255f) / 255f;
    public readonly Color BG_LIMIT = new Color(221f, 31f, 152f, 255f) / 255f;
    public readonly Color BG_FREE = new Color(0f, 241f, 108f, 255f) / 255f;
    public readonly Color BG_SUGGEST = new Color(255f, 24f, 24f, 255f) / 255f;
    public readonly Color BG_DISCOUNT = new Color(20f, 145f, 255f, 255f) / 255f;

    public Vector3[] StoreSoldoutState1 = new Vector3[] { new Vector3(-250f, 95f, 0f), new Vector3(-250f, 60f, 0f) };
    public Vector3 StoreSoldoutState2 = new Vector3(-250f, 80f, 0f);

    /// <summary>
    /// Which store screen is open; GetSecodaryPageIdx, UpdateStackItem and ProcessCDTime branch on
    /// it.
    /// </summary>
    public StoreSys.eStoreUI StoreUIKind;
    /// <summary>
    /// Rows of the current page in display order; NowSelectIdx and the Idx captured by SetBuyItem
    /// and SetRewardDisplay are positions in this list.
    /// </summary>
    public List<sStore> StoreList = new List<sStore>();

    /// <summary>
    /// Store ids for the exchange page, resolved with GData.GetStore; ExchangeCanbuyList runs
    /// parallel to it by index, and a true entry there stops the purchase in SetBuyExchangeItem.
    /// </summary>
    public List<ushort> ExchangeItemList = new List<ushort>();
    public List<bool> ExchangeCanbuyList = new List<bool>();

    public bool ExpandMoveFlag;

    /// <summary>
    /// -1 means no preview; ProcessHint and ProcessExchangeHint set it together with PreviewFlag
    /// when the item is a treasure box.
    /// </summary>
    public int PreviewIdx = -1;

    public bool PreviewFlag;

    public bool AssignFlag;

    /// <summary>
    /// InquiryExchangeTime sets this flag so the inquiry goes out once; no method here clears it,
    /// Clear included.
    /// </summary>
    public bool InquiryExchangeTimeFlag;

    /// <summary>
    /// Index of the selected row, into StoreList for buys and into ExchangeItemList for exchanges;
    /// -1 makes GetStoreData return a default sStore.
    /// </summary>
    public int NowSelectIdx = -1;

    /// <summary>
    /// int.MaxValue marks an unset value; GetStoreKindData replaces an unset kind with 1 and logs
    /// an error.
    /// </summary>
    public int StoreNum = int.MaxValue;

    public int StoreKind = int.MaxValue;

    /// <summary>
    /// Raw time value that ProcessCDTime converts with GFunction.DelphiTimeToDateTime and then
    /// moves forward by FREE_CD_TIME_PLUS hours.
    /// </summary>
    public double FreeCDTime;

    public byte FreeCount;

    public bool SoldOutFlag;

    private List<ItemInfo> mItemDataList = new List<ItemInfo>();

    private List<ItemInfo> mMultiSelectDataList = new List<ItemInfo>();

    /// <summary>
    /// Sell entries from the 256th on, held back for SoldOutProtocalLast because a sell packet
    /// stores its entry count in a single byte.
    /// </summary>
    private List<ItemInfo> mOverLimitSelectData = new List<ItemInfo>();

    private DateTime mFreeCDTime = default(DateTime);

    private DateTime mSelectTime = default(DateTime);

    /// <summary>
    /// Each timed row together with whether it was open when StoreList was last built;
    /// ProcessStoeOpenTime compares this record with the current state.
    /// </summary>
    private List<StoreSys.sCheckOpen> mCheckOpenList = new List<StoreSys.sCheckOpen>();

    /// <summary>
    /// Raw VIP feedback value from the role-count reply; VipBounsFeedBackDisplay and
    /// VipBounsFeedBackCount scale it.
    /// </summary>
    private float mVipBounsFeedBack;

    /// <summary>
    /// Holds the player's balance in the currency a row is priced in, as SetCostKind writes it;
    /// dividing it by the price gives the number of units the player can afford.
    /// </summary>
    private uint CostKind;

    /// <summary>
    /// Seconds until the next free exchange refresh, computed by ProcessCDTime; it turns negative
    /// once that time has passed.
    /// </summary>
    private int mTotalSeconds;

    private bool mSelectActive;

    /// <summary>
    /// Kinds of the open Smithy Buy rows, built lazily by CheckStoreScene and emptied by Clear.
    /// </summary>
    private List<ushort> mStoreSceneData = new List<ushort>();

    private bool mStoreSceneFlag;

    private sStore mStoreData = default(sStore);

    /// <summary>
    /// Reused output buffers for the GetInfoAy overloads, allocated in Init.
    /// </summary>
    private uint[] mInfoAy_2;

    private uint[] mInfoAy_3;

    /// <summary>
    /// The getter scales the raw value by 0.1 for display, so a raw 50 shows as 5; the setter
    /// stores the raw value unscaled.
    /// </summary>
    public float VipBounsFeedBackDisplay
    {
        get
        {
            return (mVipBounsFeedBack) * 0.1f;
        }
        set
        {
            mVipBounsFeedBack = value;
        }
    }

    /// <summary>
    /// Turns the raw value into a multiplier by scaling it by 0.001 and rounding to five decimals,
    /// so a raw 50 gives 0.05, which GetBounsPoint applies to whole hundreds of price.
    /// </summary>
    public float VipBounsFeedBackCount
    {
        get
        {
            double inst = Math.Round(((mVipBounsFeedBack) * 0.001), 5);
            return (float)inst;
        }
    }

    /// <summary>
    /// Fetched on every access; the as cast yields null when the returned component is not a
    /// UI080_Store, so the callers here need the Store page to be loaded.
    /// </summary>
    public UI080_Store UI
    {
        get
        {
            return MonoSingleton<UGUIManager>.Inst.GetUIComponent(EUINum.Store) as UI080_Store;
        }
    }

    public int ItemDataCount
    {
        get
        {
            return mItemDataList.Count;
        }
    }

    /// <summary>
    /// Replaces the bag item list that TryGetItemData reads and whose count ProcessMultiBuy uses;
    /// the reference is stored as given.
    /// </summary>
    public List<ItemInfo> ItemDataList
    {
        set
        {
            mItemDataList = value;
        }
    }

    /// <summary>
    /// Copies the row at NowSelectIdx into mStoreData and returns it, or returns a default sStore
    /// when the index is not valid for StoreList; each access repeats the lookup.
    /// </summary>
    public sStore GetStoreData
    {
        get
        {
            if (!GUtil.CheckIndex<sStore>(StoreList, NowSelectIdx, ref mStoreData))
                return default(sStore);
            return mStoreData;
        }
    }

    /// <summary>
    /// Collects the distinct Kind values of open rows whose store number is Smithy Buy (31), in
    /// ascending Sort order; the Contains check keeps each kind to one entry.
    /// </summary>
    private void InitStoreSceneData()
    {
        var _storeList = Singleton<GData>.Inst.GetStoreList().Where(
            (X) => { return (X.Open == 1); }).Where(
            (X) => { return (X.StoreNum == GUtil.ToInt(StoreSys.eSmithyNum.Buy)); }).OrderBy(
            (X) => { return (X.Sort); }).ToList();

        for (int i = 0; i < _storeList.Count; ++i)
        {
            if (mStoreSceneData.Contains(_storeList[i].Kind) == false)
                mStoreSceneData.Add(_storeList[i].Kind);
        }
    }

    /// <summary>
    /// Allocates the GetInfoAy buffers, so GetInfoAy must not be called before Init has run.
    /// </summary>
    protected override void Init()
    {
        base.Init();
        mInfoAy_2 = new uint[2];
        mInfoAy_3 = new uint[3];
    }

    public bool TryGetItemData(int Idx, ref ItemInfo itemInfo)
    {
        return GUtil.CheckIndex(mItemDataList, Idx, ref itemInfo);
    }

    /// <summary>
    /// Builds the kind list on the first call after construction or after Clear, then answers by
    /// membership.
    /// </summary>
    public bool CheckStoreScene(ushort Idx)
    {
        if (mStoreSceneFlag == false)
        {
            InitStoreSceneData();
            mStoreSceneFlag = true;
        }
        return mStoreSceneData.Contains(Idx);
    }

    /// <summary>
    /// Both overloads fill and return the same array each time, so a caller that keeps the result
    /// sees it change on the next call and must copy it if it has to persist.
    /// </summary>
    public uint[] GetInfoAy(uint a, uint b)
    {
        mInfoAy_2[0] = a;
        mInfoAy_2[1] = b;
        return mInfoAy_2;
    }

    public uint[] GetInfoAy(uint a, uint b, uint c)
    {
        mInfoAy_3[0] = a;
        mInfoAy_3[1] = b;
        mInfoAy_3[2] = c;
        return mInfoAy_3;
    }

    /// <summary>
    /// Empties the lists and resets the scene cache, the fade state and SoldOutFlag; StoreNum,
    /// StoreKind, NowSelectIdx, AssignFlag and InquiryExchangeTimeFlag keep their values.
    /// </summary>
    public void Clear()
    {
        StoreList.Clear();
        ExchangeItemList.Clear();
        ExchangeCanbuyList.Clear();
        mStoreSceneData.Clear();
        mMultiSelectDataList.Clear();
        mOverLimitSelectData.Clear();
        mItemDataList.Clear();
        mCheckOpenList.Clear();
        mStoreSceneFlag = false;
        mSelectActive = false;
        SoldOutFlag = false;
    }

    /// <summary>
    /// Passes the page arguments as ints in the order storeUI, storeNum, storeKind; Convert.ToInt32
    /// accepts enum values as well as numbers for the generic parameter.
    /// </summary>
    public void OpenStoreUI<T>(StoreSys.eStoreUI storeUI, T storeNum, int storeKind = 0)
    {
        MonoSingleton<UGUIManager>.Inst.NextPage(EUINum.Store, new int[]
		{
			Convert.ToInt32(storeUI),
			Convert.ToInt32(storeNum),
			storeKind
		});
    }

    /// <summary>
    /// Sets AssignFlag before building the six-int argument array: storeUI, secondary page,
    /// storeKind, 1, main page, and the secondary page a second time.
    /// </summary>
    public void OpenStoreAssignUI<T1, T2>(StoreSys.eStoreUI storeUI, T1 mainPage, T2 secodaryPage, int storeKind)
    {
        AssignFlag = true;
        MonoSingleton<UGUIManager>.Inst.NextPage(EUINum.Store, new int[]
        {
            Convert.ToInt32(storeUI),
            Convert.ToInt32(secodaryPage),
            storeKind,
            Convert.ToInt32(AssignFlag),
            Convert.ToInt32(mainPage),
            Convert.ToInt32(secodaryPage)
        });
    }
    /// <summary>
    /// Same argument layout as the two-page overload, with 0 in the main-page slot.
    /// </summary>
    public void OpenStoreAssignUI<T>(StoreSys.eStoreUI storeUI, T secodaryPage, int storeKind)
    {
        AssignFlag = true;
        MonoSingleton<UGUIManager>.Inst.NextPage(EUINum.Store, new int[]
        {
            Convert.ToInt32(storeUI),
            Convert.ToInt32(secodaryPage),
            storeKind,
            Convert.ToInt32(AssignFlag),
            0,
            Convert.ToInt32(secodaryPage)
        });
    }
    public void GotoPurchase()
    {
        Singleton<PurchaseSys>.Inst.OpenPurchase(PurchaseSys.eOpenKind.NextPage);
    }

    /// <summary>
    /// Turns a store-number value into a page index through the enum type of the current
    /// StoreUIKind. Legion, Portable and None leave the result at 0, and Convert.ToByte throws
    /// OverflowException for an index outside 0–255.
    /// </summary>
    public byte GetSecodaryPageIdx(int secodaryPage)
    {
        int result = 0;
        switch (StoreUIKind)
        {
            case StoreSys.eStoreUI.None:
                break;
            case StoreSys.eStoreUI.GoldIngot:
                result = EnumUtil.AutoSelectConverToIdx(EnumUtil.ToEnum<StoreSys.eGoldIngotNum>(secodaryPage));
                break;
            case StoreSys.eStoreUI.Smithy:
                result = EnumUtil.AutoSelectConverToIdx(EnumUtil.ToEnum<StoreSys.eSmithyNum>(secodaryPage));
                break;
            case StoreSys.eStoreUI.Grocery:
                result = EnumUtil.AutoSelectConverToIdx(EnumUtil.ToEnum<StoreSys.eGroceryNum>(secodaryPage));
                break;
            case StoreSys.eStoreUI.ComplexStore:
                result = EnumUtil.AutoSelectConverToIdx(EnumUtil.ToEnum<StoreSys.eCommerceNum>(secodaryPage));
                break;
            case StoreSys.eStoreUI.Exchange:
                result = EnumUtil.AutoSelectConverToIdx(EnumUtil.ToEnum<StoreSys.eExchangeNum>(secodaryPage));
                break;
            case StoreSys.eStoreUI.Merit:
                result = EnumUtil.AutoSelectConverToIdx(EnumUtil.ToEnum<StoreSys.eMeritNum>(secodaryPage));
                break;
            case StoreSys.eStoreUI.Militant:
                result = EnumUtil.AutoSelectConverToIdx(EnumUtil.ToEnum<StoreSys.eMilitantNum>(secodaryPage));
                break;
            case StoreSys.eStoreUI.Honor:
                result = EnumUtil.AutoSelectConverToIdx(EnumUtil.ToEnum<StoreSys.eHonorNum>(secodaryPage));
                break;
        }
        return Convert.ToByte(result);
    }
    /// <summary>
    /// Rebuilds StoreList from StoreNum and StoreKind with open-time tracking, which also refreshes
    /// mCheckOpenList for ProcessStoeOpenTime.
    /// </summary>
    public void InitStoreData()
    {
        StoreList = GetStoreKindData(StoreNum, StoreKind, true);
    }
    /// <summary>
    /// Tests only the first row whose ItemID matches. storeKind goes into the store-number position
    /// of the private GetStoreKindData and storeNum into the kind position. The result is false
    /// when nothing matches and otherwise the CheckSoldOut result, so true means the first match is
    /// sold out.
    /// </summary>
    public bool CheckProductCanBuy<T>(T storeNum, int itemID, int storeKind = 0)
    {
        bool result = false;
        var storeData = new sStore(true);
        var storelist = GetStoreKindData(storeKind, Convert.ToInt32(storeNum), false).Where((X) => { return (X.ItemID == itemID); }).ToList();

        if (GUtil.CheckIndex(storelist, 0, ref storeData) == false) return false;

        result = CheckSoldOut(storeData);

        return result;
    }
    /// <summary>
    /// Returns the open rows for a store number and kind, filtered by open time but not recorded in
    /// mCheckOpenList.
    /// </summary>
    public List<sStore> GetStoreKindData<T>(T storeNum, int storeKind = 0)
    {
        return GetStoreKindData(Convert.ToInt32(storeNum), storeKind, false);
    }
    /// <summary>
    /// A BuyKind 2 row is sold out once the player's BuySign flag is set. A BuyKind 3 row is sold
    /// out when the dynamic flag's Status equals BuyStep exactly, e.g. BuyStep 5 with Status 5. Any
    /// other BuyKind never sells out.
    /// </summary>
    public bool CheckSoldOut(sStore storeData)
    {
        if (storeData.BuyKind == 2)
            return Singleton<GPlayerData>.Inst.CheckFlagAy(storeData.BuySign);
        else if (storeData.BuyKind == 3)
        {
            ushort status = Singleton<GPlayerData>.Inst.GetDynamicFlag(storeData.BuySign).Status;
            return status == storeData.BuyStep;
        }
        return false;
    }
    /// <summary>
    /// Selects the open rows for the store number and kind that pass CheckDisplayItem and drops
    /// closed timed rows. It then collapses rows that share a Sort value and orders the result.
    /// </summary>
    private List<sStore> GetStoreKindData(int storeNum, int storeKind, bool checkOpenFlag)
    {
        // Fallback for an unset kind: both the argument and the StoreKind field become 1, so later
        // calls use 1 as well.
        if (storeKind == int.MaxValue)
        {
            StoreKind = 1;
            storeKind = 1;
            D.error("UI080 pageAy Error StoreKind Is Int.MaxValue");
        }
        List<sStore> result = new List<sStore>();
        List<sStore> resultCheck = new List<sStore>();
        // Tracking path: rows whose TimeKind is not NotLimite are checked and recorded, and the
        // closed ones are removed; NotLimite rows stay without any TimeData check.
        if (checkOpenFlag)
        {
            result = Singleton<GData>.Inst.GetStoreList().Where(
                (X) => { return (X.Open == 1); }).Where(
                (X) => { return (X.StoreNum == storeNum); }).Where(
                (X) => { return (X.Kind == storeKind); }).Where(
                (X) => { return (CheckDisplayItem(X)); }).ToList();
            // Cleared here so the list describes only the rows of the latest tracked build.
            mCheckOpenList.Clear();
            for (int i = 0; i < result.Count; ++i)
            {
                if (EnumUtil.ToEnum<StoreSys.eTimeKind>(result[i].TimeKind) != StoreSys.eTimeKind.NotLimite)
                {
                    StoreSys.sCheckOpen checkOpen = new StoreSys.sCheckOpen(true);
                    checkOpen.StoreData = result[i];
                    checkOpen.CheckOpen = CheckOpenTime(result[i]);
                    mCheckOpenList.Add(checkOpen);
                }
            }
            // Removal runs after the recording loop so that result is not changed while that loop
            // walks it.
            for (int i = 0; i < mCheckOpenList.Count; ++i)
            {
                if (mCheckOpenList[i].CheckOpen == false)
                    result.Remove(mCheckOpenList[i].StoreData);
            }
        }
        else
        {
            // Non-tracking path: every row, NotLimite included, must pass CheckOpenTime, so a row
            // whose TimeData has fewer than two entries is dropped here.
            result = Singleton<GData>.Inst.GetStoreList().Where(
                (X) => { return (X.Open == 1); }).Where(
                (X) => { return (X.StoreNum == storeNum); }).Where(
                (X) => { return (X.Kind == storeKind); }).Where(
                (X) => { bool bOpenTime = true; return (CheckOpenTime(X) == bOpenTime); }).Where(
                (X) => { return (CheckDisplayItem(X)); }).ToList();
        }

        // resultCheck is a separate copy because SelectionSpaceItem empties the list it scans
        // while it removes grouped rows from result.
        resultCheck.AddRange(result);

        // Rows removed as a group come back as at most one chosen row per group, appended at the
        // end before sorting.
        result.AddRange(SelectionSpaceItem(ref result, resultCheck));

        SortIconNum isNum = new SortIconNum();

        // SortIconNum puts IconNum 1 rows first; ties are broken by CheckPlayerLv descending, then
        // by Sort ascending.
        return result.OrderBy(x => x, isNum).ThenByDescending((X) => { return (X.CheckPlayerLv); }).ThenBy((X) => { return (X.Sort); }).ToList();
    }
    /// <summary>
    /// IconNum 1 rows always show; other rows need the player level to be at least CheckPlayerLv,
    /// e.g. CheckPlayerLv 30 is hidden at level 29 and shown at level 30.
    /// </summary>
    public bool CheckDisplayItem(sStore storeData)
    {
        if (storeData.IconNum == 1) return true;
        if (storeData.CheckPlayerLv <= Singleton<GPlayerData>.Inst.Lv) return true;
        return false;
    }

    /// <summary>
    /// Groups rows by Sort value and removes every group of two or more rows from resultList. For
    /// each such group it returns the first row whose BuySign flag is not set, so only the next
    /// unbought row of a series shows. Example: Sort values 5, 5, 7 with the first 5 bought give
    /// back the second 5, and 7 is untouched. A group whose rows are all bought returns nothing.
    /// </summary>
    private List<sStore> SelectionSpaceItem(ref List<sStore> resultList, List<sStore> SelectList)
    {
        List<List<sStore>> spaceItem = new List<List<sStore>>();
        List<sStore> spaceItemResult = new List<sStore>();
        while (SelectList.Count > 0)
        {
            // Takes every row that shares the first row's Sort; removing them shrinks SelectList,
            // so the loop visits each distinct Sort value once and then ends.
            List<sStore> spaceItemTemp = SelectList.Where((X) => { return (X.Sort == SelectList[0].Sort); }).ToList();
            if (spaceItemTemp.Count > 1)
                spaceItem.Add(spaceItemTemp);

            for (int i = 0; i < spaceItemTemp.Count; ++i)
            {
                SelectList.Remove(spaceItemTemp[i]);

                if (spaceItemTemp.Count > 1)
                    resultList.Remove(spaceItemTemp[i]);
            }
        }

        for (int i = 0; i < spaceItem.Count; ++i)
        {
            for (int j = 0; j < spaceItem[i].Count; ++j)
            {
                if (Singleton<GPlayerData>.Inst.CheckFlagAy(spaceItem[i][j].BuySign) == false)
                {
                    spaceItemResult.Add(spaceItem[i][j]);
                    break;
                }
            }
        }
        return spaceItemResult;
    }
    /// <summary>
    /// Handles a buy click: it rejects locked and sold-out rows with a message and checks the
    /// balance. It then picks a one-unit confirmation or the quantity box.
    /// </summary>
    public void AutoSelect()
    {
        if (Limit(GetStoreData))
        {
            Singleton<GMessage>.Inst.ShowMessage(EMessageType.Around, GText.Get(21150u));
            return;
        }
        if (CheckIsSoldOut())
        {
            Singleton<GMessage>.Inst.ShowMessage(EMessageType.Around, GText.Get(28092u));
            return;
        }
        // Loads the player's balance in the row's currency into CostKind.
        SetCostKind(GetStoreData.PriceKind);

        // Counts the affordable units; a price of 0 leaves the count at 1 instead of dividing.
        // Example: balance 1000 at price 300 gives 3, and balance 200 gives 0, which shows the
        // not-enough hint.
        int buyTimes = 1;
        if (GetPrice() > 0)
        {
            buyTimes = (int)CostKind / GetPrice();
        }

        if (buyTimes == 0)
        {
            GFunction.NotEnoughHint(EnumUtil.ToEnum<ItemSys.eItemValueKind>(GetStoreData.PriceKind));
            return;
        }
        // The one-unit confirmation covers items that cannot stack, rows with at most one purchase
        // left, and cases where only one unit is affordable; everything else gets the quantity
        // box.
        if (NotStack(Singleton<GData>.Inst.GetItemType(GetStoreData.ItemID).Kind) || RemainingNumberOfPurchases() || buyTimes == 1)
        {
            ProcessNotSatck();
        }
        else
        {
            ProcessMultiBuy();
        }
    }
    /// <summary>
    /// True means the row is locked for this player. LimitKind 2 and 3 lock until the LimitSign
    /// flag is set. Kind 4 locks below player level LimitSign, and kind 5 locks below VIP level
    /// LimitSign. Kinds 1, 6, 7 and any other value never lock.
    /// </summary>
    public bool Limit(sStore storeData)
    {
        switch (storeData.LimitKind)
        {
            case 1:
                return false;
            case 2:
                return Singleton<GPlayerData>.Inst.CheckFlagAy(storeData.LimitSign) == false;
            case 3:
                return Singleton<GPlayerData>.Inst.CheckDynamicFlag(storeData.LimitSign) == false;
            case 4:
                return Singleton<GPlayerData>.Inst.Lv < storeData.LimitSign;
            case 5:
                return Singleton<GPlayerData>.Inst.VipLv < storeData.LimitSign;
            case 6:
                return false;
            case 7:
                return false;
        }
        return false;
    }

    /// <summary>
    /// An unknown price kind sets the balance to 0, which makes AutoSelect show the not-enough
    /// hint.
    /// </summary>
    private void SetCostKind(ushort priceKind)
    {
        switch (priceKind)
        {
            case 1:
                CostKind = Singleton<GPlayerData>.Inst.GoldMoney;
                return;
            case 3:
                CostKind = Singleton<GPlayerData>.Inst.Money;
                return;
            case 4:
                CostKind = Singleton<GPlayerData>.Inst.Bonus;
                return;
            case 5:
                CostKind = Singleton<GPlayerData>.Inst.ActivityCoin;
                return;
            case 27:
                CostKind = Singleton<GPlayerData>.Inst.HonorCoin;
                return;
            case 28:
                CostKind = Singleton<GPlayerData>.Inst.PKCoin;
                return;
            case 43:
                CostKind = Singleton<GPlayerData>.Inst.FactionMoney;
                return;
            case 49:
                CostKind = Singleton<GPlayerData>.Inst.SoulStone;
                return;
            default:
                CostKind = 0;
                return;
        }
    }

    /// <summary>
    /// Works out the largest quantity the player may choose and opens a slider box. Confirming it
    /// sends BuyStackItem, and moving the slider reprices the box through UpdateStackItem.
    /// </summary>
    private void ProcessMultiBuy()
    {
        // At least one unit must fit in the bag, unless the row sells the bag-space item.
        if (GFunction.CheckBagAddOverLimit(GetStoreData.ItemID, 1))
        {
            if (GetStoreData.ItemID != BAG_SPACE_ITEM_ID)
            {
                BagIsFullMessage();
                return;
            }
        }
        sItemType itemType = Singleton<GData>.Inst.GetItemType(GetStoreData.PriceKind);

        int buyTimes = 0;
        int buyLimit = 0;
        buyTimes = (int)CostKind / GetPrice();
        // With BuyStep set, the limit is the number of purchases left, e.g. BuyStep 10 and Status
        // 4 leave 6; otherwise the limit starts at what the player can afford.
        if (GetStoreData.BuyStep != 0)
        {
            buyLimit = GetStoreData.BuyStep - Singleton<GPlayerData>.Inst.GetDynamicFlag(GetStoreData.BuySign).Status;
        }
        else
        {
            buyLimit = buyTimes;
        }
        // For non-stacking items that would overflow the bag, the limit becomes BagMaxNum minus
        // the count in mItemDataList. Otherwise it is capped at 255, the most a one-byte count can
        // carry.
        if (GFunction.CheckBagAddOverLimit(GetStoreData.ItemID, buyLimit) && NotStack(Singleton<GData>.Inst.GetItemType(GetStoreData.ItemID).Kind))
        {
            buyLimit = Singleton<GPlayerData>.Inst.BagMaxNum - mItemDataList.Count;
        }
        else if (buyLimit >= 255)
        {
            buyLimit = 255;
        }
        // A last bag check caps the limit at what GetBagCanAddItemNum reports.
        if (GFunction.CheckBagAddOverLimit(GetStoreData.ItemID, buyLimit))
        {
            buyLimit = GFunction.GetBagCanAddItemNum(GetStoreData.ItemID);
        }
        // buyTimes ends as the smaller of the affordable units and the limit. Example: 20
        // affordable, 6 purchases left and room for 4 give 4.
        if (buyTimes > buyLimit)
        {
            buyTimes = buyLimit;
        }
        // Stops without a message when the item's info cannot be found.
        ItemInfo itemInfo = null;
        if (false == GFunction.TryGetItemInfo(GetStoreData.ItemID, out itemInfo))
            return;

        // The literal "{0}" is passed as a format argument, so the resulting text still holds a
        // {0} placeholder.
        string depict = string.Format(GText.Get(36165), GText.ColorText(itemInfo.Name, GColor.GetColorLv(itemInfo.ColorLv)), "{0}", buyTimes);

        // Rows with price kind 1 also show a bonus line with the feedback points for one unit;
        // other currencies leave it empty.
        if (GetStoreData.PriceKind == 1)
        {
            Singleton<GMessage>.Inst.ShowMessageBoxByCheckValue(GText.Get(20501), depict, 1, buyTimes, 1, GText.Get(20328), GText.Get(20329), GFunction.GetItemIcon(itemType.ID), GFunction.GetItemIcon(4), GetPrice().ToString(), GetBounsPoint(GetPrice()).ToString(), null, MultiItemEvent, GText.Get(20001), UpdateStackItem);
            return;
        }
        Singleton<GMessage>.Inst.ShowMessageBoxByCheckValue(GText.Get(20501), depict, 1, buyTimes, 1, GText.Get(20328), string.Empty, GFunction.GetItemIcon(itemType.ID), null, GetPrice().ToString(), string.Empty, null, MultiItemEvent, GText.Get(20001), UpdateStackItem);
    }
    private void UpdateStackItem(GameObject Obj, int Num)
    {
        UpdateStackItem(Num);
    }
    /// <summary>
    /// Reprices the box for the chosen count as Num × price, e.g. 4 × 300 = 1200; the GoldIngot
    /// screen also shows GetBounsPoint of that total.
    /// </summary>
    private void UpdateStackItem(int Num)
    {
        if (StoreUIKind == StoreSys.eStoreUI.GoldIngot)
        {
            Singleton<GMessage>.Inst.UpdateCheckValueShopNeedInfo((Num * GetPrice()).ToString(), GetBounsPoint(Num * GetPrice()).ToString());
            return;
        }
        Singleton<GMessage>.Inst.UpdateCheckValueShopNeedInfo((Num * GetPrice()).ToString(), string.Empty);
    }
    /// <summary>
    /// Weapon and equipment kinds, the space kind range and BuyKind 2 rows are bought one at a
    /// time.
    /// </summary>
    private bool NotStack(byte kind)
    {
        return Singleton<ItemSys>.Inst.CheckKindRange(kind, ItemSys.eItemKindRange.WeaponRangeStart_101, ItemSys.eItemKindRange.EquipRangeEnd_115) || Singleton<ItemSys>.Inst.CheckKindRange(kind, ItemSys.eItemKindRange.SpaceKindSart_31, ItemSys.eItemKindRange.SpaceKindEnd_41) || GetStoreData.BuyKind == 2;
    }
    /// <summary>
    /// True when the row has a purchase cap with one or fewer purchases left, e.g. BuyStep 5 with
    /// Status 4 leaves 1; a row without a cap (BuyStep 0) returns false.
    /// </summary>
    private bool RemainingNumberOfPurchases()
    {
        if (GetStoreData.BuyStep == 0)
        {
            return false;
        }
        if (GetStoreData.BuyStep - Singleton<GPlayerData>.Inst.GetDynamicFlag(GetStoreData.BuySign).Status > 1)
        {
            return false;
        }
        return true;
    }
    /// <summary>
    /// Same rule as CheckSoldOut, applied to the selected row, with a BuyKind 3 row sold out when
    /// BuyStep minus Status is 0.
    /// </summary>
    private bool CheckIsSoldOut()
    {
        if (GetStoreData.BuyKind == 2)
        {
            return Singleton<GPlayerData>.Inst.CheckFlagAy(GetStoreData.BuySign);
        }
        if (GetStoreData.BuyKind == 3 && GetStoreData.BuyStep - Singleton<GPlayerData>.Inst.GetDynamicFlag(GetStoreData.BuySign).Status == 0)
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Counts above 255 are dropped because the buy packet carries the count in one byte.
    /// </summary>
    private void MultiItemEvent(GameObject Obj, int Num)
    {
        if (Num > 255)
            return;
        BuyStackItem((byte)Num);
    }
    /// <summary>
    /// Confirms a one-unit purchase; the bag needs a free slot unless the row sells the bag-space
    /// item.
    /// </summary>
    private void ProcessNotSatck()
    {
        if (GFunction.CheckBagIsFull())
        {
            if (GetStoreData.ItemID != BAG_SPACE_ITEM_ID)
            {
                BagIsFullMessage();
                return;
            }
        }
        string depict = string.Format(GText.Get(21270), GText.Get(Singleton<GData>.Inst.GetItemType(GetStoreData.ItemID).Name));
        // The currency's icon is looked up as an item icon, using the price kind as its id.
        Sprite icon = GFunction.GetItemIcon(GetStoreData.PriceKind);
        if (GetStoreData.PriceKind == 1)
        {
            Singleton<GMessage>.Inst.ShowMessageBoxByNeedValue(GText.Get(20005), depict, GText.Get(20328), icon, GetPrice().ToString(), GText.Get(20329), GFunction.GetItemIcon(4), GetBounsPoint(GetPrice()).ToString(), null, 0, null, 0, string.Empty, SmithyEvent, 0, string.Empty);
            return;
        }
        Singleton<GMessage>.Inst.ShowMessageBoxByNeedValue(GText.Get(20005), depict, GText.Get(20328), icon, GetPrice().ToString(), string.Empty, null, string.Empty, null, 0, null, 0, string.Empty, SmithyEvent, 0, string.Empty);
    }
    private void SmithyEvent(GameObject Obj, int Num)
    {
        BuyNotStackItem();
    }
    /// <summary>
    /// The box's two buttons open the equipment melting screen or the bag so the player can make
    /// room.
    /// </summary>
    private void BagIsFullMessage()
    {
        Singleton<GMessage>.Inst.ShowMessageBox(GText.Get(28097), GText.Get(38144), null, 0, OpenMeltingEvent, 0, GText.Get(38142), OpenBagEvent, 0, GText.Get(38143), TextAnchor.MiddleCenter);
    }
    private void OpenMeltingEvent(GameObject Obj, int Num)
    {
        Singleton<MeltingSys>.Inst.OpenUI(MeltingSys.eMeltingKind.Equip);
    }
    private void OpenBagEvent(GameObject Obj, int Num)
    {
        Singleton<BagSys>.Inst.OpenBagUI(BagSys.eBagKind.Bag);
    }
    /// <summary>
    /// True when any item in BagSys's current multi-selection has ColorLv 3 or more; SoldOut asks
    /// for confirmation in that case.
    /// </summary>
    private bool CheckHaveColorLv3Item()
    {
        for (int i = 0; i < Singleton<BagSys>.Inst.GetMultiSelectData().Count; i++)
        {
            if (Singleton<BagSys>.Inst.GetMultiSelectData()[i].ColorLv >= 3)
            {
                return true;
            }
        }
        return false;
    }
    private void SendSoldOut(GameObject Obj, int Num)
    {
        SoldOutProtocal();
    }
    /// <summary>
    /// Tag text by kind: kinds 1–5 have fixed strings, and 6–14 format one string with 1 to 9.
    /// Kinds 15–21 format another string with 2, 5, 10, 50, 100, 200 or 500, and any other kind
    /// gives an empty string.
    /// </summary>
    public string GetSuggesString(byte Kind)
    {
        switch (Kind)
        {
            case 1:
                return GText.Get(36132);
            case 2:
                return GText.Get(36133);
            case 3:
                return GText.Get(36134);
            case 4:
                return GText.Get(36135);
            case 5:
                return GText.Get(36136);
            case 6:
                return string.Format(GText.Get(36137), 1);
            case 7:
                return string.Format(GText.Get(36137), 2);
            case 8:
                return string.Format(GText.Get(36137), 3);
            case 9:
                return string.Format(GText.Get(36137), 4);
            case 10:
                return string.Format(GText.Get(36137), 5);
            case 11:
                return string.Format(GText.Get(36137), 6);
            case 12:
                return string.Format(GText.Get(36137), 7);
            case 13:
                return string.Format(GText.Get(36137), 8);
            case 14:
                return string.Format(GText.Get(36137), 9);
            case 15:
                return string.Format(GText.Get(36138), 2);
            case 16:
                return string.Format(GText.Get(36138), 5);
            case 17:
                return string.Format(GText.Get(36138), 10);
            case 18:
                return string.Format(GText.Get(36138), 50);
            case 19:
                return string.Format(GText.Get(36138), 100);
            case 20:
                return string.Format(GText.Get(36138), 200);
            case 21:
                return string.Format(GText.Get(36138), 500);
        }
        return string.Empty;
    }
    /// <summary>
    /// Follows the kind ranges of GetSuggesString: kinds 6–21 share the discount colour, and
    /// unknown kinds fall back to GColor.Game_Color_1.
    /// </summary>
    public Color GetSuggesStringColor(byte Kind)
    {
        switch (Kind)
        {
            case 1:
                return STRING_NEW;
            case 2:
                return STRING_LIMIT;
            case 3:
                return STRING_LIMIT;
            case 4:
                return STRING_FREE;
            case 5:
                return STRING_SUGGEST;
            case 6:
            case 7:
            case 8:
            case 9:
            case 10:
            case 11:
            case 12:
            case 13:
            case 14:
            case 15:
            case 16:
            case 17:
            case 18:
            case 19:
            case 20:
            case 21:
                return STRING_DISCOUNT;
        }
        return GColor.Game_Color_1;
    }
    public Color GetSuggesBGColor(byte Kind)
    {
        switch (Kind)
        {
            case 1:
                return BG_NEW;
            case 2:
                return BG_LIMIT;
            case 3:
                return BG_LIMIT;
            case 4:
                return BG_FREE;
            case 5:
                return BG_SUGGEST;
            case 6:
            case 7:
            case 8:
            case 9:
            case 10:
            case 11:
            case 12:
            case 13:
            case 14:
            case 15:
            case 16:
            case 17:
            case 18:
            case 19:
            case 20:
            case 21:
                return BG_DISCOUNT;
        }
        return GColor.Game_Color_1;
    }

    /// <summary>
    /// Requests the VIP feedback counter; the reply arrives in GetBuyFieldCount.
    /// </summary>
    public void SendRoleCount()
    {
        Singleton<RoleCountSys>.Inst.Send_RoleCountInfo(GUtil.ToByte(ERoleCount.VipBounsFeedBack), new RoleCountSys.RoleCountCallback(GetBuyFieldCount));
    }
    /// <summary>
    /// On success it stores the Max of the entry keyed by the VipBounsFeedBack id, and on failure
    /// the old value stays; the dictionary indexer throws KeyNotFoundException if that key is
    /// missing.
    /// </summary>
    private void GetBuyFieldCount(bool success, Dictionary<byte, sRoleCountInfo> infoAy)
    {
        if (success == true)
            mVipBounsFeedBack = infoAy[GUtil.ToByte(ERoleCount.VipBounsFeedBack)].Max;
    }
    /// <summary>
    /// Buy packet layout: entry count 1, the row's store ID as a word, then quantity 1;
    /// BuyStackItem and SendBuyExchangeItem use the same layout and message ids.
    /// </summary>
    public void BuyNotStackItem()
    {
        TPacket.PushByte(1);
        TPacket.PushWord(GetStoreData.ID);
        TPacket.PushByte(1);
        GSocket.SendMsg(3, 10, true, null);
    }
    /// <summary>
    /// Pushes sub-command byte 1, where RefreshExchangeItem sends the same message with 2; the flag
    /// makes repeated calls from ProcessCDTime send only once.
    /// </summary>
    public void InquiryExchangeTime()
    {
        if (InquiryExchangeTimeFlag) return;
        InquiryExchangeTimeFlag = true; 
        TPacket.PushByte(1);
        GSocket.SendMsg(3, 34, true, null);
    }
    public void RefreshExchangeItem()
    {
        TPacket.PushByte(2);
        GSocket.SendMsg(3, 34, true, null);
    }
    /// <summary>
    /// Asks for confirmation when the selection holds an item of ColorLv 3 or more and sends once
    /// confirmed; otherwise it sends at once.
    /// </summary>
    public void SoldOut()
    {
        if (CheckHaveColorLv3Item())
        {
            Singleton<GMessage>.Inst.ShowMessageBox(GText.Get(20453), GText.Get(20457), null, 0, null, 0, string.Empty, SendSoldOut, 0, string.Empty, TextAnchor.MiddleCenter);
            return;
        }
        SoldOutProtocal();
    }
    /// <summary>
    /// Sends the entries held back by SoldOutOverLimitFilter in the same layout as the other sell
    /// packets; it does nothing when none are held, a case CheckOverLimit lets callers test first.
    /// </summary>
    public void SoldOutProtocalLast()
    {
        int num = mOverLimitSelectData.Count;
        if (num == 0)
        {
            return;
        }
        TPacket.PushByte((byte)num);
        for (int i = 0; i < num; i++)
        {
            TPacket.PushWord(mOverLimitSelectData[i].RealIdx);
            TPacket.PushWord(mOverLimitSelectData[i].ID);
            TPacket.PushByte(mOverLimitSelectData[i].SoldNum);
        }
        GSocket.SendMsg(3, 4, true, null);
    }
    public bool CheckOverLimit()
    {
        return mOverLimitSelectData.Count > 0;
    }

    /// <summary>
    /// Empties both split lists and leaves SoldOutFlag unchanged.
    /// </summary>
    public void ClearSoldOut()
    {
        mMultiSelectDataList.Clear();
        mOverLimitSelectData.Clear();
    }
    /// <summary>
    /// Sends the bag multi-selection once, since SoldOutFlag blocks further sends until Clear
    /// resets it. Up to 255 entries go in one packet, and SoldOutOverLimitFilter splits larger
    /// selections.
    /// </summary>
    private void SoldOutProtocal()
    {
        if (Singleton<BagSys>.Inst.GetMultiSelectData().Count <= 0)
        {
            return;
        }
        if ( SoldOutFlag == true )
        {
            return;
        }
        SoldOutFlag = true;
        if (Singleton<BagSys>.Inst.GetMultiSelectData().Count <= 255)
        {
            SoldOutProtocalNormal();
            return;
        }
        SoldOutProtocalOverLimit();
    }
    /// <summary>
    /// Sell packet layout: the entry count as a byte, then for each item RealIdx and ID as words
    /// and SoldNum as a byte.
    /// </summary>
    private void SoldOutProtocalNormal()
    {
        int num = Singleton<BagSys>.Inst.GetMultiSelectData().Count;
        if (num == 0)
        {
            return;
        }
        TPacket.PushByte((byte)num);
        for (int i = 0; i < num; i++)
        {
            TPacket.PushWord(Singleton<BagSys>.Inst.GetMultiSelectData()[i].RealIdx);
            TPacket.PushWord(Singleton<BagSys>.Inst.GetMultiSelectData()[i].ID);
            TPacket.PushByte(Singleton<BagSys>.Inst.GetMultiSelectData()[i].SoldNum);
        }
        GSocket.SendMsg(3, 4, true, null);
    }
    /// <summary>
    /// Sends the first 255 entries; the rest wait in mOverLimitSelectData.
    /// </summary>
    private void SoldOutProtocalOverLimit()
    {
        SoldOutOverLimitFilter();
        int count = mMultiSelectDataList.Count;
        if (count == 0)
        {
            return;
        }
        TPacket.PushByte((byte)count);
        for (int i = 0; i < count; i++)
        {
            TPacket.PushWord(mMultiSelectDataList[i].RealIdx);
            TPacket.PushWord(mMultiSelectDataList[i].ID);
            TPacket.PushByte(mMultiSelectDataList[i].SoldNum);
        }
        GSocket.SendMsg(3, 4, true, null);
    }
    /// <summary>
    /// Splits by position: indices 0–254 go to mMultiSelectDataList and 255 onward to
    /// mOverLimitSelectData, so 300 selected items split into 255 and 45.
    /// </summary>
    private void SoldOutOverLimitFilter()
    {
        List<ItemInfo> multiSelectData = Singleton<BagSys>.Inst.GetMultiSelectData();
        mMultiSelectDataList.Clear();
        mOverLimitSelectData.Clear();
        for (int i = 0; i < multiSelectData.Count; i++)
        {
            if (i < 255)
            {
                mMultiSelectDataList.Add(multiSelectData[i]);
            }
            else
            {
                mOverLimitSelectData.Add(multiSelectData[i]);
            }
        }
    }
    private void BuyStackItem(byte totalNum)
    {
        TPacket.PushByte(1);
        TPacket.PushWord(GetStoreData.ID);
        TPacket.PushByte(totalNum);
        GSocket.SendMsg(3, 10, true, null);
    }
    /// <summary>
    /// NowSelectIdx indexes ExchangeItemList here; the click handler in SetBuyExchangeItem sets it
    /// before the confirm box opens.
    /// </summary>
    private void SendBuyExchangeItem(GameObject obj, int Num)
    {
        TPacket.PushByte(1);
        TPacket.PushWord(ExchangeItemList[NowSelectIdx]);
        TPacket.PushByte(1);
        GSocket.SendMsg(3, 10, true, null);
    }
    /// <summary>
    /// Idx indexes StoreList; for treasure boxes the preview index and flag are also set after the
    /// item hint.
    /// </summary>
    public void ProcessHint(ushort Idx)
    {
        GFunction.ItemHint(StoreList[(int)Idx].ItemID);
        if (Singleton<GData>.Inst.GetItemType(StoreList[(int)Idx].ItemID).Kind == GUtil.ToByte(ItemSys.eItemKind.TreasureBox_194))
        {
            PreviewIdx = Idx;
            PreviewFlag = true;
        }
    }
    /// <summary>
    /// For treasure boxes, a reward box lists the prize whose id is the UpBound of the first
    /// BaseValueAy entry; it replaces the plain item hint.
    /// </summary>
    public void ProcessExchangeHint(ushort Idx)
    {
        ushort itemID = Singleton<GData>.Inst.GetStore(ExchangeItemList[Idx]).ItemID;
        if (Singleton<GData>.Inst.GetItemType(itemID).Kind == GUtil.ToByte(ItemSys.eItemKind.TreasureBox_194))
        {
            var itemType = Singleton<GData>.Inst.GetItemType(itemID);

            Singleton<RewardBoxSys>.Inst.SetRewards(Singleton<GData>.Inst.GetPrize(itemType.BaseValueAy[0].UpBound).Reward.ToList());
            Singleton<RewardBoxSys>.Inst.OpenRewardBox(GText.Get(28042u), GText.Get(itemType.SimpleExlpainNo), string.Empty);
            PreviewIdx = Idx;
            PreviewFlag = true;
            return;
        }
        GFunction.ItemHint(itemID);
    }
    public void ProcessOccupiedCityHint()
    {
        Singleton<GMessage>.Inst.ShowMessage(EMessageType.Around, GText.Get(36197));
    }
    /// <summary>
    /// RemoveAllListeners runs first so a reused button carries only the handler for its current
    /// Idx. The handler stores Idx in NowSelectIdx, refuses entries marked in ExchangeCanbuyList
    /// and compares the balance with the price. It then confirms before SendBuyExchangeItem.
    /// </summary>
    public void SetBuyExchangeItem(ref Button Btn, ushort Idx)
    {
        Btn.onClick.RemoveAllListeners();
        Btn.onClick.AddListener(delegate
        {
            NowSelectIdx = Idx;
            if (ExchangeCanbuyList[NowSelectIdx])
            {
                Singleton<GMessage>.Inst.ShowMessage(EMessageType.Around, GText.Get(21042u));
                return;
            }
            int itemPrice = ExchangeItemPrice();
            sStore storeData = Singleton<GData>.Inst.GetStore(ExchangeItemList[NowSelectIdx]);
            SetCostKind(storeData.PriceKind);
            // The balance is widened to long so that a balance above int.MaxValue still compares
            // correctly with the int price.
            if ((long)(ulong)CostKind < itemPrice)
            {
                GFunction.NotEnoughHint(EnumUtil.ToEnum<ItemSys.eItemValueKind>(storeData.PriceKind));
                return;
            }
            string itemName = GText.Get(Singleton<GData>.Inst.GetItemType(storeData.ItemID).Name);
            byte num = storeData.Num;
            Singleton<GMessage>.Inst.ShowMessageBoxByNeedValue(GText.Get(20005), string.Format(GText.Get(21540), itemName, num), GText.Get(20328), GFunction.GetItemIcon(storeData.PriceKind), itemPrice.ToString(), string.Empty, null, string.Empty, null, 0, null, 0, string.Empty, SendBuyExchangeItem, 0, GText.Get(20005));
        });
    }

    public void SetExchangeRewardDisplay(ref Button Btn, ushort Idx)
    {
        Btn.onClick.RemoveAllListeners();
        Btn.onClick.AddListener(delegate
        {
            ProcessExchangeHint(Idx);
        });
    }
    /// <summary>
    /// Binds the buy flow: the click selects the row and runs AutoSelect.
    /// </summary>
    public void SetBuyItem(ref Button Btn, ushort Idx)
    {
        Btn.onClick.RemoveAllListeners();
        Btn.onClick.AddListener(delegate
        {
            NowSelectIdx = Idx;
            AutoSelect();
        });
    }
    public void SetRewardDisplay(ref Button Btn, ushort Idx)
    {
        Btn.onClick.RemoveAllListeners();
        Btn.onClick.AddListener(delegate
        {
            ProcessHint(Idx);
        });
    }
    /// <summary>
    /// Adds TotalCashAdd to the price, floors the sum to whole hundreds and applies the feedback
    /// multiplier. Example: price 250 plus 30 gives 280, which floors to 2 hundreds, and 200 × 0.05
    /// = 10 points.
    /// </summary>
    private int GetBounsPoint(int totalPirce)
    {
        int addOriPrice = totalPirce + Singleton<GPlayerData>.Inst.TotalCashAdd;
        int a = Mathf.FloorToInt((addOriPrice) * 0.01f);
        return Mathf.FloorToInt((a * 100) * VipBounsFeedBackCount);
    }
    /// <summary>
    /// Runs only on the Exchange screen, where the next free refresh is the converted FreeCDTime
    /// plus 3 hours. With fewer than 3 free uses and time left, it shows the countdown. At exactly
    /// 0 seconds with uses other than 3, it asks the server again; a negative count falls through
    /// to the zero display. Example: a converted 10:00 becomes 13:00, which at server time 12:30
    /// leaves 1800 seconds.
    /// </summary>
    public void ProcessCDTime()
    {
        if (StoreUIKind == StoreSys.eStoreUI.Exchange)
        {
            mFreeCDTime = GFunction.DelphiTimeToDateTime(FreeCDTime).AddHours(FREE_CD_TIME_PLUS);
            mTotalSeconds = Convert.ToInt32((mFreeCDTime - Singleton<GData>.Inst.ServerDateTime).TotalSeconds);
            if (FreeCount >= 0 && FreeCount < MAX_FREE_COUNT && mTotalSeconds > 0)
            {
                UI.SetMidTop04Time(string.Format(GText.Get(21392), GFunction.DateTimeToString(Singleton<GData>.Inst.ServerDateTime, mFreeCDTime)));
                return;
            }
            if (FreeCount != 3 && mTotalSeconds == 0)
            {
                InquiryExchangeTime();
                return;
            }
            UI.SetMidTop04Time(string.Format(GText.Get(21392), string.Format(GConst.SYSTEM_TIMEGAP_HMS, 0, 0, 0)));
        }
    }

    /// <summary>
    /// Rebuilds StoreList and the scroll as soon as a recorded timed row has opened or closed since
    /// the last build, then shows a notice. It stops at the first change because the rebuild
    /// replaces mCheckOpenList.
    /// </summary>
    public void ProcessStoeOpenTime()
    {
        for (int i = 0; i < mCheckOpenList.Count; i++)
        {
            if (CheckOpenTime(mCheckOpenList[i].StoreData) != mCheckOpenList[i].CheckOpen)
            {
                InitStoreData();
                UI.SetScroll();
                Singleton<GMessage>.Inst.ShowMessage(EMessageType.Around, GText.Get(38291));
                return;
            }
        }
    }

    /// <summary>
    /// With free uses left, the button shows the remaining count out of 3; otherwise it shows the
    /// next melting price. Either way a click goes to SetBtnFun.
    /// </summary>
    public void RefreshExChangeBtn()
    {
        if (FreeCount > 0)
        {
            UI.SetMidTop04Btn(string.Format(GText.Get(21391), FreeCount, 3), SetBtnFun);
            return;
        }
        UI.SetMidTop04Btn(string.Format(GText.Get(21437u), Singleton<UIConsumeSys>.Inst.GetUIConsumerNextPrice(EUISell.Melting)), SetBtnFun);
    }
    public void QueryExchangePriceNoRefresh()
    {
        Singleton<UIConsumeSys>.Inst.Send_UIQuery(EUISell.Melting, null, false, 0);
    }
    private void QueryExchangePrice()
    {
        Singleton<UIConsumeSys>.Inst.Send_UIQuery(EUISell.Melting, new UIConsumeSys.UIQueryCallback(InquiryExChangePrice), false, 0);
    }
    /// <summary>
    /// A free use sends the refresh packet directly. A paid refresh runs QueryExchangePrice, then
    /// Send_UIConsume in InquiryExChangePrice, and finally Inquiry updates the currency and the
    /// button.
    /// </summary>
    private void SetBtnFun()
    {
        if (FreeCount > 0)
        {
            RefreshExchangeItem();
            return;
        }
        QueryExchangePrice();
    }
    /// <summary>
    /// Continues only when the query succeeded and its first id is Melting; otherwise it logs an
    /// error.
    /// </summary>
    private void InquiryExChangePrice(bool success, EUISell[] id)
    {
        if (success && id[0] == EUISell.Melting)
        {
            Singleton<UIConsumeSys>.Inst.Send_UIConsume(EUISell.Melting, new UIConsumeSys.UIConsumerCallback(Inquiry), 0);
            return;
        }
        D.error("InquiryExChangePrice Error");
    }
    private void Inquiry(bool success, EUISell id)
    {
        if (success && id == EUISell.Melting)
        {
            UI.RefreshCurrencyInfo();
            RefreshExChangeBtn();
            Singleton<GMessage>.Inst.ShowMessage(EMessageType.Around, GText.Get(21541u));
        }
    }
    /// <summary>
    /// Gives one flag per commerce page, Product then RankGift, each true when that page has a row
    /// that is neither locked nor sold out.
    /// </summary>
    public bool[] GetDotFlag()
    {
        List<bool> listInfo = new List<bool>();
        listInfo.Add(DotFlag((int)0, GUtil.ToInt(StoreSys.eCommerceNum.Product)));
        listInfo.Add(DotFlag((int)0, GUtil.ToInt(StoreSys.eCommerceNum.RankGift)));
        return listInfo.ToArray();
    }
    /// <summary>
    /// Shows the dot when any page flag is true and hides it otherwise.
    /// </summary>
    public void SetDot(GameObject Obj)
    {
        bool[] flog = GetDotFlag();
        for (int i = 0; i < flog.Length; i++)
        {
            if (flog[i])
            {
                Obj.SetActive(true);
                return;
            }
        }
        Obj.SetActive(false);
    }
    /// <summary>
    /// The parameters are passed in GetStoreKindData's (storeNum, storeKind) order. GetDotFlag
    /// therefore fetches the commerce value as the store number with kind 0.
    /// </summary>
    private bool DotFlag(int storeKind, int storeNum)
    {
        List<sStore> list = new List<sStore>();
        list = GetStoreKindData(storeNum, storeKind, false);
        for (int i = 0; i < list.Count; i++)
        {
            // Stops at the first row the player can currently buy.
            if (!Limit(list[i]) && !CheckSoldOut(list[i]))
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Returns an empty string for item id 0. Weapons, equipment and formation books show only the
    /// name, and other items append X and the count, so a count of 5 gives the name followed by X5.
    /// </summary>
    public string GetName(sItemType itemType, byte Num)
    {
        string text = string.Empty;
        if (itemType.ID == 0)
            return text;
        if (Singleton<ItemSys>.Inst.CheckKindRange(itemType.Kind, ItemSys.eItemKindRange.WeaponRangeStart_101, ItemSys.eItemKindRange.EquipRangeEnd_115) || itemType.Kind == GUtil.ToByte(ItemSys.eItemKind.FormationBook_151))
        {
            text = GText.Get(itemType.Name);
        }
        else
        {
            text = string.Format("{0}X{1}", GText.Get(itemType.Name), Num);
        }
        return text;
    }
    /// <summary>
    /// Returns Pricing when it equals Discount and Discount otherwise, e.g. Pricing 100 with
    /// Discount 80 gives 80, and 100 with 100 gives 100.
    /// </summary>
    public int GetPrice()
    {
        int result = 0;
        if (GetStoreData.Pricing == GetStoreData.Discount)
        {
            result = GetStoreData.Pricing;
        }
        else
        {
            result = GetStoreData.Discount;
        }
        return result;
    }
    /// <summary>
    /// Same price rule, applied to the exchange entry at NowSelectIdx as read through
    /// GData.GetStore.
    /// </summary>
    public int ExchangeItemPrice()
    {
        int result = 0;
        sStore store = Singleton<GData>.Inst.GetStore(ExchangeItemList[NowSelectIdx]);
        if (store.Pricing == store.Discount)
        {
            result = store.Pricing;
        }
        else
        {
            result = store.Discount;
        }
        return result;
    }
    /// <summary>
    /// Called repeatedly; it clears the select or deselect notice one second after it was last set.
    /// It times this with local DateTime.Now, not server time.
    /// </summary>
    public void ProcessFadeOut()
    {
        if (mSelectActive && (DateTime.Now - mSelectTime).TotalSeconds >= 1.0)
        {
            SelectStateNone();
        }
    }
    /// <summary>
    /// Shows the notice and restarts the one-second timer; SelectStateDeSelect does the same with
    /// another text.
    /// </summary>
    public void SelectStateSelect(string itemName)
    {
        mSelectActive = true;
        UI.SetFadeOut(string.Format(GText.Get(36163u), itemName));
        mSelectTime = DateTime.Now;
    }
    public void SelectStateDeSelect(string itemName)
    {
        mSelectActive = true;
        UI.SetFadeOut(string.Format(GText.Get(36164u), itemName));
        mSelectTime = DateTime.Now;
    }
    private void SelectStateNone()
    {
        mSelectActive = false;
        UI.SetFadeOut(string.Empty);
    }
    /// <summary>
    /// Decides whether one row is open. An unknown TimeKind, or fewer than two TimeData entries
    /// (start at index 0, end at index 1), logs an error and counts as closed.
    /// </summary>
    private bool CheckOpenTime(sStore storeData)
    {
        bool checkOpen = false;
        var onTime = new sStoreTime();
        var offTime = new sStoreTime();
        if (EnumUtil.CheckHaveEnum<StoreSys.eTimeKind>(storeData.TimeKind) == false)
        {
            D.error("[StoreSys] CheckOpenTime TimeKind Error Store ID: " + storeData.ID);
            return checkOpen;
        }
        if (GUtil.CheckIndex(storeData.TimeData, 0, ref onTime) == false)
        {
            D.error("[StoreSys] CheckOpenTime TimeData Error Store ID: " + storeData.ID);
            return checkOpen;
        }

        if (GUtil.CheckIndex(storeData.TimeData, 1, ref offTime) == false)
        {
            D.error("[StoreSys] CheckOpenTime TimeData Error Store ID: " + storeData.ID);
            return checkOpen;
        }

        checkOpen = ProcessOpenTime(EnumUtil.ToEnum<StoreSys.eTimeKind>(storeData.TimeKind), onTime, offTime);

        return checkOpen;
    }
    /// <summary>
    /// EveryDay uses today's date with the start and end hours, and EveryMonth uses this month with
    /// the start and end days at midnight. SpecifiedTime uses the full stored dates.
    /// </summary>
    private bool ProcessOpenTime(StoreSys.eTimeKind timeKind, sStoreTime onTime, sStoreTime offTime)
    {
        bool checkOpen = false;
        switch (timeKind)
        {
            case StoreSys.eTimeKind.NotLimite:
                checkOpen = true;
                break;
            case StoreSys.eTimeKind.EveryDay:
                checkOpen = TimeConversion(Singleton<GData>.Inst.ServerDateTime.Year, Singleton<GData>.Inst.ServerDateTime.Month, Singleton<GData>.Inst.ServerDateTime.Day, onTime.Hour,
                    Singleton<GData>.Inst.ServerDateTime.Year, Singleton<GData>.Inst.ServerDateTime.Month, Singleton<GData>.Inst.ServerDateTime.Day, offTime.Hour);
                break;
            case StoreSys.eTimeKind.EveryMonth:
                checkOpen = TimeConversion(Singleton<GData>.Inst.ServerDateTime.Year, Singleton<GData>.Inst.ServerDateTime.Month, onTime.Day, 0,
                    Singleton<GData>.Inst.ServerDateTime.Year, Singleton<GData>.Inst.ServerDateTime.Month, offTime.Day, 0);
                break;
            case StoreSys.eTimeKind.SpecifiedTime:
                checkOpen = TimeConversion(onTime.Year, onTime.Month, onTime.Day, onTime.Hour, offTime.Year, offTime.Month, offTime.Day, offTime.Hour);
                break;
        }
        return checkOpen;
    }
    /// <summary>
    /// Open when server time lies between the two instants, both ends included. Example: EveryMonth
    /// with days 1 and 15 is open from the 1st at 00:00 to the 15th at exactly 00:00, so the rest
    /// of the 15th is closed. DateTime's constructor throws ArgumentOutOfRangeException for
    /// impossible values such as day 31 in a 30-day month or hour 24.
    /// </summary>
    private bool TimeConversion(int onYear, int onMonth, int onDay, int onHour, int offYear, int offMonth, int offDay, int offHour)
    {
        bool checkOpen = false;
        DateTime tempOnTime = new DateTime(onYear, onMonth, onDay, onHour, 0, 0);
        DateTime tempOffTime = new DateTime(offYear, offMonth, offDay, offHour, 0, 0);
        if (Singleton<GData>.Inst.ServerDateTime >= tempOnTime && Singleton<GData>.Inst.ServerDateTime <= tempOffTime)
        {
            checkOpen = true;
        }
        return checkOpen;
    }
    /// <summary>
    /// A timed row paired with its open state, as GetStoreKindData recorded it.
    /// </summary>
    private struct sCheckOpen
    {
        public sStore StoreData;
        public bool CheckOpen;
        public sCheckOpen(bool Flag)
        {
            StoreData = new sStore(true);
            CheckOpen = false;
        }
    }
    /// <summary>
    /// Separates only IconNum 1 from everything else: a 1 sorts before any other value, and two
    /// non-1 values compare equal, so the later ThenBy keys order them.
    /// </summary>
    public class SortIconNum : IComparer<sStore>
    {
        public int Compare(sStore s1, sStore s2)
        {
            if (s1.IconNum == s2.IconNum)
            {
                return 0;
            }
            if (s1.IconNum == 1)
            {
                return -1;
            }
            if (s2.IconNum == 1)
                return 1;
            else return 0;
        }
    }

    /// <summary>
    /// The numeric values are store numbers used in queries, e.g. GetDotFlag passes Product 22 and
    /// RankGift 26; the Order attributes are separate from them.
    /// </summary>
    public enum eCommerceNum
    {
        [EnumOrderAttribute(Order = (byte)0)]
        [EnumNameAttribute(Name = "商品")]
        Product = 22,
        [EnumOrderAttribute(Order = (byte)1)]
        [EnumNameAttribute(Name = "位階禮")]
        RankGift = 26,
        [EnumOrderAttribute(Order = (byte)255)]
        [EnumNameAttribute(Name = "無")]
        None = 255
    }
	public enum eComplexStore
	{
		[EnumNameAttribute(Name = "功祿處")]
        [EnumOrderAttribute(Order = 0)]
		Merit,
		[EnumNameAttribute(Name = "武鬥商店")]
        [EnumOrderAttribute(Order = 1)]
		Militant,
		[EnumNameAttribute(Name = "榮譽商店")]
        [EnumOrderAttribute(Order = 2)]
		Honor,
		[EnumNameAttribute(Name = "無")]
        [EnumOrderAttribute(Order = 255)]
		None = 255
	}
    public enum eExchangeNum
    {
        [EnumOrderAttribute(Order = (byte)0)]
        [EnumNameAttribute(Name = "商品")]
        Product = 253,
        [EnumOrderAttribute(Order = (byte)255)]
        [EnumNameAttribute(Name = "無")]
        None = 255
    }
	public enum eExchangeStore
	{
		[EnumNameAttribute(Name = "武將")]
        [EnumOrderAttribute(Order = 0)]
		Warrior,
		[EnumNameAttribute(Name = "裝備")]
        [EnumOrderAttribute(Order = 1)]
		Equip,
		[EnumNameAttribute(Name = "兌換")]
        [EnumOrderAttribute(Order = 2)]
		Exchange,
		[EnumNameAttribute(Name = "無")]
        [EnumOrderAttribute(Order = 255)]
		None = 255
	}
	/// <summary>
	/// The numeric values do not follow the Order attributes: OnSale is 2 with Order 4, and
	/// VIPProduct is 22 with Order 2.
	/// </summary>
	public enum eGoldIngotNum
	{
		[EnumNameAttribute(Name = "商品")]
        [EnumOrderAttribute(Order = 0)]
		Product = 1,
		[EnumNameAttribute(Name = "特殊商品")]
        [EnumOrderAttribute(Order = 1)]
		SpecialGoods = 4,
		[EnumNameAttribute(Name = "VIP商品")]
        [EnumOrderAttribute(Order = 2)]
		VIPProduct = 22,
		[EnumNameAttribute(Name = "限時商品")]
        [EnumOrderAttribute(Order = 3)]
		LimitedTime = 5,
		[EnumNameAttribute(Name = "特價")]
        [EnumOrderAttribute(Order = 4)]
		OnSale = 2,
		[EnumNameAttribute(Name = "任選")]
        [EnumOrderAttribute(Order = 5)]
		Optionally = 3,
		[EnumNameAttribute(Name = "無")]
        [EnumOrderAttribute(Order = 255)]
		None = 255
	}
	public enum eGoldIngotStore
	{
		[EnumNameAttribute(Name = "金元寶")]
        [EnumOrderAttribute(Order = 0)]
		GoldIngot,
		[EnumNameAttribute(Name = "富貴閣")]
        [EnumOrderAttribute(Order = 1)]
		RichPavilion,
		[EnumNameAttribute(Name = "無")]
        [EnumOrderAttribute(Order = 255)]
		None = 255
	}
    /// <summary>
    /// Grocery Buy is 32, the same number as Smithy Sold and Portable Sold.
    /// </summary>
    public enum eGroceryNum
    {
        [EnumOrderAttribute(Order = (byte)0)]
        [EnumNameAttribute(Name = "購買")]
        Buy = 32,
        [EnumOrderAttribute(Order = (byte)1)]
        [EnumNameAttribute(Name = "販賣")]
        Sold = 33,
        [EnumOrderAttribute(Order = (byte)255)]
        [EnumNameAttribute(Name = "無")]
        None = 255
    }
	public enum eGroceryStore
	{
		[EnumNameAttribute(Name = "雜貨店")]
        [EnumOrderAttribute(Order = 0)]
		Grocery,
		[EnumNameAttribute(Name = "無")]
        [EnumOrderAttribute(Order = 255)]
		None = 255
	}
    public enum eHonorNum
    {
        [EnumOrderAttribute(Order = (byte)0)]
        [EnumNameAttribute(Name = "商品")]
        Product = 25,
        [EnumOrderAttribute(Order = (byte)255)]
        [EnumNameAttribute(Name = "無")]
        None = 255
    }
	public enum eHonorStore
	{
		[EnumNameAttribute(Name = "榮譽商店")]
        [EnumOrderAttribute(Order = 0)]
		Honor,
		[EnumNameAttribute(Name = "無")]
        [EnumOrderAttribute(Order = 255)]
		None = 255
	}
    public enum eLegionNum
    {
        [EnumOrderAttribute(Order = (byte)0)]
        [EnumNameAttribute(Name = "商品")]
        Product = 14,
        [EnumOrderAttribute(Order = (byte)1)]
        [EnumNameAttribute(Name = "特殊商品")]
        Special = 15,
        [EnumOrderAttribute(Order = (byte)255)]
        [EnumNameAttribute(Name = "無")]
        None = 255
    }
	public enum eLegionStore
	{
		[EnumNameAttribute(Name = "軍團商店")]
        [EnumOrderAttribute(Order = 0)]
		Legion,
		[EnumNameAttribute(Name = "無")]
        [EnumOrderAttribute(Order = 255)]
		None = 255
	}
	/// <summary>
	/// Implicit values are None 0, GoldIngot 1, Smithy 2, Grocery 3, ComplexStore 4, Exchange 6,
	/// Merit 7, Militant 8, Honor 9, Legion 10 and Portable 255; OpenStoreUI passes them as ints.
	/// </summary>
	public enum eStoreUI
	{
		[EnumNameAttribute(Name = "無")]
		None,
		[EnumNameAttribute(Name = "金元寶商店")]
		GoldIngot = 1,
		[EnumNameAttribute(Name = "鐵匠鋪")]
		Smithy,
		[EnumNameAttribute(Name = "雜貨店")]
		Grocery,
		[EnumNameAttribute(Name = "綜合商店")]
		ComplexStore,
		[EnumNameAttribute(Name = "兌換")]
		Exchange = 6,
		[EnumNameAttribute(Name = "功祿處")]
		Merit,
		[EnumNameAttribute(Name = "武鬥商店")]
		Militant,
		[EnumNameAttribute(Name = "榮譽商店")]
		Honor,
		[EnumNameAttribute(Name = "軍團商店")]
		Legion,
		[EnumNameAttribute(Name = "隨身商店")]
		Portable = 255
	}
	public enum eMeritNum
	{
		[EnumNameAttribute(Name = "商品")]
        [EnumOrderAttribute(Order = 0)]
		Product = 21,
		[EnumNameAttribute(Name = "無")]
        [EnumOrderAttribute(Order = 255)]
		None = 255
	}
	public enum eMeritStore
	{
		[EnumNameAttribute(Name = "功祿處")]
        [EnumOrderAttribute(Order = 0)]
		Merit,
		[EnumNameAttribute(Name = "無")]
        [EnumOrderAttribute(Order = 255)]
		None = 255
	}
	public enum eMilitantNum
	{
        [EnumOrderAttribute(Order = 0)]
		[EnumNameAttribute(Name = "商品")]
		Product = 24,
		[EnumNameAttribute(Name = "無")]
        [EnumOrderAttribute(Order = 255)]
		None = 255
	}
	public enum eMilitantStore
	{
		[EnumNameAttribute(Name = "武鬥商店")]
        [EnumOrderAttribute(Order = 0)]
		Militant,
		[EnumNameAttribute(Name = "無")]
        [EnumOrderAttribute(Order = 255)]
		None = 255
	}
    public enum ePortableNum
    {
        [EnumOrderAttribute(Order = (byte)0)]
        [EnumNameAttribute(Name = "購買")]
        Buy = 31,
        [EnumOrderAttribute(Order = (byte)1)]
        [EnumNameAttribute(Name = "販賣")]
        Sold = 32,
        [EnumOrderAttribute(Order = (byte)255)]
        [EnumNameAttribute(Name = "無")]
        None = 255
    }
	public enum ePortableStore
	{
		[EnumNameAttribute(Name = "鐵匠鋪")]
        [EnumOrderAttribute(Order = 0)]
		Smithy,
		[EnumNameAttribute(Name = "無")]
        [EnumOrderAttribute(Order = 255)]
		None = 255
	}
    public enum eRichPavilionNum
    {
        [EnumOrderAttribute(Order = (byte)0)]
        [EnumNameAttribute(Name = "商品")]
        Product = 11,
        [EnumOrderAttribute(Order = (byte)1)]
        [EnumNameAttribute(Name = "翻倍")]
        Double = 12,
        [EnumOrderAttribute(Order = (byte)2)]
        [EnumNameAttribute(Name = "抽獎")]
        Lottery = 3,
        [EnumOrderAttribute(Order = (byte)255)]
        [EnumNameAttribute(Name = "無")]
        None = 255
    }
    /// <summary>
    /// Buy 31 is the store number InitStoreSceneData filters on.
    /// </summary>
    public enum eSmithyNum
    {
        [EnumOrderAttribute(Order = (byte)0)]
        [EnumNameAttribute(Name = "購買")]
        Buy = 31,
        [EnumOrderAttribute(Order = (byte)1)]
        [EnumNameAttribute(Name = "販賣")]
        Sold = 32,
        [EnumOrderAttribute(Order = (byte)255)]
        [EnumNameAttribute(Name = "無")]
        None = 255
    }
	public enum eSmithyStore
	{
        [EnumOrderAttribute(Order = (byte)0)]
        [EnumNameAttribute(Name = "鐵匠鋪")]
		Smithy,
		[EnumOrderAttribute(Order = (byte)255)]
		[EnumNameAttribute(Name = "無")]
		None = 255
	}
    /// <summary>
    /// Cast from sStore.TimeKind: 0 means no window, 1 daily hours, 2 monthly days and 3 fixed
    /// dates; CheckOpenTime rejects any other value.
    /// </summary>
    private enum eTimeKind
    {
        NotLimite, //無任何限制
        EveryDay,
        EveryMonth,
        SpecifiedTime,
    }
    public enum eMID04BtnKind
    {
        UpperLeft,
        UpperRight,
        LowerLeft,
        LowerRight,
        Confirm
    }

    /// <summary>
    /// Bit flags for UI groups; bit 1 &lt;&lt; 9 is not assigned, so G_MID3 is 256 and G_MID4 is
    /// 1024.
    /// </summary>
    [Flags]
    public enum eStoreGroup
    {
        None = 0,
        G_TOP1 = 1 << 0,
        G_TOP1_TITLE = 1 << 1,
        G_TOP1_MAIN_PAGE = 1 << 2,
        G_MIDTOP1 = 1 << 3,
        G_MIDTOP2 = 1 << 4,
        G_MIDTOP3 = 1 << 5,
        G_MID1 = 1 << 6,
        G_MID2 = 1 << 7,
        G_MID3 = 1 << 8,
        G_MID4 = 1 << 10,
        Page = 1 << 11,
        G_TOP2 = 1 << 12,
        G_MIDTOP4 = 1 << 13,
    }
}
