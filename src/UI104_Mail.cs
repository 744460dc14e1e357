/*
 * Drives the mail window, which has three tabs (system, player mail and GM), a friend picker and a
 * compose panel, all backed by the lists held in the MailSys singleton. NowStage selects the tab,
 * and almost every method switches on it. The System and GM tabs each show one combined list:
 * plain mails come first, then mails with attachments, so a row index is split across two MailSys
 * lists. UpdateUnit fills each scroll row, Button_Menu fills the detail panel for the selected row
 * (GetMailIdx), and SetPrize_Grid sizes the attachment grid. Sending, claiming and deleting go out
 * through TPacket/GSocket or MailSys calls.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UI104_Mail : BaseUGUI
{
	/// <summary>
	/// Upper limit on message length, counted after GText.GetRealString; Send008_010Handler rejects
	/// anything longer.
	/// </summary>
	private const int MAX_SEND_TEXT_CHAR = 100;

	[SerializeField]
	public EMail NowStage = EMail.System;

	[Serializable]
	public struct UI_MailButton
	{
		public Image Image_BG;

		public Image Image_now;

		public Text Text;

		public GameObject BtnObj;
	}

	/// <summary>
	/// Tab buttons, with entry i belonging to the stage whose numeric value is i + 1: [0] System,
	/// [1] Mail, [2] GM, matching how UpdateHelper activates them.
	/// </summary>
	public UI104_Mail.UI_MailButton[] ButtonAy = new UI104_Mail.UI_MailButton[3];

	public GameObject SendMailObj;

	public GameObject FriendGObj;

	public GameObject DateObj;

	public GameObject DelAllBtnObj;

	public GameObject SendMailBtn;

	public sItemMail Prize_GridAy;

	/// <summary>
	/// Number of usable attachments on the selected system item mail, set by SetPrize_Grid and used
	/// as the prize grid's cell count.
	/// </summary>
	private ushort PrizeCount;

	public InfiniteScrollSys Prize_GridSCRsys;

	public sGMMail GmPrize_GridAy;

	/// <summary>
	/// Same as PrizeCount, for the selected GM item mail.
	/// </summary>
	private ushort GmPrizeCount;

	public InfiniteScrollSys GmPrize_GridSCRsys;

	public InfiniteScrollSys SystemSCRsys;

	public InfiniteScrollSys FightSCRsys;

	public InfiniteScrollSys MailSCRsys;

	public InfiniteScrollSys FriendSCRsys;

	public InfiniteScrollSys GMSCRsys;

	public Text MailTitleText;

	public Text MailContent;

	public InputField SendName;

	public InputField SendText;

	/// <summary>
	/// Recipient text read when sending: either a comma-separated list of names or, in reply mode,
	/// the fixed sender name.
	/// </summary>
	private string SendNameStr;

	public Text MailTimeStr;

	public uint GuildMsgID;

	/// <summary>
	/// Index of the selected row within the current tab's combined list, or of the last toggled
	/// friend. Rows at or past the plain list's Count refer to the item list.
	/// </summary>
	public int GetMailIdx;

	/// <summary>
	/// Cached row count for the current tab, refreshed by GetMailCount at the start of
	/// UpdateHelper, DelMailHandler and DelAllHandler.
	/// </summary>
	private uint MailCount;

	public Text ShowMes;

	/// <summary>
	/// Checkbox state for each entry in FriendsList, indexed by friend row. It is reallocated each
	/// time the picker opens.
	/// </summary>
	private bool[] isSelect;

	/// <summary>
	/// Recipient names. Toggles add to it, FriendsOK joins it into SendName, and Send008_010Handler
	/// rebuilds it by splitting SendNameStr on commas.
	/// </summary>
	private List<string> SelcetFrAry = new List<string>();

	private List<Friend> FriendsList;

	/// <summary>
	/// ManIDs of the accepted friends in FriendsList, in the same order, as passed to
	/// FriendsSys.SendFriendsHandler.
	/// </summary>
	public ArrayList mFrListAy;

	/// <summary>
	/// Value the next selectALL call writes to every checkbox. It flips after each call, so calls
	/// alternate between ticking and clearing all.
	/// </summary>
	private bool showAllSelect = true;

	/// <summary>
	/// Channels are given as 0–255 and divided by 255 to get Unity's 0–1 colour range. This colour
	/// marks at least one full day remaining.
	/// </summary>
	public static Color TIME_REMAIN_COLOR = new Color(252f, 248f, 137f, 255f) / 255f;

	/// <summary>
	/// Label colour for less than one full day remaining.
	/// </summary>
	public static Color TIME_REMAIN_RED_COLOR = new Color(255f, 53f, 53f, 255f) / 255f;

	public override string ResName
	{
		get
		{
			return "UI104";
		}
	}

	/// <summary>
	/// Tab button handler: MailKind is narrowed to byte and cast to EMail, the buttons are
	/// recoloured, and the list and detail panel are rebuilt for the new tab.
	/// </summary>
	public void Button_ChangeMissionOnClick(int MailKind)
	{
		this.NowStage = (EMail)((byte)MailKind);
		this.UpdateButtonColor();
		this.UpdateHelper();
	}

	/// <summary>
	/// Rebuilds the current tab. With no mail it only hides the panels through
	/// SetNoteHandler(false). Otherwise it sizes the list to the combined count, refreshes and
	/// rewinds it, shows the tab's action buttons, and selects row 0 through Button_Menu so the
	/// detail panel always matches a real row.
	/// </summary>
	public void UpdateHelper()
	{
		this.MailCount = this.GetMailCount();
		if (this.MailCount == 0u)
		{
			this.SetNoteHandler(false);
		}
		else
		{
			switch (this.NowStage)
			{
			case EMail.System:
				if (this.MailCount > 0u)
				{
					this.SystemSCRsys.gameObject.SetActive(true);
					// The row count is plain system mails plus item mails, matching the split that
					// UpdateUnit and Button_Menu use when indexing.
					this.SystemSCRsys.CommonExpand(Singleton<MailSys>.Inst.mSystemItemList.Count + Singleton<MailSys>.Inst.mSystemList.Count);
					// RefreshData redraws rows with the new size before ResetPage scrolls back to
					// the top.
					this.SystemSCRsys.RefreshData();
					this.SystemSCRsys.ResetPage();
					this.ButtonAy[0].BtnObj.SetActive(true);
					this.SetNoteHandler(true);
				}
				else
				{
					Singleton<MailSys>.Inst.CheckMainRedDoc();
				}
				break;
			case EMail.Mail:
				if (this.MailCount > 0u)
				{
					this.MailSCRsys.gameObject.SetActive(true);
					this.MailSCRsys.CommonExpand(Singleton<MailSys>.Inst.mMailList.Count);
					this.MailSCRsys.RefreshData();
					this.MailSCRsys.ResetPage();
					this.ButtonAy[1].BtnObj.SetActive(true);
					this.SetNoteHandler(true);
				}
				break;
			case EMail.GM:
				if (this.MailCount > 0u)
				{
					this.GMSCRsys.gameObject.SetActive(true);
					this.GMSCRsys.CommonExpand(Singleton<MailSys>.Inst.mGmItemList.Count + Singleton<MailSys>.Inst.mGMList.Count);
					this.GMSCRsys.RefreshData();
					this.GMSCRsys.ResetPage();
					this.ButtonAy[2].BtnObj.SetActive(true);
					this.SetNoteHandler(true);
				}
				break;
			}
			this.Button_Menu(0);
		}
	}

	/// <summary>
	/// Highlights the button of the current tab and dims the others. The current tab's action group
	/// is visible only when it has mail. In reply mode only the Mail group is toggled, based on
	/// MailCount.
	/// </summary>
	private void UpdateButtonColor()
	{
		if (this.NowStage == EMail.RePly)
		{
			if (this.MailCount == 0u)
			{
				this.ButtonAy[1].BtnObj.SetActive(false);
			}
			else
			{
				this.ButtonAy[1].BtnObj.SetActive(true);
			}
		}
		else
		{
			for (int i = 0; i < this.ButtonAy.Length; i++)
			{
				// Button i corresponds to stage i + 1; for example, with NowStage at value 2 only
				// ButtonAy[1] is highlighted.
				if (i + 1 == (int)this.NowStage)
				{
					this.ButtonAy[i].Image_BG.color = GColor.Game_Color_1;
					this.ButtonAy[i].Text.color = GColor.Game_Color_1;
					this.ButtonAy[i].Image_now.gameObject.SetActive(true);
					if (this.MailCount == 0u)
					{
						this.ButtonAy[i].BtnObj.SetActive(false);
					}
					else
					{
						this.ButtonAy[i].BtnObj.SetActive(true);
					}
				}
				else
				{
					this.ButtonAy[i].Image_BG.color = GColor.Game_Color_91;
					this.ButtonAy[i].Text.color = GColor.Game_Color_91;
					this.ButtonAy[i].Image_now.gameObject.SetActive(false);
					this.ButtonAy[i].BtnObj.SetActive(false);
				}
			}
		}
	}

	/// <summary>
	/// Fills one scroll row for position count. A row whose ChapterObj is named "BG_Prize" is an
	/// attachment cell: count is the attachment index within the mail at GetMailIdx. Any other row
	/// is a list entry: count is the row index in the tab's combined list, or in the friend list.
	/// </summary>
	public void UpdateUnit(int count, ref MailUnit.MailItem unit)
	{
		// Friend rows are indexed through this byte copy of count.
		byte b = (byte)count;
		switch (this.NowStage)
		{
		case EMail.System:
			if (unit.ChapterObj.name != "BG_Prize")
			{
				// Rows past the plain list map into the item list. For example, with 3 system
				// mails and 2 item mails, row 3 reads mSystemItemList[0] and row 4 reads
				// mSystemItemList[1].
				if (count >= Singleton<MailSys>.Inst.mSystemList.Count)
				{
					GetItemMailData getItemMailData = Singleton<MailSys>.Inst.mSystemItemList[(int)((ushort)count - Singleton<MailSys>.Inst.mSystemList.Count)];
					this.SetLeftTime(getItemMailData.ItemData.MailDate, unit.Text_Time);
					Text chapterText = unit.Text_Chapter;
					GetItemMailData getItemMailData2 = Singleton<MailSys>.Inst.mSystemItemList[(int)((ushort)count - Singleton<MailSys>.Inst.mSystemList.Count)];
					chapterText.text = GText.Get(getItemMailData2.ItemData.Msg.TitleID, new string[0]);
					// On the System and GM tabs the "new" marker follows MailFlag directly. On the
					// Mail tab it is shown when MailFlag is false.
					unit.NewObj.SetActive(Singleton<MailSys>.Inst.mSystemItemList[(int)((ushort)count - Singleton<MailSys>.Inst.mSystemList.Count)].MailFlag);
					this.DelAllBtnObj.SetActive(true);
				}
				else
				{
					GetMailData getMailData = Singleton<MailSys>.Inst.mSystemList[count];
					this.SetLeftTime(getMailData.MailData.MailDate, unit.Text_Time);
					unit.Text_Chapter.text = GText.Get(getMailData.MailData.Msg.TitleID, new string[0]);
					unit.NewObj.SetActive(getMailData.MailFlag);
					this.DelAllBtnObj.SetActive(true);
				}
			}
			else
			{
				// Attachment cell: the selected mail (GetMailIdx) has to be an item mail, because
				// its index is shifted by the plain list's Count.
				sItemMail sItemMail = new sItemMail(true);
				sItemMail = Singleton<MailSys>.Inst.mSystemItemList[this.GetMailIdx - Singleton<MailSys>.Inst.mSystemList.Count].ItemData;
				if (sItemMail.sAddItemAy.Length > 0)
				{
					ushort num = 0;
					uint num2 = 0u;
					// Kind 0 lists items directly in sAddItemAy. Any other kind looks up a prize
					// table in GData using the first attachment's ID and reads entry count from
					// its rewards.
					if (sItemMail.Kind == 0)
					{
						num = sItemMail.sAddItemAy[count].ID;
						num2 = sItemMail.sAddItemAy[count].Num;
					}
					else
					{
						num = Singleton<GData>.Inst.GetPrize(sItemMail.sAddItemAy[0].ID).Reward[count].ItemID;
						num2 = Singleton<GData>.Inst.GetPrize(sItemMail.sAddItemAy[0].ID).Reward[count].Num;
					}
					// Item ID 0 means the slot is empty. In that case the whole prize grid is
					// hidden instead of drawing a blank cell.
					if (num != 0)
					{
						unit.Button_Chapter.transform.FindChild("Image_Prize").GetComponent<Image>().sprite = GFunction.GetItemIcon(num);
						unit.Text_Chapter.text = GFunction.GetShortenerNumber(num2, true);
						unit.Button_Chapter.transform.FindChild("S03").GetComponent<Image>().sprite = GFunction.GetColorLvIcon(GFunction.GetItemColor(num));
						sItemType itemType = Singleton<GData>.Inst.GetItemType(num);
						// Item types with ID 0 have no multi-image or star overlay, so both are
						// hidden. Otherwise ItemIconManager sets them from the type's Kind and the
						// item.
						if (itemType.ID == 0)
						{
							unit.MuitlImage.gameObject.SetActive(false);
							unit.StarLv.gameObject.SetActive(false);
						}
						else
						{
							ItemIconManager.SetMuitlImage(itemType.Kind, ref unit.MuitlImage);
							ItemIconManager.SetStarLv(new ItemInfo(num, 0u), ref unit.StarLv);
						}
						// Attachment cells show an item hint on click instead of selecting a mail,
						// which is why the Button_Menu listener below skips "BG_Prize" rows.
						this.SetItemInfoDisplay(ref unit.Button_Chapter, num);
					}
					else
					{
						this.Prize_GridSCRsys.gameObject.SetActive(false);
					}
				}
			}
			break;
		case EMail.Mail:
			if (Singleton<MailSys>.Inst.mMailList.Count > 0)
			{
				GetMailData getMailData = Singleton<MailSys>.Inst.mMailList[count];
				// Msg.Kind 1 is player-to-player mail and shows the sender's name. Other kinds
				// show the localised title.
				if (getMailData.MailData.Msg.Kind == 1)
				{
					unit.Text_Chapter.text = Singleton<MailSys>.Inst.mMailList[count].SendName;
				}
				else
				{
					Text chapterText = unit.Text_Chapter;
					GetMailData getMailData2 = Singleton<MailSys>.Inst.mMailList[count];
					chapterText.text = GText.Get(getMailData2.MailData.Msg.TitleID, new string[0]);
				}
				GetMailData getMailData3 = Singleton<MailSys>.Inst.mMailList[count];
				this.SetLeftTime(getMailData3.MailData.MailDate, unit.Text_Time);
				unit.NewObj.SetActive(!Singleton<MailSys>.Inst.mMailList[count].MailFlag);
				this.DelAllBtnObj.SetActive(true);
			}
			break;
		case EMail.GM:
			if (unit.ChapterObj.name != "BG_Prize")
			{
				if (count >= Singleton<MailSys>.Inst.mGMList.Count)
				{
					GetGMMailData getGMMailData = Singleton<MailSys>.Inst.mGmItemList[(int)((ushort)count - Singleton<MailSys>.Inst.mGMList.Count)];
					this.SetLeftTime(getGMMailData.gmData.MailDate, unit.Text_Time);
					Text chapterText = unit.Text_Chapter;
					GetGMMailData getGMMailData2 = Singleton<MailSys>.Inst.mGmItemList[(int)((ushort)count - Singleton<MailSys>.Inst.mGMList.Count)];
					chapterText.text = getGMMailData2.gmData.TitleMsg;
					unit.NewObj.SetActive(Singleton<MailSys>.Inst.mGmItemList[(int)((ushort)count - Singleton<MailSys>.Inst.mGMList.Count)].MailFlag);
					// The delete-all button stays hidden on the GM tab. DelAllHandler has its own
					// GM branch.
					this.DelAllBtnObj.SetActive(false);
				}
				else
				{
					GetGMMailData getGMMailData = Singleton<MailSys>.Inst.mGMList[count];
					this.SetLeftTime(getGMMailData.gmData.MailDate, unit.Text_Time);
					unit.Text_Chapter.text = getGMMailData.gmData.TitleMsg;
					unit.NewObj.SetActive(getGMMailData.MailFlag);
					this.DelAllBtnObj.SetActive(false);
				}
			}
			else
			{
				sGMMail sGMMail = new sGMMail(true);
				sGMMail = Singleton<MailSys>.Inst.mGmItemList[this.GetMailIdx - Singleton<MailSys>.Inst.mGMList.Count].gmData;
				// GM item mail attachments are always read straight from sAddItemAy; there is no
				// prize-table lookup as on the System tab.
				if (sGMMail.sAddItemAy.Length > 0)
				{
					ushort num3 = 0;
					uint num4 = 0u;
					num3 = sGMMail.sAddItemAy[count].ID;
					num4 = sGMMail.sAddItemAy[count].Num;
					if (num3 != 0)
					{
						unit.Button_Chapter.transform.FindChild("Image_Prize").GetComponent<Image>().sprite = GFunction.GetItemIcon(num3);
						unit.Text_Chapter.text = GFunction.GetShortenerNumber(num4, true);
						unit.Button_Chapter.transform.FindChild("S03").GetComponent<Image>().sprite = GFunction.GetColorLvIcon(GFunction.GetItemColor(num3));
						sItemType itemType2 = Singleton<GData>.Inst.GetItemType(num3);
						if (itemType2.ID == 0)
						{
							unit.MuitlImage.gameObject.SetActive(false);
							unit.StarLv.gameObject.SetActive(false);
						}
						else
						{
							ItemIconManager.SetMuitlImage(itemType2.Kind, ref unit.MuitlImage);
							ItemIconManager.SetStarLv(new ItemInfo(num3, 0u), ref unit.StarLv);
						}
						this.SetItemInfoDisplay(ref unit.Button_Chapter, num3);
					}
					else
					{
						this.GmPrize_GridSCRsys.gameObject.SetActive(false);
					}
				}
			}
			break;
		case EMail.Friends:
			// Friend rows take their name from MailSys.FriendInfoAy, and their checkbox from
			// isSelect, which ShowSendHandler(2) has to allocate first.
			unit.Text_Chapter.text = Singleton<MailSys>.Inst.FriendInfoAy[(int)b].manName;
			unit.toggle.isOn = this.isSelect[(int)b];
			break;
		}
		if (unit.SelectObj != null)
		{
			// Marks the row that is currently selected, so a RefreshData after a selection moves
			// the highlight.
			if (count == this.GetMailIdx)
			{
				unit.SelectObj.SetActive(true);
			}
			else
			{
				unit.SelectObj.SetActive(false);
			}
		}
		if (unit.Button_Chapter != null && unit.ChapterObj.name != "BG_Prize")
		{
			// Every clickable list row re-binds its button to Button_Menu with its own index.
			this.SetButtonListen(ref unit.Button_Chapter, new Action<int>(this.Button_Menu), count);
		}
	}

	/// <summary>
	/// Writes the remaining time to a detail-panel label. MailSys.SetTime turns the mail date into
	/// a TimeSpan, and whole days decide both colour and text. Examples: 10 days shows "7" (the
	/// display caps there), 3 days 5 hours shows "3", and 20 hours shows "&lt;1" in red.
	/// </summary>
	private void SetTime(double time, Text Lbl)
	{
		TimeSpan timeSpan = Singleton<MailSys>.Inst.SetTime(time);
		if (timeSpan.Days > 0)
		{
			Lbl.color = UI104_Mail.TIME_REMAIN_COLOR;
		}
		else
		{
			Lbl.color = UI104_Mail.TIME_REMAIN_RED_COLOR;
		}
		if (timeSpan.Days >= 7)
		{
			Lbl.text = string.Format(GText.Get(20590, new string[0]), "7");
		}
		else if (timeSpan.Days <= 0)
		{
			Lbl.text = string.Format(GText.Get(20590, new string[0]), "<1");
		}
		else
		{
			Lbl.text = string.Format(GText.Get(20590, new string[0]), timeSpan.Days.ToString());
		}
	}

	/// <summary>
	/// Same day logic as SetTime, but with a different text format id. This is the variant used for
	/// list rows in UpdateUnit.
	/// </summary>
	private void SetLeftTime(double time, Text Lbl)
	{
		TimeSpan timeSpan = Singleton<MailSys>.Inst.SetTime(time);
		if (timeSpan.Days > 0)
		{
			Lbl.color = UI104_Mail.TIME_REMAIN_COLOR;
		}
		else
		{
			Lbl.color = UI104_Mail.TIME_REMAIN_RED_COLOR;
		}
		if (timeSpan.Days >= 7)
		{
			Lbl.text = string.Format(GText.Get(210591, new string[0]), "7");
		}
		else if (timeSpan.Days <= 0)
		{
			Lbl.text = string.Format(GText.Get(210591, new string[0]), "<1");
		}
		else
		{
			Lbl.text = string.Format(GText.Get(210591, new string[0]), timeSpan.Days.ToString());
		}
	}

	/// <summary>
	/// Clears existing listeners before adding one. If a button were set up twice without this, a
	/// click would invoke the callback once for each index it had ever been given.
	/// </summary>
	private void SetButtonListen(ref Button btn, Action<int> CallBtnFun, int index)
	{
		btn.onClick.RemoveAllListeners();
		btn.onClick.AddListener(delegate
		{
			// index is captured per call, so each row's listener sends its own row number.
			CallBtnFun.Invoke(index);
		});
	}

	/// <summary>
	/// Selects row index on the current tab and fills the title, content and time of the detail
	/// panel. On System and GM, item mails also fill the prize grid through SetPrize_Grid. Plain
	/// mails hide the grid instead. Each branch ends with RefreshData so the selection marker in
	/// UpdateUnit moves.
	/// </summary>
	public void Button_Menu(int index)
	{
		this.GetMailIdx = index;
		switch (this.NowStage)
		{
		case EMail.System:
			if ((int)((ushort)(Singleton<MailSys>.Inst.mSystemList.Count + Singleton<MailSys>.Inst.mSystemItemList.Count)) > 0)
			{
				// Same split as UpdateUnit: the item-list index is index minus mSystemList.Count.
				if (index >= Singleton<MailSys>.Inst.mSystemList.Count)
				{
					GetItemMailData getItemMailData = Singleton<MailSys>.Inst.mSystemItemList[(int)((ushort)index - Singleton<MailSys>.Inst.mSystemList.Count)];
					this.SetTime(getItemMailData.ItemData.MailDate, this.MailTimeStr);
					Text titleText = this.MailTitleText;
					GetItemMailData getItemMailData2 = Singleton<MailSys>.Inst.mSystemItemList[(int)((ushort)index - Singleton<MailSys>.Inst.mSystemList.Count)];
					titleText.text = GText.Get(getItemMailData2.ItemData.Msg.TitleID, new string[0]);
					Text contentText = this.MailContent;
					GetItemMailData getItemMailData3 = Singleton<MailSys>.Inst.mSystemItemList[(int)((ushort)index - Singleton<MailSys>.Inst.mSystemList.Count)];
					contentText.text = GText.Get(getItemMailData3.ItemData.Msg.MsgID, new string[0]);
					ushort itemidx = (ushort)(index - Singleton<MailSys>.Inst.mSystemList.Count);
					this.SetPrize_Grid(itemidx);
				}
				else
				{
					GetMailData getMailData = Singleton<MailSys>.Inst.mSystemList[index];
					this.SetTime(getMailData.MailData.MailDate, this.MailTimeStr);
					this.MailTitleText.text = GText.Get(getMailData.MailData.Msg.TitleID, new string[0]);
					this.MailContent.text = GText.Get(getMailData.MailData.Msg.MsgID, new string[0]);
					this.Prize_GridSCRsys.gameObject.SetActive(false);
				}
				this.SystemSCRsys.RefreshData();
			}
			break;
		case EMail.Mail:
			if (Singleton<MailSys>.Inst.mMailList.Count > 0)
			{
				GetMailData getMailData = Singleton<MailSys>.Inst.mMailList[index];
				this.SetTime(getMailData.MailData.MailDate, this.MailTimeStr);
				GetMailData getMailData2 = Singleton<MailSys>.Inst.mMailList[index];
				// Msg.Kind chooses how the content is built. Btn_1 in the Mail action group is
				// shown only for kind 1, which is player mail with raw text and a sender name.
				switch (getMailData2.MailData.Msg.Kind)
				{
				case 0:
				{
					Text titleText = this.MailTitleText;
					GetMailData getMailData3 = Singleton<MailSys>.Inst.mMailList[index];
					titleText.text = GText.Get(getMailData3.MailData.Msg.TitleID, new string[0]);
					Text contentText = this.MailContent;
					GetMailData getMailData4 = Singleton<MailSys>.Inst.mMailList[index];
					contentText.text = GText.Get(getMailData4.MailData.Msg.MsgID, new string[0]);
					this.ButtonAy[1].BtnObj.transform.FindChild("Btn_1").gameObject.SetActive(false);
					break;
				}
				case 1:
					this.MailTitleText.text = Singleton<MailSys>.Inst.mMailList[index].SendName;
					this.MailContent.text = GText.GetRealString(Singleton<MailSys>.Inst.mMailList[index].MailData.MailText);
					this.ButtonAy[1].BtnObj.transform.FindChild("Btn_1").gameObject.SetActive(true);
					break;
				case 2:
				{
					Text titleText = this.MailTitleText;
					GetMailData getMailData5 = Singleton<MailSys>.Inst.mMailList[index];
					titleText.text = GText.Get(getMailData5.MailData.Msg.TitleID, new string[0]);
					GetMailData getMailData6 = Singleton<MailSys>.Inst.mMailList[index];
					// Kind 2 inserts the name of the item with ID ValuseAy[0] into the localised
					// message format.
					string str = GFunction.GetItemName((ushort)getMailData6.MailData.Msg.ValuseAy[0]);
					Text contentText = this.MailContent;
					GetMailData getMailData7 = Singleton<MailSys>.Inst.mMailList[index];
					contentText.text = string.Format(GText.Get(getMailData7.MailData.Msg.MsgID, new string[0]), str);
					this.ButtonAy[1].BtnObj.transform.FindChild("Btn_1").gameObject.SetActive(false);
					break;
				}
				case 3:
				{
					this.MailTitleText.text = GText.Get(getMailData2.MailData.Msg.TitleID, new string[0]);
					GetMailData getMailData8 = Singleton<MailSys>.Inst.mMailList[index];
					string str2 = GFunction.GetItemName((ushort)getMailData8.MailData.Msg.ValuseAy[0]);
					Text contentText = this.MailContent;
					GetMailData getMailData9 = Singleton<MailSys>.Inst.mMailList[index];
					string format = GText.Get(getMailData9.MailData.Msg.MsgID, new string[0]);
					string arg = str2;
					GetMailData getMailData10 = Singleton<MailSys>.Inst.mMailList[index];
					// Kind 3 inserts the item name and ValuseAy[1] as the two format arguments.
					contentText.text = string.Format(format, arg, getMailData10.MailData.Msg.ValuseAy[1]);
					this.ButtonAy[1].BtnObj.transform.FindChild("Btn_1").gameObject.SetActive(false);
					break;
				}
				case 4:
					this.MailTitleText.text = GText.Get(getMailData2.MailData.Msg.TitleID, new string[0]);
					// Kind 4 leaves the content unset here. It stores the message id and sends a
					// faction inquiry for the id in ValuseAy[0].
					this.GuildMsgID = getMailData2.MailData.Msg.MsgID;
					Singleton<FactionSys>.Inst.SendInquiryFaction(1, getMailData2.MailData.Msg.ValuseAy[0].ToString());
					this.ButtonAy[1].BtnObj.transform.FindChild("Btn_1").gameObject.SetActive(false);
					break;
				}
				// An unread player mail (MailFlag false) is reported as read the first time it is
				// opened.
				if (!Singleton<MailSys>.Inst.mMailList[this.GetMailIdx].MailFlag)
				{
					Singleton<MailSys>.Inst.ReadMailHandler(Singleton<MailSys>.Inst.mMailList[this.GetMailIdx].ID);
				}
				this.MailSCRsys.RefreshData();
			}
			break;
		case EMail.GM:
			if ((int)((ushort)(Singleton<MailSys>.Inst.mGMList.Count + Singleton<MailSys>.Inst.mGmItemList.Count)) > 0)
			{
				if (index >= Singleton<MailSys>.Inst.mGMList.Count)
				{
					GetGMMailData getGMMailData = Singleton<MailSys>.Inst.mGmItemList[(int)((ushort)index - Singleton<MailSys>.Inst.mGMList.Count)];
					this.SetTime(getGMMailData.gmData.MailDate, this.MailTimeStr);
					Text titleText = this.MailTitleText;
					GetGMMailData getGMMailData2 = Singleton<MailSys>.Inst.mGmItemList[(int)((ushort)index - Singleton<MailSys>.Inst.mGMList.Count)];
					titleText.text = getGMMailData2.gmData.TitleMsg;
					Text contentText = this.MailContent;
					GetGMMailData getGMMailData3 = Singleton<MailSys>.Inst.mGmItemList[(int)((ushort)index - Singleton<MailSys>.Inst.mGMList.Count)];
					contentText.text = getGMMailData3.gmData.MailMsg;
					ushort itemidx2 = (ushort)(index - Singleton<MailSys>.Inst.mGMList.Count);
					this.SetPrize_Grid(itemidx2);
				}
				else
				{
					GetGMMailData getGMMailData = Singleton<MailSys>.Inst.mGMList[index];
					this.SetTime(getGMMailData.gmData.MailDate, this.MailTimeStr);
					this.MailTitleText.text = getGMMailData.gmData.TitleMsg;
					this.MailContent.text = getGMMailData.gmData.MailMsg;
					this.GmPrize_GridSCRsys.gameObject.SetActive(false);
				}
				this.GMSCRsys.RefreshData();
			}
			break;
		}
	}

	/// <summary>
	/// Counts the usable attachments of item mail ItemIdx and sizes the matching prize grid. Init
	/// is called before CommonExpand so the grid starts over for each mail. With no attachments the
	/// grid is hidden.
	/// </summary>
	private void SetPrize_Grid(ushort ItemIdx)
	{
		switch (this.NowStage)
		{
		case EMail.System:
		{
			this.PrizeCount = 0;
			sItemMail sItemMail = new sItemMail(true);
			sItemMail = Singleton<MailSys>.Inst.mSystemItemList[(int)ItemIdx].ItemData;
			GetItemMailData getItemMailData = Singleton<MailSys>.Inst.mSystemItemList[(int)ItemIdx];
			// For Kind 1 the count comes from the prize table's rewards, and only entries with
			// both a non-zero ItemID and a non-zero Num are counted. Other kinds count sAddItemAy
			// slots with a non-zero ID.
			if (getItemMailData.ItemData.Kind == 1)
			{
				sPrizeReward[] array = new sPrizeReward[Singleton<GData>.Inst.GetPrize(sItemMail.sAddItemAy[0].ID).Reward.Length];
				for (int i = 0; i < Singleton<GData>.Inst.GetPrize(sItemMail.sAddItemAy[0].ID).Reward.Length; i++)
				{
					array[i].ItemID = Singleton<GData>.Inst.GetPrize(sItemMail.sAddItemAy[0].ID).Reward[i].ItemID;
					array[i].Num = Singleton<GData>.Inst.GetPrize(sItemMail.sAddItemAy[0].ID).Reward[i].Num;
					if (array[i].ItemID > 0 && array[i].Num > 0u)
					{
						this.PrizeCount += 1;
					}
				}
			}
			else
			{
				for (byte idx = 0; idx < sItemMail.sAddItemAy.Length; idx += 1)
				{
					if (sItemMail.sAddItemAy[(int)idx].ID > 0)
					{
						this.PrizeCount += 1;
					}
				}
			}
			if (this.PrizeCount > 0)
			{
				this.Prize_GridSCRsys.gameObject.SetActive(true);
				this.Prize_GridSCRsys.Init();
				this.Prize_GridSCRsys.CommonExpand((int)this.PrizeCount);
				this.Prize_GridSCRsys.RefreshData();
			}
			else
			{
				this.Prize_GridSCRsys.gameObject.SetActive(false);
			}
			break;
		}
		case EMail.GM:
		{
			this.GmPrizeCount = 0;
			sGMMail sGMMail = new sGMMail(true);
			sGMMail = Singleton<MailSys>.Inst.mGmItemList[(int)ItemIdx].gmData;
			for (byte idx = 0; idx < sGMMail.sAddItemAy.Length; idx += 1)
			{
				if (sGMMail.sAddItemAy[(int)idx].ID > 0)
				{
					this.GmPrizeCount += 1;
				}
			}
			if (this.GmPrizeCount > 0)
			{
				this.GmPrize_GridSCRsys.gameObject.SetActive(true);
				this.GmPrize_GridSCRsys.Init();
				this.GmPrize_GridSCRsys.CommonExpand((int)this.GmPrizeCount);
				this.GmPrize_GridSCRsys.RefreshData();
				// Swaps the GM action buttons: ArrowBtn and Button_System appear when there is
				// something to claim, and Btn_2 appears when there is not.
				this.ButtonAy[2].BtnObj.transform.FindChild("ArrowBtn").gameObject.SetActive(true);
				this.ButtonAy[2].BtnObj.transform.FindChild("Button_System").gameObject.SetActive(true);
				this.ButtonAy[2].BtnObj.transform.FindChild("Btn_2").gameObject.SetActive(false);
			}
			else
			{
				this.GmPrize_GridSCRsys.gameObject.SetActive(false);
				this.ButtonAy[2].BtnObj.transform.FindChild("ArrowBtn").gameObject.SetActive(false);
				this.ButtonAy[2].BtnObj.transform.FindChild("Button_System").gameObject.SetActive(false);
				this.ButtonAy[2].BtnObj.transform.FindChild("Btn_2").gameObject.SetActive(true);
			}
			break;
		}
		}
	}

	private void SetItemInfoDisplay(ref Button Btn, ushort Idx)
	{
		Btn.onClick.RemoveAllListeners();
		Btn.onClick.AddListener(delegate
		{
			GFunction.ItemHint(Idx);
		});
	}

	/// <summary>
	/// Shows the current tab's list and hides the other two, with checkB deciding whether the
	/// current list and its prize grid are visible. For stages up to GM, an empty tab clears the
	/// detail panel, hides Panel_Right and shows the empty-mailbox text.
	/// </summary>
	private void SetNoteHandler(bool checkB)
	{
		switch (this.NowStage)
		{
		case EMail.System:
			this.SystemSCRsys.gameObject.SetActive(checkB);
			this.MailSCRsys.gameObject.SetActive(false);
			this.GMSCRsys.gameObject.SetActive(false);
			this.Prize_GridSCRsys.gameObject.SetActive(checkB);
			this.GmPrize_GridSCRsys.gameObject.SetActive(false);
			break;
		case EMail.Mail:
			this.MailSCRsys.gameObject.SetActive(checkB);
			this.SystemSCRsys.gameObject.SetActive(false);
			this.GMSCRsys.gameObject.SetActive(false);
			this.Prize_GridSCRsys.gameObject.SetActive(false);
			this.GmPrize_GridSCRsys.gameObject.SetActive(false);
			break;
		case EMail.GM:
			this.GMSCRsys.gameObject.SetActive(checkB);
			this.SystemSCRsys.gameObject.SetActive(false);
			this.MailSCRsys.gameObject.SetActive(false);
			this.Prize_GridSCRsys.gameObject.SetActive(false);
			this.GmPrize_GridSCRsys.gameObject.SetActive(checkB);
			break;
		}
		// This compares by enum order, so the stages after GM skip the panel update.
		if (this.NowStage <= EMail.GM)
		{
			if (this.MailCount == 0u)
			{
				this.MailTitleText.text = string.Empty;
				this.MailContent.text = string.Empty;
				this.MailTimeStr.text = string.Empty;
				this.DateObj.SetActive(false);
				this.DelAllBtnObj.SetActive(false);
				GameObjectUtil.FindChildGameObjectByName(base.gameObject, "Panel_Right").SetActive(false);
				this.ShowMes.text = GText.Get(20843, new string[0]);
			}
			else
			{
				GameObjectUtil.FindChildGameObjectByName(base.gameObject, "Panel_Right").SetActive(true);
				this.ShowMes.text = string.Empty;
				this.DateObj.SetActive(checkB);
				this.DelAllBtnObj.SetActive(checkB);
			}
		}
	}

	/// <summary>
	/// Checkbox handler for the friend picker. The row index comes from the name of the toggle's
	/// parent object, so that object has to be named with a plain integer or int.Parse throws.
	/// </summary>
	public void selectUpdate(Toggle toggle)
	{
		this.SendName.text = string.Empty;
		int num = int.Parse(toggle.transform.parent.name);
		this.GetMailIdx = num;
		if (toggle.isOn)
		{
			this.isSelect[num] = true;
			// The friend's name is added to or removed from the recipient list in step with
			// isSelect.
			this.SelcetFrAry.Add(Singleton<MailSys>.Inst.FriendInfoAy[num].manName);
		}
		else
		{
			this.isSelect[num] = false;
			this.SelcetFrAry.Remove(Singleton<MailSys>.Inst.FriendInfoAy[num].manName);
		}
	}

	/// <summary>
	/// Sets every friend checkbox to showAllSelect, then flips the flag for the next call. The
	/// recipient list is cleared, and the rows are redrawn through RefreshData.
	/// </summary>
	public void selectALL()
	{
		this.SelcetFrAry.Clear();
		for (ushort num = 0; num < this.FriendsList.Count; num += 1)
		{
			this.isSelect[(int)num] = this.showAllSelect;
		}
		this.showAllSelect = !this.showAllSelect;
		this.FriendSCRsys.RefreshData();
	}

	/// <summary>
	/// Writes the chosen names into SendName joined by commas; for example, ["Ann", "Bo"] gives
	/// "Ann,Bo". The picker is then closed. Send008_010Handler splits this text back on the commas.
	/// </summary>
	public void FriendsOK()
	{
		this.SendName.text = string.Empty;
		if (this.SelcetFrAry.Count > 0)
		{
			for (byte b = 0; b < this.SelcetFrAry.Count; b += 1)
			{
				if (this.SendName.text == string.Empty)
				{
					this.SendName.text = this.SelcetFrAry[(int)b];
				}
				else
				{
					this.SendName.text = GText.GetRealString(this.SendName.text) + "," + this.SelcetFrAry[(int)b];
				}
			}
		}
		this.NowStage = EMail.Friends;
		this.FriendGObj.SetActive(false);
	}

	/// <summary>
	/// Opens a panel. 1 is an empty compose panel. 2 is the friend picker, shown only when there
	/// are accepted friends. 3 is a reply to the selected player mail, with the recipient fixed to
	/// its sender and the name field locked.
	/// </summary>
	public void ShowSendHandler(int ListID)
	{
		switch (ListID)
		{
		case 1:
			this.SendMailObj.SetActive(true);
			this.SendMailObj.transform.FindChild("Button_OK").transform.FindChild("Text").GetComponent<Text>().text = GText.Get(20603, new string[0]);
			this.SendNameStr = this.SendName.transform.FindChild("Text").GetComponent<Text>().text;
			this.SendName.transform.FindChild("L01").GetComponent<Text>().text = GText.Get(90003, new string[0]);
			this.SendText.transform.FindChild("L01").GetComponent<Text>().text = GText.Get(90004, new string[0]);
			this.SendName.interactable = true;
			break;
		case 2:
			this.GetFriendsCountHandler();
			if (this.FriendsList.Count > 0)
			{
				this.NowStage = EMail.Friends;
				this.FriendGObj.SetActive(true);
				this.FriendSCRsys.ResetPage();
				this.SelcetFrAry.Clear();
				// isSelect is sized to FriendsList here, so UpdateUnit and selectUpdate can index
				// it by friend row.
				this.isSelect = new bool[this.FriendsList.Count];
			}
			else
			{
				Singleton<GMessage>.Inst.ShowMessage(EMessageType.Special, GText.Get(21092, new string[0]));
			}
			break;
		case 3:
			this.NowStage = EMail.RePly;
			this.SendMailObj.SetActive(true);
			this.SendMailObj.transform.FindChild("Button_OK").transform.FindChild("Text").GetComponent<Text>().text = GText.Get(20603, new string[0]);
			this.SendNameStr = GText.GetRealString(Singleton<MailSys>.Inst.mMailList[this.GetMailIdx].SendName);
			this.SendName.transform.FindChild("L01").GetComponent<Text>().text = GText.GetRealString(Singleton<MailSys>.Inst.mMailList[this.GetMailIdx].SendName);
			this.SendName.interactable = false;
			break;
		}
	}

	/// <summary>
	/// Rebuilds FriendsList and the parallel ManID list from every FriendsSys entry whose
	/// TFriendStatus is 3, then passes the IDs to FriendsSys.SendFriendsHandler with code 4.
	/// </summary>
	private void GetFriendsCountHandler()
	{
		this.FriendsList = new List<Friend>();
		this.mFrListAy = new ArrayList();
		for (byte b = 0; b < Singleton<FriendsSys>.Inst.FriendsInfoDicAy.Count; b += 1)
		{
			if (Singleton<FriendsSys>.Inst.FriendsInfoDicAy[(int)b].TFriendStatus == 3)
			{
				this.FriendsList.Add(Singleton<FriendsSys>.Inst.FriendsInfoDicAy[(int)b]);
				this.mFrListAy.Add(Singleton<FriendsSys>.Inst.FriendsInfoDicAy[(int)b].ManID);
			}
		}
		Singleton<FriendsSys>.Inst.SendFriendsHandler(4, this.mFrListAy);
	}

	/// <summary>
	/// Sizes the friend scroll list to FriendsList, so GetFriendsCountHandler has to have filled
	/// that list first.
	/// </summary>
	public void ShowFriendsList()
	{
		this.FriendSCRsys.Init();
		this.FriendSCRsys.CommonExpand(this.FriendsList.Count);
		this.FriendSCRsys.RefreshData();
	}

	/// <summary>
	/// Asks MailSys to delete the selected mail on the current tab, mapping GetMailIdx to the plain
	/// or item list as in Button_Menu. If the index is not usable, it shows the empty state
	/// instead.
	/// </summary>
	public void DelMailHandler()
	{
		this.MailCount = this.GetMailCount();
		switch (this.NowStage)
		{
		case EMail.Mail:
			if (this.GetMailIdx < Singleton<MailSys>.Inst.mMailList.Count && this.MailCount > 0u)
			{
				Singleton<MailSys>.Inst.DeleteMailHandler(Singleton<MailSys>.Inst.mMailList[this.GetMailIdx].ID);
			}
			else
			{
				this.SetNoteHandler(false);
			}
			break;
		case EMail.System:
			// A System-tab index below mSystemList.Count deletes a plain mail. Anything past it
			// deletes item mail GetMailIdx minus that count.
			if (this.GetMailIdx < this.MailCount && this.MailCount > 0u)
			{
				if (this.GetMailIdx < Singleton<MailSys>.Inst.mSystemList.Count)
				{
					Singleton<MailSys>.Inst.DeleteMailHandler(Singleton<MailSys>.Inst.mSystemList[this.GetMailIdx].ID);
				}
				else if (Singleton<MailSys>.Inst.mSystemItemList.Count > 0)
				{
					Singleton<MailSys>.Inst.DeleteMailHandler(Singleton<MailSys>.Inst.mSystemItemList[(int)((ushort)this.GetMailIdx - Singleton<MailSys>.Inst.mSystemList.Count)].ID);
				}
			}
			else
			{
				this.SetNoteHandler(false);
			}
			break;
		case EMail.GM:
			if (this.GetMailIdx < Singleton<MailSys>.Inst.mGMList.Count)
			{
				Singleton<MailSys>.Inst.DeleteMailHandler(Singleton<MailSys>.Inst.mGMList[this.GetMailIdx].ID);
			}
			else if (Singleton<MailSys>.Inst.mGmItemList.Count > 0)
			{
				Singleton<MailSys>.Inst.DeleteMailHandler(Singleton<MailSys>.Inst.mGmItemList[(int)((ushort)this.GetMailIdx - Singleton<MailSys>.Inst.mGMList.Count)].ID);
			}
			else
			{
				this.SetNoteHandler(false);
			}
			break;
		}
	}

	/// <summary>
	/// GM uses its own delete-all call. Other tabs call MailSys.DelAllHandler only when they have
	/// mail, and otherwise reset the selection and show the empty state. Row 0 is then reselected
	/// and the buttons recoloured.
	/// </summary>
	public void DelAllHandler()
	{
		if (this.NowStage == EMail.GM)
		{
			Singleton<MailSys>.Inst.DelGMAllHandler();
		}
		else
		{
			this.MailCount = this.GetMailCount();
			if (this.MailCount > 0u)
			{
				Singleton<MailSys>.Inst.DelAllHandler();
			}
			else
			{
				this.GetMailIdx = 0;
				this.SetNoteHandler(false);
			}
		}
		this.Button_Menu(0);
		this.UpdateButtonColor();
	}

	/// <summary>
	/// Combined row count for the current tab: plain plus item mail for System and GM, the player
	/// list for Mail. Any other stage gives 0.
	/// </summary>
	private uint GetMailCount()
	{
		uint result = 0u;
		switch (this.NowStage)
		{
		case EMail.System:
			result = (uint)(Singleton<MailSys>.Inst.mSystemItemList.Count + Singleton<MailSys>.Inst.mSystemList.Count);
			break;
		case EMail.Mail:
			result = (uint)Singleton<MailSys>.Inst.mMailList.Count;
			break;
		case EMail.GM:
			result = (uint)(Singleton<MailSys>.Inst.mGmItemList.Count + Singleton<MailSys>.Inst.mGMList.Count);
			break;
		}
		return result;
	}

	/// <summary>
	/// Closes a panel. 1 closes compose, clears its fields, falls back to the Mail stage unless on
	/// System, and reselects row 0. 2 closes the friend picker and returns to Mail.
	/// </summary>
	public void CloseSendHandler(int ListID)
	{
		switch (ListID)
		{
		case 1:
			this.SendMailObj.SetActive(false);
			this.SendName.text = string.Empty;
			this.SendText.text = string.Empty;
			this.SendNameStr = string.Empty;
			if (this.NowStage != EMail.System)
			{
				this.NowStage = EMail.Mail;
			}
			this.GetMailIdx = 0;
			this.Button_Menu(this.GetMailIdx);
			break;
		case 2:
			this.NowStage = EMail.Mail;
			this.FriendSCRsys.ResetPage();
			this.FriendGObj.SetActive(false);
			break;
		}
	}

	/// <summary>
	/// Validates and sends a player message. The recipients come from the locked label in reply
	/// mode, or from the name field otherwise. Empty recipients, empty text and over-long text each
	/// show a message and stop. One 8/10 packet is sent per recipient name.
	/// </summary>
	public void Send008_010Handler()
	{
		if (this.NowStage == EMail.RePly)
		{
			this.SendNameStr = this.SendName.transform.FindChild("L01").GetComponent<Text>().text;
		}
		else
		{
			this.SendNameStr = GText.GetRealString(this.SendName.text);
		}
		if (this.SendNameStr == string.Empty)
		{
			Singleton<GMessage>.Inst.ShowMessage(EMessageType.Special, GText.Get(90003, new string[0]));
			return;
		}
		if (string.IsNullOrEmpty(this.SendText.text))
		{
			Singleton<GMessage>.Inst.ShowMessage(EMessageType.Special, GText.Get(90004, new string[0]));
			return;
		}
		// Messages longer than MAX_SEND_TEXT_CHAR characters, measured after GetRealString, are
		// rejected and the text box is cleared.
		if (GText.GetRealString(this.SendText.text).Length > MAX_SEND_TEXT_CHAR)
		{
			this.SendText.text = string.Empty;
			Singleton<GMessage>.Inst.ShowMessage(EMessageType.Special, GText.Get(90005, new string[0]));
			return;
		}
		string text = string.Empty;
		if (this.SendNameStr != string.Empty && !string.IsNullOrEmpty(this.SendText.text))
		{
			this.SelcetFrAry.Clear();
			// Splits SendNameStr on commas into SelcetFrAry. For example, "Ann,Bo" gives ["Ann",
			// "Bo"]: the comma flushes "Ann", and the last character flushes "Bo". The characters
			// are passed through GetRealString one at a time.
			for (int i = 0; i < this.SendNameStr.Length; i++)
			{
				if (this.SendNameStr[i].ToString() != ",")
				{
					text += GText.GetRealString(this.SendNameStr[i].ToString());
					if (i == this.SendNameStr.Length - 1)
					{
						this.SelcetFrAry.Add(text);
					}
				}
				else
				{
					this.SelcetFrAry.Add(text);
					text = string.Empty;
				}
			}
		}
		for (byte b = 0; b < this.SelcetFrAry.Count; b += 1)
		{
			text = this.SelcetFrAry[(int)b];
			// Each packet carries the recipient name followed by the message text, in that order.
			TPacket.PushString(text);
			TPacket.PushString(GText.GetRealString(this.SendText.text));
			GSocket.SendMsg(8, 10, true, null);
		}
	}

	/// <summary>
	/// Claims the attachments of the selected item mail. A full bag only shows a message box. The
	/// packet is a source byte (2 for System, 4 for GM), then 1, then the mail's SN. Plain mails
	/// send nothing.
	/// </summary>
	public void Send008_011Handler()
	{
		if (GFunction.CheckBagIsFull())
		{
			Singleton<GMessage>.Inst.ShowMessageBoxByOneBtn(GText.Get(28097, new string[0]), GText.Get(28009, new string[0]), null, 0, null, 0, GText.Get(20001, new string[0]), TextAnchor.MiddleCenter);
		}
		else if (this.NowStage == EMail.System && this.GetMailIdx >= Singleton<MailSys>.Inst.mSystemList.Count)
		{
			TPacket.PushByte(2);
			TPacket.PushByte(1);
			GetItemMailData getItemMailData = Singleton<MailSys>.Inst.mSystemItemList[this.GetMailIdx - Singleton<MailSys>.Inst.mSystemList.Count];
			TPacket.PushDWord(getItemMailData.ItemData.SN);
			GSocket.SendMsg(8, 11, true, null);
		}
		else if (this.NowStage == EMail.GM && this.GetMailIdx >= Singleton<MailSys>.Inst.mGMList.Count)
		{
			TPacket.PushByte(4);
			TPacket.PushByte(1);
			GetGMMailData getGMMailData = Singleton<MailSys>.Inst.mGmItemList[this.GetMailIdx - Singleton<MailSys>.Inst.mGMList.Count];
			TPacket.PushDWord(getGMMailData.gmData.SN);
			GSocket.SendMsg(8, 11, true, null);
		}
	}

	/// <summary>
	/// Sends the same GM attachment request as Send008_011Handler, but without the full-bag check.
	/// </summary>
	public void Send008_011DelHandler()
	{
		// A notice (a row before the item mail) has nothing to take, so nothing is sent.
		if (this.GetMailIdx < Singleton<MailSys>.Inst.mGMList.Count)
		{
			return;
		}
		TPacket.PushByte(4);
		TPacket.PushByte(1);
		GetGMMailData getGMMailData = Singleton<MailSys>.Inst.mGmItemList[this.GetMailIdx - Singleton<MailSys>.Inst.mGMList.Count];
		TPacket.PushDWord(getGMMailData.gmData.SN);
		GSocket.SendMsg(8, 11, true, null);
	}

	/// <summary>
	/// Resizes the player-mail list to count rows without changing the other tabs.
	/// </summary>
	public void RefreshCell(int count)
	{
		this.MailSCRsys.CommonExpand(count);
	}

	/// <summary>
	/// On opening, the window resets to the System tab, hides every sub-panel and clears the detail
	/// text. It then reloads MailSys before ReSCRsys, because ReSCRsys sizes the lists from
	/// MailSys's lists.
	/// </summary>
	protected override void OnShow(bool isShow)
	{
		if (isShow)
		{
			this.NowStage = EMail.System;
			this.SelcetFrAry.Clear();
			this.UpdateButtonColor();
			this.SendMailObj.SetActive(false);
			this.FriendGObj.SetActive(false);
			this.Prize_GridSCRsys.gameObject.SetActive(false);
			this.GmPrize_GridSCRsys.gameObject.SetActive(false);
			this.MailTitleText.text = string.Empty;
			this.MailContent.text = string.Empty;
			this.MailTimeStr.text = string.Empty;
			this.DateObj.SetActive(false);
			this.DelAllBtnObj.SetActive(false);
			this.FriendGObj.SetActive(false);
			Singleton<MailSys>.Inst.Load();
			this.ReSCRsys();
		}
	}

	/// <summary>
	/// Initialises and sizes each tab's list from MailSys. System and GM are set up only when they
	/// have rows, while Mail is always set up. The current tab is then entered again through
	/// Button_ChangeMissionOnClick, which recolours the buttons and selects row 0.
	/// </summary>
	public void ReSCRsys()
	{
		if (Singleton<MailSys>.Inst.mSystemItemList.Count + Singleton<MailSys>.Inst.mSystemList.Count > 0)
		{
			this.SystemSCRsys.Init();
			this.SystemSCRsys.CommonExpand(Singleton<MailSys>.Inst.mSystemItemList.Count + Singleton<MailSys>.Inst.mSystemList.Count);
		}
		this.MailSCRsys.Init();
		this.MailSCRsys.CommonExpand(Singleton<MailSys>.Inst.mMailList.Count);
		if (Singleton<MailSys>.Inst.mGmItemList.Count + Singleton<MailSys>.Inst.mGMList.Count > 0)
		{
			this.GMSCRsys.Init();
			this.GMSCRsys.CommonExpand(Singleton<MailSys>.Inst.mGmItemList.Count + Singleton<MailSys>.Inst.mGMList.Count);
		}
		this.Button_ChangeMissionOnClick((byte)this.NowStage);
	}

	/// <summary>
	/// Re-evaluates the main red-dot state through MailSys before returning to the previous page.
	/// </summary>
	public void Button_CloseOnClick()
	{
		Singleton<MailSys>.Inst.CheckMainRedDoc();
		MonoSingleton<UGUIManager>.Inst.LastPage();
	}
}
