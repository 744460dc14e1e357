/*
 * Maps one chapter ID to three prize IDs, one per difficulty, each paired with its own claim flag
 * ID.
 */
using System;

public struct sCleanChapterPrize
{
	public UInt32				ID;		// 章节ID
	public UInt16				NormalPrize;		// 简单领奖ID
	public UInt16				HardPrize;		// 普通领奖ID
	public UInt16				HellPrize;		// 困难领奖ID
	public UInt16				NormalPrizeFlagID;		// 简单领奖标志ID
	public UInt16				HardPrizedFlagID;		// 普通领奖标志ID
	public UInt16				HellPrizeFlagID;		// 困难 领奖标志ID

	public sCleanChapterPrize( Boolean flag )
	{
		ID = 0;
		NormalPrize = 0;
		HardPrize = 0;
		HellPrize = 0;
		NormalPrizeFlagID = 0;
		HardPrizedFlagID = 0;
		HellPrizeFlagID = 0;
	}
}
