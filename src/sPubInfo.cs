using System;

/// <summary>
/// A warrior waiting in a pub (003-021): the pub kind, the warrior, how fond of the player it is,
/// whether it has a gift to give, when it leaves, and where the page shows its model.
/// </summary>
public struct sPubInfo
{
	public byte kind;
	public ushort WarriorID;
	public ushort Feeling;
	public bool GetGift;
	public DateTime EndingTime;
	public sRoleShow role;

	public sPubInfo(bool flag)
	{
		kind = 0;
		WarriorID = 0;
		Feeling = 0;
		GetGift = false;
		EndingTime = DateTime.MinValue;
		role = new sRoleShow();
	}
}
