using System;

/// <summary>
/// One fighter's action in a battle turn: its attack, the joint attack a teammate adds to it, and
/// the target's counterattack. An unused part keeps skill ID 0.
/// </summary>
public struct sFightInfo
{
	public sAtkInfo Atk;
	public sAtkInfo UniteAtk;
	public sAtkInfo AtkBack;

	public sFightInfo(bool flag)
	{
		Atk = new sAtkInfo(true);
		UniteAtk = new sAtkInfo(true);
		AtkBack = new sAtkInfo(true);
	}
}
