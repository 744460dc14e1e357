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

    static void RegisterPvp(TNetMessageProc[,] procs)
    {
        // 001 missions
        Buf(procs, MSG_ACCOUNT, SUB_MISSION_FLAGS, Rec_MissionFlags);
        Buf(procs, MSG_ACCOUNT, SUB_MISSION_PRIZE, Rec_MissionPrize);

        // 019 dungeons
        Buf(procs, MSG_DUNGEON, 1, Rec_DungeonEnter);
        Buf(procs, MSG_DUNGEON, 2, Rec_DungeonLeave);
        Buf(procs, MSG_DUNGEON, 10, Rec_DungeonClean);
        Buf(procs, MSG_DUNGEON, 12, Rec_DungeonAppraisal);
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
        GPlayerData player = Singleton<GPlayerData>.Inst;
        byte n = TPacket.GetBufToByte(ref buf);
        for (int i = 0; i < n; i++)
        {
            ushort flag = TPacket.GetBufToWord(ref buf);
            if (TPacket.GetBufToByte(ref buf) == 1)
                player.AddFlag(flag);
            else
                player.DelFlag(flag);
        }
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
    /// 019-010: [byte] 1 the dungeon is swept, else it may not be (not three stars, level, tries);
    /// on 1: [dword dungeon][byte count][word item][dword num] each and the role's [word lv][dword
    /// exp][dword money]. The try came before (006-002); the prize is shown in the reward box.
    /// </summary>
    static void Rec_DungeonClean(ref ByteArray buf)
    {
        if (TPacket.GetBufToByte(ref buf) != 1)
        {
            Singleton<GMessage>.Inst.ShowMessage(EMessageType.eMsg_TeamNotice, GText.Get(230196));
            return;
        }
        uint id = TPacket.GetBufToDWord(ref buf);
        List<sPrizeReward> prize = ReadPrize(ref buf);
        ReadRoleGrowth(ref buf);
        ShowDungeonPrize(id, prize);
    }

    /// <summary>
    /// 019-012: [byte] 1 the appraisal prize of a three-star dungeon is taken (its flag came
    /// before, 006-002), else it may not be; on 1 as 019-010.
    /// </summary>
    static void Rec_DungeonAppraisal(ref ByteArray buf)
    {
        if (TPacket.GetBufToByte(ref buf) != 1)
        {
            Singleton<GMessage>.Inst.ShowMessage(EMessageType.eMsg_TeamNotice, GText.Get(230339));
            return;
        }
        uint id = TPacket.GetBufToDWord(ref buf);
        List<sPrizeReward> prize = ReadPrize(ref buf);
        ReadRoleGrowth(ref buf);
        ShowDungeonPrize(id, prize);
    }

    static void ShowDungeonPrize(uint id, List<sPrizeReward> prize)
    {
        Singleton<RewardBoxSys>.Inst.SetRewards(prize);
        Singleton<RewardBoxSys>.Inst.OpenRewardBox(GText.Get(Singleton<GData>.Inst.GetDungeon(id).Name));
        UI048_Dungeon ui;
        if (MonoSingleton<UGUIManager>.Inst.TryGetUI<UI048_Dungeon>(48, out ui) && MonoSingleton<UGUIManager>.Inst.IsUIVisible(48))
            ui.Refresh();
    }

    #endregion
}
