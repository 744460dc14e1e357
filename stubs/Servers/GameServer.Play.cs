// Stand-in for the game's server: play requests (chapter stages, their battles and records).
using System;
using System.Collections.Generic;
using System.IO;
using MyIails;

/// <summary>
/// Chapter stages and their battles, read from the game's own data tables (ChapterStage,
/// BattleStageType, PrizeType, PrestigeExpType, CleanChapterPrize under DataDir). The fight
/// itself runs on the client; the game's server checks it by replaying the skill log, which this
/// stand-in can't: it rules a fight won when the role's level reaches the stage's level, and
/// gives stars by the fight's length. Stamina is the role byte count 118.
/// </summary>
public sealed partial class GameServer
{
    public const byte STAMINA_COUNT = 118;
    const int STAGE_RECORD_SIZE = 512;

    /// <summary>
    /// The folder of the data tables (Assets/Data); by default the first one found walking up
    /// from the current folder or the program's.
    /// </summary>
    public string DataDir;

    sealed class PlayState
    {
        public byte[] StageAchieve = new byte[STAGE_RECORD_SIZE];
        public byte[] StageAttack = new byte[STAGE_RECORD_SIZE];
        public HashSet<ushort> Flags = new HashSet<ushort>();
        public uint BattleStage;
        public int BattleWaves;
        public int BattleWave;
    }

    sealed class PlayTables
    {
        public Dictionary<uint, sChapterStage> Stages = new Dictionary<uint, sChapterStage>();
        public Dictionary<ushort, sBattleStageType> Battles = new Dictionary<ushort, sBattleStageType>();
        public Dictionary<ushort, sPrizeType> Prizes = new Dictionary<ushort, sPrizeType>();
        public Dictionary<ushort, sPrestigeExpType> Levels = new Dictionary<ushort, sPrestigeExpType>();
        public Dictionary<uint, sCleanChapterPrize> CleanPrizes = new Dictionary<uint, sCleanChapterPrize>();
    }

    readonly Dictionary<Role, PlayState> mPlay = new Dictionary<Role, PlayState>();
    PlayTables mTables;

    PlayState Play(Role r)
    {
        PlayState p;
        if (!mPlay.TryGetValue(r, out p))
        {
            p = new PlayState();
            mPlay.Add(r, p);
        }
        return p;
    }

    PlayTables Tables
    {
        get
        {
            if (mTables == null)
            {
                mTables = new PlayTables();
                foreach (sChapterStage x in StructReader.ReadsChapterStageArray(Table("ChapterStage"))) mTables.Stages[x.ID] = x;
                foreach (sBattleStageType x in StructReader.ReadsBattleStageTypeArray(Table("BattleStageType"))) mTables.Battles[x.ID] = x;
                foreach (sPrizeType x in StructReader.ReadsPrizeTypeArray(Table("PrizeType"))) mTables.Prizes[x.ID] = x;
                foreach (sPrestigeExpType x in StructReader.ReadsPrestigeExpTypeArray(Table("PrestigeExpType"))) mTables.Levels[x.Level] = x;
                foreach (sCleanChapterPrize x in StructReader.ReadsCleanChapterPrizeArray(Table("CleanChapterPrize"))) mTables.CleanPrizes[x.ID] = x;
            }
            return mTables;
        }
    }

    byte[] Table(string name)
    {
        if (DataDir == null)
            DataDir = FindData(Directory.GetCurrentDirectory()) ?? FindData(AppContext.BaseDirectory);
        return File.ReadAllBytes(Path.Combine(DataDir, name + ".bytes"));
    }

    static string FindData(string from)
    {
        for (DirectoryInfo d = new DirectoryInfo(from); d != null; d = d.Parent)
        {
            string path = Path.Combine(d.FullName, "Assets", "Data");
            if (Directory.Exists(path))
                return path;
        }
        return null;
    }

