// Stand-in for the game's server: treasure dungeons (005-007/008) and continuous stages (036-001/002).
using System;
using System.Collections.Generic;
using System.Linq;
using MyIails;

/// <summary>
/// Treasure dungeons (Dungeon rows of kinds Money..Card) and continuous stages (kind Continuous)
/// are fought at once from their page (UI060), as a stage is: the challenge starts the battle in
/// the layout of 005-001 (answering its own request), and its end (005-002/005/006) is ruled by
/// the role's level against the row's, as the stages'. A treasure's challenge takes a try of its
/// day's count (the row's StageAttack group); a win sets its PassStarFlag (006-002) and gives its
/// PassPrize; a passed one is swept (005-008) for a try and its prize. A continuous stage is open
/// when the one before it in its group is passed; challenging a group's first stage takes one of
/// the group's runs of the day (byte count ContinueStage..ContinueStage5, DAILY_MAX); a win sets
/// the stage's pass flag and, on the group's last stage, its finish flag (role flags, 001-075) and
/// gives its prize; a finished group, its pass flags cleared by the paid reset (UIUse
/// ContinuousResetTime*), is swept (036-002) for a run and every stage's prize.
/// </summary>
public sealed partial class GameServer
{
    readonly Dictionary<Role, uint> mPageFights = new Dictionary<Role, uint>();   // the treasure/continuous row being fought
    static readonly EUISell[] CONTINUOUS_RESET = { EUISell.ContinuousResetTime1, EUISell.ContinuousResetTime2,
        EUISell.ContinuousResetTime3, EUISell.ContinuousResetTime4, EUISell.ContinuousResetTime5 };   // by group 1-5

    static bool IsTreasure(sDungeon d)
    {
        return d.Kind >= EDungeonKind.Money && d.Kind <= EDungeonKind.Card;
    }

    static EBattleKind TreasureBattleKind(EDungeonKind kind)
    {
        switch (kind)
        {
            case EDungeonKind.Money: return EBattleKind.TreasureStage1;
            case EDungeonKind.Exp: return EBattleKind.TreasureStage2;
            case EDungeonKind.Reward: return EBattleKind.TreasureStage3;
            default: return EBattleKind.TreasureCard;
        }
    }

    bool HandleTreasure(Session s, byte m, byte sub, ref ByteArray buf)
    {
        Role role = s.Account != null ? s.Account.Role : null;
        if (role == null)
            return false;
        switch (m * 256 + sub)
        {
            case 5 * 256 + 7: TreasureChallenge(s, role, ref buf); return true;
            case 5 * 256 + 8: TreasureClean(s, role, ref buf); return true;
            case (byte)Command.Dungeon * 256 + (byte)DungeonCmd.Request: ContinuousChallenge(s, role, ref buf); return true;
            case (byte)Command.Dungeon * 256 + (byte)DungeonCmd.ClearRequest: ContinuousClean(s, role, ref buf); return true;
        }
        return false;
    }

    /// <summary>
    /// A page's battle begins: [byte 1][byte kind][sBattleLimit as a stage's][1 wave][word battle]
    /// as the answer to the request (m, sub).
    /// </summary>
    void PageFight(Session s, Role role, byte m, byte sub, sDungeon d, EBattleKind kind, ushort battle)
    {
        mPageFights[role] = d.ID;
        Reply r = new Reply().Byte(1).Byte((byte)kind);
        r.Byte(0).Byte(1).Byte(1).Byte(0).Byte(3).Byte(0).Byte(1).Byte(0).Byte(0).Byte(0);
        Send(s, m, sub, r.Byte(1).Word(battle));
    }

