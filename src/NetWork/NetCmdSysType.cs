namespace NetWork
{
	/// <summary>
	/// Main numbers of the guild, config and player-info requests. No caller numbers them; they
	/// take main numbers no other request uses (numbered sends use 1-10, 15, 18, 19, 250; ReqSubGType 31-32).
	/// </summary>
	public enum NetCmdSysType : byte
	{
		CmdGuild = 20,
		CmdConfig = 21,
		CmdGwoup = 22,
	}
}