    bool HandlePlay(Session s, byte m, byte sub, ref ByteArray buf)
    {
        Role role = s.Account != null ? s.Account.Role : null;
        if (role == null)
            return false;
        switch (m)
        {
            case 5:
                if (sub == 1) { BattleStart(s, role, ref buf); return true; }
                if (sub == 2 || sub == 5 || sub == 6) { BattleEnd(s, role, sub, ref buf); return true; }
                break;
            case 4:
                if (sub == 110) { StaminaTick(s, role); return true; }
                break;
            case 6:
                if (sub == 5) { StageBonus(s, role, ref buf); return true; }
                if (sub == 7 || sub == 8) { StageTriesBuy(s, role, sub, ref buf); return true; }
                if (sub == 9) { StageClean(s, role, ref buf); return true; }
                break;
            case (byte)EServerMessage.ChapterCmd:
                if (sub == (byte)EChapterProto.InfoReq) { ChapterPrize(s, role, ref buf); return true; }
                break;
            case (byte)PacketCMDType.PCMD_TYPE_WATCH_WAR_THE_LEVEL:
                if (sub == (byte)PacketCMD.PCMD_WATCH_WAR_THE_LEVEL || sub == (byte)PacketCMD.PCMD_WATCH_WAR_THE_DUNGEON) { WarReport(s, sub, ref buf); return true; }
                break;
        }
        return false;
    }

    /// <summary>
    /// After entering the game: a new role gets full stamina, and every role its stage records
    /// (006-001) and its stamina (StaminaTick: the client's PowerSys asks for nothing until then).
    /// </summary>
    void SendPlayEnter(Session s)
    {
        Role role = s.Account.Role;
        if (!role.ByteCounts.ContainsKey(STAMINA_COUNT))
            role.ByteCounts[STAMINA_COUNT] = DAILY_MAX;
        PlayState p = Play(role);
        Reply r = new Reply().Word(STAGE_RECORD_SIZE);
        foreach (byte b in p.StageAchieve) r.Byte(b);
        r.Word(STAGE_RECORD_SIZE);
        foreach (byte b in p.StageAttack) r.Byte(b);
        Send(s, NetMsgRegister.MSG_STAGE_RECORD, NetMsgRegister.SUB_STAGE_RECORD_ALL, r);
        StaminaTick(s, role);
    }

    #region Stage records

    static bool HasFlag(byte[] flags, ushort no)
    {
        return GUtil.GetFlag(flags, no);
    }

    /// <summary>
    /// The tries used today in the stage's challenge group (the low half of its byte).
    /// </summary>
    static int TriesUsed(PlayState p, sChapterStage st)
    {
        return st.Challenge == 0 ? 0 : p.StageAttack[st.Challenge - 1] & 0x0F;
    }

    static int TriesLeft(PlayState p, sChapterStage st)
    {
        return st.ChallengeTime == 0 ? int.MaxValue : st.ChallengeTime - TriesUsed(p, st);
    }

    static bool ThreeStars(PlayState p, sChapterStage st)
    {
        return HasFlag(p.StageAchieve, st.PassFlag) && HasFlag(p.StageAchieve, st.TwoStarFlag) && HasFlag(p.StageAchieve, st.ThreeStarFlag);
    }

    /// <summary>
    /// Sets the flags of the stars won and counts the tries; the client is told what changed
    /// (006-002).
    /// </summary>
    void RecordStage(Session s, PlayState p, sChapterStage st, int stars, int tries)
    {
        List<ushort> set = new List<ushort>();
        ushort[] flags = { st.PassFlag, st.TwoStarFlag, st.ThreeStarFlag };
        for (int i = 0; i < stars && i < flags.Length; i++)
        {
            if (flags[i] == 0 || HasFlag(p.StageAchieve, flags[i]))
                continue;
            p.StageAchieve.SetFlag(flags[i], true);
            set.Add(flags[i]);
        }
        Reply r = new Reply().Byte((byte)set.Count);
        foreach (ushort f in set)
            r.Byte(1).Word(f);
        if (st.Challenge != 0 && tries > 0)
        {
            int idx = st.Challenge - 1;
            int used = Math.Min(15, (p.StageAttack[idx] & 0x0F) + tries);
            p.StageAttack[idx] = (byte)((p.StageAttack[idx] & 0xF0) | used);
            r.Byte(1).Word((ushort)idx).Byte(p.StageAttack[idx]);
        }
        else
        {
            r.Byte(0);
        }
        Send(s, NetMsgRegister.MSG_STAGE_RECORD, NetMsgRegister.SUB_STAGE_RECORD_CHANGE, r);
    }

