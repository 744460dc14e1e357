/*
 * Defines one monster: prize, group, job, weapon, level, attribute IDs, battle options, warrior
 * and attack IDs and ten skills.
 */
using System;
using System.Collections.Generic;
using MyIails;

[Serializable]
public struct sNpcValue : GetAllTextID
{
	public UInt16 ID;		// 怪物ID
	public UInt16 Prize;		// 奖励ID
	public Byte	 Group;		// 怪物分组
	public Byte	 Job;		// 职业
	public Byte	 Arms;		// 武器
	public UInt16 Level;		// 等级
	public UInt16 AttrID;		// 属性ID
	public UInt16 ExtraAttr;		// 属性分组ID

	public Byte PrizeRole;		//战斗胜利之后是否增加角色经验(0 不增加 1 增加)
	public UInt16 KeepBuff;		//战斗增加的buff(HeroBattleHalfState 的status)
	public Byte CatchRate;		//捕捉概率 100%

	public UInt16 WarriorID;		// 武将ID
	public UInt16 ComonAtk;		// 普通攻击ID

	[myatt(10)]
	public sNpcSkill[] SkillAy;

	public sNpcValue( Boolean flag )
	{
		ID = 0;
		Prize = 0;
		Group = 0;
		Job = 0;
		Arms = 0;
		Level = 0;
		AttrID = 0;
		ExtraAttr = 0;
		PrizeRole = 0;
		KeepBuff = 0;
		CatchRate = 0;
		WarriorID = 0;
		ComonAtk = 0;
		// The ten skill entries are left at default, not built through a constructor.
		SkillAy = new sNpcSkill[ 10 ];
	}

 	/// <summary>
 	/// Returns each skill's MsgNo in slot order, zeros included, so a constructed value gives ten
 	/// IDs; it returns null only when SkillAy is empty.
 	/// </summary>
 	public UInt32[] GetAllTextID()
	{
		List<UInt32> idList = new List<UInt32>();
		for( Int32 i = 0; i < SkillAy.Length; i++ )
		{
			idList.Add( this.SkillAy[i].MsgNo);
		}
		return idList.Count > 0 ? idList.ToArray() : null;
	}

}
