/*
 * Defines one rank: type, level, name text ID, three bonus properties, four items and a warrior
 * level limit.
 */
using System;
using System.Collections.Generic;
using MyIails;

public struct sRankType : GetAllTextID
{
	public Byte		ID;			// 爵位ID
	public Byte		OfficeType;	// 爵位类型
	public Byte		OfficeLevel;	// 爵位等级
	public UInt32	StringNum;	// 爵位名称
	[myatt( 3 )]
	public sRankEffect[]	Prop;	// 加成属性
	[myatt( 4 )]
	public sRankItem[]	Item;	// 道具
	public Byte		Lvlimit;	// 给予武将的等级限制

	public sRankType( Boolean bol )
	{
		ID = 0;
		OfficeType = 0;
		OfficeLevel = 0;
		StringNum = 0;
		// Prop and Item entries stay at default.
		this.Prop = new sRankEffect[3];
		this.Item = new sRankItem[4];
		Lvlimit = 0;
	}

 	/// <summary>
 	/// Returns only StringNum, so the array always has one entry.
 	/// </summary>
 	public UInt32[] GetAllTextID()
	{
		List<UInt32> idList = new List<UInt32>();
		idList.Add( this.StringNum );
		return idList.Count > 0 ? idList.ToArray() : null;
	}
}
