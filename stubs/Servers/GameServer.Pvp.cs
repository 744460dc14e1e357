// Stand-in for the game's server: missions, dungeons and the rival pages (arena, contest).
using System;
using System.Collections.Generic;
using System.Linq;
using MyIails;

/// <summary>
/// Missions and dungeons, read from the game's own tables (MissionStorage, Dungeon under DataDir).
/// A mission is held in one of the role's dynamic flag slots (ID its FlagID, status its step,
/// from 1). The role is given, one a kind, each mission of the table it has not done whose preset
/// flag it has (0 and 65535: none); a step moves on when the role reports the step's scene event
/// (025) at the mission's level, and the last step ends the mission: its complete flag is set and
/// its prize given. A dungeon takes a try of its day's count (StageAttack like the chapter stages)
/// as the role enters; the role leaves it for where it came from. The arena and the contest offer
/// the other roles nearest in level as rivals; a fight is ruled at once by the roles' fight. A
/// role of a guild joins the siege of a city of the attack-city activity (ActData 58).
/// </summary>
public sealed partial class GameServer
{
    const int DYN_SLOTS = 100;

    sealed class PvpState
    {
        public sDynamicFlag[] Dyn = new sDynamicFlag[DYN_SLOTS];
        public HashSet<ushort> Flags = new HashSet<ushort>();
        public uint DungeonID;
        public ushort BackScene;
        public float BackX;
        public float BackZ;
        public int RivalFrom;
        public List<Role> Rivals = new List<Role>();
        public List<Reply> Reports = new List<Reply>();
    }

    const byte PK_BASE_POINTS = 15;
    const int REPORT_MAX = 20;              // arena reports kept a role, the newest
    uint mNextReport = 1;
    const ushort ATTACK_CITY_ACT = 58;      // AttackCitySys.AttackCityActiveID
    readonly Dictionary<ushort, List<uint>> mSiege = new Dictionary<ushort, List<uint>>();
    Dictionary<ushort, sActData> mCities;

    readonly Dictionary<Role, PvpState> mPvp = new Dictionary<Role, PvpState>();
    Dictionary<ushort, sMissionStorage> mMissions;
    Dictionary<uint, sDungeon> mDungeons;

    PvpState Pvp(Role r) => StateOf(mPvp, r);

    Dictionary<ushort, sMissionStorage> Missions
    {
        get
        {
            if (mMissions == null)
            {
                mMissions = new Dictionary<ushort, sMissionStorage>();
                foreach (sMissionStorage x in StructReader.ReadsMissionStorageArray(Table("MissionStorage")))
                    mMissions[x.conditionData.FlagID] = x;
            }
            return mMissions;
        }
    }

    Dictionary<uint, sDungeon> Dungeons
    {
        get
        {
            if (mDungeons == null)
                mDungeons = StructReader.ReadsDungeonArray(Table("Dungeon")).ToDictionary(x => x.ID);
            return mDungeons;
        }
    }

    bool HandlePvp(Session s, byte m, byte sub, ref ByteArray buf)
    {
        Role role = s.Account != null ? s.Account.Role : null;
        if (role == null)
            return false;
        switch (m * 256 + sub)
        {
            case NetMsgRegister.MSG_DUNGEON * 256 + 1: DungeonEnter(s, role, ref buf); return true;
            case NetMsgRegister.MSG_DUNGEON * 256 + 2: DungeonLeave(s, role); return true;
            case NetMsgRegister.MSG_DUNGEON * 256 + 8:
            case NetMsgRegister.MSG_DUNGEON * 256 + 9: DungeonTriesBuy(s, role, sub, ref buf); return true;
            case NetMsgRegister.MSG_DUNGEON * 256 + 10: DungeonClean(s, role, ref buf); return true;
            case NetMsgRegister.MSG_DUNGEON * 256 + 12: DungeonAppraisal(s, role, ref buf); return true;
            case 15 * 256 + 0x15:
                // [byte chosen] when the page opens, then [byte 0 open, 1 a new set of rivals]
                if (buf.Size - buf.Index > 1)
                    TPacket.GetBufToByte(ref buf);
                Rivals(s, role, TPacket.GetBufToByte(ref buf) == 1, 15, 0x15);
                return true;
            case 15 * 256 + 0x16: TourneyFight(s, role, ref buf); return true;
            case 5 * 256 + 0x33:
                Reply r = new Reply().Byte((byte)Pvp(role).Reports.Count);
                foreach (Reply one in Enumerable.Reverse(Pvp(role).Reports))
                    foreach (byte b in one.ToArray()) r.Byte(b);
                Send(s, 5, 0x33, r);
                return true;
            case 5 * 256 + 0x34:
                // fights are ruled without a battle here: no battle log to replay
                Send(s, 5, 0x34, new Reply().DWord(TPacket.GetBufToDWord(ref buf)).Byte(0));
                return true;
            case (byte)Command.Contest * 256 + (byte)ContestCmd.GetRivals:
                Rivals(s, role, false, (byte)Command.Contest, (byte)ContestCmd.GetRivals);
                return true;
            case (byte)Command.Contest * 256 + (byte)ContestCmd.Request: ContestFight(s, role, ref buf); return true;
            case 15 * 256 + 5: AttackCity(s, role, ref buf); return true;
            case 15 * 256 + 29:
                ushort joined = mSiege.Where(kv => kv.Value.Contains(role.ManID)).Select(kv => kv.Key).FirstOrDefault();
                Send(s, 15, 29, new Reply().Byte(1).Word(joined));
                return true;
        }
        return false;
    }

