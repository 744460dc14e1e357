// Stand-in for the game's server: activities requests (the activities that run, the daily sign-in, the online prize).
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// An activity runs when the data's ActData names it with a kind (ActKind 0 is no server
/// activity): it started yesterday and ends in a week, once (loop kind 4), on its second day.
/// 015-001 lists them, [byte count] then sActInfo each in the client's layout (a DateTime as its
/// 8 binary bytes, sLoopDateAy with a word count). The sign-in (act 1) and the online prize (act
/// 21's five cards, drawn as act 20, and its limited-time prize) are played with 015-003 and
/// taken with 015-004: each reply is [byte result][word act] (1 done, 2 no such activity, 5 the
/// condition is not met, 6 not running, 10 taken before). The flags they set are sent first
/// (015-040), with the bag slots and values they give. Flags 7001-7900 last the day (which turns
/// at 06:00, as on the client), 7901-8000 the month; sign-in counts are the month's role counts.
/// The event pages (acts 22 and 65, EventActivityType) take their day pages' task prizes and their
/// final reward with 015-004; the first purchase (act 17) gives its stage prizes only for a paid
/// stage, and nothing is paid here. 015-101 answers the role's place on a list. Feed BoBo (act 19)
/// and the celebration's achievement pages are played and taken by the rules of GameServer.Events.
/// </summary>
public sealed partial class GameServer
{
    public const ushort SIGN_IN_ACT = 1, FIRST_PURCHASE_ACT = 17, ONLINE_CARD_ACT = 20, ONLINE_ACT = 21;
    const byte ACT_DAY = 2;              // every activity is on its second day
    const byte ACT_OK = 1, ACT_WRONG = 2, ACT_NOT_MET = 5, ACT_CLOSED = 6, ACT_TAKEN = 10;
    const int ONLINE_CARDS = 5;
    const byte ROLE_VIP = 0;             // no VIP level is sold here
    const uint LOGIN_DAYS = 1;           // as 015-024 counts them

    sealed class ActiveState
    {
        public Dictionary<ushort, DateTime> Flags = new Dictionary<ushort, DateTime>();
        public Dictionary<byte, DateTime> CardsPaid = new Dictionary<byte, DateTime>();
        public DateTime CountMonth;
    }

    List<sActData> mActData;
    readonly Dictionary<Role, ActiveState> mActive = new Dictionary<Role, ActiveState>();
    readonly Random mActRandom = new Random();

    List<sActData> ActRows
    {
        get
        {
            if (mActData == null)
                mActData = new List<sActData>(StructReader.ReadsActDataArray(Table("ActData")));
            return mActData;
        }
    }

    ActiveState ActiveOf(Role role) => StateOf(mActive, role);

    void ActiveQuery(Session s, byte sub, ref ByteArray buf)
    {
        int asked = sub == 2 ? TPacket.GetBufToWord(ref buf) : -1;
        List<sActData> running = ActRows.FindAll(x => x.ActKind != 0 && (asked < 0 || x.ActID == asked));
        DateTime today = DateTime.Today;
        Reply r = new Reply().Byte((byte)running.Count);
        foreach (sActData d in running)
        {
            r.Byte((byte)d.Idx).Byte(1).Byte(ACT_DAY);
            foreach (DateTime t in new[] { today.AddDays(-1), today.AddDays(7), today.AddDays(-1), today.AddDays(7) })
                r.DWord((uint)t.Ticks).DWord((uint)(t.Ticks >> 32));
            r.Byte(4).Word(3).Byte(0).Byte(0).Byte(0);
        }
        if (asked == LIMITED_PRODUCT_ACT)
            SendLimitedGoods(s);
        Send(s, 15, 1, r);
    }

