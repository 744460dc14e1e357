// Stand-in for the game's server: items requests.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MyIails;

/// <summary>
/// The bag and items: the bag at login (003-001), using items (003-003), selling to a store
/// (003-004), wearing equipment (003-005), compounding and opening light (003-026), melting
/// equipment (022-001) and warriors (021-001), the exchange query (022-002), handing in collection
/// materials (003-060), growing items (030-001), warrior cards (003-052) and the magic box
/// (004-040), answered in the layouts NetMsgRegister.Items reads. The bag is the role's one bag
/// the shop fills (ShopState.Bag); recipes, collection rows, grow levels, cards and warriors come
/// from the shipped tables (LoadItemData). Every change goes to the client as the changed slots
/// (003-001), values (003-002) and role counts (012-xxx) before the reply.
/// </summary>
public sealed partial class GameServer
{
    sealed class ItemState
    {
        public Dictionary<byte, uint> Values = new Dictionary<byte, uint>();   // value kinds beside money and gold
        public HashSet<ushort> Flags = new HashSet<ushort>();
        public Dictionary<int, ushort> Worn = new Dictionary<int, ushort>();    // warrior * 256 + equip slot -> bag idx
        public bool Started;
        public SortedDictionary<byte, sSaveMan> Warriors = new SortedDictionary<byte, sSaveMan>();  // beside the main one
        public Dictionary<byte, ushort> CardExp = new Dictionary<byte, ushort>();
        public byte[] CardEquips = new byte[CardSys.Max_CardEquip];
        public int MagicGiven;                                                   // magic box steps paid since it opened
        public byte[] CollectionCounts = new byte[50];                           // resets of each ResetIdx 1..100 on CollectionDay, two 4-bit counts a byte
        public DateTime CollectionDay;
    }

    /// <summary>
    /// The prize (PrizeType row) a new role's bag starts with, 0 none; LoadItemData takes
    /// START_PRIZE when the data has it.
    /// </summary>
    public ushort StartPrize;
    const ushort START_PRIZE = 5000;

    readonly Dictionary<Role, ItemState> mItemState = new Dictionary<Role, ItemState>();
    Dictionary<ushort, sCompoundItem> mCompounds = new Dictionary<ushort, sCompoundItem>();
    Dictionary<ushort, sCollection> mCollections = new Dictionary<ushort, sCollection>();
    Dictionary<byte, sGrowItem> mGrowItems = new Dictionary<byte, sGrowItem>();
    Dictionary<byte, sCardType> mCards = new Dictionary<byte, sCardType>();
    Dictionary<byte, sCardCombin> mCombins = new Dictionary<byte, sCardCombin>();
    Dictionary<ushort, sWarriorType> mWarriorTypes = new Dictionary<ushort, sWarriorType>();
    Dictionary<ushort, sPrestigeExpType> mPrestige = new Dictionary<ushort, sPrestigeExpType>();

    const byte OK = 1, NOT_ENOUGH = 2, NOT_USABLE = 3, BAG_FULL = 4, NO_VIP = 5, DONE_BEFORE = 3;
    const byte NOT_WORN = 255;
    const byte COLLECTION_RESETS = 2;   // the most resets of a collection's rows a day


    /// <summary>
    /// Reads the recipes, collection rows, grow levels, cards, warriors and their experience from
    /// ASSETS/Data (item types and prizes come with LoadShopData).
    /// </summary>
    public void LoadItemData(string assets)
    {
        string dir = Path.Combine(assets, "Data");
        Func<string, byte[]> read = name => File.ReadAllBytes(Path.Combine(dir, name + ".bytes"));
        mCompounds = StructReader.ReadsCompoundItemArray(read("CompoundItem")).ToDictionary(x => x.ID);
        mCollections = StructReader.ReadsCollectionArray(read("Collection")).ToDictionary(x => x.Idx);
        mGrowItems = StructReader.ReadsGrowItemArray(read("GrowItem")).ToDictionary(x => x.Lv);
        mCards = StructReader.ReadsCardTypeArray(read("CardType")).ToDictionary(x => x.Index);
        mCombins = StructReader.ReadsCardCombinArray(read("CardCombin")).ToDictionary(x => x.Index);
        mWarriorTypes = StructReader.ReadsWarriorTypeArray(read("WarriorType")).ToDictionary(x => x.ID);
        mPrestige = StructReader.ReadsPrestigeExpTypeArray(read("PrestigeExpType")).ToDictionary(x => x.Level);
        if (mPrizes.ContainsKey(START_PRIZE))
            StartPrize = START_PRIZE;
    }

    /// <summary>
    /// Puts num of an item in a role's bag, as a gain the client marks new (for tests and other
    /// parts that give items); a value kind (activity coin, honor...) is added to the role's value,
    /// as a prize pays it, but gold is never given (false).
    /// </summary>
    public bool GiveItem(string account, ushort itemID, int num)
    {
        lock (mLock)
        {
            Account a;
            if (!mAccounts.TryGetValue(account, out a) || a.Role == null || itemID == (ushort)ItemSys.eItemValueKind.GoldMoney_1)
                return false;
            if (IsValueKind(itemID))
            {
                SetValue(a.Role, (byte)itemID, ValueOf(a.Role, (byte)itemID) + (uint)num);
                return true;
            }
            return AddToBag(a.Role, BagOf(a.Role), itemID, num, new List<ushort>());
        }
    }

    /// <summary>
    /// The role's record in one of the per-role tables, made on first use.
    /// </summary>
    static T StateOf<T>(Dictionary<Role, T> states, Role role) where T : new()
    {
        T st;
        if (!states.TryGetValue(role, out st))
            states.Add(role, st = new T());
        return st;
    }

    ShopState BagOf(Role role) => StateOf(mShop, role);

    ItemState ItemsOf(Role role) => StateOf(mItemState, role);

    bool HandleItems(Session s, byte m, byte sub, ref ByteArray buf)
    {
        Role role = s.Account != null ? s.Account.Role : null;
        if (role == null)
            return false;
        switch (m * 256 + sub)
        {
            case NetMsgRegister.MSG_ITEM * 256 + NetMsgRegister.SUB_USE_ITEM: UseItem(s, role, ref buf); return true;
            case NetMsgRegister.MSG_ITEM * 256 + NetMsgRegister.SUB_WEAR_EQUIP: WearEquip(s, role, ref buf); return true;
            case NetMsgRegister.MSG_ITEM * 256 + NetMsgRegister.SUB_COMPOUND: Compound(s, role, ref buf); return true;
            case NetMsgRegister.MSG_ITEM * 256 + NetMsgRegister.SUB_COLLECTION: Collection(s, role, ref buf); return true;
            case (byte)CG_CMD.ITEM * 256 + (byte)CG_ITEM_CMD.MELT_REQ: MeltEquip(s, role, ref buf); return true;
            case NetMsgRegister.MSG_ITEM * 256 + NetMsgRegister.SUB_SELL: Sell(s, role, ref buf); return true;
            case (byte)CG_CMD.ITEM * 256 + (byte)CG_ITEM_CMD.EXCHANGE_ITEM_INQUIRY_REQ:
                // The goods on offer (003-034), then the answer that opens the exchange store.
                ExchangeList(s, BagOf(role), false);
                Send(s, (byte)CG_CMD.ITEM, (byte)CG_ITEM_CMD.EXCHANGE_ITEM_INQUIRY_REQ, new Reply().Byte(OK));
                return true;
            case (byte)CG_CMD.MELT * 256 + (byte)CG_MELT_CMD.WARRIOR_REQ: MeltWarriors(s, role, ref buf); return true;
            case (byte)SERVICE_ID.GITEM * 256 + (byte)GITEM_ID.UPGRADE: GrowItem(s, role, ref buf); return true;
            case NetMsgRegister.MSG_ITEM * 256 + (byte)NetSubMsgType.CSMSG_WARRIORCARD: Card(s, role, ref buf); return true;
            case 4 * 256 + 40: MagicBox(s, role, ref buf); return true;
        }
        return false;
    }

