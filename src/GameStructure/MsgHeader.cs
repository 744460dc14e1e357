namespace GameStructure
{
	/// <summary>
	/// Main message numbers.
	/// </summary>
	public class MsgHeader
	{
		/// <summary>
		/// GAME is the main number of the role's own requests (skills, training, formation ...),
		/// sent elsewhere as the literal 4, e.g. GSocket.SendMsg(4, 21) for the skill swap.
		/// </summary>
		public enum MainEnum : byte
		{
			GAME = 4,
		}
	}
}
