using System;
using System.Collections.Generic;
using UnityEngine;
using MyIails;

/// <summary>
/// Items, the bag and item values. The bag's contents are ItemSys's; these helpers ask it.
/// </summary>
public static partial class GFunction
{
    #region Bag
    public static ItemInfo GetBagItemInfoData(ushort realIdx)
    {
        return Singleton<ItemSys>.Inst.GetBagItemInfoData(realIdx);
    }

    public static ItemInfo[] GetBagItemKindkAy(byte kind)
    {
        return Singleton<ItemSys>.Inst.GetBagItemKindkAy(kind);
    }

    /// <summary>
    /// Bag items whose kind lies from startKind to endKind.
    /// </summary>
    public static ItemInfo[] GetBagItemRangeKindAy(byte startKind, byte endKind)
    {
        return Singleton<ItemSys>.Inst.GetBagItemKindkAy(startKind, endKind);
    }

    public static ItemInfo[] GetBagItemStackAy(ushort itemID)
    {
        return Singleton<ItemSys>.Inst.GetBagItemStackAy(itemID);
    }

    public static ushort GetBagItemTotalNum(ushort itemID)
    {
        return Singleton<ItemSys>.Inst.GetBagItemTotalNum(itemID);
    }

    public static int GetBagSurplusSpace()
    {
        return Singleton<ItemSys>.Inst.GetBagSurplusSpace();
    }

    public static int GetBagDataCount()
    {
        return Singleton<ItemSys>.Inst.GetBagDataCount();
    }

    public static byte GetBagCanAddItemNum(ushort itemID)
    {
        return Singleton<ItemSys>.Inst.GetBagCanAddItemNum(itemID);
    }

    public static bool CheckBagAddOverLimit(ushort itemID, int addCount)
    {
        return Singleton<ItemSys>.Inst.CheckBagAddOverLimit(itemID, addCount);
    }

    public static bool CheckBagIsFull()
    {
        return Singleton<ItemSys>.Inst.CheckBagIsFull();
    }

    public static bool CheckBagItem(ushort itemID)
    {
        return Singleton<ItemSys>.Inst.CheckBagItem(itemID);
    }

    public static ushort GetAboveGrowLvItemCount(byte growLv)
    {
        return Singleton<ItemSys>.Inst.GetAboveGrowLvItemCount(growLv);
    }

    public static ushort GetAssignColorLvItemCount(byte colorLv)
    {
        return Singleton<ItemSys>.Inst.GetAssignColorLvItemCount(colorLv);
    }

    public static ushort GetAssignRankItemCount(byte rank)
    {
        return Singleton<ItemSys>.Inst.GetAssignRankItemCount(rank);
    }

    /// <summary>
    /// The item of the list kept in bag slot realIdx, or null.
    /// </summary>
    public static ItemInfo GetListRealIdxItem(List<ItemInfo> list, ushort realIdx)
    {
        if (list == null)
            return null;
        return list.Find(x => x != null && x.RealIdx == realIdx);
    }
    #endregion

    #region Item info
    /// <summary>
    /// The display data of an owned item; false when its ID is not in the item table.
    /// </summary>
    public static bool TryGetItemInfo(sSaveItem saveItem, ushort realIdx, out ItemInfo info)
    {
        info = null;
        if (!Singleton<GData>.Inst.TryGetItemType(saveItem.ID, out sItemType type))
            return false;
        info = new ItemInfo(saveItem, realIdx);
        return true;
    }

    /// <summary>
    /// The display data of an item by ID (num of it), for items that may not be owned.
    /// </summary>
    public static bool TryGetItemInfo(ushort itemID, uint num, out ItemInfo info)
    {
        info = null;
        if (!Singleton<GData>.Inst.TryGetItemType(itemID, out sItemType type))
            return false;
        info = new ItemInfo(itemID, num);
        return true;
    }

    public static bool TryGetItemInfo(ushort itemID, out ItemInfo info)
    {
        return TryGetItemInfo(itemID, 0, out info);
    }

    public static string GetItemName(ushort itemID)
    {
        sItemType type;
        if (!Singleton<GData>.Inst.TryGetItemType(itemID, out type))
            return string.Empty;
        return GText.Get(type.Name);
    }

    public static byte GetItemColor(ushort itemID)
    {
        sItemType type;
        if (!Singleton<GData>.Inst.TryGetItemType(itemID, out type))
            return 0;
        return type.ColorLv;
    }

