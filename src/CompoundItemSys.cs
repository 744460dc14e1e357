/*
 * Builds the list of compound recipes shown on the compound UI, filters it by page or equipment
 * kind, checks whether the bag holds enough materials, and sends the compound request. InitData
 * fills mOriginalDic from the game data entries whose UI byte matches the compound UI.
 * GetCompoundItemResult and GetCompoundItemEquipResult each dispatch through a delegate table
 * built in Init. The chosen handler re-sorts the dictionary values and stores a filtered copy in
 * mResultList, which ServerReturnUpdateUI then assigns to mItemDataList. Index lookups and
 * ItemDataCount read mItemDataList, so they reflect the last list assigned, not the whole
 * dictionary.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

#region Requests & Responses

public class CompoundItemSys : Singleton<CompoundItemSys>
{
    #region Enums

    /// <summary>
    /// 除了Equip 以外的 ePageKind 值，需與 eItemKind 的值一樣。
    /// Equip 的 ePageKind 值，需與 Net -> SCompoundItem -> CmpdKind 的值一樣。
    /// </summary>
    public enum ePageKind
    {
        All = 0,                    // 全部
        Equip = 1,                  // 裝備
        ProductionMaterials = 2,    // 製作材料
        Consumables = 3,            // 消耗品
        FormationBook = 4           // 陣法秘笈
    };

    /// <summary>
    /// eEquipKind 的值，需與 Net -> SCompoundItem -> CmpdKind 的值一樣。
    /// </summary>
    public enum eEquipKind
    {
        Weapon = 0,         // 武器
        Helmet = 110,       // 頭盔
        Armor = 111,        // 盔甲
        InnerArmor = 112,   // 內甲
        Shoe = 113,         // 鞋子
        Treasure = 114,      // 塵寶
    };

    public enum eUIKind : int
    {
        Compound = 0,
        Main = Compound,    // UI091 names the compound page it opens "Main"
    };

    #endregion

    #region Consts

    /// <summary>
    /// 一列 3 行
    /// </summary>
    public const byte ONE_ROW_NUM = 3; 

    #endregion

    #region Member Funcs

    /// <summary>
    /// Maps a page kind to the handler that fills mResultList; it is built in Init, so neither Get
    /// method works before Init has run.
    /// </summary>
    private EnumerateDelegate<ePageKind, System.Action> mCompoundFun;
    private EnumerateDelegate<eEquipKind, System.Action> mCompoundEquipFun;
    /// <summary>
    /// Each handler assigns a freshly built list here rather than editing this one, so a list
    /// returned by an earlier query is not changed by a later query.
    /// </summary>
    private List<CompoundItemInfo> mResultList = new List<CompoundItemInfo>();

    #endregion

    #region Public Funcs

    /// <summary>
    /// 除了Equip 頁面外，可用來取得此頁面所有物品。
    /// </summary>
    /// <param name="pageKind"> 欲取得的頁面類型 </param>
    public List<CompoundItemInfo> GetCompoundItemResult(ePageKind pageKind) 
    {
        // The handler replaces mResultList as a side effect, so the field must be read only after
        // this call.
        SetCompoundPageResult(pageKind);
        return mResultList;
    }

    /// <summary>
    /// Equip 頁面專用
    /// </summary>
    /// <param name="pageKind"> 欲取得的頁面類型 </param>
    public List<CompoundItemInfo> GetCompoundItemEquipResult(eEquipKind pageKind)
    {
        SetCompoundEquipPageResult(pageKind);
        return mResultList;
    }

    #endregion

    protected override void Init()
    {
		// Handlers are listed in the same order as the ePageKind members are declared; adding an
		// enum member means adding its handler at the matching position.
		mCompoundFun = new EnumerateDelegate<ePageKind, Action>(
            new Action[] 
            {
                CompoundPageKindAll,
                CompoundPageKindEquip,
                CompoundPageKindProductionMaterials, 
                CompoundPageKindConsumables, 
                CompoundPageKindFormationBook
            });
		// Handlers follow the declaration order of this class's eEquipKind members, from Weapon
		// through Treasure.
		mCompoundEquipFun = new EnumerateDelegate<eEquipKind, Action>(
            new Action[] 
            {
                CompoundPageKindWeapon,
                CompoundPageKindHelmet,
                CompoundPageKindArmor,
                CompoundPageKindInnerArmor,
                CompoundPageKindShoe,
			    CompoundPageKindTreasure
            });
    }

    /// <summary>
    /// 設定頁面結果
    /// </summary>
    /// <param name="pageKind"> 頁面類型 </param>
	private void SetCompoundPageResult(ePageKind pageKind) { mCompoundFun.Action(pageKind)(); }

    /// <summary>
    /// 全部
    /// </summary>
    private void CompoundPageKindAll() { mResultList = GetCompoundItemListData(); }

    /// <summary>
    /// 裝備
    /// </summary>
    private void CompoundPageKindEquip()
    {
        // Both bounds are inclusive, so the Equip page holds every item kind from the weapon range
        // start through the equipment range end.
        mResultList = GetCompoundItemListData().Where(X => X.MixItemInfo.Kind >= GUtil.ToByte(ItemSys.eItemKindRange.WeaponRangeStart_101))
                                           .Where(X => X.MixItemInfo.Kind <= GUtil.ToByte(ItemSys.eItemKindRange.EquipRangeEnd_115)).ToList();
    }

    /// <summary>
    /// 製作材料
    /// </summary>
    private void CompoundPageKindProductionMaterials()
    {
        mResultList = GetCompoundItemListData().Where(X => X.MixItemInfo.Kind == GUtil.ToByte(ItemSys.eItemKind.ProductionMaterials_158)).ToList();
    }

    /// <summary>
    /// 消耗品
    /// </summary>
    private void CompoundPageKindConsumables()
    {
        // Formation books and production materials are excluded because each has its own page,
        // even when its kind falls inside the consumables range.
        mResultList = GetCompoundItemListData().Where(X => X.MixItemInfo.Kind >= GUtil.ToByte(ItemSys.eItemKindRange.ConsumablesRangeStart_151))
                                           .Where(X => X.MixItemInfo.Kind <= GUtil.ToByte(ItemSys.eItemKindRange.ConsumablesRangeEnd_254))
                                           .Where(X => X.MixItemInfo.Kind != GUtil.ToByte(ItemSys.eItemKind.FormationBook_151))
                                           .Where(X => X.MixItemInfo.Kind != GUtil.ToByte(ItemSys.eItemKind.ProductionMaterials_158)).ToList();
    }

    /// <summary>
    /// 陣法秘笈
    /// </summary>
    private void CompoundPageKindFormationBook()
    {
        mResultList = GetCompoundItemListData().Where(X => X.MixItemInfo.Kind == GUtil.ToByte(ItemSys.eItemKind.FormationBook_151)).ToList();
    }

    /// <summary> 
    /// 設定 ePageKind 結果
    /// </summary>
    /// <param name="pageKind"> ePageKind 值 </param>
    private void SetCompoundEquipPageResult(eEquipKind pageKind) { mCompoundEquipFun.Action(pageKind)(); }

    /// <summary>
    /// 武器
    /// </summary>
    private void CompoundPageKindWeapon()
    {
        // Unlike the other equipment handlers, which each match one kind, weapons cover a whole
        // inclusive kind range.
        mResultList = GetCompoundItemListData().Where(X => X.MixItemInfo.Kind >= GUtil.ToByte(ItemSys.eItemKindRange.WeaponRangeStart_101))
                                                .Where(X => X.MixItemInfo.Kind <= GUtil.ToByte(ItemSys.eItemKindRange.WeaponRangeEnd_109)).ToList();
    }

    /// <summary>
    /// 頭盔
    /// </summary>
    private void CompoundPageKindHelmet()
    {
        // The kind is compared against ItemSys.eEquipKind, not against this class's eEquipKind.
        mResultList = GetCompoundItemListData().Where(X => X.MixItemInfo.Kind == GUtil.ToByte(ItemSys.eEquipKind.Helmet)).ToList();
    }

    /// <summary>
    /// 盔甲
    /// </summary>
    private void CompoundPageKindArmor()
    {
        mResultList = GetCompoundItemListData().Where(X => X.MixItemInfo.Kind == GUtil.ToByte(ItemSys.eEquipKind.Armor)).ToList();
    }

    /// <summary>
    /// 內甲
    /// </summary>
    private void CompoundPageKindInnerArmor()
    {
        mResultList = GetCompoundItemListData().Where(X => X.MixItemInfo.Kind == GUtil.ToByte(ItemSys.eEquipKind.InnerArmor)).ToList();
    }

    /// <summary>
    /// 鞋子
    /// </summary>
    private void CompoundPageKindShoe()
    {
        mResultList = GetCompoundItemListData().Where(X => X.MixItemInfo.Kind == GUtil.ToByte(ItemSys.eEquipKind.Shoe)).ToList();
    }

    /// <summary>
    /// 塵寶
    /// </summary>
    private void CompoundPageKindTreasure()
    {
        mResultList = GetCompoundItemListData().Where(X => X.MixItemInfo.Kind == GUtil.ToByte(ItemSys.eEquipKind.Treasure)).ToList();
    }

    /// <summary>
    /// 取得 物品清單資料，並排序。
    /// </summary>
    private List<CompoundItemInfo> GetCompoundItemListData()
    {
        // LINQ OrderBy is stable, so each later sort keeps the earlier order among ties. The final
        // order is Kind ascending, then ColorLv descending, then UI_Sort ascending. For example,
        // two items of the same Kind with ColorLv 5 and 3 put the 5 first; at equal ColorLv, the
        // smaller UI_Sort comes first.
        return mOriginalDic.Values.OrderBy(X => X.CompoundItem.UI_Sort).OrderByDescending(X => X.MixItemInfo.ColorLv).OrderBy(X => X.MixItemInfo.Kind).ToList();
    }

    #region GDATA

    /// <summary>
    /// Keyed by compound ID; InitData clears and rebuilds it, and every page query starts from its
    /// values.
    /// </summary>
    private Dictionary<ushort, CompoundItemInfo> mOriginalDic = new Dictionary<ushort, CompoundItemInfo>();

    public int ItemDataCount { get { return mItemDataList.Count; } }

    public List<CompoundItemInfo> ItemDataList
    {
        // Write-only; callers read the list back through TryCompoundItemData and
        // TryCompoundItemDataIdx.
        set { mItemDataList = value; }
    }
    private List<CompoundItemInfo> mItemDataList = new List<CompoundItemInfo>();

    /// <summary>
    /// Does nothing while the compound UI is hidden. Otherwise InitData must run before the query,
    /// because the query reads mOriginalDic. Only the non-equipment query is used here, keyed by
    /// the UI's current page kind.
    /// </summary>
    public void ServerReturnUpdateUI()
    {
        if (MonoSingleton<UGUIManager>.Inst.IsUIVisible(EUINum.CompoundItem) == false)
            return;

        InitData();
        ItemDataList = Singleton<CompoundItemSys>.Inst.GetCompoundItemResult(mUI091.mNowPageKind);
        Singleton<CompoundItemSys>.Inst.mUI091.SelectBoxUpDate();
        Singleton<CompoundItemSys>.Inst.mUI091.SetBagIdxDic(mUI091.NowCompoundItemId);
        Singleton<CompoundItemSys>.Inst.mUI091.ToggleMainInfo(1);
    }

    public void OpenUI(CompoundItemSys.eUIKind SetKind = CompoundItemSys.eUIKind.Compound)
    {
        // Main has the same value as Compound, so both requests reach this one case; other values
        // do nothing.
        switch (SetKind)
        {
            case CompoundItemSys.eUIKind.Compound:
                // Cleared before the page opens, and the kind is passed to NextPage as its int
                // value.
                Singleton<CompoundItemSys>.Inst.KeepUIDataReturn = false;
                MonoSingleton<UGUIManager>.Inst.NextPage(EUINum.CompoundItem, (int)SetKind);
                break;
        }
    }

    public eUIKind NowUIKind;

    public bool KeepUIDataReturn = false;

    public UI091_CompoundItem mUI091
    {
        get
        {
            // Looked up again on every access; the as cast yields null if the registered component
            // is not a UI091_CompoundItem.
            return UGUIManager.Inst.GetUIComponent(EUINum.CompoundItem) as UI091_CompoundItem;
        }
    }

    public void InitData()
    {
        // Only recipes whose UI byte equals the compound UI number are kept.
        var CompoundItemDatas = Singleton<GData>.Inst.GetCompoundItemList().Where(X => X.UI == (byte)EUINum.CompoundItem).ToList();
        mOriginalDic.Clear();

        foreach (var Data in CompoundItemDatas)
        {
            var mCompoundItemInfo = new CompoundItemInfo(Data.ID);
            // Dictionary.Add throws if two recipes share an ID, leaving the dictionary partly
            // filled.
            mOriginalDic.Add(Data.ID, mCompoundItemInfo);
        }
    }

    public bool TryCompoundItemData(int Idx, ref CompoundItemInfo itemData)
    {
        // Index access into the last assigned list; the shared helper handles an out-of-range
        // index.
        return GUtil.CheckIndex<CompoundItemInfo>(mItemDataList, Idx, ref itemData);
    }

    public int TryCompoundItemDataIdx(ushort CompoundItemId)
    {
        // List.FindIndex returns -1 when no entry in the current list has this compound ID.
        return mItemDataList.FindIndex(X => { return X.ID == CompoundItemId; });
    }

    public bool TyrCompoundItemDataCheckItemID(ushort mixItemId, ref CompoundItemInfo itemData)
    {
        // Searches every loaded recipe, not only the current page, for one whose product has this
        // item ID; if several match, the first in dictionary enumeration order is returned.
        var QueryResult = new List<CompoundItemInfo>(from itemInfo in mOriginalDic.Values.ToList()
                                                     where itemInfo.MixItemInfo.ID == mixItemId
                                                     select itemInfo);
        if (GUtil.CheckIndex<CompoundItemInfo>(QueryResult, 0, ref itemData))
            return true;
        else
            return false;
    }

    public bool CheckCanFamouspay(ushort compoundID)
    {
        sCompoundItem mSCompoundItem = Singleton<GData>.Inst.GetCompoundItemData(compoundID);
        bool result = true;
        // Every material slot is checked without stopping early; slots with ID 0 are empty and
        // skipped, and any shortfall makes the result false.
        for (int i = 0; i < mSCompoundItem.CompoundItemAy.Length; ++i)
        {
            if (mSCompoundItem.CompoundItemAy[i].ID > 0 && CheckCompoundNum(mSCompoundItem.CompoundItemAy[i].ID, mSCompoundItem.CompoundItemAy[i].Num) == false)
                result = false;
        }

        // Recipes whose UI byte is 88 also need their ValueID resource in the required ValueNum
        // amount.
        if (mSCompoundItem.UI == 88 && mSCompoundItem.ValueID > 0 && CheckCompoundNum(mSCompoundItem.ValueID, mSCompoundItem.ValueNum) == false)
            result = false;

        return result;
    }

    /// <summary> 檢查資源檢查是否足夠 </summary>
    public bool CheckCompoundNum(ushort ItemID, uint Num)
    {
        // Defaults to false, so an ID of 0 or an item that TryGetItemInfo cannot find counts as
        // not enough.
        bool result = false;
        if (ItemID == 0 || ItemID > ushort.MaxValue)
            return result;
        ItemInfo mItemInfo = null;
        if (GFunction.TryGetItemInfo(ItemID, out mItemInfo))
        {
            // Kinds above 100 are counted from the bag, others through GetItemValueByID. For
            // example, needing 3 with a bag total of 2 gives false.
            if (mItemInfo.Kind > 100)
                result = Num <= GetBagItemTotalNum(ItemID);
            else
                result = Num <= GFunction.GetItemValueByID(ItemID);
        }
        return result;
    }
    public ushort GetBagItemTotalNum(ushort itemID)
    {
        if (itemID < 0 || itemID > ushort.MaxValue)
        {
            D.error("ItemInfo ItemID Error");
            return 0;
        }
        ushort totalNum = 0;

        // The list is already limited to unused, unenhanced, rank-0 entries with formation-book
        // level-up slots removed, so the total counts only usable copies.
        var mItemInfoAy = GetBagItemInfo(itemID).ToArray();
        for (int i = 0; i < mItemInfoAy.Length; i++)
        {
            if (mItemInfoAy[i].ID == itemID)
            {
                // Equipment and formation books count one per bag entry, while other items add
                // their stack size.
                if (Singleton<ItemSys>.Inst.CheckKindRange(mItemInfoAy[i].Kind, ItemSys.eItemKindRange.WeaponRangeStart_101, ItemSys.eItemKindRange.EquipRangeEnd_115))
                {
                    if (mItemInfoAy[i].IsUsing == false)
                        totalNum++;
                }
                else if (mItemInfoAy[i].Kind == GUtil.ToByte(ItemSys.eItemKind.FormationBook_151))
                {
                    if (mItemInfoAy[i].IsUsing == false)
                        totalNum++;
                }
                else
                {
                    totalNum += mItemInfoAy[i].NumStack;
                }
            }
        }

        return totalNum;
    }

    /// <summary> 取得背包物件 </summary>
    /// <param name="itemID"></param>
    public List<ItemInfo> GetBagItemInfo(ushort itemID)
    {
        List<ItemInfo> itemInfoAy = new List<ItemInfo>();

        if (itemID < 0 || itemID > ushort.MaxValue)
        {
            D.error("ItemInfo ItemID Error");
            return itemInfoAy;
        }
        // Unused, unenhanced, rank-0 copies are kept, and the ones with higher battle points come
        // first.
        itemInfoAy = GFunction.GetBagItemStackAy(itemID).
                Where(X => X.IsUsing == false).
                Where(X => X.GrowLv == 0).             // 不可已經強化過
                Where(X => X.Rank == 0).
                OrderByDescending(X => X.BattlePoint).ToList();     // 戰力值高的先感理

        // Removes formation books whose bag index is held by a level-up slot whose WIdx is not
        // 255.
        for (int i = 0; i < Singleton<FormationSys>.Inst.mFormaLvUpAy.Length; i++)
        {
            for (int j = 0; j < itemInfoAy.Count; j++)
            {
                if (itemInfoAy[j].Kind == GUtil.ToByte(ItemSys.eItemKind.FormationBook_151) &&
                    Singleton<FormationSys>.Inst.mFormaLvUpAy[i].WIdx != 255)
                {
                    if (itemInfoAy[j].RealIdx == Singleton<FormationSys>.Inst.mFormaLvUpAy[i].BagIdx)
                        itemInfoAy.Remove(itemInfoAy[j]);
                }
            }
        }

        return itemInfoAy;
    }

    #endregion

    public void SendCompoundInfo(byte uiNum, ushort compoundID, byte compoundNum, Dictionary<int, List<CompoundStuff>> datalist)
    {
        // A zero UI number or compound ID returns without pushing or sending anything.
        if (uiNum == 0) return;
        if (compoundID == 0) return;
        TPacket.PushByte(uiNum);
        TPacket.PushWord(compoundID);
        TPacket.PushByte(compoundNum);
        // Layout: UI byte, compound ID word, count byte, then the per-batch material count taken
        // from datalist[0], followed by a StuffIndex byte, ItemId word and BagIndex word for each
        // material in each batch. A non-empty datalist without key 0 throws KeyNotFoundException.
        if (datalist.Count > 0) 
        {
            List<CompoundStuff> listCompound = new List<CompoundStuff>(datalist[0]);
            if (listCompound.Count > 0)
            {
                TPacket.PushByte((byte)listCompound.Count);
            }
			// Batches run from 0 to compoundNum - 1, and missing keys are skipped. For example,
			// two batches of three materials push 1+2+1+1+2×3×5 = 35 bytes.
			for (int i = 0; i < compoundNum; i++)
			{
                if (datalist.ContainsKey(i))
                {
                    listCompound = new List<CompoundStuff>(datalist[i]);
                    for (int j = 0; j < listCompound.Count;j++)
                    {
                        TPacket.PushByte(listCompound[j].StuffIndex);
                        TPacket.PushWord(listCompound[j].ItemId);
                        TPacket.PushWord(listCompound[j].BagIndex);
                    }
                }
			}
		}
        // Sent with message codes 3 and 26 after every push, including when datalist is empty.
        GSocket.SendMsg(3, 26, true, null);
    }

    #endregion
}
