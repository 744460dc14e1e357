// Stand-in for the game's server: shop requests.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using MyIails;

/// <summary>
/// Stores (003-010 buy, 003-034 exchange list), the auction house (009-001..004), daily missions
/// and their boxes (004-017..019), the online time (015-024) and the limited product (015-050,
/// 032-001), answered in the layouts NetMsgRegister.Shop and .Purchase read; a payment's step
/// report (001-101, OrderTransferSys) is logged, not answered. Prices and goods come from the shipped data tables (LoadShopData);
/// each role has a bag of its own here, filled by what it buys or is given, and spends only the
/// money it has: nothing is given for money not paid.
/// </summary>
public sealed partial class GameServer
{
    sealed class ShopState
    {
        public Dictionary<ushort, sSaveItem> Bag = new Dictionary<ushort, sSaveItem>();
        public List<ushort> Exchange = new List<ushort>();
        public HashSet<ushort> ExchangeBought = new HashSet<ushort>();
        public byte FreeRefresh = 3;
        public DateTime ExchangeTime = DateTime.Now;
        public HashSet<ushort> Missions = new HashSet<ushort>();
        public HashSet<byte> Boxes = new HashSet<byte>();
        public DateTime OnlineSince;
        public Session Session;
    }

    sealed class Listing
    {
        public uint Serial;
        public uint Seller;
        public sSaveItem Item;
        public uint Price;
        public DateTime Until;
    }

    const int EXCHANGE_SHOWN = 6;
    const int AUCTION_PAGE = 18;
    const int AUCTION_SLOTS = 5;
    const byte EXCHANGE_STORE_NUM = 253;
    const ushort DAILY_BOX_PRIZE = 6;

    readonly Dictionary<Role, ShopState> mShop = new Dictionary<Role, ShopState>();
    readonly List<Listing> mListings = new List<Listing>();
    uint mNextSerial = 1;
    Dictionary<ushort, sStore> mStore = new Dictionary<ushort, sStore>();
    Dictionary<ushort, sItemType> mItemTypes = new Dictionary<ushort, sItemType>();
    sDayMission[] mDayMissions = new sDayMission[0];
    sActPrize[] mActPrizes = new sActPrize[0];
    Dictionary<ushort, sPrizeType> mPrizes = new Dictionary<ushort, sPrizeType>();

    /// <summary>
    /// Reads the goods, item types, daily missions and activity prizes from ASSETS/Data.
    /// </summary>
    public void LoadShopData(string assets)
    {
        string dir = Path.Combine(assets, "Data");
        mStore = StructReader.ReadsStoreArray(File.ReadAllBytes(Path.Combine(dir, "Store.bytes"))).ToDictionary(x => x.ID);
        mItemTypes = StructReader.ReadsItemTypeArray(File.ReadAllBytes(Path.Combine(dir, "ItemType.bytes"))).ToDictionary(x => x.ID);
        mDayMissions = StructReader.ReadsDayMissionArray(File.ReadAllBytes(Path.Combine(dir, "DayMission.bytes")));
        mActPrizes = StructReader.ReadsActPrizeArray(File.ReadAllBytes(Path.Combine(dir, "ActPrize.bytes")));
        mPrizes = StructReader.ReadsPrizeTypeArray(File.ReadAllBytes(Path.Combine(dir, "PrizeType.bytes"))).ToDictionary(x => x.ID);
    }

