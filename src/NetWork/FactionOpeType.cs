namespace NetWork
{
	/// <summary>
	/// Columns of the guild permission table (FactionData.PurviewLimitedNowAy[rank - 1, column]).
	/// </summary>
	public enum FactionOpeType : int
	{
		Bulletin = 0,
		InfoEdit = 1,
		Kick = 2,
		InfoQuery = 3,
		Agree = 4,
	}
}
