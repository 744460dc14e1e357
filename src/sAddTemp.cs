using System;

/// <summary>
/// Bonuses gathered for one warrior from every source (equipment, titles, skills, cards,
/// support): flat values, and the P* values in thousandths of the base. Each has the width
/// GCalculate.SetAddTempValue adds to it (attack, magic attack and HP uint, counter and protect
/// byte, the rest ushort); a negative amount wraps, so adding it still lowers the value.
/// </summary>
public struct sAddTemp
{
	public ushort ABIncDmg;
	public ushort APDecDmg;
	public ushort Accuracy;
	public ushort Agi;
	public ushort AllValue;
	public ushort ArmorBreak;
	public ushort ArmorPoint;
	public uint Atk;
	public byte Counter;
	public ushort DecDmg;
	public ushort Def;
	public ushort Dodge;
	public ushort Heal;
	public ushort Hit;
	public uint Hp;
	public ushort IncDmg;
	public ushort Int;
	public ushort Lead;
	public ushort MPRec;
	public uint Matk;
	public ushort PAgi;
	public ushort PAllValue;
	public ushort PArmorBreak;
	public ushort PArmorPoint;
	public ushort PAtk;
	public ushort PDef;
	public ushort PHeal;
	public ushort PHp;
	public ushort PInt;
	public ushort PLead;
	public ushort PMatk;
	public ushort PPol;
	public ushort PSpd;
	public ushort PStr;
	public ushort Pol;
	public ushort ProDef;
	public byte Protect;
	public ushort Res;
	public ushort RunSpd;
	public ushort Spd;
	public ushort StartAP;
	public ushort Str;

	/// <summary>
	/// Resets every bonus to zero.
	/// </summary>
	public void Clean()
	{
		this = default(sAddTemp);
	}
}
