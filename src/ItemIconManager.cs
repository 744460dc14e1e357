/*
 * Fills one sItemIcon UI slot (name, count, enhance level, rarity frame, icon, badges, selection,
 * wear and compare markers, star rank, glow animation) from different data sources: an item ID and
 * count, an sItemType, a reward entry, or a bag ItemInfo. The normal, reward and no-data paths
 * null-check every field, so slots that carry only some parts work there. The bag paths
 * (ProcessBag, ProcessBagStore, ProcessWearEquip, ProcessBagCompound, ProcessBagExpand)
 * dereference the fields they touch directly, so those slots need all of them. Each path sets
 * every part it handles to shown or hidden, so a slot reused for another item keeps no stale
 * badge. Shared helpers draw the glow, the kind badge, the new/ready badge and the compare arrow.
 */
#define DEBUG_LEVEL_ERROR

using System;
using UnityEngine;
using UnityEngine.UI;

public static class ItemIconManager
{
    /// <summary>
    /// Receives the lookup result of the ID-based ProcessNormal overload, which is the only code
    /// that writes it. It is shared by every caller of that overload. The sItemType and reward
    /// overloads declare a local of the same name that hides this field.
    /// </summary>
    private static ItemInfo mItemInfo;

    /// <summary>
    /// 只要物品ID和數量即可
    /// 大地圖獎勵以外都可使用
    /// </summary>
    /// <param name="itemUnit"></param>
    /// <param name="itemID"></param>
    /// <param name="Num"></param>
    public static void ProcessNormal(ref sItemIcon itemUnit, ushort itemID, uint Num, bool isSelect = false)
    {
        // The lookup takes the count as well as the ID. On failure the slot is hidden and an error
        // is logged, so an unknown ID never leaves the previous item's picture on screen.
        if (!GFunction.TryGetItemInfo(itemID, Num, out mItemInfo))
        {
            ProcessClose(ref itemUnit);
            D.error("ItemInfo No Data");
            return;
        }

        // Resolves to the private ItemInfo overload, which does all the field work.
        ProcessNormal(ref itemUnit, mItemInfo, isSelect);
    }

    /// <summary>
    /// 無道具資料時 還是要顯示圖樣
    /// </summary>
    /// <param name="Item"></param>
    public static void ProcessNoItemData(ref sItemIcon Item)
    {
        // Shows the slot as an empty frame: count and level text cleared, frame at colour level 0,
        // icon and every badge hidden, glow hidden. Name, GetCard and WearText are left as they
        // were.
        if (Item.Self != null)
            Item.Self.SetActive(true);
        if (Item.Num != null)
        {
            Item.Num.text = string.Empty;
        }
        if (Item.StrengthenLv != null)
        {
            Item.StrengthenLv.text = string.Empty;
        }
        if (Item.ColorLv != null)
        {
            Item.ColorLv.overrideSprite = GFunction.GetColorLvIcon(0);
        }
        if (Item.Icon != null)
        {
            Item.Icon.gameObject.SetActive(false);
        }

        if (Item.NewTip != null)
        {
            Item.NewTip.gameObject.SetActive(false);
        }
        if (Item.MuitlImage != null)
        {
            Item.MuitlImage.gameObject.SetActive(false);
        }
        if (Item.Compare != null)
        {
            Item.Compare.gameObject.SetActive(false);
        }

        if (Item.Wearing != null)
        {
            Item.Wearing.SetActive(false);
        }

        if (Item.Select != null)
        {
            Item.Select.SetActive(false);
        }

        if (Item.Fate != null)
        {
            Item.Fate.gameObject.SetActive(false);
        }

        if (Item.StarLv != null)
        {
            Item.StarLv.gameObject.SetActive(false);
        }
        if (Item.EffectAnimation != null)
        {
            Item.EffectAnimation.Hide();
        }
    }