    #region bag and values

    /// <summary>
    /// 003-001 with every filled slot of the role's bag, and 003-002 with the values kept here
    /// that the role data does not carry (sent after the role data).
    /// </summary>
    void SendBag(Session s)
    {
        ShopState st = BagOf(s.Account.Role);
        ItemState items = ItemsOf(s.Account.Role);
        if (!items.Started)
        {
            items.Started = true;
            if (StartPrize != 0)
                GivePrize(s.Account.Role, st, StartPrize, 1, new List<ushort>(), new List<byte>());
        }
        SendSlots(s, st, st.Bag.Keys.OrderBy(x => x).ToList(), false);
        SendValues(s, s.Account.Role, ItemsOf(s.Account.Role).Values.Keys);
        SendCards(s, items);
    }

    void SendSlots(Session s, ShopState st, List<ushort> changed, bool gained)
    {
        List<ushort> slots = changed.Distinct().ToList();
        Reply r = new Reply().Byte((byte)(gained ? 1 : 0)).Word((ushort)slots.Count);
        WriteSlots(r, st, slots);
        Send(s, NetMsgRegister.MSG_ITEM, NetMsgRegister.SUB_BAG_ITEMS, r);
    }

    uint ValueOf(Role role, byte kind)
    {
        if (kind == (byte)ItemSys.eItemValueKind.GoldMoney_1) return role.GoldMoney;
        if (kind == (byte)ItemSys.eItemValueKind.Money_3) return role.Money;
        if (kind == (byte)ItemSys.eItemValueKind.BagSapce_38) return role.BagNum;
        uint v;
        return ItemsOf(role).Values.TryGetValue(kind, out v) ? v : 0;
    }

    void SetValue(Role role, byte kind, uint value)
    {
        if (kind == (byte)ItemSys.eItemValueKind.GoldMoney_1) role.GoldMoney = value;
        else if (kind == (byte)ItemSys.eItemValueKind.Money_3) role.Money = value;
        else ItemsOf(role).Values[kind] = value;
    }

    void SendValues(Session s, Role role, IEnumerable<byte> kinds)
    {
        List<byte> list = kinds.Distinct().ToList();
        if (list.Count == 0)
            return;
        Reply r = new Reply().Byte((byte)list.Count);
        foreach (byte k in list)
            r.Byte(k).DWord(ValueOf(role, k));
        Send(s, NetMsgRegister.MSG_ITEM, NetMsgRegister.SUB_ROLE_VALUES, r);
    }

    /// <summary>
    /// Value kinds (money, coins...) are item IDs of ItemSys.eItemValueKind.
    /// </summary>
    static bool IsValueKind(ushort itemID)
    {
        return Enum.IsDefined(typeof(ItemSys.eItemValueKind), (int)itemID);
    }

    bool IsEquip(ushort itemID)
    {
        sItemType t;
        return mItemTypes.TryGetValue(itemID, out t)
            && t.Kind >= (byte)ItemSys.eItemKindRange.WeaponRangeStart_101 && t.Kind <= (byte)ItemSys.eItemKindRange.EquipRangeEnd_115;
    }

    /// <summary>
    /// How many of an item the role holds unworn (equipment counts one a slot).
    /// </summary>
    int Held(ShopState st, ushort itemID)
    {
        return st.Bag.Values.Where(x => x.ID == itemID && x.UseIdx == NOT_WORN).Sum(x => (int)x.NumStack);
    }

    /// <summary>
    /// Takes num of an item, unworn, from the fullest-last stacks first; false (nothing taken) when
    /// there are not so many.
    /// </summary>
    bool TakeFromBag(ShopState st, ushort itemID, int num, List<ushort> changed)
    {
        if (Held(st, itemID) < num)
            return false;
        foreach (ushort idx in st.Bag.Where(x => x.Value.ID == itemID && x.Value.UseIdx == NOT_WORN)
            .OrderBy(x => x.Value.NumStack).Select(x => x.Key).ToList())
        {
            if (num == 0)
                break;
            sSaveItem it = st.Bag[idx];
            int take = Math.Min(num, it.NumStack);
            it.NumStack -= (byte)take;
            num -= take;
            if (it.NumStack == 0) st.Bag.Remove(idx); else st.Bag[idx] = it;
            changed.Add(idx);
        }
        return true;
    }

    /// <summary>
    /// Gives what a prize row holds, times count: experience (as GiveRewards) and value kinds to the
    /// role, items to the bag. False (nothing given) when the items do not fit.
    /// </summary>
    bool GivePrize(Role role, ShopState st, ushort prizeID, int count, List<ushort> changed, List<byte> values)
    {
        sPrizeType prize;
        if (!mPrizes.TryGetValue(prizeID, out prize))
            return false;
        Dictionary<ushort, sSaveItem> before = new Dictionary<ushort, sSaveItem>(st.Bag);
        List<ushort> put = new List<ushort>();
        foreach (sPrizeReward one in prize.Reward.Where(x => x.ItemID != 0 && !IsValueKind(x.ItemID) && !IsExp(x.ItemID)))
        {
            if (!AddToBag(role, st, one.ItemID, (int)one.Num * count, put))
            {
                st.Bag.Clear();
                foreach (KeyValuePair<ushort, sSaveItem> kv in before)
                    st.Bag.Add(kv.Key, kv.Value);
                return false;
            }
        }
        foreach (sPrizeReward one in prize.Reward.Where(x => IsValueKind(x.ItemID)))
        {
            SetValue(role, (byte)one.ItemID, ValueOf(role, (byte)one.ItemID) + one.Num * (uint)count);
            values.Add((byte)one.ItemID);
        }
        foreach (sPrizeReward one in prize.Reward.Where(x => IsExp(x.ItemID)))
            AddExp(role, one.Num * (uint)count);
        changed.AddRange(put);
        return true;
    }

    static bool IsExp(ushort itemID)
    {
        return itemID == BattleResultSys.EXP_ITEM_ID || itemID == BattleResultSys.EXP_FORMULA;
    }

    #endregion

    #region 003-003 use an item

