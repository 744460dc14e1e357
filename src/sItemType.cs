using System;
using MyIails;

/// <summary>
/// One record of the ItemType table, fields in the order StructReader.ReadsItemType reads them.
/// </summary>
public struct sItemType
{
	public ushort ID;
	public uint Name;
	public uint KindNo;
	public byte Kind;
	public byte ColorLv;
	public ushort LimitLV;
	public byte MosaicNum;
	public byte NumStack;
	public sBaseValue[] BaseValueAy;
	public sAddAttr[] AddAttrAy;
	public sFeatures Feature;
	public ushort RandomNum;
	public ushort Speed;
	public uint[] Source;
	public ushort SetOfEquip;
	public ushort WeaponKind;
	public uint SellMoney;
	public ushort PicNo;
	public uint SimpleExlpainNo;
	public uint ExplainNo;
	public ushort BitAy;

	/// <summary>
	/// An empty record with its fixed-size arrays allocated, as the table rows have them.
	/// </summary>
	public sItemType(bool flag)
	{
		this = default(sItemType);
		BaseValueAy = new sBaseValue[2];
		AddAttrAy = new sAddAttr[4];
		Source = new uint[3];
	}
}
