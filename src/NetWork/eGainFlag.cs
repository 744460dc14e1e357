namespace NetWork
{
	/// <summary>
	/// Indices in the player's flag list (GPlayerData.CheckFlagAy) of rewards taken.
	/// </summary>
	public enum eGainFlag : uint
	{
		GuildBonu = 1,
	}
}
