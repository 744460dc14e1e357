using System;
using MyIails;

/// <summary>
/// A fighter's state in battle: HP and SP now, its capture chance, and its skills (common attack,
/// the idle skill, the capture skill, the ultimate and ten skill slots).
/// </summary>
public struct sBattleInfo
{
	public const int SKILL_NUM = 10;

	public uint NowHp;
	public ushort NowSp;
	public ushort CatchRate;
	public sSkillInfo CommonAtk;
	public sSkillInfo IdleSkill;
	public sSkillInfo CatchSkill;
	public sSkillInfo UltSkill;
	public sSkillInfo[] SkillAy;

	public sBattleInfo(bool flag)
	{
		NowHp = 0;
		NowSp = 0;
		CatchRate = 0;
		CommonAtk = new sSkillInfo();
		IdleSkill = new sSkillInfo();
		CatchSkill = new sSkillInfo();
		UltSkill = new sSkillInfo();
		SkillAy = new sSkillInfo[SKILL_NUM];
	}
}
