namespace NetWork
{
	/// <summary>
	/// Sub numbers under NetCmdSysType.CmdConfig.
	/// </summary>
	public enum EConfigSubCmd : byte
	{
		GetGuildBounsStatus = 1,
	}
}
