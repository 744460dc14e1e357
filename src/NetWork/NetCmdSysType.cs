namespace NetWork
{
	/// <summary>
	/// Main numbers of the guild, config and player-info requests. No caller numbers them; they
	/// take main numbers no other request uses (numbered sends use 1-10, 12, 15, 17, 18, 19, 250;
	/// the other invented enums 21-42, CG_CMD holding 21 and 22).
	/// </summary>
	public enum NetCmdSysType : byte
	{
		CmdGuild = 20,
		CmdConfig = 43,
		CmdGwoup = 44,
	}
}
