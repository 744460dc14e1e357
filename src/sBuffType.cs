using System;
using MyIails;

/// <summary>
/// One record of the BuffType table, fields in the order StructReader.ReadsBuffType reads them.
/// </summary>
public struct sBuffType
{
	public ushort ID;
	public uint NameNo;
	public uint InfoNo;
	public ushort CD;
	public byte Priority;
	public ushort LightID;
	public byte LightPos;
	public ushort Icon;
	public byte Group;
	public byte SameHandle;
	public byte DiffHandle;
	public ushort EffectID;
	public ushort CheckNo;

	/// <summary>True when the buff's light stays on its holder for as long as the buff lasts.</summary>
	public bool IsKeepLight { get { return LightID != 0 && CD > 0; } }
	/// <summary>Buffs of the control group (stun, seal...) stop the holder from acting.</summary>
	public bool IsControl { get { return Group == (byte)ESKillUseType.Control; } }
}
