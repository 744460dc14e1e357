using System;

/// <summary>
/// Bonuses gathered for one warrior from every source (equipment, titles, skills, cards,
/// support): flat values, and the P* values in thousandths of the base. Signed, as a
/// source may lower a value.
/// </summary>
public struct sAddTemp
{
	public int ABIncDmg;
	public int APDecDmg;
	public int Accuracy;
	public int Agi;
	public int AllValue;
	public int ArmorBreak;
	public int ArmorPoint;
	public int Atk;
	public int Clean;
	public int Counter;
	public int DecDmg;
	public int Def;
	public int Dodge;
	public int Heal;
	public int Hit;
	public int Hp;
	public int IncDmg;
	public int Int;
	public int Lead;
	public int MPRec;
	public int Matk;
	public int PAgi;
	public int PAllValue;
	public int PArmorBreak;
	public int PArmorPoint;
	public int PAtk;
	public int PDef;
	public int PHeal;
	public int PHp;
	public int PInt;
	public int PLead;
	public int PMatk;
	public int PPol;
	public int PSpd;
	public int PStr;
	public int Pol;
	public int ProDef;
	public int Protect;
	public int Res;
	public int RunSpd;
	public int Spd;
	public int StartAP;
	public int Str;
}