    /// <summary>
    /// 003-003 [word item ID][word num]: a value item adds its first base value (kind, UpBound a
    /// piece; the magic box's kind charges word count 73); a treasure box or gift pack gives the
    /// prize its first base value's UpBound names, once a piece; a card item gives its card; a
    /// portable item opens its screen (003-035); an aging item gives its buff (GameServer.Events AddBuff).
    /// Other kinds are not used up here.
    /// </summary>
    void UseItem(Session s, Role role, ref ByteArray buf)
    {
        ushort id = TPacket.GetBufToWord(ref buf);
        ushort num = TPacket.GetBufToWord(ref buf);
        ShopState st = BagOf(role);
        List<ushort> changed = new List<ushort>();
        List<byte> values = new List<byte>();
        List<ushort> taken = new List<ushort>();
        sItemType type;
        byte result = OK;
        if (num == 0 || !mItemTypes.TryGetValue(id, out type) || type.BaseValueAy == null || type.BaseValueAy.Length == 0)
            result = NOT_USABLE;
        else if (Held(st, id) < num)
            result = NOT_ENOUGH;
        else if (type.Kind == (byte)ItemSys.eItemKind.AddValueItem_166 && type.BaseValueAy[0].Kind == MAGIC_KIND)
        {
            TakeFromBag(st, id, num, taken);
            ushort now;
            role.WordCounts.TryGetValue(MAGIC_VALUE, out now);
            role.WordCounts[MAGIC_VALUE] = (ushort)Math.Min(ushort.MaxValue, now + type.BaseValueAy[0].UpBound * num);
            SendWordCounts(s, role, MAGIC_VALUE);
        }
        else if (type.Kind == (byte)ItemSys.eItemKind.AddValueItem_166)
        {
            TakeFromBag(st, id, num, taken);
            sBaseValue v = type.BaseValueAy[0];
            SetValue(role, v.Kind, ValueOf(role, v.Kind) + (uint)v.UpBound * num);
            values.Add(v.Kind);
        }
        else if (type.Kind == (byte)ItemSys.eItemKind.WarriorCard_154)
            result = UseCard(s, role, st, type, taken);
        else if (type.Kind == (byte)ItemSys.eItemKind.PortableItem_155)
        {
            // One is used up and opens what its first base value names (BagSys.ePorableItemKind).
            TakeFromBag(st, id, 1, taken);
            Send(s, NetMsgRegister.MSG_ITEM, NetMsgRegister.SUB_PORTABLE, new Reply().Byte(type.BaseValueAy[0].Kind));
        }
        else if (type.Kind == (byte)ItemSys.eItemKind.AgingItem_184)
        {
            if (AddBuff(s, role, type, num))
                TakeFromBag(st, id, num, taken);
            else
                result = NOT_USABLE;
        }
        else if (type.Kind == (byte)ItemSys.eItemKind.TreasureBox_194 || type.Kind == (byte)ItemSys.eItemKind.礼包)
        {
            Dictionary<ushort, sSaveItem> before = new Dictionary<ushort, sSaveItem>(st.Bag);
            TakeFromBag(st, id, num, taken);
            if (!GivePrize(role, st, type.BaseValueAy[0].UpBound, num, changed, values))
            {
                st.Bag.Clear();
                foreach (KeyValuePair<ushort, sSaveItem> kv in before)
                    st.Bag.Add(kv.Key, kv.Value);
                taken.Clear();
                result = BAG_FULL;
            }
        }
        else
            result = NOT_USABLE;

        if (taken.Count > 0)
            SendSlots(s, st, taken, false);
        if (changed.Count > 0)
            SendSlots(s, st, changed, true);
        SendValues(s, role, values);
        Send(s, NetMsgRegister.MSG_ITEM, NetMsgRegister.SUB_USE_ITEM, new Reply().Byte(result));
    }

    #endregion

    #region 003-005 wear equipment

    /// <summary>
    /// 003-005 [byte count] then [byte warrior][byte equip slot][word bag idx] each (65535 takes
    /// off what the slot holds). The warrior must be the role's, the item unworn equipment of the
    /// bag; a refused change sends the bag back as it is.
    /// </summary>
    void WearEquip(Session s, Role role, ref ByteArray buf)
    {
        byte count = TPacket.GetBufToByte(ref buf);
        ShopState st = BagOf(role);
        Dictionary<ushort, sSaveItem> before = new Dictionary<ushort, sSaveItem>(st.Bag);
        Dictionary<int, ushort> worn = ItemsOf(role).Worn;
        Dictionary<int, ushort> wornBefore = new Dictionary<int, ushort>(worn);
        byte result = OK;
        for (int i = 0; i < count; i++)
        {
            byte warrior = TPacket.GetBufToByte(ref buf);
            byte slot = TPacket.GetBufToByte(ref buf);
            ushort idx = TPacket.GetBufToWord(ref buf);
            if (!HasWarrior(role, warrior) || slot >= 10)
            {
                result = NOT_USABLE;
                continue;
            }
            sSaveItem it;
            if (idx != ushort.MaxValue && (!st.Bag.TryGetValue(idx, out it) || !IsEquip(it.ID) || it.UseIdx != NOT_WORN))
            {
                result = NOT_USABLE;
                continue;
            }
            // What this warrior wears in that slot comes off.
            ushort old;
            if (worn.TryGetValue(warrior * 256 + slot, out old) && st.Bag.TryGetValue(old, out it))
            {
                it.UseIdx = NOT_WORN;
                st.Bag[old] = it;
                worn.Remove(warrior * 256 + slot);
            }
            if (idx != ushort.MaxValue)
            {
                it = st.Bag[idx];
                it.UseIdx = warrior;
                st.Bag[idx] = it;
                worn[warrior * 256 + slot] = idx;
            }
        }
        if (result != OK)
        {
            st.Bag.Clear();
            foreach (KeyValuePair<ushort, sSaveItem> kv in before)
                st.Bag.Add(kv.Key, kv.Value);
            worn.Clear();
            foreach (KeyValuePair<int, ushort> kv in wornBefore)
                worn.Add(kv.Key, kv.Value);
            SendBag(s);
        }
        Send(s, NetMsgRegister.MSG_ITEM, NetMsgRegister.SUB_WEAR_EQUIP, new Reply().Byte(result));
    }

    #endregion

    #region 003-026 compound