    bool HandleActive(Session s, byte m, byte sub, ref ByteArray buf)
    {
        Role role = s.Account != null ? s.Account.Role : null;
        if (role == null || m != (byte)ECallSsjjType.Active)
            return false;
        if (sub == (byte)ERankingOperation.QueryMyself)
        {
            RankPlace(s, role, ref buf);
            return true;
        }
        if (sub != 3 && sub != 4)
            return false;
        ushort id = TPacket.GetBufToWord(ref buf);
        sActData act = ActRows.Find(x => x.ActID == (id == ONLINE_CARD_ACT ? ONLINE_ACT : id));
        // a day page belongs to the event page that lists it, and runs while that runs
        sActData evt = ActRows.Find(x => x.ActKind != 0 && IsEventPage(x.ActID) && x.ValueAy.Skip(3).Take(5).Contains(id));
        List<ushort> flags = new List<ushort>(), slots = new List<ushort>();
        List<byte> values = new List<byte>();
        Reply extra = new Reply();
        byte result;
        if (evt.ActKind != 0 && sub == 4)
            result = EventTask(role, evt, act, ref buf, flags, slots, values);
        else if (sub == 4 && IsGuildAct(id))
            result = GuildAct(role, act, ref buf, flags, slots, values);
        else if (act.ActKind == 0)
            result = act.ActID == 0 ? ACT_WRONG : ACT_CLOSED;
        else if (sub == 3)
            result = id == SIGN_IN_ACT ? SignIn(role, act, flags, slots, values) : id == FEED_ACT ? FeedStart(role, act) : ACT_WRONG;
        else if (id == SIGN_IN_ACT)
            result = SignInDouble(role, act, TPacket.GetBufToByte(ref buf), flags, slots, values);
        else if (id == ONLINE_CARD_ACT)
            result = DrawCard(role, act, TPacket.GetBufToByte(ref buf), extra, flags, slots, values);
        else if (id == ONLINE_ACT)
            result = OnlineSpecial(role, act, flags, slots, values);
        else if (id == FEED_ACT)
            result = FeedPrize(role, act, TPacket.GetBufToWord(ref buf), extra, flags, slots, values);
        else if (CEL_ARCH_ACTS.Contains(id))
            result = CelebrationArch(role, act, ref buf, flags, slots, values);
        else if (IsEventPage(id))
            result = EventFinal(role, act, flags, slots, values);
        else if (id == FIRST_PURCHASE_ACT)
            result = ACT_NOT_MET;        // the role's stage (its dynamic flag) is never paid for here
        else
            result = ACT_WRONG;

        SendActFlags(s, flags);
        if (id == SIGN_IN_ACT && result == ACT_OK)
            SendByteCount(s, role, (byte)act.ValueAy[1]);
        if (slots.Count > 0)
            SendSlots(s, BagOf(role), slots, true);
        SendValues(s, role, values);
        Reply r = new Reply().Byte(result).Word(id);
        if (result == ACT_OK)
            foreach (byte b in extra.ToArray())
                r.Byte(b);
        Send(s, 15, sub, r);
        if (id == ONLINE_CARD_ACT && result == ACT_OK)
            Send(s, 15, 24, new Reply().Byte(1).DWord(CardClock(role)).Byte(CardsPaid(role)));
        return true;
    }

    /// <summary>
    /// After entering: the flags of the activities that still hold (after the day's reset of
    /// 001-074), and the month's counts restarted when the month turned. Then 015-002, the
    /// activity rows the server changed from the shipped data ([byte count], none here): after it
    /// the client sorts its activities into the activity door afresh (ActiveDoorSys.SetData).
    /// </summary>
    void ActiveEnter(Session s)
    {
        ActiveState a = ActiveOf(s.Account.Role);
        MonthTurn(s.Account.Role, a);
        SendActFlags(s, a.Flags.Keys.Where(f => HasActFlag(a, f)).ToList());
        Send(s, 15, 2, new Reply().Byte(0));
    }

    #region flags and counts

    static DateTime GameDay(DateTime t) { return t.AddHours(-6).Date; }

