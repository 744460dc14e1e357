using System;
using MyIails;

/// <summary>
/// One record of the ClassSkill table, fields in the order StructReader.ReadsClassSkill reads them.
/// </summary>
public struct sClassSkill
{
	public ushort Idx;
	public byte ClassKind;
	public byte Sort;
	public byte SkillKind;
	public ushort SkillNo;
	public byte SkillMaxLv;
	public ushort LockLv;
	public ushort[] SpendAy;
}
