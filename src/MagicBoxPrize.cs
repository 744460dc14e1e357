/*
 * Holds one prize: its slot index, item ID and quantity.
 */
using UnityEngine;

public class MagicBoxPrize
{
    public MagicBoxPrize(ushort idx, ushort id, uint num)
    {
        Idx = idx;
        ID = id;
        Num = num;
    }

    public ushort Idx;
    public ushort ID;
    public uint Num;
}
