namespace NetWork
{
	/// <summary>
	/// Which news a news request asks for.
	/// </summary>
	public enum FactionNewsState : byte
	{
		Latest = 0,
	}
}