    /// <summary>
    /// Icon of an item: sprite "Item_" and its picture number (the ID where the item has none).
    /// </summary>
    public static Sprite GetItemIcon(ushort itemID)
    {
        sItemType type;
        ushort picNo = itemID;
        if (Singleton<GData>.Inst.TryGetItemType(itemID, out type) && type.PicNo != 0)
            picNo = type.PicNo;
        return MonoSingleton<UGUIManager>.Inst.GetSprite(CombinePrefix(0, picNo));
    }

    /// <summary>
    /// Frame of an item or warrior by colour level.
    /// </summary>
    public static Sprite GetColorLvIcon(byte colorLv)
    {
        return MonoSingleton<UGUIManager>.Inst.GetSprite(string.Format("ColorLv_{0}", colorLv));
    }

    /// <summary>
    /// Stars of an item's or warrior's rank.
    /// </summary>
    public static Sprite GetRankStarIcon(byte rank)
    {
        return MonoSingleton<UGUIManager>.Inst.GetSprite(string.Format("Star_{0}", rank));
    }

    /// <summary>
    /// The empty slot picture of an equipment kind.
    /// </summary>
    public static Sprite GetEquipNullIcon(byte equipKind)
    {
        return MonoSingleton<UGUIManager>.Inst.GetSprite(string.Format("EquipNull_{0}", equipKind));
    }

    /// <summary>
    /// Whether the item's window shows the given button (bit flag of the item's BitAy).
    /// </summary>
    public static bool GetItemBtnActiveFlag(ushort itemID, BagSys.eBtnFlag flag)
    {
        sItemType type;
        if (!Singleton<GData>.Inst.TryGetItemType(itemID, out type))
            return false;
        return GUtil.GetFlag(type.BitAy, (int)flag);
    }

    /// <summary>
    /// Whether an owned item shines, and in which colour: grown or ranked equipment does, in the
    /// colour of its item colour level.
    /// </summary>
    public static bool GetItemEffect(ItemInfo info, out Color color)
    {
        color = Color.white;
        if (info == null || info.ID == 0)
            return false;
        if (info.GrowLv == 0 && info.Rank == 0)
            return false;
        color = GColor.GetColorLv(info.ColorLv);
        return true;
    }

    /// <summary>
    /// Slot of an equipment item in sManTemp.ItemAy by its kind, as the role screens lay them out
    /// (UI015_RoleInfo): weapons 101 to 109 slot 0, then 110 to 113 slots 1 to 4, 115 slot 5 and a
    /// treasure (114) slot 6 (its callers put a second treasure in slot 7).
    /// </summary>
    public static byte TransEquipIdx(byte kind)
    {
        if (kind >= 101 && kind <= 109)
            return 0;
        if (kind >= 110 && kind <= 113)
            return (byte)(kind - 109);
        if (kind == (byte)ItemSys.eEquipKind.Mounts)
            return 5;
        if (kind == (byte)ItemSys.eEquipKind.Treasure)
            return 6;
        return 0;
    }

    /// <summary>
    /// Equipment kind of a 1-based slot, the inverse of TransEquipIdx: slot 1 weapons, 2 to 5
    /// kinds 110 to 113, 6 kind 115, 7 and 8 treasures (114); 0 for any other slot.
    /// </summary>
    public static byte GetEquipKind(int slot)
    {
        if (slot == 1)
            return 101;
        if (slot >= 2 && slot <= 5)
            return (byte)(slot + 108);
        if (slot == 6)
            return (byte)ItemSys.eEquipKind.Mounts;
        if (slot == 7 || slot == 8)
            return (byte)ItemSys.eEquipKind.Treasure;
        return 0;
    }

    /// <summary>
    /// Opens the item window for an item.
    /// </summary>
    public static void ItemHint(ItemInfo info)
    {
        if (info == null || info.ID == 0)
            return;
        Singleton<ItemHintSys>.Inst.SetHintItemInfo(info);
        Singleton<ItemHintSys>.Inst.OpenBagUI(ItemHintSys.eItemHintKind.Normal);
    }

    public static void ItemHint(ushort itemID)
    {
        ItemInfo info;
        if (TryGetItemInfo(itemID, out info))
            ItemHint(info);
    }

