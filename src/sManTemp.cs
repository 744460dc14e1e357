using System;
using MyIails;

/// <summary>
/// A warrior's computed state: its base values and battle attributes after every bonus, its
/// battle point, the bag indexes of its equipment (ushort.MaxValue for an empty slot), its
/// equipment level, the bits of its opened ties and which ties were shown as newly opened.
/// </summary>
public struct sManTemp
{
	public sProperty BaseValue;
	public sBattleAtrr BatAttr;
	public uint BattlePoint;
	public ushort[] ItemAy;
	public byte EquipLv;
	public byte Ties;
	public bool[] TiesFirstOpen;
}
