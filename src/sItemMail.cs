/*
 * Holds an item mail: kind, receiver, serial number, date, a structured message and four attached
 * item slots. GetItemMailData wraps it with an ID and a flag, and sAddItemAy, also used by
 * sGMMail, is one attachment of item ID and count.
 */
using System;

[Serializable]
public struct sItemMail
{
	public Byte			Kind;
	public UInt32		RecManID;
	public UInt32		SN;
	public Double		MailDate;
	public sMailMsgType Msg;
	[myatt( 4 )]
	public sAddItemAy[]		sAddItemAy;

	public sItemMail(Boolean flag)
	{
		Kind = 0;
		RecManID = 0;
		SN = 0;
		MailDate = 0;
		Msg = new sMailMsgType(true);
		sAddItemAy = new sAddItemAy[4];
		for (int i = 0; i < 4; i++)
		{
			sAddItemAy[i] = new sAddItemAy(true);
		}
	}
}

public struct GetItemMailData
{
	public uint ID;
	public sItemMail ItemData;
	public Boolean MailFlag;

	public GetItemMailData(Boolean flag)
	{
		ID = 0;
		this.ItemData = new sItemMail(true);
		this.MailFlag = false;
	}
}

[Serializable]
public struct sAddItemAy
{
	public UInt16 ID;
	public UInt32 Num;
	public sAddItemAy(Boolean flag)
	{
		ID = 0;
		Num = 0;
	}
}