    /// <summary>
    /// 003-026 [byte ui][word recipe][byte times][byte stuffs] then times x stuffs of [byte slot]
    /// [word item ID][word bag idx]: the recipe's materials (each slot's Num a time, the named bag
    /// slots for picked equipment) and its value price (ValueID, ValueNum a time) are taken, and
    /// ItemNum of ItemID a time given.
    /// </summary>
    void Compound(Session s, Role role, ref ByteArray buf)
    {
        byte ui = TPacket.GetBufToByte(ref buf);
        ushort id = TPacket.GetBufToWord(ref buf);
        byte times = TPacket.GetBufToByte(ref buf);
        List<ushort> picked = new List<ushort>();
        if (buf.Index < buf.Size)
        {
            byte stuffs = TPacket.GetBufToByte(ref buf);
            for (int i = 0; i < times * stuffs; i++)
            {
                TPacket.GetBufToByte(ref buf);
                TPacket.GetBufToWord(ref buf);
                picked.Add(TPacket.GetBufToWord(ref buf));
            }
        }
        ShopState st = BagOf(role);
        sCompoundItem recipe;
        byte result = OK;
        Dictionary<ushort, sSaveItem> before = new Dictionary<ushort, sSaveItem>(st.Bag);
        List<ushort> taken = new List<ushort>();
        List<ushort> changed = new List<ushort>();
        List<byte> values = new List<byte>();
        if (times == 0 || !mCompounds.TryGetValue(id, out recipe))
            result = NOT_USABLE;
        else if (recipe.ValueID != 0 && ValueOf(role, (byte)recipe.ValueID) < recipe.ValueNum * times)
            result = NOT_ENOUGH;
        else
        {
            foreach (sCompoundItemAy stuff in recipe.CompoundItemAy.Where(x => x.ID != 0))
            {
                int need = stuff.Num * times;
                // Picked slots of this item go first (equipment the player chose), then any.
                foreach (ushort idx in picked.Distinct())
                {
                    sSaveItem it;
                    if (need > 0 && st.Bag.TryGetValue(idx, out it) && it.ID == stuff.ID && it.UseIdx == NOT_WORN)
                    {
                        int take = Math.Min(need, it.NumStack);
                        it.NumStack -= (byte)take;
                        need -= take;
                        if (it.NumStack == 0) st.Bag.Remove(idx); else st.Bag[idx] = it;
                        taken.Add(idx);
                    }
                }
                if (need > 0 && !TakeFromBag(st, stuff.ID, need, taken))
                {
                    result = NOT_ENOUGH;
                    break;
                }
            }
            if (result == OK && !AddToBag(role, st, recipe.ItemID, recipe.ItemNum * times, changed))
                result = BAG_FULL;
            if (result == OK && recipe.ValueID != 0)
            {
                SetValue(role, (byte)recipe.ValueID, ValueOf(role, (byte)recipe.ValueID) - recipe.ValueNum * times);
                values.Add((byte)recipe.ValueID);
            }
        }
        if (result != OK)
        {
            st.Bag.Clear();
            foreach (KeyValuePair<ushort, sSaveItem> kv in before)
                st.Bag.Add(kv.Key, kv.Value);
        }
        else
        {
            SendSlots(s, st, taken.Except(changed).ToList(), false);
            SendSlots(s, st, changed, true);
            SendValues(s, role, values);
        }
        Send(s, NetMsgRegister.MSG_ITEM, NetMsgRegister.SUB_COMPOUND, new Reply().Byte(ui).Byte(result).Word(id));
    }

    #endregion

    #region 022-001 melting

    /// <summary>
    /// 022-001 [byte count] then [word bag idx][word item ID] each: unworn equipment is melted into
    /// grow value (the GetValue of its grow level and colour) and soul stones (MeltingSys's price
    /// of its kind, colour and stars), the two the melting screen shows beforehand.
    /// </summary>
    void MeltEquip(Session s, Role role, ref ByteArray buf)
    {
        byte count = TPacket.GetBufToByte(ref buf);
        ShopState st = BagOf(role);
        List<ushort> slots = new List<ushort>();
        byte result = OK;
        for (int i = 0; i < count; i++)
        {
            ushort idx = TPacket.GetBufToWord(ref buf);
            ushort id = TPacket.GetBufToWord(ref buf);
            sSaveItem it;
            if (!st.Bag.TryGetValue(idx, out it) || it.ID != id || !IsEquip(id) || it.UseIdx != NOT_WORN)
                result = NOT_USABLE;
            slots.Add(idx);
        }
        uint stones = 0, grown = 0;
        Reply r = new Reply();
        if (result == OK && slots.Count > 0)
        {
            foreach (ushort idx in slots.Distinct())
            {
                sSaveItem it = st.Bag[idx];
                sItemType type = mItemTypes[it.ID];
                stones += Singleton<MeltingSys>.Inst.GetEquipSoldStone(type.Kind, type.ColorLv, it.Rank);
                sGrowItem row;
                if (type.ColorLv > 0 && mGrowItems.TryGetValue(it.GrowLv, out row) && type.ColorLv <= row.GrowDataAy.Length)
                    grown += row.GrowDataAy[type.ColorLv - 1].GetValue;
                st.Bag.Remove(idx);
            }
            byte stone = (byte)ItemSys.eItemValueKind.SoulStone_49, grow = (byte)ItemSys.eItemValueKind.GrowValue_42;
            SetValue(role, stone, ValueOf(role, stone) + stones);
            SetValue(role, grow, ValueOf(role, grow) + grown);
            SendSlots(s, st, slots, false);
            SendValues(s, role, new[] { grow, stone });
            r.Byte(OK).Byte(2).Word(grow).DWord(grown).Word(stone).DWord(stones);
        }
        else
            r.Byte(result == OK ? NOT_USABLE : result).Byte(0);
        Send(s, (byte)CG_CMD.ITEM, (byte)CG_ITEM_CMD.MELT_REQ, r);
    }

    #endregion

    #region 003-060 collection

    /// <summary>
    /// 003-060 [word collection idx]: the materials (ItemNum of ItemNo) are handed in once (its
    /// GetFlag, kept with the role's flags sent at entry) for its prize; a VIP limit above 0 is not
    /// met (no VIP is sold here). The reply is [word flag set, 0 none][byte result] (1 done, 3 done
    /// before, 4 too few materials, 5 VIP).
    /// </summary>
    void Collection(Session s, Role role, ref ByteArray buf)
    {
        ushort idx = TPacket.GetBufToWord(ref buf);
        ShopState st = BagOf(role);
        PvpState p = Pvp(role);
        sCollection row;
        List<ushort> taken = new List<ushort>();
        List<ushort> changed = new List<ushort>();
        List<byte> values = new List<byte>();
        byte result = OK;
        if (!mCollections.TryGetValue(idx, out row))
            result = 2;
        else if (p.Flags.Contains(row.GetFlag))
            result = DONE_BEFORE;
        else if (row.VIPLimet > 0)
            result = NO_VIP;
        else if (Held(st, row.ItemNo) < row.ItemNum)
            result = 4;
        else
        {
            Dictionary<ushort, sSaveItem> before = new Dictionary<ushort, sSaveItem>(st.Bag);
            TakeFromBag(st, row.ItemNo, row.ItemNum, taken);
            if (row.Prize != 0 && !GivePrize(role, st, row.Prize, 1, changed, values))
            {
                st.Bag.Clear();
                foreach (KeyValuePair<ushort, sSaveItem> kv in before)
                    st.Bag.Add(kv.Key, kv.Value);
                taken.Clear();
                result = 4;
            }
        }
        if (result == OK)
        {
            p.Flags.Add(row.GetFlag);
            SendSlots(s, st, taken.Except(changed).ToList(), false);
            if (changed.Count > 0)
                SendSlots(s, st, changed, true);
            SendValues(s, role, values);
        }
        Send(s, NetMsgRegister.MSG_ITEM, NetMsgRegister.SUB_COLLECTION, new Reply().Word(result == OK ? row.GetFlag : (ushort)0).Byte(result));
    }

    /// <summary>
    /// The role's resets of each ResetIdx this game day (as GPlayerData.CollectionCount packs them,
    /// zeroed at the day's start).
    /// </summary>
    byte[] CollectionCounts(Role role)
    {
        ItemState items = ItemsOf(role);
        if (items.CollectionDay != GameDay(DateTime.Now))
        {
            Array.Clear(items.CollectionCounts, 0, items.CollectionCounts.Length);
            items.CollectionDay = GameDay(DateTime.Now);
        }
        return items.CollectionCounts;
    }

    #endregion

    #region role counts, warriors