    bool HandleShop(Session s, byte m, byte sub, ref ByteArray buf)
    {
        Role role = s.Account != null ? s.Account.Role : null;
        if (role == null)
            return false;
        ShopState st = BagOf(role);
        if (st.Session != s)
        {
            st.Session = s;
            st.OnlineSince = DateTime.Now;
        }

        switch (m * 256 + sub)
        {
            case 3 * 256 + 10: StoreBuy(s, role, st, ref buf); return true;
            case 3 * 256 + 34: ExchangeList(s, st, TPacket.GetBufToByte(ref buf) == 2); return true;
            case 9 * 256 + 1: AuctionLaunch(s, role, st, ref buf); return true;
            case 9 * 256 + 2: AuctionRemove(s, role, st, ref buf); return true;
            case 9 * 256 + 3: AuctionBuy(s, role, st, ref buf); return true;
            case 9 * 256 + 4: AuctionList(s, ref buf); return true;
            case 4 * 256 + 17: RandomMissions(s); return true;
            case 4 * 256 + 18: MissionDone(s, st, ref buf); return true;
            case 4 * 256 + 19: DailyBox(s, role, st, ref buf); return true;
            case 15 * 256 + 24: OnlineTime(s, st, ref buf); return true;
            case 1 * 256 + 101: Console.WriteLine("[GameServer] {0} reports a payment's step (not paid here): {1} chars", s.Account.Name, TPacket.GetBufToStr(ref buf).Length); return true;
            case (int)ReqSubGType.Active * 256 + (int)ReqGActive.SetOpenFlag: LimitedShowControl(s, role, ref buf); return true;
        }
        return false;
    }

    #region money and bag

    /// <summary>
    /// The role's balance of a price's kind: its value of that ItemSys.eItemValueKind (gold, money,
    /// activity coin, honor...); a kind that is no value kind is 0.
    /// </summary>
    uint Balance(Role role, ushort kind)
    {
        return IsValueKind(kind) ? ValueOf(role, (byte)kind) : 0;
    }

    /// <summary>
    /// Sets a role's gold, the bought currency (a role starts with none), as a paid purchase would;
    /// false when the account has no role.
    /// </summary>
    public bool SetGold(string account, uint gold)
    {
        lock (mLock)
        {
            Account a;
            if (!mAccounts.TryGetValue(account, out a) || a.Role == null)
                return false;
            a.Role.GoldMoney = gold;
            return true;
        }
    }

    /// <summary>
    /// Takes an affordable price (Balance) from the role's value of its kind.
    /// </summary>
    void Pay(Role role, ushort kind, uint price)
    {
        SetValue(role, (byte)kind, Balance(role, kind) - price);
    }

    int StackOf(ushort itemID)
    {
        sItemType type;
        return mItemTypes.TryGetValue(itemID, out type) && type.NumStack > 1 ? type.NumStack : 1;
    }

    /// <summary>
    /// Puts num of an item in the bag, topping up stacks of it first, then the lowest empty slots;
    /// false (and nothing put) when it does not fit. The slots changed are added to changed.
    /// Equipment is made with its values rolled (RollAttrs).
    /// </summary>
    bool AddToBag(Role role, ShopState st, ushort itemID, int num, List<ushort> changed)
    {
        int stack = StackOf(itemID);
        int room = 0;
        foreach (sSaveItem it in st.Bag.Values)
            if (it.ID == itemID) room += stack - it.NumStack;
        room += (role.BagNum - st.Bag.Count) * stack;
        if (room < num)
            return false;

        foreach (ushort idx in st.Bag.Keys.OrderBy(x => x).ToList())
        {
            sSaveItem it = st.Bag[idx];
            if (num == 0 || it.ID != itemID || it.NumStack >= stack)
                continue;
            int put = Math.Min(num, stack - it.NumStack);
            it.NumStack += (byte)put;
            st.Bag[idx] = it;
            num -= put;
            changed.Add(idx);
        }
        for (ushort idx = 0; num > 0; idx++)
        {
            if (st.Bag.ContainsKey(idx))
                continue;
            sSaveItem it = new sSaveItem(true);
            it.ID = itemID;
            it.NumStack = (byte)Math.Min(num, stack);
            RollAttrs(it);
            st.Bag[idx] = it;
            num -= it.NumStack;
            changed.Add(idx);
        }
        return true;
    }

    /// <summary>
    /// A new piece of equipment's values (sSaveItem.AttrAy, what GCalculate adds to its wearer
    /// under the kinds of its BaseValueAy): each rolled between the row's DnBound and UpBound.
    /// </summary>
    void RollAttrs(sSaveItem it)
    {
        sItemType type;
        if (!IsEquip(it.ID) || !mItemTypes.TryGetValue(it.ID, out type) || type.BaseValueAy == null)
            return;
        for (int i = 0; i < it.AttrAy.Length && i < type.BaseValueAy.Length; i++)
        {
            int dn = Math.Min(type.BaseValueAy[i].DnBound, type.BaseValueAy[i].UpBound);
            it.AttrAy[i] = (ushort)mRandom.Next(dn, Math.Max(dn, (int)type.BaseValueAy[i].UpBound) + 1);
        }
    }

