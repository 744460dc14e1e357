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
			/// it; 20 is free beside the other skill messages (21 the skill swap, 25 the skill levels).
			/// </summary>
			public enum KindEnum : byte
			{
				Skill = 20,
			}
		}
	}
}
