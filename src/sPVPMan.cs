using System;
using MyIails;

/// <summary>
/// A warrior of another player as a PVP or team battle fights it: warrior ID, level, evolution
/// and equipment level, weapon, the computed battle attributes, the common attack and the skills
/// (slot 0 the ultimate).
/// </summary>
public struct sPVPMan
{
	public ushort ID;
	public ushort Lv;
	public byte EvoLv;
	public byte EquipLv;
	public byte Arms;
	public sBattleAtrr Attr;
	public ushort CommonAtk;
	[myatt(5)]
	public sId2nLv[] SkillAy;
}
