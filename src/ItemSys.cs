/*
 * Keeps a lookup of the player's bag, built from the saved bag array and keyed by slot index
 * (RealIdx), and builds filtered, sorted item lists for the bag, growth, melting, warrior-equip,
 * store and auction screens. Every entry is in mOriginalDic and also in exactly one of three
 * category dictionaries, chosen by its Kind byte. InitData rebuilds all of them from GPlayerData.
 * UpdateItemData, SetEquip and RemoveItemData keep them in step after single changes. Most list
 * builders write into the shared mResultList that the public Get*Result methods return, so a list
 * a caller holds is cleared or replaced by the next sort call. Init must fill the page-to-handler
 * tables before any page-based Get*Result call.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using MyIails;

#pragma warning disable 219//한번도 사용하지 않음 무시

/// <summary>
/// Held as a singleton, so every screen reads and changes the same dictionaries and the same shared
/// result list.
/// </summary>
public class ItemSys : Singleton<ItemSys>
{
    #region Enum
    /// <summary>
    /// Kind bytes as stored on items. Several names share a value (15, and 151 for
    /// FormationBook_151 and Formation), so a cast back from a byte yields only one of those names.
    /// </summary>
    public enum eItemKind : int
    {
        Warrior_15 = 15,
        Other_Object_15 = 15, // kind 15, added after eItemKindRange, sold beside the equipment
        角色道具 = 15, // its first base value names the role (UpBound) it gives
        Avatar_101 = 101,
        Card_102 = 102,
        Hair_103 = 103,
        Memory_105 = 105,
        Source_106 = 106,
        HP_107 = 107,
        PhysicalAttack_108 = 108,
        SpellPower_109 = 109,
        Helmet_110 = 110,
        Necklace_111 = 111,
        Armor_112 = 112,
        Armguard_113 = 113,
        Ring_114 = 114,
        Shoes_115 = 115,
        Fragment_116 = 116,
        MartialSort_117 = 117,
        FormationBook_151 = 151,
        Formation = 151, // its SetOfEquip keys the formation table
        ExpPotion = 152,
        WarriorCard_154 = 154,
        PortableItem_155 = 155,
        OfficialRank_156 = 156,
        ProductionBook_157 = 157,
        ProductionMaterials_158 = 158,
        Orb_159 = 159,
        RuneStone_160 = 160,
        Specialty_161 = 161,
        FavorabilityGift_162 = 162,
        HeroCard_163 = 163,
        Solicitation_164 = 164,
        Ruins_165 = 165,
        AddValueItem_166 = 166,
        MountConversion_167 = 167,
        GrowItem_168 = 168,
        Mosaic_169 = 169,
        ExcavatorsTool_170 = 170,
        Shovel_171 = 171,
        Recasting_172 = 172,
        AddPKCount_173 = 173,
        SkillUpgrade_174 = 174,
        PracticeRefresh_175 = 175,
        PracticeDouble_176 = 176,
        Wanted_177 = 177,
        CanceWanted_178 = 178,
        LoyaltyBodycare_179 = 179,
        Summon_180 = 180,
        SkillUpgradingNotExplosion_181 = 181,
        Friendly_182 = 182,
        CollectedByItem_183 = 183,
        AgingItem_184 = 184,
        Bun_185 = 185,
        DisciplineValue_186 = 186,
        Realm_187 = 187,
        GinsengFruit_188 = 188,
        PermanentImmortality_189 = 189,
        LegionMaterial_190 = 190,
        Bouquet_191 = 191,
        ReinforcementsOrder_192 = 192,
        Key_193 = 193,
        TreasureBox_194 = 194,
        礼包 = 195, // gift pack: its first base value's UpBound is the prize id
        ChangeLegionName_196 = 196,
        WeaponALL_256 = 256,
        EquipALL_257 = 257,
    }

    /// <summary>
    /// Inclusive kind bounds that CheckKindRange and the category split use: 101–109 weapons,
    /// 110–115 equipment, and 151–254 the consumables page. Any kind outside 101–115 goes into the
    /// consumables dictionary.
    /// </summary>
    public enum eItemKindRange : int
    {
        SpaceKindSart_31 = 31,
        SpaceKindEnd_41 = 41,
        WeaponRangeStart_101 = 101,
        WeaponRangeEnd_109 = 109,
        EquipRangeStart_110 = 110,
        EquipRangeEnd_115 = 115,
        ConsumablesRangeStart_151 = 151,
        ConsumablesRangeEnd_254 = 254,
    }

    /// <summary>
    /// Not used by any item list here; only the third CheckKindRange overload takes it as bounds.
    /// </summary>
    public enum eItemValueKind : int
    {
        GoldMoney_1 = 1,
        Money_3 = 3,
        Bouns_4 = 4,
        ActivityCoin_5 = 5,
        Exp_6 = 6,
        Prestige_8 = 8,
        Prestige_9 = 9,
        Prestige_10 = 10,
        MoneyFormula_11 = 11,
        EXPFormula_12 = 12,
        SaveMilitaryMedals_16 = 16,
        SaveMilitaryMedalsFormula_17 = 17,
        PersonalLoyalty_18 = 18,
        Intimate_19 = 19,
        Camp_21 = 21,
        Commerce_22 = 22,
        ArmsTechnologyPoint_23 = 23,
        ArmsUnlock_24 = 24,
        CampCurrency_25 = 25,
        SkillBook_26 = 26,
        Honor_27 = 27,
        PKCoin_28 = 28,
        BagSapce_38 = 38,
        GrowValue_42 = 42,
        Salaries_43 = 43,
        FriendSpace_44 = 44,
        Power_45 = 45,
        Vitality_46 = 46,
        RD_47 = 47,
        AdvancedRD_48 = 48,
        SoulStone_49 = 49,
        JailWarrior_50 = 50,
    }

    /// <summary>
    /// Values are the weapon kind bytes 101–109 (there is no 104). GetKindRangeData&lt;T&gt;
    /// matches a list of these exactly against item Kind.
    /// </summary>
    public enum eWeaponKind : int
    {
        Knife = 101,
        Sword = 102,
        Pike = 103,
        BigAx = 105,
        Bow = 106,
        Fist = 107,
        Fan = 108,
        Staff = 109,
    }

    /// <summary>
    /// Weapon = 0 stands for the whole 101–109 weapon range; ConverToEquipKind and
    /// SortBagOneKindOfEquip treat it that way. The other values are used directly as item kind
    /// bytes.
    /// </summary>
    public enum eEquipKind : int
    {
        Weapon = 0,
        Helmet = 110,
        Armor = 111,
        InnerArmor = 112,
        Shoe = 113,
        Treasure = 114,
        Mounts = 115,
    }
    #endregion

    #region Variable
    /// <summary>
    /// Shared output buffer. Most sort paths assign a new list to it, while BagPageKindAll clears
    /// and refills it, so earlier references held by callers can change under them.
    /// </summary>
    List<ItemInfo> mResultList = new List<ItemInfo>();

    /// <summary>
    /// Slot indices flagged as newly obtained. SetNewTip reads it when an ItemInfo is built, and
    /// ResetAllNewTip and Clear empty it.
    /// </summary>
    List<ushort> mNewItem = new List<ushort>();
    /// <summary>
    /// Every bag item, keyed by its slot RealIdx. It is the source for counts, free space and the
    /// cross-category queries.
    /// </summary>
    Dictionary<ushort, ItemInfo> mOriginalDic = new Dictionary<ushort, ItemInfo>();
    Dictionary<ushort, ItemInfo> mWeaponDic = new Dictionary<ushort, ItemInfo>();
    Dictionary<ushort, ItemInfo> mEquipDic = new Dictionary<ushort, ItemInfo>();
    Dictionary<ushort, ItemInfo> mConsumablesDic = new Dictionary<ushort, ItemInfo>();

    public bool InitFlag;

    /// <summary>
    /// Page-to-handler tables, filled in Init. Each Set*Result method calls Action(page).Invoke(),
    /// so using one before Init has run would fail.
    /// </summary>
    EnumerateDelegate<BagSys.eBagPageKind, PageKind> mBagSortFun;
    EnumerateDelegate<MeltingSys.eMeltingPageKind, PageKind> mMeltingSortFun;
    EnumerateDelegate<ItemSys.eEquipKind, PageKind> mGrowItemSortFun;
    EnumerateDelegate<AuctionSys.ePageKind, PageKind> mAuctionPopSortFun;
    #endregion
    #region    Interface
    public ItemSys() { }

    /// <summary>
    /// Builds the four handler tables. Each table ends with a no-op handler (BagNone, MeltingNone,
    /// GrowItemNone, AuctionNone), which the None page of each enum is meant to reach.
    /// </summary>
    protected override void Init()
    {
        mBagSortFun = new EnumerateDelegate<BagSys.eBagPageKind, PageKind>(new PageKind(BagPageKindAll), new PageKind(BagPageKindEquip), new PageKind(BagPageKindFragment),
        new PageKind(BagPageKindConsumables), new PageKind(BagPageKindTemp1), new PageKind(BagPageKindTemp2),
                     new PageKind(BagPageKindTemp3), new PageKind(BagNone));

        mMeltingSortFun = new EnumerateDelegate<MeltingSys.eMeltingPageKind, PageKind>(new PageKind(MeltingPageKindAll), new PageKind(MeltingPageKindWeapon), new PageKind(MeltingPageKindHelmet),
        new PageKind(MeltingPageKindArmor), new PageKind(MeltingPageKindInnerArmor), new PageKind(MeltingPageKindShoe),
        new PageKind(MeltingPageKindTreasure), new PageKind(MeltingNone));

        mGrowItemSortFun = new EnumerateDelegate<ItemSys.eEquipKind, PageKind>(new PageKind(GrowItemPageKindWeapon), new PageKind(GrowItemPageKindHelmet),
        new PageKind(GrowItemPageKindArmor), new PageKind(GrowItemPageKindInnerArmor), new PageKind(GrowItemPageKindShoe),
        new PageKind(GrowItemPageKindTreasure), new PageKind(GrowItemNone));

        mAuctionPopSortFun = new EnumerateDelegate<AuctionSys.ePageKind, PageKind>(new PageKind(AuctionEquipLaunchSort), new PageKind(AuctionOtherLaunchSort),
        new PageKind(AuctionWarriorLaunchSort), new PageKind(AuctionNone));
    }

    //Playerprefs
    public void InitData()
    {
        // Rebuilds every dictionary from the saved bag array. The array index is passed as the
        // slot index, so RealIdx equals the position in GetBagItemAy.
        ItemInfo data = null;
        // The loop works on a copy of the bag array, not on the live GPlayerData array.
        sSaveItem[] saveItem = new sSaveItem[Singleton<GPlayerData>.Inst.GetBagItemAy.Length];
        Singleton<GPlayerData>.Inst.GetBagItemAy.CopyTo(saveItem, 0);

        // Clear also empties mNewItem, so SetNewTip in the loop below marks nothing during a full
        // reload.
        Clear();

        // The counter is a ushort because it becomes the slot key used by every dictionary.
        for (ushort i = 0; i < saveItem.Length; i++)
        {
            // ID 0 marks an empty slot, so it gets no dictionary entry.
            if (saveItem[i].ID == 0)
                continue;

            // Slots the item table can't resolve are skipped silently, so GetBagDataCount can be
            // lower than the number of non-empty slots.
            if (!GFunction.TryGetItemInfo(saveItem[i], i, out data))
                continue;

            SetNewTip(data);

            // SetDicData only adds. With duplicate slot keys it logs and keeps the first entry,
            // which is why the loop uses it, not UpdateData, just after Clear.
            SetDicData(ref mOriginalDic, data);

            DicFilter(data);
        }

        ShowError();
    }

    //변경되는 장비착용 소비된 아이템 갱신
    public void SetEquip()
    {
        sSaveItem tempItem = new sSaveItem(true);
        ushort realIdx = 0;
        // Applies a batch of equip changes from BagSys to the UseIdx of the affected bag items and
        // rebuilds their ItemInfo. Entries whose NowWear.EquipIdx is 255 are skipped in both
        // passes.
        List<BagSys.sWarriorEquip> warriorEquipList = Singleton<BagSys>.Inst.GetChangeWearEquipData();

        if (warriorEquipList.Count > 0)
        {
            // First pass: for each removal that was not replaced by a new item (ItemRealIdx
            // 65535), the old item is marked unworn with UseIdx 255.
            for (int i = 0; i < warriorEquipList.Count; i++)
            {
                var warriorEquip = warriorEquipList[i];
                if (warriorEquip.NowWear.EquipIdx == 255)
                    continue;

                for (int j = 0; j < warriorEquipList[i].RemoveData.Count; j++)
                {
                    if (warriorEquipList[i].RemoveData[j].ItemRealIdx == 65535)
                    {
                        realIdx = warriorEquipList[i].RemoveData[j].OldItemRealIdx;
                        if (GUtil.CheckIndex(Singleton<GPlayerData>.Inst.GetBagItemAy, realIdx, ref tempItem))
                        {
                            tempItem.UseIdx = 255;
                            UpdateItemData(tempItem, realIdx);
                        }
                    }
                }
            }

            // Second pass, run after all removals: the newly worn item gets the warrior's index.
            // If an item was taken off one warrior and put on another in the same batch, this pass
            // writes last, so the item ends up owned by the new warrior.
            for (int i = 0; i < warriorEquipList.Count; i++)
            {
                var warriorEquip = warriorEquipList[i];
                if (warriorEquip.NowWear.EquipIdx == 255)
                    continue;
                
                if (warriorEquipList[i].NowWear.ItemRealIdx != 65535)
                {
                    realIdx = warriorEquipList[i].NowWear.ItemRealIdx;
                    // CheckIndex copies the saved record into tempItem only when realIdx is inside
                    // the bag array. On failure the slot is left unchanged.
                    if (GUtil.CheckIndex(Singleton<GPlayerData>.Inst.GetBagItemAy, realIdx, ref tempItem))
                    {
                        tempItem.UseIdx = warriorEquipList[i].NowWear.WarriorIdx;
                        UpdateItemData(tempItem, realIdx);
                    }
                }
            }
        }
    }

    #region UpdateData
    /// <summary>
    /// Rebuilds the ItemInfo for one slot from its saved record, reapplies the new-item mark, and
    /// replaces the entry in every dictionary. If TryGetItemInfo fails, the old entry stays as it
    /// was.
    /// </summary>
    public void UpdateItemData(sSaveItem saveItem, ushort realIdx)
    {
        ItemInfo data;
        if (GFunction.TryGetItemInfo(saveItem, realIdx, out data))
        {
            SetNewTip(data);

            UpdateData(ref mOriginalDic, data);

            UpdateDic(data);
        }
    }

    /// <summary>
    /// Stores the given object as is, replacing whatever the slot held. ChangeNewTip and
    /// ResetAllNewTip use this overload after changing an ItemInfo in place.
    /// </summary>
    public void UpdateItemData(ItemInfo infoData)
    {
        UpdateData(ref mOriginalDic, infoData);

        UpdateDic(infoData);
    }

    /// <summary>
    /// The category is chosen by Kind: 101–109 weapons, 110–115 equipment, anything else
    /// consumables. DicFilter uses the same split, and both must stay in step. The slot leaves the
    /// other categories first: it may have held an item of another kind (a used box's prize).
    /// </summary>
    void UpdateDic(ItemInfo infoData)
    {
        RemoveData(ref mWeaponDic, infoData.RealIdx);
        RemoveData(ref mEquipDic, infoData.RealIdx);
        RemoveData(ref mConsumablesDic, infoData.RealIdx);
        if (CheckKindRange(infoData.Kind, ItemSys.eItemKindRange.WeaponRangeStart_101, ItemSys.eItemKindRange.WeaponRangeEnd_109))
            UpdateData(ref mWeaponDic, infoData);
        else if (CheckKindRange(infoData.Kind, ItemSys.eItemKindRange.EquipRangeStart_110, ItemSys.eItemKindRange.EquipRangeEnd_115))
            UpdateData(ref mEquipDic, infoData);
        else
            UpdateData(ref mConsumablesDic, infoData);
    }

    /// <summary>
    /// Replace-or-add by RealIdx, so it works for both changed and new slots. Unlike SetDicData it
    /// never logs.
    /// </summary>
    void UpdateData(ref Dictionary<ushort, ItemInfo> Dic, ItemInfo infoData)
    {
        if (Dic.ContainsKey(infoData.RealIdx))
        {
            Dic.Remove(infoData.RealIdx);
            Dic.Add(infoData.RealIdx, infoData);
        }
        else
            Dic.Add(infoData.RealIdx, infoData);
    }

    /// <summary>
    /// Initial-load version of the UpdateDic split. It uses the same kind ranges but only adds, so
    /// it assumes the category dictionaries were just cleared.
    /// </summary>
    void DicFilter(ItemInfo infoData)
    {
        if (CheckKindRange(infoData.Kind, ItemSys.eItemKindRange.WeaponRangeStart_101, ItemSys.eItemKindRange.WeaponRangeEnd_109))
            SetDicData(ref mWeaponDic, infoData);
        else if (CheckKindRange(infoData.Kind, ItemSys.eItemKindRange.EquipRangeStart_110, ItemSys.eItemKindRange.EquipRangeEnd_115))
            SetDicData(ref mEquipDic, infoData);
        else
            SetDicData(ref mConsumablesDic, infoData);
    }

    void SetDicData(ref Dictionary<ushort, ItemInfo> Dic, ItemInfo infoData)
    {
        if (!Dic.ContainsKey(infoData.RealIdx))
            Dic.Add(infoData.RealIdx, infoData);
        else
            D.error(string.Format("SetDicData Error : {0} {1}", infoData.RealIdx, infoData.Name));
    }
    #endregion

    /// <summary>
    /// Removes the slot from all four dictionaries. A slot that is missing from any of them is
    /// ignored.
    /// </summary>
    public void RemoveItemData(ushort realIdx)
    {
        RemoveData(ref mOriginalDic, realIdx);
        RemoveData(ref mWeaponDic, realIdx);
        RemoveData(ref mEquipDic, realIdx);
        RemoveData(ref mConsumablesDic, realIdx);
    }

    void RemoveData(ref Dictionary<ushort, ItemInfo> Dic, ushort realIdx)
    {
        if (Dic.ContainsKey(realIdx))
            Dic.Remove(realIdx);
    }

    /// <summary>
    /// Only ever sets the mark. Clearing it is left to ChangeNewTip's caller and to ResetAllNewTip.
    /// </summary>
    void SetNewTip(ItemInfo infoData)
    {
        if (mNewItem.Contains(infoData.RealIdx))
            infoData.SetNewTip(true);
    }

    //가방
    public List<ItemInfo> GetBagItemResult(BagSys.eBagPageKind kind)
    {
        // Runs the page handler, then returns the shared list. Temp1–Temp3 and the None page leave
        // it as the previous call left it.
        SetBagSortItemResult(kind);
        return mResultList;
    }

    //계승
    public List<ItemInfo> GetBagItemOneKindResult(ItemSys.eEquipKind equipKind)
    {
        // Uses no handler table. The category list is sorted directly, with items in use kept in
        // place.
        mResultList = SortBagOneKindOfEquip(equipKind);

        return mResultList;
    }

    //승급
    public List<ItemInfo> GetGrowItemResult(ItemSys.eEquipKind kind)
    {
        SetGrowItemPageResult(kind);
        return mResultList;
    }

    //제련
    public List<ItemInfo> GetMeltingResult(MeltingSys.eMeltingPageKind Kind)
    {
        SetMeltingPageResult(Kind);
        return mResultList;
    }

    // 장수 장비 장착
    public List<ItemInfo> GetWarriorItemResult(List<ItemSys.eWeaponKind> weaponlist, ItemSys.eEquipKind equipKind, ushort equipRealIdx, ushort warriorLevel)
    {
        WarriorSetSortItemResult(weaponlist, equipKind, equipRealIdx, warriorLevel);
        return mResultList;
    }

    //장비 장착시 전투력순
    public List<ItemInfo> GetWarriorItemByBattlePointResult(List<ItemSys.eWeaponKind> weaponlist, ItemSys.eEquipKind equipKind, ushort equipRealIdx, ushort warriorLevel)
    {
        WarriorSetSortItemByBattlePointResult(weaponlist, equipKind, equipRealIdx, warriorLevel);
        return mResultList;
    }

    public List<ItemInfo> GetAuctionLaunchResult(AuctionSys.ePageKind pageKind)
    {
        AuctionLaunchSort(pageKind);
        return mResultList;
    }

    #region Clear
    /// <summary>
    /// Resets InitFlag and empties every dictionary and list. The handler tables from Init are
    /// kept.
    /// </summary>
    public void Clear()
    {
        InitFlag = false;

        if (mOriginalDic != null)
            mOriginalDic.Clear();

        if (mWeaponDic != null)
            mWeaponDic.Clear();

        if (mWeaponDic != null)
            mEquipDic.Clear();

        if (mConsumablesDic != null)
            mConsumablesDic.Clear();

        if (mResultList != null)
            mResultList.Clear();

        if (mNewItem != null)
            mNewItem.Clear();
    }
    #endregion

    #region Convert
    /// <summary>
    /// Maps any weapon kind to the single Weapon value and casts the other kinds through the enum,
    /// e.g. 105 gives Weapon and 112 gives InnerArmor. Its logic is the same as GetEquipKind.
    /// </summary>
    public ItemSys.eEquipKind ConverToEquipKind(byte Kind)
    {
        ItemSys.eEquipKind equipKind;

        if (CheckKindRange(Kind, ItemSys.eItemKindRange.WeaponRangeStart_101, ItemSys.eItemKindRange.WeaponRangeEnd_109))
            equipKind = ItemSys.eEquipKind.Weapon;
        else
            equipKind = EnumUtil.ToEnum<ItemSys.eEquipKind>(Kind);

        return equipKind;
    }
    #endregion

    #region Set
    /// <summary>
    /// Drops the slot from mNewItem and stores the object again. It doesn't change info's own flag,
    /// so the caller must clear that. List.Remove takes out only the first of any duplicate
    /// entries.
    /// </summary>
    public void ChangeNewTip(ItemInfo info)
    {
        mNewItem.Remove(info.RealIdx);
        UpdateItemData(info);
    }

    /// <summary>
    /// No duplicate check, so the same slot can be added more than once.
    /// </summary>
    public void AddNewItem(ushort realIdx)
    {
        mNewItem.Add(realIdx);
    }

    public void ResetAllNewTip()
    {
        // Works on a snapshot because UpdateItemData removes and re-adds keys in mOriginalDic, and
        // enumerating its Values live while that happens would throw.
        List<ItemInfo> infoList = mOriginalDic.Values.ToList();

        for (int i = 0; i < infoList.Count; i++)
        {
            if (infoList[i].NewTip == true)
            {
                infoList[i].SetNewTip(false);
                UpdateItemData(infoList[i]);
            }
        }
        mNewItem.Clear();
    }
    #endregion

    /// <summary>
    /// Returns GConst.ITEMINFO_EMPTY for a slot with no entry. Callers such as GrowItemInsert test
    /// ID != 0 to tell a found item from this result.
    /// </summary>
    public ItemInfo GetBagItemInfoData(ushort readIdx)
    {
        if (readIdx < 0 || readIdx > 65535)
        {
            D.error("ItemInfo ReadIdx Error");
            return GConst.ITEMINFO_EMPTY;
        }

        ItemInfo data = null;
        if (mOriginalDic.TryGetValue(readIdx, out data))
            return data;

        return GConst.ITEMINFO_EMPTY;
    }

    /// <summary>
    /// Counts copies of an ID. Equipment (kinds 101–115) counts one per slot, since each piece has
    /// its own slot, and other kinds add their NumStack. Example: potion stacks of 10 and 5 give
    /// 15, and two identical swords give 2.
    /// </summary>
    public ushort GetBagItemTotalNum(ushort itemID)
    {
        if (itemID < 0 || itemID > 65535)
        {
            D.error("ItemInfo ItemID Error");
            return 0;
        }

        ushort num = 0;
        List<ItemInfo> infoList = mOriginalDic.Values.ToList();

        for (int i = 0; i < infoList.Count; i++)
            if (infoList[i].ID == itemID)
            {
                if (CheckKindRange(infoList[i].Kind, ItemSys.eItemKindRange.WeaponRangeStart_101, ItemSys.eItemKindRange.EquipRangeEnd_115))
                    num++;
                else
                    num += infoList[i].NumStack;
            }

        return num;
    }

    /// <summary>
    /// Unlike the ID overload, it sums NumStack for every kind, equipment included.
    /// </summary>
    public ushort GetBagItemTotalNum(byte Kind)
    {
        if (Kind < 0 || Kind > 255)
        {
            D.error("ItemInfo Kind Error");
            return 0;
        }

        ushort num = 0;
        List<ItemInfo> infoList = mOriginalDic.Values.ToList();

        for (int i = 0; i < infoList.Count; i++)
            if (infoList[i].Kind == Kind)
                num += infoList[i].NumStack;

        return num;
    }

    /// <summary>
    /// All slots holding this ID, smallest stack first, so element 0 is the least-filled stack that
    /// CheckBagAddOverLimit and GetBagCanAddItemNum read. If the ID isn't in the bag, the array is
    /// empty.
    /// </summary>
    public ItemInfo[] GetBagItemStackAy(ushort itemID)
    {
        if (itemID < 0 || itemID > 65535)
        {
            D.error("ItemInfo ItemID Error");
            return null;
        }

        List<ItemInfo> itemList = new List<ItemInfo>();
        List<ItemInfo> infoList = mOriginalDic.Values.ToList();

        for (int i = 0; i < infoList.Count; i++)
            if (infoList[i].ID == itemID)
                itemList.Add(infoList[i]);

        return itemList.OrderBy(X => X.NumStack).ToArray();
    }

    /// <summary>
    /// Exact kind match, ordered by ascending NumStack.
    /// </summary>
    public ItemInfo[] GetBagItemKindkAy(byte kind)
    {
        if (kind < 0 || kind > 255)
        {
            D.error("ItemInfo Kind Error");
            return null;
        }

        List<ItemInfo> itemList = new List<ItemInfo>();
        List<ItemInfo> infoList = mOriginalDic.Values.ToList();

        for (int i = 0; i < infoList.Count; i++)
            if (infoList[i].Kind == kind)
                itemList.Add(infoList[i]);

        return itemList.OrderBy(X => X.NumStack).ToArray();
    }

    /// <summary>
    /// Both bounds are inclusive. Example: 110 and 115 return all equipment slots except weapons.
    /// </summary>
    public ItemInfo[] GetBagItemKindkAy(byte startKind, byte endKind)
    {
        if ((startKind < 0 || startKind > 255) || (endKind < 0 || endKind > 255))
        {
            D.error("ItemInfo Kind Error");
            return null;
        }

        List<ItemInfo> itemList = new List<ItemInfo>();
        List<ItemInfo> infoList = mOriginalDic.Values.ToList();

        for (int i = 0; i < infoList.Count; i++)
            if (infoList[i].Kind >= startKind && infoList[i].Kind <= endKind)
                itemList.Add(infoList[i]);

        return itemList.OrderBy(X => X.NumStack).ToArray();
    }

    //가방 dot
    public bool GetBagDot()
    {
        // Any treasure box in the bag is enough to show the dot, before fragments are checked.
        List<ItemInfo> treasBoxList = mOriginalDic.Values.Where(X => X.Kind == GUtil.ToByte<ItemSys.eItemKind>(ItemSys.eItemKind.TreasureBox_194)).ToList();

        if (treasBoxList.Count > 0)
            return true;

        // Fragments are checked in GetCommonSortData order. A fragment with at least MosaicNum
        // pieces turns the dot on, e.g. 12 / 10 = 1. The first fragment with MosaicNum 0 ends the
        // scan with false, whereas CheckFragmentCanUsed skips such fragments.
        List<ItemInfo> fragmentList = SortBagFragmentPage();

        for (int i = 0; i < fragmentList.Count; i++)
        {
            if (fragmentList[i].MosaicNum == 0)
                return false;

            if (fragmentList[i].NumStack / fragmentList[i].MosaicNum > 0)
                return true;
        }

        return false;
    }

    /// <summary>
    /// False when CheckFunctionLock reports true for EquipEvolution, when the kind is not
    /// equipment, or when the bag holds fewer than two copies of the ID. Otherwise
    /// CheckEquipEvolutionDot decides.
    /// </summary>
    public bool GetEquipEvolutionDot(ushort itemID, byte Kind)
    {
        if (GFunction.CheckFunctionLock(EFunctionNum.EquipEvolution, false))
            return false;

        if (!CheckKindRange(Kind, ItemSys.eItemKindRange.WeaponRangeStart_101, ItemSys.eItemKindRange.EquipRangeEnd_115))
            return false;

        ItemInfo[] infos = GetBagItemStackAy(itemID);

        if (infos.Length < 2)
            return false;

        return CheckEquipEvolutionDot(infos);
    }

    /// <summary>
    /// True when at least one copy is neither at GConst.MAX_RANK_LV nor in use. Example: three
    /// copies with one at max rank and one worn still give true because of the third.
    /// </summary>
    bool CheckEquipEvolutionDot(ItemInfo[] itemInfoAy)
    {
        List<bool> maxYunghuaCheckList = new List<bool>();
        for (int i = 0; i < itemInfoAy.Length; i++)
            maxYunghuaCheckList.Add(itemInfoAy[i].Rank == GConst.MAX_RANK_LV || itemInfoAy[i].IsUsing);

        for (int i = 0; i < maxYunghuaCheckList.Count; i++)
            if (!maxYunghuaCheckList[i])
                return true;

        return false;
    }

    //가방에 있는 아이템 목록 개수
    public int GetBagDataCount()
    {
        return mOriginalDic.Count;
    }

    //가방 잔여 공간
    public int GetBagSurplusSpace()
    {
        int surPlus = 0;
        // Free space is measured against BagNowNum first, then against BagMaxNum. When both are
        // used up, zero is returned.
        surPlus = (Singleton<GPlayerData>.Inst.BagNowNum - mOriginalDic.Count);
        // Example: BagNowNum 50 and 48 entries give 2. With 50 entries and BagMaxNum 60, the
        // result is 10.
        if (surPlus > 0)
            return surPlus;

        surPlus = (Singleton<GPlayerData>.Inst.BagMaxNum - mOriginalDic.Count);
        if (surPlus > 0)
            return surPlus;

        return 0;
    }

    //가방 획득시 가방이 100프로 차있는지
    public bool CheckBagIsFull()
    {
        return Singleton<GPlayerData>.Inst.BagNowNum <= mOriginalDic.Count;
    }

    //추가되는 양이 가방 잔여공간을 넘기는지
    public bool CheckBagAddOverLimit(ushort itemID, int addCount)
    {
        // 넘으면 true
        sItemType ItemType;
        // An ID missing from the item table counts as over the limit.
        if (Singleton<GData>.Inst.TryGetItemType(itemID, out ItemType))
        {
            // Each piece of equipment takes its own slot, so addCount pieces need addCount free
            // slots. Example: BagNowNum 50, 48 entries and addCount 3 give true.
            if (CheckKindRange(ItemType.Kind, ItemSys.eItemKindRange.WeaponRangeStart_101, ItemSys.eItemKindRange.EquipRangeEnd_115))
            {
                return !((Singleton<GPlayerData>.Inst.BagNowNum) >= mOriginalDic.Count + addCount);
            }

            // A stackable item not yet in the bag needs exactly one new slot, whatever addCount
            // is.
            ItemInfo[] stackAy = GetBagItemStackAy(itemID);
            if (GUtil.CheckIndex(stackAy, stackAy.Length - 1) == false)
            {
                return !((Singleton<GPlayerData>.Inst.BagNowNum) >= mOriginalDic.Count + 1);
            }

            byte[] tempAy = new byte[stackAy.Length];

            for (int i = 0; i < stackAy.Length; i++)
                tempAy[i] = stackAy[i].NumStack;

            // Only the smallest existing stack is tried as a target. Stacks are capped at 255
            // because NumStack is a byte.
            byte minNum = tempAy.Min();

            // Example: smallest stack 200 with addCount 50 gives 250, which fits in that stack, so
            // the result is false.
            if (minNum + addCount < 255)
            {
                return false;
            }
            else
            {
                // 획득량을 255로 나눠 몫을 구한 뒤 정수로 반환 한다
                int tempBagAddCount = UnityEngine.Mathf.CeilToInt((minNum + addCount) / 255);
                // Traced: smallest stack 200 with addCount 100 gives 300 / 255 = 1 with integer
                // division, so one free slot is needed.
                return !((Singleton<GPlayerData>.Inst.BagNowNum) >= mOriginalDic.Count + tempBagAddCount);
            }
        }
        else
            return true;
    }

    /// <summary>
    /// Linear scan by ID. Any slot holding the ID, equipment included, counts.
    /// </summary>
    public bool CheckBagItem(ushort itemID)
    {
        List<ItemInfo> infoList = mOriginalDic.Values.ToList();
        for (int i = 0; i < infoList.Count; i++)
            if (infoList[i].ID == itemID)
                return true;

        return false;
    }

    /// <summary>
    /// Counts only equipment and weapon slots whose GrowLv equals the level exactly. Consumables
    /// are never counted.
    /// </summary>
    public ushort GetAssignGrowLvItemCount(byte growLv)
    {
        int equipItemCount = (from infoData in mEquipDic.Values
                             where (infoData.GrowLv == growLv)
                             select infoData).ToArray().Length;

        int weaponItemCount = (from infoData in mWeaponDic.Values
                              where (infoData.GrowLv == growLv)
                              select infoData).ToArray().Length;

        return Convert.ToUInt16(equipItemCount + weaponItemCount);
    }

    /// <summary>
    /// Same as the count above, but with GrowLv at or above the level.
    /// </summary>
    public ushort GetAboveGrowLvItemCount(byte growLv)
    {
        int equipItemCount = (from infoData in mEquipDic.Values
                              where (infoData.GrowLv >= growLv)
                              select infoData).ToArray().Length;

        int weaponItemCount = (from infoData in mWeaponDic.Values
                               where (infoData.GrowLv >= growLv)
                               select infoData).ToArray().Length;

        return Convert.ToUInt16(equipItemCount + weaponItemCount);
    }

    public ushort GetAssignColorLvItemCount(byte colorLv)
    {
        int equipItemCount = (from infoData in mEquipDic.Values
                             where (infoData.ColorLv == colorLv)
                             select infoData).ToArray().Length;

        int weaponItemCount = (from infoData in mWeaponDic.Values
                              where (infoData.ColorLv == colorLv)
                              select infoData).ToArray().Length;

        return Convert.ToUInt16(equipItemCount + weaponItemCount);
    }

    /// <summary>
    /// Despite the shared naming with the exact-match counters, this one counts rank at or above
    /// the given rank.
    /// </summary>
    public ushort GetAssignRankItemCount(byte rank)
    {
        int equipItemCount = (from infoData in mEquipDic.Values
                             where (infoData.Rank >= rank)
                             select infoData).ToArray().Length;

        int weaponItemCount = (from infoData in mWeaponDic.Values
                              where (infoData.Rank >= rank)
                              select infoData).ToArray().Length;

        return Convert.ToUInt16(equipItemCount + weaponItemCount);
    }

    //가방에 이 아이템이 얼마나 추가될 수 있는지 갯수 확인
    public byte GetBagCanAddItemNum(ushort itemID)
    {
        byte num = 255;

        if (CheckBagAddOverLimit(itemID, 255) == true)
        {
            if (CheckBagItem(itemID) == false)
                return 255;

            ItemInfo[] stackAy = GetBagItemStackAy(itemID);
            if (GUtil.CheckIndex(stackAy, stackAy.Length - 1) == false)
                return 0;

            byte[] tempAy = new byte[stackAy.Length];

            for (int i = 0; i < stackAy.Length; i++)
                tempAy[i] = stackAy[i].NumStack;

            byte minNum = tempAy.Min();
            num = Convert.ToByte(255 - minNum);
        }
        return num;
    }

    public ItemSys.eEquipKind GetEquipKind(byte Kind)
    {
        if (CheckKindRange(Kind, ItemSys.eItemKindRange.WeaponRangeStart_101, ItemSys.eItemKindRange.WeaponRangeEnd_109))
            return ItemSys.eEquipKind.Weapon;
        else
            return EnumUtil.ToEnum<ItemSys.eEquipKind>(Kind);
    }

    //파편 확인
    public bool CheckIsFragment(byte kind)
    {
        if (kind == GUtil.ToByte<ItemSys.eItemKind>(ItemSys.eItemKind.Fragment_116))
            return true;

        return false;
    }

    //장비 아이템 인가
    public bool CheckIsEquip(byte kind)
    {
        return CheckKindRange(kind, ItemSys.eItemKindRange.WeaponRangeStart_101, ItemSys.eItemKindRange.EquipRangeEnd_115);
    }

    /// <summary>
    /// Three overloads that differ only in the enum type of the bounds. Each converts the bounds
    /// with GUtil.ToByte and tests Kind inclusively at both ends.
    /// </summary>
    public bool CheckKindRange(byte Kind, ItemSys.eItemKind rangeStart, ItemSys.eItemKind rangeEnd)
    {
        return (Kind >= GUtil.ToByte<ItemSys.eItemKind>(rangeStart) && Kind <= GUtil.ToByte<ItemSys.eItemKind>(rangeEnd));
    }

    public bool CheckKindRange(byte Kind, ItemSys.eItemKindRange rangeStart, ItemSys.eItemKindRange rangeEnd)
    {
        return (Kind >= GUtil.ToByte<ItemSys.eItemKindRange>(rangeStart) && Kind <= GUtil.ToByte<ItemSys.eItemKindRange>(rangeEnd));
    }

    public bool CheckKindRange(byte Kind, ItemSys.eItemValueKind rangeStart, ItemSys.eItemValueKind rangeEnd)
    {
        return (Kind >= GUtil.ToByte<ItemSys.eItemValueKind>(rangeStart) && Kind <= GUtil.ToByte<ItemSys.eItemValueKind>(rangeEnd));
    }

    /// <summary>
    /// Formation books show their level plus one, capped at GConst.MAX_FORMATION_BOOK, through text
    /// entry 20008. Other items show "+3" for level 3 and nothing for level 0.
    /// </summary>
    public string SetGrowLvStr(byte Kind, byte growLv)
    {
        string growLvStr = string.Empty;

        if (Kind == GUtil.ToByte<ItemSys.eItemKind>(ItemSys.eItemKind.FormationBook_151))
        {
            growLv = Convert.ToByte(Math.Min(growLv + 1, GConst.MAX_FORMATION_BOOK));
            growLvStr = string.Format(GText.Get(20008u), growLv);
        }
        else
            growLvStr = growLv == 0 ? string.Empty : string.Format("+{0}", growLv);

        return growLvStr;
    }

    /// <summary>
    /// Equipment and formation books never show a stack count. Other items show NumStack shortened
    /// by GFunction.GetShortenerNumber.
    /// </summary>
    public string GetNumStack(ItemInfo info)
    {
        if (CheckKindRange(info.Kind, ItemSys.eItemKindRange.WeaponRangeStart_101, ItemSys.eItemKindRange.EquipRangeEnd_115) ||
            info.Kind == GUtil.ToByte<ItemSys.eItemKind>(ItemSys.eItemKind.FormationBook_151))
            return string.Empty;

        return GFunction.GetShortenerNumber(info.NumStack, true);
    }

    //파편장착 가능
    public bool CheckFragmentCanUsed()
    {
        List<ItemInfo> fragmentList = SortBagFragmentPage();

        for (int i = 0; i < fragmentList.Count; i++)
        {
            if (fragmentList[i].MosaicNum == 0)
                continue;

            if (fragmentList[i].NumStack / fragmentList[i].MosaicNum > 0)
                return true;
        }

        return false;
    }
    #endregion // Interface

    #region SortItem

    #region BagSort
    void SetBagSortItemResult(BagSys.eBagPageKind Kind)
    {
        mBagSortFun.Action(Kind).Invoke();
    }

    /// <summary>
    /// The page lists consumables (151–254), then equipment, then fragments (116). Kinds outside
    /// those ranges, e.g. 15 or 117, are in none of the three parts.
    /// </summary>
    void BagPageKindAll()
    {
        mResultList.Clear();
        mResultList.AddRange(SortBagConsumablesPage());
        mResultList.AddRange(SortBagAllOfEquip());
        mResultList.AddRange(SortBagFragmentPage());
        // OrderBy is stable and false sorts before true, so unused items come first and each group
        // keeps the order built above.
        mResultList = mResultList.OrderBy(X => X.IsUsing == true).ToList();
    }

    void BagPageKindEquip()
    {
        mResultList = SortBagAllOfEquip().OrderBy(X => X.IsUsing == true).ToList();
    }

    void BagPageKindFragment()
    {
        mResultList = SortBagFragmentPage();
    }

    void BagPageKindConsumables()
    {
        mResultList = SortBagConsumablesPage();
    }

    void BagPageKindTemp1()
    {
        D.warn("Temp1 Not Set");
    }

    void BagPageKindTemp2()
    {
        D.warn("Temp2 Not Set");
    }

    void BagPageKindTemp3()
    {
        D.warn("Temp3 Not Set");
    }

    void BagNone() { }
    #endregion

    #region GrowItemSort
    void SetGrowItemPageResult(ItemSys.eEquipKind Kind)
    {
        mGrowItemSortFun.Action(Kind).Invoke();
    }

    /// <summary>
    /// Weapons are selected by range. The other growth pages each pass one equipment kind byte.
    /// </summary>
    void GrowItemPageKindWeapon()
    {
        mResultList = SortGrowItemData(GUtil.ToByte<ItemSys.eItemKindRange>(ItemSys.eItemKindRange.WeaponRangeStart_101),
            GUtil.ToByte<ItemSys.eItemKindRange>(ItemSys.eItemKindRange.WeaponRangeEnd_109));
    }

    void GrowItemPageKindHelmet()
    {
        mResultList = SortGrowItemData(GUtil.ToByte<ItemSys.eEquipKind>(ItemSys.eEquipKind.Helmet));
    }

    void GrowItemPageKindArmor()
    {
        mResultList = SortGrowItemData(GUtil.ToByte<ItemSys.eEquipKind>(ItemSys.eEquipKind.Armor));
    }

    void GrowItemPageKindInnerArmor()
    {
        mResultList = SortGrowItemData(GUtil.ToByte<ItemSys.eEquipKind>(ItemSys.eEquipKind.InnerArmor));
    }

    void GrowItemPageKindShoe()
    {
        mResultList = SortGrowItemData(GUtil.ToByte<ItemSys.eEquipKind>(ItemSys.eEquipKind.Shoe));
    }

    void GrowItemPageKindTreasure()
    {
        mResultList = SortGrowItemData(GUtil.ToByte<ItemSys.eEquipKind>(ItemSys.eEquipKind.Treasure));
    }

    void GrowItemNone() { }

    /// <summary>
    /// Fills the shared list without using the handler table, for callers that already hold an
    /// eEquipKind.
    /// </summary>
    public void GrowItemSetSortResult(ItemSys.eEquipKind equipKind)
    {
        mResultList = SortGrowItemData(GUtil.ToByte<ItemSys.eEquipKind>(equipKind));
    }

    /// <summary>
    /// Moves the chosen slot's item to the front of the current list. If it wasn't in the list,
    /// Remove does nothing and it is still inserted, and an empty lookup (ID 0) leaves the list
    /// unchanged.
    /// </summary>
    public void GrowItemInsert(ushort itemRealIdx)
    {
        ItemInfo selectItemInfo = GetBagItemInfoData(itemRealIdx);
        if (selectItemInfo.ID != 0)
        {
            mResultList.Remove(selectItemInfo);
            mResultList.Insert(0, selectItemInfo);
        }
    }
    #endregion

    #region MeltingSort
    void SetMeltingPageResult(MeltingSys.eMeltingPageKind Kind)
    {
        mMeltingSortFun.Action(Kind).Invoke();
    }

    /// <summary>
    /// Weapons and equipment sit in two dictionaries, so the all page reads mOriginalDic through
    /// GetKindOverRangeData. GetKindRangeData would pick one dictionary from the upper bound.
    /// </summary>
    void MeltingPageKindAll()
    {
        mResultList = SortOverKindRangeMeltingData(GUtil.ToByte<ItemSys.eItemKindRange>(ItemSys.eItemKindRange.WeaponRangeStart_101),
            GUtil.ToByte<ItemSys.eItemKindRange>(ItemSys.eItemKindRange.EquipRangeEnd_115));
    }

    void MeltingPageKindWeapon()
    {
        mResultList = SortKindRangeMeltingData(GUtil.ToByte<ItemSys.eItemKindRange>(ItemSys.eItemKindRange.WeaponRangeStart_101),
            GUtil.ToByte<ItemSys.eItemKindRange>(ItemSys.eItemKindRange.WeaponRangeEnd_109));
    }

    void MeltingPageKindHelmet()
    {
        mResultList = SortMeltingData(ItemSys.eEquipKind.Helmet);
    }

    void MeltingPageKindArmor()
    {
        mResultList = SortMeltingData(ItemSys.eEquipKind.Armor);
    }

    void MeltingPageKindInnerArmor()
    {
        mResultList = SortMeltingData(ItemSys.eEquipKind.InnerArmor);
    }

    void MeltingPageKindShoe()
    {
        mResultList = SortMeltingData(ItemSys.eEquipKind.Shoe);
    }

    void MeltingPageKindTreasure()
    {
        mResultList = SortMeltingData(ItemSys.eEquipKind.Treasure);
    }

    void MeltingNone() { }

    public void MeltingSetSortResult(ItemSys.eEquipKind equipKind, bool isAll)
    {
        if (isAll == true)
        {
            // The range covers all weapons and equipment, 101–115.
            mResultList = SortOverKindRangeMeltingData(GUtil.ToByte<ItemSys.eItemKindRange>(ItemSys.eItemKindRange.WeaponRangeStart_101), GUtil.ToByte<ItemSys.eItemKindRange>(ItemSys.eItemKindRange.EquipRangeEnd_115));
            return;
        }

        mResultList = SortMeltingData(equipKind);
    }

    /// <summary>
    /// Filters whatever mResultList holds, so it is only meaningful after a melting sort has just
    /// filled it.
    /// </summary>
    public ItemInfo[] SelectMeltingDataByColor(byte colorLv)
    {
        return mResultList.Where(X => X.ColorLv == colorLv).ToArray();
    }
    #endregion MeltingSort

    #region WarriorSort
    void WarriorSetSortItemResult(List<ItemSys.eWeaponKind> weaponlist, ItemSys.eEquipKind equipKind, ushort equipRealIdx, ushort warriorLevel)
    {
        mResultList = SortWarriorOneKindOfEquip(weaponlist, equipKind, equipRealIdx, warriorLevel);
    }

    void WarriorSetSortItemByBattlePointResult(List<ItemSys.eWeaponKind> weaponlist, ItemSys.eEquipKind equipKind, ushort equipRealIdx, ushort warriorLevel)
    {
        mResultList = SortWarriorOneKindOfEquipByBattlePoint(weaponlist, equipKind, equipRealIdx, warriorLevel);
    }
    #endregion

    #region AuctionSort
    void AuctionLaunchSort(AuctionSys.ePageKind pageKind)
    {
        mAuctionPopSortFun.Action(pageKind).Invoke();
    }

    void AuctionEquipLaunchSort()
    {
        mResultList = GetCommonSortData(SortAuctionEquipLaunch());
    }

    /// <summary>
    /// Sets nothing, so the auction warrior page returns the list left by the previous sort.
    /// </summary>
    void AuctionWarriorLaunchSort() { }

    void AuctionOtherLaunchSort()
    {
        mResultList = GetCommonSortData(SortAuctionOtherLaunch());
    }

    void AuctionNone() { }
    #endregion

    /// <summary>
    /// The category dictionary is picked from maxRange alone: (101, 109) reads mWeaponDic and (151,
    /// 254) reads mConsumablesDic. A range that spans two categories would therefore miss part of
    /// its items.
    /// </summary>
    List<ItemInfo> GetKindRangeData(byte minRange, byte maxRange)
    {
        // Lowering minRange by one lets the strict > test below include the lower bound.
        --minRange;
        if (CheckKindRange(maxRange, ItemSys.eItemKindRange.WeaponRangeStart_101, ItemSys.eItemKindRange.WeaponRangeEnd_109))
            return mWeaponDic.Values.Where(X => X.Kind > minRange).Where(X => X.Kind <= maxRange).ToList();
        else if (CheckKindRange(maxRange, ItemSys.eItemKindRange.EquipRangeStart_110, ItemSys.eItemKindRange.EquipRangeEnd_115))
            return mEquipDic.Values.Where(X => X.Kind > minRange).Where(X => X.Kind <= maxRange).ToList();
        else
            return mConsumablesDic.Values.Where(X => X.Kind > minRange).Where(X => X.Kind <= maxRange).ToList();
    }

    /// <summary>
    /// Reads mOriginalDic, so a range may span categories, e.g. 101–115 for all weapons and
    /// equipment.
    /// </summary>
    List<ItemInfo> GetKindOverRangeData(byte minRange, byte maxRange)
    {
        --minRange;
        return mOriginalDic.Values.Where(X => X.Kind > minRange).Where(X => X.Kind <= maxRange).ToList();
    }

    /// <summary>
    /// Exact matches only, for each listed kind in list order, so the result is grouped by kind and
    /// not sorted.
    /// </summary>
    List<ItemInfo> GetKindRangeData<T>(List<T> enumList)
    {
        List<ItemInfo> infoList = new List<ItemInfo>();

        for (int i = 0; i < enumList.Count; i++)
            infoList.AddRange(mOriginalDic.Values.Where(X => X.Kind == Convert.ToByte(enumList[i])).ToList());

        return infoList;
    }

    /// <summary>
    /// Uses the same split as UpdateDic, so kind 116 (fragments) is read from mConsumablesDic.
    /// </summary>
    List<ItemInfo> GetOneKindData(byte Kind)
    {
        if (CheckKindRange(Kind, ItemSys.eItemKindRange.WeaponRangeStart_101, ItemSys.eItemKindRange.WeaponRangeEnd_109))
            return mWeaponDic.Values.Where(X => X.Kind == Kind).ToList();
        else if (CheckKindRange(Kind, ItemSys.eItemKindRange.EquipRangeStart_110, ItemSys.eItemKindRange.EquipRangeEnd_115))
            return mEquipDic.Values.Where(X => X.Kind == Kind).ToList();
        else
            return mConsumablesDic.Values.Where(X => X.Kind == Kind).ToList();
    }

    //정렬 능력치순 , 종류순 , 제한레벨순 , 희귀도 순
    List<ItemInfo> GetCommonSortData(List<ItemInfo> dataList)
    {
        // Example: GrowLv 5 comes before GrowLv 3. At equal GrowLv the higher BaseValue comes
        // first, then the lower Kind byte, then the higher LimitLv, then the higher ColorLv.
        return dataList.OrderByDescending(X => X.GrowLv).ThenByDescending(X => X.BaseValue).ThenBy(X => X.Kind).ThenByDescending(X => X.LimitLv).
            ThenByDescending(X => X.ColorLv).ToList();
    }

    /// <summary>
    /// Same keys as GetCommonSortData, all ascending, so the lowest-growth, lowest-value items come
    /// first. The melting lists use this order.
    /// </summary>
    List<ItemInfo> GetOrderBySortData(List<ItemInfo> dataList)
    {
        return dataList.OrderBy(X => X.GrowLv).ThenBy(X => X.BaseValue).ThenBy(X => X.Kind).ThenBy(X => X.LimitLv).
            ThenBy(X => X.ColorLv).ToList();
    }

    #region Bag
    List<ItemInfo> SortBagFragmentPage()
    {
        return GetCommonSortData(GetOneKindData(GUtil.ToByte<ItemSys.eItemKind>(ItemSys.eItemKind.Fragment_116)));
    }

    List<ItemInfo> SortBagConsumablesPage()
    {
        return GetCommonSortData(GetKindRangeData(GUtil.ToByte<ItemSys.eItemKindRange>(ItemSys.eItemKindRange.ConsumablesRangeStart_151),
            GUtil.ToByte<ItemSys.eItemKindRange>(ItemSys.eItemKindRange.ConsumablesRangeEnd_254)));
    }

    /// <summary>
    /// Weapon (0) is widened to the 101–109 range. Other values are used as one kind byte.
    /// </summary>
    List<ItemInfo> SortBagOneKindOfEquip(ItemSys.eEquipKind equipKind)
    {
        if (equipKind == ItemSys.eEquipKind.Weapon)
            return GetCommonSortData(GetKindRangeData(GUtil.ToByte<ItemSys.eItemKindRange>(ItemSys.eItemKindRange.WeaponRangeStart_101),
                GUtil.ToByte<ItemSys.eItemKindRange>(ItemSys.eItemKindRange.WeaponRangeEnd_109)));

        return GetCommonSortData(GetOneKindData(GUtil.ToByte<ItemSys.eEquipKind>(equipKind)));
    }

    List<ItemInfo> SortBagAllOfEquip()
    {
        List<ItemInfo> infoList = new List<ItemInfo>();

        // Enum.GetValues returns values in ascending order, so weapons come first, then kinds 110
        // to 115. Each kind is sorted on its own, not across kinds.
        foreach (var eEquip in Enum.GetValues(typeof(ItemSys.eEquipKind)))
            infoList.AddRange(SortBagOneKindOfEquip((ItemSys.eEquipKind)eEquip));

        return infoList;
    }
    #endregion Bag

    #region GrowItem
    /// <summary>
    /// Items listed at auction are excluded. Items in use go first, then the rest, each group in
    /// GetCommonSortData order.
    /// </summary>
    List<ItemInfo> SortGrowItemData(byte equipKind)
    {
        var growItemOne = GetCommonSortData(GetOneKindData(equipKind).Where(X => X.NowIsAuciton != true).Where(X => X.IsUsing == false).ToList());
        var wearGrowItemOne = GetCommonSortData(GetOneKindData(equipKind).Where(X => X.NowIsAuciton != true).Where(X => X.IsUsing == true).ToList());
        wearGrowItemOne.AddRange(growItemOne);

        return wearGrowItemOne;
    }

    List<ItemInfo> SortGrowItemData(byte startKind, byte endKind)
    {
        var growItem = GetCommonSortData(GetKindRangeData(startKind, endKind).Where(X => X.NowIsAuciton != true).Where(X => X.IsUsing == false).ToList());
        var wearGrowItem = GetCommonSortData(GetKindRangeData(startKind, endKind).Where(X => X.NowIsAuciton != true).Where(X => X.IsUsing == true).ToList());
        wearGrowItem.AddRange(growItem);

        return wearGrowItem;
    }
    #endregion GrowItem

    #region MeltingItem
    /// <summary>
    /// Melting never offers items at auction, items in use or Mounts (kind 115), and lists them
    /// weakest first.
    /// </summary>
    List<ItemInfo> SortMeltingData(ItemSys.eEquipKind equipKind)
    {
        return GetOrderBySortData(GetOneKindData(GUtil.ToByte<ItemSys.eEquipKind>(equipKind)).Where(X => X.NowIsAuciton != true).Where(X => X.IsUsing != true).
            Where(X => X.Kind != GUtil.ToByte<ItemSys.eEquipKind>(ItemSys.eEquipKind.Mounts)).ToList());
    }

    List<ItemInfo> SortKindRangeMeltingData(byte startKind, byte endKind)
    {
        return GetOrderBySortData(GetKindRangeData(startKind, endKind).Where(X => X.NowIsAuciton != true).Where(X => X.IsUsing != true).
            Where(X => X.Kind != GUtil.ToByte<ItemSys.eEquipKind>(ItemSys.eEquipKind.Mounts)).ToList());
    }

    List<ItemInfo> SortOverKindRangeMeltingData(byte startKind, byte endKind)
    {
        return GetOrderBySortData(GetKindOverRangeData(startKind, endKind).Where(X => X.NowIsAuciton != true).Where(X => X.IsUsing != true).
            Where(X => X.Kind != GUtil.ToByte<ItemSys.eEquipKind>(ItemSys.eEquipKind.Mounts)).ToList());
    }
    #endregion MeltingItem

    #region WarriorItem
    /// <summary>
    /// The list has three parts: items the warrior's level allows for which BagSys.CheckFate
    /// passes, then other allowed items, each ordered by BattlePoint descending, then items above
    /// the level, unsorted. Items in use are excluded throughout.
    /// </summary>
    List<ItemInfo> SortWarriorOneKindOfEquip(List<ItemSys.eWeaponKind> weaponlist, ItemSys.eEquipKind equipKind, ushort equipRealIdx, ushort warriorLevel)
    {
        List<ItemInfo> infolist = null;

        if (equipKind == ItemSys.eEquipKind.Weapon)
        {
            infolist = GetKindRangeData(weaponlist).Where(X => X.IsUsing == false).Where(X => X.LimitLv <= warriorLevel).ToList();

            // The second OrderByDescending is stable, so items with the same BattlePoint keep the
            // GetCommonSortData order.
            var limitLvItemList = GetCommonSortData(infolist.Where(X => Singleton<BagSys>.Inst.CheckFate(X.ID)).ToList()).OrderByDescending(X => X.BattlePoint).ToList();
            var limitLvOverItemList = GetCommonSortData(infolist.Where(X => !Singleton<BagSys>.Inst.CheckFate(X.ID)).ToList()).OrderByDescending(X => X.BattlePoint).ToList();

            var limitOverInfolist = GetKindRangeData(weaponlist).Where(X => X.IsUsing == false).Where(X => X.LimitLv > warriorLevel).ToList();

            infolist.Clear();
            infolist.AddRange(limitLvItemList);
            infolist.AddRange(limitLvOverItemList);
            infolist.AddRange(limitOverInfolist);
        }
        else
        {
            infolist = GetOneKindData(GUtil.ToByte<ItemSys.eEquipKind>(equipKind)).Where(X => X.IsUsing == false).Where(X => X.LimitLv <= warriorLevel).ToList();

            // The two treasure slots are index 6 and index 7 of the warrior's ItemAy. When slot 6
            // is being filled, items with the same ID as the treasure in slot 7 are removed, and
            // the reverse.
            if (equipKind == ItemSys.eEquipKind.Treasure)
            {
                if (Singleton<BagSys>.Inst.RealEquipKind == 6)
                    SelectTreasure(ref infolist, 7);
                else
                    SelectTreasure(ref infolist, 6);
            }

            var limitLvItemList = GetCommonSortData(infolist.Where(X => Singleton<BagSys>.Inst.CheckFate(X.ID)).ToList()).OrderByDescending(X => X.BattlePoint).ToList();
            var limitLvOverItemList = GetCommonSortData(infolist.Where(X => !Singleton<BagSys>.Inst.CheckFate(X.ID)).ToList()).OrderByDescending(X => X.BattlePoint).ToList();

            var limitOverInfolist = GetOneKindData(GUtil.ToByte<ItemSys.eEquipKind>(equipKind)).Where(X => X.IsUsing == false).Where(X => X.LimitLv > warriorLevel).ToList();

            infolist.Clear();
            infolist.AddRange(limitLvItemList);
            infolist.AddRange(limitLvOverItemList);
            infolist.AddRange(limitOverInfolist);
        }

        // 65535 means no current item. Otherwise the item at that slot, as GetBagItemInfoData
        // returns it, is moved or inserted to the front.
        if (equipRealIdx != 65535)
        {
            ItemInfo selectItemInfo = GetBagItemInfoData(equipRealIdx);
            infolist.Remove(selectItemInfo);
            infolist.Insert(0, selectItemInfo);
        }

        return infolist;
    }

    /// <summary>
    /// Reads the treasure worn in the given ItemAy slot of the warrior at BagSys.WarriorIdx and
    /// drops every candidate with the same item ID. The list is replaced through ref, not changed
    /// in place.
    /// </summary>
    void SelectTreasure(ref List<ItemInfo> infoList, byte itemIdx)
    {
        ushort equipItemRealIdx;
        sManTemp tMT = Singleton<GPlayerData>.Inst.GetManTemp(Singleton<BagSys>.Inst.WarriorIdx);
        equipItemRealIdx = tMT.ItemAy[itemIdx];

        if (equipItemRealIdx != 65535)
        {
            ushort itemid = 65535;
            itemid = GFunction.GetBagItemInfoData(equipItemRealIdx).ID;
            infoList = infoList.Where(X => X.ID != itemid).ToList();
        }
    }

    /// <summary>
    /// True only when that slot holds an item (not 65535) whose ID equals wearItemID.
    /// </summary>
    bool CheckSameTreasure(byte itemIdx, ushort wearItemID)
    {
        bool check = false;

        sManTemp tMT = Singleton<GPlayerData>.Inst.GetManTemp(Singleton<BagSys>.Inst.WarriorIdx);
        ushort equipItemRealIdx = tMT.ItemAy[itemIdx];

        if (equipItemRealIdx != 65535)
        {
            ushort itemid = 65535;
            itemid = GFunction.GetBagItemInfoData(equipItemRealIdx).ID;
            check = wearItemID == itemid;
        }

        return check;
    }

    /// <summary>
    /// Same ordering as SortWarriorOneKindOfEquip, but items above the warrior's level are left out
    /// and the current item is not moved to the front.
    /// </summary>
    List<ItemInfo> SortWarriorOneKindOfEquipByBattlePoint(List<ItemSys.eWeaponKind> weaponlist, ItemSys.eEquipKind equipKind, ushort equipRealIdx, ushort warriorLevel)
    {
        List<ItemInfo> infolist = null;

        if (equipKind == ItemSys.eEquipKind.Weapon)
        {
            infolist = GetKindRangeData(weaponlist).Where(X => X.IsUsing == false).Where(X => X.LimitLv <= warriorLevel).ToList();

            var limitLvItemList = GetCommonSortData(infolist.Where(X => Singleton<BagSys>.Inst.CheckFate(X.ID)).ToList()).OrderByDescending(X => X.BattlePoint).ToList();
            var limitLvOverItemList = GetCommonSortData(infolist.Where(X => !Singleton<BagSys>.Inst.CheckFate(X.ID)).ToList()).OrderByDescending(X => X.BattlePoint).ToList();

            infolist.Clear();
            infolist.AddRange(limitLvItemList);
            infolist.AddRange(limitLvOverItemList);
        }
        else
        {
            infolist = GetOneKindData(GUtil.ToByte<ItemSys.eEquipKind>(equipKind)).Where(X => X.IsUsing == false).Where(X => X.LimitLv <= warriorLevel).ToList();

            if (equipKind == ItemSys.eEquipKind.Treasure)
            {
                if (Singleton<BagSys>.Inst.RealEquipKind == 6)
                    SelectTreasure(ref infolist, 7);
                else
                    SelectTreasure(ref infolist, 6);
            }

            var limitLvItemList = GetCommonSortData(infolist.Where(X => Singleton<BagSys>.Inst.CheckFate(X.ID)).ToList()).OrderByDescending(X => X.BattlePoint).ToList();
            var limitLvOverItemList = GetCommonSortData(infolist.Where(X => !Singleton<BagSys>.Inst.CheckFate(X.ID)).ToList()).OrderByDescending(X => X.BattlePoint).ToList();

            infolist.Clear();
            infolist.AddRange(limitLvItemList);
            infolist.AddRange(limitLvOverItemList);

            // If the top treasure has the same ID as the one worn in the other treasure slot,
            // every candidate with that ID is removed.
            if (infolist.Count > 0 && infolist[0].Kind == GUtil.ToByte<ItemSys.eEquipKind>(ItemSys.eEquipKind.Treasure))
            {
                bool check = false;
                if (Singleton<BagSys>.Inst.RealEquipKind == 6)
                    check = CheckSameTreasure(7, infolist[0].ID);
                else
                    check = CheckSameTreasure(6, infolist[0].ID);

                if (check)
                    infolist = infolist.Where(X => X.ID != infolist[0].ID).ToList();
            }
        }

        return infolist;
    }

    /// <summary>
    /// Moves every candidate that some warrior currently wears (matched by NowWear.ItemRealIdx)
    /// from infoList into tempList.
    /// </summary>
    void SelectWearEquip(ref List<ItemInfo> infoList, ref List<ItemInfo> tempList)
    {
        for (int i = 0; i < Singleton<BagSys>.Inst.WarriorEquipAy.Length; i++)
        {
            for (int j = 0; j < infoList.Count; j++)
            {
                if (Singleton<BagSys>.Inst.WarriorEquipAy[i].NowWear.ItemRealIdx == infoList[j].RealIdx)
                    tempList.Add(infoList[j]);
            }
        }

        for (int i = 0; i < tempList.Count; i++)
            infoList.Remove(tempList[i]);
    }
    #endregion WarriorItem

    #region store
    public List<ItemInfo> SortStoreSoldItem()
    {
        // Only sellable items (SellMoney not 0) that are not in use. Slots registered in a
        // FormationSys level-up entry with WIdx other than 255 are then removed.
        List<ItemInfo> infoList = mOriginalDic.Values.Where(X => X.SellMoney != 0).Where(X => X.IsUsing == false).ToList();

        for (int i = 0; i < Singleton<FormationSys>.Inst.mFormaLvUpAy.Length; i++)
        {
            for (int j = 0; j < infoList.Count; j++)
            {
                if (Singleton<FormationSys>.Inst.mFormaLvUpAy[i].WIdx != 255 && infoList[j].RealIdx == Singleton<FormationSys>.Inst.mFormaLvUpAy[i].BagIdx)
                {
                    infoList.Remove(infoList[j]);
                }
            }
        }
        // The result is also stored in mResultList, so it replaces any earlier list there.
        mResultList = GetCommonSortData(infoList);
        return mResultList;
    }

    /// <summary>
    /// Equipment (101–115) of one color that is not in use, in GetCommonSortData order.
    /// </summary>
    public ItemInfo[] SortStoreColorKind(byte colorLv)
    {
        return GetCommonSortData(mOriginalDic.Values.Where(X => X.ColorLv == colorLv).Where(X => X.Kind >= GUtil.ToByte<ItemSys.eItemKindRange>
            (ItemSys.eItemKindRange.WeaponRangeStart_101)).Where(X => X.Kind <= GUtil.ToByte<ItemSys.eItemKindRange>(ItemSys.eItemKindRange.EquipRangeEnd_115)).Where(X => !X.IsUsing).ToList()).ToArray();
    }

    public ItemInfo[] SortStoreDebrisKind()
    {
        // Consumables with ColorLv 0, plus CollectedByItem_183 items whose flag (first base
        // value's UpBound) CheckMissionItem finds set in the player's flags.
        List<ItemInfo> itemInfo = mConsumablesDic.Values.Where(X => X.ColorLv == 0).ToList();
        itemInfo.AddRange(mConsumablesDic.Values.Where(X => CheckMissionItem(X.Kind, Singleton<GData>.Inst.GetItemType(X.ID).BaseValueAy[0].UpBound)).ToList());
        return GetCommonSortData(itemInfo).ToArray();
    }

    /// <summary>
    /// Only kind 183 can pass. For every other kind the flag is not checked and the result is
    /// false.
    /// </summary>
    bool CheckMissionItem(byte Kind, ushort Flag)
    {
        bool check = false;
        if (Kind == GUtil.ToByte<ItemSys.eItemKind>(ItemSys.eItemKind.CollectedByItem_183))
            check = Singleton<GPlayerData>.Inst.CheckFlagAy(Flag);

        return check;
    }
    #endregion

    #region Market
    /// <summary>
    /// Equipment that can be listed (IsAuciton) and is neither in use nor already at auction. The
    /// caller sorts it with GetCommonSortData.
    /// </summary>
    List<ItemInfo> SortAuctionEquipLaunch()
    {
        return mOriginalDic.Values.Where(X => X.Kind >= GUtil.ToByte<ItemSys.eItemKindRange>(ItemSys.eItemKindRange.WeaponRangeStart_101)).Where(X =>
            X.Kind <= GUtil.ToByte<ItemSys.eItemKindRange>(ItemSys.eItemKindRange.EquipRangeEnd_115)).Where(X => !X.IsUsing).Where(X => X.IsAuciton == true).Where(X => !X.NowIsAuciton).ToList();
    }

    /// <summary>
    /// Same filters as the equipment launch list, over the consumables kinds 151–254.
    /// </summary>
    List<ItemInfo> SortAuctionOtherLaunch()
    {
        return mOriginalDic.Values.Where(X => X.Kind >= GUtil.ToByte<ItemSys.eItemKindRange>(ItemSys.eItemKindRange.ConsumablesRangeStart_151)).Where(X =>
            X.Kind <= GUtil.ToByte<ItemSys.eItemKindRange>(ItemSys.eItemKindRange.ConsumablesRangeEnd_254)).Where(X => !X.IsUsing).Where(X => X.IsAuciton == true).Where(X => !X.NowIsAuciton).ToList();
    }
    #endregion
    #endregion SortItem

    public void ShowError()
    {
    }
}
