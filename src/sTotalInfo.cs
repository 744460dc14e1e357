using System;

/// <summary>
/// Damage and healing one action has dealt so far; later effects of the action scale from it.
/// </summary>
public struct sTotalInfo
{
	public uint Dmg;
	public uint Heal;

	public void Clear() { Dmg = 0; Heal = 0; }
}
