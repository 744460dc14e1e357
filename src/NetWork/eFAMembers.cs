namespace NetWork
{
	/// <summary>
	/// Guild ranks; rank 0 is the leader (CheckOperatingPermissionRank), then the permission
	/// table's rows.
	/// </summary>
	public enum eFAMembers : byte
	{
		Leader = 0,
		DeputyLeader = 1,
		ArmyAdviser = 2,
	}
}