    /// <summary>
    /// Gives a prize row times over through GiveRewards (experience by the PrestigeExpType table,
    /// values to the role, items to the bag, the bag's slots and the values pushed) and adds what
    /// was given to the list shown.
    /// </summary>
    void GivePrize(Session s, Role role, ushort prizeID, int times, List<sPrizeReward> shown)
    {
        sPrizeType prize;
        if (prizeID == 0 || !Tables.Prizes.TryGetValue(prizeID, out prize) || prize.Reward == null)
            return;
        List<sPrizeReward> rows = new List<sPrizeReward>();
        foreach (sPrizeReward one in prize.Reward)
        {
            sPrizeReward got = one;
            got.Num = (uint)(one.Num * times);
            rows.Add(got);
        }
        shown.AddRange(GiveRewards(s, role, rows));
    }

    void AddExp(Role role, uint exp)
    {
        role.Exp += exp;
        sPrestigeExpType lv;
        while (Tables.Levels.TryGetValue(role.Lv, out lv) && lv.Exp > 0 && role.Exp >= lv.Exp
               && Tables.Levels.ContainsKey((ushort)(role.Lv + 1)))
        {
            role.Exp -= lv.Exp;
            role.Lv++;
        }
        ReachLevelArchs(role);
    }

    static Reply PrizeReply(Reply r, List<sPrizeReward> prize, Role role)
    {
        return RoleGrowth(PrizeList(r, prize), role);
    }

    /// <summary>
    /// The role's growth after a prize, [word lv][dword exp][dword money], as the client's
    /// ReadRoleGrowth reads it at the end of a prize's answer.
    /// </summary>
    static Reply RoleGrowth(Reply r, Role role)
    {
        return r.Word(role.Lv).DWord(role.Exp).DWord(role.Money);
    }

    static Reply PrizeList(Reply r, List<sPrizeReward> prize)
    {
        r.Byte((byte)prize.Count);
        foreach (sPrizeReward p in prize)
            r.Word(p.ItemID).DWord(p.Num);
        return r;
    }

    byte Stamina(Role role)
    {
        byte v;
        return role.ByteCounts.TryGetValue(STAMINA_COUNT, out v) ? v : (byte)0;
    }

    #endregion

    #region 005 battle

    /// <summary>
    /// 005-001 [dword stage]: the stage must exist, be open, have tries left today and the role
    /// the stamina it takes (taken now, its count pushed); its waves are its battle and the ones
    /// linked after it.
    /// </summary>
    void BattleStart(Session s, Role role, ref ByteArray buf)
    {
        uint stageID = TPacket.GetBufToDWord(ref buf);
        PlayState p = Play(role);
        sChapterStage st;
        List<ushort> waves = new List<ushort>();
        byte result = 1;
        if (!Tables.Stages.TryGetValue(stageID, out st) || (st.StageOpenFlag != 0 && !HasFlag(p.StageAchieve, st.StageOpenFlag)))
            result = 3;
        else if (TriesLeft(p, st) <= 0)
            result = 4;
        else if (Stamina(role) < st.Power)
            result = 2;
        else
        {
            sBattleStageType bt;
            for (ushort no = st.BattleNumber; no != 0 && waves.Count < 9 && !waves.Contains(no) && Tables.Battles.TryGetValue(no, out bt); no = bt.LinkID)
                waves.Add(no);
            if (waves.Count == 0)
                result = 3;
        }
        if (result != 1)
        {
            Send(s, 5, 1, new Reply().Byte(result));
            return;
        }

        role.ByteCounts[STAMINA_COUNT] = (byte)(Stamina(role) - st.Power);
        SendByteCount(s, role, STAMINA_COUNT);
        p.BattleStage = stageID;
        p.BattleWaves = waves.Count;
        p.BattleWave = 0;
        // A stage battle: results shown, skipped only by vip once passed, speed and auto free.
        Reply r = new Reply().Byte(1).Byte((byte)EBattleKind.Stage);
        r.Byte(0).Byte(1).Byte(1).Byte(0).Byte(3).Byte(0).Byte(1).Byte(0).Byte(0).Byte(0);
        r.Byte((byte)waves.Count);
        foreach (ushort no in waves)
            r.Word(no);
        Send(s, 5, 1, r);
    }