    /// <summary>
    /// After entering the game (before the role's scene is sent): a dungeon run left by leaving
    /// the game is over, the role back where it entered from; the missions now open are given,
    /// and every mission flag and held slot is sent (001-075).
    /// </summary>
    void PvpEnter(Session s)
    {
        Role role = s.Account.Role;
        PvpState p = Pvp(role);
        if (p.DungeonID != 0)
        {
            p.DungeonID = 0;
            EndDungeonRun(null, role);
            role.SceneID = p.BackScene;
            role.X = p.BackX;
            role.Z = p.BackZ;
        }
        List<byte> slots = new List<byte>();
        OfferMissions(p, slots);
        Reply r = new Reply().Byte((byte)p.Flags.Count);
        foreach (ushort f in p.Flags)
            r.Word(f).Byte(1);
        List<byte> held = Enumerable.Range(0, DYN_SLOTS).Where(i => p.Dyn[i].ID != 0).Select(i => (byte)i).ToList();
        r.Byte((byte)held.Count);
        foreach (byte i in held)
            r.Byte(i).Word(p.Dyn[i].ID).Word(p.Dyn[i].Status);
        Send(s, NetMsgRegister.MSG_ACCOUNT, NetMsgRegister.SUB_MISSION_FLAGS, r);
    }

    #region missions

    /// <summary>
    /// Gives, at step 1, each mission of the table not held, not done and with its preset flag,
    /// while no mission of its kind is held (a dungeon run's are given by the run); the slots
    /// written are added to slots.
    /// </summary>
    void OfferMissions(PvpState p, List<byte> slots)
    {
        foreach (sMissionStorage ms in Missions.Values.OrderBy(x => x.conditionData.FlagID))
        {
            sMissionCondition c = ms.conditionData;
            ushort preset = c.PresetFlag;
            if (c.FlagID == 0 || ms.StepCount <= 0 || IsDungeonMission(ms) || p.Flags.Contains(c.CompleteFlag) || (preset != 0 && preset != 65535 && !p.Flags.Contains(preset))
                || p.Dyn.Any(d => d.ID != 0 && Missions.ContainsKey(d.ID) && (d.ID == c.FlagID || Missions[d.ID].conditionData.Kind == c.Kind)))
                continue;
            int free = Array.FindIndex(p.Dyn, d => d.ID == 0);
            if (free < 0)
                return;
            p.Dyn[free].ID = c.FlagID;
            p.Dyn[free].Status = 1;
            slots.Add((byte)free);
        }
    }

