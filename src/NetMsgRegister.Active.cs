using System;
using System.Collections.Generic;
using MyIails;

/// <summary>
/// Activities: the activities that run (015-001/002, registered with the account's messages),
/// playing one and taking its prizes (015-003/004, ActiveSys), and the flags the server sets for
/// them (015-040), which the activities' screens read (today's sign-in, the online prize cards).
/// </summary>
public static partial class NetMsgRegister
{
    public const byte SUB_ACTIVE_FLAGS = 40;        // 015-040 flags set or cleared by an activity

    static void RegisterActive(TNetMessageProc[,] procs)
    {
        Buf(procs, 15, SUB_ACTIVE_FLAGS, Rec_ActiveFlags);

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
}
