namespace GalviRoGame
{
	/// <summary>
	/// Index into a warrior's EvoModule list; the normal (unevolved) form is entry 0, as the other
	/// readers of EvoModule[0] take it.
	/// </summary>
	public enum EEvo
	{
		Normal = 0,
	}
}