    /// <summary>
    /// Role counts sent unasked after they changed (the client keeps what it was told): word
    /// counts as 012-001, time counts as 012-003, in the layouts of the asked ones.
    /// </summary>
    void SendWordCounts(Session s, Role role, params byte[] idx)
    {
        Reply r = new Reply().Byte((byte)idx.Length);
        foreach (byte i in idx)
            r.Byte(i).Word(role.WordCounts.ContainsKey(i) ? role.WordCounts[i] : (ushort)0);
        Send(s, (byte)NetProto.ProtoType.PTYPE_ARCHIVE_GETONE, (byte)NetProto.ArchiveOption.CSGetRoleWordCount, r);
    }

    void SendTimeCount(Session s, Role role, byte idx)
    {
        Reply r = new Reply().Byte(1).Byte(idx).Double(role.TimeCounts.ContainsKey(idx) ? role.TimeCounts[idx] : 0);
        Send(s, (byte)NetProto.ProtoType.PTYPE_ARCHIVE_GETONE, (byte)NetProto.ArchiveOption.CSGetRoleTimeCount, r);
    }

    bool HasWarrior(Role role, byte idx)
    {
        return idx == (byte)GConst.MainRole || ItemsOf(role).Warriors.ContainsKey(idx);
    }

    /// <summary>
    /// The warriors of 001-073: [word slots][byte count] then [byte idx][word id][byte state]
    /// [byte rank][word lv][dword exp] each, the main one (from the role) first.
    /// </summary>
    void WriteWarriors(Reply d, Role r)
    {
        SortedDictionary<byte, sSaveMan> others = ItemsOf(r).Warriors;
        d.Word((ushort)GConst.Max_GETWARRIORNUM).Byte((byte)(others.Count + 1));
        d.Byte((byte)GConst.MainRole).Word(r.WarriorID).Byte(1).Byte(1).Word(r.Lv).DWord(r.Exp);
        foreach (KeyValuePair<byte, sSaveMan> kv in others)
            d.Byte(kv.Key).Word(kv.Value.ID).Byte(kv.Value.State).Byte(kv.Value.Rank).Word(kv.Value.Level.Lv).DWord(kv.Value.Level.Exp);
    }

    /// <summary>
    /// Gives a role a warrior of the table at the lowest free index (the client sees it from its
    /// next 001-073); the index, or -1 when the role has no room or there is no such warrior.
    /// </summary>
    public int GiveWarrior(string account, ushort warriorID, byte rank)
    {
        lock (mLock)
        {
            Account a;
            if (!mAccounts.TryGetValue(account, out a) || a.Role == null || !mWarriorTypes.ContainsKey(warriorID))
                return -1;
            SortedDictionary<byte, sSaveMan> warriors = ItemsOf(a.Role).Warriors;
            for (byte idx = 1; idx < GConst.Max_GETWARRIORNUM; idx++)
            {
                if (warriors.ContainsKey(idx))
                    continue;
                sSaveMan man = new sSaveMan(true);
                man.ID = warriorID;
                man.State = (byte)WarriorsState.Free;                  // a new warrior is in no formation
                man.Rank = rank;
                man.Level.Lv = 1;
                man.SkillAy = StartSkills(warriorID);
                warriors.Add(idx, man);
                return idx;
            }
            return -1;
        }
    }

    #endregion

    #region 003-004 selling

    /// <summary>
    /// 003-004 [byte count] then [word bag idx][word item ID][byte num] each: every named stack
    /// must hold that many of the item, unworn, with a sell price; they go for their SellMoney
    /// (equipment once, other items a piece). Nothing is sold when one is wrong.
    /// </summary>
    void Sell(Session s, Role role, ref ByteArray buf)
    {
        byte count = TPacket.GetBufToByte(ref buf);
        ShopState st = BagOf(role);
        Dictionary<ushort, int> sold = new Dictionary<ushort, int>();
        byte result = count == 0 ? NOT_USABLE : OK;
        for (int i = 0; i < count; i++)
        {
            ushort idx = TPacket.GetBufToWord(ref buf);
            ushort id = TPacket.GetBufToWord(ref buf);
            byte num = TPacket.GetBufToByte(ref buf);
            sSaveItem it;
            sItemType type;
            if (sold.ContainsKey(idx) || num == 0 || !st.Bag.TryGetValue(idx, out it) || it.ID != id || it.UseIdx != NOT_WORN
                || num > it.NumStack || !mItemTypes.TryGetValue(id, out type) || type.SellMoney == 0)
                result = NOT_USABLE;
            else
                sold[idx] = num;
        }
        if (result == OK)
        {
            uint money = 0;
            foreach (KeyValuePair<ushort, int> kv in sold)
            {
                sSaveItem it = st.Bag[kv.Key];
                money += IsEquip(it.ID) ? mItemTypes[it.ID].SellMoney : mItemTypes[it.ID].SellMoney * (uint)kv.Value;
                it.NumStack -= (byte)kv.Value;
                if (it.NumStack == 0) st.Bag.Remove(kv.Key); else st.Bag[kv.Key] = it;
            }
            byte cash = (byte)ItemSys.eItemValueKind.Money_3;
            SetValue(role, cash, ValueOf(role, cash) + money);
            SendSlots(s, st, sold.Keys.ToList(), false);
            SendValues(s, role, new[] { cash });
        }
        Send(s, NetMsgRegister.MSG_ITEM, NetMsgRegister.SUB_SELL, new Reply().Byte(result));
    }

    #endregion

    #region 021-001 melting warriors

    /// <summary>
    /// 021-001 [byte count] then [byte warrior idx] each: the role's warriors but the main one
    /// leave it for soul stones (MeltingSys's price of rarity and rank) and 70% of their level's
    /// experience (to the experience pool); what they wore comes back to the bag.
    /// </summary>
    void MeltWarriors(Session s, Role role, ref ByteArray buf)
    {
        byte count = TPacket.GetBufToByte(ref buf);
        ItemState items = ItemsOf(role);
        List<byte> melted = new List<byte>();
        byte result = count == 0 ? NOT_USABLE : OK;
        for (int i = 0; i < count; i++)
        {
            byte idx = TPacket.GetBufToByte(ref buf);
            if (!items.Warriors.ContainsKey(idx) || melted.Contains(idx))
                result = NOT_USABLE;
            melted.Add(idx);
        }
        Reply r = new Reply();
        if (result != OK)
        {
            Send(s, (byte)CG_CMD.MELT, (byte)CG_MELT_CMD.WARRIOR_REQ, r.Byte(result).Byte(0).Byte(0));
            return;
        }
        ShopState st = BagOf(role);
        List<ushort> freed = new List<ushort>();
        uint stones = 0, exp = 0;
        foreach (byte idx in melted)
        {
            sSaveMan man = items.Warriors[idx];
            sWarriorType type;
            sPrestigeExpType lv;
            if (mWarriorTypes.TryGetValue(man.ID, out type))
                stones += Singleton<MeltingSys>.Inst.GetWarriroSoldStone(type.Rarity, man.Rank);
            if (mPrestige.TryGetValue(man.Level.Lv, out lv))
                exp += (uint)Math.Floor(lv.Exp * 0.7f);
            foreach (int key in items.Worn.Keys.Where(k => k / 256 == idx).ToList())
            {
                sSaveItem it = st.Bag[items.Worn[key]];
                it.UseIdx = NOT_WORN;
                st.Bag[items.Worn[key]] = it;
                freed.Add(items.Worn[key]);
                items.Worn.Remove(key);
            }
            items.Warriors.Remove(idx);
        }
        byte stone = (byte)ItemSys.eItemValueKind.SoulStone_49, pool = (byte)ItemSys.eItemValueKind.Exp_6;
        SetValue(role, stone, ValueOf(role, stone) + stones);
        SetValue(role, pool, ValueOf(role, pool) + exp);
        if (freed.Count > 0)
            SendSlots(s, st, freed, false);
        SendValues(s, role, new[] { stone, pool });
        r.Byte(OK).Byte((byte)melted.Count);
        foreach (byte idx in melted)
            r.Byte(idx);
        r.Byte(2).Word(stone).DWord(stones).Word(pool).DWord(exp);
        Send(s, (byte)CG_CMD.MELT, (byte)CG_MELT_CMD.WARRIOR_REQ, r);
    }

