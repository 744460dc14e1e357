using System;
using System.Collections.Generic;
using MyIails;

/// <summary>
/// Activities: the activities that run (015-001/002, registered with the account's messages),
/// playing one and taking its prizes (015-003/004, ActiveSys), and the flags the server sets for
/// them (015-040), which the activities' screens read (today's sign-in, the online prize cards).
/// The role's own place on a list (015-101) answers the events' rank tasks.
/// </summary>
public static partial class NetMsgRegister
{
    public const byte SUB_ACTIVE_FLAGS = 40;        // 015-040 flags set or cleared by an activity

    static void RegisterActive(TNetMessageProc[,] procs)
    {
        Buf(procs, 15, SUB_ACTIVE_FLAGS, Rec_ActiveFlags);
        Buf(procs, (byte)ECallSsjjType.Active, (byte)ERankingOperation.QueryMyself, Rec_RankPlace);

        // The sign-in and the online prize load their activities on the day's reset (001-074),
        // which comes as the role enters: they watch for it from the start.
        _ = Singleton<DailySignInSys>.Inst;
        _ = Singleton<OnLinePrizzeSys>.Inst;
    }

    /// <summary>
    /// 015-040: [byte count] then each: [word flag][byte 1 set, 0 cleared]. Sent before the reply
    /// of the request that changed them, and after entering the game for those still set.
    /// </summary>
    static void Rec_ActiveFlags(ref ByteArray buf)
    {
        byte count = TPacket.GetBufToByte(ref buf);
        GPlayerData player = Singleton<GPlayerData>.Inst;
        for (int i = 0; i < count; i++)
        {
            ushort flag = TPacket.GetBufToWord(ref buf);
            if (TPacket.GetBufToByte(ref buf) == 1)
                player.AddFlag(flag);
            else
                player.DelFlag(flag);
        }
    }

    /// <summary>
    /// 015-101: [byte list kind][word type][word place (0 not on it)], the answer to the place
    /// asked for; both activity systems that ask for the arena's keep it.
    /// </summary>
    static void Rec_RankPlace(ref ByteArray buf)
    {
        TPacket.GetBufToByte(ref buf);
        ushort type = TPacket.GetBufToWord(ref buf);
        ushort place = TPacket.GetBufToWord(ref buf);
        Singleton<CelebrationEventSys>.Inst.AnswerArenaPlacesCheck(type, place);
        Singleton<CelebrationActiveSys>.Inst.AnswerArenaPlacesCheck(type, place);
    }
}
