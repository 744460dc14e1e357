using System;
using System.Collections.Generic;
using UnityEngine;
using MyIails;

/// <summary>
/// Missions, dungeons and the rival pages. A mission is a dynamic flag of the role (its ID the
/// mission's FlagID, its status the step reached) that the server sets, moves on and clears; its
/// end sets the mission's complete flag and brings its prize. A dungeon is entered (019-001) and
/// left (019-002) through the server, which then moves the role (002-010); its tries and stars
/// are stage records (006-002). The arena (TourneySys) and the contest (ContestSys) fight a
/// rival the server chose, whose team comes with the start of the battle.
/// </summary>
public static partial class NetMsgRegister
{
    public const byte SUB_MISSION_FLAGS = 75;       // 001-075 mission flags and dynamic flags set or cleared
    public const byte SUB_MISSION_PRIZE = 76;       // 001-076 a finished mission's prize
    public const byte MSG_DUNGEON = 19;
    public const byte SUB_DUNGEON_FINISH = 3;       // 019-003 the dungeon run finished (its monsters beaten)

    static void RegisterPvp(TNetMessageProc[,] procs)
    {
        // 001 missions
        Buf(procs, MSG_ACCOUNT, SUB_MISSION_FLAGS, Rec_MissionFlags);
        Buf(procs, MSG_ACCOUNT, SUB_MISSION_PRIZE, Rec_MissionPrize);

        // 019 dungeons
        Buf(procs, MSG_DUNGEON, 1, Rec_DungeonEnter);
        Buf(procs, MSG_DUNGEON, 2, Rec_DungeonLeave);
        Buf(procs, MSG_DUNGEON, SUB_DUNGEON_FINISH, Rec_DungeonFinish);
        Buf(procs, MSG_DUNGEON, 8, Rec_StageTriesPrice);       // BuyTimeSys, as the stages' 006-007
        Buf(procs, MSG_DUNGEON, 9, Rec_DungeonTriesBought);
        Buf(procs, MSG_DUNGEON, 10, (ref ByteArray b) => Rec_DungeonPrize(ref b, 230196));
        Buf(procs, MSG_DUNGEON, 12, (ref ByteArray b) => Rec_DungeonPrize(ref b, 230339));

        // treasures (UI060, 005-007 challenge / 005-008 sweep) and continuous stages (ContinuousSys,
        // 036-001 / 036-002): a challenge is answered as 005-001, a sweep as 019-010
        Buf(procs, 5, 7, Rec_BattleStart);
        Buf(procs, 5, 8, (ref ByteArray b) => Rec_DungeonPrize(ref b, 230196));
        Buf(procs, (byte)Command.Dungeon, (byte)DungeonCmd.Request, Rec_BattleStart);
        Buf(procs, (byte)Command.Dungeon, (byte)DungeonCmd.ClearRequest, (ref ByteArray b) => Rec_DungeonPrize(ref b, 230196));

        // arena (TourneySys) and contest (ContestSys)
        Buf(procs, 15, 0x15, (ref ByteArray b) => Rec_Rivals(false, ref b));
        Buf(procs, 15, 0x16, Rec_TourneyFight);
        Buf(procs, 5, 0x33, Rec_TourneyReports);
        Buf(procs, 5, 0x34, Rec_TourneyReplay);
        Buf(procs, (byte)Command.Contest, (byte)ContestCmd.GetRivals, (ref ByteArray b) => Rec_Rivals(true, ref b));
        Buf(procs, (byte)Command.Contest, (byte)ContestCmd.Request, Rec_ContestFight);

        // attack city: 015-005 [byte result] then the selected city's camps (AttackCitySys reads
        // them); 015-029 [byte result][word city] the city the role's guild attacks (0 none)
        Buf(procs, 15, 5, (ref ByteArray b) => Singleton<AttackCitySys>.Inst.ResultGetAttackCityList(TPacket.GetBufToByte(ref b), ref b));
        Buf(procs, 15, 29, (ref ByteArray b) =>
        {
            byte result = TPacket.GetBufToByte(ref b);
            Singleton<AttackCitySys>.Inst.ResultGetAttackNo(result, TPacket.GetBufToWord(ref b));
        });
    }

    #region 001 missions

