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
/// as the role enters; the role leaves it for where it came from.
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
    }

    readonly Dictionary<Role, PvpState> mPvp = new Dictionary<Role, PvpState>();
    Dictionary<ushort, sMissionStorage> mMissions;
    Dictionary<uint, sDungeon> mDungeons;

    PvpState Pvp(Role r)
    {
        PvpState p;
        if (!mPvp.TryGetValue(r, out p))
            mPvp.Add(r, p = new PvpState());
        return p;
    }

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
            case NetMsgRegister.MSG_DUNGEON * 256 + 10: DungeonClean(s, role, ref buf); return true;
            case NetMsgRegister.MSG_DUNGEON * 256 + 12: DungeonAppraisal(s, role, ref buf); return true;
        }
        return false;
    }

    /// <summary>
    /// After entering the game: the missions now open are given, and every mission flag and held
    /// slot is sent (001-075).
    /// </summary>
    void PvpEnter(Session s)
    {
        PvpState p = Pvp(s.Account.Role);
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
    /// while no mission of its kind is held; the slots written are added to slots.
    /// </summary>
    void OfferMissions(PvpState p, List<byte> slots)
    {
        foreach (sMissionStorage ms in Missions.Values.OrderBy(x => x.conditionData.FlagID))
        {
            sMissionCondition c = ms.conditionData;
            ushort preset = c.PresetFlag;
            if (c.FlagID == 0 || ms.StepCount <= 0 || p.Flags.Contains(c.CompleteFlag) || (preset != 0 && preset != 65535 && !p.Flags.Contains(preset))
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
    /// A scene event the role has done (reported by 025 and taken): each held mission whose step
    /// waits for that event moves on, or ends after its last step; then the missions it opened are
    /// given. What changed is sent (001-075), then each ended mission's prize (003-001, 003-002,
    /// 001-076).
    /// </summary>
    void MissionEvent(Session s, Role role, int eventID)
    {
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
    /// the role, items to the bag (one that does not fit is not given); the bag's slots and the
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
            if (one.ItemID == BattleResultSys.EXP_ITEM_ID || one.ItemID == BattleResultSys.EXP_FORMULA)
                AddExp(role, one.Num);
            else if (IsValueKind(one.ItemID))
            {
                SetValue(role, (byte)one.ItemID, ValueOf(role, (byte)one.ItemID) + one.Num);
                values.Add((byte)one.ItemID);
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
        DateTime begin = DateTime.Now;
        DateTime end = d.PassTime != 0 ? begin.AddMinutes(d.PassTime) : begin.AddDays(1);
        Send(s, NetMsgRegister.MSG_DUNGEON, 1, new Reply().Byte(1).DWord(id).Double(begin.ToOADate()).Double(end.ToOADate()));
        role.SceneID = d.SceneID;
        role.X = d.PosX / 1000f;
        role.Z = d.PosY / 1000f;
        Send(s, 2, 10, new Reply().Word(role.SceneID).Byte(1).Float(role.X).Float(role.Z).DWord(0));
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
        sPrizeType prize;
        List<sPrizeReward> shown = Tables.Prizes.TryGetValue(prizeID, out prize) && prize.Reward != null
            ? GiveRewards(s, role, prize.Reward) : new List<sPrizeReward>();
        Send(s, NetMsgRegister.MSG_DUNGEON, sub, PrizeReply(new Reply().Byte(1).DWord(id), shown, role));
    }

    #endregion
}
