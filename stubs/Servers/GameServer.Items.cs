// Stand-in for the game's server: items requests.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MyIails;

/// <summary>
/// The bag and items: the bag at login (003-001), using items (003-003), wearing equipment
/// (003-005), compounding and opening light (003-026), melting equipment (022-001) and handing in
/// collection materials (003-060), answered in the layouts NetMsgRegister.Items reads. The bag is
/// the role's one bag the shop fills (ShopState.Bag); recipes and collection rows come from the
/// shipped tables (LoadItemData). Every change goes to the client as the changed slots (003-001)
/// and values (003-002) before the reply.
/// </summary>
public sealed partial class GameServer
{
    sealed class ItemState
    {
        public Dictionary<byte, uint> Values = new Dictionary<byte, uint>();   // value kinds beside money and gold
        public HashSet<ushort> Flags = new HashSet<ushort>();
        public Dictionary<int, ushort> Worn = new Dictionary<int, ushort>();    // warrior * 256 + equip slot -> bag idx
        public bool Started;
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

    const byte OK = 1, NOT_ENOUGH = 2, NOT_USABLE = 3, BAG_FULL = 4, NO_VIP = 5, DONE_BEFORE = 3;
    const byte NOT_WORN = 255;


    /// <summary>
    /// Reads the recipes and the collection rows from ASSETS/Data (item types and prizes come with
    /// LoadShopData).
    /// </summary>
    public void LoadItemData(string assets)
    {
        string dir = Path.Combine(assets, "Data");
        mCompounds = StructReader.ReadsCompoundItemArray(File.ReadAllBytes(Path.Combine(dir, "CompoundItem.bytes"))).ToDictionary(x => x.ID);
        mCollections = StructReader.ReadsCollectionArray(File.ReadAllBytes(Path.Combine(dir, "Collection.bytes"))).ToDictionary(x => x.Idx);
        if (mPrizes.ContainsKey(START_PRIZE))
            StartPrize = START_PRIZE;
    }

    /// <summary>
    /// Puts num of an item in a role's bag, as a gain the client marks new (for tests and other
    /// parts that give items).
    /// </summary>
    public bool GiveItem(string account, ushort itemID, int num)
    {
        lock (mLock)
        {
            Account a;
            if (!mAccounts.TryGetValue(account, out a) || a.Role == null)
                return false;
            return AddToBag(a.Role, BagOf(a.Role), itemID, num, new List<ushort>());
        }
    }

    ShopState BagOf(Role role)
    {
        ShopState st;
        if (!mShop.TryGetValue(role, out st))
            mShop.Add(role, st = new ShopState());
        return st;
    }

    ItemState ItemsOf(Role role)
    {
        ItemState st;
        if (!mItemState.TryGetValue(role, out st))
            mItemState.Add(role, st = new ItemState());
        return st;
    }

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
    }

    void SendSlots(Session s, ShopState st, List<ushort> changed, bool gained)
    {
        List<ushort> slots = changed.Distinct().ToList();
        Reply r = new Reply().Byte((byte)(gained ? 1 : 0)).Word((ushort)slots.Count);
        foreach (ushort idx in slots)
        {
            sSaveItem it;
            if (!st.Bag.TryGetValue(idx, out it))
                it = new sSaveItem(true);
            r.Word(idx);
            Write(r, it);
        }
        Send(s, NetMsgRegister.MSG_ITEM, NetMsgRegister.SUB_BAG_ITEMS, r);
    }

