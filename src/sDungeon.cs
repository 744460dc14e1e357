/*
 * Defines one dungeon: text IDs for its name, contents, warrior name and star goals, placement by
 * model, scene and coordinates, prizes, entry limits, special restrictions, open and star flags
 * and a platform filter.
 */
using System;
using System.Collections.Generic;
using MyIails;

public struct sDungeon : GetAllTextID
{
	public UInt32				ID;		// 物品ID
	public UInt16				Dymflag;		// 副本是动态刷新的副本的标志
	public EDungeonKind				Kind;		// 副本类型(从普通副本到地狱副本)
	public Byte				WarriorKind;		// 副本是否是武将副本；0 表示不是，1表示是；若为武将本显示厅可获得的武将。。。
	public UInt32				Name;		// 副本名称
	public UInt32				Contents;		// 副本内容
	public UInt32				WarriorName;		// 副本内容中包括的武将名称(如果是武将本)
	public UInt16				ModelID;		// 模型ID
	public UInt16				SceneID;		// 场景ID
	/// <summary>
	/// PosX and PosY are signed, so positions may be negative.
	/// </summary>
	public Int32				PosX;		// 坐标位置
	public Int32				PosY;		// 坐标位置
	public UInt16				PassPrize;		// 副本通关奖励
	public UInt16				AppraisalPrize;		// 副本评价奖励
	public UInt16				AppraisalPrizeFlag;		// 副本评价奖励领取标志
	public UInt16				FixedPrize;		// 副本通关定礼包
	public UInt16				Level;		// 副本怪物动态等级
	public Byte				LimitTimes;		// 副本可进入次数
	public UInt16				LimitTimesIndex;		// 副本可进入次数索引
	public Byte				PassTime;		// 通关累计时间
	public ESpecialStintKind				SpecialStintKind;		// 特殊限制类型
	public Byte				SpecialStintValue;		// 特殊限制值
	public UInt16				OpenFlag;		// 副本开启标志
	public UInt16				PassStarFlag;		// 通关星的标志
	public UInt16				TwoStarFlag;		// 两星达成条件　副本战斗报表标志
	public UInt32				TwoStarName;		// 两星达成的名字
	public UInt16				ThreeStarFlag;		// 三星达成条件　副本战斗报表标志
	public UInt32				ThreeStarName;		// 三星达成的名字
	public Byte				OsVerion;		// iphone 版本控制 0 表示都显示；1 android；2 ios

	/// <summary>
	/// Kind starts at Normal, SpecialStintKind at None, and every other field at 0; the bool value
	/// is not read.
	/// </summary>
	public sDungeon( Boolean bol )
	{
		ID = 0;
		Dymflag = 0;
		Kind = EDungeonKind.Normal;
		WarriorKind = 0;
		Name = 0;
		Contents = 0;
		WarriorName = 0;
		ModelID = 0;
		SceneID = 0;
		PosX = 0;
		PosY = 0;
		PassPrize = 0;
		AppraisalPrize = 0;
		AppraisalPrizeFlag = 0;
		FixedPrize = 0;
		Level = 0;
		LimitTimes = 0;
		LimitTimesIndex = 0;
		PassTime = 0;
		SpecialStintKind = ESpecialStintKind.None;
		SpecialStintValue = 0;
		OpenFlag = 0;
		PassStarFlag = 0;
		TwoStarFlag = 0;
		TwoStarName = 0;
		ThreeStarFlag = 0;
		ThreeStarName = 0;
		OsVerion = 0;
	}

	/// <summary>
	/// Returns Name, Contents, WarriorName, TwoStarName and ThreeStarName in that order; all five
	/// are added even when 0, so the array always has five entries and is never null.
	/// </summary>
	public UInt32[] GetAllTextID()
	{
		List<UInt32> idList = new List<UInt32>();
		idList.Add( this.Name );
		idList.Add( this.Contents );
		idList.Add( this.WarriorName );
		idList.Add( this.TwoStarName );
		idList.Add( this.ThreeStarName );
		return idList.Count > 0 ? idList.ToArray() : null;
	}
}