    /// <summary>
    /// A scene event the role has done (reported by 025 and taken; a dungeon monster's once its
    /// battle is won, fought): each held mission whose step waits for that event moves on, or ends after its last step; then the missions it opened are
    /// given. What changed is sent (001-075), then each ended mission's prize (003-001, 003-002,
    /// 001-076).
    /// </summary>
    void MissionEvent(Session s, Role role, int eventID, bool fought = false)
    {
        if (!fought && DungeonFight(s, role, eventID))
            return;
        PvpState p = Pvp(role);
        List<ushort> flags = new List<ushort>();
        List<byte> slots = new List<byte>();
        List<sMissionStorage> done = new List<sMissionStorage>();
        for (int i = 0; i < DYN_SLOTS; i++)
        {
            sMissionStorage ms;
            if (p.Dyn[i].ID == 0 || !Missions.TryGetValue(p.Dyn[i].ID, out ms) || role.Lv < ms.conditionData.Lv)
                continue;
            int step = p.Dyn[i].Status;
            if (step < 1 || step > ms.StepCount || ms.StepAy[step - 1].BaseData.EventID != eventID)
                continue;
            if (step < ms.StepCount)
            {
                p.Dyn[i].Status++;
            }
            else
            {
                p.Dyn[i].Clear();
                if (ms.conditionData.CompleteFlag != 0 && p.Flags.Add(ms.conditionData.CompleteFlag))
                    flags.Add(ms.conditionData.CompleteFlag);
                done.Add(ms);
            }
            slots.Add((byte)i);
        }
        if (slots.Count == 0)
            return;
        // a slot freed and taken again is sent twice, cleared first
        List<byte> cleared = slots.Where(i => p.Dyn[i].ID == 0).ToList();
        List<byte> given = new List<byte>();
        OfferMissions(p, given);
        Reply r = new Reply().Byte((byte)flags.Count);
        foreach (ushort f in flags)
            r.Word(f).Byte(1);
        List<byte> all = slots.Concat(given).ToList();
        r.Byte((byte)all.Count);
        foreach (byte i in slots)
            r.Byte(i).Word(cleared.Contains(i) ? (ushort)0 : p.Dyn[i].ID).Word(cleared.Contains(i) ? (ushort)0 : p.Dyn[i].Status);
        foreach (byte i in given)
            r.Byte(i).Word(p.Dyn[i].ID).Word(p.Dyn[i].Status);
        Send(s, NetMsgRegister.MSG_ACCOUNT, NetMsgRegister.SUB_MISSION_FLAGS, r);
        foreach (sMissionStorage ms in done)
            GiveMissionPrize(s, role, ms);
    }

    /// <summary>
    /// A mission's prize rows (experience by their kind), given and shown (001-076).
    /// </summary>
    void GiveMissionPrize(Session s, Role role, sMissionStorage ms)
    {
        List<sPrizeReward> rows = new List<sPrizeReward>();
        for (int i = 0; i < ms.PrizeCount && i < ms.PrizeAy.Length; i++)
        {
            sMissionPrize one = ms.PrizeAy[i];
            if (one.ItemID != 65535)
                rows.Add(new sPrizeReward { ItemID = one.Kind == (byte)sPrize.EKind.Exp ? BattleResultSys.EXP_ITEM_ID : one.ItemID, Num = one.Num });
        }
        List<sPrizeReward> shown = GiveRewards(s, role, rows);
        Send(s, NetMsgRegister.MSG_ACCOUNT, NetMsgRegister.SUB_MISSION_PRIZE, PrizeReply(new Reply().Word(ms.conditionData.FlagID), shown, role));
    }

    /// <summary>
    /// Gives prize rows: experience raises the role's level (PrestigeExpType), value kinds go to
    /// the role, a warrior (item 15, num = the warrior) joins the role at its table star (003-020),
    /// items to the bag (one that does not fit is not given); the bag's slots and the
    /// values changed are sent (003-001, 003-002). Returns what was given.
    /// </summary>
    List<sPrizeReward> GiveRewards(Session s, Role role, IEnumerable<sPrizeReward> rows)
    {
        ShopState st = BagOf(role);
        List<ushort> changed = new List<ushort>();
        List<byte> values = new List<byte>();
        List<sPrizeReward> shown = new List<sPrizeReward>();
        foreach (sPrizeReward one in rows)
        {
            if (one.ItemID == 0 || one.Num == 0)
                continue;
            if (IsExp(one.ItemID))
                AddExp(role, one.Num);
            else if (IsValueKind(one.ItemID))
            {
                SetValue(role, (byte)one.ItemID, ValueOf(role, (byte)one.ItemID) + one.Num);
                values.Add((byte)one.ItemID);
            }
            else if (one.ItemID == (ushort)ItemSys.eItemKind.Warrior_15)
            {
                sWarriorType type;
                int idx = mWarriorTypes.TryGetValue((ushort)one.Num, out type) ? GiveWarrior(s.Account.Name, type.ID, type.Rank) : -1;
                if (idx < 0)
                    continue;
                SendWarriors(s, role, new[] { (byte)idx }, false);
            }
            else if (!AddToBag(role, st, one.ItemID, (int)one.Num, changed))
                continue;
            shown.Add(one);
        }
        if (changed.Count > 0)
            SendSlots(s, st, changed, true);
        SendValues(s, role, values);
        return shown;
    }