    /// <summary>
    /// Same as the overload above, except that the icon stays visible with the sprite looked up by
    /// iconName through UGUIManager.
    /// </summary>
    public static void ProcessNoItemData(ref sItemIcon Item, string iconName)
    {
        if (Item.Self != null)
            Item.Self.SetActive(true);
        if (Item.Num != null)
        {
            Item.Num.text = string.Empty;
        }
        if (Item.StrengthenLv != null)
        {
            Item.StrengthenLv.text = string.Empty;
        }
        if (Item.ColorLv != null)
        {
            Item.ColorLv.overrideSprite = GFunction.GetColorLvIcon(0);
        }
        if (Item.Icon != null)
        {
            Item.Icon.gameObject.SetActive(true);
            Item.Icon.overrideSprite = MonoSingleton<UGUIManager>.Inst.GetSprite(iconName);
        }

        if (Item.NewTip != null)
        {
            Item.NewTip.gameObject.SetActive(false);
        }
        if (Item.MuitlImage != null)
        {
            Item.MuitlImage.gameObject.SetActive(false);
        }
        if (Item.Compare != null)
        {
            Item.Compare.gameObject.SetActive(false);
        }

        if (Item.Wearing != null)
        {
            Item.Wearing.SetActive(false);
        }

        if (Item.Select != null)
        {
            Item.Select.SetActive(false);
        }

        if (Item.Fate != null)
        {
            Item.Fate.gameObject.SetActive(false);
        }

        if (Item.StarLv != null)
        {
            Item.StarLv.gameObject.SetActive(false);
        }
        if (Item.EffectAnimation != null)
        {
            Item.EffectAnimation.Hide();
        }
    }

    /// <summary>
    /// 隱藏ItemIcon
    /// </summary>
    /// <param name="Item"></param>
    public static void ProcessClose(ref sItemIcon Item)
    {
        // Only Self is deactivated. Child fields keep their last values until the next Process
        // call rewrites them.
        if (Item.Self != null)
            Item.Self.SetActive(false);
    }

