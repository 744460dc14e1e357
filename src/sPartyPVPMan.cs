using System;
using MyIails;

/// <summary>
/// A party member in a team battle: the camp (1-based, from the attacker's side), the player and
/// name, and the two warriors the member brings.
/// </summary>
public struct sPartyPVPMan
{
	public byte CID;
	public uint ManID;
	[myatt(16)]
	public string Name;
	[myatt(2)]
	public sPartyBattleMan[] PartyBattleManAy;
}
