// Stand-in for the game's server: the guild's activities (UI138: box, punch-in, salaries, hall of fame, donate, fight).
using System;
using System.Collections.Generic;
using System.Linq;
using MyIails;
using NetWork;

/// <summary>
/// A guild's welfare, kept by game day and game week (from Monday 06:00): its funds, the boxes it
/// holds (one when made, then at each week's turn the PrizeFlag of the last act-35 tier that last
/// week's contributions reach), who was handed a box this week, the members' contributions (all,
/// this week, last week), the day's and yesterday's punch-ins and who signed up for the fight.
/// 015-004 takes act 35 [dword member] (the leader hands a box: its prize, act 35 ValueAy[0], comes
/// by mail), act 7 (punch-in: the last tier reached by yesterday's punch-ins), act 32 (salaries: the
/// last tier the member's last week's contributions reach), act 34 (hall of fame: the tier prize of
/// each board the member is placed on); each once a game day (flags 7002, 8003, 7017). The donations
/// (UIUse DonateMoney1..3, 10, 20, 30 gold) add their Reward[0] to the member's contributions and
/// Reward[1] to the funds, within the day's count (role count 38) the member's rank may. 023-001
/// asks and 023-003 [word 38] signs up for the guild fight: [byte signed up].
/// </summary>
public sealed partial class GameServer
{
    public const ushort GUILD_PUNCH_ACT = 7, GUILD_DONATE_ACT = 31, GUILD_SALARY_ACT = 32, GUILD_FAME_ACT = 34, GUILD_BOX_ACT = 35, GUILD_FIGHT_ACT = 38;
    const ushort PUNCH_FLAG = 7002, SALARY_FLAG = 8003, FAME_FLAG = 7017;
    const byte DONATE_COUNT = 38, GUILD_START_BOXES = 1;
    const uint DONATE_GOLD = 10;

    sealed class GuildWelfare
    {
        public uint Money;
        public byte Boxes = GUILD_START_BOXES, PunchToday, PunchYesterday;
        public DateTime Day = GameDay(DateTime.Now), Week = GameWeek(DateTime.Now);
        public Dictionary<uint, uint> All = new Dictionary<uint, uint>(), ThisWeek = new Dictionary<uint, uint>(), LastWeek = new Dictionary<uint, uint>();
        public HashSet<uint> Boxed = new HashSet<uint>(), Fighters = new HashSet<uint>();
    }

    readonly Dictionary<ushort, GuildWelfare> mWelfare = new Dictionary<ushort, GuildWelfare>();

    static DateTime GameWeek(DateTime t) { DateTime d = GameDay(t); return d.AddDays(-(((int)d.DayOfWeek + 6) % 7)); }

    static uint Dues(Dictionary<uint, uint> d, uint id) { uint v; return d.TryGetValue(id, out v) ? v : 0; }

    static bool IsGuildAct(ushort id) { return id == GUILD_BOX_ACT || id == GUILD_PUNCH_ACT || id == GUILD_SALARY_ACT || id == GUILD_FAME_ACT; }

    /// <summary>
    /// The guild's welfare, turned to today and this week.
    /// </summary>
    GuildWelfare WelfareOf(GuildRec g)
    {
        GuildWelfare w;
        if (!mWelfare.TryGetValue(g.ID, out w))
            mWelfare[g.ID] = w = new GuildWelfare();
        DateTime day = GameDay(DateTime.Now), week = GameWeek(DateTime.Now);
        if (w.Day != day)
        {
            w.PunchYesterday = w.Day == day.AddDays(-1) ? w.PunchToday : (byte)0;
            w.PunchToday = 0;
            w.Day = day;
        }
        if (w.Week != week)
        {
            w.LastWeek = w.Week == week.AddDays(-7) ? w.ThisWeek : new Dictionary<uint, uint>();
            w.ThisWeek = new Dictionary<uint, uint>();
            w.Week = week;
            w.Boxed.Clear();
            w.Fighters.Clear();
            long total = w.LastWeek.Values.Sum(x => (long)x);
            w.Boxes = (byte)Math.Min(byte.MaxValue, w.Boxes + ActPrizeOf(ActOf(GUILD_BOX_ACT).PrizeID).InfoAy.LastOrDefault(x => x.Value != 0 && x.Value <= total).PrizeFlag);
        }
        return w;
    }

    sActData ActOf(ushort id) { return ActRows.Find(x => x.ActID == id); }

    /// <summary>
    /// The last prize tier of the act (with a prize) whose Value the count reaches, as UI138 reads them.
    /// </summary>
    sActPrizeInfo Tier(sActData act, uint count)
    {
        return ActPrizeOf(act.PrizeID).InfoAy.LastOrDefault(x => x.PrizeID != 0 && x.Value <= count);
    }

    /// <summary>
    /// 020-007's end: [byte boxes][byte hall of fame places][byte punch-ins today][byte yesterday].
    /// </summary>
    void PutWelfare(Reply r, GuildRec g)
    {
        GuildWelfare w = WelfareOf(g);
        r.Byte(w.Boxes).Byte((byte)Fame(g).Count).Byte(w.PunchToday).Byte(w.PunchYesterday);
    }

    /// <summary>
    /// 020-012's end of a member: [dword this week's contributions][dword last week's][byte box given].
    /// </summary>
    void PutDues(Reply r, GuildRec g, uint id)
    {
        GuildWelfare w = WelfareOf(g);
        r.DWord(Dues(w.ThisWeek, id)).DWord(Dues(w.LastWeek, id)).Byte((byte)(w.Boxed.Contains(id) ? 1 : 0));
    }

