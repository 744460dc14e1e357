namespace GameStructure
{
	/// <summary>
	/// Sub message numbers under MsgHeader.MainEnum.GAME.
	/// </summary>
	public class Game
	{
		public class RoleMsg
		{
			/// <summary>
			/// Skill is the skill level-up (warrior index, skill slot, level count). No caller numbers
			/// it; 22 is free beside the other skill messages (20 the formation, 21 the skill swap,
			/// 23-25 the class skills).
			/// </summary>
			public enum KindEnum : byte
			{
				Skill = 22,
			}
		}
	}
}
