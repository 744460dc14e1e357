using System;
using System.Collections.Generic;
using MyIails;

/// <summary>
/// The bag and items: what the server says about the bag's slots and the role's values, and the
/// replies to using items, wearing equipment, compounding, growing and melting. Requests and their
/// replies share numbers; the bag and value messages are sent unasked, after login and after each
/// change (a reply comes after the changes it caused).
/// </summary>
public static partial class NetMsgRegister
{
    public const byte MSG_ITEM = eGameRule.eGR_FUNC_BAG;
    public const byte SUB_BAG_ITEMS = 1;            // 003-001 bag slots that changed (all of them at login)
    public const byte SUB_ROLE_VALUES = 2;          // 003-002 role values (money, coins...) that changed
    public const byte SUB_USE_ITEM = 3;             // 003-003 use an item
    public const byte SUB_SELL = 4;                 // 003-004 sell bag items to a store
    public const byte SUB_WEAR_EQUIP = 5;           // 003-005 wear / take off equipment
    public const byte SUB_COMPOUND = 26;            // 003-026 compound (UI091) and open light (UI133)
    public const byte SUB_PORTABLE = 35;            // 003-035 a portable item was used: what it opens
    public const byte SUB_COLLECTION = 60;          // 003-060 hand in collection materials
    const byte UI_EQUIP_GROW = 133;                 // EquipGrowSys sends its open light as UI 133

    static void RegisterItems(TNetMessageProc[,] procs)
    {
        Buf(procs, MSG_ITEM, SUB_BAG_ITEMS, Rec_BagItems);
        Buf(procs, MSG_ITEM, SUB_ROLE_VALUES, Rec_RoleValues);
        Buf(procs, MSG_ITEM, SUB_USE_ITEM, Rec_UseItem);
        Buf(procs, MSG_ITEM, SUB_WEAR_EQUIP, Rec_WearEquip);
        Buf(procs, MSG_ITEM, SUB_COMPOUND, Rec_Compound);
        Buf(procs, MSG_ITEM, SUB_COLLECTION, Rec_Collection);
        Buf(procs, (byte)SERVICE_ID.GITEM, (byte)GITEM_ID.UPGRADE, Rec_GrowItem);
        Buf(procs, (byte)CG_CMD.ITEM, (byte)CG_ITEM_CMD.MELT_REQ, Rec_MeltEquip);
        Buf(procs, MSG_ITEM, SUB_SELL, Rec_Sell);
        Buf(procs, MSG_ITEM, SUB_PORTABLE, (ref ByteArray b) => Singleton<BagSys>.Inst.ProcessPortable((BagSys.ePorableItemKind)TPacket.GetBufToByte(ref b)));
        Buf(procs, (byte)CG_CMD.ITEM, (byte)CG_ITEM_CMD.EXCHANGE_ITEM_INQUIRY_REQ, Rec_ExchangeInquiry);
        Buf(procs, (byte)CG_CMD.MELT, (byte)CG_MELT_CMD.WARRIOR_REQ, Rec_MeltWarrior);
    }

    /// <summary>
    /// 003-001: [byte gained][word count] then each slot: [word realIdx][sSaveItem]; an ID of 0
    /// empties the slot. Slots filled when gained is 1 get the new marker. A visible bag is
    /// redrawn.
    /// </summary>
    public static void Rec_BagItems(ref ByteArray buf)
    {
        bool gained = TPacket.GetBufToByte(ref buf) == 1;
        ushort count = TPacket.GetBufToWord(ref buf);
        GPlayerData player = Singleton<GPlayerData>.Inst;
        ItemSys items = Singleton<ItemSys>.Inst;
        for (int i = 0; i < count; i++)
        {
            ushort idx = TPacket.GetBufToWord(ref buf);
            sSaveItem item = new sSaveItem(true);
            if (!TPacket.GetBufToType(ref buf, ref item))
                break;
            if (!GUtil.CheckIndex(player.GetBagItemAy, idx))
            {
                D.error("Bag slot out of range: " + idx);
                continue;
            }
            if (item.ID == 0)
            {
                player.SetBagItem(idx, new sSaveItem(true));
                items.RemoveItemData(idx);
                continue;
            }
            if (gained && player.GetBagItem(idx).ID != item.ID)
                items.AddNewItem(idx);
            player.SetBagItem(idx, item);
            items.UpdateItemData(item, idx);
        }
        if (MonoSingleton<UGUIManager>.Inst.IsUIVisible(EUINum.Bag))
        {
            Singleton<BagSys>.Inst.BagUI.ItemUpDate();
            Singleton<BagSys>.Inst.BagUI.UpDateBagNum();
        }
    }

