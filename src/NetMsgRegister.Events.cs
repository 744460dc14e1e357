using System;
using System.Collections.Generic;
using MyIails;

/// <summary>
/// Events: the bingo board (003-017 open, 003-018 a new board, 003-019 a draw; BingoSys, UI777)
/// and the role's buffs (004-116, sent at entry and when asked after one ended; 004-117 a buff
/// cancelled; BufSys, UI007).
/// </summary>
public static partial class NetMsgRegister
{
    public const byte SUB_BUFFS = 116;              // 004-116 the role's buffs (also unasked, at entry and when one is gained)

    static void RegisterEvents(TNetMessageProc[,] procs)
    {
        Buf(procs, 3, 17, Rec_BingoMap);
        Buf(procs, 3, 18, Rec_BingoMap);
        Buf(procs, 3, 19, Rec_BingoDraw);
        Buf(procs, 4, SUB_BUFFS, Rec_Buffs);
        Buf(procs, 4, 117, Rec_BuffCancel);
    }

    /// <summary>
    /// 003-017 / 003-018: the board, BingoSys.MAX_BINGO_COUNT bytes, each a BingoItemType Idx.
    /// </summary>
    static void Rec_BingoMap(ref ByteArray buf)
    {
        BingoSys bingo = Singleton<BingoSys>.Inst;
        for (int i = 0; i < BingoSys.MAX_BINGO_COUNT; i++)
            bingo.bingoIdxAy[i] = TPacket.GetBufToByte(ref buf);
        bingo.GetBingoData();
        BingoSys.curStatus = BingoSys.EBingo_Status.Normal;
        bingo.SetBingoUI();
    }

    /// <summary>
    /// 003-019: [byte result][byte cell] 1 the draw stops on the cell (its prize came before in
    /// 003-001/003-002), 2 not enough money.
    /// </summary>
    static void Rec_BingoDraw(ref ByteArray buf)
    {
        byte result = TPacket.GetBufToByte(ref buf);
        byte cell = TPacket.GetBufToByte(ref buf);
        if (result != 1)
        {
            BingoSys.curStatus = BingoSys.EBingo_Status.Normal;
            ShowItemError(result);
            return;
        }
        Singleton<BingoSys>.Inst.stopIdx = cell;
        BingoSys.curStatus = BingoSys.EBingo_Status.Stop;
    }

    /// <summary>
    /// 004-116: [byte count] then [byte slot][word BuffType id][double OLE end] each: the role's
    /// buffs now (slots not named are empty); the main screen's icons and UI007 redraw.
    /// </summary>
    static void Rec_Buffs(ref ByteArray buf)
    {
        BufSys bufs = Singleton<BufSys>.Inst;
        for (int i = 0; i < bufs.buffInfoAy.Length; i++)
            bufs.buffInfoAy[i].Clear();
        byte count = TPacket.GetBufToByte(ref buf);
        for (int i = 0; i < count; i++)
        {
            byte slot = TPacket.GetBufToByte(ref buf);
            bufs.buffInfoAy[slot].Buff = Singleton<GData>.Inst.GetBuffData(TPacket.GetBufToWord(ref buf));
            bufs.buffInfoAy[slot].EndingTime = TPacket.GetBufToDouble(ref buf);
        }
        bufs.SetPlayerBufInfo();
        bufs.RefreshBufInfo();
    }

    /// <summary>
    /// 004-117: [byte result] 1 the buff was cancelled (the buffs, 004-116, came before).
    /// </summary>
    static void Rec_BuffCancel(ref ByteArray buf)
    {
        byte result = TPacket.GetBufToByte(ref buf);
        Singleton<BufSys>.Inst.curCancelID = 0;
        if (result != 1)
            ShowItemError(result);
    }
}
