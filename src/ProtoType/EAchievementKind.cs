namespace ProtoType
{
	/// <summary>
	/// Event kinds checked from the player's own records. They share one numbering with
	/// ECheckRoleCountKind, and 10 (the arena rank kind) is tested by number in RoleCountInfo.
	/// </summary>
	public enum EAchievementKind : byte
	{
		Stage = 6,
		Level = 7,
		CollectCard = 8,
	}
}
