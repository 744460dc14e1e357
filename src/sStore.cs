/*
 * Defines one store product: store and tab placement, item and count, price and discount, purchase
 * limits and buy counts, explanation text ID, two time windows and a player level check.
 */
using System;
using System.Collections.Generic;
using MyIails;

[Serializable]
public struct sStore : GetAllTextID
{
	public UInt16		ID;		// 商品ID
	public Byte			StoreNum;		// 商店编号
	public UInt16		Kind;		// 标签类型
	public Byte			Sort;		// 排序位置
	public Byte			Open;		// 开启标志
	public UInt16		ItemID;		// 道具ID
	public Byte			Num;		// 数量
	public UInt16		PriceKind;		// 支付ID
	/// <summary>
	/// Pricing and Discount are signed 32-bit values.
	/// </summary>
	public Int32		Pricing;		// 价格
	public Int32		Discount;		// 折扣
	public Byte			Bonus;		// 额外奖励数量
	public Byte			IconNum;		// 图标编号
	public Byte         LimitKind;      // 限制类型
	public UInt16		LimitSign;		// 限制条件
	public UInt16		LimitStep;		// 限制阶别
	public Byte			BuyKind;		// 购买次数类型
	public UInt16		BuySign;		// 购买次数
	public Byte			BuyStep;		// 购买次数类型对应的循环周期
	public UInt32		Explain;		// 说明文字ID
	public Byte			TimeKind;		// 可视性：次数
	[myatt( 2 )]
	public sStoreTime[]	TimeData;
	public UInt16       CheckPlayerLv;   // 禁止所有联网查询该商品 等级

	public sStore( Boolean Flag )
	{
		ID = 0;
		StoreNum = 0;
		Kind = 0;
		Sort = 0;
		Open = 0;
		ItemID = 0;
		Num = 0;
		PriceKind = 0;
		Pricing = 0;
		Discount = 0;
		Bonus = 0;
		IconNum = 0;
        LimitKind = 0;
		LimitSign = 0;
		LimitStep = 0;
		BuyKind = 0;
		BuySign = 0;
		BuyStep = 0;
		Explain = 0;
		TimeKind = 0;
		// TimeData always gets two default entries; CheckPlayerLv then starts at 0.
		TimeData = new sStoreTime[ 2 ];
        CheckPlayerLv = 0;
	}

	/// <summary>
	/// Returns Explain as the single text ID, even when 0, so the result is never null.
	/// </summary>
	public UInt32[] GetAllTextID()
	{
		List<UInt32> idList = new List<UInt32>();
		idList.Add( this.Explain);
		return idList.Count > 0 ? idList.ToArray() : null;
	}
}
