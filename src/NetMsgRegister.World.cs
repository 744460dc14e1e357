using System;
using System.Collections.Generic;
using UnityEngine;
using MyIails;

/// <summary>
/// World: the scene's lines (branches), town portals, the scene events' reports, the tutorial's
/// flags and the player's battle quotes. Each reply carries the numbers of its request; a move
/// to another scene or line always ends in 002-010, which loads it.
/// </summary>
public static partial class NetMsgRegister
{
    static void RegisterWorld(TNetMessageProc[,] procs)
    {
        // 002 scene lines
        Buf(procs, 2, 17, Rec_ChangeBranch);
        Buf(procs, 2, 18, Rec_BranchInfo);

        // 024 town portal
        Buf(procs, (byte)ENetCmd.CS_CTA, (byte)ECTA.RequestTownPortal, Rec_TownPortal);

        // 025 scene events: the server's part of an event is done
        Buf(procs, (byte)bc2s.s2bEvent, (byte)s2bEvent.s2bEvent_ServerCall, Rec_EventDone);
        Buf(procs, (byte)bc2s.s2bEvent, (byte)s2bEvent.s2bEvent_SendEvent, Rec_EventDone);
        Buf(procs, (byte)bc2s.s2bEvent, (byte)s2bEvent.s2bEvent_SendSelEvent, Rec_EventDone);
        Buf(procs, (byte)bc2s.s2bEvent, (byte)s2bEvent.s2bEvent_ClientEnd, Rec_EventClientEnd);

        // 034 tutorial flags
        Buf(procs, (byte)CGOpenScene.MAINID, (byte)CGOpenScene.GET_TEACH_FLAG, Rec_TeachFlag);

        // 004-132 battle quotes
        Buf(procs, 4, 132, Rec_BattleTalk);
    }

    #region 002 scene lines

    /// <summary>
    /// 002-018: [byte count] then each line's [byte type] (1 marked, shown with a label in the
    /// line list); the line list opens.
    /// </summary>
    static void Rec_BranchInfo(ref ByteArray buf)
    {
        byte count = TPacket.GetBufToByte(ref buf);
        List<bool> types = new List<bool>(count);
        for (int i = 0; i < count; i++)
            types.Add(TPacket.GetBufToByte(ref buf) != 0);
        MonoSingleton<SceneSys>.Inst.SetBranchNo(count, types);
    }

    /// <summary>
    /// 002-017: [byte result] 1 the role moves to the line asked for (002-010 follows), else the
    /// line can't be entered.
    /// </summary>
    static void Rec_ChangeBranch(ref ByteArray buf)
    {
        if (TPacket.GetBufToByte(ref buf) != 1)
            Singleton<GMessage>.Inst.ShowMessage(EMessageType.Activity, GText.Get(980002));
    }

    #endregion

    #region 024 town portal

    /// <summary>
    /// 024-001: [byte result] 1 the role is taken to the portal's place (002-010 follows), else
    /// there is no such portal here.
    /// </summary>
    static void Rec_TownPortal(ref ByteArray buf)
    {
        if (TPacket.GetBufToByte(ref buf) != 1)
            D.warn("Town portal refused");
    }

    #endregion

    #region 025 scene events

    /// <summary>
    /// 025-001/002/003: [dword event][byte result] the server has done its part of the event
    /// (1) or refused it; either way the event is over, and the next event it queued runs.
    /// </summary>
    static void Rec_EventDone(ref ByteArray buf)
    {
        uint eventID = TPacket.GetBufToDWord(ref buf);
        byte result = TPacket.GetBufToByte(ref buf);
        TSM_EventManager events = Singleton<TSM_EventManager>.Inst;
        if (result != 1)
        {
            D.warn("Event " + eventID + " refused by the server: " + result);
            events.LeaveEvent();
            return;
        }
        events.TrigWaitCallEvent();
    }

    /// <summary>
    /// 025-004: [dword event] the client's end of the event was taken; what was left of it is
    /// cleared, unless another event runs by now.
    /// </summary>
    static void Rec_EventClientEnd(ref ByteArray buf)
    {
        TPacket.GetBufToDWord(ref buf);
        TSM_EventManager events = Singleton<TSM_EventManager>.Inst;
        if (!events.InEvent)
            events.LeaveEvent();
    }

    #endregion

    #region 034 tutorial flags

    /// <summary>
    /// 034-001: [word flag][byte result] 1 the flag is set on the role; a tutorial step waiting
    /// for it goes on.
    /// </summary>
    static void Rec_TeachFlag(ref ByteArray buf)
    {
        ushort flag = TPacket.GetBufToWord(ref buf);
        if (TPacket.GetBufToByte(ref buf) != 1)
            return;
        Singleton<GPlayerData>.Inst.AddFlag(flag);
        Singleton<NotifyManager>.Inst.Notify(new sFlagNotify { Flag = flag, sOpt = EFlagOperation.Add });

        TeachSys teach = Singleton<TeachSys>.Inst;
        sTeachStepInfo step = teach.TeachStepInfo;
        if (step.ID != 0 && step.ConditionKind == (byte)ETeachCondition.SendGetFlag && StringUtil.ToInt(step.V1) == flag)
            teach.NextStep();
    }

    #endregion

    #region 004-132 battle quotes

    /// <summary>
    /// 004-132: [byte result][string win][string loss] 1 the quotes are kept and the profile
    /// shows again, else they were refused.
    /// </summary>
    static void Rec_BattleTalk(ref ByteArray buf)
    {
        byte result = TPacket.GetBufToByte(ref buf);
        string win = TPacket.GetBufToStr(ref buf);
        string loss = TPacket.GetBufToStr(ref buf);
        if (result != 1)
        {
            Singleton<GMessage>.Inst.ShowMessage(EMessageType.Tip, GText.Get(21486));
            return;
        }
        Singleton<GPlayerData>.Inst.BattleWinTalk = win;
        Singleton<GPlayerData>.Inst.BattleLossTalk = loss;
        UI014_PlayerInfo info;
        if (MonoSingleton<UGUIManager>.Inst.TryGetUI(14, out info) && info.isActiveAndEnabled)
            info.UpdateUI();
    }

    #endregion
}
