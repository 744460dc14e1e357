using System;

/// <summary>
/// One warrior a party member brings to a team battle: its slot in the camp (1-based, 0 or 255
/// for none) and the warrior.
/// </summary>
public struct sPartyBattleMan
{
	public byte WID;
	public sPVPMan Man;
}