    /// <summary>
    /// 003-002: [byte count] then each: [byte value kind (ItemSys.eItemValueKind)][dword value].
    /// </summary>
    static void Rec_RoleValues(ref ByteArray buf)
    {
        byte count = TPacket.GetBufToByte(ref buf);
        GPlayerData player = Singleton<GPlayerData>.Inst;
        for (int i = 0; i < count; i++)
        {
            ItemSys.eItemValueKind kind = (ItemSys.eItemValueKind)TPacket.GetBufToByte(ref buf);
            uint value = TPacket.GetBufToDWord(ref buf);
            switch (kind)
            {
                case ItemSys.eItemValueKind.GoldMoney_1: player.GoldMoney = value; break;
                case ItemSys.eItemValueKind.Money_3: player.Money = value; break;
                case ItemSys.eItemValueKind.Bouns_4: player.Bonus = value; break;
                case ItemSys.eItemValueKind.ActivityCoin_5: player.ActivityCoin = value; break;
                case ItemSys.eItemValueKind.Honor_27: player.HonorCoin = value; break;
                case ItemSys.eItemValueKind.PKCoin_28: player.PKCoin = value; break;
                case ItemSys.eItemValueKind.GrowValue_42: player.GrowItemValue = value; break;
                case ItemSys.eItemValueKind.SoulStone_49: player.SoulStone = value; break;
                case ItemSys.eItemValueKind.Exp_6: player.ExpPoolValue = value; break;
                case ItemSys.eItemValueKind.SkillBook_26: player.SkillPoint = value; break;
                case ItemSys.eItemValueKind.BagSapce_38: player.ReSetBagNum((ushort)value); break;
                default: D.warn("Role value kind not kept: " + kind); break;
            }
        }
        RedrawMainScreen(false);
    }

    /// <summary>
    /// The main screen's labels redrawn (when it is loaded) as the systems that change the role's
    /// values do (MagicBoxSys, PowerSys); recount: the battle point is counted again too.
    /// </summary>
    static void RedrawMainScreen(bool recount)
    {
        UI002_Main main = MonoSingleton<UGUIManager>.Inst.GetUIComponent(2) as UI002_Main;
        if (main)
            main.RefreshMainUIShowInfo(recount);
    }

    /// <summary>
    /// Why a request of this file failed: 2 not enough (items, money), 3 not usable, 4 bag full,
    /// other codes by number.
    /// </summary>
    static void ShowItemError(byte result)
    {
        switch (result)
        {
            case 2: Singleton<GMessage>.Inst.ShowMessage(EMessageType.MiddleTextAutoFade, GText.Get(28040u)); break;
            case 3: Singleton<GMessage>.Inst.ShowMessage(EMessageType.MiddleTextAutoFade, GText.Get(20541u)); break;
            case 4: Singleton<GMessage>.Inst.ShowMessage(EMessageType.MiddleTextAutoFade, GText.Get(28008u)); break;
            default: Singleton<GMessage>.Inst.ShowMessage(EMessageType.Tip_Mini, string.Format(GText.Get(980073), result)); break;
        }
    }

