using System;
using MyIails;

/// <summary>
/// One chat message as the chat room keeps it: the channel (5 private, 6 system notices) and the
/// kind of message (EMessageKind), sender and receiver, when it arrived, the text, and what the
/// kind carries (a voice clip's file and length, a shown item, auction or warrior, the faction of
/// a faction invitation, the invite mode of a team invitation). The bool constructor makes a text
/// message arriving now.
/// </summary>
public struct sChatRoomInfo
{
	public byte channel;
	public byte kind;
	public uint SenderID;
	public uint GeterID;
	public sSimpleInfo senderSimpleInfo;
	public sSimpleInfo geterSimpleInfo;
	public DateTime GetMSGTime;
	public string chatMSG;
	public string audioFileNameStr;
	public int audioLen;
	public bool isNewWaveMsg;
	public sSaveItem itemData;
	public sAuctionData AuctionData;
	public sWarShowInfo warShowInfo;
	public int factionID;
	public byte inviteMode;

	public sChatRoomInfo(bool flag)
	{
		channel = 0;
		kind = (byte)EMessageKind.Text;
		SenderID = 0;
		GeterID = 0;
		senderSimpleInfo = new sSimpleInfo(true);
		geterSimpleInfo = new sSimpleInfo(true);
		GetMSGTime = DateTime.Now;
		chatMSG = string.Empty;
		audioFileNameStr = string.Empty;
		audioLen = 0;
		isNewWaveMsg = false;
		itemData = new sSaveItem(true);
		AuctionData = new sAuctionData(true);
		warShowInfo = new sWarShowInfo(true);
		factionID = 0;
		inviteMode = 0;
	}
}