    bool HasActFlag(ActiveState a, ushort flag)
    {
        DateTime set;
        if (flag == 0 || !a.Flags.TryGetValue(flag, out set))
            return false;
        DateTime now = GameDay(DateTime.Now), then = GameDay(set);
        if (flag >= 7001 && flag <= 7900 || flag == SALARY_FLAG)
            return now == then;
        if (flag >= 7901 && flag <= 8000)
            return now.Year == then.Year && now.Month == then.Month;
        return true;
    }

    void SetActFlag(ActiveState a, ushort flag, List<ushort> flags)
    {
        if (flag == 0)
            return;
        a.Flags[flag] = DateTime.Now;
        flags.Add(flag);
    }

    /// <summary>
    /// 015-040: [byte count] then [word flag][byte 1 set] each.
    /// </summary>
    void SendActFlags(Session s, List<ushort> flags)
    {
        if (flags.Count == 0)
            return;
        Reply r = new Reply().Byte((byte)flags.Count);
        foreach (ushort f in flags)
            r.Word(f).Byte(1);
        Send(s, 15, NetMsgRegister.SUB_ACTIVE_FLAGS, r);
    }

    /// <summary>
    /// A role count that changed, as its query's answer: [byte 1][byte idx][byte now][byte max].
    /// </summary>
    void SendByteCount(Session s, Role role, byte idx)
    {
        byte now;
        role.ByteCounts.TryGetValue(idx, out now);
        Send(s, (byte)NetProto.ProtoType.PTYPE_ARCHIVE_GETONE, (byte)NetProto.ArchiveOption.CSGetRoleCount,
            new Reply().Byte(1).Byte(idx).Byte(now).Byte(CountMax(idx)));
    }

    /// <summary>
    /// The month's role counts (181-200, as the client clears them) start again in a new month.
    /// </summary>
    void MonthTurn(Role role, ActiveState a)
    {
        DateTime day = GameDay(DateTime.Now);
        if (a.CountMonth.Year == day.Year && a.CountMonth.Month == day.Month)
            return;
        a.CountMonth = day;
        for (byte i = 181; i <= 200; i++)
            role.ByteCounts.Remove(i);
    }

    sActPrize ActPrizeOf(ushort id)
    {
        sActPrize p = Array.Find(mActPrizes, x => x.ID == id);
        return p.InfoAy != null ? p : new sActPrize(true);
    }

    byte GiveActPrize(Role role, ushort prizeID, List<ushort> slots, List<byte> values)
    {
        return prizeID == 0 || GivePrize(role, BagOf(role), prizeID, 1, slots, values) ? ACT_OK : ACT_NOT_MET;
    }

    /// <summary>
    /// The prize, and on ACT_OK the flag that marks it taken.
    /// </summary>
    byte GiveActPrize(Role role, ushort prizeID, ActiveState a, ushort flag, List<ushort> flags, List<ushort> slots, List<byte> values)
    {
        byte result = GiveActPrize(role, prizeID, slots, values);
        if (result == ACT_OK)
            SetActFlag(a, flag, flags);
        return result;
    }

    #endregion

    #region sign-in

    /// <summary>
    /// The month's days that have a prize, in order; the n-th sign-in of the month takes the n-th.
    /// ValueAy: [0] today's flag, [1] the month's sign-in count, [2] its make-up count.
    /// </summary>
    List<sActPrizeInfo> SignInDays(sActData act)
    {
        DateTime day = GameDay(DateTime.Now);
        return ActPrizeOf(act.PrizeID).InfoAy.Take(DateTime.DaysInMonth(day.Year, day.Month)).Where(x => x.PrizeID != 0).ToList();
    }