    /// <summary>
    /// 001-075: [byte n] then [word flag][byte 1 set, 0 cleared] each (the missions' complete
    /// flags), [byte m] then [byte slot][word id][word status] each, id 0 clearing the slot. A set
    /// slot takes or moves on a mission, a cleared one ends it; the mission panel follows by the
    /// flags' notices. Sent after entering the game (every slot held) and whenever they change.
    /// </summary>
    static void Rec_MissionFlags(ref ByteArray buf)
    {
        Rec_ActiveFlags(ref buf);
        GPlayerData player = Singleton<GPlayerData>.Inst;
        byte m = TPacket.GetBufToByte(ref buf);
        for (int i = 0; i < m; i++)
        {
            byte slot = TPacket.GetBufToByte(ref buf);
            sDynamicFlag dyn = new sDynamicFlag();
            dyn.ID = TPacket.GetBufToWord(ref buf);
            dyn.Status = TPacket.GetBufToWord(ref buf);
            if (dyn.ID != 0)
                player.SetDynamicFlag(slot, dyn);
            else if (player.GetDynamicFlagByIndex(slot).ID != 0)
                player.ClearDynamicFlag(slot);
        }
    }

    /// <summary>
    /// 001-076: [word mission] then [byte count][word item][dword num] each and the role's [word
    /// lv][dword exp][dword money]: what the finished mission gave, shown in the reward box under
    /// its title (the bag's slots came before, 003-001).
    /// </summary>
    static void Rec_MissionPrize(ref ByteArray buf)
    {
        ushort flagID = TPacket.GetBufToWord(ref buf);
        List<sPrizeReward> prize = ReadPrize(ref buf);
        ReadRoleGrowth(ref buf);
        if (prize.Count == 0)
            return;
        Singleton<RewardBoxSys>.Inst.SetRewards(prize);
        Singleton<RewardBoxSys>.Inst.OpenRewardBox(Singleton<GData>.Inst.GetMissionName(flagID));
    }

    #endregion

    #region 019 dungeons

    /// <summary>
    /// 019-001: [byte] 1 the role enters the dungeon, 2 its level is too low, 3 no tries left
    /// today, 4 it is not open. On 1: [dword dungeon][double begin][double end] (OLE automation
    /// dates); the try it took came before (006-002), the move into its scene follows (002-010).
    /// </summary>
    static void Rec_DungeonEnter(ref ByteArray buf)
    {
        byte result = TPacket.GetBufToByte(ref buf);
        DungeonSys dungeon = MonoSingleton<DungeonSys>.Inst;
        dungeon.CleanDungeonTemp();
        if (result != 1)
        {
            if (result == 2)
                Singleton<GMessage>.Inst.ShowMessage(EMessageType.eMsg_TeamNotice, GText.Get(28115));
            else
                D.warn("Dungeon refused: " + result);
            return;
        }
        dungeon.CleanDungeonDate();
        dungeon.DungeonID = TPacket.GetBufToDWord(ref buf);
        dungeon.DungeonBeginTime = DateTime.FromOADate(TPacket.GetBufToDouble(ref buf));
        dungeon.DungeonEndTime = DateTime.FromOADate(TPacket.GetBufToDouble(ref buf));
    }

    /// <summary>
    /// 019-002: [byte] 1 the role has left its dungeon (the move back follows, 002-010), 0 it was
    /// in none; either way the run is over on the client.
    /// </summary>
    static void Rec_DungeonLeave(ref ByteArray buf)
    {
        TPacket.GetBufToByte(ref buf);
        MonoSingleton<DungeonSys>.Inst.CleanDungeonDate();
    }

    /// <summary>
    /// 019-003 (unasked, the run's last monster beaten): [dword dungeon][byte x3 the run's
    /// achievements, 1 reached: passed, no battle lost, in time] then the pass prize ([byte
    /// count][word item][dword num] each) and the role's [word lv][dword exp][dword money]. The
    /// stars' flags came before (006-002); the main screen's dungeon panel shows the achievements
    /// and the prize is shown in the reward box.
    /// </summary>
    static void Rec_DungeonFinish(ref ByteArray buf)
    {
        uint id = TPacket.GetBufToDWord(ref buf);
        DungeonSys dungeon = MonoSingleton<DungeonSys>.Inst;
        for (int i = 0; i < dungeon.DungeonAchieveTemp.Length; i++)
            dungeon.SetDungeonAchieveTemp(i, TPacket.GetBufToByte(ref buf));
        List<sPrizeReward> prize = ReadPrize(ref buf);
        ReadRoleGrowth(ref buf);
        UI002_Main main;
        if (MonoSingleton<UGUIManager>.Inst.TryGetUI<UI002_Main>(2, out main))
            main.ChangeAchieveColor();
        Singleton<RewardBoxSys>.Inst.SetRewards(prize);
        Singleton<RewardBoxSys>.Inst.OpenRewardBox(GText.Get(Singleton<GData>.Inst.GetDungeon(id).Name));
    }