    /// <summary>
    /// 005-002 [byte n][n x (awid, round, word skill, dcid, dwid)][word seconds] a wave fought
    /// out; 005-005 the same, skipped (the rest is ruled at once); 005-006 given up, lost.
    /// A win of the last wave takes a try, sets the stars (3 within 60 seconds, 2 within 120,
    /// else 1; an award stage 2: its pass and its bonus waiting), is kept as a war report of the stage and gives the stage's prize. A dungeon monster's battle ends by
    /// DungeonBattleEnd, a treasure's or continuous stage's by PageBattleEnd.
    /// </summary>
    void BattleEnd(Session s, Role role, byte sub, ref ByteArray buf)
    {
        PlayState p = Play(role);
        ushort seconds = 0;
        if (sub != 6)
        {
            byte n = TPacket.GetBufToByte(ref buf);
            for (int i = 0; i < n; i++)
            {
                TPacket.GetBufToByte(ref buf);
                TPacket.GetBufToByte(ref buf);
                TPacket.GetBufToWord(ref buf);
                TPacket.GetBufToByte(ref buf);
                TPacket.GetBufToByte(ref buf);
            }
            if (sub == 2)
                seconds = TPacket.GetBufToWord(ref buf);
        }
        if (DungeonBattleEnd(s, role, sub) || PageBattleEnd(s, role, sub) || PartyBattleEnd(s, role, sub))
            return;

        sChapterStage st;
        List<sPrizeReward> prize = new List<sPrizeReward>();
        Reply r = new Reply();
        if (p.BattleStage == 0 || !Tables.Stages.TryGetValue(p.BattleStage, out st) || sub == 6 || role.Lv < st.Level)
        {
            p.BattleStage = 0;
            Send(s, 5, sub, PrizeReply(r.Byte((byte)EBattleResult.Lose).Byte(0), prize, role));
            return;
        }
        p.BattleWave++;
        if (sub == 2 && p.BattleWave < p.BattleWaves)
        {
            Send(s, 5, sub, PrizeReply(r.Byte((byte)EBattleResult.Win).Byte(0), prize, role));
            return;
        }

        p.BattleStage = 0;
        int stars = sub == 5 ? 1 : 1 + (seconds <= 120 ? 1 : 0) + (seconds <= 60 ? 1 : 0);
        if (st.Kind == EChapterBaseKind.Award)
            stars = 2;
        RecordStage(s, p, st, stars, 1);
        AddWarReport((byte)PacketCMD.PCMD_WATCH_WAR_THE_LEVEL, st.ID, new[] { role });
        GivePrize(s, role, st.PrizedID, 1, prize);
        Send(s, 5, sub, PrizeReply(r.Byte((byte)EBattleResult.Win).Byte((byte)stars), prize, role));
    }

    #endregion

    #region 004-110 stamina, 006-007/008 tries bought

    public const byte STAMINA_TIME = 4;         // role time count: when the next stamina point comes (OLE date, 0 = none due)
    public TimeSpan StaminaPeriod = TimeSpan.FromMinutes(5);
    const byte TRIES_BUY_MAX = 3;               // tries a challenge group may be bought a day
    const uint TRIES_PRICE = 20;                // gold the first bought try costs; each next one costs that much more

    /// <summary>
    /// 004-110: the client's stamina clock ran out. Below the full count (DAILY_MAX) a point comes
    /// every StaminaPeriod, counted from the first ask after the stamina fell; the count and the
    /// next point's time are pushed (012-001, 012-003) before the empty answer.
    /// </summary>
    void StaminaTick(Session s, Role role)
    {
        double next;
        role.TimeCounts.TryGetValue(STAMINA_TIME, out next);
        DateTime now = DateTime.Now;
        DateTime due = next == 0 ? now + StaminaPeriod : DateTime.FromOADate(next);
        byte stamina = Stamina(role);
        for (; due <= now && stamina < DAILY_MAX; due += StaminaPeriod)
            stamina++;
        role.ByteCounts[STAMINA_COUNT] = stamina;
        role.TimeCounts[STAMINA_TIME] = stamina < DAILY_MAX ? due.ToOADate() : 0;
        SendByteCount(s, role, STAMINA_COUNT);
        SendTimeCount(s, role, STAMINA_TIME);
        Send(s, 4, 110, new Reply());
    }