    byte SignIn(Role role, sActData act, List<ushort> flags, List<ushort> slots, List<byte> values)
    {
        ActiveState a = ActiveOf(role);
        MonthTurn(role, a);
        byte countIdx = (byte)act.ValueAy[1], count;
        role.ByteCounts.TryGetValue(countIdx, out count);
        List<sActPrizeInfo> days = SignInDays(act);
        if (HasActFlag(a, (ushort)act.ValueAy[0]))
            return ACT_TAKEN;
        if (count >= days.Count)
            return ACT_NOT_MET;
        byte result = GiveActPrize(role, days[count].PrizeID, a, (ushort)act.ValueAy[0], flags, slots, values);
        if (result == ACT_OK)
            role.ByteCounts[countIdx] = (byte)(count + 1);
        return result;
    }

    /// <summary>
    /// The make-up sign-in (UIUse RetroactiveSignIn, before it is paid; false: refused, nothing paid):
    /// once today is signed, while fewer days are signed than today's date and a make-up is left
    /// (ValueAy[2] counts them, CountMax the most), the next day's prize as SignIn pays it; both
    /// counts pushed.
    /// </summary>
    bool UseSignInFeature(Session s, Role role, EUISell feature)
    {
        if (feature != EUISell.RetroactiveSignIn)
            return true;
        sActData act = ActRows.Find(x => x.ActID == SIGN_IN_ACT);
        ActiveState a = ActiveOf(role);
        MonthTurn(role, a);
        byte countIdx = (byte)act.ValueAy[1], madeIdx = (byte)act.ValueAy[2], count, made;
        role.ByteCounts.TryGetValue(countIdx, out count);
        role.ByteCounts.TryGetValue(madeIdx, out made);
        List<sActPrizeInfo> days = SignInDays(act);
        List<ushort> slots = new List<ushort>();
        List<byte> values = new List<byte>();
        if (!HasActFlag(a, (ushort)act.ValueAy[0]) || count >= Math.Min(days.Count, GameDay(DateTime.Now).Day) || made >= CountMax(madeIdx)
            || GiveActPrize(role, days[count].PrizeID, slots, values) != ACT_OK)
            return false;
        role.ByteCounts[countIdx] = (byte)(count + 1);
        role.ByteCounts[madeIdx] = (byte)(made + 1);
        SendByteCount(s, role, countIdx);
        SendByteCount(s, role, madeIdx);
        if (slots.Count > 0)
            SendSlots(s, BagOf(role), slots, true);
        SendValues(s, role, values);
        return true;
    }

    /// <summary>
    /// 015-004 [word 1][byte day]: a signed day's prize once more, for a VIP level of at least
    /// its Value; its PrizeFlag marks it taken.
    /// </summary>
    byte SignInDouble(Role role, sActData act, byte day, List<ushort> flags, List<ushort> slots, List<byte> values)
    {
        ActiveState a = ActiveOf(role);
        byte count;
        role.ByteCounts.TryGetValue((byte)act.ValueAy[1], out count);
        DateTime today = GameDay(DateTime.Now);
        sActPrizeInfo[] all = ActPrizeOf(act.PrizeID).InfoAy;
        if (day >= DateTime.DaysInMonth(today.Year, today.Month) || all[day].PrizeID == 0 || all[day].Value == 0
            || all.Take(day).Count(x => x.PrizeID != 0) >= count)
            return ACT_NOT_MET;
        if (HasActFlag(a, all[day].PrizeFlag))
            return ACT_TAKEN;
        if (ROLE_VIP < all[day].Value)
            return ACT_NOT_MET;
        return GiveActPrize(role, all[day].PrizeID, a, all[day].PrizeFlag, flags, slots, values);
    }

    #endregion

    #region online prize

    /// <summary>
    /// Today's time on line as the cards count it: it stops at the first card not drawn yet,
    /// until it is drawn. Act 21's prize rows are the cards ([Value] minutes, [PrizeFlag] drawn).
    /// </summary>
    uint CardClock(Role role)
    {
        uint seconds = (uint)(DateTime.Now - BagOf(role).OnlineSince).TotalSeconds;
        sActData act = ActRows.Find(x => x.ActID == ONLINE_ACT);
        ActiveState a = ActiveOf(role);
        foreach (sActPrizeInfo card in ActPrizeOf(act.PrizeID).InfoAy.Take(ONLINE_CARDS))
        {
            if (card.PrizeFlag != 0 && !HasActFlag(a, card.PrizeFlag))
                return Math.Min(seconds, card.Value * 60);
        }
        return seconds;
    }

