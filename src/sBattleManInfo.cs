using System;
using MyIails;

/// <summary>
/// One fighter of a battle as BattleCalculate sets it up from a warrior, a PVP record or a stage
/// NPC: camp and slot, who it is (warrior, NPC, the owning player), its model, name, attributes,
/// battle state and skills, and the event run at its death. The bool constructor gives an empty
/// fighter, whose slot (WID) is 255 so the battle skips it.
/// </summary>
public struct sBattleManInfo
{
	public byte CID;
	public byte WID;
	public uint ManID;
	public ushort WarriorID;
	public ushort NpcID;
	public ushort NpcValueID;
	public bool IsPlayer;
	public ushort ModelAppr;
	public ushort ModelAni;
	public string Name;
	public byte EquipLv;
	public sManAtrr ManAtrr;
	public sBattleInfo BattleInfo;
	public bool HaveGuard;
	public bool HaveDodge;
	public bool HaveAtkback;
	public bool HasPrize;
	public int DeathEvent;

	public sBattleManInfo(bool flag)
	{
		CID = 0;
		WID = 255;
		ManID = 0;
		WarriorID = 0;
		NpcID = 0;
		NpcValueID = 0;
		IsPlayer = false;
		ModelAppr = 0;
		ModelAni = 0;
		Name = string.Empty;
		EquipLv = 0;
		ManAtrr = new sManAtrr();
		BattleInfo = new sBattleInfo(true);
		HaveGuard = false;
		HaveDodge = false;
		HaveAtkback = false;
		HasPrize = false;
		DeathEvent = 0;
	}

	/// <summary>
	/// A fighter made from an NPC's value row (SetNpcMan sets NpcValueID); warriors and players,
	/// even when changed into an NPC's model, have none.
	/// </summary>
	public bool IsNpc
	{
		get { return NpcValueID != 0; }
	}
}
