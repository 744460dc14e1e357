namespace NetWork
{
	/// <summary>
	/// How a navigation ended (the byte ClickUINavigateForActive hands back). No caller numbers
	/// it; Mission follows MyIails.InstructionType (Hide 0, UI 1, Move 2) as the next kind.
	/// </summary>
	public enum InstructionMoveType : byte
	{
		Mission = 3,
	}
}