    /// <summary>
    /// 005-007 [dword dungeon]: a treasure's challenge; refused [byte] 3 no such treasure or no
    /// battle, 2 the role's level is below it, 4 no try left today.
    /// </summary>
    void TreasureChallenge(Session s, Role role, ref ByteArray buf)
    {
        uint id = TPacket.GetBufToDWord(ref buf);
        sDungeon d;
        ushort battle = 0;
        byte result = 1;
        if (!Dungeons.TryGetValue(id, out d) || !IsTreasure(d) || !Tables.Battles.ContainsKey(battle = (ushort)(d.PosX - 1)))
            result = 3;
        else if (role.Lv < d.Level)
            result = 2;
        else if (DungeonTriesLeft(Play(role), d) <= 0)
            result = 4;
        if (result != 1)
        {
            Send(s, 5, 7, new Reply().Byte(result));
            return;
        }
        SendDungeonRecord(s, Play(role), new List<ushort>(), d, true);
        PageFight(s, role, 5, 7, d, TreasureBattleKind(d.Kind), battle);
    }

    /// <summary>
    /// 005-008 [dword dungeon]: a passed treasure with a try left is swept: the try is counted
    /// and its prize given; [byte 1][dword dungeon][prize][growth] as 019-010, else [byte 0].
    /// </summary>
    void TreasureClean(Session s, Role role, ref ByteArray buf)
    {
        uint id = TPacket.GetBufToDWord(ref buf);
        PlayState play = Play(role);
        sDungeon d;
        if (!Dungeons.TryGetValue(id, out d) || !IsTreasure(d) || !HasFlag(play.StageAchieve, d.PassStarFlag) || DungeonTriesLeft(play, d) <= 0)
        {
            Send(s, 5, 8, new Reply().Byte(0));
            return;
        }
        SendDungeonRecord(s, play, new List<ushort>(), d, true);
        Send(s, 5, 8, PrizeReply(new Reply().Byte(1).DWord(id), GivePrizeRow(s, role, d.PassPrize), role));
    }

    List<sDungeon> ContinuousGroup(sDungeon d)
    {
        return Dungeons.Values.Where(x => x.Kind == EDungeonKind.Continuous && x.WarriorKind / 10 == d.WarriorKind / 10).OrderBy(x => x.WarriorKind % 10).ToList();
    }

    static byte ContinuousCount(sDungeon d)
    {
        return (byte)(ERoleCount.ContinueStage + d.WarriorKind / 10 - 1);
    }

    /// <summary>
    /// The role's flags set (or cleared) and sent (001-075, no slot).
    /// </summary>
    void SendFlags(Session s, Role role, List<ushort> flags, bool set = true)
    {
        PvpState p = Pvp(role);
        Reply r = new Reply().Byte((byte)flags.Count);
        foreach (ushort f in flags)
        {
            if (set)
                p.Flags.Add(f);
            else
                p.Flags.Remove(f);
            r.Word(f).Byte((byte)(set ? 1 : 0));
        }
        Send(s, NetMsgRegister.MSG_ACCOUNT, NetMsgRegister.SUB_MISSION_FLAGS, r.Byte(0));
    }

    /// <summary>
    /// 036-001 [dword dungeon]: a continuous stage's challenge; refused [byte] 3 no such stage, 2
    /// the role's level is below it, 5 the stage before it is not passed, 4 no run of the group
    /// left today.
    /// </summary>
    void ContinuousChallenge(Session s, Role role, ref ByteArray buf)
    {
        uint id = TPacket.GetBufToDWord(ref buf);
        sDungeon d;
        byte result = 1;
        const byte CMD = (byte)Command.Dungeon, SUB = (byte)DungeonCmd.Request;
        if (!Dungeons.TryGetValue(id, out d) || d.Kind != EDungeonKind.Continuous || !Tables.Battles.ContainsKey((ushort)d.PosX))
            result = 3;
        else if (role.Lv < d.Level)
            result = 2;
        else if (ContinuousGroup(d).TakeWhile(x => x.ID != d.ID).Any(x => !Pvp(role).Flags.Contains(x.PassStarFlag)))
            result = 5;
        else if (d.WarriorKind % 10 == 1 && ByteCount(role, (ERoleCount)ContinuousCount(d)) >= DAILY_MAX)
            result = 4;
        if (result != 1)
        {
            Send(s, CMD, SUB, new Reply().Byte(result));
            return;
        }
        if (d.WarriorKind % 10 == 1)
        {
            role.ByteCounts[ContinuousCount(d)] = (byte)(ByteCount(role, (ERoleCount)ContinuousCount(d)) + 1);
            SendByteCount(s, role, ContinuousCount(d));
        }
        PageFight(s, role, CMD, SUB, d, EBattleKind.ContinuStage, (ushort)d.PosX);
    }