    uint ValueOf(Role role, byte kind)
    {
        if (kind == (byte)ItemSys.eItemValueKind.GoldMoney_1) return role.GoldMoney;
        if (kind == (byte)ItemSys.eItemValueKind.Money_3) return role.Money;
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
    /// Gives what a prize row holds, times count: value kinds to the role, items to the bag. False
    /// (nothing given) when the items do not fit.
    /// </summary>
    bool GivePrize(Role role, ShopState st, ushort prizeID, int count, List<ushort> changed, List<byte> values)
    {
        sPrizeType prize;
        if (!mPrizes.TryGetValue(prizeID, out prize))
            return false;
        Dictionary<ushort, sSaveItem> before = new Dictionary<ushort, sSaveItem>(st.Bag);
        List<ushort> put = new List<ushort>();
        foreach (sPrizeReward one in prize.Reward.Where(x => x.ItemID != 0 && !IsValueKind(x.ItemID)))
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
        changed.AddRange(put);
        return true;
    }

    #endregion

    #region 003-003 use an item

    /// <summary>
    /// 003-003 [word item ID][word num]: a value item adds its first base value (kind, UpBound a
    /// piece); a treasure box or gift pack gives the prize its first base value's UpBound names,
    /// once a piece. Other kinds are not used up here.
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
        else if (type.Kind == (byte)ItemSys.eItemKind.AddValueItem_166)
        {
            TakeFromBag(st, id, num, taken);
            sBaseValue v = type.BaseValueAy[0];
            SetValue(role, v.Kind, ValueOf(role, v.Kind) + (uint)v.UpBound * num);
            values.Add(v.Kind);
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
            if (warrior != (byte)GConst.MainRole || slot >= 10)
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
    /// soul stones (MeltingSys's price of its kind, colour and stars) and its sell money.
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
        uint stones = 0, money = 0;
        Reply r = new Reply();
        if (result == OK && slots.Count > 0)
        {
            foreach (ushort idx in slots.Distinct())
            {
                sSaveItem it = st.Bag[idx];
                sItemType type = mItemTypes[it.ID];
                stones += Singleton<MeltingSys>.Inst.GetEquipSoldStone(type.Kind, type.ColorLv, it.Rank);
                money += type.SellMoney;
                st.Bag.Remove(idx);
            }
            byte stone = (byte)ItemSys.eItemValueKind.SoulStone_49, cash = (byte)ItemSys.eItemValueKind.Money_3;
            SetValue(role, stone, ValueOf(role, stone) + stones);
            SetValue(role, cash, ValueOf(role, cash) + money);
            SendSlots(s, st, slots, false);
            SendValues(s, role, new[] { stone, cash });
            r.Byte(OK).Byte(2).Word(stone).DWord(stones).Word(cash).DWord(money);
        }
        else
            r.Byte(result == OK ? NOT_USABLE : result).Byte(0);
        Send(s, (byte)CG_CMD.ITEM, (byte)CG_ITEM_CMD.MELT_REQ, r);
    }

    #endregion

    #region 003-060 collection

    /// <summary>
    /// 003-060 [word collection idx]: the materials (ItemNum of ItemNo) are handed in once (its
    /// GetFlag) for its prize; a VIP limit above 0 is not met (no VIP is sold here). The reply is
    /// [word flag set, 0 none][byte result] (1 done, 3 done before, 4 too few materials, 5 VIP).
    /// </summary>
    void Collection(Session s, Role role, ref ByteArray buf)
    {
        ushort idx = TPacket.GetBufToWord(ref buf);
        ShopState st = BagOf(role);
        ItemState items = ItemsOf(role);
        sCollection row;
        List<ushort> taken = new List<ushort>();
        List<ushort> changed = new List<ushort>();
        List<byte> values = new List<byte>();
        byte result = OK;
        if (!mCollections.TryGetValue(idx, out row))
            result = 2;
        else if (items.Flags.Contains(row.GetFlag))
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
            items.Flags.Add(row.GetFlag);
            SendSlots(s, st, taken.Except(changed).ToList(), false);
            if (changed.Count > 0)
                SendSlots(s, st, changed, true);
            SendValues(s, role, values);
        }
        Send(s, NetMsgRegister.MSG_ITEM, NetMsgRegister.SUB_COLLECTION, new Reply().Word(result == OK ? row.GetFlag : (ushort)0).Byte(result));
    }

    #endregion
}