    #endregion

    #region 019 dungeons

    /// <summary>
    /// The stage records a dungeon changed (006-002): flags set, and the tries of its count.
    /// </summary>
    void SendDungeonRecord(Session s, PlayState play, List<ushort> flags, sDungeon d, bool countTry)
    {
        Reply r = new Reply().Byte((byte)flags.Count);
        foreach (ushort f in flags)
        {
            play.StageAchieve.SetFlag(f, true);
            r.Byte(1).Word(f);
        }
        if (countTry && d.LimitTimesIndex != 0)
        {
            int idx = d.LimitTimesIndex - 1;
            play.StageAttack[idx] = (byte)((play.StageAttack[idx] & 0xF0) | Math.Min(15, (play.StageAttack[idx] & 0x0F) + 1));
            r.Byte(1).Word((ushort)idx).Byte(play.StageAttack[idx]);
        }
        else
        {
            r.Byte(0);
        }
        Send(s, NetMsgRegister.MSG_STAGE_RECORD, NetMsgRegister.SUB_STAGE_RECORD_CHANGE, r);
    }

    static int DungeonTriesLeft(PlayState play, sDungeon d)
    {
        return d.LimitTimesIndex == 0 ? int.MaxValue : d.LimitTimes - (play.StageAttack[d.LimitTimesIndex - 1] & 0x0F);
    }

    /// <summary>
    /// 019-001 [dword dungeon]: a dungeon of the table, open (its Dymflag, if any, a mission's
    /// complete flag the role has), at the role's level and with a try left today is entered: the try
    /// is counted, and the role moves to the dungeon's scene for PassTime minutes (a day when 0).
    /// </summary>
    void DungeonEnter(Session s, Role role, ref ByteArray buf)
    {
        uint id = TPacket.GetBufToDWord(ref buf);
        PvpState p = Pvp(role);
        PlayState play = Play(role);
        sDungeon d;
        byte result = 1;
        if (!Dungeons.TryGetValue(id, out d) || d.SceneID == 0 || (d.Dymflag != 0 && !p.Flags.Contains(d.Dymflag)))
            result = 4;
        else if (role.Lv < d.Level)
            result = 2;
        else if (DungeonTriesLeft(play, d) <= 0)
            result = 3;
        if (result != 1)
        {
            Send(s, NetMsgRegister.MSG_DUNGEON, 1, new Reply().Byte(result));
            return;
        }
        SendDungeonRecord(s, play, new List<ushort>(), d, true);
        if (p.DungeonID == 0)
        {
            p.BackScene = role.SceneID;
            p.BackX = role.X;
            p.BackZ = role.Z;
        }
        p.DungeonID = id;
        StartDungeonRun(s, role, d);
        DateTime begin = DateTime.Now;
        DateTime end = d.PassTime != 0 ? begin.AddMinutes(d.PassTime) : begin.AddDays(1);
        Send(s, NetMsgRegister.MSG_DUNGEON, 1, new Reply().Byte(1).DWord(id).Double(begin.ToOADate()).Double(end.ToOADate()));
        role.SceneID = d.SceneID;
        role.X = d.PosX / 1000f;
        role.Z = d.PosY / 1000f;
        Send(s, 2, 10, new Reply().Word(role.SceneID).Byte(1).Float(role.X).Float(role.Z).DWord(0));
    }

