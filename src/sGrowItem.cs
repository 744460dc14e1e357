/*
 * Describes growth data for one level: a rate table, per-grade growth data and tendency values,
 * with sGrowRate and sGrowItemData as the element types.
 */
using System;

[Serializable]
public struct sGrowRate 
{
	/// <summary>
	/// Rate fits values up to 65535, enough for a ten-thousandths rate of 10000.
	/// </summary>
	public UInt16				Rate;		//生成万分率 找这个万分率在第几个
	public Byte				ItemNum;		//倍率后的个数

	public sGrowRate( Boolean flag )
	{
		Rate = 0;
		ItemNum = 0;
	}
}

[Serializable]
public struct sGrowItemData 
{
	public Byte				    ItemRate;		//各项等级概率
	public Byte				    ItemNum;		//各项等级个数
	public UInt32				GetValue;		//精粹获得值
	public UInt32				NeedValue;		//升级到下级所需精粹值
	public UInt32				MoneyCost;		//升级到下一级的总成长费用
	public UInt16               Coefficient;    //概率计算系数

	public sGrowItemData( Boolean flag )
	{
		ItemRate = 0;
		ItemNum = 0;
		GetValue = 0;
		NeedValue = 0;
		MoneyCost = 0;
		Coefficient = 0;
	}
}


[Serializable]
public struct sGrowItem
{
	public Byte				 Lv;		// 等级
 
	[myatt( 2 )]
	public sGrowRate[]	     RateAy;	//倾向表

	[myatt( 5 )]
	public sGrowItemData[]	GrowDataAy;

	public Byte				unGrowKind;		//不成形倾向值
	public Byte				unEvolutionKind;		//不进化倾向值
    public UInt16				FamousExp;		//名驹喂马增加经验
	public Byte				FamousRate;		//最大成长率倍数

	public sGrowItem( Boolean flag )
	{
		Lv = 0;
		// Array lengths come from GConst constants; elements stay at default zeros, the same
		// values their bool constructors set.
		RateAy = new sGrowRate[(Int32)GConst.MAX_ITEM_GROWKIND];
		GrowDataAy = new sGrowItemData[(Int32)GConst.MAX_ITEM_COLOR];
		unGrowKind = 0;
		unEvolutionKind = 0;
        FamousExp = 0;
		FamousRate = 0;
	}
}
