using System;
using MyIails;

/// <summary>
/// One record of the PrizeReward table, fields in the order StructReader.ReadsPrizeReward reads them.
/// </summary>
public struct sPrizeReward
{
	public ushort ItemID;
	public uint Num;

	/// <summary>
	/// An empty record with its fixed-size arrays allocated, as the table rows have them.
	/// </summary>
	public sPrizeReward(bool flag)
	{
		this = default(sPrizeReward);
	}
}