    #endregion

    #region 030-001 growing items

    /// <summary>
    /// 030-001 [word item ID][word bag idx][byte ticket kind][byte use grow value][byte tries]: a
    /// try on equipment below its colour's grow limit costs the next level's tickets (RateAy of
    /// the kind) and money (GrowDataAy of the colour); it succeeds at RateAy's Rate in 1/1000, or
    /// surely when the level's grow value (NeedValue) is paid as well. A failed try gives the
    /// colour's GetValue of grow value. Each try answers a GrowResult, 255 when it could not be made.
    /// </summary>
    void GrowItem(Session s, Role role, ref ByteArray buf)
    {
        ushort id = TPacket.GetBufToWord(ref buf);
        ushort idx = TPacket.GetBufToWord(ref buf);
        byte ticket = TPacket.GetBufToByte(ref buf);
        bool useValue = TPacket.GetBufToByte(ref buf) == 1;
        byte tries = TPacket.GetBufToByte(ref buf);
        List<byte> results = new List<byte>();
        for (int i = 0; i < tries; i++)
            results.Add(GrowTry(s, role, id, idx, ticket, useValue, false));
        SendGrowResults(s, results);
    }

    void SendGrowResults(Session s, List<byte> results)
    {
        Reply r = new Reply().Byte((byte)results.Count);
        foreach (byte one in results)
            r.Byte(one);
        Send(s, (byte)SERVICE_ID.GITEM, (byte)GITEM_ID.UPGRADE, r);
    }

    /// <summary>
    /// One try (its changed slot and values sent): a GrowResult, or 255. A try bought as a UI
    /// feature (paid) takes no tickets.
    /// </summary>
    byte GrowTry(Session s, Role role, ushort id, ushort idx, byte ticket, bool useValue, bool paid)
    {
        ShopState st = BagOf(role);
        GrowItemSys rules = Singleton<GrowItemSys>.Inst;
        byte money = (byte)ItemSys.eItemValueKind.Money_3, grow = (byte)ItemSys.eItemValueKind.GrowValue_42;
        sSaveItem it;
        sItemType type;
        sGrowItem row;
        if (!st.Bag.TryGetValue(idx, out it) || it.ID != id || !IsEquip(id) || ticket >= rules.TICKET_ITEM_ID.Length
            || !mItemTypes.TryGetValue(id, out type) || type.ColorLv == 0 || type.ColorLv > rules.GROW_UP_LIMIT.Length
            || it.GrowLv >= rules.GROW_UP_LIMIT[type.ColorLv - 1] || !mGrowItems.TryGetValue((byte)(it.GrowLv + 1), out row))
            return byte.MaxValue;
        sGrowItemData cost = row.GrowDataAy[type.ColorLv - 1];
        int tickets = paid ? 0 : row.RateAy[ticket].ItemNum;
        if (ValueOf(role, money) < cost.MoneyCost || (useValue && ValueOf(role, grow) < cost.NeedValue)
            || Held(st, rules.TICKET_ITEM_ID[ticket]) < tickets)
            return byte.MaxValue;
        List<ushort> changed = new List<ushort>();
        TakeFromBag(st, rules.TICKET_ITEM_ID[ticket], tickets, changed);
        SetValue(role, money, ValueOf(role, money) - cost.MoneyCost);
        if (useValue)
            SetValue(role, grow, ValueOf(role, grow) - cost.NeedValue);
        bool success = useValue || mRandom.Next(1000) < row.RateAy[ticket].Rate;
        it = st.Bag[idx];
        if (success)
            it.GrowLv++;
        else
            SetValue(role, grow, ValueOf(role, grow) + cost.GetValue);
        st.Bag[idx] = it;
        changed.Add(idx);
        SendSlots(s, st, changed, false);
        SendValues(s, role, new[] { money, grow });
        return (byte)(success ? GrowResult.Success : GrowResult.Fail);
    }

    readonly Random mRandom = new Random();

    #endregion

    #region paid UI features of items

    const ushort MAGIC_BOUGHT = 30;                 // magic value a BuyMagic gives
    const byte MAGIC_BUYS = (byte)ERoleCount.BuyMagic, EVOLUTION_MAX = 7, BAG_STEP_SLOTS = 5;

    /// <summary>
    /// What a paid UI feature (PCMD_USE [byte EUISell][word universal] then its own bytes) of the
    /// items does, before it is paid; false (nothing done, nothing paid) when it cannot be done.
    /// BuyMagic adds magic value (role count 22 counts the buys a day); Tiger/DragonOneTime is a
    /// grow try bought instead of tickets ([word item ID][word bag idx][byte use grow value]);
    /// EquipEvolution1..5 uses up a twin of the equipment at universal ([word material bag idx])
    /// for one rank. BuyBag grows the bag (BagNum, value 38 pushed) by the step (role count 101, from 1) x
    /// BAG_STEP_SLOTS, as the client's box says, and moves the step on; at its most it is refused.
    /// CollectionSpend resets the collection rows of ResetIdx universal: their GetFlag cleared (001-075)
    /// and the reset counted (003-062 [byte count byte + 1][byte both counts]), COLLECTION_RESETS a day.
    /// Other features are the caller's.
    /// </summary>
    bool UseItemsFeature(Session s, Role role, byte id, ushort universal, ref ByteArray buf)
    {
        EUISell feature = (EUISell)id;
        if (feature == EUISell.BuyMagic)
        {
            byte buys;
            role.ByteCounts.TryGetValue(MAGIC_BUYS, out buys);
            ushort value;
            role.WordCounts.TryGetValue(MAGIC_VALUE, out value);
            if (buys >= DAILY_MAX)
                return false;
            role.ByteCounts[MAGIC_BUYS] = (byte)(buys + 1);
            role.WordCounts[MAGIC_VALUE] = (ushort)Math.Min(ushort.MaxValue, value + MAGIC_BOUGHT);
            SendWordCounts(s, role, MAGIC_VALUE);
            return true;
        }
        if (feature == EUISell.BuyBag)
        {
            byte step = ByteCount(role, ERoleCount.BuyBag);
            if (step >= CountMax((byte)ERoleCount.BuyBag))
                return false;
            role.BagNum += (ushort)(step * BAG_STEP_SLOTS);
            role.ByteCounts[(byte)ERoleCount.BuyBag] = (byte)(step + 1);
            SendByteCount(s, role, (byte)ERoleCount.BuyBag);
            SendValues(s, role, new[] { (byte)ItemSys.eItemValueKind.BagSapce_38 });
            return true;
        }
        if (feature == EUISell.CollectionSpend)
        {
            byte[] counts = CollectionCounts(role);
            if (universal == 0 || universal > counts.Length * 2)
                return false;
            int at = (universal - 1) / 2;
            bool lo = universal % 2 == 1;
            byte done = lo ? counts[at].GetLo() : counts[at].GetHi();
            if (done >= COLLECTION_RESETS)
                return false;
            counts[at] = lo ? counts[at].SetLo((byte)(done + 1)) : counts[at].SetHi((byte)(done + 1));
            List<ushort> flags = mCollections.Values.Where(x => x.ResetIdx == universal).Select(x => x.GetFlag).ToList();
            SendFlags(s, role, flags, false);
            Send(s, NetMsgRegister.MSG_ITEM, NetMsgRegister.SUB_COLLECTION_COUNT, new Reply().Byte((byte)(at + 1)).Byte(counts[at]));
            return true;
        }
        if (feature == EUISell.TigerOneTime || feature == EUISell.DragonOneTime)
        {
            ushort item = TPacket.GetBufToWord(ref buf);
            ushort idx = TPacket.GetBufToWord(ref buf);
            bool useValue = TPacket.GetBufToByte(ref buf) == 1;
            byte ticket = (byte)(feature == EUISell.TigerOneTime ? GrowItemSys.eTicketKind.Tiger : GrowItemSys.eTicketKind.Dragon);
            byte result = GrowTry(s, role, item, idx, ticket, useValue, true);
            if (result == byte.MaxValue)
                return false;
            SendGrowResults(s, new List<byte> { result });
            return true;
        }
        if (feature >= EUISell.EquipEvolution1 && feature <= EUISell.EquipEvolution5)
        {
            ushort material = TPacket.GetBufToWord(ref buf);
            ShopState st = BagOf(role);
            sSaveItem it, twin;
            if (material == universal || !st.Bag.TryGetValue(universal, out it) || !IsEquip(it.ID) || it.Rank >= EVOLUTION_MAX
                || !st.Bag.TryGetValue(material, out twin) || twin.ID != it.ID || twin.UseIdx != NOT_WORN || twin.Rank != 0 || twin.GrowLv != 0)
                return false;
            st.Bag.Remove(material);
            it.Rank++;
            st.Bag[universal] = it;
            SendSlots(s, st, new List<ushort> { material, universal }, false);
            return true;
        }
        return true;
    }

