namespace NetProto
{
	/// <summary>
	/// The four role counters by width, numbered as RoleCountSys passes them to ShowChangeMessage
	/// (0 byte counts, 1 word, 2 dword, 3 time counts).
	/// </summary>
	public enum RoleCountType : byte
	{
		Word = 1,
		TimeCount = 3,
	}
}