    void BagSlots(Reply r, ShopState st, List<ushort> changed)
    {
        r.Byte((byte)changed.Count);
        WriteSlots(r, st, changed);
    }

    /// <summary>
    /// [word idx][sSaveItem] for each slot (an empty item where the slot is empty).
    /// </summary>
    void WriteSlots(Reply r, ShopState st, List<ushort> slots)
    {
        foreach (ushort idx in slots)
        {
            sSaveItem it;
            if (!st.Bag.TryGetValue(idx, out it))
                it = new sSaveItem(true);
            r.Word(idx);
            Write(r, it);
        }
    }

    /// <summary>
    /// Writes a struct field by field as TPacket.GetBufToType reads it ([myatt(n)] arrays n long).
    /// </summary>
    static void Write(Reply r, object value)
    {
        foreach (FieldInfo f in value.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).OrderBy(x => x.MetadataToken))
        {
            object v = f.GetValue(value);
            myattAttribute att = f.GetCustomAttribute<myattAttribute>();
            if (f.FieldType.IsArray)
            {
                Array ay = (Array)v;
                Type elem = f.FieldType.GetElementType();
                int n = att != null ? att.Size : (ay == null ? 0 : ay.Length);
                if (att == null)
                    r.Word((ushort)n);
                for (int i = 0; i < n; i++)
                    WriteOne(r, elem, ay != null && i < ay.Length ? ay.GetValue(i) : Activator.CreateInstance(elem));
            }
            else
                WriteOne(r, f.FieldType, v);
        }
    }

    static void WriteOne(Reply r, Type t, object v)
    {
        if (t == typeof(byte)) r.Byte((byte)v);
        else if (t == typeof(ushort)) r.Word((ushort)v);
        else if (t == typeof(uint)) r.DWord((uint)v);
        else if (t == typeof(int)) r.DWord((uint)(int)v);
        else if (t == typeof(double)) r.Double((double)v);
        else Write(r, v);
    }

    #endregion

    #region 003 store

    /// <summary>
    /// 003-010 [byte 1][word store ID][byte count]: the goods must be open (or on this role's
    /// exchange list, not bought yet), affordable and fit the bag.
    /// </summary>
    void StoreBuy(Session s, Role role, ShopState st, ref ByteArray buf)
    {
        TPacket.GetBufToByte(ref buf);
        ushort id = TPacket.GetBufToWord(ref buf);
        byte count = TPacket.GetBufToByte(ref buf);
        Reply r = new Reply();
        sStore goods;
        bool exchange = st.Exchange.Contains(id);
        List<ushort> changed = new List<ushort>();
        byte result;
        if (!mStore.TryGetValue(id, out goods) || goods.Open != 1 || count == 0
            || (goods.StoreNum == EXCHANGE_STORE_NUM && (!exchange || st.ExchangeBought.Contains(id))))
            result = 4;
        else
        {
            uint price = (uint)(goods.Pricing == goods.Discount ? goods.Pricing : goods.Discount) * count;
            if (Balance(role, goods.PriceKind) < price)
                result = 2;
            else if (!AddToBag(role, st, goods.ItemID, goods.Num * count, changed))
                result = 3;
            else
            {
                Pay(role, goods.PriceKind, price);
                if (exchange)
                    st.ExchangeBought.Add(id);
                result = 1;
            }
        }
        r.Byte(result).Word(id).Byte(count);
        if (result == 1)
        {
            r.Byte((byte)goods.PriceKind).DWord(Balance(role, goods.PriceKind));
            BagSlots(r, st, changed);
        }
        Send(s, 3, 10, r);
        if (result == 1 && exchange)
            ExchangeList(s, st, false);
    }

    /// <summary>
    /// 003-034 [byte 1 query / 2 refresh]: the exchange goods on offer to this role, drawn from the
    /// exchange store's rows; a refresh draws anew, free three times a day.
    /// </summary>
    void ExchangeList(Session s, ShopState st, bool refresh)
    {
        if (st.ExchangeTime.Date != DateTime.Today)
            st.FreeRefresh = 3;
        if ((refresh && st.FreeRefresh > 0) || st.Exchange.Count == 0)
        {
            if (refresh)
                st.FreeRefresh--;
            st.Exchange = mStore.Values.Where(x => x.StoreNum == EXCHANGE_STORE_NUM && x.Open == 1)
                .OrderBy(x => Guid.NewGuid()).Take(EXCHANGE_SHOWN).Select(x => x.ID).ToList();
            st.ExchangeBought.Clear();
            st.ExchangeTime = DateTime.Now;
        }
        Reply r = new Reply().Double(st.ExchangeTime.ToOADate()).Byte(st.FreeRefresh).Byte((byte)st.Exchange.Count);
        foreach (ushort id in st.Exchange)
            r.Word(id).Byte((byte)(st.ExchangeBought.Contains(id) ? 1 : 0));
        Send(s, 3, 34, r);
    }

    #endregion

    #region 009 auction

    /// <summary>
    /// 009-001/002 reply: [byte result], the bag slots that changed, then the role's own goods on sale.
    /// </summary>
    void SendLaunches(Session s, byte sub, Role role, ShopState st, byte result, List<ushort> changed)
    {
        Reply r = new Reply().Byte(result);
        BagSlots(r, st, changed);
        List<Listing> mine = mListings.Where(x => x.Seller == role.ManID).ToList();
        r.Byte((byte)mine.Count);
        foreach (Listing l in mine)
            Auction(r, l);
        Send(s, 9, sub, r);
    }

    static void Auction(Reply r, Listing l)
    {
        r.DWord(l.Serial);
        Write(r, l.Item);
        r.DWord(l.Price).DWord(l.Seller).Double(l.Until.ToOADate());
    }

    /// <summary>
    /// 009-001 [byte 1][dword bag slot][dword count][dword unit price]: the count is taken out of
    /// the slot and put on sale for two days.
    /// </summary>
    void AuctionLaunch(Session s, Role role, ShopState st, ref ByteArray buf)
    {
        TPacket.GetBufToByte(ref buf);
        ushort idx = (ushort)TPacket.GetBufToDWord(ref buf);
        uint num = TPacket.GetBufToDWord(ref buf);
        uint price = TPacket.GetBufToDWord(ref buf);
        List<ushort> changed = new List<ushort>();
        sSaveItem it;
        byte result;
        if (!st.Bag.TryGetValue(idx, out it) || num == 0 || num > it.NumStack)
            result = 2;
        else if (mListings.Count(x => x.Seller == role.ManID) >= AUCTION_SLOTS)
            result = 3;
        else
        {
            sSaveItem sold = it;
            sold.NumStack = (byte)num;
            it.NumStack -= (byte)num;
            if (it.NumStack == 0) st.Bag.Remove(idx); else st.Bag[idx] = it;
            changed.Add(idx);
            mListings.Add(new Listing { Serial = mNextSerial++, Seller = role.ManID, Item = sold, Price = price, Until = DateTime.Now.AddDays(2) });
            result = 1;
        }
        SendLaunches(s, 1, role, st, result, changed);
    }

    /// <summary>
    /// 009-002 [dword serial]: the seller's own goods come back to the bag.
    /// </summary>
    void AuctionRemove(Session s, Role role, ShopState st, ref ByteArray buf)
    {
        uint serial = TPacket.GetBufToDWord(ref buf);
        Listing l = mListings.Find(x => x.Serial == serial);
        List<ushort> changed = new List<ushort>();
        byte result;
        if (l == null || l.Seller != role.ManID)
            result = 4;
        else if (!AddToBag(role, st, l.Item.ID, l.Item.NumStack, changed))
            result = 3;
        else
        {
            mListings.Remove(l);
            result = 1;
        }
        SendLaunches(s, 2, role, st, result, changed);
    }

    /// <summary>
    /// 009-003 [dword serial]: the buyer pays the price in money to the seller and gets the goods.
    /// </summary>
    void AuctionBuy(Session s, Role role, ShopState st, ref ByteArray buf)
    {
        uint serial = TPacket.GetBufToDWord(ref buf);
        Listing l = mListings.Find(x => x.Serial == serial);
        List<ushort> changed = new List<ushort>();
        byte result;
        if (l == null)
            result = 2;
        else if (l.Seller == role.ManID)
            result = 4;
        else if (role.Money < l.Price)
            result = 3;
        else if (!AddToBag(role, st, l.Item.ID, l.Item.NumStack, changed))
            result = 5;
        else
        {
            role.Money -= l.Price;
            Role seller = RoleByID(l.Seller);
            if (seller != null)
                seller.Money += l.Price;
            mListings.Remove(l);
            result = 1;
        }
        Reply r = new Reply().Byte(result).DWord(serial);
        if (result == 1)
        {
            r.Byte(3).DWord(role.Money);
            BagSlots(r, st, changed);
        }
        Send(s, 9, 3, r);
    }

    /// <summary>
    /// 009-004 [byte first kind][byte last kind][byte page], and for a search [byte count][word
    /// item ID]... ([dword serial] for one listing): a page of the goods on sale in that range.
    /// </summary>
    void AuctionList(Session s, ref ByteArray buf)
    {
        byte start = TPacket.GetBufToByte(ref buf);
        byte end = TPacket.GetBufToByte(ref buf);
        byte page = TPacket.GetBufToByte(ref buf);
        HashSet<ushort> ids = null;
        uint serial = 0;
        if (buf.Index < buf.Size)
        {
            ids = new HashSet<ushort>();
            byte count = TPacket.GetBufToByte(ref buf);
            for (int i = 0; i < count; i++)
                ids.Add(TPacket.GetBufToWord(ref buf));
            if (buf.Index + 4 <= buf.Size)
                serial = TPacket.GetBufToDWord(ref buf);
        }
        mListings.RemoveAll(x => x.Until < DateTime.Now);
        List<Listing> found = mListings.Where(x =>
        {
            sItemType type;
            byte kind = mItemTypes.TryGetValue(x.Item.ID, out type) ? type.Kind : (byte)0;
            return kind >= start && kind <= end && (ids == null || ids.Contains(x.Item.ID)) && (serial == 0 || x.Serial == serial);
        }).Skip(page * AUCTION_PAGE).Take(AUCTION_PAGE).ToList();
        Reply r = new Reply().Byte(page).Byte((byte)found.Count);
        foreach (Listing l in found)
            Auction(r, l);
        Send(s, 9, 4, r);
    }

    #endregion

    #region 004 daily missions

    /// <summary>
    /// 004-017: today's random missions, every random-mission row of the table.
    /// </summary>
    void RandomMissions(Session s)
    {
        sDayMission[] today = mDayMissions.Where(x => x.Type == (byte)DailyEventSys.DailyEvent.DailyEventType.RandomMission).ToArray();
        Reply r = new Reply().Byte((byte)today.Length);
        foreach (sDayMission d in today)
            Write(r, d);
        Send(s, 4, 17, r);
    }

    /// <summary>
    /// 004-018 [word mission]: a mission of the table is counted done once a day.
    /// </summary>
    void MissionDone(Session s, ShopState st, ref ByteArray buf)
    {
        ushort id = TPacket.GetBufToWord(ref buf);
        int i = Array.FindIndex(mDayMissions, x => x.ID == id);
        bool ok = i >= 0 && st.Missions.Add(id);
        Send(s, 4, 18, new Reply().Byte((byte)(ok ? 1 : 0)).Word(id).Word(i >= 0 ? mDayMissions[i].Sign : (ushort)0));
    }

    /// <summary>
    /// 004-019 [byte box]: a box of the daily activity prize is given once, when the activity points
    /// of the missions done reach its limit; its prize is given by GiveRewards (experience and value
    /// kinds to the role, items to the bag, pushed in 003-001/003-002 before the reply, whose slot
    /// list is then empty).
    /// </summary>
    void DailyBox(Session s, Role role, ShopState st, ref ByteArray buf)
    {
        byte box = TPacket.GetBufToByte(ref buf);
        sActPrize prize = Array.Find(mActPrizes, x => x.ID == DAILY_BOX_PRIZE);
        int points = mDayMissions.Where(x => st.Missions.Contains(x.ID)).Sum(x => x.ActiveReward);
        byte result;
        sActPrizeInfo info = default(sActPrizeInfo);
        if (prize.InfoAy == null || box >= prize.InfoAy.Length || prize.InfoAy[box].Value == 0 || points < prize.InfoAy[box].Value)
            result = 2;
        else if (st.Boxes.Contains(box))
            result = 3;
        else
        {
            info = prize.InfoAy[box];
            st.Boxes.Add(box);
            GivePrize(s, role, info.PrizeID, 1, new List<sPrizeReward>());
            result = 1;
        }
        Reply r = new Reply().Byte(result).Byte(box).Word(info.PrizeFlag);
        if (result == 1)
            BagSlots(r, st, new List<ushort>());
        Send(s, 4, 19, r);
    }

    #endregion

    #region 015-024 online time

    /// <summary>
    /// 015-024 [byte 1 today / 2 the limited-time event]: the time on line since this role came on
    /// (today's as the cards count it and the cards that paid, GameServer.Active; one login day).
    /// </summary>
    void OnlineTime(Session s, ShopState st, ref ByteArray buf)
    {
        byte kind = TPacket.GetBufToByte(ref buf);
        uint seconds = kind == 1 ? CardClock(s.Account.Role) : (uint)(DateTime.Now - st.OnlineSince).TotalSeconds;
        Reply r = new Reply().Byte(kind).DWord(seconds);
        if (kind == 1) r.Byte(CardsPaid(s.Account.Role)); else r.Word(1);
        Send(s, 15, 24, r);
    }

    #endregion

    #region the limited product (act 40)

    /// <summary>
    /// The limited product's activity: ActData Idx 50 (LimitedProductSys.eLimitedKind), act 40. It
    /// runs as every activity does; nothing of it is paid here.
    /// </summary>
    public const ushort LIMITED_PRODUCT_ACT = 40;

    sActData LimitedProductRow => ActRows.Find(x => x.ActID == LIMITED_PRODUCT_ACT);

    /// <summary>
    /// 015-050, sent before the answer (015-001) to the limited product's query (015-002 [word 40]):
    /// [byte count] then [byte product][word item][dword num], the goods of each product (the first
    /// reward of its prize row), numbered as LimitedProductSys counts them: its ActPrize rows with a
    /// price (Value), in order.
    /// </summary>
    void SendLimitedGoods(Session s)
    {
        List<sActPrizeInfo> products = ActPrizeOf(LimitedProductRow.PrizeID).InfoAy.Where(x => x.Value != 0).ToList();
        Reply r = new Reply().Byte((byte)products.Count);
        for (int i = 0; i < products.Count; i++)
        {
            sPrizeType prize;
            sPrizeReward goods = mPrizes.TryGetValue(products[i].PrizeID, out prize) && prize.Reward.Length > 0 ? prize.Reward[0] : new sPrizeReward();
            r.Byte((byte)i).Word(goods.ItemID).DWord(goods.Num);
        }
        Send(s, 15, NetMsgRegister.SUB_LIMITED_GOODS, r);
    }

    /// <summary>
    /// 032-001 [word act] (UI079's "don't show again"): sets the limited product's show flag (its
    /// ActData ValueAy[7], a flag of the day) -> 015-040, then [byte 1][word act] (2 another act).
    /// </summary>
    void LimitedShowControl(Session s, Role role, ref ByteArray buf)
    {
        ushort id = TPacket.GetBufToWord(ref buf);
        byte result = ACT_WRONG;
        if (id == LIMITED_PRODUCT_ACT)
        {
            List<ushort> flags = new List<ushort>();
            SetActFlag(ActiveOf(role), (ushort)LimitedProductRow.ValueAy[7], flags);
            SendActFlags(s, flags);
            result = ACT_OK;
        }
        Send(s, (byte)ReqSubGType.Active, (byte)ReqGActive.SetOpenFlag, new Reply().Byte(result).Word(id));
    }

    #endregion
}
