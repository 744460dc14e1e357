namespace NetProto
{
	/// <summary>
	/// Sub numbers under ProtoType.PTYPE_ARCHIVE_GETONE: ask for some role counters of one width,
	/// numbered in RoleCountType's order (byte, word, dword, time).
	/// </summary>
	public enum ArchiveOption : ushort
	{
		CSGetRoleCount = 0,
		CSGetRoleWordCount = 1,
		CSGetRoleDWordCount = 2,
		CSGetRoleTimeCount = 3,
	}
}
