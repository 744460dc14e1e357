namespace NetWork
{
	/// <summary>
	/// Which list a player-info request is about (sent after the screen that asks).
	/// </summary>
	public enum SimpleType : byte
	{
		Member = 1,
	}
}
