namespace _HotfixScripts
{
	/// <summary>
	/// Sub numbers under ReqSubGType.Rank: the player's own row, and a page of a board's players.
	/// </summary>
	public enum ReqGRank : byte
	{
		GetRankSelf = 1,
		GetRankPlayer = 2,
	}
}
