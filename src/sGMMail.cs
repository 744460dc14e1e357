/*
 * Holds a GM mail with receiver ID, serial number, date, title and body strings and four attached
 * item slots; GetGMMailData wraps it with an ID and a mail flag.
 */
using System;


public struct sGMMail
{
	public UInt32		RecManID;
	public UInt32		SN;
	public double		MailDate;
	[myatt(16)]
	public String		TitleMsg;
	[myatt(50)]
	public String		MailMsg;
	
	[myatt( 4 )]
	public sAddItemAy[]	sAddItemAy;

	public sGMMail(Boolean flag)
	{
		RecManID = 0;
		SN = 0;
		MailDate = 0;
		TitleMsg = String.Empty;
		MailMsg  = String.Empty;
		sAddItemAy = new sAddItemAy[4];
		for (int i = 0; i < 4; i++)
		{
			sAddItemAy[i] = new sAddItemAy(true);
		}
	} // constructor
}

public struct GetGMMailData
{
	public uint ID;
	public sGMMail gmData;
	public Boolean MailFlag;

	public GetGMMailData(Boolean flag)
	{
		ID = 0;
		gmData = new sGMMail(true);
		MailFlag = false;
	}
}