    /// <summary>
    /// 019-008 [dword dungeon] (BuyTimeSys.DungeonInquireCostSocket, its tries used up): the price
    /// of one more try today, 019-009 [dword dungeon]: one bought with gold; in the layouts and by
    /// the rules of the stages' 006-007/006-008 (TriesBuy), on the dungeon's StageAttack group.
    /// </summary>
    void DungeonTriesBuy(Session s, Role role, byte sub, ref ByteArray buf)
    {
        uint id = TPacket.GetBufToDWord(ref buf);
        sDungeon d;
        TriesBuy(s, role, NetMsgRegister.MSG_DUNGEON, sub, sub == 9, id, Dungeons.TryGetValue(id, out d) ? d.LimitTimesIndex : 0);
    }

    /// <summary>
    /// 019-002: the role leaves its dungeon for the place it entered from.
    /// </summary>
    void DungeonLeave(Session s, Role role)
    {
        PvpState p = Pvp(role);
        if (p.DungeonID == 0)
        {
            Send(s, NetMsgRegister.MSG_DUNGEON, 2, new Reply().Byte(0));
            return;
        }
        p.DungeonID = 0;
        EndDungeonRun(s, role);
        role.SceneID = p.BackScene;
        role.X = p.BackX;
        role.Z = p.BackZ;
        Send(s, NetMsgRegister.MSG_DUNGEON, 2, new Reply().Byte(1));
        Send(s, 2, 10, new Reply().Word(role.SceneID).Byte(1).Float(role.X).Float(role.Z).DWord(0));
    }

    static bool DungeonThreeStars(PlayState play, sDungeon d)
    {
        return HasFlag(play.StageAchieve, d.PassStarFlag) && HasFlag(play.StageAchieve, d.TwoStarFlag) && HasFlag(play.StageAchieve, d.ThreeStarFlag);
    }

    /// <summary>
    /// 019-010 [dword dungeon]: a three-star dungeon at the role's level with a try left is swept:
    /// the try is counted and its pass prize given.
    /// </summary>
    void DungeonClean(Session s, Role role, ref ByteArray buf)
    {
        uint id = TPacket.GetBufToDWord(ref buf);
        PlayState play = Play(role);
        sDungeon d;
        if (!Dungeons.TryGetValue(id, out d) || !DungeonThreeStars(play, d) || role.Lv < d.Level || DungeonTriesLeft(play, d) <= 0)
        {
            Send(s, NetMsgRegister.MSG_DUNGEON, 10, new Reply().Byte(0));
            return;
        }
        SendDungeonRecord(s, play, new List<ushort>(), d, true);
        GiveDungeonPrize(s, role, id, d.PassPrize, 10);
    }

    /// <summary>
    /// 019-012 [dword dungeon]: the appraisal prize of a three-star dungeon, once (its flag).
    /// </summary>
    void DungeonAppraisal(Session s, Role role, ref ByteArray buf)
    {
        uint id = TPacket.GetBufToDWord(ref buf);
        PlayState play = Play(role);
        sDungeon d;
        if (!Dungeons.TryGetValue(id, out d) || !DungeonThreeStars(play, d) || d.AppraisalPrizeFlag == 0 || HasFlag(play.StageAchieve, d.AppraisalPrizeFlag))
        {
            Send(s, NetMsgRegister.MSG_DUNGEON, 12, new Reply().Byte(0));
            return;
        }
        SendDungeonRecord(s, play, new List<ushort> { d.AppraisalPrizeFlag }, d, false);
        GiveDungeonPrize(s, role, id, d.AppraisalPrize, 12);
    }

    /// <summary>
    /// A prize row of the table given, and the reply that shows it.
    /// </summary>
    void GiveDungeonPrize(Session s, Role role, uint id, ushort prizeID, byte sub)
    {
        Send(s, NetMsgRegister.MSG_DUNGEON, sub, PrizeReply(new Reply().Byte(1).DWord(id), GivePrizeRow(s, role, prizeID), role));
    }

    #endregion

    #region arena and contest

    /// <summary>
    /// A role's fight: its level times 100 (no warrior's strength is kept here).
    /// </summary>
    static uint Fight(Role r)
    {
        return (uint)r.Lv * 100;
    }

    const byte ACT_BOARD = 2;               // the activities' boards (LeaderboardSys kind 2, sub the activity)
    const ushort CONTEST_ACT = 4, TOURNEY_ACT = 18;

