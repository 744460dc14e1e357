using System;

/// <summary>
/// The warrior held in a jail room, and whether it may be released for free.
/// </summary>
public struct sPrisonMan
{
	public ushort WarriorID;
	public bool GetFree;
}
