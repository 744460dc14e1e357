namespace NetWork
{
	/// <summary>
	/// A guild's apply state. SetApplyForTypeNext cycles 0..3 (3 the top) and skips Applying,
	/// which lies between CanApply and Joinlimit.
	/// </summary>
	public enum eFactionState : byte
	{
		CanApply = 0,
		Applying = 1,
		Joinlimit = 2,
		CantApply = 3,
	}
}
