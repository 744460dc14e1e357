/*
 * Defines one chapter stage: its name text ID, type and kind, battle number, rewards, challenge
 * limits, special restriction, flags for opening, passing and star goals, and a platform filter.
 */
using System;
using System.Collections.Generic;
using MyIails;

public struct sChapterStage : GetAllTextID
{
	public UInt32				ID;		// 章节ID
	public UInt32				StageName;		// 章节名
	public EChapterBaselType				Type;		// 关卡类型
	public EChapterBaseKind				Kind;		// 关卡种类
	public Byte				Power;		// 推荐战力
	public UInt16				BattleNumber;		// 战斗编号
	public UInt16				StageIcon;		// 关卡图标 因为子项UI没指定图标 和箱子一起处理
	public UInt16				PrizedID;		// 通关奖励
	public UInt16				Level;		// 关卡动态等级
	public UInt16				Challenge;		// 挑战组
	public Byte				ChallengeTime;		// 挑战次数
	public ESpecialStintKind				SpecialStintKind;		// 特殊限制类型
	public Byte				SpecialStintValue;		// 特殊限制值
	public UInt16				StageOpenFlag;		// 关卡开启标志
	public UInt16				PassFlag;		// 通关标志
	public UInt16				TwoStarFlag;		// 两星达成条件　关卡战斗报表标志
	public UInt32				TwoStarName;		// 两星达成的名字
	public UInt16				ThreeStarFlag;		// 三星达成条件　关卡战斗报表标志
	public UInt32				ThreeStarName;		// 三星达成的名字
	public Byte				OsVerion;		// iphone 版本控制 0 表示都显示；1 android；2 ios
	/// <summary>
	/// The bool value is not read; enum fields start at None and all others at 0.
	/// </summary>
	public sChapterStage( Boolean flag )
	{
		ID = 0;
		StageName = 0;
		Type = EChapterBaselType.None;
		Kind = EChapterBaseKind.None;
		Power = 0;
		BattleNumber = 0;
		StageIcon = 0;
		PrizedID = 0;
		Level = 0;
		Challenge = 0;
		ChallengeTime = 0;
		SpecialStintKind = ESpecialStintKind.None;
		SpecialStintValue = 0;
		StageOpenFlag = 0;
		PassFlag = 0;
		TwoStarFlag = 0;
		TwoStarName = 0;
		ThreeStarFlag = 0;
		ThreeStarName = 0;
		OsVerion = 0;
	}

	/// <summary>
	/// Returns StageName, TwoStarName and ThreeStarName in that order, zeros included; the list
	/// always holds three IDs, so the result is never null.
	/// </summary>
	public UInt32[] GetAllTextID()
	{
		List<UInt32> idList = new List<UInt32>();
		idList.Add( this.StageName);
		idList.Add( this.TwoStarName);
		idList.Add( this.ThreeStarName);
		return idList.Count > 0 ? idList.ToArray() : null;
	}
}