    public static void ItemHint(sSaveItem saveItem)
    {
        ItemInfo info;
        if (TryGetItemInfo(saveItem, 0, out info))
            ItemHint(info);
    }
    #endregion

    #region Item value
    /// <summary>
    /// How much the player has of an item: the value kinds (money, coins...) from the player's
    /// data, other IDs from the bag.
    /// </summary>
    public static uint GetItemValueByID(ushort itemID)
    {
        GPlayerData player = Singleton<GPlayerData>.Inst;
        switch ((ItemSys.eItemValueKind)itemID)
        {
            case ItemSys.eItemValueKind.GoldMoney_1: return player.GoldMoney;
            case ItemSys.eItemValueKind.Money_3: return player.Money;
            case ItemSys.eItemValueKind.ActivityCoin_5: return player.ActivityCoin;
            case ItemSys.eItemValueKind.Exp_6: return player.Exp;
            case ItemSys.eItemValueKind.Honor_27: return player.HonorCoin;
            case ItemSys.eItemValueKind.PKCoin_28: return player.PKCoin;
        }
        return GetBagItemTotalNum(itemID);
    }

    public static bool CheckItemValueEnough(byte kind, uint num)
    {
        return GetItemValueByID(kind) >= num;
    }

    /// <summary>
    /// Tells the player that they lack the given value (money, gold...).
    /// </summary>
    public static void NotEnoughHint(ItemSys.eItemValueKind kind)
    {
        Singleton<GMessage>.Inst.ShowMessage(EMessageType.Warning, string.Format(GText.Get(TEXT_NOT_ENOUGH), GetItemName((ushort)kind)));
    }

    /// <summary>
    /// A reward amount of a formula kind (money or experience by level) as the player gets it:
    /// the amount times the player's level.
    /// </summary>
    public static string GetFormulaNumber(ItemSys.eItemValueKind kind, uint num)
    {
        switch (kind)
        {
            case ItemSys.eItemValueKind.MoneyFormula_11:
            case ItemSys.eItemValueKind.EXPFormula_12:
            case ItemSys.eItemValueKind.SaveMilitaryMedalsFormula_17:
                return GetShortenerNumber((long)num * Singleton<GPlayerData>.Inst.Lv, true);
        }
        return GetShortenerNumber(num, true);
    }
    #endregion

    #region Item effect
    /// <summary>
    /// Kinds above InitAP are percentages of the kind (kind - InitAP), kept in thousandths.
    /// </summary>
    private static bool IsPercentKind(int kind)
    {
        return kind > (int)ePropertyKind.InitAP;
    }

    /// <summary>
    /// Name of an item effect (a man's property).
    /// </summary>
    public static string ItemEffect(int kind)
    {
        if (IsPercentKind(kind))
            return ItemEffectPercent(kind);
        return GText.Get((uint)(TEXT_PROPERTY_BASE + kind));
    }

    public static string ItemEffect(uint kind) { return ItemEffect((int)kind); }

    /// <summary>
    /// Name of a percentage effect: its property's name with "%".
    /// </summary>
    public static string ItemEffectPercent(int kind)
    {
        int baseKind = IsPercentKind(kind) ? kind - (int)ePropertyKind.InitAP : kind;
        return GText.Get((uint)(TEXT_PROPERTY_BASE + baseKind)) + "%";
    }

    /// <summary>
    /// The shown amount of an effect value: percentages (thousandths) as percent, times mult.
    /// </summary>
    public static float GetItemEffectValue(int kind, float value, bool isPercent = false, int mult = 1)
    {
        float v = value * mult;
        if (IsPercentKind(kind) || isPercent)
            v /= 10f;
        return v;
    }

    public static string GetItemEffectValueStr(int kind, float value, bool isPercent = false, int mult = 1)
    {
        float v = GetItemEffectValue(kind, value, isPercent, mult);
        if (IsPercentKind(kind))
            return v.ToString("0.#") + "%";
        return Mathf.FloorToInt(v).ToString();
    }

    /// <summary>
    /// An equipment value after growth and rank: each grow level adds (colour level + 1) percent
    /// of the value, each rank ten percent more.
    /// </summary>
    public static int GetGrowUpLevel(float value, byte growLv, byte colorLv, byte rank)
    {
        float grown = value * (1f + growLv * (colorLv + 1) * 0.01f);
        return Mathf.FloorToInt(grown * (1f + rank * 0.1f));
    }
    #endregion
}
