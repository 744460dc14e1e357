namespace NetWork
{
	/// <summary>
	/// A cell of the guild's operable table: Able marks a permission a rank may have edited.
	/// </summary>
	public enum FactionOpeState : int
	{
		Able = 1,
	}
}
