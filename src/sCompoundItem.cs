/*
 * Defines one compound recipe: the item and count it produces, up to four ingredient ID and count
 * pairs, a resource cost, success rate, batch count, VIP level and store and platform settings.
 */
using UnityEngine;
using System;




public struct sCompoundItem
{
    public UInt16		ID;		// 物品索引号
    public Byte		UI;		// 客户端显示UI选项卡
    public Byte		UI_Sort;		// 物品显示位置
    public Byte		Kind;		// 物品种类
    public UInt16		ItemID;		// 产出物品
    public UInt16		ItemNum;		// 产出数量
    [myatt( 4 )]
    public sCompoundItemAy[]		CompoundItemAy;
    public UInt16		ValueID;		// 消耗资源物品
    public UInt32       ValueNum;		// 消耗资源数量
    public Byte		SucceseRate;		// 成功率万分比
    public UInt32       AddNum;		// 批处理数量
    public Byte		VipLV;		// VIP等级
    public UInt16		StoreID;		// 刷新库ID
    public UInt16		BitAy;		// 对应等级锁定掩码
    public Byte		Version;		// iphone 版本控制 0 表示都显示；1 android；2 ios
    public UInt16		Server;		// 0没有；1铜钱购买；2元宝购买 是否可以购买
    public sCompoundItem( Boolean flag )
    {
        ID = 0;
        UI = 0;
        UI_Sort = 0;
        Kind = 0;
        ItemID = 0;
        ItemNum = 0;
        // Always allocates four ingredient slots, matching the attribute, each built with ID and
        // Num at 0.
        CompoundItemAy = new sCompoundItemAy[4];
        for( Int32 i = 0; i < 4; i++ )
        {
            CompoundItemAy[i] = new sCompoundItemAy( true );
        }
        ValueID = 0;
        ValueNum = 0;
        SucceseRate = 0;
        AddNum = 0;
        VipLV = 0;
        StoreID = 0;
        BitAy = 0;
        Version = 0;
        Server = 0;
    }
}

/// <summary>
/// One ingredient: an item ID and its 16-bit count, so at most 65535 per slot.
/// </summary>
public struct sCompoundItemAy
{
    public UInt16 ID;
    public UInt16 Num;

    public sCompoundItemAy( Boolean flag )
    {
        ID = 0;
        Num = 0;
    }
}
