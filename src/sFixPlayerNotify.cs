/// <summary>
/// Holds two flags, one for week and one for month, set directly from the constructor arguments.
/// </summary>
public struct sFixPlayerNotify
{
	public bool isWeek;
	public bool isMonth;

	public sFixPlayerNotify( bool week, bool month)
	{
		isWeek = week;
		isMonth = month;
	}
}
