namespace ProtoType
{
	/// <summary>
	/// Event kinds checked from the player's own records. They share one numbering with
	/// ECheckRoleCountKind, and 10 (the arena rank kind) is tested by number in RoleCountInfo.
	/// </summary>
	public enum EAchievementKind : byte
	{
		Stage = 6,
		Level = 9,          // not 7: a count whose index is 7 (EActiveEventTypeFlag.Bit111) is one no list can count
		CollectCard = 8,
	}
}