    /// <summary>
    /// 019-010 (sweep; 005-008 a treasure's, 036-002 a continuous group's) and 019-012 (the appraisal prize of a three-star dungeon, its flag came
    /// before in 006-002): [byte] 1 done, else it may not be (the refusal text is shown); on 1:
    /// [dword dungeon][byte count][word item][dword num] each and the role's [word lv][dword
    /// exp][dword money]. A sweep's try came before (006-002); the prize is shown in the reward box.
    /// </summary>
    static void Rec_DungeonPrize(ref ByteArray buf, int refusal)
    {
        if (TPacket.GetBufToByte(ref buf) != 1)
        {
            Singleton<GMessage>.Inst.ShowMessage(EMessageType.eMsg_TeamNotice, GText.Get(refusal));
            return;
        }
        uint id = TPacket.GetBufToDWord(ref buf);
        List<sPrizeReward> prize = ReadPrize(ref buf);
        ReadRoleGrowth(ref buf);
        Singleton<RewardBoxSys>.Inst.SetRewards(prize);
        Singleton<RewardBoxSys>.Inst.OpenRewardBox(GText.Get(Singleton<GData>.Inst.GetDungeon(id).Name));
        RefreshDungeonPage();
    }

    /// <summary>
    /// 019-009 (BuyTimeSys.DungeonBuytimeSocket): [byte] 1 a try of the dungeon is bought ([dword
    /// dungeon]; its record, 006-002, and the gold came before: the open page shows the tries),
    /// else refused as 006-008 (2 gold, 3 nothing to buy, 4 the day's buys used).
    /// </summary>
    static void Rec_DungeonTriesBought(ref ByteArray buf)
    {
        byte result = TPacket.GetBufToByte(ref buf);
        if (result != 1)
        {
            D.warn("Dungeon tries buy refused: " + result);
            return;
        }
        RefreshDungeonPage();
    }

    static void RefreshDungeonPage()
    {
        UI048_Dungeon ui;
        if (MonoSingleton<UGUIManager>.Inst.TryGetUI<UI048_Dungeon>(48, out ui) && MonoSingleton<UGUIManager>.Inst.IsUIVisible(48))
            ui.Refresh();
        UI060_Treasure treasure;
        if (MonoSingleton<UGUIManager>.Inst.TryGetUI<UI060_Treasure>(60, out treasure) && MonoSingleton<UGUIManager>.Inst.IsUIVisible(60))
            treasure.Refresh();
    }

    #endregion

    #region arena and contest

    const int UI_TOURNEY = 130;
    const int UI_CONTEST = 125;

    /// <summary>
    /// 015-021 (arena) and 035-002 (contest): [byte count] then each rival's [byte idx][word lv]
    /// [word warrior][byte evoLv][dword fight][dword score][string name] (an empty slot all 0, which
    /// the page fills with the role's own mirror). With the page open its rivals are shown and its
    /// counts asked for.
    /// </summary>
    static void Rec_Rivals(bool contest, ref ByteArray buf)
    {
        byte count = TPacket.GetBufToByte(ref buf);
        for (int i = 0; i < count; i++)
        {
            sPKRival rival = new sPKRival(true);
            rival.Idx = TPacket.GetBufToByte(ref buf);
            rival.Level = TPacket.GetBufToWord(ref buf);
            rival.WarriorID = TPacket.GetBufToWord(ref buf);
            rival.EvoLv = TPacket.GetBufToByte(ref buf);
            rival.Fight = TPacket.GetBufToDWord(ref buf);
            rival.ActScore = TPacket.GetBufToDWord(ref buf);
            rival.Name = TPacket.GetBufToStr(ref buf);
            if (contest)
                Singleton<ContestSys>.Inst.SetRivalPlayer(rival);
            else
                Singleton<TourneySys>.Inst.SetRivalPlayer(rival);
        }
        if (!MonoSingleton<UGUIManager>.Inst.IsUIVisible(contest ? UI_CONTEST : UI_TOURNEY))
            return;
        if (contest)
        {
            Singleton<ContestSys>.Inst.SetCount();
            CoroutineMgr.StartCoroutineEx(Singleton<ContestSys>.Inst.ReflashAllRival());
        }
        else
        {
            Singleton<TourneySys>.Inst.SetCount();
            CoroutineMgr.StartCoroutineEx(Singleton<TourneySys>.Inst.ReflashAllRival());
        }
    }

