using System;
using MyIails;

/// <summary>
/// The player's role as the login reply gives it: account, name, currencies, guild and VIP.
/// </summary>
public struct sLoginType
{
	public uint ManID;
	public string Account;
	public string Name;
	public string FBBindId;
	public byte Sex;
	public byte Arms;
	public sLv1nExp4 Vip;
	public byte TotalCashAdd;
	public uint Money;
	public uint GoldMoney;
	public uint FakeMoney;
	public uint Bonus;
	public uint GrowItemValue;
	public uint ExpPool;
	public uint PKCoin;
	public uint HonorCoin;
	public uint ActivityCoin;
	public uint SoulStone;
	public uint SkillPoint;
	public ushort GuildID;
	public byte GuildKind;
	public uint GuildMoney;
	public uint CampValue;
	public uint GuildWarValue;
	public ushort KillNum;
}
