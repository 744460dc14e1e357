// Stand-in for the game's server: events - the bingo board, the role's buffs, feed BoBo (act 19) and the celebration's achievement pages.
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Bingo: a board is 16 BingoItemType rows drawn at random (003-017 the role's board, made at the
/// first ask; 003-018 a new one); a draw (003-019) costs BINGO_PRICE money and stops on a random
/// cell, whose item is given. Buffs: an AgingItem (kind 184) used gives the BuffType its Speed
/// names for its BaseValueAy[0].UpBound minutes a piece (the same buff runs longer); they are sent
/// as 004-116 at entry, when gained or cancelled (004-117) and when asked. Feed BoBo (act 19):
/// 015-003 starts a round inside the ActTime periods, once a day (the day's flag ValueAy[5]);
/// 015-004 [word score] pays score * ValueAy[0] / ValueAy[1] buns (its ActPrize's first row, once a bun),
/// at most ValueAy[0]. The celebration's achievement pages (ActID.ACTRED, ACTLINGGOT): 015-004
/// [byte 1][byte slot] takes the slot's prize when the act's condition (ValueAy[0], EArchType;
/// the role's level here) reaches the slot's Value, once (PrizeFlag).
/// </summary>
public sealed partial class GameServer
{
    const uint BINGO_PRICE = 100;
    const byte BINGO_MONEY = (byte)ItemSys.eItemValueKind.Money_3;
    public const ushort FEED_ACT = FeedBoBoSys.ACT_ID;
    const byte ACT_PLAYED_TODAY = 19;
    static readonly ushort[] CEL_ARCH_ACTS = { (ushort)ActID.ACTRED, (ushort)ActID.ACTLINGGOT };

    sealed class EventState
    {
        public byte[] Board;                                                // BingoItemType Idx a cell
        public List<KeyValuePair<ushort, DateTime>> Buffs = new List<KeyValuePair<ushort, DateTime>>();
        public bool Feeding;                                                // a round started, not paid
    }

    readonly Dictionary<Role, EventState> mEventStates = new Dictionary<Role, EventState>();
    readonly Random mEventRandom = new Random();
    sBingoItemType[] mBingoItems;

    EventState EventsOf(Role role) => StateOf(mEventStates, role);

    sBingoItemType[] BingoItems
    {
        get { return mBingoItems ?? (mBingoItems = StructReader.ReadsBingoItemTypeArray(Table("BingoItemType"))); }
    }

    bool HandleEvents(Session s, byte m, byte sub, ref ByteArray buf)
    {
        Role role = s.Account != null ? s.Account.Role : null;
        if (role == null)
            return false;
        switch (m * 256 + sub)
        {
            case 3 * 256 + 17:
            case 3 * 256 + 18:
                if (sub == 18 || EventsOf(role).Board == null)
                    EventsOf(role).Board = BingoItems.OrderBy(x => mEventRandom.Next()).Take(BingoSys.MAX_BINGO_COUNT).Select(x => x.Idx).ToArray();
                Reply board = new Reply();
                foreach (byte idx in EventsOf(role).Board)
                    board.Byte(idx);
                Send(s, 3, sub, board);
                return true;
            case 3 * 256 + 19: BingoDraw(s, role); return true;
            case 4 * 256 + NetMsgRegister.SUB_BUFFS: SendBuffs(s, role); return true;
            case 4 * 256 + 117: CancelBuff(s, role, ref buf); return true;
        }
        return false;
    }

    /// <summary>
    /// At entry: the role's buffs.
    /// </summary>
    void EventsEnter(Session s)
    {
        SendBuffs(s, s.Account.Role);
    }

    #region bingo

    /// <summary>
    /// 003-019 [byte draws, 1]: the money (003-002) and the cell's item (003-001 or 003-002) first,
    /// then [byte 1][byte cell]; [2][0] when the money is short.
    /// </summary>
    void BingoDraw(Session s, Role role)
    {
        EventState ev = EventsOf(role);
        if (ev.Board == null || Balance(role, BINGO_MONEY) < BINGO_PRICE)
        {
            Send(s, 3, 19, new Reply().Byte(NOT_ENOUGH).Byte(0));
            return;
        }
        Pay(role, BINGO_MONEY, BINGO_PRICE);
        SendValues(s, role, new[] { BINGO_MONEY });
        byte cell = (byte)mEventRandom.Next(ev.Board.Length);
        sBingoItemType item = Array.Find(BingoItems, x => x.Idx == ev.Board[cell]);
        GiveRewards(s, role, new[] { new sPrizeReward { ItemID = item.ItemID, Num = item.ItemNum } });
        Send(s, 3, 19, new Reply().Byte(OK).Byte(cell));
    }

    #endregion

    #region buffs

    /// <summary>
    /// 004-116: [byte count] then [byte slot][word buff][double OLE end] each, the ended ones gone.
    /// </summary>
    void SendBuffs(Session s, Role role)
    {
        List<KeyValuePair<ushort, DateTime>> buffs = EventsOf(role).Buffs;
        buffs.RemoveAll(x => x.Value <= DateTime.Now);
        Reply r = new Reply().Byte((byte)buffs.Count);
        for (int i = 0; i < buffs.Count; i++)
            r.Byte((byte)i).Word(buffs[i].Key).Double(buffs[i].Value.ToOADate());
        Send(s, 4, NetMsgRegister.SUB_BUFFS, r);
    }

    /// <summary>
    /// A buff item used: its buff for the item's minutes, after what is left of the same buff.
    /// False when the role holds as many buffs as the client shows.
    /// </summary>
    bool AddBuff(Session s, Role role, sItemType item, int num)
    {
        List<KeyValuePair<ushort, DateTime>> buffs = EventsOf(role).Buffs;
        buffs.RemoveAll(x => x.Value <= DateTime.Now);
        int i = buffs.FindIndex(x => x.Key == item.Speed);
        if (i < 0 && buffs.Count >= BufSys.MAX_BUF_COUNT)
            return false;
        DateTime from = i < 0 ? DateTime.Now : buffs[i].Value;
        KeyValuePair<ushort, DateTime> buff = new KeyValuePair<ushort, DateTime>(item.Speed, from.AddMinutes(item.BaseValueAy[0].UpBound * num));
        if (i < 0) buffs.Add(buff); else buffs[i] = buff;
        SendBuffs(s, role);
        return true;
    }

    /// <summary>
    /// 004-117 [byte slot][word buff]: a buff the role holds there ends (004-116), [byte 1]; else [3].
    /// </summary>
    void CancelBuff(Session s, Role role, ref ByteArray buf)
    {
        byte slot = TPacket.GetBufToByte(ref buf);
        ushort id = TPacket.GetBufToWord(ref buf);
        List<KeyValuePair<ushort, DateTime>> buffs = EventsOf(role).Buffs;
        bool ok = slot < buffs.Count && buffs[slot].Key == id;
        if (ok)
        {
            buffs.RemoveAt(slot);
            SendBuffs(s, role);
        }
        Send(s, 4, 117, new Reply().Byte(ok ? OK : NOT_USABLE));
    }

    #endregion

    #region feed BoBo, the celebration's achievement pages

    /// <summary>
    /// The server's clock inside one of the act's open periods of the ActTime table.
    /// </summary>
    bool ActTimeOpen(ushort act)
    {
        int minute = DateTime.Now.Hour * 60 + DateTime.Now.Minute;
        return StructReader.ReadsActTimeArray(Table("ActTime")).Where(x => x.ActID == act).SelectMany(x => x.OpenPeriod)
            .Any(p => minute >= p.StartHour * 60 + p.StartMinute && minute < p.EndHour * 60 + p.EndMinute);
    }

    /// <summary>
    /// 015-003 [word 19]: a round starts.
    /// </summary>
    byte FeedStart(Role role, sActData act)
    {
        if (!ActTimeOpen(act.ActID))
            return ACT_CLOSED;
        if (HasActFlag(ActiveOf(role), (ushort)act.ValueAy[5]))
            return ACT_PLAYED_TODAY;
        EventsOf(role).Feeding = true;
        return ACT_OK;
    }

    /// <summary>
    /// 015-004 [word 19][word score]: the round's buns; the reply adds [byte buns].
    /// </summary>
    byte FeedPrize(Role role, sActData act, ushort score, Reply extra, List<ushort> flags, List<ushort> slots, List<byte> values)
    {
        EventState ev = EventsOf(role);
        if (!ev.Feeding)
            return ACT_NOT_MET;
        uint buns = Math.Min(act.ValueAy[0], score * act.ValueAy[0] / Math.Max(1u, act.ValueAy[1]));
        if (buns > 0 && !GivePrize(role, BagOf(role), ActPrizeOf(act.PrizeID).InfoAy[0].PrizeID, (int)buns, slots, values))
            return ACT_NOT_MET;
        ev.Feeding = false;
        SetActFlag(ActiveOf(role), (ushort)act.ValueAy[5], flags);
        extra.Byte((byte)buns);
        return ACT_OK;
    }

    /// <summary>
    /// 015-004 [word act][byte 1][byte slot]: a celebration achievement page's slot.
    /// </summary>
    byte CelebrationArch(Role role, sActData act, ref ByteArray buf, List<ushort> flags, List<ushort> slots, List<byte> values)
    {
        TPacket.GetBufToByte(ref buf);
        byte slot = TPacket.GetBufToByte(ref buf);
        sActPrizeInfo[] rows = ActPrizeOf(act.PrizeID).InfoAy;
        if (slot >= rows.Length || rows[slot].PrizeID == 0)
            return ACT_WRONG;
        ActiveState a = ActiveOf(role);
        if (HasActFlag(a, rows[slot].PrizeFlag))
            return ACT_TAKEN;
        if (act.ValueAy[0] != (uint)ArchSys.EArchType.LvCheck || role.Lv < rows[slot].Value)
            return ACT_NOT_MET;
        return GiveActPrize(role, rows[slot].PrizeID, a, rows[slot].PrizeFlag, flags, slots, values);
    }

    #endregion
}
