namespace NetWork
{
	/// <summary>
	/// Pages of the guild screen (UI137_Faction.m_ShowPage); page 0 is the guild's own page that
	/// OnSelectFactionClickEvent(0) returns to.
	/// </summary>
	public enum eFactionPage : int
	{
		Member = 1,
		ApplyAdded = 2,
		Salaries = 3,
	}
}
