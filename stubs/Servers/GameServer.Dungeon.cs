// Stand-in for the game's server: a dungeon run (its missions, monsters' battles, stars and pass prize).
using System;
using System.Collections.Generic;
using System.Linq;
using MyIails;

/// <summary>
/// A dungeon run: entering a dungeon (019-001) gives the role the run's missions, those of the
/// dungeon kinds (EMission.Dungeon, Warrior) whose steps lead into the dungeon's scene; they are
/// never offered otherwise and are taken away when the run ends. A monster of the scene is an NPC
/// whose event has a battle (effect 230, [1] its BattleStageType): reported while a run's mission
/// waits for that event, it starts the battle (005-001 of kind Dungeon); a battle won moves the
/// mission on as the event done. When the last of the run's missions is done the run is finished
/// (019-003): the pass star, the second when no battle of the run was lost, the third when it took
/// at most DUNGEON_THREE_STAR_TIME, are the dungeon's star flags (006-002), and its pass prize is given.
/// </summary>
public sealed partial class GameServer
{
    const byte EVENT_EFFECT_BATTLE = 230;                   // TSM_EventEffect 230 非強制開戰鬥, the server's part
    public TimeSpan DungeonThreeStarTime = TimeSpan.FromMinutes(3);

    sealed class DungeonRun
    {
        public DateTime Begin;
        public bool Lost;
        public int BattleEvent;                             // the event whose battle is being fought, 0 none
    }

    readonly Dictionary<Role, DungeonRun> mDungeonRuns = new Dictionary<Role, DungeonRun>();
    Dictionary<int, ushort> mEventBattles;

    DungeonRun RunOf(Role r) => StateOf(mDungeonRuns, r);

    /// <summary>
    /// The battle of each event that has one (its first effect 230).
    /// </summary>
    Dictionary<int, ushort> EventBattles
    {
        get
        {
            if (mEventBattles == null)
            {
                mEventBattles = new Dictionary<int, ushort>();
                foreach (sEventStorage e in StructReader.ReadsEventStorageArray(Table("EventStorage")))
                {
                    sEventValue fight = (e.MixProcessAy ?? new sEventValue[0]).FirstOrDefault(x => x.ValueAy != null && x.ValueAy[0] == EVENT_EFFECT_BATTLE);
                    if (fight.ValueAy != null && !mEventBattles.ContainsKey(e.EventID))
                        mEventBattles.Add(e.EventID, (ushort)fight.ValueAy[1]);
                }
            }
            return mEventBattles;
        }
    }

    static bool IsDungeonMission(sMissionStorage ms)
    {
        return ms.conditionData.Kind == EMission.Dungeon || ms.conditionData.Kind == EMission.Warrior;
    }

    /// <summary>
    /// The run's missions of a dungeon: of the dungeon kinds, with a step leading into its scene.
    /// </summary>
    List<sMissionStorage> RunMissions(sDungeon d)
    {
        return Missions.Values.Where(ms => IsDungeonMission(ms) && ms.StepAy != null && ms.StepAy.Take(ms.StepCount)
            .Any(st => st.PathFindNpcAy != null && st.PathFindNpcAy.Any(n => n.SceneID == d.SceneID))).ToList();
    }

    /// <summary>
    /// A run begins: its missions at step 1 in free slots (001-075; one held from an earlier run is
    /// started again).
    /// </summary>
    void StartDungeonRun(Session s, Role role, sDungeon d)
    {
        PvpState p = Pvp(role);
        List<byte> slots = new List<byte>();
        foreach (sMissionStorage ms in RunMissions(d))
        {
            int slot = Array.FindIndex(p.Dyn, x => x.ID == ms.conditionData.FlagID);
            if (slot < 0)
                slot = Array.FindIndex(p.Dyn, x => x.ID == 0);
            if (slot < 0)
                break;
            p.Dyn[slot].ID = ms.conditionData.FlagID;
            p.Dyn[slot].Status = 1;
            slots.Add((byte)slot);
        }
        mDungeonRuns[role] = new DungeonRun { Begin = DateTime.Now };
        SendMissionSlots(s, p, slots);
    }

    /// <summary>
    /// The run is over (left, or the game left): its missions still held are taken away, and sent
    /// (001-075) when there is a session to tell.
    /// </summary>
    void EndDungeonRun(Session s, Role role)
    {
        PvpState p = Pvp(role);
        List<byte> slots = new List<byte>();
        for (int i = 0; i < DYN_SLOTS; i++)
        {
            sMissionStorage ms;
            if (p.Dyn[i].ID != 0 && Missions.TryGetValue(p.Dyn[i].ID, out ms) && IsDungeonMission(ms))
            {
                p.Dyn[i].Clear();
                slots.Add((byte)i);
            }
        }
        mDungeonRuns.Remove(role);
        if (s != null)
            SendMissionSlots(s, p, slots);
    }

    void SendMissionSlots(Session s, PvpState p, List<byte> slots)
    {
        if (slots.Count == 0)
            return;
        Reply r = new Reply().Byte(0).Byte((byte)slots.Count);
        foreach (byte i in slots)
            r.Byte(i).Word(p.Dyn[i].ID).Word(p.Dyn[i].Status);
        Send(s, NetMsgRegister.MSG_ACCOUNT, NetMsgRegister.SUB_MISSION_FLAGS, r);
    }

