using System;
using MyIails;

/// <summary>
/// A warrior's computed state: its base values and battle attributes after every bonus, its
/// battle point, the bag indexes of its equipment (ushort.MaxValue for an empty slot), its
/// equipment level, the bits of its opened ties and which ties were shown as newly opened.
/// </summary>
public struct sManTemp
{
	public sProperty BaseValue;
	public sBattleAtrr BatAttr;
	public uint BattlePoint;
	public ushort[] ItemAy;
	public byte EquipLv;
	public byte Ties;
	public bool[] TiesFirstOpen;

	/// <summary>
	/// An empty state: zero values, ten empty equipment slots and six unshown ties, the sizes
	/// GPlayerData.ReSetManTemp and InitTiesOpenFlag give them.
	/// </summary>
	public sManTemp(bool flag)
	{
		BaseValue = new sProperty();
		BatAttr = new sBattleAtrr();
		BattlePoint = 0;
		ItemAy = new ushort[10];
		for (int i = 0; i < ItemAy.Length; i++)
			ItemAy[i] = GConst.Invalid_U16;
		EquipLv = 0;
		Ties = 0;
		TiesFirstOpen = new bool[6];
	}
}
