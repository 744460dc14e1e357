namespace NetWork
{
	/// <summary>
	/// A warrior's state (sSaveMan.State): 0 is free to use (what a finished guild transport
	/// sets back), 1 is in the battle formation (GPlayerData), 2 is away on a guild mission.
	/// </summary>
	public enum eMMState : byte
	{
		WarriorSave = 0,
		WarriorFaction = 2,
	}
}
