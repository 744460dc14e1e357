namespace NetWork
{
	/// <summary>
	/// Pages of the guild mission request.
	/// </summary>
	public enum FactionMissionPage : byte
	{
		Dice = 1,
	}
}
