namespace NetWork
{
	/// <summary>
	/// Answer to a join request: 1 success, 2 guild full, 3 conditions not met (level too low),
	/// 4 already applied (RequestFactionResults).
	/// </summary>
	public enum eRequestFaction : byte
	{
		PreConditionError = 3,
	}
}
