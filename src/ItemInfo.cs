/*
 * Builds a display snapshot of one item by looking its ID up in the item-type table held by
 * Singleton<GData> and merging that record with either a saved instance (sSaveItem) or, for
 * display-only items, the type record alone. Each constructor fills every field once, mostly
 * through private helpers that produce localized, colour-tagged text via GText and GColor. After
 * construction the only state that changes is mNewTip, through SetNewTip, and the public SoldNum.
 * Detail text is chosen by item kind: formation book, mounts, treasure, the weapon/equip kind
 * range, or everything else as consumables. Most of those builders come in two overloads, one that
 * applies growth level and rank from the saved item and one for display items that shows type
 * ranges instead.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using MyIails;

// 單一道具資訊
public class ItemInfo
{
    //道具在Data中的Index
    private ushort mRealIdx;
    
   //道具ID
    private ushort mID;

    //名稱
    private string mName = string.Empty;

    //是否可以直接開啟
    private bool mIsOpen;

    //是否可直接交易
    private bool mIsAuction;

    //是否在交易所
    private bool mNowInAuction;

    //是否為道具展示
    private bool mBoxPreview;

    //是否為Max強化
    private bool mIsGrowUpMax;

    //道具分類(武器/防具/藥水/碎片/道具)
    private string mKindName = string.Empty;

    //道具分類號碼
    private byte mKind;

    //稀有度
    private byte mColorLv;

    //需求等級
    private ushort mLimitLv;

    //寶石(孔)數量
    private byte mMosaicNum;

    //可堆疊數量
    private byte mNumStack;

    //堆疊數字說明字串
    private string mStackStr = string.Empty;

    //武器移動速度
    private ushort mSpeed;

    //取得方式
    private string mSource = string.Empty;

    //套裝裝備
    private ushort mSetOfEquip;

    //武器群組號碼
    private ushort mWeaponKindValue;

    //販賣費用
    private uint mSellMoney;

    //圖號
    private ushort mPicNo;

    //簡易說明
    private string mSimpleExlpainStr = string.Empty;

    //道具說明
    private string mExplainStr = string.Empty;

    //道具是否已被顯示
    private bool mIsUsing;

    //使用招式
    private byte mUseIdx;

    //數值與
    private ushort mBaseValue;

    //強化等級
    private byte mGrowLv;

    //新道具註記
    private bool mNewTip;

    //詳細資訊的描述
    private string mDetailInfoStr = string.Empty;

    //數量販賣(背包性能優化,用於背包賣道具紀錄)
    public byte SoldNum { get; set; }

    //戰斗力
    private int mBattlePoint;

    //进阶
    private byte mRank;

    //攻击类型
    private eWeaponKind mWeaponKind;

    //武器群組
    public enum eWeaponKind
    {
        /// <summary>
        /// None is the default value of mWeaponKind, so it is what an item reports when no group
        /// applies or when the item lookup fails; GetWeaponKind is the only code here that picks
        /// WeaponGroup or EquipGroup.
        /// </summary>
        None,
        WeaponGroup,
        EquipGroup,
    }

    /*************************************************************************** */
    #region 建構式()
    public ItemInfo()
    {
        // Resets every field to the same empty or zero values that the field initializers give.
        // This is also the state the other constructors leave behind when the item lookup fails.
        // SoldNum is not touched here and keeps its default of 0.
        mRealIdx = 0;

        //ID
        mID = 0;

        //名稱
        mName = string.Empty;

        //能否直接開啟
        mIsOpen = false;

        //是否可直接交易
        mIsAuction = false;

        //目前有無架設
        mNowInAuction = false;

        //是否為道具展示
        mBoxPreview = false;

        //是否為Max
        mIsGrowUpMax = false;

        //分類名稱
        mKindName = string.Empty;

        //道具分類號碼
        mKind = 0;

        //稀有度
        mColorLv = 0;

        //需求等級
        mLimitLv = 0;

        //寶石(孔)數量
        mMosaicNum = 0;

        //可堆疊數量
        mNumStack = 0;

        //堆疊字串
        mStackStr = string.Empty;

        //移動速度
        mSpeed = 0;

        //取得方式
        mSource = string.Empty;

        //套裝裝備
        mSetOfEquip = 0;

        //武器群組
        mWeaponKindValue = 0;

        //販賣價格
        mSellMoney = 0;

        //圖號
        mPicNo = 0;

        //簡易說明
        mSimpleExlpainStr = string.Empty;

        //道具說明
        mExplainStr = string.Empty;

        //道具是否已被顯示
        mIsUsing = false;

        //使用招式
        mUseIdx = 0;

        //存放數值的最高值
        mBaseValue = 0;

        //強化等級
        mGrowLv = 0;

        //新道具註記
        mNewTip = false;

        //詳細說明
        mDetailInfoStr = string.Empty;

        //戰斗力
        mBattlePoint = 0;

        //进阶
        mRank = 0;

        //武器群組
        mWeaponKind = eWeaponKind.None;
    }
    #endregion
    /*************************************************************************** */
    #region 建構式(sSaveItem)

    /// <summary>
    /// 設置道具資訊
    /// </summary>
    /// <param name="saveItem">Data存放的道具資訊</param>
    /// <param name="realIdx">道具在Data中的Index</param>
    public ItemInfo(sSaveItem saveItem, ushort realIdx = 0)
    {
        // If the ID is not in the item-type table, the whole block is skipped. Every field then
        // keeps its initializer value (empty strings, zeros, false, eWeaponKind.None), and none of
        // the helper methods run. The order of the assignments inside matters little because each
        // helper reads only itemData and saveItem, not the fields set earlier.
        if (Singleton<GData>.Inst.TryGetItemType(saveItem.ID, out sItemType itemData))
        {
            //道具在Data中的Index
            mRealIdx = realIdx;

            // The ID is copied from the looked-up type record, not from saveItem, so the stored ID
            // always matches the record that every other field was derived from.
            mID = itemData.ID;

            // For a saved item, GetName may append a "+N" growth suffix. The display constructor
            // uses the plain type name instead.
            mName = GetName(saveItem, itemData);

            //能否直接開啟
            mIsOpen = GUtil.GetFlag(itemData.BitAy, 1);

            //是否可直接交易
            mIsAuction = GUtil.GetFlag(itemData.BitAy, 2);

            //是否為道具展示
            mBoxPreview = GUtil.GetFlag(itemData.BitAy, 3);

            //目前已經MAX道具
            mIsGrowUpMax = GetIsGrowUpMax(itemData, saveItem);

            //目前有無架設
            mNowInAuction = (saveItem.State == 1) ? true : false;

            //分類名稱
            mKindName = GetText(itemData.KindNo, itemData);

            //道具分類號碼
            mKind = itemData.Kind;

            //稀有度
            mColorLv = itemData.ColorLv;

            //需求等級
            mLimitLv = itemData.LimitLV;

            //寶石(孔)數量
            mMosaicNum = itemData.MosaicNum;

            //可堆疊數量
            mNumStack = saveItem.NumStack;

            //堆疊字串
            mStackStr = SetStackStr(itemData, saveItem);

            //移動速度
            mSpeed = itemData.Speed;

            //取得方式
            mSource = GetSourceStr(itemData);

            //套裝裝備
            mSetOfEquip = itemData.SetOfEquip;

            //武器群組
            mWeaponKindValue = itemData.WeaponKind;

            //販賣價格
            mSellMoney = itemData.SellMoney;

            //圖號
            mPicNo = itemData.PicNo;

            //簡易說明
            mSimpleExlpainStr = GetText(itemData.SimpleExlpainNo, itemData);

            //道具說明
            mExplainStr = GetText(itemData.ExplainNo, itemData);

            //道具是否已被顯示
            mIsUsing = CheckItemIsUsing(saveItem.UseIdx);

            //使用招式
            mUseIdx = saveItem.UseIdx;

            //存放數值的最高值
            mBaseValue = SelectHighestValue(saveItem.AttrAy);

            //強化等級
            mGrowLv = saveItem.GrowLv;

            //新道具註記
            mNewTip = false;

            //詳細說明
            mDetailInfoStr = SetItemDetailInfo(itemData, saveItem);

            //戦力
            mBattlePoint = GetBattlePoint(itemData, saveItem);

            //进阶
            mRank = saveItem.Rank;

            //武器群組
            mWeaponKind = GetWeaponKind(itemData);
        }
    }
    #endregion
    /*************************************************************************** */
    #region 建構式(itemID)
    // 展示道具專用
    public ItemInfo(ushort itemID,uint Num = 0)
    {
        // Builds an item from its type ID alone, for showing an item that has no saved instance.
        // Instance-only fields get fixed values: RealIdx 65535 (ushort.MaxValue), UseIdx 255,
        // GrowLv, Rank and BattlePoint 0, and IsUsing false. The UseIdx of 255 agrees with
        // IsUsing, because CheckItemIsUsing returns false for 255. BaseValue is taken from the
        // first BaseValueAy entry's UpBound instead of from saved attributes. Num only feeds the
        // stack text.
        if (Singleton<GData>.Inst.TryGetItemType(itemID, out sItemType itemData))
        {
            //道具在Data中的Index
            mRealIdx = 65535;

            mID = itemData.ID;

            // No saved growth level exists here, so the name is the plain type text without the
            // "+N" suffix that GetName adds.
            mName = GetText(itemData.Name, itemData);

            //能否直接開啟
            mIsOpen = GUtil.GetFlag(itemData.BitAy, 1);

            //是否可直接交易
            mIsAuction = GUtil.GetFlag(itemData.BitAy, 2);

            //是否為道具展示
            mBoxPreview = GUtil.GetFlag(itemData.BitAy, 3);

            //目前已經MAX道具
            mIsGrowUpMax = false;

            //目前有無架設
            mNowInAuction = false;

            //分類名稱
            mKindName = GetText(itemData.KindNo, itemData);

            //道具分類號碼
            mKind = itemData.Kind;

            //稀有度
            mColorLv = itemData.ColorLv;

            //需求等級
            mLimitLv = itemData.LimitLV;

            //寶石(孔)數量
            mMosaicNum = itemData.MosaicNum;

            //可堆疊數量
            mNumStack = itemData.NumStack;

            //堆疊字串
            mStackStr = SetStackStr(itemData, Num);

            //移動速度
            mSpeed = itemData.Speed;

            //取得方式
            mSource = GetSourceStr(itemData);

            //套裝裝備
            mSetOfEquip = itemData.SetOfEquip;

            //武器群組
            mWeaponKindValue = itemData.WeaponKind;

            //販賣價格
            mSellMoney = itemData.SellMoney;

            //圖號
            mPicNo = itemData.PicNo;

            //簡易說明
            mSimpleExlpainStr = GetText(itemData.SimpleExlpainNo, itemData);

            //道具說明
            mExplainStr = GetText(itemData.ExplainNo, itemData);

            //道具是否已被顯示
            mIsUsing = false;

            //使用招式
            mUseIdx = 255;

            //存放數值的最高值
            mBaseValue = itemData.BaseValueAy[0].UpBound;

            //強化等級
            mGrowLv = 0;

            //新道具註記
            mNewTip = false;

            //詳細說明
            mDetailInfoStr = SetItemDetailInfo(itemData);

            //戦力
            mBattlePoint = 0;

            //进阶
            mRank = 0;

            //武器群組
            mWeaponKind = GetWeaponKind(itemData);
        }
    }
    #endregion
    /*************************************************************************** */
    #region 道具在Data中的Index屬性

    public ushort RealIdx
    {
        // Holds the realIdx argument of the saved-item constructor (default 0), or 65535 for
        // display items built from an ID.
        get { return mRealIdx; }
    }

    #endregion
    /*************************************************************************** */
    #region 道具ID屬性

    public ushort ID
    {
        get { return mID; }
    }

    #endregion
    /*************************************************************************** */
    #region 道具名稱屬性

    public string Name
    {
        get { return mName; }
    }

    #endregion
    /*************************************************************************** */
    #region 是否可以直接開啟屬性

    public bool IsOpen
    {
        get { return mIsOpen; }
    }

    #endregion
    /*************************************************************************** */
    #region 是否可直接交易

    public bool IsAuciton
    {
        // Taken from bit 2 of the type's BitAy flags. It describes the item type, unlike
        // NowIsAuciton, which comes from the saved instance.
        get { return mIsAuction; }
    }

    #endregion
    /*************************************************************************** */
    #region 是否在交易所

    public bool NowIsAuciton
    {
        // True only when saveItem.State was exactly 1 at construction. Display items and items
        // whose lookup failed report false.
        get { return mNowInAuction; }
    }

    #endregion
    /*************************************************************************** */
    #region 是否為道具展示

    public bool BoxPreview
    {
        get { return mBoxPreview; }
    }

    #endregion
    /*************************************************************************** */
    #region 是否為Max強化

    public bool IsGrowUpMax
    {
        // Computed once by GetIsGrowUpMax when the item is built. It does not follow later changes
        // to growth data.
        get { return mIsGrowUpMax; }
    }

    #endregion
    /*************************************************************************** */
    #region 道具分類(武器/防具/藥水/碎片/道具)屬性

    public string KindName
    {
        get { return mKindName; }
    }
    #endregion
    /*************************************************************************** */
    #region 道具分類號碼屬性

    public byte Kind
    {
        get { return mKind; }
    }

    #endregion
    /*************************************************************************** */
    #region 稀有度屬性

    public byte ColorLv
    {
        get { return mColorLv; }
    }

    #endregion
    /*************************************************************************** */
    #region 需求等級屬性

    public ushort LimitLv
    {
        get { return mLimitLv; }
    }

    #endregion
    /*************************************************************************** */
    #region 寶石(孔)數量屬性

    public byte MosaicNum
    {
        get { return mMosaicNum; }
    }

    #endregion
    /*************************************************************************** */
    #region 可堆疊數量屬性

    public byte NumStack
    {
        // For saved items this is the instance's own stack count from saveItem. For display items
        // it is the type's NumStack value, so the meaning differs between the two constructors.
        get { return mNumStack; }
    }
    #endregion
    /*************************************************************************** */
    #region 堆疊數字說明字串屬性

    public string StackStr
    {
        // Already formatted through a localized template chosen by item kind in one of the two
        // SetStackStr overloads.
        get { return mStackStr; }
    }

    #endregion
    /*************************************************************************** */
    #region 武器移動速度屬性

    public ushort Speed
    {
        get { return mSpeed; }
    }

    #endregion
    /*************************************************************************** */
    #region 取得方式屬性

    public string Source
    {
        get { return mSource; }
    }

    #endregion
    /*************************************************************************** */
    #region 套裝裝備屬性

    public ushort SetOfEquip
    {
        get { return mSetOfEquip; }
    }

    #endregion
    /*************************************************************************** */
    #region 武器群組號碼

    public ushort WeaponKindValue
    {
        get { return mWeaponKindValue; }
    }
    #endregion
    /*************************************************************************** */
    #region 販賣費用屬性

    public uint SellMoney
    {
        get { return mSellMoney; }
    }

    #endregion
    /*************************************************************************** */
    #region 圖號屬性

    public ushort PicNo
    {
        get { return mPicNo; }
    }

    #endregion
    /*************************************************************************** */
    #region 簡易說明屬性

    public string SimpleExlpainStr
    {
        get { return mSimpleExlpainStr; }
    }
    #endregion
    /*************************************************************************** */
    #region 道具說明屬性

    public string ExplainStr
    {
        get { return mExplainStr; }
    }

    #endregion
    /*************************************************************************** */
    #region 道具是否已被顯示屬性

    public bool IsUsing
    {
        // Derived from UseIdx by CheckItemIsUsing: false when UseIdx is 255 or 254, true for any
        // other value.
        get { return mIsUsing; }
    }

    #endregion
    /*************************************************************************** */
    #region 使用招式屬性

    public byte UseIdx
    {
        get { return mUseIdx; }
    }

    #endregion
    /*************************************************************************** */
    #region 數值與屬性

    public ushort BaseValue
    {
        // For saved items this is the larger of AttrAy[0] and AttrAy[1]. For display items it is
        // BaseValueAy[0].UpBound.
        get { return mBaseValue; }
    }

    #endregion
    /*************************************************************************** */
    #region 強化等級屬性

    public byte GrowLv
    {
        get { return mGrowLv; }
    }

    #endregion
    /*************************************************************************** */
    #region 新道具註記屬性

    public bool NewTip
    {
        // Both constructors set this to false. Only SetNewTip changes it afterwards.
        get { return mNewTip; }
    }

    #endregion
    /*************************************************************************** */
    #region 詳細資訊的描述屬性

    public string DetailInfoStr
    {
        get { return mDetailInfoStr; }
    }

    #endregion
    /*************************************************************************** */
    #region 戦力

    public int BattlePoint
    {
        // Nonzero only for saved items whose kind lies in the weapon-to-equip range. Display items
        // and all other kinds get 0.
        get { return mBattlePoint; }
    }
    #endregion

    /*************************************************************************** */
    #region 进阶

    public byte Rank
    {
        get { return mRank; }
    }
    #endregion

    /*************************************************************************** */
    #region 攻击类型(武器 / 防具 / 其他)

    public eWeaponKind WeaponKind
    {
        // Computed by GetWeaponKind from the type record only, so saved and display items of the
        // same type report the same group.
        get { return mWeaponKind; }
    }
    #endregion

    /*************************************************************************** */
    #region 是否為Max強化

    /// <summary>
    /// 是否為Max強化
    /// </summary>
    /// <param name="itemType"></param>
    /// <param name="saveItem"></param>
    /// <returns>是否為Max強化道具</returns>
    bool GetIsGrowUpMax(sItemType itemType, sSaveItem saveItem)
    {
        // Only kinds that CheckKindRange places between WeaponRangeStart_101 and EquipRangeEnd_115
        // can be at max growth; every other kind returns false immediately.
        if (!Singleton<ItemSys>.Inst.CheckKindRange(itemType.Kind,
             ItemSys.eItemKindRange.WeaponRangeStart_101,
             ItemSys.eItemKindRange.EquipRangeEnd_115))
        {
            return false;
        }

        // -1 是因為稀有度 1 因為陣列都是從0開始儲存;
        byte maxGrowIdx = (byte)(itemType.ColorLv - 1);
        // ColorLv is a byte, so ColorLv 0 gives (byte)(0 - 1) = 255 in an unchecked context. The
        // index is checked against GROW_UP_LIMIT before it is read, and a failed check returns
        // false instead of reading the array.
        if (!GUtil.CheckIndex(Singleton<GrowItemSys>.Inst.GROW_UP_LIMIT, maxGrowIdx))
        {
            return false;
        }
        // Example: ColorLv 3 reads GROW_UP_LIMIT[2], and the item counts as max only when its
        // saved GrowLv equals that entry exactly. A higher GrowLv returns false as well.
        return Singleton<GrowItemSys>.Inst.GROW_UP_LIMIT[maxGrowIdx] == saveItem.GrowLv;
    }
    #endregion
    /*************************************************************************** */
    #region 攻击类型(武器 / 防具 / 其他)
    /// <summary>
    /// 武器群組
    /// </summary>
    private eWeaponKind GetWeaponKind(sItemType itemType)
    {
        // Starts from None. Only the two inner branches can change the result, so every path that
        // fails a check falls through to None.
        eWeaponKind weaponKind = eWeaponKind.None;
        // Formation-book items are never grouped, whatever their flags or numbers say.
        if (itemType.Kind != (byte)ItemSys.eItemKind.FormationBook_151)
        {
            // Bit 10 of BitAy decides which number is checked. When the bit is set, the item is a
            // WeaponGroup only if WeaponKind is nonzero. When it is clear, the item is an
            // EquipGroup only if SetOfEquip is nonzero. A set bit with WeaponKind 0 stays None
            // even if SetOfEquip is nonzero.
            if (GUtil.GetFlag(itemType.BitAy, 10))
            {
                if (itemType.WeaponKind != 0)
                {
                    weaponKind = eWeaponKind.WeaponGroup;
                }
            }
            else
            {
                if (itemType.SetOfEquip != 0)
                {
                    weaponKind = eWeaponKind.EquipGroup;
                }
            }
        }
        return weaponKind;
    }
    #endregion

    /*************************************************************************** */
    #region 戦力
    private int GetBattlePoint(sItemType itemType, sSaveItem saveItem)
    {
        // Adds up the item's stats in a fresh sManTemp from three sources: type base values paired
        // by index with saveItem.AttrAy, the saved random effects, and the type's additional
        // attributes. Entries with Kind 0 are skipped. When GrowLv and Rank are both 0, raw values
        // are used; otherwise each value first goes through GFunction.GetGrowUpLevel with GrowLv,
        // ColorLv and Rank.
        if (Singleton<ItemSys>.Inst.CheckKindRange((byte)itemType.Kind,
            ItemSys.eItemKindRange.WeaponRangeStart_101,
            ItemSys.eItemKindRange.EquipRangeEnd_115))
        {
            sManTemp manTemp= new sManTemp();
            // The loop runs over BaseValueAy but reads saveItem.AttrAy with the same index, so
            // AttrAy must have at least as many entries as BaseValueAy.
            for (int i = 0; i < itemType.BaseValueAy.Length; i++)
            {
                // The unenhanced test depends only on saveItem, so within one call either every
                // entry uses its raw value or every entry uses its grown value.
                if(saveItem.GrowLv == 0 && saveItem.Rank == 0)
                {
                    if(itemType.BaseValueAy[i].Kind != 0)
                        GCalculate.SetTempValue(itemType.BaseValueAy[i].Kind, saveItem.AttrAy[i], ref manTemp);
                }
                else
                {
                    if (itemType.BaseValueAy[i].Kind != 0)
                        GCalculate.SetTempValue(itemType.BaseValueAy[i].Kind, GFunction.GetGrowUpLevel(saveItem.AttrAy[i], saveItem.GrowLv, itemType.ColorLv, saveItem.Rank), ref manTemp);
                }
            }
            // Saved effects carry their own Kind and Value, so unlike the base loop no type record
            // is indexed here. A Kind of 0 marks an empty slot.
            for (int i = 0; i < saveItem.EffectAy.Length; i++)
            {
                if (saveItem.GrowLv == 0 && saveItem.Rank == 0)
                {
                    if (saveItem.EffectAy[i].Kind != 0)
                        GCalculate.SetTempValue(saveItem.EffectAy[i].Kind, saveItem.EffectAy[i].Value, ref manTemp);
                }
                else
                {
                    if (saveItem.EffectAy[i].Kind != 0)
                        GCalculate.SetTempValue(saveItem.EffectAy[i].Kind, GFunction.GetGrowUpLevel(saveItem.EffectAy[i].Value, saveItem.GrowLv, itemType.ColorLv, saveItem.Rank), ref manTemp);
                }
            }

            // 星數紅字為 += 數值，不是乘
            for (int i = 0; i < itemType.AddAttrAy.Length; i++)
            {
                if (saveItem.GrowLv == 0 && saveItem.Rank == 0)
                {
                    if (itemType.AddAttrAy[i].Kind != 0)
                        GCalculate.SetTempValue(itemType.AddAttrAy[i].Kind, itemType.AddAttrAy[i].Value, ref manTemp);
                }
                else
                {
                    if (itemType.AddAttrAy[i].Kind != 0)
                    {
                        // The grown additional value is passed as an int into the same accumulator
                        // as the base stats and effects.
                        int addVal = GFunction.GetGrowUpLevel(itemType.AddAttrAy[i].Value, saveItem.GrowLv, itemType.ColorLv, saveItem.Rank);
                        GCalculate.SetTempValue(itemType.AddAttrAy[i].Kind, addVal, ref manTemp);
                    }
                }
            }

            // Turns the accumulated stats into manTemp.BattlePoint using a default sCountInfo.
            // That field is the only result of the calculation read below.
            GCalculate.CountBattlePoint(ref manTemp, new sCountInfo(), false);
            // Computes GrowLv + EQUIP_POINT[ColorLv] * LimitLV + BattlePoint * 0.1 and rounds up.
            // With illustrative values GrowLv 2, table entry 3, LimitLV 10 and BattlePoint 455,
            // this gives 2 + 30 + 45.5 = 77.5, which becomes 78. ColorLv indexes EQUIP_POINT
            // directly, with no -1 offset as in GetIsGrowUpMax.
            return Mathf.CeilToInt(saveItem.GrowLv + GConst.EQUIP_POINT[(int)itemType.ColorLv]* itemType.LimitLV + manTemp.BattlePoint * 0.1f);
        }
        // Kinds outside the weapon-to-equip range have no battle point and report 0.
        return 0;
    }
    #endregion
    /*************************************************************************** */
    #region 取得方式屬性

    /// <summary>
    /// 取得方式屬性
    /// </summary>
    /// <param name="itemType">道具資料</param>
    /// <returns>取得方式</returns>
    string GetSourceStr(sItemType itemType)
    {
        // A null Source array yields an empty string, so the caller can store the result without a
        // further check.
        if (itemType.Source == null)
        {
            return string.Empty;
        }

        // Each resolved text is assigned to UrlString.Text and read back before it is coloured, so
        // any conversion that property applies ends up in the final line.
        UrlString urlString = new UrlString();

        // The result starts with a newline, then the coloured header for text key 20854, then
        // another newline. The header is kept only if at least one source line follows.
        string resultString = string.Empty;

        resultString += "\n" + GText.ColorText(GText.Get(20854), GColor.Game_Color_65) + "\n";

        // Counts the lines actually added, so it always equals sourceTextList.Count. The join loop
        // uses it to find the last line.
        byte addIdx = 0;

        List<string> sourceTextList = new List<string>();

        for (int i = 0; i < itemType.Source.Length; i++)
        {
            // A source key of 0 marks an unused slot and is skipped without a lookup.
            if (itemType.Source[i] != 0)
            {
                string str = GetText(itemType.Source[i], itemType);
                // Keys whose text resolves to an empty string are dropped and not counted, so they
                // cannot leave blank lines.
                if (str != string.Empty)
                {
                    addIdx++;
                    urlString.Text = str;
                    sourceTextList.Add(GText.ColorText(urlString.Text, GColor.Game_Color_11));
                }
            }
        }

        for (int i = 0; i < sourceTextList.Count; i++)
        {
            // Every line except the last gets a newline. Example: two resolved sources A and B
            // give header, "A\n", then "B", with nothing after B.
            if (i != (addIdx - 1))
            {
                resultString += sourceTextList[i] + "\n";
            }
            else
            {
                resultString += sourceTextList[i];
            }
        }

        // When nothing was added the header is discarded too, so an item whose sources are all 0
        // or blank shows no source section at all.
        return (addIdx != 0) ? resultString : string.Empty;
    }
    #endregion
    /*************************************************************************** */
    #region 是否在裝備屬性

    /// <summary>
    /// 在裝備中的道具是否顯示
    /// </summary>
    /// <param name="Data"></param>
    /// <returns>是否顯示</returns>
    bool CheckItemIsUsing(byte Data)
    {
        // Only the two values 255 and 254 count as not in use; every other UseIdx, including 0,
        // returns true.
        if (Data == 255 || Data == 254)
        {
            return false;
        }
        return true;
    }
    #endregion
    /*************************************************************************** */
    #region 數值與屬性

    /// <summary>
    /// 挑出道具中的最高值
    /// </summary>
    /// <param name="Data">道具的數值與</param>
    /// <returns>最高值</returns>
    ushort SelectHighestValue(ushort[] Data)
    {
        // Only the first two entries are compared, so Data must have at least two elements and any
        // later entries are ignored. Example: {120, 80, 300} returns 120. On a tie, Data[1] is
        // returned, which has the same value.
        return Data[0] > Data[1] ? Data[0] : Data[1];
    }
    #endregion
    /*************************************************************************** */
    #region 堆疊數字說明字串屬性

    /// <summary>
    /// 道具堆疊字串
    /// </summary>
    /// <param name="itemType"></param>
    /// <param name="saveItem"></param>
    /// <returns></returns>
    string SetStackStr(sItemType itemType, sSaveItem saveItem)
    {
        // Chooses one of three formats. Weapon/equip kinds fill template 20558 with the saved
        // count and the type's NumStack. Mounts produce "label : saved/type" using text 21251.
        // Everything else fills template 20139 with the saved count shortened by
        // GetShortenerNumber.
        string resultStr = string.Empty;

        //武器
        if (Singleton<ItemSys>.Inst.CheckKindRange(itemType.Kind,
             ItemSys.eItemKindRange.WeaponRangeStart_101,
             ItemSys.eItemKindRange.EquipRangeEnd_115))
        {
            resultStr = string.Format(GText.Get(20558), saveItem.NumStack, itemType.NumStack);
        }
        else
        {
            // The kind byte is compared with eEquipKind.Mounts converted to a byte. Example: a
            // saved count of 3 and a type NumStack of 10 give "<21251 text> : 3/10".
            if (itemType.Kind == GUtil.ToByte<ItemSys.eEquipKind>(ItemSys.eEquipKind.Mounts))
            {
                resultStr = string.Format("{0} : {1}/{2}",GText.Get(21251), saveItem.NumStack, itemType.NumStack);
            }
            else
            {
                resultStr = string.Format(GText.Get(20139), GFunction.GetShortenerNumber(saveItem.NumStack, true));   //Max數量
            }
        }
        return resultStr;
    }
    #endregion
    /*************************************************************************** */
    #region 名稱屬性

    /// <summary>
    /// 道具名稱(強化後附加強化等級)
    /// </summary>
    string GetName(sSaveItem saveItem, sItemType itemType)
    {
        // Formation books never get the suffix. Any other item with a nonzero GrowLv gets "+N"
        // appended; for example GrowLv 5 turns the name into name + "+5". The int argument binds
        // to the float overload of GetValuePlus, which formats 5 as "5".
        if (saveItem.GrowLv != 0 && itemType.Kind != GUtil.ToByte<ItemSys.eItemKind>(ItemSys.eItemKind.FormationBook_151))
        {
            return GetText(itemType.Name, itemType) + 
                GetValuePlus(System.Convert.ToInt32(saveItem.GrowLv));
        }

        return GetText(itemType.Name, itemType);
    }
    #endregion
    /*************************************************************************** */
    #region 詳細資訊的描述屬性

    /// <summary>
    /// 詳細資訊的描述屬性
    /// </summary>
    /// <param name="itemType"></param>
    /// <param name="saveItem"></param>
    string SetItemDetailInfo(sItemType itemType, sSaveItem saveItem)
    {
        // The kind checks run in a fixed order. Formation book, mounts and treasure are tested
        // before the weapon-to-equip range, so those kinds get their own layout even if their
        // numbers fall inside that range. Anything unmatched falls through to the consumables
        // text.
        string detailString = string.Empty;
        if (itemType.Kind == GUtil.ToByte<ItemSys.eItemKind>(ItemSys.eItemKind.FormationBook_151))
        {
            detailString = UpdateFormationInfo(itemType, saveItem);
        }
        else if (itemType.Kind == GUtil.ToByte<ItemSys.eEquipKind>(ItemSys.eEquipKind.Mounts))
        {
            detailString = MountsDetailInfo(itemType, saveItem);
        }
        else if (itemType.Kind == GUtil.ToByte<ItemSys.eEquipKind>(ItemSys.eEquipKind.Treasure))
        {
            detailString = TreasureDetailInfo(itemType, saveItem);
        }
        else if (Singleton<ItemSys>.Inst.CheckKindRange(itemType.Kind,
             ItemSys.eItemKindRange.WeaponRangeStart_101,
             ItemSys.eItemKindRange.EquipRangeEnd_115))
        {
            detailString = WeaponAndEquipDetailInfo(itemType, saveItem);
        }
        else
        {
            detailString = ConsumablesDetailInfo(itemType);
        }

        // The section builders end each line with "\n", and RemoveEnter trims the final one so the
        // text does not end in a blank line.
        RemoveEnter(ref detailString);

        return detailString;
    }
    #endregion

    /*************************************************************************** */
    #region 更新事項,重新設置詳細說明_UpdateFormationInfo()

    /// <summary>
    /// 更新事項,重新設置詳細說明
    /// </summary>
    string UpdateFormationInfo(sItemType itemType, sSaveItem saveItem)
    {
        // The formation record is found through SetOfEquip, converted to a byte. Each effect with
        // a nonzero ValueKind becomes one line: target text, then effect name, then the value
        // scaled by the saved GrowLv.
        sFormationType formationType = Singleton<GData>.Inst.GetFormationData(GUtil.ToByte<ushort>(itemType.SetOfEquip));

        StringBuilder stringMain = new StringBuilder();
        stringMain.Length = 0;

        string effectValueString = string.Empty;
        string plusValueStr = string.Empty;
        string addValueStr = string.Empty;

        //國土與附加效果列表
        for (int i = 0; i < formationType.EffectAy.Length; i++)
        {
            // A ValueKind of 0 marks an empty effect slot and produces no line.
            if (formationType.EffectAy[i].ValueKind == 0)
            {
                continue;
            }
            effectValueString = string.Empty;
            // The target label comes from GetKindStr, which offsets TargetKind into a block of
            // text keys.
            effectValueString = GetKindStr(formationType.EffectAy[i].TargetKind, itemType) + GFunction.ItemEffect(formationType.EffectAy[i].ValueKind);

            // ValueKinds of 29 and above are shown as percentages: floor(BaseValue * 0.1 + UpValue
            // * 0.1 * GrowLv). Example: BaseValue 50, UpValue 10 and GrowLv 3 give floor(5 + 3) =
            // "+8%". Lower kinds show the flat sum instead; for example BaseValue 20, UpValue 5
            // and GrowLv 3 give "+35".
            if (formationType.EffectAy[i].ValueKind >= 29)
            {
                plusValueStr = "+" + Mathf.FloorToInt(formationType.EffectAy[i].BaseValue * (1f * 0.1f) + (formationType.EffectAy[i].UpValue * 0.1f) * saveItem.GrowLv).ToString() + "%";
            }
            else
            {
                plusValueStr = "+" + (formationType.EffectAy[i].BaseValue + formationType.EffectAy[i].UpValue * saveItem.GrowLv).ToString();
            }

            addValueStr = effectValueString + plusValueStr;

            // The newline depends on the array position, not on the last line actually written. If
            // the final slots are skipped, the text ends in "\n", which RemoveEnter in the caller
            // then trims.
            if (formationType.EffectAy.Length - 1 != i)
            {
                addValueStr += "\n";
            }

            stringMain.Append(addValueStr);

        }

        return stringMain.ToString();
    }
    #endregion

    /*************************************************************************** */
    #region 同一套國土中，招式欄位，主角要求的對象是第幾項的文字

    string GetKindStr(byte kind, sItemType itemType)
    {
        // The text key is 69800 plus the kind byte; for example kind 3 reads key 69803.
        uint textNum = 69800u + kind;

        return GetText(textNum, itemType);
    }
    #endregion

    /*************************************************************************** */
    #region 武器 & 防具的詳細資訊

    /// <summary>
    /// 武器&防具的詳細資訊
    /// </summary>
    string WeaponAndEquipDetailInfo(sItemType itemType, sSaveItem saveItem)
    {
        // Builds the sections in this order: the base header (text 21173) and base lines, the
        // feature line, the speed line for weapon kinds only, the additional header (21174) and
        // lines, then the effect header (21175) and lines. Each header appears only when its
        // section has content, except the base header, which is always added.
        string detailString = string.Empty;

        //基礎數值
        detailString += GetTripStr(GText.Get(21173), GColor.Game_Color_65);
        
        // This loop runs over AttrAy and reads BaseValueAy with the same index, the reverse of
        // GetBattlePoint, so BaseValueAy must be at least as long as AttrAy.
        for (int i = 0; i < saveItem.AttrAy.Length; i++)
        {

            if (saveItem.GrowLv == 0 && saveItem.Rank == 0)
            {
                // Slots with Kind 0 or a saved value of 0 are skipped. The value is coloured by
                // GetBaseVauleColor according to where it falls in the type's range.
                if (itemType.BaseValueAy[i].Kind != 0 && saveItem.AttrAy[i] != 0)
                {
                    //+1 -->為OffSet
                    detailString += GetMixString(GText.ColorText(GFunction.ItemEffect(itemType.BaseValueAy[i].Kind)
                        , GColor.Game_Color_11),
                        GText.ColorText(GFunction.GetItemEffectValueStr(itemType.BaseValueAy[i].Kind, saveItem.AttrAy[i],false,1)
                        , (GetBaseVauleColor(itemType.BaseValueAy[i], saveItem.AttrAy[i]))));
                }
            }
            else
            {
                // When growth or rank applies, a third column shows the increase, coloured
                // Game_Color_62. It is the grown converted value minus the raw saved attribute,
                // formatted by GetAutoSlectPlus as a percentage for kinds 29 and above.
                if (itemType.BaseValueAy[i].Kind != 0 && saveItem.AttrAy[i] != 0)
                {
                    detailString += GetMixString(GText.ColorText(GFunction.ItemEffect(itemType.BaseValueAy[i].Kind), GColor.Game_Color_11),
                        GText.ColorText(GFunction.GetItemEffectValueStr(itemType.BaseValueAy[i].Kind, saveItem.AttrAy[i], false, 1)
                        , (GetBaseVauleColor(itemType.BaseValueAy[i], saveItem.AttrAy[i]))),
                        GText.ColorText(GetAutoSlectPlus(itemType.BaseValueAy[i].Kind, GFunction.GetGrowUpLevel(GFunction.GetItemEffectValue(itemType.BaseValueAy[i].Kind, saveItem.AttrAy[i],false,1), saveItem.GrowLv, itemType.ColorLv, saveItem.Rank) - saveItem.AttrAy[i]),
                        GColor.Game_Color_62));
                }
            }
        }

        // The feature line goes after the base values and before the speed line. It appends
        // nothing when the type's Feature.Value is 0.
        this.GetFetureStr(itemType, saveItem, ref detailString);

        //移動速度
        if (Singleton<ItemSys>.Inst.CheckKindRange(itemType.Kind,
            ItemSys.eItemKindRange.WeaponRangeStart_101,
            ItemSys.eItemKindRange.WeaponRangeEnd_109))
        {
            // Speed appears only for kinds in the weapon range up to WeaponRangeEnd_109; equipment
            // kinds 110 and above have no speed line.
            detailString += this.GetTripStr(string.Format(GText.Get(20559), itemType.Speed), GColor.Game_Color_11);
        }

        //附加數值類型-只列印文字
        for (int i = 0; i < itemType.AddAttrAy.Length; i++)
        {
            //找無效數值
            if (itemType.AddAttrAy[i].Kind != 0)
            {
                // The header is added once, at the first nonzero kind. The break stops it from
                // repeating for later entries.
                detailString += GetTripStr(GText.Get(21174), GColor.Game_Color_65);
                break;
            }
        }
        for (int i = 0; i < itemType.AddAttrAy.Length; i++)
        {
            if (saveItem.GrowLv == 0 && saveItem.Rank == 0)
            {
                if (itemType.AddAttrAy[i].Kind != 0)
                {
                    detailString += GetMixString(GText.ColorText(GFunction.ItemEffect(itemType.AddAttrAy[i].Kind), GColor.Game_Color_11),
                        GText.ColorText(GetValuePlus(GFunction.GetItemEffectValueStr(itemType.AddAttrAy[i].Kind, itemType.AddAttrAy[i].Value, true, 1)), GColor.Game_Color_11));
                }
            }
            else
            {
                if (itemType.AddAttrAy[i].Kind != 0)
                {
                    // The bonus is the grown value at the current GrowLv and Rank minus the grown
                    // value at level 0 and rank 0. Any change GetGrowUpLevel applies at level 0
                    // itself is therefore left out. Example: 130 against 100 shows a bonus of 30
                    // after conversion.
                    float destValue = GFunction.GetGrowUpLevel(itemType.AddAttrAy[i].Value, saveItem.GrowLv, itemType.ColorLv, saveItem.Rank);
                    // Uses the same ColorLv as destValue, so only the growth level and rank differ
                    // between the two calls.
                    float nowValue = GFunction.GetGrowUpLevel(itemType.AddAttrAy[i].Value, 0, itemType.ColorLv, 0);
                    detailString += GetMixString(GText.ColorText(GFunction.ItemEffect(itemType.AddAttrAy[i].Kind), GColor.Game_Color_11),
                        GText.ColorText(GetValuePlus(GFunction.GetItemEffectValueStr(itemType.AddAttrAy[i].Kind, itemType.AddAttrAy[i].Value, false, 1)), GColor.Game_Color_11),
                            GText.ColorText(GetAutoSlectPlus(itemType.AddAttrAy[i].Kind, GFunction.GetItemEffectValue(itemType.AddAttrAy[i].Kind, GUtil.ToInt<float>(destValue - nowValue), true, 1)),
                        GColor.Game_Color_62));
                }
            }
        }

        //附加效果-只列印文字         
        for (int i = 0; i < saveItem.EffectAy.Length; i++)
        {
            //找無效數值
            if (saveItem.EffectAy[i].Kind != 0)
            {
                // The effects header follows the same rule: it is added once, and only if some
                // saved effect has a nonzero Kind.
                detailString += GetTripStr(GText.Get(21175), GColor.Game_Color_65);
                break;
            }
        }

        for (int i = 0; i < saveItem.EffectAy.Length; i++)
        {
            if (saveItem.EffectAy[i].Kind != 0)
            {
                // The name and value share the colour from GetRandomVauleColor, which highlights a
                // rolled value equal to its table maximum. Saved effects are shown without growth
                // scaling.
                detailString += GetMixString(GText.ColorText(GFunction.ItemEffect(saveItem.EffectAy[i].Kind), GetRandomVauleColor(itemType, saveItem.EffectAy[i])),
                    GText.ColorText(GetValuePlus(GFunction.GetItemEffectValueStr(saveItem.EffectAy[i].Kind, saveItem.EffectAy[i].Value, true, 1)), GetRandomVauleColor(itemType, saveItem.EffectAy[i])));
            }
        }

        return detailString;
    }
    #endregion
    /*************************************************************************** */
    #region 坐騎的詳細資訊
    /// <summary>
    /// 坐騎片段合成的詳細資訊
    /// </summary>
    /// <param name="itemType"></param>
    /// <param name="saveItem"></param>
    /// <returns></returns>
    string MountsDetailInfo(sItemType itemType, sSaveItem saveItem)
    {
        // The first line is the saved speed, AttrAy[0], shown as a percentage by GetValuePercent
        // and coloured by GetMountsSpeedColor. Additional attributes follow without any growth
        // scaling, with their values coloured Game_Color_62.
        string detailString = string.Empty;

        //基礎速度
        detailString += GetMixString(GText.ColorText(GText.Get(20069), GColor.Game_Color_11),
            GText.ColorText(GetValuePercent((int)saveItem.AttrAy[0]), GetMountsSpeedColor(saveItem.AttrAy[0], itemType)));
        //增加速度,只列印文字
        for (int i = 0; i < itemType.AddAttrAy.Length; i++)
        {
            //找無效數值
            if (itemType.AddAttrAy[i].Kind != 0)
            {
                detailString += GetTripStr(GText.Get(21174), GColor.Game_Color_65);
                break;
            }
        }
        for (int i = 0; i < itemType.AddAttrAy.Length; i++)
        {
            if (itemType.AddAttrAy[i].Kind != 0)
            {
                // Unlike the weapon and treasure builders, this ignores GrowLv and Rank
                // completely.
                detailString += GetMixString(GText.ColorText(GFunction.ItemEffect(itemType.AddAttrAy[i].Kind), GColor.Game_Color_11),
                    GText.ColorText(GetValuePlus(GFunction.GetItemEffectValueStr(itemType.AddAttrAy[i].Kind, itemType.AddAttrAy[i].Value, false, 1)), GColor.Game_Color_62));
            }
        }
        return detailString;
    }

    #endregion
    /*************************************************************************** */
    #region 寶物的詳細資訊

    /// <summary>
    /// 寶物片段合成的詳細資訊
    /// </summary>
    /// <param name="itemType"></param>
    /// <param name="saveItem"></param>
    /// <returns></returns>
    string TreasureDetailInfo(sItemType itemType, sSaveItem saveItem)
    {
        // Treasures list only additional attributes. They use the same two paths as weapons: raw
        // values when unenhanced, and otherwise a bonus column equal to the grown value minus the
        // level-0 value.
        string detailString = string.Empty;

        //影響數值,只列印文字
        for (int i = 0; i < itemType.AddAttrAy.Length; i++)
        {
            //找無效數值
            if (itemType.AddAttrAy[i].Kind != 0)
            {
                detailString += GetTripStr(GText.Get(21174), GColor.Game_Color_65);
                break;
            }
        }
        for (int i = 0; i < itemType.AddAttrAy.Length; i++)
        {
            if (saveItem.GrowLv == 0 && saveItem.Rank == 0)
            {
                if (itemType.AddAttrAy[i].Kind != 0)
                {
                    detailString += GetMixString(GText.ColorText(GFunction.ItemEffect(itemType.AddAttrAy[i].Kind), GColor.Game_Color_11),
                        GText.ColorText(GetValuePlus(GFunction.GetItemEffectValueStr(itemType.AddAttrAy[i].Kind, itemType.AddAttrAy[i].Value, true, 1)), GColor.Game_Color_11));
                }
            }
            else
            {
                if (itemType.AddAttrAy[i].Kind != 0)
                {
                    float destValue = GFunction.GetGrowUpLevel(itemType.AddAttrAy[i].Value, saveItem.GrowLv, itemType.ColorLv, saveItem.Rank);
                    float nowValue = GFunction.GetGrowUpLevel(itemType.AddAttrAy[i].Value, 0, itemType.ColorLv, 0);
                    detailString += GetMixString(GText.ColorText(GFunction.ItemEffect(itemType.AddAttrAy[i].Kind), GColor.Game_Color_11),
                        GText.ColorText(GetValuePlus(GFunction.GetItemEffectValueStr(itemType.AddAttrAy[i].Kind, itemType.AddAttrAy[i].Value, false, 1)), GColor.Game_Color_11),
                            GText.ColorText(GetAutoSlectPlus(itemType.AddAttrAy[i].Kind, GFunction.GetItemEffectValue(itemType.AddAttrAy[i].Kind, GUtil.ToInt<float>(destValue - nowValue), true, 1)),
                        GColor.Game_Color_62));
                }
            }
        }
        return detailString;
    }

    #endregion
    /*************************************************************************** */
    #region 消耗品的詳細資訊屬性

    string ConsumablesDetailInfo(sItemType itemType)
    {
        // For Fragment_116 items, the first BaseValueAy entry can point to another item through
        // its UpBound. Kind 2 shows that item's treasure or weapon/equip detail, and Kind 3 shows
        // its mount detail. In every case the simple explanation text is appended last.
        string detailString = string.Empty;
        //如果是碎片
        if(itemType.Kind == GUtil.ToByte(ItemSys.eItemKind.Fragment_116))
        {
            sBaseValue baseValue = new sBaseValue();
            sItemType addItemType = new sItemType();
            // CheckIndex fills baseValue only when index 0 exists, so a fragment with an empty
            // BaseValueAy skips straight to the explanation.
            if(GUtil.CheckIndex(itemType.BaseValueAy,0, ref baseValue))
            {
                if(baseValue.Kind == 2)
                {
                    // UpBound is used as an item ID here, not as a stat bound. If the lookup
                    // fails, only the explanation is shown.
                    if(Singleton<GData>.Inst.TryGetItemType(baseValue.UpBound,out addItemType))
                    {
                        if (addItemType.Kind == GUtil.ToByte<ItemSys.eEquipKind>(ItemSys.eEquipKind.Treasure))
                        {
                            // The display overloads are used because the linked item has no saved
                            // instance. The trailing "\n" keeps the explanation on its own line.
                            detailString += TreasureDetailInfo(addItemType) + "\n";
                        }
                        else if (Singleton<ItemSys>.Inst.CheckKindRange(addItemType.Kind,
                              ItemSys.eItemKindRange.WeaponRangeStart_101,
                              ItemSys.eItemKindRange.EquipRangeEnd_115))
                        {
                            detailString += WeaponAndEquipDetailInfo(addItemType) + "\n";
                        }
                    }
                }
                else if(baseValue.Kind == 3)
                {
                    if(Singleton<GData>.Inst.TryGetItemType(baseValue.UpBound, out addItemType))
                    {
                        // Kind 3 does not check the linked item's kind; whatever item UpBound
                        // names is formatted as a mount.
                        detailString += MountsDetailInfo(addItemType) + "\n";
                    }

                }
            }
        }
           

        // This text is the whole detail for every non-fragment consumable, and the final line for
        // fragments.
        detailString += GText.ColorText(GetText(itemType.SimpleExlpainNo, itemType),GColor.Game_Color_11);
        return detailString;
    }
    #endregion
    /*************************************************************************** */
    #region 數值與符號相加字串屬性

    /// <summary>
    /// 數值與符號相加字串
    /// </summary>
    /// <param name="dataValue"></param>
    /// <returns></returns>
    string GetValuePlus(float dataValue)
    {
        // The float is formatted with its default ToString, so 5 gives "+5" and 2.5 gives "+2.5".
        return string.Format("+{0}", dataValue);
    }
    string GetValuePlus(string dataValue)
    {
        // The string overload just prefixes "+", for values that GFunction has already formatted
        // as text.
        return string.Format("+{0}", dataValue);
    }
    #endregion

    /*************************************************************************** */
    #region 10000/%數值與符號相加字串屬性

    /// <summary>
    /// 10000/%數值與符號相加字串
    /// </summary>
    string GetValuePercent(int dataValue)
    {
        // Scales by 0.1 and floors. Example: 1234 gives "+123%" and 9 gives "+0%".
        return string.Format("+{0}%", Mathf.FloorToInt(dataValue * 0.1f));
    }
    #endregion

    /*************************************************************************** */
    #region * 自動轉換說明文字，只要單數字或是百分比%說明屬性

    /// <summary>
    /// * 自動轉換說明文字，只要單數字或是百分比%說明
    /// </summary>
    /// <param name="Kind"></param>
    /// <param name="Value"></param>
    /// <returns></returns>
    private string GetAutoSlectPlus(byte Kind, float Value)
    {
        string returnStr = string.Empty;

        // Kinds 29 and above get a percent sign with the value shown unscaled; for example Kind 30
        // and value 15 give "+15%". Lower kinds get the plain "+value" from GetValuePlus.
        if (Kind >= 29)
        {
            returnStr = string.Format("+{0}%", Value);
        }
        else
        {
            returnStr = GetValuePlus(Value);
        }
        return returnStr;
    }
    #endregion

    /*************************************************************************** */
    #region 混合字串屬性1

    string GetMixString(string vauleName, string dataValue)
    {
        // Every detail line ends with "\n". This is why the callers of the builders rely on
        // RemoveEnter to trim the last one.
        return string.Format("{0} {1}\n", vauleName, dataValue);
    }
    #endregion

    /*************************************************************************** */
    #region 混合字串屬性2

    string GetMixString(string vauleName, string dataValue, string growValue)
    {
        // This three-column form is used only when growth or rank applies, to show the grown bonus
        // after the base value.
        return string.Format("{0} {1} {2}\n", vauleName, dataValue, growValue);
    }
    #endregion

    /*************************************************************************** */
    #region 三角文字屬性

    string GetTripStr(string dataValue, Color colorLv)
    {
        // Produces a single coloured line with its own newline, used for section headers and the
        // speed line.
        return string.Format("{0}\n", GText.ColorText(dataValue, colorLv));
    }
    #endregion

    /*************************************************************************** */
    #region 強化文字屬性

    string GetStrengthenStr(int strengthenValue)
    {
        return string.Format("+{0}\n", strengthenValue);
    }
    #endregion

    /*************************************************************************** */
    #region 數值與顏色說明屬性

    /// <summary>
    /// 數值與顏色說明
    /// </summary>
    /// <param name="baseData"></param>
    /// <param name="baseValue"></param>
    /// <returns></returns>
    Color GetBaseVauleColor(sBaseValue baseData, ushort baseValue)
    {
        //(0+0)*0.5 = 0;
        float realValue = (baseData.UpBound + baseData.DnBound) * 0.5f;
        //floor(0 *0.1f) = floor(0) = 0;
        float plusValue = Mathf.Floor(realValue * 0.1f);
       
        
        //極值上限
        float realBaseValueMax = realValue + plusValue;
        //極值下限
        float realBaseValueMin = realValue - plusValue;
        
        
        //上下限相同時，視為同色區域
        if (realBaseValueMax == realBaseValueMin)
        {
            //GColor.Game_Color_11 黑色區域,無極值
            return GColor.Game_Color_11;
        }
        //檢查是否為真實極值上限
        else if (realBaseValueMax <= baseValue)
        {
            // The range centre is (UpBound + DnBound) * 0.5, and the margin is floor(10% of that
            // centre). Values at or above centre + margin get Game_Color_62. Example: bounds 120
            // and 80 give centre 100 and margin 10, so 112 is coloured here. When the centre is
            // below 10, the margin is 0, the two limits are equal, and the first branch returns
            // Game_Color_11 for any value.
            return GColor.Game_Color_62;
        }
        //檢查是否為真實極值下限
        else if (realBaseValueMin >= baseValue)
        {
            // Continuing the example, a value of 90 or below is coloured here, and values from 91
            // to 109 fall through to Game_Color_11.
            return GColor.Game_Color_31;
        }
        else
        {
            //GColor.Game_Color_11 黑色區域,無極值
            return GColor.Game_Color_11;
        }
    }
    #endregion

    /*************************************************************************** */
    #region 隨機值顏色屬性

    /// <summary>
    /// 隨機值顏色
    /// </summary>
    /// <param name="itemType"></param>
    /// <param name="addAttr"></param>
    /// <returns></returns>
    Color GetRandomVauleColor(sItemType itemType, sAddAttr addAttr)
    {
        // The random-value table is chosen by the type's RandomNum. A record with ID 0 is treated
        // as having no table, and the default RandomValue colour is returned.
        sRandomValue randomValue = Singleton<GData>.Inst.GetRandomValue(itemType.RandomNum);

        if (randomValue.ID == 0) return GColor.RandomValue;

        for (int i = 0; i < randomValue.Value.Length; i++)
        {
            // The highlight needs both the same Kind and a value exactly equal to that entry's
            // UpBound. Other rolled values, including ones near the top, keep the default colour.
            if(randomValue.Value[i].Kind == addAttr.Kind &&
                randomValue.Value[i].UpBound == addAttr.Value)
            {
                return GColor.Game_Color_62;

            }


        }

        return GColor.RandomValue;
    }
    #endregion

    /*************************************************************************** */
    #region 坐騎速度的顏色屬性

    /// <summary>
    /// 坐騎速度的顏色
    /// </summary>
    /// <param name="speedVaule"></param>
    /// <param name="itemType"></param>
    /// <returns></returns>
    Color GetMountsSpeedColor(ushort speedVaule, sItemType itemType)
    {
        // RandomNum is compared first, so if the speed equals both RandomNum and Speed,
        // Game_Color_62 wins. Any other speed gets Game_Color_11.
        if (speedVaule == itemType.RandomNum)
        {
            return GColor.Game_Color_62;
        }
        else if (speedVaule == itemType.Speed)
        {
            return GColor.Game_Color_31;
        }
        else 
        {
            return GColor.Game_Color_11;
        }
    }
    #endregion

    /*************************************************************************** */
    #region 取得特性道具說明,,

    /// <summary>
    /// style String
    /// </summary>
    void GetFetureStr(sItemType itemType, sSaveItem saveItem, ref string detailString)
    {
        // A Feature.Value of 0 means no feature line at all. The same field is checked again
        // below, so the inner checks never change the result.
        if (itemType.Feature.Value == 0) return;

        string featureStr = string.Empty;
        string growUpStr = string.Empty;
        int growValue = 0;

        growValue = 0;

        if (itemType.Feature.Value != 0)
        {
            // The label is text 21312 for weapon kinds, 101 to 109, and 21313 for equipment kinds,
            // 110 to 115. Any other kind leaves the label empty but still writes the value.
            if (Singleton<ItemSys>.Inst.CheckKindRange(itemType.Kind,
              ItemSys.eItemKindRange.WeaponRangeStart_101,
              ItemSys.eItemKindRange.WeaponRangeEnd_109))
            {
                featureStr = GText.ColorText(GText.Get(21312), GColor.Game_Color_11);
            }
            else if (Singleton<ItemSys>.Inst.CheckKindRange(itemType.Kind,
             ItemSys.eItemKindRange.EquipRangeStart_110,
             ItemSys.eItemKindRange.EquipRangeEnd_115))
            {
                featureStr = GText.ColorText(GText.Get(21313), GColor.Game_Color_11);
            }

            // The bonus is shown only when GrowLv is nonzero. Rank alone with GrowLv 0 adds no
            // bonus here, unlike the attribute sections, which also react to Rank.
            if (saveItem.GrowLv != 0)
            {
                if (itemType.Feature.Value != 0)
                    growValue = (GFunction.GetGrowUpLevel(itemType.Feature.Value, saveItem.GrowLv, itemType.ColorLv, saveItem.Rank) - itemType.Feature.Value);
                // A grown value equal to the base value gives 0, and no "+0" is printed.
                if (growValue != 0)
                {
                    growUpStr += GText.ColorText(GetValuePlus(growValue), GColor.Game_Color_62);
                }
            }

            // The value is followed by a space and the optional bonus. Example: base 40 with grown
            // 46 gives "40 +6".
            detailString += GetMixString(featureStr, GText.ColorText(itemType.Feature.Value.ToString() + " " + growUpStr, GColor.Game_Color_11));
        }
    }

    /// <summary>
    /// Display version: same label choice as the saved version, but it never shows a growth bonus.
    /// </summary>
    void GetFetureStr(sItemType itemType, ref string detailString)
    {
        if (itemType.Feature.Value == 0) return;

        string featureStr = string.Empty;
        if (Singleton<ItemSys>.Inst.CheckKindRange(itemType.Kind,
              ItemSys.eItemKindRange.WeaponRangeStart_101,
              ItemSys.eItemKindRange.WeaponRangeEnd_109))
        {
            featureStr = GText.ColorText(GText.Get(21312), GColor.Game_Color_11);
        }
        else if (Singleton<ItemSys>.Inst.CheckKindRange(itemType.Kind,
             ItemSys.eItemKindRange.EquipRangeStart_110,
             ItemSys.eItemKindRange.EquipRangeEnd_115))
        {
            featureStr = GText.ColorText(GText.Get(21313), GColor.Game_Color_11);
        }

        detailString += GetMixString(featureStr, GText.ColorText(itemType.Feature.Value.ToString(), GColor.Game_Color_11));
    }
    #endregion

    /*************************************************************************** */
    #region 字串消除尾巴\n
    void RemoveEnter(ref string detail)
    {
        // Removes exactly one trailing newline, so a string ending in two newlines keeps one.
        if (detail.EndsWith("\n"))
        {
            detail = detail.Remove(detail.Length - 1);
        }
    }
    #endregion

    /*************************************************************************** */
    #region 文字說明

    string GetText(uint key, sItemType itemType)
    {
        // The itemType argument is not used; the text depends only on the key passed to GText.Get.
        string text = GText.Get(key);

        return text;
    }
    #endregion

    /*************************************************************************** */
    #region 設定新道具通知

    /// <summary>
    /// 設定新道具通知
    /// </summary>
    /// <param name="flag"></param>
    public void SetNewTip(bool flag)
    {
        // The only method that changes an instance's state after construction; all other fields
        // are fixed once the constructor finishes.
        mNewTip = flag;
    }
    #endregion

    /*************************************************************************** */
    #region* 堆疊數字說明(解決掉了道具不花立的狀況) SetStackStr();
    string SetStackStr(sItemType itemType, uint numStack)
    {
        // The display version has no separate mount branch. Weapon/equip kinds show the type's
        // NumStack as both the current and the maximum count, and every other kind, including
        // mounts, shows numStack shortened. numStack is the constructor's Num argument, which
        // defaults to 0.
        string resultStr = string.Empty;

        //武器
        if (Singleton<ItemSys>.Inst.CheckKindRange(itemType.Kind,
             ItemSys.eItemKindRange.WeaponRangeStart_101,
             ItemSys.eItemKindRange.EquipRangeEnd_115))
        {
            resultStr = string.Format(GText.Get(20558), itemType.NumStack, itemType.NumStack);
        }
        else
        {
            resultStr = string.Format(GText.Get(20139), GFunction.GetShortenerNumber(numStack, true));   //Max數量
        }
        return resultStr;
    }
    #endregion

    #region* 詳細資訊的描述屬性 SetItemDetailInfo();
    /// <summary>
    /// Uses the same kind order as the saved version, but calls the single-argument builders, which
    /// read only the type record.
    /// </summary>
    string SetItemDetailInfo(sItemType itemType)
    {
        string detailString = string.Empty;
        if (itemType.Kind == GUtil.ToByte<ItemSys.eItemKind>(ItemSys.eItemKind.FormationBook_151))
        {
            detailString = UpdateFormationInfo(itemType);
        }
        else if (itemType.Kind == GUtil.ToByte<ItemSys.eEquipKind>(ItemSys.eEquipKind.Mounts))
        {
            detailString = MountsDetailInfo(itemType);
        }
        else if (itemType.Kind == GUtil.ToByte<ItemSys.eEquipKind>(ItemSys.eEquipKind.Treasure))
        {
            detailString = TreasureDetailInfo(itemType);
        }
        else if (Singleton<ItemSys>.Inst.CheckKindRange(itemType.Kind,
             ItemSys.eItemKindRange.WeaponRangeStart_101,
             ItemSys.eItemKindRange.EquipRangeEnd_115))
        {
            detailString = WeaponAndEquipDetailInfo(itemType);
        }
        else
        {
            detailString = ConsumablesDetailInfo(itemType);
        }

        RemoveEnter(ref detailString);

        return detailString;
    }
    #endregion

    /*************************************************************************** */
    #region* 更新事項,重新設置詳細說明 UpdateFormationInfo();

    /// <summary>
    /// 更新事項,重新設置詳細說明
    /// </summary>
    string UpdateFormationInfo(sItemType itemType)
    {
        // Display version of the formation text. The growth level is fixed at 0, so only BaseValue
        // counts; for example BaseValue 50 with a ValueKind of 29 or above shows "+5%".
        sFormationType formationType = Singleton<GData>.Inst.GetFormationData(GUtil.ToByte<ushort>(itemType.SetOfEquip));

        StringBuilder stringMain = new StringBuilder();
        stringMain.Length = 0;

        string effectValueString = string.Empty;
        string plusValueStr = string.Empty;
        string addValueStr = string.Empty;

        //國土與附加效果列表
        for (int i = 0; i < formationType.EffectAy.Length; i++)
        {
            if (formationType.EffectAy[i].ValueKind == 0)
            {
                continue;
            }
            effectValueString = string.Empty;
            effectValueString = GetKindStr(formationType.EffectAy[i].TargetKind, itemType) + GFunction.ItemEffect(formationType.EffectAy[i].ValueKind);

            if (formationType.EffectAy[i].ValueKind >= 29)
            {
                plusValueStr = "+" + Mathf.FloorToInt(formationType.EffectAy[i].BaseValue * (1f * 0.1f) + (formationType.EffectAy[i].UpValue * 0.1f) * 0).ToString() + "%";
            }
            else
            {
                plusValueStr = "+" + (formationType.EffectAy[i].BaseValue + formationType.EffectAy[i].UpValue * 0).ToString();
            }

            addValueStr = effectValueString + plusValueStr;

            if (formationType.EffectAy.Length - 1 != i)
            {
                addValueStr += "\n";
            }

            stringMain.Append(addValueStr);
        }

        return stringMain.ToString();
    }
    #endregion

    /*************************************************************************** */
    #region * 武器 & 防具的詳細資訊 WeaponAndEquipDetailInfo();

    /// <summary>
    /// 武器&防具的詳細資訊
    /// </summary>
    string WeaponAndEquipDetailInfo(sItemType itemType)
    {
        // Shows the possible range of each base value instead of a rolled value, then the feature
        // line, speed for weapon kinds only, and the additional attributes without growth.
        string detailString = string.Empty;

        #region 基礎數值類型

        detailString += GetTripStr(GText.Get(21173), GColor.Game_Color_65);
        // The loop runs over BaseValueAy alone, since there are no saved attributes to pair with.
        // Each line shows "DnBound ~ UpBound" because GetRangeStr puts its second argument first.
        for (int i = 0; i < itemType.BaseValueAy.Length; i++)
        {
            //+1 -->為OffSet
            detailString += GetMixString(GText.ColorText(GFunction.ItemEffect(itemType.BaseValueAy[i].Kind)
                , GColor.Game_Color_11),
                GText.ColorText(GetRangeStr(GFunction.GetItemEffectValueStr(itemType.BaseValueAy[i].Kind, itemType.BaseValueAy[i].UpBound, false, 1),
                GFunction.GetItemEffectValueStr(itemType.BaseValueAy[i].Kind, itemType.BaseValueAy[i].DnBound, false, 1))
                , GColor.Game_Color_11));
        }

        #endregion

        #region 道具特性

        // The two-argument GetFetureStr prints the plain feature value with no growth bonus.
        this.GetFetureStr(itemType, ref detailString);

        #endregion

        #region 移動速度

        if (Singleton<ItemSys>.Inst.CheckKindRange(itemType.Kind,
            ItemSys.eItemKindRange.WeaponRangeStart_101,
            ItemSys.eItemKindRange.WeaponRangeEnd_109))
        {
            detailString += this.GetTripStr(string.Format(GText.Get(20559), itemType.Speed), GColor.Game_Color_11);
        }

        #endregion

        #region 附加數值類型

        //只列印文字,如果有可以由來的內容
        for (int i = 0; i < itemType.AddAttrAy.Length; i++)
        {
            //找無效數值
            if (itemType.AddAttrAy[i].Kind != 0)
            {
                detailString += GetTripStr(GText.Get(21174), GColor.Game_Color_65);
                break;
            }
        }
        // Additional values are coloured Game_Color_11 here, where the saved version highlights
        // growth bonuses in Game_Color_62.
        for (int i = 0; i < itemType.AddAttrAy.Length; i++)
        {
            if (itemType.AddAttrAy[i].Kind != 0)
            {
                detailString += GetMixString(GText.ColorText(GFunction.ItemEffect(itemType.AddAttrAy[i].Kind), GColor.Game_Color_11),
                    GText.ColorText(GetValuePlus(GFunction.GetItemEffectValueStr(itemType.AddAttrAy[i].Kind, itemType.AddAttrAy[i].Value, false, 1)), GColor.Game_Color_11));
            }
        }

        #endregion

        return detailString;
    }
    #endregion

    /*************************************************************************** */
    #region * 坐騎的詳細資訊 MountsDetailInfo();

    /// <summary>
    /// 坐騎片段合成的詳細資訊
    /// </summary>
    /// <param name="itemType"></param>
    /// <returns></returns>
    string MountsDetailInfo(sItemType itemType)
    {
        // Display mounts show the speed range from BaseValueAy[0] as two percentages. Example:
        // UpBound 1200 and DnBound 1000 give "+100% ~ +120%".
        string detailString = string.Empty;

        //字串 --> 1000/1200
        detailString += GetTripStr(GText.Get(21173), GColor.Game_Color_65);
        //基礎速度,三角
        detailString += GetMixString(GText.ColorText(GText.Get(20069), GColor.Game_Color_11),
            GText.ColorText(GetValuePercent((int)itemType.BaseValueAy[0].UpBound, (int)itemType.BaseValueAy[0].DnBound), GColor.Game_Color_11));

        //只列印文字
        for (int i = 0; i < itemType.AddAttrAy.Length; i++)
        {
            //找無效數值
            if (itemType.AddAttrAy[i].Kind != 0)
            {
                detailString += GetTripStr(GText.Get(21174), GColor.Game_Color_65);
                break;
            }
        }
        for (int i = 0; i < itemType.AddAttrAy.Length; i++)
        {
            if (itemType.AddAttrAy[i].Kind != 0)
            {
                detailString += GetMixString(GText.ColorText(GFunction.ItemEffect(itemType.AddAttrAy[i].Kind), GColor.Game_Color_11),
                    GText.ColorText(GetValuePlus(GFunction.GetItemEffectValueStr(itemType.AddAttrAy[i].Kind, itemType.AddAttrAy[i].Value, false, 1)), GColor.Game_Color_11));
            }
        }
        return detailString;
    }

    #endregion

    /*************************************************************************** */
    #region * 寶物的詳細資訊 TreasureDetailInfo();

    /// <summary>
    /// 寶物片段合成的詳細資訊
    /// </summary>
    /// <param name="itemType"></param>
    /// <returns></returns>
    string TreasureDetailInfo(sItemType itemType)
    {
        // Lists the treasure's additional attributes from the type record, with no growth column.
        string detailString = string.Empty;

        #region 附加數值類型

        //影響數值,只列印文字
        for (int i = 0; i < itemType.AddAttrAy.Length; i++)
        {
            //找無效數值
            if (itemType.AddAttrAy[i].Kind != 0)
            {
                detailString += GetTripStr(GText.Get(21174), GColor.Game_Color_65);
                break;
            }
        }
        for (int i = 0; i < itemType.AddAttrAy.Length; i++)
        {
            if (itemType.AddAttrAy[i].Kind != 0)
            {
                detailString += GetMixString(GText.ColorText(GFunction.ItemEffect(itemType.AddAttrAy[i].Kind), GColor.Game_Color_11),
                    GText.ColorText(GetValuePlus(GFunction.GetItemEffectValueStr(itemType.AddAttrAy[i].Kind, itemType.AddAttrAy[i].Value, false, 1)), GColor.Game_Color_11));
            }
        }

        #endregion

        return detailString;
    }

    #endregion

    /*************************************************************************** */
    #region 數值與符號相加字串屬性_GetRangeStr

    /// <summary>
    /// 數值與符號到字串字串
    /// </summary>
    /// <returns></returns>
    string GetRangeStr(int upValue, int downValue)
    {
        // The lower value is written first; for example (120, 80) gives "80 ~ 120".
        return string.Format("{0} ~ {1}", downValue, upValue);
    }
    string GetRangeStr(string upValue, string downValue)
    {
        return string.Format("{0} ~ {1}", downValue, upValue);
    }
    #endregion

    /*************************************************************************** */
    #region 數值與符號相加字串屬性_GetValuePercent

    /// <summary>
    /// 數值與符號到字串字串
    /// </summary>
    /// <returns></returns>
    string GetValuePercent(int upValue, int downValue)
    {
        // Both bounds are scaled by 0.1 and floored, with the lower bound first; for example
        // (1205, 1009) gives "+100% ~ +120%".
        return string.Format("+{0}% ~ +{1}%", Mathf.FloorToInt(downValue * 0.1f), Mathf.FloorToInt(upValue * 0.1f));
    }
    #endregion
}
