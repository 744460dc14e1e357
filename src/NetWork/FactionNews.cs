namespace NetWork
{
	/// <summary>
	/// Kinds of guild news; All asks for every kind.
	/// </summary>
	public enum FactionNews : byte
	{
		All = 0,
		Level = 1,
		EditBulletin = 2,
		LeaderChange = 3,
		RankChg = 4,
		Get = 5,
	}
}