    /// <summary>
    /// The gold the next try of a challenge group (1-based, a stage's Challenge or a dungeon's
    /// LimitTimesIndex) costs today: the price the 006-007/019-008 answer shows and the one
    /// 006-008/019-009 takes.
    /// </summary>
    static uint TriesPrice(PlayState p, int group)
    {
        return TRIES_PRICE * (uint)((p.StageAttack[group - 1] >> 4) + 1);
    }

    /// <summary>
    /// 006-007 [dword stage]: the price of one more try today, [byte 1][byte 1 gold][dword price]
    /// [byte tries bought today][byte most a day] (the client turns to the vip offer when they are
    /// equal, to its not-enough hint when its gold is short). 006-008 [dword stage]: one try is
    /// bought with gold: the day's used tries (low half of the group's StageAttack byte) one
    /// fewer, the bought ones (high half) one more; the record (006-002) and the gold (003-002)
    /// are pushed before [byte 1][dword stage]. Refused: [byte] 2 too little gold, 3 no try to buy
    /// (no such stage, no day's limit, none used), 4 the day's buys used.
    /// </summary>
    void StageTriesBuy(Session s, Role role, byte sub, ref ByteArray buf)
    {
        uint stageID = TPacket.GetBufToDWord(ref buf);
        sChapterStage st;
        int group = Tables.Stages.TryGetValue(stageID, out st) && st.ChallengeTime != 0 ? st.Challenge : 0;
        TriesBuy(s, role, 6, sub, sub == 8, stageID, group);
    }

    /// <summary>
    /// Answers a price query (buy false) or a purchase of one try of a challenge group (0: none)
    /// for the stage or dungeon id, in the layouts StageTriesBuy tells.
    /// </summary>
    void TriesBuy(Session s, Role role, byte m, byte sub, bool buy, uint id, int group)
    {
        PlayState p = Play(role);
        int idx = group - 1;
        byte result = 1;
        if (group == 0 || (p.StageAttack[idx] & 0x0F) == 0)
            result = 3;
        else if (buy && p.StageAttack[idx] >> 4 >= TRIES_BUY_MAX)
            result = 4;
        else if (buy && role.GoldMoney < TriesPrice(p, group))
            result = 2;
        if (result != 1)
        {
            Send(s, m, sub, new Reply().Byte(result));
            return;
        }
        if (!buy)
        {
            Send(s, m, sub, new Reply().Byte(1).Byte(1).DWord(TriesPrice(p, group)).Byte((byte)(p.StageAttack[idx] >> 4)).Byte(TRIES_BUY_MAX));
            return;
        }
        Pay(role, (ushort)ItemSys.eItemValueKind.GoldMoney_1, TriesPrice(p, group));
        p.StageAttack[idx] = (byte)(p.StageAttack[idx] + 0x10 - 1);
        Send(s, NetMsgRegister.MSG_STAGE_RECORD, NetMsgRegister.SUB_STAGE_RECORD_CHANGE,
            new Reply().Byte(0).Byte(1).Word((ushort)idx).Byte(p.StageAttack[idx]));
        SendValues(s, role, new[] { (byte)ItemSys.eItemValueKind.GoldMoney_1 });
        Send(s, m, sub, new Reply().Byte(1).DWord(id));
    }

    #endregion

    #region 006 stage clears, 033 chapter prize

    /// <summary>
    /// 006-009 [dword stage][byte times]: a three-star stage is cleared without a fight, as many
    /// times as asked when the stamina and the day's tries allow, each giving the stage's prize.
    /// </summary>
    void StageClean(Session s, Role role, ref ByteArray buf)
    {
        uint stageID = TPacket.GetBufToDWord(ref buf);
        byte times = TPacket.GetBufToByte(ref buf);
        PlayState p = Play(role);
        sChapterStage st = new sChapterStage();
        byte result = 1;
        if (times == 0 || !Tables.Stages.TryGetValue(stageID, out st) || !ThreeStars(p, st))
            result = 3;
        else if (Stamina(role) < st.Power * times)
            result = 2;
        else if (TriesLeft(p, st) < times)
            result = 4;
        if (result != 1)
        {
            Send(s, 6, 9, new Reply().Byte(result));
            return;
        }
        role.ByteCounts[STAMINA_COUNT] = (byte)(Stamina(role) - st.Power * times);
        SendByteCount(s, role, STAMINA_COUNT);
        RecordStage(s, p, st, 0, times);
        List<sPrizeReward> prize = new List<sPrizeReward>();
        GivePrize(s, role, st.PrizedID, times, prize);
        Send(s, 6, 9, PrizeReply(new Reply().Byte(1).DWord(stageID).Byte(times), prize, role));
    }

