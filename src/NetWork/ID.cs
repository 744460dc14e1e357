namespace NetWork
{
	/// <summary>
	/// Navigation ids of the guild: where "go to the guild" leads and how it gets there. No caller
	/// numbers them; MoveName follows the movement ids the formation screen navigates to (10003,
	/// 10029), MoveWhere is the move's parameter.
	/// </summary>
	public class ID
	{
		public enum MoveName : uint
		{
			Faction = 10030,
		}

		public enum MoveWhere
		{
			Jump = 1,
		}
	}
}
