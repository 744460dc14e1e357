namespace ResourceManagement
{
	/// <summary>
	/// What kind of target a SelectRole notice is about; None means nothing is selected.
	/// </summary>
	public enum ESelectKind
	{
		None = 0,
	}
}
