namespace ResourceManagement
{
	/// <summary>
	/// A pooled component: DoReset runs when the pool hands it out again, DoClear when it goes back
	/// into the pool.
	/// </summary>
	public interface IRecycled
	{
		void DoReset();
		void DoClear();
	}
}
