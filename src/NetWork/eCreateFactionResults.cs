namespace NetWork
{
	/// <summary>
	/// Answer to a guild creation, in the order CreateFactionResults handles them.
	/// </summary>
	public enum eCreateFactionResults : byte
	{
		Success = 0,
		PreConditionError = 1,
		ManyGold = 2,
		NameExist = 3,
		NameError = 4,
		Well = 5,
		Many = 6,
		SameCamp = 7,
	}
}
