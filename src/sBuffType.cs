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
	/// <summary>Harmful buffs: those of the attack and control groups, laid on a fighter by the other side.</summary>
	public bool IsBAD { get { return Group == (byte)ESKillUseType.Attack || IsControl; } }
	/// <summary>Its holder may cancel a buff that is not harmful.</summary>
	public bool CanRemove { get { return !IsBAD; } }
	/// <summary>Empties the slot's buff: an ID of 0 marks no buff.</summary>
	public void Clear() { this = new sBuffType(); }
}
