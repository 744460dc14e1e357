/*
 * Runs the item growth screen. It builds the list of growable items for an equipment kind and
 * tracks the selected entry by its real index. From that item's color and grow levels it works out
 * the money cost, the ticket and growth-value needs, and the attribute texts. An upgrade is sent
 * either as a paid request through UIConsumeSys or as a ticket request over GSocket. Result codes
 * passed to SetShow then start a chain of effect callbacks (fly, burst, then success or fail) that
 * ends in SendContinuous, which in continuous mode sends the same kind of request again. Public
 * flags carry state between these callbacks and the UI component.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using DG.Tweening;

public class GrowItemSys : Singleton<GrowItemSys>
{
    /// <summary>
    /// Row count of the upgrade preview; GetUpgradeValue returns this many empty strings when the
    /// item is already at its grow cap, so the UI rows show blank.
    /// </summary>
    public readonly byte DETAILINFO_MAX = 6;
    /// <summary>
    /// Grow level cap per color, indexed by ColorLv - 1 (see GetColorLvIdx): ColorLv 1 caps at 10,
    /// ColorLv 5 caps at 20.
    /// </summary>
    public readonly byte[] GROW_UP_LIMIT = new byte[] { 10, 12, 15, 18, 20 };
    /// <summary>
    /// Indexed by the byte value of eTicketKind (Dragon/Small = 0, Tiger/Big = 1), as are
    /// TICKET_ITEM_NAME and the RateAy entries read below.
    /// </summary>
    public readonly ushort[] TICKET_ITEM_ID = new ushort[]{ 6522, 6521 };
    public readonly ushort[] TICKET_ITEM_NAME = new ushort[] { 30062, 30071 };
    public readonly string SELECTED = "bk013";
    public readonly string NO_SELECT = "bk014";
    public readonly EUISell[] TICKET_TIMES = new EUISell[] { EUISell.TigerOneTime, EUISell.DragonOneTime, EUISell.TigerTenTime, EUISell.DragonTenTime };

    public eUIKind UIKind;
    /// <summary>
    /// One plays the full effect chain for a single attempt; Continuous skips the fly effect and
    /// keeps resending from SendContinuous while ContinuousFlag stays set.
    /// </summary>
    public eGrowItemTime GrowItemTime = eGrowItemTime.One;
    /// <summary>
    /// Reset to Tiger by ReSetGrowTicketKind whenever the screen opens without an explicit ticket
    /// kind; it selects the ticket byte sent by GrowItemProtocal and the sell kind in
    /// GetUISellKind.
    /// </summary>
    public eTicketKind TicketKind = eTicketKind.Tiger;

    public enum eGrowItemTime
    { 
        One,
        Continuous,
    }

    /// <summary>
    /// Small and Big are aliases that share the values of Dragon and Tiger, so a switch over this
    /// enum cannot list both names of one value.
    /// </summary>
    public enum eTicketKind
    { 
        Dragon,
        Tiger,
        Small = Dragon, // Bag: TICKET_ITEM_ID[0] is the small ticket
        Big = Tiger,
    }

    public enum eUIKind
    {
        None,
        GrowItem,
    }

    /// <summary>
    /// Result codes of the latest upgrade, copied in by SetShow and read by ShowEffect,
    /// ShowUpgradeMove and ShowResult.
    /// </summary>
    private List<byte> ShowList = new List<byte>();
    /// <summary>
    /// Looks the selection up by real index rather than by list position, so it still finds the
    /// same item after UpdateGrowItemData rebuilds the list. Cost, need and ticket checks all read
    /// this item.
    /// </summary>
    public ItemInfo ItemInfo { get { return GFunction.GetListRealIdxItem(mDataList, NowSelectItemRealIdx); } }
    public sItemType ItemType(eTicketKind ticketKind) { return Singleton<GData>.Inst.GetItemType(TICKET_ITEM_ID[(byte)ticketKind]); }
    /// <summary>
    /// Sent as a byte with each request; SelectUseGrowValueProtocal is the flag SendContinuous
    /// checks before resending.
    /// </summary>
    public bool SelectUseGrowValue;
    public bool SelectUseGrowValueProtocal;
    /// <summary>
    /// Keeps the continuous loop running; set when a paid continuous request is sent and cleared on
    /// failure or when growth value runs short.
    /// </summary>
    public bool ContinuousFlag;
    /// <summary>
    /// True while requests go through the paid UIConsume path; SendContinuous uses it to pick which
    /// request to resend.
    /// </summary>
    public bool UISell;
    /// <summary>
    /// True when the screen was opened for one bag item, so UpdateGrowItemData inserts that item
    /// again after rebuilding the list.
    /// </summary>
    public bool SelfSelect;
    public bool SequencePlaying;
    /// <summary>
    /// Real index of the selected entry, set to the first list entry when the screen opens.
    /// </summary>
    public ushort NowSelectItemRealIdx;
    /// <summary>
    /// OldPoint and NewPoint hold total battle power before and after SetBattlePoint recounts;
    /// ShowBattlePoint shows their difference.
    /// </summary>
    public uint OldPoint;
    public uint NewPoint;
    public Sequence SequenceSetp;

    /// <summary>
    /// Growable items for mItemKind, filled by ItemSys; an empty list stops the screen from
    /// opening.
    /// </summary>
    List<ItemInfo> mDataList = new List<ItemInfo>();
    int mItemKind;
    /// <summary>
    /// Bag item passed to the single-item overload; GrowItemInsert reuses it whenever SelfSelect is
    /// set.
    /// </summary>
    ushort mItemRealIdx;
    EffectData mEffectFly;
    EffectData mEffectBrilliant;
    EffectData mEffectSuccess;
    EffectData mEffectFail;
    public UI032_GrowItem UI
    {
        get
        {
            return MonoSingleton<UGUIManager>.Inst.GetUIComponent(EUINum.GrowItem) as UI032_GrowItem;
        }
    }

    public int ItemDataCount { get { return mDataList.Count; } }

    #region Event
    /// <summary>
    /// Opens the screen for an item kind and resets the ticket to Tiger. Nothing opens for mounts
    /// or when the list is empty; the first entry becomes the selection, and SelfSelect is cleared
    /// so no bag item is inserted again later.
    /// </summary>
    public void OpenGrowItemUI(int ItemKind)
    {
        if ((ItemSys.eEquipKind)ItemKind == ItemSys.eEquipKind.Mounts)
        {
            return;
        }
        mDataList.Clear();
        mItemKind = ItemKind;
        ReSetGrowTicketKind();
        
        // Any kind in the weapon range maps to the shared Weapon list, so all weapon kinds show
        // the same candidates.
        if (Singleton<ItemSys>.Inst.CheckKindRange(Convert.ToByte(mItemKind),
            ItemSys.eItemKindRange.WeaponRangeStart_101, ItemSys.eItemKindRange.WeaponRangeEnd_109))
        {
            mDataList = Singleton<ItemSys>.Inst.GetGrowItemResult(ItemSys.eEquipKind.Weapon);
        }
        else
        {
            mDataList = Singleton<ItemSys>.Inst.GetGrowItemResult((ItemSys.eEquipKind)mItemKind);
        }
        // With no candidates only a chat message is shown and the page does not open, while
        // mItemKind and the cleared list stay as they are.
        if (mDataList.Count == 0)
        {
            Singleton<GMessage>.Inst.ShowMessage(EMessageType.Chat, GText.Get(21165));
            return;
        }
        ItemInfo info = null;
        if (!GUtil.CheckIndex(mDataList, 0, ref info))
        { 
            return;
        }
        // The selection is set before NextPage so the page reads the right ItemInfo when it
        // builds.
        NowSelectItemRealIdx = info.RealIdx;
        SelfSelect = false;
        MonoSingleton<UGUIManager>.Inst.NextPage(EUINum.GrowItem, 1);
    }

    /// <summary>
    /// Same steps as the kind-only overload, except that the given ticket kind is kept instead of
    /// being reset to Tiger.
    /// </summary>
    public void OpenGrowItemUI(int ItemKind, eTicketKind ticketKind)
    {
        if ((ItemSys.eEquipKind)ItemKind == ItemSys.eEquipKind.Mounts)
        {
            return;
        }
        mDataList.Clear();
        mItemKind = ItemKind;
        TicketKind = ticketKind;

        if (Singleton<ItemSys>.Inst.CheckKindRange(Convert.ToByte(mItemKind),
            ItemSys.eItemKindRange.WeaponRangeStart_101, ItemSys.eItemKindRange.WeaponRangeEnd_109))
        {
            mDataList = Singleton<ItemSys>.Inst.GetGrowItemResult(ItemSys.eEquipKind.Weapon);
        }
        else
        {
            mDataList = Singleton<ItemSys>.Inst.GetGrowItemResult((ItemSys.eEquipKind)mItemKind);
        }
        if (mDataList.Count == 0)
        {
            Singleton<GMessage>.Inst.ShowMessage(EMessageType.Chat, GText.Get(21165));
            return;
        }
        ItemInfo info = null;
        if (!GUtil.CheckIndex(mDataList, 0, ref info))
        {
            return;
        }
        NowSelectItemRealIdx = info.RealIdx;
        SelfSelect = false;
        MonoSingleton<UGUIManager>.Inst.NextPage(EUINum.GrowItem, 1);
    }

    /// <summary>
    /// Opens the screen for one bag item. If the item's equip kind differs from itemKind, it falls
    /// back to the kind-only overload, which leaves SelfSelect false.
    /// </summary>
    public void OpenGrowItemUI(int itemKind,ushort itemRealIdx)
    {
        // 坐骑不适用此種開啟方式
        if ((ItemSys.eEquipKind)itemKind == ItemSys.eEquipKind.Mounts)
        {
            return;
        }
        ItemInfo itemInfo = GFunction.GetBagItemInfoData(itemRealIdx);
        ItemSys.eEquipKind equipKind = Singleton<ItemSys>.Inst.ConverToEquipKind(itemInfo.Kind);
        // UI開啟的類別與該物品類別不相同 便直接以道具類別開啟
        if (itemKind != (int)equipKind)
        {
            OpenGrowItemUI(itemKind);
            return;
        }

        mDataList.Clear();
        mItemRealIdx = itemRealIdx;
        mItemKind = itemKind;
        ReSetGrowTicketKind();
        // 武器ID 101~109 通用於同一類別
        if (Singleton<ItemSys>.Inst.CheckKindRange(Convert.ToByte(mItemKind),
            ItemSys.eItemKindRange.WeaponRangeStart_101, ItemSys.eItemKindRange.WeaponRangeEnd_109))
        {
            mDataList = Singleton<ItemSys>.Inst.GetGrowItemResult(ItemSys.eEquipKind.Weapon);
        }
        else
        {
            mDataList = Singleton<ItemSys>.Inst.GetGrowItemResult((ItemSys.eEquipKind)mItemKind);
        }
        // 成長道具清單為零時 顯示訊息
        if (mDataList.Count == 0)
        {
            Singleton<GMessage>.Inst.ShowMessage(EMessageType.Chat, GText.Get(21165));
            return;
        }

        // The insert runs after the list is fetched and before index 0 is read, so the selection
        // is taken after the insert.
        Singleton<ItemSys>.Inst.GrowItemInsert(mItemRealIdx);
        ItemInfo info = null;
        if (!GUtil.CheckIndex(mDataList,0, ref info))
        {
            return;
        }
        NowSelectItemRealIdx = info.RealIdx;
        // Recorded so that UpdateGrowItemData repeats the GrowItemInsert for mItemRealIdx.
        SelfSelect = true;
        MonoSingleton<UGUIManager>.Inst.NextPage(EUINum.GrowItem, 1);
    }
    #endregion

    /// <summary>
    /// Rebuilds the list from the stored kind without touching NowSelectItemRealIdx, so the
    /// ItemInfo lookup still finds the selection by real index if it is in the new list.
    /// </summary>
    public void UpdateGrowItemData()
    {
        mDataList.Clear();
        // 武器ID 101~109 通用於同一類別
        if (Singleton<ItemSys>.Inst.CheckKindRange(Convert.ToByte(mItemKind),
            ItemSys.eItemKindRange.WeaponRangeStart_101, ItemSys.eItemKindRange.WeaponRangeEnd_109))
        {
            mDataList = Singleton<ItemSys>.Inst.GetGrowItemResult(ItemSys.eEquipKind.Weapon);
        }
        else
        {
            mDataList = Singleton<ItemSys>.Inst.GetGrowItemResult((ItemSys.eEquipKind)mItemKind);
        }
        if (SelfSelect)
        {
            Singleton<ItemSys>.Inst.GrowItemInsert(mItemRealIdx);
        }
    }


    #region Total Data

    /// <summary>
    /// 嘗試取得指定索引的成長強化道具
    /// </summary>
    /// <param name="Idx">指定索引</param>
    /// <param name="Data"> 成長強化道具資訊 包含道具名稱/道具色別/道具圖片ID/道具成長值/道具成長等級限制 </param>
    public bool TryGetData(int Idx, ref ItemInfo Data) { return GUtil.CheckIndex(mDataList, Idx, ref Data); }
    #endregion


    #region UpgradeSys

    /// <summary>
    /// 取得當下的成長等級 
    /// 取得目標成長等級 +1
    /// </summary>
    public byte GetGrowLvIdx(byte growLv, byte colorLv)
    {
        // Returns the next grow level, clamped to the color's cap. Example: growLv 9, colorLv 1
        // gives index 0 and level 10, which meets the cap 10 and stays 10. growLv 10 gives 11,
        // which is clamped back to 10.
        colorLv = GetColorLvIdx(colorLv);        
        growLv += 1;
        // When colorLv is 0 the index wraps to 255, CheckIndex fails, and the level is returned
        // unclamped.
        if (GUtil.CheckIndex(GROW_UP_LIMIT,colorLv) && growLv >= GROW_UP_LIMIT[colorLv])
        {
            growLv = GROW_UP_LIMIT[colorLv];
        }
        return growLv;
    }

    /// <summary>
    /// 道具的色別減1 使其成為順序表
    /// </summary>    
    /// <returns>道具色別-1</returns>
    public byte GetColorLvIdx(byte colorLv)
    {
        // Byte arithmetic is unchecked here, so an input of 0 yields 255 instead of throwing.
        return colorLv -= 1;
    }

    /// <summary>
    /// 成長強化道具的使用銀兩費用
    /// </summary>
    /// <returns>消耗的銀兩</returns>
    public uint GetGrowItemCost()
    {
        // Looks up the grow table at the next level, in the column for the color. Example: ColorLv
        // 3 and GrowLv 4 give column 2 and level 5, so the cost is
        // GetGrowItem(5).GrowDataAy[2].MoneyCost.
        byte colorLv = GrowItemSys.Inst.GetColorLvIdx(GrowItemSys.Inst.ItemInfo.ColorLv);
        byte growLv = GrowItemSys.Inst.GetGrowLvIdx(GrowItemSys.Inst.ItemInfo.GrowLv, GrowItemSys.Inst.ItemInfo.ColorLv);
        return GData.Inst.GetGrowItem(growLv).GrowDataAy[colorLv].MoneyCost;
    }

    /// <summary>
    /// Called by the opening overloads that take no ticket kind, so each fresh open starts on
    /// Tiger.
    /// </summary>
    public void ReSetGrowTicketKind()
    {
        TicketKind = eTicketKind.Tiger;
    }

    /// <summary>
    /// Compares the bag count of the chosen ticket item with the amount RateAy lists for that
    /// ticket at the next grow level; an equal count is enough.
    /// </summary>
    public bool CheckTicketEnough(eTicketKind ticketKind)
    {
        ushort _bagNum = GFunction.GetBagItemTotalNum(TICKET_ITEM_ID[Convert.ToByte(ticketKind)]);
        byte growLv = GrowItemSys.Inst.GetGrowLvIdx(GrowItemSys.Inst.ItemInfo.GrowLv, GrowItemSys.Inst.ItemInfo.ColorLv);        
        byte _itemNum = GData.Inst.GetGrowItem(growLv).RateAy[Convert.ToByte(ticketKind)].ItemNum;
        return _itemNum <= _bagNum;
    }
    /// <summary>
    /// Inclusive: money equal to the cost passes.
    /// </summary>
    public bool CheckMoneyEnough()
    {
        return Singleton<GPlayerData>.Inst.Money >= GetGrowItemCost();        
    }

    public bool CheckGrowValueEnough()
    {
        // Inclusive as well; reads the player's growth value, not the item's.
        return GetGrowNeedValue() <= Singleton<GPlayerData>.Inst.GrowItemValue;
    }

    /// <summary>
    /// 成長走道具所需的成長值
    /// </summary>
    /// <returns>所需成長值</returns>
    public uint GetGrowNeedValue()
    {
        byte colorLv = GrowItemSys.Inst.GetColorLvIdx(GrowItemSys.Inst.ItemInfo.ColorLv);
        byte growLv = GrowItemSys.Inst.GetGrowLvIdx(GrowItemSys.Inst.ItemInfo.GrowLv, GrowItemSys.Inst.ItemInfo.ColorLv);
        // Uses the same table cell as GetGrowItemCost but reads NeedValue instead of MoneyCost.
        return GData.Inst.GetGrowItem(growLv).GrowDataAy[colorLv].NeedValue;
    }

    /// <summary>
    /// 判斷成長道具是不是已經超過成長等級限制
    /// </summary>
    public bool CheckGrowLvLimit()
    {
        byte color = ItemInfo.ColorLv;
        // True while the item is still below its cap. Example: ColorLv 2 has cap 12, so GrowLv 11
        // returns true and GrowLv 12 returns false.
        return GROW_UP_LIMIT[color -= 1] > ItemInfo.GrowLv;
    }

    #endregion

    #region UpgradeProtocol
    /// <summary>
    /// 使用銀兩
    /// </summary>
    public void UseGoldMoneyGrowItem()
    {
        // Asks for the next price of the current sell kind and formats it into the confirmation
        // text before showing the box.
        uint price = Singleton<UIConsumeSys>.Inst.GetUIConsumerNextPrice(GetUISellKind());
        string contect = string.Format(GText.Get(20855), price);

        // SendEvent is the only callback given to the box; confirming it sends the paid request.
        Singleton<GMessage>.Inst.ShowMessageBox(GText.Get(21164),
        contect, null, 0
        , null, 0
        , string.Empty, SendEvent
         , 0, string.Empty, TextAnchor.MiddleCenter);
    }

    /// <summary>
    /// Msgbox 送出協定
    /// </summary>
    /// <param name="Obj">使用Msgbox的Obj</param>
    /// <param name="Num">回傳值</param>
    void SendEvent(GameObject Obj, int Num)
    {
        // Ignores the box's object and return value and always sends.
        SendGoldMoneyGrowItem();
    }

    void SendGoldMoneyGrowItem()
    {
        // Locks the checkbox and both ticket toggles before sending, so the ticket kind and the
        // growth-value choice cannot change while a request is pending.
        UISell = true;
        UI.SetCheckBokInteractable(false);
        UI.SetTigerInteractable(false);
        UI.SetDragInteractable(false);

        if (GrowItemTime == eGrowItemTime.One)
        {
            UI.SetLeftBtnInteractable(false);
            UI.SetRightBtnInteractable(false);
        }
        else
        {
            // In continuous mode the left button stays usable with new text and the loop flag is
            // set; in single mode both buttons are locked.
            ContinuousFlag = true;
            UI.SetLeftBtnText(21314);
            UI.SetRightBtnInteractable(false);
        }

        // The payload is item ID, real index and the growth-value flag. It is staged with
        // SendBufToTemp before Send_UIConsume reads TempBuf. The ticket kind is carried by the
        // sell kind rather than the payload.
        TPacket.PushWord(ItemInfo.ID);
        TPacket.PushWord(ItemInfo.RealIdx);
        TPacket.PushByte(Convert.ToByte(SelectUseGrowValue));
        TPacket.SendBufToTemp();

        // The result comes back through GetGoldMoneyGrowItemResult.
        Singleton<UIConsumeSys>.Inst.Send_UIConsume(GetUISellKind(), TPacket.TempBuf, GetGoldMoneyGrowItemResult);
    }

    void GetGoldMoneyGrowItemResult(bool success, EUISell id)
    {
        // Only failure is handled: it stops the loop, leaves the paid path, restores the left
        // button text and unlocks the controls locked in SendGoldMoneyGrowItem. On success
        // everything stays locked.
        if (!success)
        {
            ContinuousFlag = false;
            UISell = false;
            UI.SetLeftBtnText(20344);
            if (GrowItemTime == eGrowItemTime.One)
            {
                UI.SetLeftBtnInteractable(true);
                UI.SetRightBtnInteractable(true);
            }
            else
            {
                UI.SetRightBtnInteractable(true);
            }
            UI.SetCheckBokInteractable(true);
            UI.SetTigerInteractable(true);
            UI.SetDragInteractable(true);
        }
    }
    EUISell GetUISellKind()
    {
        // Returns only the one-time sell kinds; continuous mode repeats one-time purchases rather
        // than using a multi-time kind.
        if (TicketKind == eTicketKind.Tiger)
        { 
            return EUISell.TigerOneTime;
        }
        return EUISell.DragonOneTime;
    }
    #endregion


    /// <summary>
    /// Subtracts the ticket amount needed at the next grow level from the bag count and returns the
    /// absolute value. Example: bag 7, need 5 gives 2; bag 3, need 5 also gives 2.
    /// </summary>
    public int GetTicketLastNum(eTicketKind ticketKind)
    {
        ushort _bagNum = GFunction.GetBagItemTotalNum(TICKET_ITEM_ID[Convert.ToByte(ticketKind)]);
        byte growLv = GrowItemSys.Inst.GetGrowLvIdx(GrowItemSys.Inst.ItemInfo.GrowLv, GrowItemSys.Inst.ItemInfo.ColorLv);
        byte _itemNum = GData.Inst.GetGrowItem(growLv).RateAy[Convert.ToByte(ticketKind)].ItemNum;

        return Mathf.Abs(_bagNum - _itemNum);
    }
    #region Attributes

    /// <summary>
    /// 取得當下成長道具的屬性名稱
    /// </summary>
    public string[] GetAttributesName()
    {
        // Collects attribute labels in three groups, in order: base attributes, added attributes,
        // then the feature. GetBaseValue and GetUpgradeValue build their values in the same group
        // order.
        List<string> BaseValueResult = new List<string>();
        sSaveItem mItem = Singleton<GPlayerData>.Inst.GetBagItem(ItemInfo.RealIdx);
        sItemType itemType = Singleton<GData>.Inst.GetItemType(ItemInfo.ID);

        // getting BaseValuekind's kind
        for (int i = 0; i < mItem.AttrAy.Length; i++)
        {
            // A base attribute is named only when both the table kind and the item's stored value
            // are nonzero.
            if(itemType.BaseValueAy[i].Kind != 0 && mItem.AttrAy[i] != 0)
                BaseValueResult.Add(GFunction.ItemEffect(itemType.BaseValueAy[i].Kind));
        }
        // getting AddAtt kind
        for (int i = 0; i < itemType.AddAttrAy.Length; i++)
        {
            if(itemType.AddAttrAy[i].Kind != 0)
                BaseValueResult.Add(GFunction.ItemEffect(itemType.AddAttrAy[i].Kind));
        }
        // getting equips' feature kind
        if (itemType.Feature.Value != 0)
        {
            // The feature label depends on the item's kind range; kinds in neither the weapon nor
            // the equip range get no feature label.
            if (Singleton<ItemSys>.Inst.CheckKindRange(itemType.Kind,
            ItemSys.eItemKindRange.WeaponRangeStart_101, ItemSys.eItemKindRange.WeaponRangeEnd_109))
            { 
                BaseValueResult.Add(GText.Get(21312));
            }
            else if(Singleton<ItemSys>.Inst.CheckKindRange(itemType.Kind,
            ItemSys.eItemKindRange.EquipRangeStart_110, ItemSys.eItemKindRange.EquipRangeEnd_115))
            { 
                BaseValueResult.Add(GText.Get(21313));
            }
        }
        return BaseValueResult.ToArray();
    }

    /// <summary>
    /// 取得當下成長道具的屬性值
    /// </summary>
    /// <returns> 基礎屬性</returns>
    public string[] GetBaseValue()
    {
        // Builds display values for the selected item. The loop over AttrAy reads BaseValueAy at
        // the same index, so BaseValueAy must be at least as long as AttrAy.
        List<string> BaseValueResult = new List<string>();
        sSaveItem mItem = Singleton<GPlayerData>.Inst.GetBagItem(ItemInfo.RealIdx);
        sItemType itemType = Singleton<GData>.Inst.GetItemType(ItemInfo.ID);
        
        // 強化等階與成長等階均為零時 回傳表格上的數值
        if (mItem.GrowLv == 0 && mItem.Rank == 0)
        {
            // With grow level and rank both 0, plain table values are listed without
            // GetGrowUpLevel scaling or % formatting, and the method returns early.
            for (int i = 0; i < mItem.AttrAy.Length; i++)
                if(mItem.AttrAy[i] != 0)
                    BaseValueResult.Add(GFunction.GetItemEffectValue(itemType.BaseValueAy[i].Kind, mItem.AttrAy[i], false, 1).ToString());
            for (int i = 0; i < itemType.AddAttrAy.Length; i++)
                if(itemType.AddAttrAy[i].Kind != 0)
                    BaseValueResult.Add(GFunction.GetItemEffectValue(itemType.AddAttrAy[i].Kind, itemType.AddAttrAy[i].Value, false, 1).ToString());
            if(itemType.Feature.Value != 0)
                BaseValueResult.Add(GFunction.GetItemEffectValue(itemType.Feature.Kind, itemType.Feature.Value, false, 1).ToString());
            return BaseValueResult.ToArray();
        }
        // Otherwise each value is scaled by GetGrowUpLevel with the item's grow level, table color
        // and rank, then formatted by GetAutoSlectPercent.
        for (int i = 0; i < mItem.AttrAy.Length; i++)
        {
            if (mItem.AttrAy[i] != 0)
            {
                int AttrResult = GFunction.GetGrowUpLevel(mItem.AttrAy[i], mItem.GrowLv, itemType.ColorLv, mItem.Rank);
                BaseValueResult.Add(GetAutoSlectPercent(itemType.BaseValueAy[i].Kind, GFunction.GetItemEffectValue(itemType.BaseValueAy[i].Kind, AttrResult, true, 1)));
            }
        }
        for (int i = 0; i < itemType.AddAttrAy.Length; i++)
        {
            if (itemType.AddAttrAy[i].Kind != 0)
            {
                int AddAttrResult = GFunction.GetGrowUpLevel(itemType.AddAttrAy[i].Value, mItem.GrowLv, itemType.ColorLv, mItem.Rank);
                BaseValueResult.Add(GetAutoSlectPercent(itemType.AddAttrAy[i].Kind, GFunction.GetItemEffectValue(itemType.AddAttrAy[i].Kind, AddAttrResult, true, 1)));
            }
        }
        if (itemType.Feature.Value != 0)
        {
            int FeatureValue = GFunction.GetGrowUpLevel(itemType.Feature.Value, mItem.GrowLv, itemType.ColorLv, mItem.Rank);
            BaseValueResult.Add(GetAutoSlectPercent(itemType.Feature.Kind, GFunction.GetItemEffectValue(itemType.Feature.Kind, FeatureValue, true, 1)));
        }

        return BaseValueResult.ToArray();
    }

    /// <summary>
    /// 取得晉升後的屬性成長
    /// </summary>
    /// <returns> 晉升後的屬性成長 </returns>
    public string[] GetUpgradeValue()
    {
        List<string> UpgradeValueResult = new List<string>();
        sSaveItem mItem = Singleton<GPlayerData>.Inst.GetBagItem(ItemInfo.RealIdx);
        sItemType itemType = Singleton<GData>.Inst.GetItemType(ItemInfo.ID);
        int newValue = 0;
        // At or over the cap, the fixed count of empty strings is returned instead of deltas.
        if (!CheckGrowLvLimit())
        {
            for (int i = 0; i < DETAILINFO_MAX; i++)
                UpgradeValueResult.Add(string.Empty);
            return UpgradeValueResult.ToArray();
        }
        for (int i = 0; i < mItem.AttrAy.Length; i++)
        {
            if (mItem.AttrAy[i] != 0)
            {
                // The gain is the scaled value at GrowLv + 1 minus the scaled value at GrowLv.
                // Example: if GetGrowUpLevel gives 120 and then 132, the gain 12 goes to
                // GetItemEffectValue and is shown with a leading +.
                newValue = (GFunction.GetGrowUpLevel(mItem.AttrAy[i], Convert.ToByte(mItem.GrowLv + 1), itemType.ColorLv, mItem.Rank)
                    - GFunction.GetGrowUpLevel(mItem.AttrAy[i], mItem.GrowLv, itemType.ColorLv, mItem.Rank));
                UpgradeValueResult.Add(GetAutoSlectPlus(itemType.BaseValueAy[i].Kind, GFunction.GetItemEffectValue(itemType.BaseValueAy[i].Kind, newValue, true, 1)));
            }
        }
        newValue = 0;

        for (int i = 0; i < itemType.AddAttrAy.Length; i++)
        {
            if (itemType.AddAttrAy[i].Kind != 0)
            {
                newValue = (GFunction.GetGrowUpLevel(itemType.AddAttrAy[i].Value, Convert.ToByte(mItem.GrowLv + 1), itemType.ColorLv, mItem.Rank)
                    - GFunction.GetGrowUpLevel(itemType.AddAttrAy[i].Value, mItem.GrowLv, itemType.ColorLv, mItem.Rank));
                UpgradeValueResult.Add(GetAutoSlectPlus(itemType.AddAttrAy[i].Kind, GFunction.GetItemEffectValue(itemType.AddAttrAy[i].Kind, newValue, true, 1)));
            }
        }
        newValue = 0;
        if (itemType.Feature.Value != 0)
        {
            newValue = (GFunction.GetGrowUpLevel(itemType.Feature.Value, Convert.ToByte(mItem.GrowLv + 1), itemType.ColorLv, mItem.Rank)
                - GFunction.GetGrowUpLevel(itemType.Feature.Value, mItem.GrowLv, itemType.ColorLv, mItem.Rank));
            UpgradeValueResult.Add(GetAutoSlectPlus(itemType.Feature.Kind, GFunction.GetItemEffectValue(itemType.Feature.Kind, newValue, true, 1)));
        }

        return UpgradeValueResult.ToArray();
    }
    /// <summary>
    /// 使所需資料能統一化
    /// </summary>    
    string GetValuePlus(float dataValue)
    {
        // Formats the value after a plus sign, so a value of 5 gives "+5".
        return string.Format("+{0}", dataValue);
    }

    /// <summary>
    /// 依照屬性種類來決定是否要補上%
    /// </summary>        
    string GetAutoSlectPlus(byte Kind, float Value)
    {
        string AutoSlect = string.Empty;
        // Kinds 29 and above get a % suffix. Example: kind 30 with value 5 gives "+5%", and kind 3
        // gives "+5".
        if (Kind >= 29 || Kind == 57)
            AutoSlect = string.Format("+{0}%", Value);
        else AutoSlect = GetValuePlus(Value);
        return AutoSlect;
    }

    string GetAutoSlectPercent(byte Kind, float Value)
    {        
        string AutoSlect = string.Empty;
        // Same split without the plus for percent kinds: kind 30 gives "5%", while kind 3 still
        // goes through GetValuePlus and gives "+5".
        if (Kind >= 29 || Kind == 57)
            AutoSlect = string.Format("{0}%", Value);
        else AutoSlect = GetValuePlus(Value);
        return AutoSlect;
    }

    #endregion

    #region UI_Control
    public void SetShow(List<byte> showList) 
    {
        // Copies the items, so later changes to the caller's list do not alter what the effects
        // show.
        ShowList.Clear();
        ShowList.AddRange(showList);
    }
    
    /// <summary>
    /// 成長
    /// </summary>
    public void ShowEffect()
    {
        // Only a single result code starts the effects; any other count leaves ShowList unused and
        // no effect or follow-up request runs.
        if (ShowList.Count == 1)
        {
            if (GrowItemTime == eGrowItemTime.One)
            {
                // Single mode starts with the fly effect, whose callback EffectBrilliant continues
                // the chain.
                mEffectFly = MonoSingleton<EffectSys>.Inst.Play((byte)EShowParticle.NormalUIEffect, (ushort)EffectSys.EffectUI.EUI_UpgradeFly, 0, false, UI.ShowObj.transform, EffectBrilliant);
            }
            else
            {
                ShowContinuous();
            }
        }
    }

    public void SetBattlePoint()
    {
        // Items whose UseIdx is one of these two values skip the power recount; ShowBattlePoint
        // uses the same test, so it never shows points that were not recounted.
        if (ItemInfo.UseIdx == (byte)ItemDefine.PEOPLE_INFOSAVE_AT_TEMPNO ||
            ItemInfo.UseIdx == (byte)ItemDefine.PEOPLE_INFOSAVE_AT_EQUIPMASTER)
        {
            return;
        }
        //戰鬥力計算
        OldPoint = Singleton<GPlayerData>.Inst.GetTotalBattlePoint();
        // OldPoint is read before CountManTemp and NewPoint after it; this must run before
        // SendContinuous for the shown change to be current.
        Singleton<GPlayerData>.Inst.CountManTemp(ItemInfo.UseIdx);
        NewPoint = Singleton<GPlayerData>.Inst.GetTotalBattlePoint();
    }

    public void CancelEffect()
    {
        // Returns all four effects and kills the sequence, so no pending callback can continue the
        // chain. Then the buttons and list are reset if the screen is visible.
        MonoSingleton<EffectSys>.Inst.Return(mEffectFly);
        MonoSingleton<EffectSys>.Inst.Return(mEffectBrilliant);
        MonoSingleton<EffectSys>.Inst.Return(mEffectFail);
        MonoSingleton<EffectSys>.Inst.Return(mEffectSuccess);
        SequenceSetp.Kill(false);
        SequenceSetp = null;
        if (MonoSingleton<UGUIManager>.Inst.IsUIVisible(EUINum.GrowItem))
        {
            UI.ResetAllBtn();
            UI.ScrollRefreshData();
        }
        // ResetSize runs only if a sequence was marked as playing, and the mark is then cleared.
        if (SequencePlaying)
        {
            UI.ResetSize();
            SequencePlaying = false;
        }       
    }

    void EffectBrilliant(EffectData data)
    {
        // A dead effect or a hidden screen ends the chain here, so no result is shown and nothing
        // is resent.
        if (data.IsDead)
        {
            return;
        }
        if (!MonoSingleton<UGUIManager>.Inst.IsUIVisible(EUINum.GrowItem))
        { 
            return;
        }
        // Starts the move animation when every result was a success, then plays the burst. The
        // burst's callback ShowOnce shows the result.
        UI.UpgradeMove(ShowUpgradeMove());
        if (GrowItemTime == eGrowItemTime.One)
        {
            mEffectBrilliant = MonoSingleton<EffectSys>.Inst.Play((byte)EShowParticle.NormalUIEffect, (ushort)EffectSys.EffectUI.EUI_UpgradeBurst, 0, false, UI.ShowObj.transform, ShowOnce);
        }
        else
        { 
            mEffectBrilliant = MonoSingleton<EffectSys>.Inst.Play((byte)EShowParticle.NormalUIEffect, (ushort)EffectSys.EffectUI.EUI_UpgradeBurst, 0, false, UI.ShowObj.transform,2,0, ShowOnce);
        }
    }

    bool ShowUpgradeMove()
    {
        bool showMoveFlag = false;
        List<byte> SuccessList = new List<byte>();
        List<byte> FailList = new List<byte>();
        List<byte> AllFailList = new List<byte>();

        // Sorts the codes into Success, Fail and everything else, which counts as the all-fail
        // group.
        for(int i = 0; i < ShowList.Count; i++)
        {
            if (ShowList[i] == (byte)GrowResult.Success)
                SuccessList.Add(ShowList[i]);
            else if (ShowList[i] == (byte)GrowResult.Fail)
                FailList.Add(ShowList[i]);
            else
                AllFailList.Add(ShowList[i]);
        }
                    
        
        // In either mode the result is true only when at least one code is present and all are
        // Success; mixed or empty lists give false.
        if (GrowItemTime == eGrowItemTime.One)
        {
            if (SuccessList.Count != 0 && FailList.Count == 0 && AllFailList.Count == 0)
            {
                showMoveFlag = true;
            }
            else if (SuccessList.Count == 0 && FailList.Count != 0 && AllFailList.Count == 0)
            {
                showMoveFlag = false;
            }
            else if (SuccessList.Count == 0 && FailList.Count == 0 && AllFailList.Count != 0)
            {
                showMoveFlag = false;
            }
        }
        else
        {
            if (SuccessList.Count != 0 && FailList.Count == 0 && AllFailList.Count == 0)
            {
                showMoveFlag = true;
            }
            else if (SuccessList.Count == 0 && FailList.Count != 0 && AllFailList.Count == 0)
            {
                showMoveFlag = false;
            }
            else if (SuccessList.Count == 0 && FailList.Count == 0 && AllFailList.Count != 0)
            {
                showMoveFlag = false;
            }
        }
        return showMoveFlag;
    }
    /// <summary>
    /// 單次
    /// </summary>
    void ShowOnce(EffectData data)
    {
        if (data.IsDead)
        {
            return;
        }
        ShowResult();
    }
    /// <summary>
    /// 連續
    /// </summary>
    void ShowContinuous()
    {
        if (!MonoSingleton<UGUIManager>.Inst.IsUIVisible(EUINum.GrowItem))
        {
            return;
        }
        UI.UpgradeMove(ShowUpgradeMove());
        ShowResult();
    }

    void ShowResult()
    {
        // Sorts the codes the same way as ShowUpgradeMove; a hidden screen returns before any
        // effect plays.
        List<byte> SuccessList = new List<byte>();
        List<byte> FailList = new List<byte>();
        List<byte> AllFailList = new List<byte>();

        for (int i = 0; i < ShowList.Count; i++)
        {
            if (ShowList[i] == (byte)GrowResult.Success)
                SuccessList.Add(ShowList[i]);
            else if (ShowList[i] == (byte)GrowResult.Fail)
                FailList.Add(ShowList[i]);
            else
                AllFailList.Add(ShowList[i]);
        }
        if (!MonoSingleton<UGUIManager>.Inst.IsUIVisible(EUINum.GrowItem))
        { 
            return;
        }
        if (GrowItemTime == eGrowItemTime.One)
        {
            // Each case plays an effect whose callback is SendContinuous. Mixed codes match no
            // case, so no effect plays and the loop does not continue.
            if (SuccessList.Count != 0 && FailList.Count == 0 && AllFailList.Count == 0)
            {
                mEffectSuccess = MonoSingleton<EffectSys>.Inst.Play((byte)EShowParticle.NormalUIEffect, (ushort)EffectSys.EffectUI.EUI_UpgradeSuccess, 0, false, UI.ShowObj.transform, SendContinuous);
            }
            else if (SuccessList.Count == 0 && FailList.Count != 0 && AllFailList.Count == 0)
            {
                mEffectFail = MonoSingleton<EffectSys>.Inst.Play((byte)EShowParticle.NormalUIEffect, (ushort)EffectSys.EffectUI.EUI_UpgradeFail, 0, false, UI.ShowObj.transform, SendContinuous);
            }
            else if (SuccessList.Count == 0 && FailList.Count == 0 && AllFailList.Count != 0)
            {
                mEffectFail = MonoSingleton<EffectSys>.Inst.Play((byte)EShowParticle.NormalUIEffect, (ushort)EffectSys.EffectUI.EUI_UpgradeFail, 0, false, UI.ShowObj.transform, SendContinuous);
                // For the other-code group, the chat message includes how many such codes came
                // back.
                Singleton<GMessage>.Inst.ShowMessage(EMessageType.Chat, string.Format(GText.Get(20850), AllFailList.Count));
            }
        }
        else
        {
            if (SuccessList.Count != 0 && FailList.Count == 0 && AllFailList.Count == 0)
            {
                mEffectSuccess = MonoSingleton<EffectSys>.Inst.Play((byte)EShowParticle.NormalUIEffect, (ushort)EffectSys.EffectUI.EUI_UpgradeSuccess, 0, false, UI.ShowObj.transform, 2, 0, SendContinuous);
            }
            else if (SuccessList.Count == 0 && FailList.Count != 0 && AllFailList.Count == 0)
            {
                mEffectFail = MonoSingleton<EffectSys>.Inst.Play((byte)EShowParticle.NormalUIEffect, (ushort)EffectSys.EffectUI.EUI_UpgradeFail, 0, false, UI.ShowObj.transform, 2, 0, SendContinuous);
            }
            else if (SuccessList.Count == 0 && FailList.Count == 0 && AllFailList.Count != 0)
            {
                mEffectFail = MonoSingleton<EffectSys>.Inst.Play((byte)EShowParticle.NormalUIEffect, (ushort)EffectSys.EffectUI.EUI_UpgradeFail, 0, false, UI.ShowObj.transform, 2, 0, SendContinuous);
                Singleton<GMessage>.Inst.ShowMessage(EMessageType.Chat, string.Format(GText.Get(20850), AllFailList.Count));
            }
        }
    }

    void ShowBattlePoint()
    {
        // Shows the OldPoint to NewPoint change recorded by SetBattlePoint.
        if (ItemInfo.UseIdx == (byte)ItemDefine.PEOPLE_INFOSAVE_AT_TEMPNO ||
            ItemInfo.UseIdx == (byte)ItemDefine.PEOPLE_INFOSAVE_AT_EQUIPMASTER)
        {
            return;
        }
        //戰鬥力升降
        Singleton<ShowSys>.Inst.AddPowerStep(OldPoint, NewPoint);
        Singleton<ShowSys>.Inst.Show();
    }

    void SendContinuous(EffectData data)
    {
        // Runs after a result effect ends. A dead effect stops everything, including the unlock in
        // single mode.
        if (data.IsDead)
        {
            return;
        }
        //戰鬥力升降不管有沒有都show
        ShowBattlePoint();
        if (GrowItemTime == eGrowItemTime.Continuous)
        {
            // When growth value is used and no longer covers the next level, the loop ends with a
            // hint and the buttons are reset.
            if (SelectUseGrowValueProtocal && !CheckGrowValueEnough())
            {
                GFunction.NotEnoughHint(ItemSys.eItemValueKind.GrowValue_42);
                ContinuousFlag = false;
                UISell = false;
                UI.ResetAllBtn();
                return;
            }
            // Resends by the same path as before: paid when UISell is set, otherwise the ticket
            // request.
            if (ContinuousFlag)
            {
                if (UISell)
                {
                    SendGoldMoneyGrowItem();
                }
                else
                {
                    GrowItemProtocal();
                }
            }
        }
        else
        {
            // Single mode ends here by unlocking every control that sending locked.
            UI.SetRightBtnInteractable(true);
            UI.SetLeftBtnInteractable(true);
            UI.SetCheckBokInteractable(true);
            UI.SetTigerInteractable(true);
            UI.SetDragInteractable(true);
        }
    }

    public void GrowItemProtocal()
    {
        // Payload order: item ID, real index, ticket kind, growth-value flag, then a constant 1
        // byte. It is pushed right before SendMsg, and this method itself locks no UI.
        TPacket.PushWord(ItemInfo.ID);
        TPacket.PushWord(ItemInfo.RealIdx);
        TPacket.PushByte(Convert.ToByte(TicketKind));
        TPacket.PushByte(Convert.ToByte(SelectUseGrowValue));
        TPacket.PushByte(1);

        // Sent on the GITEM service with the UPGRADE id; this method registers no result callback.
        GSocket.SendMsg((byte)SERVICE_ID.GITEM, (byte)GITEM_ID.UPGRADE, true, null);
    }
    #endregion


}