    /// <summary>
    /// A scene event reported in a dungeon run: when it has a battle and one of the run's missions
    /// waits for it, the battle begins (005-001 [1][kind Dungeon][sBattleLimit][1 wave][word
    /// battle], as a stage's) and true is returned: the event counts only once the battle is won.
    /// </summary>
    bool DungeonFight(Session s, Role role, int eventID)
    {
        PvpState p = Pvp(role);
        ushort battle;
        if (p.DungeonID == 0 || !EventBattles.TryGetValue(eventID, out battle) || !Tables.Battles.ContainsKey(battle))
            return false;
        bool waits = p.Dyn.Any(x =>
        {
            sMissionStorage ms;
            return x.ID != 0 && Missions.TryGetValue(x.ID, out ms) && IsDungeonMission(ms) && x.Status >= 1 && x.Status <= ms.StepCount
                   && ms.StepAy[x.Status - 1].BaseData.EventID == eventID;
        });
        if (!waits)
            return false;
        RunOf(role).BattleEvent = eventID;
        // as a stage's: results shown (closing them in a dungeon leaves it, BattleResultSys.CloseResult),
        // skipped only by vip once passed, speed and auto free
        Reply r = new Reply().Byte(1).Byte((byte)EBattleKind.Dungeon);
        r.Byte(0).Byte(1).Byte(1).Byte(0).Byte(3).Byte(0).Byte(1).Byte(0).Byte(0).Byte(0);
        Send(s, 5, 1, r.Byte(1).Word(battle));
        return true;
    }

    /// <summary>
    /// The end of a dungeon battle (005-002 fought out, 005-005 skipped, 005-006 given up), when one
    /// is fought: won (not given up, the role at the dungeon's level) the monster's event is done
    /// (MissionEvent) and, its run's missions all done, the run finishes; lost, the run has lost a
    /// battle. The answer is the stage's: [byte result][byte stars 0][no prize][role growth].
    /// </summary>
    bool DungeonBattleEnd(Session s, Role role, byte sub)
    {
        DungeonRun run;
        PvpState p = Pvp(role);
        sDungeon d;
        if (!mDungeonRuns.TryGetValue(role, out run) || run.BattleEvent == 0 || !Dungeons.TryGetValue(p.DungeonID, out d))
            return false;
        int eventID = run.BattleEvent;
        run.BattleEvent = 0;
        bool won = sub != 6 && role.Lv >= d.Level;
        run.Lost |= !won;
        Send(s, 5, sub, PrizeReply(new Reply().Byte((byte)(won ? EBattleResult.Win : EBattleResult.Lose)).Byte(0), new List<sPrizeReward>(), role));
        if (!won)
            return true;
        MissionEvent(s, role, eventID, true);
        HashSet<ushort> runMissions = new HashSet<ushort>(RunMissions(d).Select(ms => ms.conditionData.FlagID));
        if (!p.Dyn.Any(x => x.ID != 0 && runMissions.Contains(x.ID)))
            DungeonFinish(s, role, d, run);
        return true;
    }

    /// <summary>
    /// 019-003 [dword dungeon][byte pass][byte second star][byte third star] (1 reached in this run)
    /// then the pass prize given ([byte count][word item][dword num] each) and the role's growth;
    /// the stars reached are set as the dungeon's flags first (006-002); the run is kept as a war report of the dungeon.
    /// </summary>
    void DungeonFinish(Session s, Role role, sDungeon d, DungeonRun run)
    {
        bool[] stars = { true, !run.Lost, DateTime.Now - run.Begin <= DungeonThreeStarTime };
        ushort[] flags = { d.PassStarFlag, d.TwoStarFlag, d.ThreeStarFlag };
        PlayState play = Play(role);
        SendDungeonRecord(s, play, Enumerable.Range(0, 3).Where(i => stars[i] && flags[i] != 0 && !HasFlag(play.StageAchieve, flags[i])).Select(i => flags[i]).ToList(), d, false);
        List<sPrizeReward> shown = GivePrizeRow(s, role, d.PassPrize);
        AddWarReport((byte)PacketCMD.PCMD_WATCH_WAR_THE_DUNGEON, d.ID, new[] { role });
        Reply r = new Reply().DWord(d.ID);
        foreach (bool star in stars)
            r.Byte((byte)(star ? 1 : 0));
        Send(s, NetMsgRegister.MSG_DUNGEON, NetMsgRegister.SUB_DUNGEON_FINISH, PrizeReply(r, shown, role));
    }

    /// <summary>
    /// A prize row of the table given through GiveRewards; what was given.
    /// </summary>
    List<sPrizeReward> GivePrizeRow(Session s, Role role, ushort prizeID)
    {
        sPrizeType prize;
        return Tables.Prizes.TryGetValue(prizeID, out prize) && prize.Reward != null ? GiveRewards(s, role, prize.Reward) : new List<sPrizeReward>();
    }
}
