using System;

/// <summary>
/// Prize kinds (sMissionPrize.Kind): the value kinds a prize pays in, by their item IDs
/// (ItemSys.eItemValueKind), and Job, a warrior, by the warrior item kind the reward list shows it
/// as (ItemSys.eItemKind.Warrior_15).
/// </summary>
public struct sPrize
{
	public enum EKind : byte
	{
		Goldingot = (byte)ItemSys.eItemValueKind.GoldMoney_1,
		Gold = (byte)ItemSys.eItemValueKind.Money_3,
		Exp = (byte)ItemSys.eItemValueKind.Exp_6,
		Job = (byte)ItemSys.eItemKind.Warrior_15,
		Meritorious = (byte)ItemSys.eItemValueKind.SaveMilitaryMedals_16,
	}
}