    /// <summary>
    /// 036-002 [dword dungeon]: a finished group (its last stage's finish flag) with a run left
    /// is swept: a run counted and every stage's prize given; the answer as 005-008.
    /// </summary>
    void ContinuousClean(Session s, Role role, ref ByteArray buf)
    {
        uint id = TPacket.GetBufToDWord(ref buf);
        sDungeon d;
        const byte CMD = (byte)Command.Dungeon, SUB = (byte)DungeonCmd.ClearRequest;
        List<sDungeon> group = Dungeons.TryGetValue(id, out d) && d.Kind == EDungeonKind.Continuous ? ContinuousGroup(d) : new List<sDungeon>();
        if (group.Count == 0 || group[group.Count - 1].TwoStarFlag == 0 || !Pvp(role).Flags.Contains(group[group.Count - 1].TwoStarFlag)
            || ByteCount(role, (ERoleCount)ContinuousCount(d)) >= DAILY_MAX)
        {
            Send(s, CMD, SUB, new Reply().Byte(0));
            return;
        }
        role.ByteCounts[ContinuousCount(d)] = (byte)(ByteCount(role, (ERoleCount)ContinuousCount(d)) + 1);
        SendByteCount(s, role, ContinuousCount(d));
        List<sPrizeReward> shown = new List<sPrizeReward>();
        foreach (sDungeon stage in group)
            shown.AddRange(GivePrizeRow(s, role, stage.PassPrize));
        Send(s, CMD, SUB, PrizeReply(new Reply().Byte(1).DWord(id), shown, role));
    }

    /// <summary>
    /// The continuous groups' paid reset, before it is paid (UIUse; false: refused, nothing paid):
    /// ContinuousResetTime1..5 with the group as its universal value clears the group's pass flags
    /// (001-075), so a finished group is swept from its first stage.
    /// </summary>
    bool UseTreasureFeature(Session s, Role role, EUISell feature, ushort universal)
    {
        int group = Array.IndexOf(CONTINUOUS_RESET, feature) + 1;
        if (group == 0)
            return true;
        List<sDungeon> stages = Dungeons.Values.Where(x => x.Kind == EDungeonKind.Continuous && x.WarriorKind / 10 == group).ToList();
        if (stages.Count == 0 || universal != group)
            return false;
        SendFlags(s, role, stages.Select(x => x.PassStarFlag).ToList(), false);
        return true;
    }

    /// <summary>
    /// The end of a treasure's or continuous stage's battle, when one is fought (else false): won
    /// (not given up, the role at the row's level) its pass flag is set and its prize given; the
    /// answer is the stage's [byte result][byte stars: 1 won][prize][growth].
    /// </summary>
    bool PageBattleEnd(Session s, Role role, byte sub)
    {
        uint id;
        sDungeon d;
        if (!mPageFights.TryGetValue(role, out id) || !Dungeons.TryGetValue(id, out d))
            return false;
        mPageFights.Remove(role);
        bool won = sub != 6 && role.Lv >= d.Level;
        List<sPrizeReward> prize = new List<sPrizeReward>();
        if (won && IsTreasure(d))
        {
            PlayState play = Play(role);
            SendDungeonRecord(s, play, HasFlag(play.StageAchieve, d.PassStarFlag) ? new List<ushort>() : new List<ushort> { d.PassStarFlag }, d, false);
        }
        else if (won)
        {
            List<ushort> flags = new List<ushort> { d.PassStarFlag };
            if (d.TwoStarFlag != 0)
                flags.Add(d.TwoStarFlag);
            SendFlags(s, role, flags);
        }
        if (won)
            prize = GivePrizeRow(s, role, d.PassPrize);
        Send(s, 5, sub, PrizeReply(new Reply().Byte((byte)(won ? EBattleResult.Win : EBattleResult.Lose)).Byte((byte)(won ? 1 : 0)), prize, role));
        return true;
    }
}