    /// <summary>
    /// 006-005 [dword stage][byte kind]: the bonus of an award stage, once a win: its TwoStarFlag (set by the
    /// win, what UI045 shows the bonus by) is cleared (006-002); kind 0 takes it plain, a bigger one kind + 1
    /// times for kind * UI_PRICE gold (pushed, 003-002). Refused: [byte] 2 too little gold, 0 no bonus waiting.
    /// </summary>
    void StageBonus(Session s, Role role, ref ByteArray buf)
    {
        uint stageID = TPacket.GetBufToDWord(ref buf);
        byte kind = TPacket.GetBufToByte(ref buf);
        PlayState p = Play(role);
        sChapterStage st;
        byte result = 1;
        if (!Tables.Stages.TryGetValue(stageID, out st) || st.Kind != EChapterBaseKind.Award || !HasFlag(p.StageAchieve, st.TwoStarFlag))
            result = 0;
        else if (role.GoldMoney < UI_PRICE * kind)
            result = 2;
        if (result != 1)
        {
            Send(s, 6, 5, new Reply().Byte(result));
            return;
        }
        Pay(role, UI_PRICE_KIND, UI_PRICE * kind);
        SendValues(s, role, new[] { UI_PRICE_KIND });
        p.StageAchieve.SetFlag(st.TwoStarFlag, false);
        Send(s, NetMsgRegister.MSG_STAGE_RECORD, NetMsgRegister.SUB_STAGE_RECORD_CHANGE, new Reply().Byte(1).Byte(2).Word(st.TwoStarFlag).Byte(0));
        List<sPrizeReward> prize = new List<sPrizeReward>();
        GivePrize(s, role, st.PrizedID, kind + 1, prize);
        Send(s, 6, 5, PrizeList(new Reply().Byte(1).DWord(stageID), prize));
    }

    /// <summary>
    /// 033-001 [dword clean chapter id][byte difficulty]: the chapter's prize, once, when every
    /// stage of it at that difficulty has its three stars.
    /// </summary>
    void ChapterPrize(Session s, Role role, ref ByteArray buf)
    {
        uint cleanID = TPacket.GetBufToDWord(ref buf);
        byte diff = TPacket.GetBufToByte(ref buf);
        PlayState p = Play(role);
        sCleanChapterPrize cp;
        Tables.CleanPrizes.TryGetValue(cleanID, out cp);
        ushort flag = diff == 1 ? cp.NormalPrizeFlagID : diff == 2 ? cp.HardPrizedFlagID : diff == 3 ? cp.HellPrizeFlagID : (ushort)0;
        ushort prizeID = diff == 1 ? cp.NormalPrize : diff == 2 ? cp.HardPrize : diff == 3 ? cp.HellPrize : (ushort)0;

        int stages = 0;
        bool all = true;
        foreach (sChapterStage st in Tables.Stages.Values)
        {
            if (st.ID / 1000 != cleanID || st.ID % 10 != diff || st.Kind == EChapterBaseKind.Award)
                continue;
            stages++;
            all &= ThreeStars(p, st);
        }
        byte result = 1;
        if (cp.ID == 0 || stages == 0 || !all)
            result = 2;
        else if (!p.Flags.Add(flag))
            result = 3;
        if (result == 1)
            GivePrize(s, role, prizeID, 1, new List<sPrizeReward>());
        Send(s, (byte)EServerMessage.ChapterCmd, (byte)EChapterProto.InfoReq, new Reply().Byte(result).DWord(cleanID).Byte(diff));
    }

    #endregion
}