    /// <summary>
    /// 樣式 一般結算 寶箱物品
    /// </summary>
    /// <param name="Item"></param>
    /// <param name="itemInfo"></param>
    private static void ProcessNormal(ref sItemIcon Item, ItemInfo itemInfo, bool isSelect = false)
    {
        // The glow is handled first, using the already resolved ItemInfo, so no second lookup is
        // needed.
        if (Item.EffectAnimation != null)
        {
            SetEffectAnimation(itemInfo, Item.EffectAnimation);
        }

        if (Item.Self != null)
            Item.Self.SetActive(true);
        if (Item.Name != null)
        {
            Item.Name.text = itemInfo.Name;
            Item.Name.color = GColor.GetColorLv(itemInfo.ColorLv);
        }
        if (Item.Num != null)
        {
            // Kinds in the weapon-to-equipment range and the Warrior kind get blank count text.
            // Every other kind shows the ItemInfo's ready-made StackStr.
            if (Singleton<ItemSys>.Inst.CheckKindRange(itemInfo.Kind, ItemSys.eItemKindRange.WeaponRangeStart_101, ItemSys.eItemKindRange.EquipRangeEnd_115)
                || itemInfo.Kind == GUtil.ToByte(ItemSys.eItemKind.Warrior_15))
            {
                Item.Num.text = string.Empty;
            }
            else
            {
                Item.Num.text = itemInfo.StackStr;
            }
            Item.Num.color = GColor.Game_Color_1;
        }
        if (Item.StrengthenLv != null)
        {
            // ItemSys builds the enhance-level string from kind and grow level. Only the text is
            // set here; the object's active state is not changed.
            Item.StrengthenLv.text = Singleton<ItemSys>.Inst.SetGrowLvStr(itemInfo.Kind, itemInfo.GrowLv);
        }
        if (Item.ColorLv != null)
        {
            Item.ColorLv.overrideSprite = GFunction.GetColorLvIcon(itemInfo.ColorLv);
        }
        if (Item.Icon != null)
        {
            Item.Icon.gameObject.SetActive(true);
            Item.Icon.overrideSprite = GFunction.GetItemIcon(itemInfo.ID);
        }
        if (Item.Select != null)
        {
            // Selection comes from the caller's flag and defaults to false.
            Item.Select.SetActive(isSelect);
        }
        if (Item.NewTip != null)
        {
            // Uses the variant that ignores treasure boxes: only a fragment with enough copies or
            // the item's NewTip flag shows a badge.
            SetNewImageNormal(itemInfo, ref Item.NewTip);
        }
        if (Item.MuitlImage != null)
        {
            SetMuitlImage(itemInfo.Kind, ref Item.MuitlImage);
        }
        if (Item.StarLv != null)
        {
            Item.StarLv.gameObject.SetActive(false);
        }
        if (Item.Wearing != null)
        {
            Item.Wearing.SetActive(false);
        }
        if (Item.Compare != null)
        {
            Item.Compare.gameObject.SetActive(false);
        }

        if (Item.Fate != null)
        {
            Item.Fate.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 樣式 一般結算 寶箱物品
    /// </summary>
    /// <param name="Item"></param>
    /// <param name="itemType"></param>
    /// <param name="Num"></param>
    public static void ProcessNormal(ref sItemIcon Item, sItemType itemType, uint Num, bool select = false)
    {
        // An sItemType carries no glow data, so the ItemInfo is fetched by ID. If it cannot be
        // found, the glow is hidden rather than left running from a previous item.
        if (Item.EffectAnimation != null)
        {
            ItemInfo mItemInfo = null;
            if (GFunction.TryGetItemInfo(itemType.ID, out mItemInfo))
            {
                SetEffectAnimation(mItemInfo, Item.EffectAnimation);
            }
            else
            {
                Item.EffectAnimation.Hide();
            }
        }

        if (Item.Self != null)
            Item.Self.SetActive(true);
        if (Item.Name != null)
        {
            // Name here is a text ID that is resolved through GText, unlike the ItemInfo path,
            // which uses the stored name string.
            Item.Name.text = GText.Get(itemType.Name);
            Item.Name.color = GColor.GetColorLv(itemType.ColorLv);
        }
        if (Item.Num != null)
        {
            if (Singleton<ItemSys>.Inst.CheckKindRange(itemType.Kind, ItemSys.eItemKindRange.WeaponRangeStart_101, ItemSys.eItemKindRange.EquipRangeEnd_115)
                || itemType.Kind == GUtil.ToByte(ItemSys.eItemKind.Warrior_15))
            {
                Item.Num.text = string.Empty;
            }
            else
            {
                // The count comes from the Num argument, not from the type, and is shortened by
                // GFunction.GetShortenerNumber.
                Item.Num.text = GFunction.GetShortenerNumber(Num, true);
            }
            Item.Num.color = GColor.Game_Color_1;
        }
        if (Item.ColorLv != null)
        {
            Item.ColorLv.overrideSprite = GFunction.GetColorLvIcon(itemType.ColorLv);
        }
        if (Item.Icon != null)
        {
            Item.Icon.gameObject.SetActive(true);
            // Warrior entries take their icon from the warrior icon set. All other kinds use the
            // item icon set.
            if (itemType.Kind == GUtil.ToByte(ItemSys.eItemKind.Warrior_15))
            {
                Item.Icon.overrideSprite = GFunction.GetWarriorIcon(itemType.ID);
            }
            else
            {
                Item.Icon.overrideSprite = GFunction.GetItemIcon(itemType.ID);
            }
        }
        if (Item.Select != null)
        {
            Item.Select.SetActive(select);
        }

        if (Item.MuitlImage != null)
        {
            SetMuitlImage(itemType.Kind, ref Item.MuitlImage);
        }
        // This path never shows the new badge. The enhance level object is deactivated here, while
        // the ItemInfo path only rewrites its text.
        if (Item.NewTip != null)
        {
            Item.NewTip.gameObject.SetActive(false);
        }
        if (Item.StrengthenLv != null)
        {
            Item.StrengthenLv.gameObject.SetActive(false);
        }
        if (Item.Wearing != null)
        {
            Item.Wearing.SetActive(false);
        }
        if (Item.Compare != null)
        {
            Item.Compare.gameObject.SetActive(false);
        }

        if (Item.Fate != null)
        {
            Item.Fate.gameObject.SetActive(false);
        }

        if (Item.StarLv != null)
        {
            Item.StarLv.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 獎勵結算
    /// </summary>
    /// <param name="Item"></param>
    /// <param name="rewardInfo"></param>
    public static void ProcessReward(ref sItemIcon Item, RewardSys.sRewardInfo rewardInfo, bool select = false, bool formulaNum = false)
    {
        if (Item.EffectAnimation != null)
        {
            // Warrior rewards never glow. Other rewards glow only if their ID resolves to an
            // ItemInfo.
            if (rewardInfo.IsWarrior)
            {
                Item.EffectAnimation.Hide();
            }
            else
            {
                ItemInfo mItemInfo = null;
                if (GFunction.TryGetItemInfo(rewardInfo.ID, out mItemInfo))
                {
                    SetEffectAnimation(mItemInfo, Item.EffectAnimation);
                }
                else
                {
                    Item.EffectAnimation.Hide();
                }
            }
        }

        if (Item.Self != null)
            Item.Self.SetActive(true);
        if (Item.Name != null)
        {
            Item.Name.text = rewardInfo.Name;
            Item.Name.color = GColor.GetColorLv(rewardInfo.ColorLv);
        }
        if (Item.Num != null)
        {
            // The branches are tested in order and the first match wins. Formation books show text
            // 21101 formatted with 1. Weapons, equipment and warriors show no count. The three
            // formula kinds use GetFormulaNumber only when formulaNum is true. Everything else
            // shows the shortened Num. For example, MoneyFormula_11 with formulaNum false falls
            // through to the shortened number.
            if (rewardInfo.Kind == GUtil.ToByte(ItemSys.eItemKind.FormationBook_151))
            {
                Item.Num.text = string.Format(GText.Get(21101), 1);
            }
            else if (Singleton<ItemSys>.Inst.CheckKindRange(rewardInfo.Kind, ItemSys.eItemKindRange.WeaponRangeStart_101, ItemSys.eItemKindRange.EquipRangeEnd_115)
                || rewardInfo.Kind == GUtil.ToByte(ItemSys.eItemKind.Warrior_15))
            {
                Item.Num.text = string.Empty;
            }
            else if ((
                    rewardInfo.Kind == GUtil.ToByte(ItemSys.eItemValueKind.MoneyFormula_11)
                    || rewardInfo.Kind == GUtil.ToByte(ItemSys.eItemValueKind.EXPFormula_12)
                    || rewardInfo.Kind == GUtil.ToByte(ItemSys.eItemValueKind.SaveMilitaryMedalsFormula_17))
                && formulaNum)
            {
                Item.Num.text = GFunction.GetFormulaNumber(EnumUtil.ToEnum<ItemSys.eItemValueKind>(rewardInfo.Kind), rewardInfo.Num);
            }
            else
            {
                Item.Num.text = GFunction.GetShortenerNumber(rewardInfo.Num, true);
            }

            Item.Num.color = GColor.Game_Color_1;
        }
        if (Item.ColorLv != null)
        {
            Item.ColorLv.overrideSprite = GFunction.GetColorLvIcon(rewardInfo.ColorLv);
        }
        if (Item.Icon != null)
        {
            Item.Icon.gameObject.SetActive(true);
            if (rewardInfo.Kind == GUtil.ToByte(ItemSys.eItemKind.Warrior_15))
            {
                Item.Icon.overrideSprite = GFunction.GetWarriorIcon(rewardInfo.ID);
            }
            else
            {
                Item.Icon.overrideSprite = GFunction.GetItemIcon(rewardInfo.ID);
            }
        }
        if (Item.Select != null)
        {
            Item.Select.SetActive(select);
        }

        if (Item.MuitlImage != null)
        {
            SetMuitlImage(rewardInfo.Kind, ref Item.MuitlImage);
        }

        // For warrior cards, the GetCard marker shows only when CardSys reports that card ID as
        // already owned. For other kinds it is hidden.
        if (Item.GetCard != null)
        {
            if (rewardInfo.Kind == GUtil.ToByte(ItemSys.eItemKind.WarriorCard_154))
            {
                bool b = Singleton<CardSys>.Inst.Check_HaveCrad(rewardInfo.ID);
                Item.GetCard.gameObject.SetActive(b);
            }
            else
            {
                Item.GetCard.SetActive(false);
            }
        }

        if (Item.StarLv != null)
        {
            // Warrior rewards show a star icon for warrior Rarity + 1, so rarity 2 gives star icon
            // 3. Convert.ToByte throws OverflowException if that sum falls outside 0–255.
            if (rewardInfo.Kind == GUtil.ToByte(ItemSys.eItemKind.Warrior_15))
            {
                Item.StarLv.gameObject.SetActive(true);
                Item.StarLv.overrideSprite = GFunction.GetRankStarIcon(Convert.ToByte(Singleton<GData>.Inst.GetWarriorData(rewardInfo.ID).Rarity + 1));
            }
            else
                Item.StarLv.gameObject.SetActive(false);
        }

        // Reward slots never show the new badge, enhance level, wearing, compare or fate markers.
        if (Item.NewTip != null)
        {
            Item.NewTip.gameObject.SetActive(false);
        }
        if (Item.StrengthenLv != null)
        {
            Item.StrengthenLv.gameObject.SetActive(false);
        }
        if (Item.Wearing != null)
        {
            Item.Wearing.SetActive(false);
        }
        if (Item.Compare != null)
        {
            Item.Compare.gameObject.SetActive(false);
        }

        if (Item.Fate != null)
        {
            Item.Fate.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Forwards to RewardSys.GetRewardData, which returns reward entries ready for ProcessReward.
    /// </summary>
    public static RewardSys.sRewardInfo[] GetRewardData(sPrizeReward[] dataAy)
    {
        return Singleton<RewardSys>.Inst.GetRewardData(dataAy);
    }

    /// <summary>
    /// Forwards to RewardSys.GetRewardDataNoSort for the same conversion under that method's
    /// ordering.
    /// </summary>
    public static RewardSys.sRewardInfo[] GetRewardDataNoSort(sPrizeReward[] dataAy)
    {
        return Singleton<RewardSys>.Inst.GetRewardDataNoSort(dataAy);
    }

    /// <summary>
    /// 背包物品樣式
    /// </summary>
    /// <param name="Item"></param>
    /// <param name="itemInfo"></param>
    public static void ProcessBag(ref sItemIcon Item, ItemInfo itemInfo, bool select)
    {
        // The item-type record is used only for the star-rank kind check at the end. The count and
        // other text come from the ItemInfo itself.
        sItemType sItem = Singleton<GData>.Inst.GetItemType(itemInfo.ID);

        // Called without a null check, so bag slots must have an EffectAnimation, like every other
        // field used below.
        SetEffectAnimation(itemInfo, Item.EffectAnimation);

        Item.Num.text = Singleton<ItemSys>.Inst.GetNumStack(itemInfo);
        Item.Num.color = GColor.Game_Color_1;
        Item.StrengthenLv.text = Singleton<ItemSys>.Inst.SetGrowLvStr(itemInfo.Kind, itemInfo.GrowLv);
        Item.ColorLv.overrideSprite = GFunction.GetColorLvIcon(itemInfo.ColorLv);
        Item.Icon.overrideSprite = GFunction.GetItemIcon(itemInfo.ID);
        Item.Icon.gameObject.SetActive(true);

        Item.Select.SetActive(select);

        SetNewImage(itemInfo, ref Item.NewTip);
        SetMuitlImage(itemInfo.Kind, ref Item.MuitlImage);
        // The wearing badge shows whenever the item is in use, with label text 21148.
        Item.Wearing.SetActive(itemInfo.IsUsing);
        Item.WearText.text = GText.Get(21148);

        Item.Compare.gameObject.SetActive(false);
        Item.Fate.gameObject.SetActive(false);

        // Stars show only for weapon or equipment kinds with a nonzero Rank. The kind is read from
        // the type table here, while other checks read itemInfo.Kind.
        if (Singleton<ItemSys>.Inst.CheckKindRange(sItem.Kind, ItemSys.eItemKindRange.WeaponRangeStart_101, ItemSys.eItemKindRange.EquipRangeEnd_115) && itemInfo.Rank > 0)
        {
            Item.StarLv.gameObject.SetActive(true);
            Item.StarLv.overrideSprite = GFunction.GetRankStarIcon(itemInfo.Rank);
        }
        else
        {
            Item.StarLv.gameObject.SetActive(false);
        }

    }

    /// <summary>
    /// 背包物品樣式(商店)
    /// </summary>
    /// <param name="Item"></param>
    /// <param name="itemInfo"></param>
    public static void ProcessBagStore(ref sItemIcon Item, ItemInfo itemInfo, bool select)
    {
        sItemType sItem = Singleton<GData>.Inst.GetItemType(itemInfo.ID);

        SetEffectAnimation(itemInfo, Item.EffectAnimation);

        Item.Num.color = GColor.Game_Color_1;
        Item.StrengthenLv.text = Singleton<ItemSys>.Inst.SetGrowLvStr(itemInfo.Kind, itemInfo.GrowLv);
        Item.ColorLv.overrideSprite = GFunction.GetColorLvIcon(itemInfo.ColorLv);
        Item.Icon.overrideSprite = GFunction.GetItemIcon(itemInfo.ID);
        Item.Icon.gameObject.SetActive(true);

        // Selection reflects BagSys's multi-select state for this item, not the select argument.
        Item.Select.SetActive(Singleton<BagSys>.Inst.CheckMultiSelect(itemInfo));

        SetNewImage(itemInfo, ref Item.NewTip);
        SetMuitlImage(itemInfo.Kind, ref Item.MuitlImage);
        Item.Wearing.SetActive(itemInfo.IsUsing);
        Item.WearText.text = GText.Get(21148);

        Item.Compare.gameObject.SetActive(false);
        Item.Fate.gameObject.SetActive(false);

        // While the item is multi-selected, weapons and equipment show no count and other kinds
        // show SoldNum. Otherwise the normal stack string is shown.
        if (Singleton<BagSys>.Inst.CheckMultiSelect(itemInfo))
        {
            if (Singleton<ItemSys>.Inst.CheckKindRange(itemInfo.Kind, ItemSys.eItemKindRange.WeaponRangeStart_101, ItemSys.eItemKindRange.EquipRangeEnd_115))
            {
                Item.Num.text = string.Empty;
            }
            else
            {
                Item.Num.text = itemInfo.SoldNum.ToString();
            }
        }
        else
        {
            Item.Num.text = Singleton<ItemSys>.Inst.GetNumStack(itemInfo);
        }

        if (Singleton<ItemSys>.Inst.CheckKindRange(sItem.Kind, ItemSys.eItemKindRange.WeaponRangeStart_101, ItemSys.eItemKindRange.EquipRangeEnd_115) && itemInfo.Rank > 0)
        {
            Item.StarLv.gameObject.SetActive(true);
            Item.StarLv.overrideSprite = GFunction.GetRankStarIcon(itemInfo.Rank);
        }
        else
        {
            Item.StarLv.gameObject.SetActive(false);
        }

    }

    /// <summary>
    /// 武器 裝備 背包物品樣式
    /// </summary>
    /// <param name="Item"></param>
    /// <param name="itemInfo"></param>
    public static void ProcessWearEquip(ref sItemIcon Item, ItemInfo itemInfo, bool select)
    {
        // This is the equipment-list variant. It adds the compare arrow and fate marker, and it
        // reuses the wearing badge as a level lock.
        SetEffectAnimation(itemInfo, Item.EffectAnimation);

        Item.Num.text = Singleton<ItemSys>.Inst.GetNumStack(itemInfo);
        Item.Num.color = GColor.Game_Color_1;
        Item.StrengthenLv.text = Singleton<ItemSys>.Inst.SetGrowLvStr(itemInfo.Kind, itemInfo.GrowLv);
        Item.ColorLv.overrideSprite = GFunction.GetColorLvIcon(itemInfo.ColorLv);
        Item.Icon.overrideSprite = GFunction.GetItemIcon(itemInfo.ID);
        Item.Icon.gameObject.SetActive(true);

        Item.Select.SetActive(select);

        SetNewImage(itemInfo, ref Item.NewTip);
        SetMuitlImage(itemInfo.Kind, ref Item.MuitlImage);
        // Compare is shown only for items not in use. GetEquipBetterImage below may hide it again
        // when the battle points are equal.
        Item.Compare.gameObject.SetActive(!itemInfo.IsUsing);
        // The fate marker follows BagSys.CheckFate for this item ID.
        Item.Fate.gameObject.SetActive(Singleton<BagSys>.Inst.CheckFate(itemInfo.ID));

        // For an item not in use, the wearing badge shows text 21535 when LimitLv exceeds the
        // current warrior level. For example, LimitLv 30 with warrior level 25 shows the badge.
        // When the badge is hidden, WearText keeps its old value.
        if (!itemInfo.IsUsing)
        {
            GetEquipBetterImage(itemInfo.BattlePoint, ref Item.Compare);
            bool isWearing = itemInfo.LimitLv > Singleton<BagSys>.Inst.GetNowWarriorLv();
            Item.Wearing.SetActive(isWearing);
            if (isWearing) Item.WearText.text = GText.Get(21535);
        }
        else//穿戴中
        {
            // An item in use always shows the badge with text 21148.
            Item.Wearing.SetActive(itemInfo.IsUsing);
            Item.WearText.text = GText.Get(21148);
        }

        // Unlike ProcessBag, stars show for any nonzero Rank, with no kind check.
        if (itemInfo.Rank == 0)
        {
            Item.StarLv.gameObject.SetActive(false);
        }
        else
        {
            Item.StarLv.gameObject.SetActive(true);
            Item.StarLv.overrideSprite = GFunction.GetRankStarIcon(itemInfo.Rank);
        }
    }

    public static void ProcessBagCompound(ref sItemIcon Item, ItemInfo itemInfo, bool select)
    {
        // Same layout as ProcessBag, but without the item-type lookup. The star rank depends only
        // on Rank being nonzero.
        SetEffectAnimation(itemInfo, Item.EffectAnimation);

        Item.Num.text = Singleton<ItemSys>.Inst.GetNumStack(itemInfo);
        Item.Num.color = GColor.Game_Color_1;
        Item.StrengthenLv.text = Singleton<ItemSys>.Inst.SetGrowLvStr(itemInfo.Kind, itemInfo.GrowLv);
        Item.ColorLv.overrideSprite = GFunction.GetColorLvIcon(itemInfo.ColorLv);
        Item.Icon.overrideSprite = GFunction.GetItemIcon(itemInfo.ID);
        Item.Icon.gameObject.SetActive(true);

        Item.Select.SetActive(select);

        SetNewImage(itemInfo, ref Item.NewTip);
        SetMuitlImage(itemInfo.Kind, ref Item.MuitlImage);
        Item.Wearing.SetActive(itemInfo.IsUsing);
        Item.WearText.text = GText.Get(21148);

        Item.Compare.gameObject.SetActive(false);
        Item.Fate.gameObject.SetActive(false);

        if (itemInfo.Rank == 0)
        {
            Item.StarLv.gameObject.SetActive(false);
        }
        else
        {
            Item.StarLv.gameObject.SetActive(true);
            Item.StarLv.overrideSprite = GFunction.GetRankStarIcon(itemInfo.Rank);
        }

    }

    public static void ProcessBagExpand(ref sItemIcon Item)
    {
        // Draws a fixed placeholder: blank texts, frame at colour level 0, the "bk036" sprite, and
        // every badge hidden. Self, Name, the glow, GetCard and WearText are not touched.
        Item.Num.text = string.Empty;
        Item.StrengthenLv.text = string.Empty;
        Item.ColorLv.overrideSprite = GFunction.GetColorLvIcon(0);
        Item.Icon.overrideSprite = MonoSingleton<UGUIManager>.Inst.GetSprite("bk036");
        Item.Icon.gameObject.SetActive(true);

        Item.NewTip.gameObject.SetActive(false);
        Item.MuitlImage.gameObject.SetActive(false);
        Item.Compare.gameObject.SetActive(false);
        Item.Wearing.SetActive(false);
        Item.Select.SetActive(false);
        Item.StarLv.gameObject.SetActive(false);
        Item.Fate.gameObject.SetActive(false);
    }

    /// <summary>
    /// N倍level
    /// </summary>
    public static void SetMuitlImage(byte Kind, ref Image muitlImage)
    {
        // Fragments get the "bk200" badge at 35×35 and warrior cards get "bk198" at 32×32. Other
        // kinds hide it. Size is set on each call because the same Image switches between the two
        // sprites.
        if (Kind == GUtil.ToByte(ItemSys.eItemKind.Fragment_116))
        {
            muitlImage.gameObject.SetActive(true);
            muitlImage.overrideSprite = MonoSingleton<UGUIManager>.Inst.GetSprite("bk200");
            muitlImage.GetComponent<RectTransform>().sizeDelta = new Vector2(35, 35);
        }
        else if (Kind == GUtil.ToByte(ItemSys.eItemKind.WarriorCard_154))
        {
            muitlImage.gameObject.SetActive(true);
            muitlImage.overrideSprite = MonoSingleton<UGUIManager>.Inst.GetSprite("bk198");
            muitlImage.GetComponent<RectTransform>().sizeDelta = new Vector2(32, 32);
        }
        else
            muitlImage.gameObject.SetActive(false);
    }

    /// <summary>
    /// 設定星星
    /// </summary>
    /// <param name="info"></param>
    /// <param name="starLv"></param>
    public static void SetStarLv(ItemInfo info, ref Image starLv)
    {
        sItemType type;
        // If the type is not found, the stars are hidden and nothing else is read.
        if (!Singleton<GData>.Inst.TryGetItemType(info.ID, out type))
        {
            starLv.gameObject.SetActive(false);
            return;
        }
        // Only a fragment whose first base value has Kind 1 shows stars. Its UpBound is used as
        // the warrior ID, and the icon is that warrior's Rarity + 1, as in ProcessReward.
        if (type.Kind == GUtil.ToByte(ItemSys.eItemKind.Fragment_116) && type.BaseValueAy[0].Kind == 1)
        {
            starLv.gameObject.SetActive(true);
            starLv.overrideSprite = GFunction.GetRankStarIcon(Convert.ToByte(Singleton<GData>.Inst.GetWarriorData(type.BaseValueAy[0].UpBound).Rarity + 1));
        }
        else
            starLv.gameObject.SetActive(false);
    }

    public static void SetEffectAnimation(ItemInfo itemInfo, ImageAnimation effectAnimation)
    {
        Color mColor = new Color();
        // GetItemEffect decides whether the item glows and supplies the tint colour through
        // mColor.
        if (GFunction.GetItemEffect(itemInfo, out mColor))
        {
            // The steps run in order: display, load the GConst.ITEM_ANIMATION frames, set
            // DelayTime to 2, start playback, then tint. The colour is applied last, after the
            // sprite list is set.
            effectAnimation.Display();
            effectAnimation.SetSpriteList(GConst.ITEM_ANIMATION);
            effectAnimation.DelayTime = 2f;
            effectAnimation.StartPlay();
            effectAnimation.SetImageColor(mColor);
        }
        else
        {
            // ResetState runs before Hide so a slot that previously glowed does not keep its old
            // animation state when it is reused.
            effectAnimation.ResetState();
            effectAnimation.Hide();
        }
    }

    /// <summary>
    /// 背包中是否比戴穿的好
    /// </summary>
    /// <param name="battlepoint"></param>
    /// <param name="Compare"></param>
    private static void GetEquipBetterImage(int battlepoint, ref Image Compare)
    {
        // Game_Color_62 and Game_Color_32 are held in variables named red and green. The arrow is
        // flipped by rotating it 0 or 180 degrees on Z.
        Color red = GColor.Game_Color_62;
        Color green = GColor.Game_Color_32;
        float zero = 0f;
        int oneEighty = 180;
        float angle = 0f;

        // When NowWearEquipRealIdx is 65535, no worn item's battle point is read. The arrow is
        // drawn with the first colour at 0 degrees, the same as for a higher battle point.
        if (Singleton<BagSys>.Inst.NowWearEquipRealIdx == 65535)
        {
            Compare.color = red;
            Compare.gameObject.transform.SetLocalRotationZ(zero);
            return;
        }

        // The item at the worn index is read from the bag for its battle point. If it equals the
        // candidate's, the arrow is hidden entirely.
        int equipedBattlePoint = GFunction.GetBagItemInfoData(Singleton<BagSys>.Inst.NowWearEquipRealIdx).BattlePoint;
        if (battlepoint == equipedBattlePoint)
        {
            Compare.gameObject.SetActive(false);
            return;
        }

        // A higher candidate gets the first colour at 0 degrees. A lower one gets the second
        // colour turned 180 degrees. For example, 1200 against a worn 1000 gives the first colour,
        // upright; 800 gives the second colour, flipped.
        Color mColor = battlepoint > equipedBattlePoint ? red : green;
        angle = battlepoint > equipedBattlePoint ? zero : oneEighty;

        Compare.color = mColor;
        Compare.gameObject.transform.SetLocalRotationZ(angle);
    }

    /// <summary>
    /// 碎片獨立判斷
    /// </summary>
    /// <param name="info"></param>
    /// <param name="newImage"></param>
    private static void SetNewImage(ItemInfo info, ref Image newImage)
    {
        // && binds tighter than ||, so the test is (fragment and enough copies) or treasure box.
        // With MosaicNum 10, a bag total of 25 gives a quotient of at least 1 and shows the badge;
        // a total of 9 does not.
        if (Singleton<ItemSys>.Inst.CheckIsFragment(info.Kind) &&
             GFunction.GetBagItemTotalNum(info.ID) / info.MosaicNum >= 1 ||
             info.Kind == GUtil.ToInt(ItemSys.eItemKind.TreasureBox_194))
        {
            newImage.gameObject.SetActive(true);
            // The ready badge uses "bk133" at 30×30 anchored at (-30, 30). Size and position are
            // reset on each call because the same Image also serves as the new badge.
            newImage.overrideSprite = MonoSingleton<UGUIManager>.Inst.GetSprite("bk133");
            newImage.GetComponent<RectTransform>().sizeDelta = new Vector2(30, 30);
            newImage.GetComponent<RectTransform>().anchoredPosition = new Vector2(-30, 30);
        }
        else
        {
            // Otherwise the item's NewTip flag alone decides whether the "bk197" new badge shows,
            // at 40×20 anchored at (-20, 35).
            if (info.NewTip)
            {
                newImage.gameObject.SetActive(true);
                newImage.overrideSprite = MonoSingleton<UGUIManager>.Inst.GetSprite("bk197");
                newImage.GetComponent<RectTransform>().sizeDelta = new Vector2(40, 20);
                newImage.GetComponent<RectTransform>().anchoredPosition = new Vector2(-20, 35);
            }
            else
                newImage.gameObject.SetActive(false);
        }
    }

    private static void SetNewImageNormal(ItemInfo info, ref Image newImage)
    {
        // Same as SetNewImage but without the treasure-box case, so treasure boxes show a badge
        // here only through their NewTip flag.
        if (Singleton<ItemSys>.Inst.CheckIsFragment(info.Kind) && GFunction.GetBagItemTotalNum(info.ID) / info.MosaicNum >= 1)
        {
            newImage.gameObject.SetActive(true);
            newImage.overrideSprite = MonoSingleton<UGUIManager>.Inst.GetSprite("bk133");
            newImage.GetComponent<RectTransform>().sizeDelta = new Vector2(30, 30);
            newImage.GetComponent<RectTransform>().anchoredPosition = new Vector2(-30, 30);
        }
        else
        {
            if (info.NewTip)
            {
                newImage.gameObject.SetActive(true);
                newImage.overrideSprite = MonoSingleton<UGUIManager>.Inst.GetSprite("bk197");
                newImage.GetComponent<RectTransform>().sizeDelta = new Vector2(40, 20);
                newImage.GetComponent<RectTransform>().anchoredPosition = new Vector2(-20, 35);
            }
            else
                newImage.gameObject.SetActive(false);
        }
    }
}