    /// <summary>
    /// [dword report][byte winning camp] then the two camps' [dword manID][dword score won]
    /// [string name], the attacker first.
    /// </summary>
    static void ReadReport(ref ByteArray buf, out uint id, out sPkResult result)
    {
        id = TPacket.GetBufToDWord(ref buf);
        result = new sPkResult(true);
        result.WinCamp = TPacket.GetBufToByte(ref buf);
        for (int i = 0; i < result.CampAy.Length; i++)
        {
            result.CampAy[i].ManID = TPacket.GetBufToDWord(ref buf);
            result.CampAy[i].Score = (int)TPacket.GetBufToDWord(ref buf);
            result.CampAy[i].Name = TPacket.GetBufToStr(ref buf);
        }
    }

    /// <summary>
    /// 015-022: [byte] 1 the chosen rival was fought, 2 no attempt left today, 3 no such rival;
    /// on 1 the fight's report (ReadReport). It joins the reports; with the page open its counts
    /// and the role's own row (its notice brings the rivals) are asked for again, as the page asks them.
    /// </summary>
    static void Rec_TourneyFight(ref ByteArray buf)
    {
        byte result = TPacket.GetBufToByte(ref buf);
        if (result != 1)
        {
            if (result == 2)
                Singleton<GMessage>.Inst.ShowMessage(EMessageType.Hint, GText.Get(21345));
            else
                D.warn("Arena fight refused: " + result);
            return;
        }
        uint id;
        sPkResult report;
        ReadReport(ref buf, out id, out report);
        TourneySys tourney = Singleton<TourneySys>.Inst;
        tourney.AddReport(id, report);
        if (MonoSingleton<UGUIManager>.Inst.IsUIVisible(UI_TOURNEY))
        {
            tourney.SetCount();
            PKRivalPage.SendGetOwnRank(UI130_Tourney.TOURNEY_ACT);
        }
    }

    /// <summary>
    /// 005-051: [byte count] then each report (ReadReport), newest first: the role's arena fights.
    /// </summary>
    static void Rec_TourneyReports(ref ByteArray buf)
    {
        byte count = TPacket.GetBufToByte(ref buf);
        for (int i = 0; i < count; i++)
        {
            uint id;
            sPkResult report;
            ReadReport(ref buf, out id, out report);
            Singleton<TourneySys>.Inst.AddReport(id, report);
        }
    }

    /// <summary>
    /// 005-052: [dword report][byte] 0: the fight was ruled without a battle, so there is nothing
    /// to replay.
    /// </summary>
    static void Rec_TourneyReplay(ref ByteArray buf)
    {
        uint id = TPacket.GetBufToDWord(ref buf);
        if (TPacket.GetBufToByte(ref buf) == 0)
            D.warn("No replay of report " + id);
    }

    /// <summary>
    /// 035-001: [byte] 1 the chosen rival was fought, 2 no attempt left today, 3 no such rival;
    /// on 1 [byte 1 won][word points won]. With the page open its counts (score, streak,
    /// attempts), the role's own row (the rank) and rivals are asked for again.
    /// </summary>
    static void Rec_ContestFight(ref ByteArray buf)
    {
        byte result = TPacket.GetBufToByte(ref buf);
        if (result != 1)
        {
            D.warn("Contest fight refused: " + result);
            return;
        }
        bool won = TPacket.GetBufToByte(ref buf) == 1;
        ushort points = TPacket.GetBufToWord(ref buf);
        D.log("Contest fight " + (won ? "won " + points : "lost"));
        if (MonoSingleton<UGUIManager>.Inst.IsUIVisible(UI_CONTEST))
        {
            Singleton<ContestSys>.Inst.SetCount();
            PKRivalPage.SendGetOwnRank(UI125_Contest.CONTEST_ACT);
            Singleton<ContestSys>.Inst.SendGetRivals();
        }
    }

    #endregion
}
