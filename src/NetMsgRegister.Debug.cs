using System;
using MyIails;

/// <summary>
/// The debug page's (UI999) answers: 005-201 one-kill and 005-200 no-monster [byte on] set the
/// switches the battle (BattleCalculate) and the field (LandMineManager) read; 250-003 [byte 1]
/// stamina changed (its count came before) redraws the stamina; 005-009 a party battle starts in
/// 005-001's layout.
/// </summary>
public static partial class NetMsgRegister
{
    static void RegisterDebug(TNetMessageProc[,] procs)
    {
        Buf(procs, 5, 201, (ref ByteArray b) => Singleton<GPlayerData>.Inst.IsOneKill = TPacket.GetBufToByte(ref b) != 0);
        Buf(procs, 5, 200, (ref ByteArray b) => Singleton<GPlayerData>.Inst.isNoMonster = TPacket.GetBufToByte(ref b) != 0);
        Buf(procs, 250, 3, Rec_DebugStamina);
        Buf(procs, 5, 9, Rec_BattleStart);
    }

    static void Rec_DebugStamina(ref ByteArray buf)
    {
        if (TPacket.GetBufToByte(ref buf) == 1)
            Singleton<PowerSys>.Inst.ReSetPowerInfo();
    }
}
