/*
 * Keeps the prize list last received from the server, replacing the previous list on each message,
 * and lets entries be removed one at a time.
 */
using UnityEngine;
using System.Collections.Generic;

public partial class MagicBoxSys : Singleton<MagicBoxSys>
{
    // 110-010
    public void OnReceiveTreasure(TPacket tp)
    {
        mPrizeBox.Clear();
        ushort Num = tp.TPGetVariable<ushort>();
        ushort idx = 0;
        ushort id = 0;
        uint qty = 0;
        for (ushort i = 0; i < Num; ++i)
        {
            idx = tp.TPGetVariable<ushort>();
            id = tp.TPGetVariable<ushort>();
            qty = tp.TPGetVariable<uint>();

            // Keys are the loop positions 0 to Num-1, not the slot index read from the packet, so
            // RemovePrize takes that position.
            mPrizeBox[i] = new MagicBoxPrize(idx, id, qty);
        }
    }

    // Host: UI032-MagicBox.cs
    private Dictionary<int, MagicBoxPrize> mPrizeBox = new Dictionary<int, MagicBoxPrize>();

    public void RemovePrize(int index)
    {
        if (mPrizeBox.ContainsKey(index))
        {
            mPrizeBox.Remove(index);
        }
    }

    public IEnumerable<MagicBoxPrize> PrizeBox
    {
        get {
            return mPrizeBox.Values;
        }
    }

    public bool BoxIsEmpty
    {
        get {
            return mPrizeBox.Count <= 0;
        }
    }
}