    bool SalaryDue(Role role)
    {
        GuildRec g = GuildOf(role.ManID);
        return g != null && !HasActFlag(ActiveOf(role), SALARY_FLAG) && Tier(ActOf(GUILD_SALARY_ACT), Dues(WelfareOf(g).LastWeek, role.ManID)).PrizeID != 0;
    }

    /// <summary>
    /// 015-004 of the guild's acts (box, punch-in, salaries, hall of fame).
    /// </summary>
    byte GuildAct(Role role, sActData act, ref ByteArray buf, List<ushort> flags, List<ushort> slots, List<byte> values)
    {
        GuildRec g = GuildOf(role.ManID);
        if (g == null)
            return ACT_NOT_MET;
        GuildWelfare w = WelfareOf(g);
        ActiveState a = ActiveOf(role);
        switch (act.ActID)
        {
            case GUILD_BOX_ACT:
                uint to = TPacket.GetBufToDWord(ref buf);
                if (g.Ranks[role.ManID] != (byte)eFAMembers.Leader || !g.Ranks.ContainsKey(to) || w.Boxes == 0 || !w.Boxed.Add(to))
                    return ACT_NOT_MET;
                w.Boxes--;
                MailPrize(to, (ushort)act.ValueAy[0]);
                return ACT_OK;
            case GUILD_PUNCH_ACT:
                if (HasActFlag(a, PUNCH_FLAG))
                    return ACT_TAKEN;
                byte punched = GiveActPrize(role, Tier(act, w.PunchYesterday).PrizeID, a, PUNCH_FLAG, flags, slots, values);
                if (punched == ACT_OK)
                    w.PunchToday++;
                return punched;
            case GUILD_SALARY_ACT:
                if (HasActFlag(a, SALARY_FLAG))
                    return ACT_TAKEN;
                ushort salary = Tier(act, Dues(w.LastWeek, role.ManID)).PrizeID;
                return salary == 0 ? ACT_NOT_MET : GiveActPrize(role, salary, a, SALARY_FLAG, flags, slots, values);
            case GUILD_FAME_ACT:
                if (HasActFlag(a, FAME_FLAG))
                    return ACT_TAKEN;
                List<ushort> prizes = Fame(g).Where(f => f.Item3 == role.ManID)
                    .Select(f => ActPrizeOf(act.PrizeID).InfoAy.FirstOrDefault(x => x.PrizeID != 0 && x.Value == f.Item1).PrizeID).Where(p => p != 0).ToList();
                if (prizes.Count == 0 || prizes.Any(p => GiveActPrize(role, p, slots, values) != ACT_OK))
                    return ACT_NOT_MET;
                SetActFlag(a, FAME_FLAG, flags);
                return ACT_OK;
        }
        return ACT_WRONG;
    }

    static bool IsDonation(byte id) { return id >= (byte)EUISell.DonateMoney1 && id <= (byte)EUISell.DonateMoney3; }

    static uint DonatePrice(byte id) { return DONATE_GOLD * (uint)(id - (byte)EUISell.DonateMoney1 + 1); }

    /// <summary>
    /// A donation before UIUse pays it (false: refused, nothing paid); other features pass.
    /// </summary>
    bool UseGuildFeature(Session s, Role role, byte id)
    {
        if (!IsDonation(id))
            return true;
        GuildRec g = GuildOf(role.ManID);
        sActPrizeInfo[] rows = ActPrizeOf(ActOf(GUILD_DONATE_ACT).PrizeID).InfoAy;
        byte done, rank = g != null ? g.Ranks[role.ManID] : byte.MaxValue;
        role.ByteCounts.TryGetValue(DONATE_COUNT, out done);
        uint limit = rank == 0 ? rows[3].Value : rank == 1 ? rows[3].Explan : rank == 2 ? rows[3].PrizeID : rank == 3 ? rows[3].PrizeFlag : 0u;
        sPrizeType p;
        if (done >= limit || !mPrizes.TryGetValue(rows[id - (byte)EUISell.DonateMoney1].PrizeID, out p))
            return false;
        GuildWelfare w = WelfareOf(g);
        w.All[role.ManID] = Dues(w.All, role.ManID) + p.Reward[0].Num;
        w.ThisWeek[role.ManID] = Dues(w.ThisWeek, role.ManID) + p.Reward[0].Num;
        w.Money += p.Reward[1].Num;
        role.ByteCounts[DONATE_COUNT] = (byte)(done + 1);
        SendByteCount(s, role, DONATE_COUNT);
        return true;
    }

    /// <summary>
    /// 023-001 the role's guild fight sign-up, 023-003 [word act] signing up: [byte signed up].
    /// </summary>
    void GuildFight(Session s, Role me, byte sub, ref ByteArray buf)
    {
        GuildRec g = GuildOf(me.ManID);
        if (sub == (byte)EMsgSC.RoleActivePeizeChangeInfo && TPacket.GetBufToWord(ref buf) == GUILD_FIGHT_ACT && g != null)
            WelfareOf(g).Fighters.Add(me.ManID);
        Send(s, (byte)EMsgCM.RequestActTime, sub, new Reply().Byte((byte)(g != null && WelfareOf(g).Fighters.Contains(me.ManID) ? 1 : 0)));
    }
}
