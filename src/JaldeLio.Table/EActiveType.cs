namespace JaldeLio.Table
{
	/// <summary>
	/// Activity ids (sActInfo) that need handling of their own. MagicCacheScene is the feeding game
	/// (FeedBoBoSys), open by its own schedule. No caller or table numbers it here.
	/// </summary>
	public enum EActiveType : ushort
	{
		MagicCacheScene = 31,
	}
}