    /// <summary>
    /// A role's points on a rank board: its score on the contest's and the arena's boards, its
    /// level on the others.
    /// </summary>
    uint RankPoints(Role r, byte kind, ushort sub)
    {
        if (kind == ACT_BOARD && sub == CONTEST_ACT)
            return WordCount(r, ERoleWordCount.ContestScore);
        if (kind == ACT_BOARD && sub == TOURNEY_ACT)
            return WordCount(r, ERoleWordCount.TourneyScore);
        return r.Lv;
    }

    ushort WordCount(Role r, ERoleWordCount idx)
    {
        ushort v;
        return r.WordCounts.TryGetValue((byte)idx, out v) ? v : (ushort)0;
    }

    byte ByteCount(Role r, ERoleCount idx)
    {
        byte v;
        return r.ByteCounts.TryGetValue((byte)idx, out v) ? v : (byte)0;
    }

    /// <summary>
    /// The three rivals of a page: the other roles nearest the role's level; a new set (refresh)
    /// takes the next three of that order. Slots with no role are sent empty.
    /// </summary>
    void Rivals(Session s, Role role, bool next, byte m, byte sub)
    {
        PvpState p = Pvp(role);
        List<Role> all = mAccounts.Values.Where(a => a.Role != null && a.Role != role).Select(a => a.Role)
            .OrderBy(r => Math.Abs(r.Lv - role.Lv)).ThenBy(r => r.ManID).ToList();
        p.RivalFrom = next && all.Count > 3 ? (p.RivalFrom + 3) % all.Count : 0;
        p.Rivals = all.Skip(p.RivalFrom).Take(3).ToList();
        Reply r = new Reply().Byte(3);
        for (byte i = 0; i < 3; i++)
        {
            Role o = i < p.Rivals.Count ? p.Rivals[i] : null;
            if (o == null)
                r.Byte(i).Word(0).Word(0).Byte(0).DWord(0).DWord(0).Str(string.Empty);
            else
                r.Byte(i).Word(o.Lv).Word(o.WarriorID).Byte(1).DWord(Fight(o)).DWord(WordCount(o, m == 15 ? ERoleWordCount.TourneyScore : ERoleWordCount.ContestScore)).Str(o.Name);
        }
        Send(s, m, sub, r);
    }

    /// <summary>
    /// A fight with rival idx of the page's last list (an empty slot is the role's own mirror), an
    /// attempt of the day's count taken (of the bought ones' count when bought); the stronger fight
    /// wins, the attacker on a tie. Null when refused (2 no attempt left, 3 no such rival).
    /// </summary>
    Role PkFight(Role role, byte idx, ERoleCount count, out byte refused, out bool won)
    {
        PvpState p = Pvp(role);
        won = false;
        refused = 0;
        if (ByteCount(role, count) >= DAILY_MAX)
        {
            refused = 2;
            return null;
        }
        if (idx >= 3)
        {
            refused = 3;
            return null;
        }
        Role rival = idx < p.Rivals.Count ? p.Rivals[idx] : role;
        role.ByteCounts[(byte)count] = (byte)(ByteCount(role, count) + 1);
        won = Fight(role) >= Fight(rival);
        return rival;
    }

    /// <summary>
    /// 015-022 [byte chosen]: an arena fight; a win adds the base points to the role's arena score
    /// (word count TourneyScore) and pays them in honor. Its report goes to both roles' reports. The changed counts are
    /// pushed before the answer (the client keeps what it was told).
    /// </summary>
    void TourneyFight(Session s, Role role, ref ByteArray buf, bool bought = false)
    {
        byte refused;
        bool won;
        Role rival = PkFight(role, TPacket.GetBufToByte(ref buf), bought ? ERoleCount.TourneyBuy : ERoleCount.TourneyAtk, out refused, out won);
        if (rival == null)
        {
            Send(s, 15, 0x16, new Reply().Byte(refused));
            return;
        }
        ushort points = won ? PK_BASE_POINTS : (ushort)0;
        role.WordCounts[(byte)ERoleWordCount.TourneyScore] = (ushort)(WordCount(role, ERoleWordCount.TourneyScore) + points);
        PayPoints(s, role, ItemSys.eItemValueKind.Honor_27, points);
        SendByteCount(s, role, (byte)(bought ? ERoleCount.TourneyBuy : ERoleCount.TourneyAtk));
        SendWordCounts(s, role, (byte)ERoleWordCount.TourneyScore);
        Reply report = new Reply().DWord(mNextReport++).Byte((byte)(won ? 0 : 1));
        report.DWord(role.ManID).DWord(points).Str(role.Name);
        report.DWord(rival.ManID).DWord(0).Str(rival.Name);
        foreach (Role r0 in rival != role ? new[] { role, rival } : new[] { role })
        {
            List<Reply> reports = Pvp(r0).Reports;
            reports.Add(report);
            if (reports.Count > REPORT_MAX)
                reports.RemoveAt(0);
        }
        Reply r = new Reply().Byte(1);
        foreach (byte b in report.ToArray()) r.Byte(b);
        Send(s, 15, 0x16, r);
    }

