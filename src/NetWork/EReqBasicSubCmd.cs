namespace NetWork
{
	/// <summary>
	/// Sub numbers under NetCmdSysType.CmdGwoup (a player's basic data).
	/// </summary>
	public enum EReqBasicSubCmd : byte
	{
		PlayerInfo = 1,
	}
}
