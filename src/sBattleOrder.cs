using System;
using MyIails;

/// <summary>
/// One record of the BattleOrder table, fields in the order StructReader.ReadsBattleOrder reads them.
/// </summary>
public struct sBattleOrder
{
	public uint ID;
	public uint NameNo;
	public ushort Icon;
	public byte[] Types;
}
