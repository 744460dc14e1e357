/*
 * Flat record of one attribute set keyed by ID, holding combat stats as unsigned fields of mixed
 * width.
 */
using UnityEngine;
using System;

[Serializable]
public struct sAttrValue
{
	public UInt16 ID;        // 属性ID
	/// <summary>
	/// Attack, MagicAtk, Hp and Defense are 32-bit; most other stats are 16-bit and cap at 65535,
	/// and the byte fields AtkBack, Guard and UniteRate cap at 255.
	/// </summary>
	public UInt32 Attack;        //攻击
	public UInt32 MagicAtk;        //法术强度
	public UInt16 Heal;            //治疗强度
	public UInt32 Hp;             //血量
	public UInt32 Defense;            //防御
	public UInt16 Speed;            //速度
	public UInt16 Hit;             //命中
	public UInt16 Dodge;            //闪避
	public Byte AtkBack;            //物理反击
	public Byte Guard;            //防御技能
	public UInt16 GuardValue;            //防御值
	public UInt16 IncDamage;            //增加伤害过
	public UInt16 DecDamage;            //减少伤害
	public UInt16 BuffHit;         //buff命中
	public UInt16 BuffDodge;            //buff闪避
	public UInt16 BreakValue;            //破坏值
	public UInt16 BreakAdd;            //破坏力
	public UInt16 ArmorValue;            //护甲值
	public UInt16 ArmorDec;            //破坏力免疫
	public UInt16 SpAdd;            //怒气增加值
	public UInt16 InitAction;            //初始CD
	public Byte UniteRate;            //共鸣几率

	/// <summary>
	/// The bool value is not read; every field is set to 0.
	/// </summary>
	public sAttrValue( Boolean flag )
	{
		ID = 0;
		Attack = 0;
		MagicAtk = 0;
		Heal = 0;
		Hp = 0;
		Defense = 0;
		Speed = 0;
		Hit = 0;
		Dodge = 0;
		AtkBack = 0;
		Guard = 0;
		GuardValue = 0;
		IncDamage = 0;
		DecDamage = 0;
		BuffHit = 0;
		BuffDodge = 0;
		BreakValue = 0;
		BreakAdd = 0;
		ArmorValue = 0;
		ArmorDec = 0;
		SpAdd = 0;
		InitAction = 0;
		UniteRate = 0;
	}
} //sAttrValue