    #endregion

    #region 003-052 warrior cards

    const byte CARD_NO_CARD = 2, CARD_NOT_HELD = 3, CARD_BAD_ITEM = 4, CARD_EXP_FULL = 5, CARD_BAD_COMBIN = 9, CARD_SLOT_SHUT = 10, CARD_COMBIN_WORN = 11;

    static Reply CardReply(eCmd cmd)
    {
        return new Reply().Byte((byte)cmd);
    }

    /// <summary>
    /// At login: the experience of each card (eSend_EatCard) and the worn combinations
    /// (eSend_CardCombin with no slot named), when there are any.
    /// </summary>
    void SendCards(Session s, ItemState items)
    {
        if (items.CardExp.Count > 0)
        {
            Reply r = CardReply(eCmd.eSend_EatCard).Byte((byte)items.CardExp.Count);
            foreach (KeyValuePair<byte, ushort> kv in items.CardExp)
                r.Byte(kv.Key).Word(kv.Value);
            Send(s, NetMsgRegister.MSG_ITEM, (byte)NetSubMsgType.CSMSG_WARRIORCARD, r);
        }
        if (items.CardEquips.Any(x => x != 0))
            SendCardEquips(s, items, 0);
    }

    void SendCardEquips(Session s, ItemState items, byte pos)
    {
        Reply r = CardReply(eCmd.eSend_CardCombin).Byte(pos);
        foreach (byte c in items.CardEquips)
            r.Byte(c);
        Send(s, NetMsgRegister.MSG_ITEM, (byte)NetSubMsgType.CSMSG_WARRIORCARD, r);
    }

    void CardError(Session s, byte code)
    {
        Send(s, NetMsgRegister.MSG_ITEM, (byte)NetSubMsgType.CSMSG_WARRIORCARD, CardReply(eCmd.eRec_Error).Byte(code));
    }

    ushort CardMaxExp(sCardType card)
    {
        return (ushort)card.Effects.Sum(x => x.NeedExp);
    }

    /// <summary>
    /// 003-003 of a card item (BaseValueAy: [0] warrior and experience, [1] the card index): one
    /// is used up and the card is the role's (its flag), told as eRec_NewCard, and each
    /// combination it completes as eRec_CombinOpen. An experience card, or a card held, is not
    /// usable.
    /// </summary>
    byte UseCard(Session s, Role role, ShopState st, sItemType type, List<ushort> taken)
    {
        sCardType card;
        ItemState items = ItemsOf(role);
        if (type.BaseValueAy.Length < 2 || type.BaseValueAy[0].UpBound == 0 || !mCards.TryGetValue(type.BaseValueAy[1].Kind, out card)
            || items.Flags.Contains(card.Flag))
            return NOT_USABLE;
        TakeFromBag(st, type.ID, 1, taken);
        items.Flags.Add(card.Flag);
        Send(s, NetMsgRegister.MSG_ITEM, (byte)NetSubMsgType.CSMSG_WARRIORCARD, CardReply(eCmd.eRec_NewCard).Byte(card.Index));
        foreach (sCardCombin c in mCombins.Values.Where(x => x.IDs.Contains(card.Index) && CombinDone(items, x)))
            Send(s, NetMsgRegister.MSG_ITEM, (byte)NetSubMsgType.CSMSG_WARRIORCARD, CardReply(eCmd.eRec_CombinOpen).Byte(c.Index));
        return OK;
    }

    bool CombinDone(ItemState items, sCardCombin c)
    {
        return c.IDs.Where(x => x != 0).All(x => mCards.ContainsKey((byte)x) && items.Flags.Contains(mCards[(byte)x].Flag));
    }