    /// <summary>
    /// 035-001 [byte chosen][word points shown]: a contest fight; a win adds the points shown (the
    /// rival's points and the win streak, byte count ContestWin) to the contest score (word count
    /// ContestScore), pays them in PK coin and lengthens the streak, a loss ends it. The changed counts are pushed before
    /// the answer.
    /// </summary>
    void ContestFight(Session s, Role role, ref ByteArray buf, bool bought = false)
    {
        byte idx = TPacket.GetBufToByte(ref buf);
        byte refused;
        bool won;
        if (PkFight(role, idx, bought ? ERoleCount.ContestAtkEx : ERoleCount.ContestAtk, out refused, out won) == null)
        {
            Send(s, (byte)Command.Contest, (byte)ContestCmd.Request, new Reply().Byte(refused));
            return;
        }
        // the points the page showed for that rival with the streak, by the client's own rule
        // (ContestSys.GetPoints of the rival's level and fight, SendContestData)
        ushort shown = TPacket.GetBufToWord(ref buf);
        byte streak = ByteCount(role, ERoleCount.ContestWin);
        ushort points = won ? shown : (ushort)0;
        role.WordCounts[(byte)ERoleWordCount.ContestScore] = (ushort)(WordCount(role, ERoleWordCount.ContestScore) + points);
        role.ByteCounts[(byte)ERoleCount.ContestWin] = won ? (byte)Math.Min(DAILY_MAX, streak + 1) : (byte)0;
        PayPoints(s, role, ItemSys.eItemValueKind.PKCoin_28, points);
        SendByteCount(s, role, (byte)(bought ? ERoleCount.ContestAtkEx : ERoleCount.ContestAtk));
        SendByteCount(s, role, (byte)ERoleCount.ContestWin);
        SendWordCounts(s, role, (byte)ERoleWordCount.ContestScore);
        Send(s, (byte)Command.Contest, (byte)ContestCmd.Request, new Reply().Byte(1).Byte((byte)(won ? 1 : 0)).Word(points));
    }

    /// <summary>
    /// A won fight's points are also paid in its coin (the complex store's pages are priced in them):
    /// the arena's in honor, the contest's in PK coin; the value is pushed (003-002).
    /// </summary>
    void PayPoints(Session s, Role role, ItemSys.eItemValueKind coin, ushort points)
    {
        SetValue(role, (byte)coin, ValueOf(role, (byte)coin) + points);
        SendValues(s, role, new[] { (byte)coin });
    }

    const byte CONTEST_FREE_REFRESH = 5;    // ContestSys.REFRESH_FREE_NUM

    /// <summary>
    /// The price of a paid UI feature: the contest's first refreshes of the day are free.
    /// The plural coin draw costs one price for each of the day's draws left.
    /// </summary>
    uint UIPrice(Role role, byte id)
    {
        if ((EUISell)id == EUISell.ContestReFresh && role != null && ByteCount(role, ERoleCount.ContestReFresh) < CONTEST_FREE_REFRESH)
            return 0;
        if ((EUISell)id == EUISell.MidasTouchPluralTimes)
            return UI_PRICE * (uint)MidasDraws(role, id);
        return IsDonation(id) ? DonatePrice(id) : UI_PRICE;
    }