    /// <summary>
    /// Bit i+1 set: card i, drawn today, paid out.
    /// </summary>
    byte CardsPaid(Role role)
    {
        byte bits = 0;
        foreach (KeyValuePair<byte, DateTime> kv in ActiveOf(role).CardsPaid)
            if (GameDay(kv.Value) == GameDay(DateTime.Now))
                bits |= (byte)(1 << kv.Key);   // read as flag position card + 1
        return bits;
    }

    /// <summary>
    /// 015-004 [word 20][byte card]: a card whose time has come is turned; it pays out its prize
    /// or nothing, by chance. The fifth turned card also gives the prize of the draw-result row
    /// (act 21 ValueAy[0]) of how many paid. The reply adds [byte card][bool paid out]; the
    /// cards' time (015-024) follows.
    /// </summary>
    byte DrawCard(Role role, sActData act, byte idx, Reply extra, List<ushort> flags, List<ushort> slots, List<byte> values)
    {
        ActiveState a = ActiveOf(role);
        sActPrizeInfo[] cards = ActPrizeOf(act.PrizeID).InfoAy;
        if (idx >= ONLINE_CARDS)
            return ACT_WRONG;
        if (HasActFlag(a, cards[idx].PrizeFlag))
            return ACT_TAKEN;
        if (CardClock(role) < cards[idx].Value * 60)
            return ACT_NOT_MET;
        bool paid = mActRandom.Next(2) == 0;
        if (paid && GiveActPrize(role, cards[idx].PrizeID, slots, values) != ACT_OK)
            return ACT_NOT_MET;
        SetActFlag(a, cards[idx].PrizeFlag, flags);
        if (paid)
            a.CardsPaid[idx] = DateTime.Now;
        if (cards.Take(ONLINE_CARDS).All(c => HasActFlag(a, c.PrizeFlag)))
        {
            int got = 0;
            for (int i = 0; i < ONLINE_CARDS; i++)
                if ((CardsPaid(role) & (1 << i)) != 0) got++;
            sActPrizeInfo end = ActPrizeOf((ushort)act.ValueAy[0]).InfoAy[got];
            GiveActPrize(role, end.PrizeID, slots, values);
            SetActFlag(a, end.PrizeFlag, flags);
        }
        extra.Byte(idx).Byte((byte)(paid ? 1 : 0));
        return ACT_OK;
    }

    /// <summary>
    /// 015-004 [word 21]: the limited-time prize (PrizeType ValueAy[0]) for ValueAy[4] minutes on
    /// line or ValueAy[3] login days (one here), once (flag ValueAy[6]).
    /// </summary>
    byte OnlineSpecial(Role role, sActData act, List<ushort> flags, List<ushort> slots, List<byte> values)
    {
        ActiveState a = ActiveOf(role);
        if (HasActFlag(a, (ushort)act.ValueAy[6]))
            return ACT_TAKEN;
        if ((DateTime.Now - BagOf(role).OnlineSince).TotalSeconds < act.ValueAy[4] * 60 && LOGIN_DAYS < act.ValueAy[3])
            return ACT_NOT_MET;
        return GiveActPrize(role, (ushort)act.ValueAy[0], a, (ushort)act.ValueAy[6], flags, slots, values);
    }

    #endregion

    #region event pages

    static bool IsEventPage(ushort id)
    {
        return id == (ushort)EventActivityType.EATYPE_SCHEDULEMARK || id == (ushort)EventActivityType.EATYPE_POINTGIFTMARK;
    }

