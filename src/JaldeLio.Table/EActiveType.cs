namespace JaldeLio.Table
{
	/// <summary>
	/// Activity ids (sActInfo) that need handling of their own. MagicCacheScene is the feeding game
	/// (FeedBoBoSys.ACT_ID 19), open by its own schedule (its ActTime periods).
	/// </summary>
	public enum EActiveType : ushort
	{
		MagicCacheScene = 19,
	}
}