    /// <summary>
    /// 003-052 [byte eCmd] then: eSend_EatCard [byte count][byte card] and count x [word bag idx]
    /// [word item ID][byte num] of card items fed to a held card (their Exp a piece, times AddRate
    /// /100 for the same card, up to the card's full experience); eSend_CardCombin [byte
    /// combination][byte slot 1..3] wears a completed combination in an open slot (slot 2 and 3
    /// need their bought flags and levels). Errors answer eRec_Error with RcsMsg_255's codes.
    /// </summary>
    void Card(Session s, Role role, ref ByteArray buf)
    {
        eCmd cmd = (eCmd)TPacket.GetBufToByte(ref buf);
        ItemState items = ItemsOf(role);
        if (cmd == eCmd.eSend_CardCombin)
        {
            byte combin = TPacket.GetBufToByte(ref buf);
            byte pos = TPacket.GetBufToByte(ref buf);
            sCardCombin c;
            if (!mCombins.TryGetValue(combin, out c) || !CombinDone(items, c))
                CardError(s, CARD_BAD_COMBIN);
            else if (pos < 1 || pos > CardSys.Max_CardEquip || role.Lv < CardSys.EquipLvs[pos - 1]
                || (CardSys.Combinflags[pos - 1] != 0 && !items.Flags.Contains(CardSys.Combinflags[pos - 1])))
                CardError(s, CARD_SLOT_SHUT);
            else if (Array.IndexOf(items.CardEquips, combin) >= 0)
                CardError(s, CARD_COMBIN_WORN);
            else
            {
                items.CardEquips[pos - 1] = combin;
                SendCardEquips(s, items, pos);
            }
            return;
        }
        if (cmd != eCmd.eSend_EatCard)
        {
            CardError(s, CARD_BAD_ITEM);
            return;
        }
        byte count = TPacket.GetBufToByte(ref buf);
        byte cardIdx = TPacket.GetBufToByte(ref buf);
        ShopState st = BagOf(role);
        sCardType card;
        if (!mCards.TryGetValue(cardIdx, out card))
        {
            CardError(s, CARD_NO_CARD);
            return;
        }
        if (!items.Flags.Contains(card.Flag))
        {
            CardError(s, CARD_NOT_HELD);
            return;
        }
        ushort exp;
        items.CardExp.TryGetValue(cardIdx, out exp);
        if (exp >= CardMaxExp(card))
        {
            CardError(s, CARD_EXP_FULL);
            return;
        }
        Dictionary<ushort, byte> fed = new Dictionary<ushort, byte>();
        int gain = 0;
        for (int i = 0; i < count; i++)
        {
            ushort idx = TPacket.GetBufToWord(ref buf);
            ushort id = TPacket.GetBufToWord(ref buf);
            byte num = TPacket.GetBufToByte(ref buf);
            sSaveItem it;
            sItemType type;
            if (fed.ContainsKey(idx) || num == 0 || !st.Bag.TryGetValue(idx, out it) || it.ID != id || num > it.NumStack
                || !mItemTypes.TryGetValue(id, out type) || type.Kind != (byte)ItemSys.eItemKind.WarriorCard_154 || type.BaseValueAy.Length < 2)
            {
                CardError(s, CARD_BAD_ITEM);
                return;
            }
            fed.Add(idx, num);
            int one = num * type.BaseValueAy[0].DnBound;
            gain += type.BaseValueAy[1].Kind == cardIdx ? one * Math.Max(type.BaseValueAy[1].UpBound, (ushort)100) / 100 : one;
        }
        foreach (KeyValuePair<ushort, byte> kv in fed)
        {
            sSaveItem it = st.Bag[kv.Key];
            it.NumStack -= kv.Value;
            if (it.NumStack == 0) st.Bag.Remove(kv.Key); else st.Bag[kv.Key] = it;
        }
        items.CardExp[cardIdx] = (ushort)Math.Min(CardMaxExp(card), exp + gain);
        SendSlots(s, st, fed.Keys.ToList(), false);
        Send(s, NetMsgRegister.MSG_ITEM, (byte)NetSubMsgType.CSMSG_WARRIORCARD,
            CardReply(eCmd.eSend_EatCard).Byte(1).Byte(cardIdx).Word(items.CardExp[cardIdx]));
    }

    #endregion

    #region 004-040 magic box

    const byte MAGIC_TIME = (byte)ERoleTimeCount.MagicBoxTime, MAGIC_VALUE = (byte)ERoleWordCount.MagicBoxValue,
        MAGIC_SCENE = (byte)ERoleWordCount.MagicBoxScene;
    /// <summary>
    /// The value kind (BaseValueAy[0].Kind) of an add-value item that charges the magic box, like
    /// GConst.GET_MAGIC_ITEM; the prize row one step of the box gives; seconds a step.
    /// </summary>
    const byte MAGIC_KIND = 51;
    const ushort MAGIC_PRIZE = 5002;
    const int MAGIC_STEP = 10;
    const byte MAGIC_BAG_FULL = 3, MAGIC_NO_VALUE = 4, MAGIC_SHUT = 6;

    /// <summary>
    /// 004-040 [byte 1][byte on]: switching the box on needs magic value (word count 73); it
    /// starts now (time count 11) in the role's scene (word count 74). [byte 2]: the steps due
    /// since it started are paid, one magic value and one MAGIC_PRIZE each; with no value left
    /// the box stops. Replies: [1][byte on], [2][word count] then [word item][dword num][word bag
    /// idx] each, else the error code alone; the changed counts go first.
    /// </summary>
    void MagicBox(Session s, Role role, ref ByteArray buf)
    {
        byte cmd = TPacket.GetBufToByte(ref buf);
        ItemState items = ItemsOf(role);
        bool open = role.TimeCounts.ContainsKey(MAGIC_TIME) && role.TimeCounts[MAGIC_TIME] != 0;
        ushort value;
        role.WordCounts.TryGetValue(MAGIC_VALUE, out value);
        if (cmd == 1)
        {
            bool on = TPacket.GetBufToByte(ref buf) == 1;
            if (on && !open && value == 0)
            {
                Send(s, 4, 40, new Reply().Byte(MAGIC_NO_VALUE));
                return;
            }
            if (on != open)
            {
                role.TimeCounts[MAGIC_TIME] = on ? DateTime.Now.ToOADate() : 0;
                role.WordCounts[MAGIC_SCENE] = role.SceneID;
                items.MagicGiven = 0;
                SendWordCounts(s, role, MAGIC_VALUE, MAGIC_SCENE);
                SendTimeCount(s, role, MAGIC_TIME);
            }
            Send(s, 4, 40, new Reply().Byte(1).Byte((byte)(on ? 1 : 0)));
            return;
        }
        if (cmd != 2 || !open)
        {
            Send(s, 4, 40, new Reply().Byte(MAGIC_SHUT));
            return;
        }
        int due = (int)((DateTime.Now - DateTime.FromOADate(role.TimeCounts[MAGIC_TIME])).TotalSeconds / MAGIC_STEP) - items.MagicGiven;
        int steps = Math.Min(Math.Max(due, 0), value);
        ShopState st = BagOf(role);
        List<ushort> changed = new List<ushort>();
        List<byte> values = new List<byte>();
        sPrizeType prize = default(sPrizeType);
        if (steps > 0 && (!mPrizes.TryGetValue(MAGIC_PRIZE, out prize) || !GivePrize(role, st, MAGIC_PRIZE, steps, changed, values)))
        {
            Send(s, 4, 40, new Reply().Byte(MAGIC_BAG_FULL));
            return;
        }
        items.MagicGiven += steps;
        role.WordCounts[MAGIC_VALUE] = (ushort)(value - steps);
        if (changed.Count > 0)
            SendSlots(s, st, changed, true);
        SendValues(s, role, values);
        SendWordCounts(s, role, MAGIC_VALUE);
        if (value - steps == 0)
        {
            role.TimeCounts[MAGIC_TIME] = 0;
            SendTimeCount(s, role, MAGIC_TIME);
        }
        Reply r = new Reply().Byte(2);
        List<sPrizeReward> gains = steps > 0 ? prize.Reward.Where(x => x.ItemID != 0).ToList() : new List<sPrizeReward>();
        r.Word((ushort)gains.Count);
        foreach (sPrizeReward one in gains)
        {
            ushort idx = IsValueKind(one.ItemID) ? (ushort)0 : changed.FirstOrDefault(x => st.Bag.ContainsKey(x) && st.Bag[x].ID == one.ItemID);
            r.Word(one.ItemID).DWord(one.Num * (uint)steps).Word(idx);
        }
        Send(s, 4, 40, r);
    }

    #endregion
}

