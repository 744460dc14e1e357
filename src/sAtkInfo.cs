using System;
using System.Collections.Generic;
using MyIails;

/// <summary>
/// One attack of a battle turn as BattleCalculate works it out and the battle show plays it: who
/// attacks (camp, slot, order), with which skill and battle talk, what each target took (DefAy,
/// with the effects on each in EffectAys at the same index), the attacker's HP and SP after it,
/// the effects of its own buffs, and the random-draw state it ended on (for the battle log).
/// Use the bool constructor: the default one leaves the lists null.
/// </summary>
public struct sAtkInfo
{
	public byte CID;
	public byte WID;
	public uint Order;
	public sSkillType Skill;
	public uint MsgNo;
	public byte MsgTime;
	public uint AtkHp;
	public ushort AtkSp;
	public List<sDefInfo> DefAy;
	public List<List<EffectInfo>> EffectAys;
	public List<EffectInfo> BuffEffectAy;
	public sPlayerRD RD;

	public sAtkInfo(bool flag)
	{
		CID = 0;
		WID = 0;
		Order = 0;
		Skill = new sSkillType();
		MsgNo = 0;
		MsgTime = 0;
		AtkHp = 0;
		AtkSp = 0;
		DefAy = new List<sDefInfo>();
		EffectAys = new List<List<EffectInfo>>();
		BuffEffectAy = new List<EffectInfo>();
		RD = new sPlayerRD();
	}
}