    /// <summary>
    /// The rival pages' paid features, before they are paid (UIUse; false: nothing done, nothing
    /// paid). ContestReFresh: the next set of contest rivals (035-002), the day's refreshes counted
    /// (ContestReFresh). ContestAtk and TourneyBuy: an attempt bought past the day's, spent at once
    /// on the fight the purchase carries ([byte chosen][word points] as ContestSys.SendContestData
    /// writes it, [byte chosen] as TourneySys.SendData), counted in ContestAtkEx / TourneyBuy; no
    /// rival chosen or the day's buys used: refused.
    /// </summary>
    bool UsePvpFeature(Session s, Role role, EUISell feature, ref ByteArray buf)
    {
        switch (feature)
        {
            case EUISell.ContestReFresh:
                role.ByteCounts[(byte)ERoleCount.ContestReFresh] = (byte)Math.Min(byte.MaxValue, ByteCount(role, ERoleCount.ContestReFresh) + 1);
                SendByteCount(s, role, (byte)ERoleCount.ContestReFresh);
                Rivals(s, role, true, (byte)Command.Contest, (byte)ContestCmd.GetRivals);
                return true;
            case EUISell.ContestAtk:
            case EUISell.TourneyBuy:
                bool contest = feature == EUISell.ContestAtk;
                if (buf.Size - buf.Index < 1 || buf.Data[buf.Index] >= 3 || ByteCount(role, contest ? ERoleCount.ContestAtkEx : ERoleCount.TourneyBuy) >= DAILY_MAX)
                    return false;
                if (contest)
                    ContestFight(s, role, ref buf, true);
                else
                    TourneyFight(s, role, ref buf, true);
                return true;
        }
        return true;
    }

    #endregion

    #region attack city

    /// <summary>
    /// The cities' activities by their ActID: ActData 58's prize rows name them (PrizeFlag the ActData index).
    /// </summary>
    Dictionary<ushort, sActData> Cities
    {
        get
        {
            if (mCities == null)
            {
                Dictionary<ushort, sActData> acts = StructReader.ReadsActDataArray(Table("ActData")).GroupBy(x => x.Idx).ToDictionary(g => g.Key, g => g.First());
                sActData main;
                mCities = new Dictionary<ushort, sActData>();
                if (acts.TryGetValue(ATTACK_CITY_ACT, out main))
                {
                    sActPrize prize = StructReader.ReadsActPrizeArray(Table("ActPrize")).FirstOrDefault(x => x.ID == main.PrizeID);
                    sActData city;
                    foreach (sActPrizeInfo info in prize.InfoAy ?? new sActPrizeInfo[0])
                        if (info.Value != 0 && acts.TryGetValue(info.PrizeFlag, out city) && city.ActID != 0)
                            mCities[city.ActID] = city;
                }
            }
            return mCities;
        }
    }

    /// <summary>
    /// 015-005 [word city]: the role joins the siege of a city (2 it is in no guild, 3 no such
    /// city); the answer is the city's camps: each guild with joined members, [word id][string
    /// name][byte camp][byte most members][byte members joined]; the city joined (015-029) comes first. Joined,
    /// the role is taken onto the siege ground, the place of the portal the city's ValueAy[7] names (002-010).
    /// </summary>
    void AttackCity(Session s, Role role, ref ByteArray buf)
    {
        ushort city = TPacket.GetBufToWord(ref buf);
        GuildRec guild = GuildOf(role.ManID);
        byte result = !Cities.ContainsKey(city) ? (byte)3 : guild == null ? (byte)2 : (byte)1;
        if (result != 1)
        {
            Send(s, 15, 5, new Reply().Byte(result));
            return;
        }
        foreach (List<uint> joined in mSiege.Values)
            joined.Remove(role.ManID);
        List<uint> list;
        if (!mSiege.TryGetValue(city, out list))
            mSiege.Add(city, list = new List<uint>());
        list.Add(role.ManID);
        List<GuildRec> camps = mGuilds.Values.Where(g => list.Any(id => g.Ranks.ContainsKey(id))).ToList();
        Reply r = new Reply().Byte(1).Byte((byte)camps.Count);
        foreach (GuildRec g in camps)
            r.Word(g.ID).Str(g.Name).Byte(g.Camp).Byte(GUILD_MEMBER_MAX).Byte((byte)list.Count(id => g.Ranks.ContainsKey(id)));
        Send(s, 15, 29, new Reply().Byte(1).Word(city));
        Send(s, 15, 5, r);
        sPortalStorage ground = PortalOf((ushort)Cities[city].ValueAy[7]);
        if (ground.SceneID != 0)
            MoveTo(s, role, ground.SceneID, ground.X, ground.Y, ground.Facedirection);
    }

    #endregion
}
