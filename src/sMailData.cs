/*
 * Describes a mail: sMailMsgType holds kind, title and message text IDs and three values,
 * sMailData adds receiver, date and text, and GetMailData adds an ID, sender name and flag.
 */
using System;
public struct sMailData
{
	public uint RecManID;
	public sMailMsgType Msg;
	public double MailDate;
    [myatt(100)]
    public String MailText;

	public sMailData(Boolean flag)
	{
		RecManID = 0;
		this.Msg = new sMailMsgType(true);
		MailDate = 0;
		MailText = String.Empty;
	}
}

public struct sMailMsgType
{
	public byte Kind;
	public uint TitleID;
	public uint MsgID;
	[myatt(3)]
	public uint[] ValuseAy;

	public sMailMsgType(Boolean flag)
	{
		Kind = 0;
		TitleID = 0;
		MsgID = 0;
		// The three values start at 0 in a fresh uint array.
		ValuseAy = new uint[3];
	}
}

public struct GetMailData
{
	public uint ID;
	public sMailData MailData;
	[myatt(16)]
	public String SendName;
	public Boolean MailFlag;

	public GetMailData(Boolean flag)
	{
		ID = 0;
		this.MailData = new sMailData(true);
		this.SendName = String.Empty;
		this.MailFlag = false;
	}
}