    /// <summary>
    /// 003-003: [byte result] 1 the item was used (its slots and gains came before), else why not.
    /// </summary>
    static void Rec_UseItem(ref ByteArray buf)
    {
        byte result = TPacket.GetBufToByte(ref buf);
        if (result != 1)
        {
            ShowItemError(result);
            return;
        }
        Singleton<BagSys>.Inst.ShowItemUseHint();
        Singleton<BagSys>.Inst.ShowItemEffectHint();
    }

    /// <summary>
    /// 003-005: [byte result] 1 the server wears what was sent: the sent state becomes the
    /// baseline. Else the server's bag slots (sent before) undo what the client showed.
    /// </summary>
    static void Rec_WearEquip(ref ByteArray buf)
    {
        byte result = TPacket.GetBufToByte(ref buf);
        if (result == 1)
        {
            Singleton<BagSys>.Inst.ResetWarriorEquipData();
            return;
        }
        Singleton<BagSys>.Inst.ClearWarriorEquipData();
        Singleton<ItemSys>.Inst.InitData();
        ShowItemError(result);
    }

    /// <summary>
    /// 003-026: [byte ui][byte result][word compound ID]; on success the screen that asked
    /// (UI091 compound, UI133 open light) shows the outcome.
    /// </summary>
    static void Rec_Compound(ref ByteArray buf)
    {
        byte ui = TPacket.GetBufToByte(ref buf);
        byte result = TPacket.GetBufToByte(ref buf);
        TPacket.GetBufToWord(ref buf);
        if (result != 1)
        {
            ShowItemError(result);
            if (ui == UI_EQUIP_GROW && MonoSingleton<UGUIManager>.Inst.IsUIVisible(UI_EQUIP_GROW))
            {
                Singleton<EquipGrowSys>.Inst.EquipGrowUI.CancelEffect();
                Singleton<EquipGrowSys>.Inst.EquipGrowUI.SetMainBtnInteractable(true);
            }
            return;
        }
        if (ui == (byte)EUINum.CompoundItem)
            Singleton<CompoundItemSys>.Inst.ServerReturnUpdateUI();
        else if (ui == UI_EQUIP_GROW && MonoSingleton<UGUIManager>.Inst.IsUIVisible(UI_EQUIP_GROW))
            Singleton<EquipGrowSys>.Inst.EquipGrowUI.ShowEffect();
    }

    /// <summary>
    /// 003-060: [word flag the hand-in set, 0 none] then CollectionSys's [byte result]; the
    /// flag is kept before the screen redraws with it.
    /// </summary>
    static void Rec_Collection(ref ByteArray buf)
    {
        ushort flag = TPacket.GetBufToWord(ref buf);
        if (flag != 0)
            Singleton<GPlayerData>.Inst.AddFlag(flag);
        Singleton<CollectionSys>.Inst.Protocol_Rec(ref buf);
    }

    /// <summary>
    /// 030-001: [byte count] then one GrowResult a try (255: the try could not be made). The grown
    /// item came before in 003-001.
    /// </summary>
    static void Rec_GrowItem(ref ByteArray buf)
    {
        byte count = TPacket.GetBufToByte(ref buf);
        List<byte> results = new List<byte>(count);
        for (int i = 0; i < count; i++)
            results.Add(TPacket.GetBufToByte(ref buf));

        GrowItemSys grow = Singleton<GrowItemSys>.Inst;
        grow.SetShow(results);
        grow.UpdateGrowItemData();
        if (!MonoSingleton<UGUIManager>.Inst.IsUIVisible(EUINum.GrowItem))
            return;
        grow.SetBattlePoint();
        grow.UI.RefreshData();
        grow.ShowEffect();
    }

    /// <summary>
    /// 022-001: [byte result][byte count] then what the melted items gave: [word item ID][dword num].
    /// </summary>
    static void Rec_MeltEquip(ref ByteArray buf)
    {
        byte result = TPacket.GetBufToByte(ref buf);
        ShowMelted(result, ReadPrize(ref buf).ToArray());
    }

