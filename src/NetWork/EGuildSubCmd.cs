namespace NetWork
{
	/// <summary>
	/// Sub numbers under NetCmdSysType.CmdGuild, in the order FactionSys sends them.
	/// </summary>
	public enum EGuildSubCmd : byte
	{
		Create = 1,
		List = 2,
		JoinReq = 3,
		JoinCancel = 4,
		Quiry = 5,
		Leave = 6,
		Info = 7,
		EditBulletin = 8,
		LimitGet = 9,
		Limited = 10,
		Add = 11,
		Member = 12,
		RankChg = 13,
		KickOut = 14,
		EditApplyAdd = 15,
		Refuse = 16,
		AgreeJoin = 17,
		Sign = 18,
		InviteAdd = 19,
		News = 20,
		UpdateTask = 21,
	}
}