    /// <summary>
    /// 015-004 [word day act][byte tab][byte 1][byte slot]: the task in slot tab*10+slot of the
    /// day act's prize rows (the last row is never a task), on a day page that has come, once (its
    /// PrizeFlag), when reached: the day act's ValueAy[tab*3] is the kind counted, the row's Value
    /// the count asked for (a level to reach, a place to be within).
    /// </summary>
    byte EventTask(Role role, sActData evt, sActData day, ref ByteArray buf, List<ushort> flags, List<ushort> slots, List<byte> values)
    {
        byte tab = TPacket.GetBufToByte(ref buf);
        TPacket.GetBufToByte(ref buf);
        int slot = tab * 10 + TPacket.GetBufToByte(ref buf);
        sActPrizeInfo[] tasks = ActPrizeOf(day.PrizeID).InfoAy;
        if (tab >= 3 || slot >= tasks.Length - 1 || tasks[slot].PrizeID == 0)
            return ACT_WRONG;
        if (Array.IndexOf(evt.ValueAy, (uint)day.ActID, 3, 5) - 3 >= ACT_DAY)
            return ACT_NOT_MET;
        ActiveState a = ActiveOf(role);
        if (HasActFlag(a, tasks[slot].PrizeFlag))
            return ACT_TAKEN;
        uint kind = day.ValueAy[tab * 3], need = tasks[slot].Value;
        bool reached = kind == (uint)global::ProtoType.EAchievementKind.Level ? role.Lv >= need
            : kind == (uint)EActiveEventKindType.Rank && Place(role) > 0 && Place(role) <= need;
        if (!reached)
            return ACT_NOT_MET;
        return GiveActPrize(role, tasks[slot].PrizeID, a, tasks[slot].PrizeFlag, flags, slots, values);
    }

    /// <summary>
    /// 015-004 [word 22 or 65]: from the final-reward day (ValueAy[2]) on, each final row (the act's
    /// prize rows) whose Value the points reach, once; the points are the day pages' tasks taken.
    /// </summary>
    byte EventFinal(Role role, sActData act, List<ushort> flags, List<ushort> slots, List<byte> values)
    {
        if (ACT_DAY < act.ValueAy[2])
            return ACT_NOT_MET;
        ActiveState a = ActiveOf(role);
        int points = act.ValueAy.Skip(3).Take(5).Sum(d => ActPrizeOf(ActRows.Find(x => x.ActID == d).PrizeID).InfoAy
            .Count(t => t.PrizeID != 0 && HasActFlag(a, t.PrizeFlag)));
        List<sActPrizeInfo> due = ActPrizeOf(act.PrizeID).InfoAy
            .Where(x => x.PrizeID != 0 && x.Value <= points && !HasActFlag(a, x.PrizeFlag)).ToList();
        if (due.Count == 0)
            return ACT_NOT_MET;
        foreach (sActPrizeInfo x in due)
        {
            if (GiveActPrize(role, x.PrizeID, slots, values) != ACT_OK)
                return ACT_NOT_MET;
            SetActFlag(a, x.PrizeFlag, flags);
        }
        return ACT_OK;
    }

    /// <summary>
    /// The role's place (from 1) among the roles by level, then by who came first, as the rank
    /// boards here order them; every list is that one.
    /// </summary>
    int Place(Role role)
    {
        return mAccounts.Values.Where(x => x.Role != null).Select(x => x.Role)
            .OrderByDescending(x => x.Lv).ThenBy(x => x.ManID).ToList().IndexOf(role) + 1;
    }

    /// <summary>
    /// 015-101 [byte list kind][word type] -> [byte kind][word type][word place].
    /// </summary>
    void RankPlace(Session s, Role role, ref ByteArray buf)
    {
        byte kind = TPacket.GetBufToByte(ref buf);
        ushort type = TPacket.GetBufToWord(ref buf);
        Send(s, (byte)ECallSsjjType.Active, (byte)ERankingOperation.QueryMyself, new Reply().Byte(kind).Word(type).Word((ushort)Place(role)));
    }

    #endregion
}