    /// <summary>
    /// What a melting gave (equipment or warriors): shown on 1, with the effect while the
    /// melting screen is up; else the item error.
    /// </summary>
    static void ShowMelted(byte result, sPrizeReward[] rewards)
    {
        if (result != 1)
        {
            ShowItemError(result);
            return;
        }
        MeltingSys melting = Singleton<MeltingSys>.Inst;
        melting.ShowItemDisplay(rewards);
        if (MonoSingleton<UGUIManager>.Inst.IsUIVisible(EUINum.WarriorMulti))
        {
            melting.PlayEffect();
            melting.MeltingUI.UISwitch.RefreshData();
        }
    }

    /// <summary>
    /// 003-004: [byte result] 1 sold (the slots and the money came before). A selection split
    /// over two requests sends its rest now; else the store's sell page shows the gain and is
    /// cleared. StoreSys.SoldOutFlag lets the next sale go.
    /// </summary>
    static void Rec_Sell(ref ByteArray buf)
    {
        byte result = TPacket.GetBufToByte(ref buf);
        StoreSys store = Singleton<StoreSys>.Inst;
        if (result == 1 && store.CheckOverLimit())
        {
            store.SoldOutProtocalLast();
            store.ClearSoldOut();
            return;
        }
        store.SoldOutFlag = false;
        store.ClearSoldOut();
        if (result != 1)
            ShowItemError(result);
        if (!MonoSingleton<UGUIManager>.Inst.IsUIVisible(EUINum.Store))
        {
            Singleton<BagSys>.Inst.ClearMultiSelect();
            return;
        }
        if (result == 1)
            store.UI.ShowGetSoldOutText();
        store.UI.RefreshCurrencyInfo();
        if (MonoSingleton<UGUIManager>.Inst.IsUIVisible(EUINum.Bag))
            Singleton<BagSys>.Inst.BagUI.SelectBoxUpDate();
    }

    /// <summary>
    /// 022-002: [byte result] the melting screen's exchange query; the goods came before in
    /// 003-034. On 1 the exchange store opens (or redraws).
    /// </summary>
    static void Rec_ExchangeInquiry(ref ByteArray buf)
    {
        if (TPacket.GetBufToByte(ref buf) == 1)
            Singleton<MeltingSys>.Inst.GetExcangeDataSuccess();
    }

    /// <summary>
    /// 021-001: [byte result][byte count] then each melted warrior's [byte idx], then [byte count]
    /// and what they gave: [word item ID][dword num] (soul stones, then experience). The warriors
    /// leave the role; their equipment came back to the bag before.
    /// </summary>
    static void Rec_MeltWarrior(ref ByteArray buf)
    {
        byte result = TPacket.GetBufToByte(ref buf);
        byte count = TPacket.GetBufToByte(ref buf);
        GPlayerData player = Singleton<GPlayerData>.Inst;
        for (int i = 0; i < count; i++)
            player.SetWarrior(GConst.MainRole, TPacket.GetBufToByte(ref buf), new sSaveMan(true));
        ShowMelted(result, ReadPrize(ref buf).ToArray());
    }

    /// <summary>
    /// 003-052 eRec_NewCard: [byte card index]; the card's flag (what CardSys.IsHaveCard reads) is
    /// set before CardSys takes the card in.
    /// </summary>
    static void Rec_NewCard(ref TNetMsg Msg)
    {
        ByteArray peek = Msg.Value;
        sCardType card = Singleton<GData>.Inst.GetCardData(TPacket.GetBufToByte(ref peek));
        if (card.Index > 0)
            Singleton<GPlayerData>.Inst.AddFlag(card.Flag);
        Singleton<CardSys>.Inst.RecMsg_001(ref Msg);
    }
}
