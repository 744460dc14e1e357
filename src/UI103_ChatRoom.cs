/*
 * Drives a chat panel built on Unity UI over the shared ChatRoomSys singleton. The selected
 * channel is never stored: curChannael re-reads the channel toggles on every access, and that
 * value decides which message list each scroll callback reads. Each UpdateUnit overload copies one
 * record into ChatRoomSys.mChatRoomInfo and the field num, and ShowUnit then formats that same
 * shared record, so the record must be loaded before a cell is drawn. ShowChatUI switches between
 * a collapsed bar showing the latest message and the full panel, and the Refresh methods resize
 * the infinite-scroll lists after data changes. The post box, the settings pages and voice
 * recording (its countdown polled in Update) all hang off the same panel.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// Every cell-fill and click handler reads curChannael, so the on/off state of toggleChannelAy is
/// the one source of the current channel; changing toggles while cells are drawn changes which list
/// later rows read.
/// </summary>
public class UI103_ChatRoom : BaseUGUI
{
	
	#region 聊天室UI設定區
	public InputField inputMSGField;
	public TextPic lblInputMSGFieldTxt;
	public Text lblShowMSGText;
	public Image spriteInputMSGFieldBG;
	public InputField inputNameField;
	public TextPic lblInputNameFieldTxt;
	public Text lblShowNameText;
	public Image spriteInputNameFieldBG;
	public Button btnInput;

	public RectTransform ChatDragPanel;
	public RectTransform SystemMSGDragPanel;
	public RectTransform PrivateChatDragPanel;

	/// <summary>
	/// Index k is channel k, except index 0, which GetChannael reports as 100 (the merged list) and
	/// SetChannel maps back from 100.
	/// </summary>
	public Toggle[] toggleChannelAy = new Toggle[7];
	/// <summary>
	/// SetChannealRedHint sets each of these from ChatRoomSys.isNewMSG[i], so isNewMSG needs at
	/// least as many entries as this array.
	/// </summary>
	public Image[] spriteChannelRedHintAy = new Image[7];
	/// <summary>
	/// ChatSCRsys calls the SChatUnit UpdateUnit overload per row; the scroll systems below are
	/// each paired with the UpdateUnit overload for their own cell type.
	/// </summary>
	public InfiniteScrollSys ChatSCRsys;
	public InfiniteScrollSys PrivateChatSCRsys;
	public InfiniteScrollSys SystemMSGSCRsys;
	public InfiniteScrollSys PostBoxSCRsys;
	public InfiniteScrollSys PicBoxSCRsys;
	public InfiniteScrollSys BlockSCRsys;

	public GridLayoutGroup gridChannel;

	public Button btnSimpleUI;

	public TextPic lblChatItem;
	public Text lblChatName;
	public Text lblChatChannel;
	public Text lblCurChannelTxt;

	public Image spriteSimpleUIBG;
	public Image spriteSimpleUITitleBG;

	public Button btnChatUI;
	
	public GameObject pnlSimpleUI;
	public GameObject pnlChatUI;

    public GameObject pnlPrivate;
    public GameObject pnlInput;

	public GameObject pnlPostBox;
	public GameObject pnlPostBoxDrag;
	public GameObject pnlTextBox;
	public GameObject pnlPicBox;

	/// <summary>
	/// Indexed by the EChatroom_PostBox value cast to int in OnClickPostBoxPage, so toggle order
	/// must follow that enum.
	/// </summary>
	public Toggle[] togglePostBoxAy = new Toggle[6];
	public Text lblPostBoxTitle;
	/// <summary>
	/// SetEditTextBox fills these labels from TextBoxAy[0..7], so TextBoxAy needs at least as many
	/// slots as this array; selBGAy marks the slot being edited.
	/// </summary>
	public Text[] showTextBoxAy = new Text[8];
	public Image[] selBGAy = new Image[8];
	public InputField inputTextBox;
	public Text lblTextBox;
	public Button btnEditTextBox;
	public Image spriteEditTextBox;
	public Text lblEditTextBox;

	/// <summary>
	/// Flipped between Normal and Edit by OnClickEditTextBox; OnClickTextBox sends the clicked slot
	/// only in Normal.
	/// </summary>
	public EChatroom_TextBoxStatus curTextBoxStatus;

	public Button btnSoundMode;
	public Image spriteSoundModeBG;
	public Image spriteSoundMode;
	public Image spriteTypeMode;

	public LongPressButton btnSoundInput;
	public Text lblSoundInput;
	public Image spriteSoundInput;

	public Image spriteSimpleUIRedHint;

	public Button btnSetting;
	public Text lblChennelTitle;

	public Image spriteDragPanel;
	public Button spriteClosePrivateInfoBG;
	public Image spriteBlockPrivateInfoBG;

	public Text lblNoInfo;

	/// <summary>
	/// simpleUISequence is replaced in ShowSimplePnl; the other two are only inserted into by the
	/// wave effects, which expect them to already hold a sequence, and their completion callbacks
	/// kill them and set them to null.
	/// </summary>
	public Sequence simpleUISequence;
	public Sequence recUISequence;
	public Sequence playWaveUISequence;

	public Text lblRecordSec;

	//設定區
	public GameObject pnlSetting;
	public GameObject pnlBlockPlayer; //屏蔽玩家
	public GameObject pnlBlockChannelAndPlayTalking;
	public GameObject pnlBlockChannel; //屏蔽頻道
	public GameObject pnlPlayTalking; //播放語音
	public GameObject pnlRecordSound;
	public Image spriteRecBar;

	/// <summary>
	/// toggleSettingPageAy is indexed by EChatroom_SettingPage; toggleBlockChamnnelAy mirrors
	/// ChatRoomSys.blockChannelAy and togglePlayChamnnelAy mirrors playTalkChannelAy index by index
	/// in CloseSetting.
	/// </summary>
	public Toggle[] toggleSettingPageAy = new Toggle[3];
	public Toggle[] toggleBlockChamnnelAy = new Toggle[5];
	/// <summary>
	/// ShowUnit indexes this array by a message's channel number, so channels 0 to 5 map onto its
	/// six entries.
	/// </summary>
	public Toggle[] togglePlayChamnnelAy = new Toggle[6];

	public Text lblSettingNoInfo;
	public Text lblSettingTitle;

	/// <summary>
	/// Set just before each PlaySound coroutine starts and read when the sound is played, so if
	/// several rows start playback, the last assignment is the source used.
	/// </summary>
	public AudioSource tmpSource;

	/// <summary>
	/// Written by the UpdateUnit overloads and read back in the chat ShowUnit for the bubble
	/// background, so the two must run as a pair.
	/// </summary>
	private bool isShowUnit = false;
	public bool showPnlInfo = false;
	/// <summary>
	/// List length found by the last UpdateUnit call; when the private branch skips its update, num
	/// keeps the value the previous call left.
	/// </summary>
	private int num = 0;

	public const ushort APPEARANCE_ID_BOY = 10001;
	public const ushort APPEARANCE_ID_GIRL = 10101;
	public const ushort APPEARANCE_ID_SYSTEM = 30008;

	/// <summary>
	/// ShowSimplePnl waits for the sum of these two; with both at 1 the bar's sequence runs 2
	/// seconds.
	/// </summary>
	public float SHOW_UI_SIMPLE_TIME = 1;
	public float FADE_OUT_SIMPLE_TIME = 1;

	/// <summary>
	/// Stays true until the first OnShow(true); while true, SetSimpleUIPos neither stores
	/// battleUIPos nor reorders siblings.
	/// </summary>
	private bool isFirstShow = true;

	#region 配置
	//簡易模式攻防時的位階index
	private int battleUIPos = 0;
	/// <summary>
	/// Slot index into TextBoxAy and selBGAy used by the quick-text editor.
	/// </summary>
	public int curEditIdx = 0;
	//留言板開關
	public bool isShowNoInfoText = false;
	//是否有屏蔽中的玩家
	public bool hasBlockPerson = false;
	
	//聊天按鈕高度
	private float btnY = 0;
	//聊天框高度
	private float pnlSimpleY = 0;

	
	/// <summary>
	/// Offsets added to half the canvas height: in battle the bar sits down from the top edge,
	/// otherwise up from the bottom. With a 720-high canvas, battle gives 340 and 270, normal gives
	/// -260 and -330.
	/// </summary>
	private const float INBATTLE_BTN_Y = -20f;
	private const float INBATTLE_PNL_Y = -90f;
	private const float NORMAL_BTN_Y = 100f;
	private const float NORMAL_PNL_Y = 30f;

	private const float PNL_X = 100;
	private const float BTN_X = 33.5f;

	private const string MSG_TIME = "HH:mm:ss";
	private const string LV_STR = "Lv.";

	/// <summary>
	/// Static, so it survives the panel being hidden; OnShow(bool) replays whatever status it
	/// holds.
	/// </summary>
	public static EChatroom_UIStatus Now_UIStatus = EChatroom_UIStatus.NoMsg;

	/// <summary>
	/// Bubble tint for the player's own messages; other senders get plain white in SetChatItemForm.
	/// </summary>
	public static Color GRAY_CHATMSG_COLOR = new Color( 255 / 255f, 245 / 255f, 209 / 255f, 1);  //fff5d1

	public static Color REC_COLOR = new Color( 255 / 255f, 200 / 255f, 54 / 255f, 1 ); //錄音撥放中顏色

	/// <summary>
	/// Sprite names for the small overlay drawn on piece and card items in the post box.
	/// </summary>
	private const string PICNAME_PIECE = "bk200";
	private const string PICNAME_CARD = "bk198";

	//聊天框顏色切換
	public static Color oriS1 = new Color(0f / 255f, 0f / 255f, 0f / 255f, 150f / 255f);
	public static Color oriS2 = new Color(0f / 255f, 0f / 255f, 0f / 255f, 1f / 255f);
	public static Color oriT2 = Color.white;
	public static Color oriT3 = new Color(255 / 255f, 248 / 255f, 206 / 255f, 1f);

	#endregion

	/// <summary>
	/// 255 means no private partner is picked yet; the same sentinel is used for
	/// ChatRoomSys.selPersonIndex.
	/// </summary>
	public byte curPersonIndex = 255;
	public byte curPerson = 1; 
	public byte curInfo = 1;

	/// <summary>
	/// Serializable row helper: each setter writes one widget, and kind values above 0 switch the
	/// button or icon on.
	/// </summary>
	[Serializable]
	public class ChatInfoItem
	{
		public Button Btn;
		public Text Name;
		public Text Content;
		public Image Icon;

		public void SetBtn(byte kind)
		{
			Btn.gameObject.SetActive(kind > 0);
		}
		public void SetName(string Text)
		{
			Name.text = Text;
		}
		public void SetContent(string Text)
		{
			Content.text = Text;
		}
		public void SetIcon(byte kind)
		{
			if (kind > 0)
			{
				// Any kind above 0 gets the same fixed sprite; 0 hides the icon.
				Icon.overrideSprite = MonoSingleton<UGUIManager>.Inst.GetSprite("Item_00016");
				Icon.gameObject.SetActive(true);
			}
			else
			{
				Icon.gameObject.SetActive(false);
			}
		}
	}
	#endregion

	#region 頻道
	/// <summary>
	/// Runs once on first show: labels each of the seven channel toggles from
	/// GFunction.GetChannelName and hides every red dot.
	/// </summary>
	public void CreateChannelToggle()
	{
		for (byte i = 0; i < 7; i++)
		{
		    var childName = string.Format("ToggleChannel{0}", i.ToString());
            // The label is found by a hierarchy path under ResName, for example
            // "UI103/PnlChatUI/PnlChannel/GridChannel/ToggleChannel3/Text", so renaming prefab
            // children breaks this lookup.
            var text = ComponentUtil.GetComponent<Text>(this.ResName + "/PnlChatUI/PnlChannel/GridChannel/" + childName + "/Text");
            text.text = GFunction.GetChannelName(i);
			
			spriteChannelRedHintAy[i].gameObject.SetActive(false);
		}
	}
	#endregion

	#region 各式UIUnity//////////////////////////////////////////////
	/// <summary>
	/// Scroll callback for one chat row. It picks the source by channel (100 merged list, 5 the
	/// selected person's private list, others that channel's list), stores the record in
	/// mChatRoomInfo, then hands the unit to ShowUnit.
	/// </summary>
	public void UpdateUnit(int count, ref ChatUnit.SChatUnit unit)
	{
		if (count < 0)
		{
			return;
		}

		isShowUnit = true;
		// In the merged view num is the whole merged list length and the row is fetched from it.
		if (curChannael == 100)
		{
			num = Singleton<ChatRoomSys>.Inst.mAllChannelList.Count;
			Singleton<ChatRoomSys>.Inst.mChatRoomInfo = Singleton<ChatRoomSys>.Inst.GetAllChannelChatRoomInfo(count);

		}
		else if (curChannael == 5)
		{
			//個人私聊
			if (Singleton<ChatRoomSys>.Inst.selPersonID == 0)
			{
				// With no partner picked yet, the person last interacted with becomes the
				// selection.
				Singleton<ChatRoomSys>.Inst.selPersonID = Singleton<ChatRoomSys>.Inst.otherManID;
			}

			// The index is re-resolved from the ID on every row, so a reordered private list still
			// maps to the right person.
			Singleton<ChatRoomSys>.Inst.selPersonIndex = Singleton<ChatRoomSys>.Inst.GetSelPersonIdx(Singleton<ChatRoomSys>.Inst.selPersonID);
			// Rows past the selected person's history leave mChatRoomInfo and num as they were.
			if (count < Singleton<ChatRoomSys>.Inst.mPrivateChatInfoListAy[Singleton<ChatRoomSys>.Inst.selPersonIndex].Count)
			{
				num = Singleton<ChatRoomSys>.Inst.GetPrivateInfoCount(Singleton<ChatRoomSys>.Inst.selPersonIndex);
				Singleton<ChatRoomSys>.Inst.mChatRoomInfo = Singleton<ChatRoomSys>.Inst.GetPrivateChatInfo(Singleton<ChatRoomSys>.Inst.selPersonIndex, count);
			}
			
		}
		else
		{
			num = Singleton<ChatRoomSys>.Inst.GetChatRoomInfoCount(curChannael);
			Singleton<ChatRoomSys>.Inst.mChatRoomInfo = Singleton<ChatRoomSys>.Inst.GetChatRoomInfo(curChannael, count);
		}

		// Hidden when the list is empty, the message text is empty, or the view is channel 6,
		// whose rows are drawn by the system-message overload instead.
		if (num == 0 || string.IsNullOrEmpty(Singleton<ChatRoomSys>.Inst.mChatRoomInfo.chatMSG) || curChannael == 6)
		{
			isShowUnit = false;
			ShowUnit(isShowUnit, unit, count);
			return;
		}
		isShowUnit = true;
		ShowUnit(isShowUnit, unit, count);
	}

	/// <summary>
	/// Counterpart for SystemMSGSCRsys: it loads a record only in channel 6 and hides the row in
	/// every other channel.
	/// </summary>
	public void UpdateUnit(int count, ref SystemMSGUnit.SSystemMSGUnit unit)
	{
		if (count < 0)
		{
			return;
		}

		isShowUnit = true;
		if (curChannael == 6)
		{
			num = Singleton<ChatRoomSys>.Inst.GetChatRoomInfoCount(curChannael);
			Singleton<ChatRoomSys>.Inst.mChatRoomInfo = Singleton<ChatRoomSys>.Inst.GetChatRoomInfo(curChannael, count);
		}

		if (num == 0 || string.IsNullOrEmpty(Singleton<ChatRoomSys>.Inst.mChatRoomInfo.chatMSG) || curChannael != 6)
		{
			isShowUnit = false;
			ShowUnit(isShowUnit, unit, count);
			return;
		}
		isShowUnit = true;
		ShowUnit(isShowUnit, unit, count);
	}

	/// <summary>
	/// Each post-box row holds several cells; all are hidden first so cells past the data stay
	/// blank, then the current tab fills them. The picture and text tabs have no case here.
	/// </summary>
	public void UpdateUnit(int count, ref PostBoxUnit.SPostBoxUnit[] unit)
	{
		if (count < 0)
		{
			return;
		}
		for (int i = 0; i < unit.Length; i++)
		{
			unit[i].ShowCell(false);
		}
		switch (ChatRoomSys.curPostBox)
		{
			case ChatRoomSys.EChatroom_PostBox.Warrior:
				ShowWarriorCell(count, ref unit);
				break;
			case ChatRoomSys.EChatroom_PostBox.Equip:
			case ChatRoomSys.EChatroom_PostBox.Piece:
			case ChatRoomSys.EChatroom_PostBox.Item:
				ShowItemCell(count, ref unit, ChatRoomSys.curPostBox);
				break;
		}
	}

	/// <summary>
	/// Hides the row when the blocked list is empty; otherwise draws it from blockPersonInfoAy.
	/// </summary>
	public void UpdateUnit(int count, ref BlockChatUnit.SBlockChatUnit unit)
	{
		if (count < 0)
		{
			return;
		}

		isShowUnit = true;
		if (Singleton<ChatRoomSys>.Inst.chatSettingData.blockPersonList.Count == 0)
		{
			isShowUnit = false;
			ShowBlockCell(isShowUnit, ref unit, count);
			return;
		}

		ShowBlockCell(isShowUnit, ref unit, count);
	}
    
	public void ShowBlockCell(bool isShow, ref BlockChatUnit.SBlockChatUnit unit, int count)
	{
		unit.BlockChatObj.SetActive(isShow);
		// Rows beyond the fetched info array keep their active state but are not filled.
		if (count >= Singleton<ChatRoomSys>.Inst.blockPersonInfoAy.Length)
		{
			return;
		}
		unit.SpriteIcon.overrideSprite = GFunction.GetWarriorIcon(Singleton<ChatRoomSys>.Inst.blockPersonInfoAy[count].WarriorID);
		unit.LblBlockName.text = Singleton<ChatRoomSys>.Inst.blockPersonInfoAy[count].Name;
		unit.LblBlockLv.text = LV_STR + Singleton<ChatRoomSys>.Inst.blockPersonInfoAy[count].Lv.ToString();
		unit.LblStatus.text = GetIsOnlineStr(Singleton<ChatRoomSys>.Inst.blockPersonInfoAy[count].IsOnline);
		// The delete button passes the person's ManID, cast to int, to DelBlockPerson.
		GFunction.SetButtonListen(ref unit.DelBtn, Singleton<ChatRoomSys>.Inst.DelBlockPerson, (int)Singleton<ChatRoomSys>.Inst.blockPersonInfoAy[count].ManID);
	}

    public string GetIsOnlineStr(bool isOnline)
    {
        if (isOnline)
        {
            return GText.Get(220077);
        }
        else
        {
            return GText.Get(220078);
        }
    }
    
	/// <summary>
	/// Fills one row of the warrior tab. It gathers the player's owned warriors (the list is
	/// requested without the player), remembers each one's position in the full list, and wires
	/// each cell to send that position as a warrior message.
	/// </summary>
	public void ShowWarriorCell(int count, ref PostBoxUnit.SPostBoxUnit[] unit)
	{
		if (Singleton<GPlayerData>.Inst.GetWarriorCount() < 1)
		{
			return;
		}
		var mSortsWarriorList = new List<sSaveMan>();
		var checkWarriorType = new sWarriorType();
		// Both arrays are sized by WarriorNum but indexed by position in WarriorListAy, so that
		// list must not be longer than WarriorNum.
		var mWarriorSelectAy = new sSaveMan[Singleton<GPlayerData>.Inst.WarriorNum];
		Singleton<ChatRoomSys>.Inst.warriorSaveAy = new sSaveMan[Singleton<GPlayerData>.Inst.WarriorNum];

		var dictIdx = new Dictionary<sSaveMan, byte>();

		var WarriorListAy = Singleton<WarriorSys>.Inst.GetAllWarriorList(WarriorSys.ShowAptKind.All, WarriorSys.ShowKind.All, WarriorSys.OutListKind.NoPlayer);
		for (int i = 0; i < WarriorListAy.Length; i++)
		{
			if (Singleton<GPlayerData>.Inst.CheckHasWarrior(WarriorListAy[i]) == false)
			{
				continue;
			}
			mWarriorSelectAy[i] = Singleton<GPlayerData>.Inst.GetWarrior(WarriorListAy[i]);
			// warriorSaveAy is filled at the same position stored in dictIdx, so the warIdx sent
			// later indexes this array.
			Singleton<ChatRoomSys>.Inst.warriorSaveAy[i] = Singleton<GPlayerData>.Inst.GetWarrior(WarriorListAy[i]);
			mSortsWarriorList.Add(mWarriorSelectAy[i]);
			// Dictionary.Add throws on a repeated key, so two equal sSaveMan values in the list
			// would stop this loop.
			dictIdx.Add(mWarriorSelectAy[i], (byte)i);

		}

		// The click handlers read SenderName_Txt when clicked, so the name stored here is sent
		// unless something rewrites it first.
		Singleton<ChatRoomSys>.Inst.SenderName_Txt = inputNameField.text;
		int move = 0;

		for (int i = 0; i < unit.Length; i++)
		{
			// Cell position in the flat list: with 5 cells per row, row 2 cell 3 gives 2*5+3 = 13.
			move = count * unit.Length + i;
			if (move >= mSortsWarriorList.Count)
			{
				unit[i].ShowCell(false);
				continue;
			}

			var SaveID = mSortsWarriorList[move].ID;
			checkWarriorType = Singleton<GData>.Inst.GetWarriorData(SaveID);

			//(1)品質
			unit[i].ColorLv.gameObject.SetActive(true);
			// Rarity is shifted by one before it is turned into a quality icon.
			unit[i].ColorLv.overrideSprite = GFunction.GetColorLvIcon((byte)(checkWarriorType.Rarity+1));

			//(2)武將頭像
			unit[i].Icon.gameObject.SetActive(true);
			unit[i].Icon.overrideSprite = GFunction.GetWarriorIcon(checkWarriorType.ID);

			//(3)星等
			unit[i].StarLv.gameObject.SetActive(true);
			unit[i].StarLv.overrideSprite = GFunction.GetRankStarIcon(mSortsWarriorList[move].Rank);
			
			//(4)等級
			unit[i].WarriorLV.gameObject.SetActive(true);
			// The format string has no placeholder, so the extra 0 is ignored and level 12 shows
			// as "Lv.12".
			unit[i].WarriorLV.text = string.Format("Lv." + mSortsWarriorList[move].Level.Lv, 0);
			// Falls back to index 0 when the warrior was not recorded in dictIdx.
			byte warIdx=0;
			if(dictIdx.ContainsKey(mSortsWarriorList[move]))
		      warIdx = dictIdx[mSortsWarriorList[move]];

			unit[i].BtnPostBox.gameObject.SetActive(true);

			// Cells are recycled as the list scrolls, so old listeners are removed before the new
			// one is added.
			unit[i].BtnPostBox.onClick.RemoveAllListeners();
			var warInf = mSortsWarriorList[move];
			// warIdx is declared inside the loop, so each closure keeps its own value; curChannael
			// is read at click time.
			unit[i].BtnPostBox.onClick.AddListener(() => Singleton<ChatRoomSys>.Inst.SendWarriorChatMSG(curChannael, Singleton<ChatRoomSys>.Inst.otherManID, warIdx, Singleton<ChatRoomSys>.Inst.SenderName_Txt, true));
		}
	}

	/// <summary>
	/// Fills one row of the equip, piece or item tab from ChatRoomSys.itemAy, which
	/// RefreshPostBoxCell loads for the current tab before the scroll redraws.
	/// </summary>
	public void ShowItemCell(int count, ref PostBoxUnit.SPostBoxUnit[] unit, ChatRoomSys.EChatroom_PostBox curPost)
	{
		Singleton<ChatRoomSys>.Inst.SenderName_Txt = inputNameField.text;
		ushort itemID = 0;
		int move = 0;
		for (int i = 0; i < unit.Length; i++)
		{
			move = count * unit.Length + i;
			if (move >= Singleton<ChatRoomSys>.Inst.itemAy.Length)
			{
				unit[i].ShowCell(false);
				continue;
			}
			unit[i].BtnPostBox.gameObject.SetActive(true);
			itemID = Singleton<ChatRoomSys>.Inst.itemAy[move].RealIdx;
			// The bag item is looked up by RealIdx, and that item is what the click sends.
			var item = Singleton<GPlayerData>.Inst.GetBagItem(itemID);
			unit[i].BtnPostBox.onClick.RemoveAllListeners();
			unit[i].BtnPostBox.onClick.AddListener(() =>  Singleton<ChatRoomSys>.Inst.SendItemChatMSG(curChannael, Singleton<ChatRoomSys>.Inst.otherManID, item, Singleton<ChatRoomSys>.Inst.SenderName_Txt, true));

			unit[i].Icon.overrideSprite = GFunction.GetItemIcon(Singleton<ChatRoomSys>.Inst.itemAy[move].ID);
			// All three tabs show a quality frame; pieces also get the piece overlay, and items
			// choose their overlay by Kind.
			switch (curPost)
			{
				case ChatRoomSys.EChatroom_PostBox.Equip:
					unit[i].ColorLv.gameObject.SetActive(true);
					unit[i].ColorLv.overrideSprite = GFunction.GetColorLvIcon(Singleton<ChatRoomSys>.Inst.itemAy[move].ColorLv);
					break;
				case ChatRoomSys.EChatroom_PostBox.Piece:
					unit[i].MuitlImage.gameObject.SetActive(true);
					unit[i].MuitlImage.overrideSprite = MonoSingleton<UGUIManager>.Inst.GetSprite(PICNAME_PIECE);

					unit[i].ColorLv.gameObject.SetActive(true);
					unit[i].ColorLv.overrideSprite = GFunction.GetColorLvIcon(Singleton<ChatRoomSys>.Inst.itemAy[move].ColorLv);
					break;
				case ChatRoomSys.EChatroom_PostBox.Item:
					SetItemMuitlImage(Singleton<ChatRoomSys>.Inst.itemAy[move].Kind, ref unit[i]);

					unit[i].ColorLv.gameObject.SetActive(true);
					unit[i].ColorLv.overrideSprite = GFunction.GetColorLvIcon(Singleton<ChatRoomSys>.Inst.itemAy[move].ColorLv);
					break;
			}
		}
	}

	/// <summary>
	/// Only kinds 116 and 154 get an overlay, at 35 and 32 pixels square; any other kind hides it,
	/// so recycled cells do not keep a stale overlay.
	/// </summary>
	public void SetItemMuitlImage(byte MuitlKind, ref PostBoxUnit.SPostBoxUnit unit)
	{

		//潛規則: 此處只要一對卡用的物品, 就需要改成卡的對照碼
		//ex: 目前folder裡有 bk200 & bk198 兩個圖示,
		if (MuitlKind == 116)
		{
			unit.MuitlImage.gameObject.SetActive(true);
			unit.MuitlImage.overrideSprite = MonoSingleton<UGUIManager>.Inst.GetSprite(PICNAME_PIECE);
			unit.MuitlImage.GetComponent<RectTransform>().sizeDelta = new Vector2(35, 35);
		}
		else if (MuitlKind == 154)
		{
			unit.MuitlImage.gameObject.SetActive(true);
			unit.MuitlImage.overrideSprite = MonoSingleton<UGUIManager>.Inst.GetSprite(PICNAME_CARD);
			unit.MuitlImage.GetComponent<RectTransform>().sizeDelta = new Vector2(32, 32);
		}
		else
		{
			unit.MuitlImage.gameObject.SetActive(false);
		}
	}

	public void UpdateUnit(int count, ref PicBoxUnit.SPicBoxUnit[] unit)
	{
		if (count < 0)
		{
			return;
		}

		ShowPICCell(count, ref unit);
	}

	/// <summary>
	/// Emoticon numbers start at 1: with 7 per row, row 0 covers 1 to 7 and row 1 covers 8 to 14.
	/// Each cell's button passes its number to PostIconToInput.
	/// </summary>
	public void ShowPICCell(int count, ref PicBoxUnit.SPicBoxUnit[] unit)
	{
		int move = 0;
		for (int i = 1; i <= unit.Length; i++)
		{
			move = count * unit.Length + i;
			unit[i - 1].Icon.overrideSprite = MonoSingleton<UGUIManager>.Inst.GetSprite(string.Format(GConst.EMO_ICON_STR, move));
			GFunction.SetButtonListen(ref unit[i - 1].BtnPicBox, PostIconToInput, move);
			
		}
	}

	/// <summary>
	/// Appends a '#' code with at least two digits, for example 5 becomes "#05" and 12 "#12", to
	/// both the input field and its rich label so the two stay in step.
	/// </summary>
	public void PostIconToInput(int picID)
	{
		string picStr = string.Format("#{0:00}", picID);
		//將圖片丟到現在位置
		inputMSGField.text += picStr;
		lblInputMSGFieldTxt.text += picStr;

	}
	
	//系統訊息顯示
	public void ShowUnit(bool isShow, SystemMSGUnit.SSystemMSGUnit unit, int count)
	{
		unit.PnlSystem.SetActive(isShow);
		unit.LblSystem.gameObject.SetActive(isShow);
		//系統訊息寫死的各種處理
		if (isShow && Singleton<ChatRoomSys>.Inst.mChatRoomInfo.channel == 6)
		{
			unit.LblSystem.color = GColor.Game_Color_78; //颶風橘
			unit.PnlSystem.gameObject.SetActive(true);
			if (!string.IsNullOrEmpty(Singleton<ChatRoomSys>.Inst.mChatRoomInfo.senderSimpleInfo.Name))
			{
				unit.LblSystem.text = "[" + GText.GetRealString(Singleton<ChatRoomSys>.Inst.mChatRoomInfo.senderSimpleInfo.Name) + "] " + Singleton<ChatRoomSys>.Inst.mChatRoomInfo.chatMSG;
			}
			else
			{
				unit.LblSystem.text = Singleton<ChatRoomSys>.Inst.mChatRoomInfo.chatMSG;
			}
		}
	}

	/// <summary>
	/// Tweens the fill from 1 down to 0.4 over 1 second, restarting for each loop; 10 loops from
	/// SetRecordTxt span 10 seconds, the same 10 used by the countdown. On completion it kills the
	/// sequence and empties the fill.
	/// </summary>
	public void SetWavePicEffect(Image icon, int loop)
	{
		icon.fillAmount = 1f;
		recUISequence.Insert(0, DOTween.To(() => icon.fillAmount, (value) => { icon.fillAmount = value; }, 0.4f, 1f).SetEase(Ease.Linear).SetLoops(loop, LoopType.Restart).OnComplete(() => { recUISequence.Kill(); recUISequence = null; icon.fillAmount = 0f; }));
	}

	/// <summary>
	/// The setter writes 1 minus the tweened value, so the fill moves between 1 and 0.9 with a
	/// back-ease overshoot. The tween starts at count seconds, so row 3 begins 3 seconds after row
	/// 0.
	/// </summary>
	public void SetWaveChatMSGPicEffect(Image icon, int loop, int count)
	{
		icon.fillAmount = 0f;
		playWaveUISequence.Insert(count, DOTween.To(() => icon.fillAmount, (value) => { icon.fillAmount = 1 - value; }, 0.1f, 0.8f).SetEase(Ease.InOutBack).SetLoops(loop, LoopType.Restart).OnComplete(() => { playWaveUISequence.Kill(); playWaveUISequence = null; icon.fillAmount = 1f; }));
	}

	//聊天訊息顯示
	public void ShowUnit(bool isShow, ChatUnit.SChatUnit unit, int count)
	{
		unit.ChatObj.SetActive(isShow);
		unit.Btn.gameObject.SetActive(isShow);
		unit.LblContent.gameObject.SetActive(isShow);
		unit.LblName.gameObject.SetActive(isShow);
		unit.SpriteIcon.gameObject.SetActive(isShow);
		unit.SpriteChatBG.gameObject.SetActive(isShow);
		unit.BtnIcon.gameObject.SetActive(isShow);
		
		

		if (isShow)
		{
			//(1)取得訊息資料
			unit.LblContent.gameObject.SetActive(true);
			unit.SpriteChatBG.gameObject.SetActive(true);
			unit.BtnPlaySound.gameObject.SetActive(false);
			unit.LblContent.text = string.Empty;
			unit.BtnItemInfo.gameObject.SetActive(false);
			unit.SpriteChoose.gameObject.SetActive(false);

			// Defaults are reset for every kind because cells are reused; only the special kinds
			// turn the outline and info button back on.
			unit.LblContent.color = GColor.BubbleBrown;
			unit.LblContent.GetComponent<Outline>().enabled = false;
			switch (((EMessageKind)Singleton<ChatRoomSys>.Inst.mChatRoomInfo.kind))
			{
				case EMessageKind.Text:
					unit.LblContent.text = Singleton<ChatRoomSys>.Inst.GetPicStr(Singleton<ChatRoomSys>.Inst.mChatRoomInfo.chatMSG);
					break;
				case EMessageKind.Audio:
                    //語音處理
                    unit.LblContent.text = Singleton<ChatRoomSys>.Inst.mChatRoomInfo.chatMSG;
					unit.BtnPlaySound.gameObject.SetActive(true);
					unit.BtnPlaySound.onClick.RemoveAllListeners();
                    unit.SpriteSoundIcon.fillAmount = 1;
					ChatUnit.SChatUnit tmpUnit = unit;
					// On click, the row's voice message is marked read, its new-voice dot is
					// hidden and playback starts for this row index.
					unit.BtnPlaySound.onClick.AddListener(() =>
                    {
						tmpSource = tmpUnit.AudioSourcePlaySound;
						//語音訊息聽過之後消除紅點
						Singleton<ChatRoomSys>.Inst.SetReadWaveMsg(Singleton<ChatRoomSys>.Inst.mChatRoomInfo, count);

						tmpUnit.SpriteNewSound.gameObject.SetActive(false);
						
						CoroutineMgr.StartCoroutineEx(PlaySound(count));
                       
					});
					// Unheard voice messages animate their icon for 3 loops and show the new dot.
					if (Singleton<ChatRoomSys>.Inst.mChatRoomInfo.isNewWaveMsg)
					{
						SetWaveChatMSGPicEffect(unit.SpriteSoundIcon, 3, count);
						unit.SpriteNewSound.gameObject.SetActive(true);
					}
					else
					{
						unit.SpriteNewSound.gameObject.SetActive(false);
					}

					// Auto-play happens only in the merged view for unheard messages, when the
					// play toggle for the message's channel is on, or toggle 0 is on.
					if (curChannael == 100 && togglePlayChamnnelAy[Singleton<ChatRoomSys>.Inst.mChatRoomInfo.channel].isOn && Singleton<ChatRoomSys>.Inst.mChatRoomInfo.isNewWaveMsg)
					{
						tmpSource = unit.AudioSourcePlaySound;

						//語音訊息聽過之後消除紅點
						Singleton<ChatRoomSys>.Inst.SetReadWaveMsg(Singleton<ChatRoomSys>.Inst.mChatRoomInfo, count);
						unit.SpriteNewSound.gameObject.SetActive(false);
						CoroutineMgr.StartCoroutineEx(PlaySound(count));
					}
					else if (curChannael == 100 && togglePlayChamnnelAy[0].isOn && Singleton<ChatRoomSys>.Inst.mChatRoomInfo.isNewWaveMsg)
					{
						tmpSource = unit.AudioSourcePlaySound;
						//語音訊息聽過之後消除紅點
						Singleton<ChatRoomSys>.Inst.SetReadWaveMsg(Singleton<ChatRoomSys>.Inst.mChatRoomInfo, count);
						unit.SpriteNewSound.gameObject.SetActive(false);
						CoroutineMgr.StartCoroutineEx(PlaySound(count));
					}
					// The row's AudioSource is switched off after it is handed over; playback goes
					// through tmpSource.
					unit.AudioSourcePlaySound.enabled = false;
					// RecSec is static, so it holds the length of the last voice row drawn.
					WaveManager.RecSec = WaveManager.GetRecSec(Singleton<ChatRoomSys>.Inst.mChatRoomInfo.audioLen);
					unit.LblPlaySound.text = string.Format(GText.Get(21659), WaveManager.RecSec);
					break;
				case EMessageKind.ItemHint:
					// Item messages take the item's quality color, an outline, and an info button
					// that opens the item hint for this row.
					unit.LblContent.color = GColor.GetColorLv(Singleton<GData>.Inst.GetItemType(Singleton<ChatRoomSys>.Inst.mChatRoomInfo.itemData.ID).ColorLv);
					unit.LblContent.text = Singleton<ChatRoomSys>.Inst.mChatRoomInfo.chatMSG;
					unit.LblContent.GetComponent<Outline>().enabled = true;
					unit.BtnItemInfo.gameObject.SetActive(true);

					GFunction.SetButtonListen(ref (unit.BtnItemInfo), OpenItemHint, count);
					break;
				case EMessageKind.Auction:
					//此處需要組字串
					unit.LblContent.text = string.Format(GText.Get(28106), GText.Get(Singleton<GData>.Inst.GetItemType(Singleton<ChatRoomSys>.Inst.mChatRoomInfo.AuctionData.ItemData.ID).Name), Singleton<ChatRoomSys>.Inst.mChatRoomInfo.AuctionData.Price);
					unit.LblContent.GetComponent<Outline>().enabled = true;
					unit.BtnItemInfo.gameObject.SetActive(true);

					GFunction.SetButtonListen(ref (unit.BtnItemInfo), OpenAuction, count);
					break;
				case EMessageKind.WarriorInfo:
					 var tmpWar = Singleton<GData>.Inst.GetWarriorData(Singleton<ChatRoomSys>.Inst.mChatRoomInfo.warShowInfo.SaveMan.ID);
					unit.LblContent.color = GFunction.GetWarColorLv(tmpWar.Rarity);
					unit.LblContent.text = Singleton<ChatRoomSys>.Inst.mChatRoomInfo.chatMSG;
					unit.LblContent.GetComponent<Outline>().enabled = true;
					unit.BtnItemInfo.gameObject.SetActive(true);

                    GFunction.SetButtonListen(ref (unit.BtnItemInfo), OpenWarriorInfo, count);
					break;
				case EMessageKind.Faction:
					unit.LblContent.text = Singleton<ChatRoomSys>.Inst.GetPicStr(Singleton<ChatRoomSys>.Inst.mChatRoomInfo.chatMSG);
					unit.BtnItemInfo.gameObject.SetActive(true);
					GFunction.SetButtonListen(ref (unit.BtnItemInfo), OpenFaction, count);
					break;
				case EMessageKind.InviteTeam:
					unit.LblContent.text = Singleton<ChatRoomSys>.Inst.GetPicStr(Singleton<ChatRoomSys>.Inst.mChatRoomInfo.chatMSG);
					unit.BtnItemInfo.gameObject.SetActive(true);
					GFunction.SetButtonListen(ref (unit.BtnItemInfo), OpenInviteTeam, count);
					break;
				
			}

			//Name
			string playerName = GText.GetRealString(Singleton<ChatRoomSys>.Inst.mChatRoomInfo.senderSimpleInfo.Name);
			// In the merged view the channel tag goes before the name for the player's own
			// messages and after it for other senders.
			if (curChannael == 100)
			{
				//(6)聊天名稱
				if (Singleton<ChatRoomSys>.Inst.mChatRoomInfo.senderSimpleInfo.ManID == Singleton<GPlayerData>.Inst.ManID)
				{
					unit.LblName.text = GFunction.GetColorChannelName(Singleton<ChatRoomSys>.Inst.mChatRoomInfo.channel) + GFunction.GetColorCampKindName(Singleton<ChatRoomSys>.Inst.mChatRoomInfo.senderSimpleInfo.CampKind, playerName, true);
				}
				else
				{
					unit.LblName.text = GFunction.GetColorCampKindName(Singleton<ChatRoomSys>.Inst.mChatRoomInfo.senderSimpleInfo.CampKind, playerName, true) + GFunction.GetColorChannelName(Singleton<ChatRoomSys>.Inst.mChatRoomInfo.channel);
				}                
			}
            else
            {
                unit.LblName.text = GFunction.GetColorCampKindName(Singleton<ChatRoomSys>.Inst.mChatRoomInfo.senderSimpleInfo.CampKind, playerName, true);
            }

			if (curChannael != 100)
			{
				// In a private conversation the sender icon button is hidden.
				if (Singleton<ChatRoomSys>.Inst.mChatRoomInfo.channel == 5)//(1)私人頻道 清掉頭像
				{
					unit.BtnIcon.gameObject.SetActive(false);
				}
				else//(2)其他頻道 還原頭像
				{
					unit.SpriteChatBG.gameObject.SetActive(isShowUnit);
					//(4)顯示對方武將
					if (Singleton<ChatRoomSys>.Inst.mChatRoomInfo.senderSimpleInfo.WarriorID == 0)
					{
						// A WarriorID of 0 is replaced by Sex + 1 with EvoLevel 1, for example Sex
						// 1 gives 2; the substitute is written back into mChatRoomInfo.
						Singleton<ChatRoomSys>.Inst.mChatRoomInfo.senderSimpleInfo.WarriorID = (ushort)(Singleton<ChatRoomSys>.Inst.mChatRoomInfo.senderSimpleInfo.Sex + 1);
						Singleton<ChatRoomSys>.Inst.mChatRoomInfo.senderSimpleInfo.EvoLevel = 1;
					}
					unit.SpriteIcon.overrideSprite = GFunction.GetWarriorIcon(Singleton<ChatRoomSys>.Inst.mChatRoomInfo.senderSimpleInfo.WarriorID, Singleton<ChatRoomSys>.Inst.mChatRoomInfo.senderSimpleInfo.EvoLevel);
				}
			}
			else
			{
				unit.SpriteChatBG.gameObject.SetActive(isShowUnit);
				//(4)顯示對方武將
				if (Singleton<ChatRoomSys>.Inst.mChatRoomInfo.senderSimpleInfo.WarriorID == 0)
				{
					Singleton<ChatRoomSys>.Inst.mChatRoomInfo.senderSimpleInfo.WarriorID = (ushort)(Singleton<ChatRoomSys>.Inst.mChatRoomInfo.senderSimpleInfo.Sex + 1);
					Singleton<ChatRoomSys>.Inst.mChatRoomInfo.senderSimpleInfo.EvoLevel = 1;
				}
				unit.SpriteIcon.overrideSprite = GFunction.GetWarriorIcon(Singleton<ChatRoomSys>.Inst.mChatRoomInfo.senderSimpleInfo.WarriorID, Singleton<ChatRoomSys>.Inst.mChatRoomInfo.senderSimpleInfo.EvoLevel);
			}

			//(3)時間
			unit.LblTime.text = Singleton<ChatRoomSys>.Inst.mChatRoomInfo.GetMSGTime.ToString(MSG_TIME);

			GFunction.SetVipNameColor(Singleton<ChatRoomSys>.Inst.mChatRoomInfo.senderSimpleInfo.VIPLV, unit.LblVIPLV);
			if (Singleton<ChatRoomSys>.Inst.mChatRoomInfo.senderSimpleInfo.VIPLV > 0)
			{
				unit.LblVIPLV.text = "VIP" + Singleton<ChatRoomSys>.Inst.mChatRoomInfo.senderSimpleInfo.VIPLV.ToString();
			}
			else
			{
				unit.LblVIPLV.text = string.Empty;
			}

            

			// Records from channel 6 keep only the name line; bubble, icon, time and selection are
			// hidden.
			if (Singleton<ChatRoomSys>.Inst.mChatRoomInfo.channel == 6)
			{
				unit.LblContent.gameObject.SetActive(false);
				unit.SpriteChatBG.gameObject.SetActive(false);
				unit.BtnIcon.gameObject.SetActive(false);
				unit.LblTime.gameObject.SetActive(false);
				unit.SpriteChoose.gameObject.SetActive(false);
			}

			// Layout runs last because it measures the text set above.
			SetChatItemForm(ref unit, unit.LblContent.text.Length);
            // The icon button passes the row index to GetFriendInfo.
            GFunction.SetButtonListen(ref (unit.BtnIcon), Singleton<ChatRoomSys>.Inst.GetFriendInfo, count);
		}
	}


	#region 點選特殊物品出現的CALLBACK
    /// <summary>
    /// Handles the invite button on a row: it finds the record in the merged or per-channel list,
    /// ignores the player's own invites, stores the sender as otherManID and looks up the sender's
    /// team leader scene. Both inviteMode branches make that same call.
    /// </summary>
    public void OpenInviteTeam(int count)
    {
		byte inviteMode;
		if (curChannael == 100)
		{
			inviteMode = Singleton<ChatRoomSys>.Inst.mAllChannelList[count].inviteMode;
			if (Singleton<ChatRoomSys>.Inst.mAllChannelList[count].SenderID == Singleton<GPlayerData>.Inst.ManID)
			{
				return;
			}
			Singleton<ChatRoomSys>.Inst.otherManID = Singleton<ChatRoomSys>.Inst.mAllChannelList[count].SenderID;
			if (inviteMode == 1)
			{
				Singleton<TeamMemberSys>.Inst.SearchTeamLeaderScene(Singleton<ChatRoomSys>.Inst.otherManID, Singleton<ChatRoomSys>.Inst.mAllChannelList[count].senderSimpleInfo.Name);
			}
			else
			{
				Singleton<TeamMemberSys>.Inst.SearchTeamLeaderScene(Singleton<ChatRoomSys>.Inst.otherManID, Singleton<ChatRoomSys>.Inst.mAllChannelList[count].senderSimpleInfo.Name);
			}
			return;
		}
		else if (curChannael > Singleton<ChatRoomSys>.Inst.mChatRoomInfoListAy.Length)
		{
			return;
		}
		inviteMode = Singleton<ChatRoomSys>.Inst.mChatRoomInfoListAy[curChannael][count].inviteMode;

		if (Singleton<ChatRoomSys>.Inst.mChatRoomInfoListAy[curChannael][count].SenderID == Singleton<GPlayerData>.Inst.ManID)
		{
			return;
		}
		Singleton<ChatRoomSys>.Inst.otherManID = Singleton<ChatRoomSys>.Inst.mChatRoomInfoListAy[curChannael][count].SenderID;
		if (inviteMode == 1)
		{
			Singleton<TeamMemberSys>.Inst.SearchTeamLeaderScene(Singleton<ChatRoomSys>.Inst.otherManID, Singleton<ChatRoomSys>.Inst.mChatRoomInfoListAy[curChannael][count].senderSimpleInfo.Name);
		}
		else
		{
			Singleton<TeamMemberSys>.Inst.SearchTeamLeaderScene(Singleton<ChatRoomSys>.Inst.otherManID, Singleton<ChatRoomSys>.Inst.mChatRoomInfoListAy[curChannael][count].senderSimpleInfo.Name);
		}


    }

    /// <summary>
    /// A factionID of 0 means the message carries no faction, so nothing is queried; otherwise the
    /// ID is sent as text with mode 1.
    /// </summary>
    public void OpenFaction(int count)
    {
		int factionID;
		if (curChannael == 100)
		{
			factionID = Singleton<ChatRoomSys>.Inst.mAllChannelList[count].factionID;
			if (factionID == 0)
			{
				return;
			}

			Singleton<FactionSys>.Inst.SendInquiryFaction(1, factionID.ToString());
			return;
		}
		else if (curChannael > Singleton<ChatRoomSys>.Inst.mChatRoomInfoListAy.Length)
		{
			return;
		}
		factionID = Singleton<ChatRoomSys>.Inst.mChatRoomInfoListAy[curChannael][count].factionID;
		if (factionID == 0)
		{
			return;
		}
		
		Singleton<FactionSys>.Inst.SendInquiryFaction(1, factionID.ToString());
    }

    /// <summary>
    /// Reads the item from the row's record, in the same list the row was drawn from, and shows its
    /// hint.
    /// </summary>
    public void OpenItemHint(int count)
	{
		sSaveItem tmpData;
		if (curChannael == 100)
		{
			tmpData = Singleton<ChatRoomSys>.Inst.mAllChannelList[count].itemData;
			GFunction.ItemHint(tmpData);
			return;
		}
		else if (curChannael > Singleton<ChatRoomSys>.Inst.mChatRoomInfoListAy.Length)
		{
			return;
		}

		tmpData = Singleton<ChatRoomSys>.Inst.mChatRoomInfoListAy[curChannael][count].itemData;
		GFunction.ItemHint(tmpData);
	}

	/// <summary>
	/// Opens the auction UI in Fair mode with the row's auction data.
	/// </summary>
	public void OpenAuction(int count)
    {
		sAuctionData tmpAction;
		if (curChannael == 100)
		{
			tmpAction = Singleton<ChatRoomSys>.Inst.mAllChannelList[count].AuctionData;
			Singleton<AuctionSys>.Inst.OpenUI(AuctionSys.eAuction.Fair, tmpAction);
			return;
		}
		else if (curChannael > Singleton<ChatRoomSys>.Inst.mChatRoomInfoListAy.Length)
		{
			return;
		}

		tmpAction = Singleton<ChatRoomSys>.Inst.mChatRoomInfoListAy[curChannael][count].AuctionData;
		Singleton<AuctionSys>.Inst.OpenUI(AuctionSys.eAuction.Fair, tmpAction);
	}

	public void OpenWarriorInfo(int count)
    {
		sWarShowInfo tmpWarShow;
		if (curChannael == 100)
		{
            tmpWarShow = Singleton<ChatRoomSys>.Inst.mAllChannelList[count].warShowInfo;
            GFunction.OpenSimpleWarriorUI(tmpWarShow);
            return;
        }
		else if (curChannael > Singleton<ChatRoomSys>.Inst.mChatRoomInfoListAy.Length)
		{
			return;
		}

		tmpWarShow = Singleton<ChatRoomSys>.Inst.mChatRoomInfoListAy[curChannael][count].warShowInfo;
        GFunction.OpenSimpleWarriorUI(tmpWarShow);
	}
    #endregion

	/// <summary>
	/// Loads the row's voice file for its sender, waits for that coroutine to finish, then plays
	/// ChatRoomSys.Mp3Info on tmpSource. Channels above the list-array length stop without playing.
	/// </summary>
	public IEnumerator PlaySound(int count)
	{
		string audioName = string.Empty;
		if (curChannael == 100)
		{
			audioName = Singleton<ChatRoomSys>.Inst.mAllChannelList[count].audioFileNameStr;
			uint manId = Singleton<ChatRoomSys>.Inst.mAllChannelList[count].SenderID;
			yield return CoroutineMgr.StartCoroutineEx(Singleton<ChatRoomSys>.Inst.LoadSound(audioName, manId)).coroutine;
			Singleton<ChatRoomSys>.Inst.PlaySound(ChatRoomSys.Mp3Info, count, tmpSource);
		}
		else if (curChannael > Singleton<ChatRoomSys>.Inst.mChatRoomInfoListAy.Length)
		{
			yield break;
		}
		else
		{
			audioName = Singleton<ChatRoomSys>.Inst.mChatRoomInfoListAy[curChannael][count].audioFileNameStr;

			uint manId = Singleton<ChatRoomSys>.Inst.mChatRoomInfoListAy[curChannael][count].SenderID;
			yield return CoroutineMgr.StartCoroutineEx(Singleton<ChatRoomSys>.Inst.LoadSound(audioName, manId)).coroutine;
			Singleton<ChatRoomSys>.Inst.PlaySound(ChatRoomSys.Mp3Info, count, tmpSource);
		}
	}


	/// <summary>
	/// Sets up the bubble for the current record. Own messages keep zero rotation and a tinted
	/// bubble; other senders' parts are turned about the Y axis to mirror them. Width comes from
	/// the text's preferred width and also sets the line and content sizes.
	/// </summary>
	public void SetChatItemForm(ref ChatUnit.SChatUnit unit, int len)
    {
        //預設
        unit.SpriteChatBG.transform.localRotation = new Quaternion(0, 0, 0, 0);
        unit.LblContent.transform.localRotation = new Quaternion(0, 0, 0, 0);
        unit.LblTime.transform.localRotation = new Quaternion(0, 0, 0, 0);
        unit.LblName.transform.localRotation = new Quaternion(0, 0, 0, 0);
        unit.LblContent.alignment = TextAnchor.MiddleLeft;

		// The sender test uses mChatRoomInfo, so this must run while the same record is still
		// loaded.
		if (Singleton<ChatRoomSys>.Inst.mChatRoomInfo.SenderID == Singleton<GPlayerData>.Inst.ManID)
		{
            unit.BtnIcon.gameObject.SetActive(false);
            unit.SpriteChatBG.transform.localRotation = new Quaternion(0f, 0f, 0f, 0f);
            unit.LblContent.transform.localRotation = new Quaternion(0f, 0f, 0f, 0f);
            unit.LblTime.transform.localRotation = new Quaternion(0f, 0f, 0f, 0f);
            unit.LblName.transform.localRotation = new Quaternion(0f, 0f, 0f, 0f);
            //btn
            unit.BtnItemInfo.transform.localRotation = new Quaternion(0f, 0f, 0f, 0f);
            unit.BtnPlaySound.transform.localRotation = new Quaternion(0f, 0f, 0f, 0f);
            unit.SpritePlaySound.transform.localRotation  = new Quaternion(0, 0, 0, 0);
            unit.LblContent.alignment = TextAnchor.MiddleLeft;
            unit.LblName.alignment = TextAnchor.MiddleRight;
            unit.SpriteChatBG.color = GRAY_CHATMSG_COLOR;
			
		}
		else
		{

            unit.SpriteChatBG.transform.localRotation = new Quaternion(0, 180, 0, 0);
            unit.LblContent.transform.localRotation = new Quaternion(0, 180, 0, 0);
            unit.LblTime.transform.localRotation = new Quaternion(0, 180, 0, 0);
            unit.LblName.transform.localRotation = new Quaternion(0, 180, 0, 0);
            //btn
            unit.BtnItemInfo.transform.localRotation = new Quaternion(0, 180, 0, 0);
            unit.BtnPlaySound.transform.localRotation = new Quaternion(0, 180, 0, 0); 
            unit.SpritePlaySound.transform.localRotation = new Quaternion(0, 180, 0, 0); 
            unit.LblContent.alignment = TextAnchor.MiddleLeft;
            unit.LblName.alignment = TextAnchor.MiddleLeft;
            unit.SpriteChatBG.color = Color.white;
		}

        float tmpW = unit.LblContent.preferredWidth;
        // Width is clamped to 310–400: a preferred width of 250 becomes 310, and 520 becomes 400.
        if (tmpW < 310) { tmpW = 310; }
        if (tmpW >= 400) { tmpW = 400; }
        // Private rows are offset within a 410-wide area and others within 590. At width 310:
        // private own 150, private other -125; elsewhere own 140, other -140.
        if (curChannael == 5)
		{
			if (Singleton<ChatRoomSys>.Inst.mChatRoomInfo.SenderID == Singleton<GPlayerData>.Inst.ManID)
			{
				unit.PnlChat.transform.localPosition = new Vector3((-(tmpW) + 410)/2 + 100, -10, 0);
			}
			else
			{
				unit.PnlChat.transform.localPosition = new Vector3(((tmpW) - 410) / 2 - 75, -10, 0);
			}
		}
		else
		{
			if (Singleton<ChatRoomSys>.Inst.mChatRoomInfo.SenderID == Singleton<GPlayerData>.Inst.ManID)
			{
				unit.PnlChat.transform.localPosition = new Vector3((-(tmpW) + 590)/2, -10, 0);
			}
			else
			{
				unit.PnlChat.transform.localPosition = new Vector3(((tmpW) - 590)/2, -10, 0);
			}
		}
		unit.SpriteChatBG.rectTransform.sizeDelta = new Vector2(tmpW, 80);
		unit.SpriteLine.rectTransform.sizeDelta = new Vector2(tmpW, 3);
		// The label is 40 narrower than the bubble, for example 270 inside a 310 bubble.
		unit.LblContent.rectTransform.sizeDelta = new Vector2(tmpW - 40, 40);
	}

	//顯示個人聊天情報
	public void ShowPnlPrivateInfo(bool isShow, ref PrivateChatUnit.SPrivateChatUnit unit)
	{
		unit.PnlPrivateInfo.gameObject.SetActive(isShow);
		spriteClosePrivateInfoBG.gameObject.SetActive(isShow);
		spriteBlockPrivateInfoBG.gameObject.SetActive(isShow);
		if (isShow)
		{
			GFunction.SetButtonListen(ref (spriteClosePrivateInfoBG), ClosePnlPrivateInfo);
		}
	}
	//關掉個人聊天情報
	public void ClosePnlPrivateInfo()
	{
		showPnlInfo = false;
		spriteClosePrivateInfoBG.gameObject.SetActive(showPnlInfo);
		spriteBlockPrivateInfoBG.gameObject.SetActive(showPnlInfo);
		RefreshCell();
	}
	
	/// <summary>
	/// Scroll callback for the private partner list: skipped while the panel is hidden. With no
	/// partners the row is hidden, and a single partner with nothing picked becomes the selection.
	/// </summary>
	public void UpdateUnit(int count, ref PrivateChatUnit.SPrivateChatUnit unit)
	{
		if (count < 0)
		{
			return;
		}
		if (!pnlPrivate.activeInHierarchy)
		{
			return;
		}
        

		isShowUnit = true;
		num = Singleton<ChatRoomSys>.Inst.GetPrivatePersonCount();
		if (num <= 0)
		{
			isShowUnit = false;
			ShowPrivateUnit(isShowUnit, unit, count);
			return;
		}
		//只有一個聊天人的時候就指定為他
		if (num == 1 && curPersonIndex == 255)
		{
			curPersonIndex = 0;
			Singleton<ChatRoomSys>.Inst.selPersonIndex = 0;
		}
		// Rows are drawn only when ChatRoomSys has at least one other person's ID.
		if (Singleton<ChatRoomSys>.Inst.otherManIDList.Count > 0)
		{
			ShowPrivateUnit(isShowUnit, unit, count);
		}
		
	}

	/// <summary>
	/// Returns the cached info for checkid when present, otherwise the passed info unchanged.
	/// </summary>
	public sSimpleInfo CheckPrivateInfo(uint checkid, sSimpleInfo info)
	{
		if (Singleton<ChatRoomSys>.Inst.mHasGetOtherManSimpleInfoDic.ContainsKey(checkid))
		{
			Singleton<ChatRoomSys>.Inst.mHasGetOtherManSimpleInfoDic.TryGetValue(checkid, out info);
		}
		
		return info;
	}

    
	#endregion //聊天室参数类and脚本声明区

    #region 聯動

    #region 刷新
    /// <summary>
    /// Re-applies the layout for the current channel and redraws the lists. Nothing happens while
    /// the full panel is hidden.
    /// </summary>
    public void RefreshChannel()
    {
        if (!pnlChatUI.gameObject.activeInHierarchy)
        {
            return;
        }

        //防呆: 系統頻道不讓使用者亂用
        spriteDragPanel.raycastTarget = true;

        switch ((EMessageType)curChannael)
        {
            case EMessageType.System:
                // The system channel switches off raycasts on the drag panel and hides input;
                // private shows the name field and partner list.
                spriteDragPanel.raycastTarget = false;
                ShowInput(false);
                ShowPrivatePnl(false);
                lblChennelTitle.text = GFunction.GetChannelName(6);
                break;
            case EMessageType.Private:
                ShowInput(true);
                ShowPrivatePnl(true);
                lblChennelTitle.text = GFunction.GetChannelName(5);
                break;
            default:
                ShowInput(true);
                ShowPrivatePnl(false);
                break;
        }

        var tmpChannael = curChannael;
        // A 0 would be labelled and colored as channel 1.
        if (curChannael == 0)
        {
            tmpChannael = 1;
        }
        lblCurChannelTxt.text = GFunction.GetChannelName(tmpChannael);
        lblCurChannelTxt.color = GColor.GetColorChannel(tmpChannael);
        
        // Red hints are cleared before the cells redraw, so the channel being viewed no longer
        // shows a dot.
        SetChannealRedHint(curChannael);

        SetSoundMode(ChatRoomSys.curAudioStatus);

        RefreshCell();

    }

    /// <summary>
    /// Returns to the first page, then sizes the list to the current source; in private view an
    /// unset selection becomes index 0 first.
    /// </summary>
    public void RefreshChatCell()
    {
        if (!ChatSCRsys.gameObject.activeInHierarchy)
        {
            return;
        }
        ChatSCRsys.ResetPage();
        if (curChannael == 100)
        {
            ChatSCRsys.CommonExpand(Singleton<ChatRoomSys>.Inst.mAllChannelList.Count);
            ChatSCRsys.RefreshData();
        }
        else if (curChannael == 5)
        {
			if (Singleton<ChatRoomSys>.Inst.selPersonIndex == 255)
			{
				Singleton<ChatRoomSys>.Inst.selPersonIndex = 0;
			}
			ChatSCRsys.CommonExpand(Singleton<ChatRoomSys>.Inst.GetPrivateInfoCount(Singleton<ChatRoomSys>.Inst.selPersonIndex));

			ChatSCRsys.RefreshData();
		}
        else
        {
            ChatSCRsys.CommonExpand(Singleton<ChatRoomSys>.Inst.GetChatRoomInfoCount(curChannael));
            ChatSCRsys.RefreshData();
        } 
    }

	/// <summary>
	/// Loads the selected partner's info, fills the name field once if it is empty, re-resolves the
	/// selection from selPersonID, then sizes the partner list.
	/// </summary>
	public void RefresPrivateCell()
	{
		if (!PrivateChatSCRsys.gameObject.activeInHierarchy)
		{
			return;
		}
		
		var privatePersonNum = Singleton<ChatRoomSys>.Inst.GetPrivatePersonCount();
		//(1)對話內容
		if (privatePersonNum > 0)
		{
			//(2)顯示個人對話情報簡表
			if (Singleton<ChatRoomSys>.Inst.GetPrivatePersonCount() >= Singleton<ChatRoomSys>.Inst.selPersonIndex)
			{
				// The selected index is compared with the partner count before the info request.
				Singleton<ChatRoomSys>.Inst.GetPrivateInfo(Singleton<ChatRoomSys>.Inst.selPersonIndex);
			}
			
			//只作一次
			if (string.IsNullOrEmpty(inputNameField.text))
			{
				//不能直接改inputNameField.text 否則沒有上token
				//因為顯示的名字不一定是sendername_txt
				//所以要重新取info name
				if (Singleton<ChatRoomSys>.Inst.selPersonID == 0)
				{
					Singleton<ChatRoomSys>.Inst.selPersonID = Singleton<ChatRoomSys>.Inst.otherManID;
				}
				// Last() throws on an empty list, so the selected partner must have at least one
				// message here; CheckInfo picks the partner's side from the last message.
				var tmpPersonInfo = Singleton<ChatRoomSys>.Inst.CheckInfo(Singleton<ChatRoomSys>.Inst.mPrivateChatInfoListAy[Singleton<ChatRoomSys>.Inst.selPersonIndex].Last().senderSimpleInfo, Singleton<ChatRoomSys>.Inst.mPrivateChatInfoListAy[Singleton<ChatRoomSys>.Inst.selPersonIndex].Last().geterSimpleInfo);
                inputNameField.text = tmpPersonInfo.Name;
				Singleton<ChatRoomSys>.Inst.SenderName_Txt = inputNameField.text;
			}
			Singleton<ChatRoomSys>.Inst.selPersonIndex = Singleton<ChatRoomSys>.Inst.GetSelPersonIdx(Singleton<ChatRoomSys>.Inst.selPersonID);
			PrivateChatSCRsys.CommonExpand(Singleton<ChatRoomSys>.Inst.GetPrivatePersonCount());
		}
		PrivateChatSCRsys.RefreshData();
	}

	/// <summary>
	/// Only the system channel resets and resizes the list; other channels just redraw it.
	/// </summary>
	public void RefresSystemMSGCell()
    {
		if (!SystemMSGSCRsys.gameObject.activeInHierarchy)
		{
			return;
		}
		if (curChannael == 6)
		{
			SystemMSGSCRsys.ResetPage();
			SystemMSGSCRsys.CommonExpand(Singleton<ChatRoomSys>.Inst.GetChatRoomInfoCount(curChannael));
		}
		SystemMSGSCRsys.RefreshData();
	}

	public void RefreshPostBoxCell()
    {
		if (!PostBoxSCRsys.gameObject.activeInHierarchy)
		{
			return;
		}
		// itemAy is reloaded for the current tab before sizing, and ShowItemCell reads it.
		Singleton<ChatRoomSys>.Inst.GetPostItemData(ChatRoomSys.curPostBox);
		if (ChatRoomSys.curPostBox == ChatRoomSys.EChatroom_PostBox.Warrior)
		{
			//需要把自己帶的排掉
			PostBoxSCRsys.OneRowMuitItemExpand(5, (Singleton<GPlayerData>.Inst.GetWarriorCount() - 1));
		}
		else
		{
			// Five cells per row; the warrior tab subtracts one, so 12 warriors give 11 entries.
			PostBoxSCRsys.OneRowMuitItemExpand(5, Singleton<ChatRoomSys>.Inst.itemAy.Length);
		}
		PostBoxSCRsys.RefreshData();
	}

	public void RefreshPicBoxCell()
	{
		if (!PicBoxSCRsys.gameObject.activeInHierarchy)
		{
			return;
		}
		// 21 emoticons at 7 per row, numbered from 1 in ShowPICCell.
		PicBoxSCRsys.OneRowMuitItemExpand(7, 21);
		PicBoxSCRsys.RefreshData();
	}

	/// <summary>
	/// Switches the blocked list on when anyone is blocked (it never switches it off here), sizes
	/// it, and shows the empty label when nobody is blocked.
	/// </summary>
	public void RefreshBlockCell()
	{
        if(Singleton<ChatRoomSys>.Inst.chatSettingData.blockPersonList.Count > 0)
        {
            BlockSCRsys.gameObject.SetActive(true);
        }
        if (!BlockSCRsys.gameObject.activeInHierarchy)
		{
			return;
		}
		BlockSCRsys.CommonExpand(Singleton<ChatRoomSys>.Inst.chatSettingData.blockPersonList.Count);
		hasBlockPerson = (Singleton<ChatRoomSys>.Inst.chatSettingData.blockPersonList.Count > 0) ? true : false;
		lblSettingNoInfo.gameObject.SetActive(!hasBlockPerson);
		BlockSCRsys.RefreshData();
    }

    /// <summary>
    /// Redraws the chat, private, system and post-box lists; each one returns early if its list is
    /// hidden.
    /// </summary>
    public void RefreshCell()
    {
        RefreshChatCell();
		RefresPrivateCell();
		RefresSystemMSGCell();
		RefreshPostBoxCell();
    }
    #endregion

    //簡易型UI
    public void ShowSimplePnl(sChatRoomInfo info, Color msgColor)
    {
		var tmpName = GText.GetRealString(info.senderSimpleInfo.Name);
        if (btnSimpleUI != null)
        {
            lblChatName.text = tmpName;
            if (info.senderSimpleInfo.CampKind == 1)
            {
                oriT2 = GColor.Game_Color_71; //红
            }
            else if (info.senderSimpleInfo.CampKind == 2)// blue
            {
                oriT2 = GColor.Game_Color_51;
            }
            else
            {
                oriT2 = Color.white;
            }
              
            lblChatName.color = oriT2;
            spriteSimpleUIBG.color = oriS1;
            spriteSimpleUITitleBG.color = oriS2;
            
            lblChatChannel.color = GColor.GetColorChannel(info.channel);
            lblChatName.color = oriT2;
            lblChatItem.color = msgColor;
            lblChatItem.gameObject.SetActive(true);



            btnSimpleUI.gameObject.SetActive(true);

            if (simpleUISequence != null)
            {
                simpleUISequence.Kill();
                simpleUISequence = null;
            }
     
            simpleUISequence = DOTween.Sequence().OnKill(() => { spriteSimpleUIBG.color = oriS1; spriteSimpleUITitleBG.color = oriS2; lblChatChannel.color = GColor.GetColorChannel(info.channel); lblChatName.color = oriT2;  lblChatItem.color = msgColor; lblChatItem.gameObject.SetActive(true); });
            simpleUISequence.AppendInterval(SHOW_UI_SIMPLE_TIME + FADE_OUT_SIMPLE_TIME);
        }
    }

    //私人聊天
    public void ShowPrivateUnit(bool Show, PrivateChatUnit.SPrivateChatUnit unit, int count)
    {
        unit.PrivateChatObj.SetActive(Show);
        unit.Btn.gameObject.SetActive(Show);
        unit.SpriteChoose.gameObject.SetActive(Show);
        unit.SpriteIcon.gameObject.SetActive(Show);

        unit.SetDot(Singleton<ChatRoomSys>.Inst.privateNewMSGAy[count]);
        
        if (Show)
        {
            ShowPnlPrivateInfo(showPnlInfo, ref unit);
            var tmpPersonInfo = Singleton<ChatRoomSys>.Inst.CheckInfo(Singleton<ChatRoomSys>.Inst.mPrivateChatInfoListAy[count].Last().senderSimpleInfo,
                        Singleton<ChatRoomSys>.Inst.mPrivateChatInfoListAy[count].Last().geterSimpleInfo);

			if (tmpPersonInfo.WarriorID == 0)
			{
				// This substitute icon ID changes only the local copy, not the stored message.
				tmpPersonInfo.WarriorID = (ushort)(tmpPersonInfo.Sex + 1);
			}
			unit.SpriteIcon.overrideSprite = GFunction.GetWarriorIcon(tmpPersonInfo.WarriorID);
            
            //(4)VIP等級
            GFunction.SetVipNameColor(tmpPersonInfo.VIPLV, unit.LblVIPLV);
            if (tmpPersonInfo.VIPLV > 0)
            {
                unit.LblVIPLV.text = "VIP" + tmpPersonInfo.VIPLV.ToString();
            }
            else
            {
                unit.LblVIPLV.text = string.Empty;
            }

            GFunction.SetButtonListen(ref (unit.DelBtn), DelPrivateInfo, count);
            GFunction.SetButtonListen(ref (unit.Btn), ChangePrivatePerson, count);

			if (Singleton<ChatRoomSys>.Inst.selPersonIndex == 255)
			{
				Singleton<ChatRoomSys>.Inst.selPersonIndex = 0;
			}
			if (Singleton<ChatRoomSys>.Inst.selPersonIndex != count)
			{
				unit.SpriteChoose.gameObject.SetActive(false);
				unit.PnlPrivateInfo.gameObject.SetActive(false);
			}
			else //個人訊息處理
			{
				tmpPersonInfo = Singleton<ChatRoomSys>.Inst.CheckInfo(Singleton<ChatRoomSys>.Inst.mPrivateChatInfoListAy[Singleton<ChatRoomSys>.Inst.selPersonIndex][0].senderSimpleInfo,
				Singleton<ChatRoomSys>.Inst.mPrivateChatInfoListAy[Singleton<ChatRoomSys>.Inst.selPersonIndex][0].geterSimpleInfo);

				// A counterpart with ManID 0 stops here, before the unread flag and info button
				// are handled.
				if (tmpPersonInfo.ManID <= 0)
				{
					return;
				}
				Singleton<ChatRoomSys>.Inst.privateNewMSGAy[Singleton<ChatRoomSys>.Inst.selPersonIndex] = false;
				unit.Dot.gameObject.SetActive(false);
				GFunction.SetButtonListen(ref (unit.InfoBtn), ShowPrivateInfo);

			}
		}
    }

    /// <summary>
    /// Private chat moves the message field right and narrows it (280 wide, background 300) to make
    /// room for the name field; other channels use 430 and 450.
    /// </summary>
    public void ShowInput(bool Show)
    {
        pnlInput.gameObject.SetActive(Show);
        if (Show)
        {
            if (curChannael == 5)
            {
                inputNameField.gameObject.SetActive(true);
                if (string.IsNullOrEmpty(inputNameField.text))
                {
                    lblShowNameText.text = GText.Get(220067);
                }
                
				spriteInputNameFieldBG.gameObject.SetActive(true);
                inputMSGField.transform.localPosition = new Vector3(140, -42, 0);
                lblInputMSGFieldTxt.transform.localPosition = new Vector3(0, 0, 0);
                lblShowMSGText.transform.localPosition = new Vector3(0, 0, 0);
                spriteInputMSGFieldBG.transform.localPosition = new Vector3(130, -42, 0);

                lblShowMSGText.rectTransform.sizeDelta = new Vector2(280, 38);
                lblInputMSGFieldTxt.rectTransform.sizeDelta = new Vector2(280, 38);
                spriteInputMSGFieldBG.rectTransform.sizeDelta = new Vector2(300, 38);
            }
            else
            {
                inputNameField.gameObject.SetActive(false);
                lblShowNameText.text = string.Empty;
				spriteInputNameFieldBG.gameObject.SetActive(false);
                inputMSGField.transform.localPosition = new Vector3(56, -42, 0);
                lblInputMSGFieldTxt.transform.localPosition = new Vector3(0, 0, 0);
                lblShowMSGText.transform.localPosition = new Vector3(0, 0, 0);
                spriteInputMSGFieldBG.transform.localPosition = new Vector3(57, -42, 0);

                lblShowMSGText.rectTransform.sizeDelta = new Vector2(430, 38);
                lblInputMSGFieldTxt.rectTransform.sizeDelta = new Vector2(430, 38);
                spriteInputMSGFieldBG.rectTransform.sizeDelta = new Vector2(450, 38);
            }

            
        }
    }

    public void ShowPrivatePnl(bool Show)
    {
        pnlPrivate.gameObject.SetActive(Show);
    }
    #endregion

    #region 狀態UI
    /// <summary>
    /// Applies one UI status: NoMsg shows the collapsed bar behind the battle layer, HasMsg shows
    /// it with the latest message, and HasOpen opens the full panel in front. Each path ends by
    /// closing the private info panel.
    /// </summary>
    public void ShowChatUI(EChatroom_UIStatus curStatus)
    {
		pnlRecordSound.SetActive(false);
		
		bool IsHasChanMsg = false;
        sChatRoomInfo lastChatMsg = Singleton<ChatRoomSys>.Inst.GetSimpleChatRoomInfo();
        switch (curStatus)
        {
            //(1)沒有新消息
            case EChatroom_UIStatus.NoMsg:
                // Placing the panel just below battleUIPos keeps the collapsed bar behind the
                // battle layer; HasOpen places it just above.
                transform.SetSiblingIndex(battleUIPos - 1);
                CloseChatDo();
                
                ShowSimpleUI(lastChatMsg);
				
				btnChatUI.gameObject.SetActive(true);
				spriteSimpleUIRedHint.gameObject.SetActive(false);
				if (lastChatMsg.SenderID != 0)
				{
					IsHasChanMsg = true;
				}
				// The bar is shown only when there is a latest message with a non-zero sender.
				pnlSimpleUI.gameObject.SetActive(btnChatUI.gameObject.activeSelf && IsHasChanMsg);
                pnlChatUI.gameObject.SetActive(false);
                Now_UIStatus = curStatus;

                Singleton<ChatRoomSys>.Inst.lastUI = 0;
                break;
            //(2)有新消息
            case EChatroom_UIStatus.HasMsg:
                transform.SetSiblingIndex(battleUIPos - 1);
                btnChatUI.gameObject.SetActive(true);
                pnlSimpleUI.gameObject.SetActive(true);
                bool HasNewMSG = false;
				for (int i = 0; i < ChatRoomSys.isNewMSG.Length; i++)
				{
					if(ChatRoomSys.isNewMSG[i])
					{
						HasNewMSG = true;
					}
				}
                if (HasNewMSG)
                {
                    ShowSimpleUI(lastChatMsg);
                }
                pnlChatUI.gameObject.SetActive(false);
                // HasMsg is stored as NoMsg, so the next OnShow replays the quiet state.
                Now_UIStatus = EChatroom_UIStatus.NoMsg;
                break;
            //(4)打開聊天的詳細資料
            case EChatroom_UIStatus.HasOpen:
                transform.SetSiblingIndex(battleUIPos + 1);
                OpenChatDo();

                btnChatUI.gameObject.SetActive(false);
                spriteSimpleUIRedHint.gameObject.SetActive(false);
                pnlSimpleUI.gameObject.SetActive(false);
                pnlChatUI.gameObject.SetActive(true);

				if (curChannael == 5)
				{
					// Without cached info for the partner, the first private info is requested;
					// otherwise the stored selection is loaded.
					if (!Singleton<ChatRoomSys>.Inst.mHasGetOtherManSimpleInfoDic.ContainsKey(Singleton<ChatRoomSys>.Inst.otherManID))
					{
						//如果沒有人交談過就需要再次詢問
						Singleton<ChatRoomSys>.Inst.GetFirstPrivateInfo(Singleton<ChatRoomSys>.Inst.otherManID);
					}
					else
					{
						Singleton<ChatRoomSys>.Inst.GetPrivateInfo(Singleton<ChatRoomSys>.Inst.selPersonIndex);
					}
					RefreshChatCell();
				}
				
				// Re-applies the current channel toggles, which turns an empty selection into
				// toggle 0.
				SetChannel(curChannael);
                SetChannealRedHint(curChannael);
                
                Now_UIStatus = curStatus;

                break;
        }

        ClosePnlPrivateInfo();
    }

    public void InBattleSimpleUI()
    {
        Now_UIStatus = EChatroom_UIStatus.NoMsg;
		ShowChatUI(Now_UIStatus);
		pnlChatUI.gameObject.SetActive(false);
    }

    /// <summary>
    /// Places the chat button and the bar relative to the canvas height, using the offsets above.
    /// After first show it also stores pos as the battle layer position that ShowChatUI sorts
    /// against.
    /// </summary>
    public void SetSimpleUIPos(bool isBattle, int pos)
    {
		if (!isFirstShow)
		{
			battleUIPos = pos;
		}
        if (isBattle)
        {
            transform.SetSiblingIndex(pos - 1);
            btnY = MonoSingleton<UGUIManager>.Inst.CanvasSizeDelta.y / 2 + INBATTLE_BTN_Y;
            pnlSimpleY = MonoSingleton<UGUIManager>.Inst.CanvasSizeDelta.y / 2 + INBATTLE_PNL_Y;
        }
        else
        {
			if (!isFirstShow)
			{
				transform.SetSiblingIndex(pos + 1);
			}
			btnY = - (MonoSingleton<UGUIManager>.Inst.CanvasSizeDelta.y / 2) + NORMAL_BTN_Y;
            pnlSimpleY = - (MonoSingleton<UGUIManager>.Inst.CanvasSizeDelta.y / 2) + NORMAL_PNL_Y;
            
        }
        RectTransform pnlSimple = btnChatUI.gameObject.GetComponent<RectTransform>();
        RectTransform pnlDetail = pnlSimpleUI.gameObject.GetComponent<RectTransform>();
        pnlSimple.anchoredPosition = new Vector2(BTN_X, btnY);
        pnlDetail.anchoredPosition = new Vector2(PNL_X, pnlSimpleY);
    }
    //次級小視窗 主訊息顯示 中文
    private void ShowSimpleUI(sChatRoomInfo lastSimChat)
    {
        Singleton<ChatRoomSys>.Inst.otherManID = lastSimChat.SenderID;

        lblChatChannel.text = "["+  GFunction.GetChannelName(lastSimChat.channel)  +"]";
        lblChatItem.color = oriT3;
        lblChatItem.text = string.Empty;
		

		//system的簡易型系統先不做 因為tbl可能有四百多行
		if (lastSimChat.channel == 6 || Singleton<ChatRoomSys>.Inst.IsBlockChannel(lastSimChat.channel))
		{
			pnlSimpleUI.gameObject.SetActive(true);
			return;
		}

		var realName = GText.GetRealString(lastSimChat.senderSimpleInfo.Name);
		lblChatName.text = GFunction.GetColorCampKindName(lastSimChat.senderSimpleInfo.CampKind, realName, true);

		// Voice messages show a fixed localized label; item, auction and warrior messages take
		// their quality color.
		switch (((EMessageKind)lastSimChat.kind))
        {
            case EMessageKind.Text:
                lblChatItem.text = Singleton<ChatRoomSys>.Inst.GetPicStr(lastSimChat.chatMSG);
                break;
            case EMessageKind.Audio:
                lblChatItem.text = GText.Get(220174);
                break;
            case EMessageKind.ItemHint:
                lblChatItem.text = lastSimChat.chatMSG;
                lblChatItem.color = GColor.GetColorLv(Singleton<GData>.Inst.GetItemType(lastSimChat.itemData.ID).ColorLv);
                break;
            case EMessageKind.Auction:
                lblChatItem.text = lastSimChat.chatMSG;
                lblChatItem.color = GColor.GetColorLv(Singleton<GData>.Inst.GetItemType(lastSimChat.AuctionData.ItemData.ID).ColorLv);
                break;
            case EMessageKind.WarriorInfo:
                lblChatItem.text = lastSimChat.chatMSG;
                var tmpWar = Singleton<GData>.Inst.GetWarriorData(lastSimChat.warShowInfo.SaveMan.ID);
                lblChatItem.color = GFunction.GetWarColorLv(tmpWar.Rarity);
                break;
			case EMessageKind.Faction:
				lblChatItem.text = lastSimChat.chatMSG;
				break;
			default:
                lblChatItem.text = lastSimChat.chatMSG;
                break;
        }

		if (lastSimChat.channel == 5)
		{
			spriteSimpleUIRedHint.gameObject.SetActive(true);
			SetChannel((byte)EMessageType.Private);

			//可以開聊天室的開關 防止 被打開喔
			Singleton<InfoSys>.Inst.startOpenChat = false;
		}
		ShowSimplePnl(lastSimChat, lblChatItem.color);
    }

    //(1)打開聊天室UI
    private void OpenChatDo()
    {
        UI002_Main mainUI = MonoSingleton<UGUIManager>.Inst.GetUIComponent(UGUIManager.eUI.Main) as UI002_Main;
        if (mainUI)
        {
            mainUI.gameObject.SetActive(false);

        }
        MonoSingleton<UGUIManager>.Inst.CloseMainControlUI(false);
        MonoSingleton<UGUIManager>.Inst.CloseUI((int)UGUIManager.eUI.UI108, true);

		if (Singleton<InfoSys>.Inst.startOpenChat)
		{
			SetChannel((byte)EMessageType.Private);
			Singleton<InfoSys>.Inst.startOpenChat = false;

			if (Singleton<ChatRoomSys>.Inst.selPersonIndex == 255)
			{
				Singleton<ChatRoomSys>.Inst.selPersonIndex = 0;
			}
		}
        
    }

    //(2)關閉聊天室UI
    private void CloseChatDo()
    {
		if (!Singleton<LoginManager>.Inst.IsLogin)
		{
			return;
		}

        if (MonoSingleton<BattleSys>.Inst.IsInBattle)
        {
            MonoSingleton<UGUIManager>.Inst.OpenUI((int)UGUIManager.eUI.UI008);
            return;
        }

        UI002_Main mainUI = MonoSingleton<UGUIManager>.Inst.GetUIComponent(UGUIManager.eUI.Main) as UI002_Main;
        if (mainUI)
        {
            mainUI.gameObject.SetActive(true);
        }
        MonoSingleton<UGUIManager>.Inst.OpenMainControlUI(false);
    }

	/// <summary>
	/// The first element of pageAy is the EChatroom_UIStatus to show, so a non-null array needs at
	/// least one element. Post box and settings are closed and the block settings cleared on every
	/// open.
	/// </summary>
	protected override void OnShow(params int[] pageAy)
	{
		if (pageAy == null) {
			return;
		}
		OpenUI(pageAy);
		ClosePostBox();
		CloseSetting();
		Singleton<ChatRoomSys>.Inst.ClearBlockSetting();
	}

    public void OpenUI(int[] pageAy)
    {
        Now_UIStatus = (EChatroom_UIStatus)pageAy[0];
        ShowChatUI(Now_UIStatus);
    }
    #endregion

    #region 留言板狀態切換
    /// <summary>
    /// Re-runs the current tab even when hiding; the list refreshes inside then return early
    /// because their lists are inactive.
    /// </summary>
    public void SetPostBox(bool isShow)
    {
        pnlPostBox.gameObject.SetActive(isShow);
		OnClickPostBoxPage((byte)ChatRoomSys.curPostBox);

        ShowNoInfoText();
    }
    public void OpenPostBox()
    {
		// The post box forces typing mode, hiding the hold-to-record button.
		ChatRoomSys.curAudioStatus = ChatRoomSys.EChatroom_Audio_Status.Type;
		SetSoundMode(ChatRoomSys.curAudioStatus);

		SetPostBox(true);
		
    }
	public void ClosePostBox()
	{
		SetPostBox(false);
    }
    #endregion

    #region 設定狀態切換

    //隱藏設定頁面內容
    public void HideSettingPageContent()
    {
        pnlBlockPlayer.gameObject.SetActive(false);
		pnlBlockChannelAndPlayTalking.gameObject.SetActive(false);
	}

    /// <summary>
    /// Clicking the active page does nothing; otherwise the page number is stored, used as a toggle
    /// index, and the settings reopen.
    /// </summary>
    public void OnClickSettingPage(int page)
    {
		if (page == (byte)ChatRoomSys.curSettingPage)
		{
			return;
		}
		ChatRoomSys.curSettingPage = (ChatRoomSys.EChatroom_SettingPage)page;
		toggleSettingPageAy[page].Select();
		OpenSetting();
    }

    /// <summary>
    /// Hides both content panes and the empty label, then lets SetSettingPage show the pane for the
    /// current page.
    /// </summary>
    public void SettingPage(bool isShow)
    {
        pnlSetting.gameObject.SetActive(isShow);
		lblSettingTitle.text = Singleton<ChatRoomSys>.Inst.SettingPageitle(ChatRoomSys.curSettingPage);
		HideSettingPageContent();
        lblSettingNoInfo.gameObject.SetActive(false);
		SetSettingPage(ChatRoomSys.curSettingPage, isShow);
    }

    public void SetSettingPage(ChatRoomSys.EChatroom_SettingPage page, bool isShow)
    {
		// The switch reads ChatRoomSys.curSettingPage, so callers set it before calling.
		switch (ChatRoomSys.curSettingPage)
		{
			case ChatRoomSys.EChatroom_SettingPage.BlockPlayer:
				pnlBlockPlayer.SetActive(isShow);
                //屏蔽玩家
                Singleton<ChatRoomSys>.Inst.GetBlockPersonInfoFromServer();
                break;
			case ChatRoomSys.EChatroom_SettingPage.BlockChannel:
				pnlBlockChannelAndPlayTalking.SetActive(isShow);
				//屏蔽頻道
				pnlBlockChannel.SetActive(isShow);
				//播放語音
				pnlPlayTalking.SetActive(!isShow);
				// Blocked channels get their toggle selected; isOn is left as it was.
				for (int i = 0; i < toggleBlockChamnnelAy.Length; i++)
				{
					if (Singleton<ChatRoomSys>.Inst.blockChannelAy[i])
					{
						toggleBlockChamnnelAy[i].Select();
					}
				}
				break;
			case ChatRoomSys.EChatroom_SettingPage.PlayTalking:
				pnlBlockChannelAndPlayTalking.SetActive(isShow);
				pnlPlayTalking.SetActive(isShow);
				pnlBlockChannel.SetActive(!isShow);
				break;
		}

	}

	//隱藏留言板頁面內容
	public void HidePostBoxContent()
	{
		pnlPicBox.SetActive(false);
		pnlTextBox.SetActive(false);
		pnlPostBoxDrag.SetActive(false);
	}

    /// <summary>
    /// Stores the tab and titles it, hides every pane, then shows the pane for that tab. Opening
    /// the text tab resets editing to Normal.
    /// </summary>
    public void OnClickPostBoxPage(int post)
	{
		ChatRoomSys.curPostBox = (ChatRoomSys.EChatroom_PostBox)post;
		lblPostBoxTitle.text = Singleton<ChatRoomSys>.Inst.PostBoxTitle(ChatRoomSys.curPostBox);
		HidePostBoxContent();
        togglePostBoxAy[post].Select();

		switch (ChatRoomSys.curPostBox)
		{
			case ChatRoomSys.EChatroom_PostBox.PicBox:
				pnlPicBox.SetActive(true);
				RefreshPicBoxCell();
				break;
			case ChatRoomSys.EChatroom_PostBox.TextBox:
				pnlTextBox.SetActive(true);
				curTextBoxStatus = EChatroom_TextBoxStatus.Normal;
				SetEditTextBox(curTextBoxStatus);
				break;
			case ChatRoomSys.EChatroom_PostBox.Warrior:
			case ChatRoomSys.EChatroom_PostBox.Equip:
			case ChatRoomSys.EChatroom_PostBox.Piece:
			case ChatRoomSys.EChatroom_PostBox.Item:
				pnlPostBoxDrag.SetActive(true);
				RefreshPostBoxCell();
				break;
			default:
				pnlPicBox.SetActive(true);
				break;

		}

		ShowNoInfoText();
	}
	#endregion
	/// <summary>
	/// Shows the empty label when the current tab has nothing to send. The warrior tab subtracts
	/// one, so a player with only one warrior gets 1 - 1 = 0 and sees the label.
	/// </summary>
	public void ShowNoInfoText()
	{
		isShowNoInfoText = false;
		switch (ChatRoomSys.curPostBox)
		{
			//系統沒有自己影響,所以少一
			case ChatRoomSys.EChatroom_PostBox.Warrior:
				if (Singleton<GPlayerData>.Inst.GetWarriorCount() -1 <= 0)
			   {
					isShowNoInfoText = true;
				}
				break;
			case ChatRoomSys.EChatroom_PostBox.Equip:
			case ChatRoomSys.EChatroom_PostBox.Piece:
			case ChatRoomSys.EChatroom_PostBox.Item:
				if (Singleton<ChatRoomSys>.Inst.itemAy.Length <= 0)
				{
					isShowNoInfoText = true;
				}
				break;
			default:
				isShowNoInfoText = false;
				break;
		}
		lblNoInfo.gameObject.SetActive(isShowNoInfoText);
		if (isShowNoInfoText)
		{
			lblNoInfo.text = GText.Get(220064);
		}
	}

    #region 留言板內容
    //(1)文字快捷
    public void OnClickTextBox(int Idx)
    {
        for (int i = 0; i < selBGAy.Length; i++)
        {
            selBGAy[i].gameObject.SetActive(false);
        }
        lblShowMSGText.text = string.Empty;
        inputTextBox.text = Singleton<ChatRoomSys>.Inst.TextBoxAy[Idx];
        lblTextBox.text = Singleton<ChatRoomSys>.Inst.TextBoxAy[Idx];
        curEditIdx = Idx;
        if (curTextBoxStatus == EChatroom_TextBoxStatus.Edit)
        {
            selBGAy[curEditIdx].gameObject.SetActive(true);
        }
        else
        {
            Singleton<ChatRoomSys>.Inst.SenderName_Txt = inputNameField.text;
            Singleton<ChatRoomSys>.Inst.SendChatTextMSG(curChannael, Singleton<ChatRoomSys>.Inst.otherManID,
                Singleton<ChatRoomSys>.Inst.TextBoxAy[Idx], GText.GetRealString( Singleton<ChatRoomSys>.Inst.SenderName_Txt ));
            
            ClosePostBox();
        }
    }

    public void OnClickEditTextBox()
    {
        switch (curTextBoxStatus)
        {
            case EChatroom_TextBoxStatus.Normal:
                curTextBoxStatus = EChatroom_TextBoxStatus.Edit;
				break;
            case EChatroom_TextBoxStatus.Edit:
                curTextBoxStatus = EChatroom_TextBoxStatus.Normal;
                break;
        }
        SetEditTextBox(curTextBoxStatus);
    }
    /// <summary>
    /// Lays out the text-box label by channel, then applies the mode. Leaving Edit saves a
    /// non-empty edit into the current slot and relabels every slot. Entering Edit preloads the
    /// slot text and disables the message field.
    /// </summary>
    public void SetEditTextBox(EChatroom_TextBoxStatus status)
    {
        for (int i = 0; i < selBGAy.Length; i++)
        {
            selBGAy[i].gameObject.SetActive(false);
        }
        

        if (curChannael == 5)
        {
            lblTextBox.transform.localPosition = new Vector3(130, -22, 0);
            lblTextBox.rectTransform.sizeDelta = new Vector2(300, 38);
        }
        else
        {
            lblTextBox.transform.localPosition = new Vector3(0, -22, 0);
            lblTextBox.rectTransform.sizeDelta = new Vector2(410, 38);
        }
        switch (status)
        {
            case EChatroom_TextBoxStatus.Normal:
                lblEditTextBox.text = GText.Get(220052);
                spriteEditTextBox.overrideSprite = MonoSingleton<UGUIManager>.Inst.GetSprite("but02");
                if (!string.IsNullOrEmpty(inputTextBox.text))
                {
                    Singleton<ChatRoomSys>.Inst.TextBoxAy[curEditIdx] = inputTextBox.text;
                }
                for (int i = 0; i < showTextBoxAy.Length; i++)
                {
					var tmpText = Singleton<ChatRoomSys>.Inst.TextBoxAy[i];
					// Slot texts of 10 or more characters show their first 9 plus an ellipsis: a
					// 12-character text becomes 9 characters and "…", while a 9-character text
					// shows unchanged.
					if (Singleton<ChatRoomSys>.Inst.TextBoxAy[i].Length >= 10)
					{
						tmpText = tmpText.Substring(0, 9) + "…";
					}
					showTextBoxAy[i].text = tmpText;
				}
                inputTextBox.text = string.Empty;
                lblShowMSGText.text = GText.Get(220065);
                inputMSGField.enabled = true;
                break;
            case EChatroom_TextBoxStatus.Edit:
                lblEditTextBox.text = GText.Get(220053);
                spriteEditTextBox.overrideSprite = MonoSingleton<UGUIManager>.Inst.GetSprite("but03");
                selBGAy[curEditIdx].gameObject.SetActive(true);
                if (string.IsNullOrEmpty(inputTextBox.text))
                {
                    inputTextBox.text = Singleton<ChatRoomSys>.Inst.TextBoxAy[curEditIdx];
                }
                lblShowMSGText.text = string.Empty;
                inputMSGField.text = string.Empty;
                inputMSGField.enabled = false;
                break;
        }
    }  

    #endregion

    public void OpenNotYet()
    {
        Singleton<GMessage>.Inst.ShowMessage(EMessageType.System, GText.Get(20541));
    }

	/// <summary>
	/// Clears the new-message flag for the channel being viewed (100 clears slot 0), also clears
	/// slot 0 whenever private has news, then mirrors every flag onto the red dots.
	/// </summary>
	public void SetChannealRedHint(byte chan)
    {
	    if (ChatRoomSys.isNewMSG [5]) {
		ChatRoomSys.isNewMSG [0] = false;
	    }

        if (chan != 100) {
            if (ChatRoomSys.isNewMSG[chan] == true) {
                ChatRoomSys.isNewMSG [chan] = false;
            }
        }
        else {
            if (ChatRoomSys.isNewMSG [0] == true) {
                ChatRoomSys.isNewMSG [0] = false;
            }
        }

	    for (int i = 0; i < spriteChannelRedHintAy.Length; i++) {
            spriteChannelRedHintAy[i].gameObject.SetActive(ChatRoomSys.isNewMSG[i]);
		}
	}

    #region 按鈕功能
    /// <summary>
    /// Routes the panel buttons. Sound is reset and the channel toggles re-applied before the
    /// action runs.
    /// </summary>
    public void OnClickEvent(int index)
    {
		Singleton<ChatRoomSys>.Inst.InitSound();
		SetChannel(curChannael);

		switch ((EChatroom_OnClick)index)
        {
            case EChatroom_OnClick.Back:
                ShowChatUI(EChatroom_UIStatus.NoMsg);
                curPersonIndex = Singleton<ChatRoomSys>.Inst.selPersonIndex;
                break;
            case EChatroom_OnClick.Send_MSG:
                Singleton<ChatRoomSys>.Inst.MSG_Txt = inputMSGField.text;
                Singleton<ChatRoomSys>.Inst.SenderName_Txt = inputNameField.text;

                // Private sends go to otherManID; if no name is typed and the partner's info is
                // not cached, the first private info is requested first.
                if (curChannael == 5)
                {
					if (string.IsNullOrEmpty(Singleton<ChatRoomSys>.Inst.SenderName_Txt) && 
						!Singleton<ChatRoomSys>.Inst.mHasGetOtherManSimpleInfoDic.ContainsKey(Singleton<ChatRoomSys>.Inst.otherManID))
					{
						Singleton<ChatRoomSys>.Inst.GetFirstPrivateInfo(Singleton<ChatRoomSys>.Inst.otherManID);
					}

					Singleton<ChatRoomSys>.Inst.SendChatTextMSG(curChannael, Singleton<ChatRoomSys>.Inst.otherManID, Singleton<ChatRoomSys>.Inst.MSG_Txt, GText.GetRealString(Singleton<ChatRoomSys>.Inst.SenderName_Txt));
				}
                else
                {
                    //防止切掉頻道的短暫診斷 用ID來清除
                    Singleton<ChatRoomSys>.Inst.otherManID = 0;
                    // Non-private sends zero otherManID first, so no private partner is attached.
                    Singleton<ChatRoomSys>.Inst.SendChatTextMSG(curChannael, Singleton<ChatRoomSys>.Inst.otherManID, Singleton<ChatRoomSys>.Inst.MSG_Txt, GText.GetRealString(Singleton<ChatRoomSys>.Inst.SenderName_Txt));
                }
                //清除欄位資料
                ClearInputMSG();
                break;
            case EChatroom_OnClick.Open_FromNormal:
                //(1)沒有新訊息時的開啟聊天室
                ShowChatUI(EChatroom_UIStatus.HasOpen);

                break;
            case EChatroom_OnClick.Open_FromSimple:
                //(2)簡易介面選到聊天室直接打開
                ShowChatUI(EChatroom_UIStatus.HasOpen);
                break;
            case EChatroom_OnClick.Open_FromModel:
                //(3)打開聊天室後選到聊天訊息就彈出視窗
                ShowChatUI(EChatroom_UIStatus.HasOpen);
                // Opening from a message switches to the private channel and loads the selected
                // partner's info.
                SetChannel((byte)EMessageType.Private);
                Singleton<ChatRoomSys>.Inst.GetPrivateInfo(Singleton<ChatRoomSys>.Inst.selPersonIndex);
                break;
        }

    }
	#region 點選功能


	/// <summary>
	/// Selects partner row idx; clicking the already selected row toggles its info panel. An empty
	/// history resets the selection to 255 and ID 0 with a blank name; otherwise the partner ID and
	/// name come from the first message and the channel view is refreshed.
	/// </summary>
	public void ChangePrivatePerson(int idx)
	{
		//選同一個欄位 刪除視窗 再開啟
		if (Singleton<ChatRoomSys>.Inst.selPersonIndex == (byte)idx)
		{
			showPnlInfo = !showPnlInfo;
		}
        //(2)個人的聊天情報
        Singleton<ChatRoomSys>.Inst.selPersonIndex = (byte)idx;
		curPersonIndex = Singleton<ChatRoomSys>.Inst.selPersonIndex;
		Singleton<ChatRoomSys>.Inst.privateNewMSGAy[idx] = false;

		if (Singleton<ChatRoomSys>.Inst.mPrivateChatInfoListAy[curPersonIndex].Count == 0)
		{
			inputNameField.text = string.Empty;
			Singleton<ChatRoomSys>.Inst.otherManID = 0;
			Singleton<ChatRoomSys>.Inst.selPersonID = Singleton<ChatRoomSys>.Inst.otherManID;
            Singleton<ChatRoomSys>.Inst.selPersonIndex = 255;

            return;
		}
		Singleton<ChatRoomSys>.Inst.otherManID = Singleton<ChatRoomSys>.Inst.CheckID(Singleton<ChatRoomSys>.Inst.mPrivateChatInfoListAy[curPersonIndex][0].SenderID,
								Singleton<ChatRoomSys>.Inst.mPrivateChatInfoListAy[curPersonIndex][0].GeterID);
		Singleton<ChatRoomSys>.Inst.selPersonID = Singleton<ChatRoomSys>.Inst.otherManID;
		RefreshChannel();
		inputNameField.text = Singleton<ChatRoomSys>.Inst.CheckInfo(Singleton<ChatRoomSys>.Inst.mPrivateChatInfoListAy[curPersonIndex][0].senderSimpleInfo,
		 Singleton<ChatRoomSys>.Inst.mPrivateChatInfoListAy[curPersonIndex][0].geterSimpleInfo).Name;

		Singleton<ChatRoomSys>.Inst.SenderName_Txt = inputNameField.text;
	}

	/// <summary>
	/// The unread flag is cleared here only when the selection is index 0, then the info for
	/// otherManID is shown.
	/// </summary>
	public void ShowPrivateInfo()
	{
		if (Singleton<ChatRoomSys>.Inst.selPersonIndex == 0)
		{
			Singleton<ChatRoomSys>.Inst.privateNewMSGAy[Singleton<ChatRoomSys>.Inst.selPersonIndex] = false;
		}
		Singleton<ChatRoomSys>.Inst.ShowPrivateChatSimpleInfo(Singleton<ChatRoomSys>.Inst.otherManID);
	}

	/// <summary>
	/// Removes the private history whose counterpart is otherManID (the idx argument is not used
	/// for the match) and appends an empty list in its place, so five histories stay five after
	/// deleting index 2. Row 0 is then selected and all lists redrawn.
	/// </summary>
	public void DelPrivateInfo(int idx)
	{
		for (int i = 0; i < Singleton<ChatRoomSys>.Inst.mPrivateChatInfoListAy.Length; i++)
		{
			if(Singleton<ChatRoomSys>.Inst.mPrivateChatInfoListAy[i].Count == 0)
			{
				continue;
			}
			var tmpId = Singleton<ChatRoomSys>.Inst.CheckID(Singleton<ChatRoomSys>.Inst.mPrivateChatInfoListAy[i][0].SenderID,
						Singleton<ChatRoomSys>.Inst.mPrivateChatInfoListAy[i][0].GeterID);
			if (tmpId == Singleton<ChatRoomSys>.Inst.otherManID)
			{
				var tmpList = Singleton<ChatRoomSys>.Inst.mPrivateChatInfoListAy.ToList();
				tmpList.RemoveAt(i);
				List<sChatRoomInfo> tmpInfo = new List<sChatRoomInfo>();
				tmpList.Add(tmpInfo);
				Singleton<ChatRoomSys>.Inst.mPrivateChatInfoListAy = tmpList.ToArray();
			}
		}
		ChangePrivatePerson(0);
		RefreshCell();

	}

	private void ClearInputMSG()
	{
		inputNameField.text = string.Empty;
		inputMSGField.text = string.Empty;
		lblInputMSGFieldTxt.text = string.Empty;
	}
	#endregion

	/// <summary>
	/// Leaves exactly one page toggle on, the current page, and opens that page.
	/// </summary>
	public void OpenSetting()
	{
		for (int i = 0; i < toggleSettingPageAy.Length; i++)
		{
			toggleSettingPageAy[i].isOn = false;
		}
		
		toggleSettingPageAy[(byte)ChatRoomSys.curSettingPage].isOn = true;
		toggleSettingPageAy[(byte)ChatRoomSys.curSettingPage].Select();
		SettingPage(true);
    }

    /// <summary>
    /// Hides settings, and unless the settings data is missing, copies each block and play toggle
    /// into ChatRoomSys and applies it per channel index.
    /// </summary>
    public void CloseSetting()
    {
        SettingPage(false);
        
		if (Singleton<ChatRoomSys>.Inst.chatSettingData == null || Singleton<ChatRoomSys>.Inst.chatSettingData.blockPersonList == null)
		{
			return;
		}
		//設定離開的時候 自動選到那些點選過的按鈕
		//(1)屏蔽頻道
		for (int i = 0; i < toggleBlockChamnnelAy.Length; i++)
		{
			Singleton<ChatRoomSys>.Inst.blockChannelAy[i] = toggleBlockChamnnelAy[i].isOn;
			if (Singleton<ChatRoomSys>.Inst.blockChannelAy[i])
			{
				toggleBlockChamnnelAy[i].Select();
				toggleBlockChamnnelAy[i].isOn = true;
			}
			Singleton<ChatRoomSys>.Inst.SetBlockChannel((byte)i,toggleBlockChamnnelAy[i].isOn);
		}

		//(2)播放語音頻道
		for (int i = 0; i < togglePlayChamnnelAy.Length; i++)
		{
			Singleton<ChatRoomSys>.Inst.playTalkChannelAy[i] = togglePlayChamnnelAy[i].isOn;
			if (Singleton<ChatRoomSys>.Inst.playTalkChannelAy[i])
			{
				togglePlayChamnnelAy[i].Select();
				togglePlayChamnnelAy[i].isOn = true;
			}
			Singleton<ChatRoomSys>.Inst.SetplayTalkChannel((byte)i, togglePlayChamnnelAy[i].isOn);
		}
	}
	/// <summary>
	/// Switches between typing and recording; entering recording also runs the record check.
	/// </summary>
	public void OnClicknSoundMode()
	{
		if ((byte)ChatRoomSys.curAudioStatus == (byte)ChatRoomSys.EChatroom_Audio_Status.Type)
		{
			ChatRoomSys.curAudioStatus = ChatRoomSys.EChatroom_Audio_Status.Record;
			Singleton<ChatRoomSys>.Inst.CheckRecordSound();

		}
		else
		{
			ChatRoomSys.curAudioStatus = ChatRoomSys.EChatroom_Audio_Status.Type;
		}
		SetSoundMode(ChatRoomSys.curAudioStatus);
	}

	public void SetSoundMode(ChatRoomSys.EChatroom_Audio_Status audioStatus)
	{
		// The branch reads ChatRoomSys.curAudioStatus rather than the argument. Typing mode hides
		// the hold-to-record button, and record mode shows it with its current label.
		btnSoundMode.gameObject.SetActive(true);
		if((byte)ChatRoomSys.curAudioStatus == (byte)ChatRoomSys.EChatroom_Audio_Status.Type)
		{
			spriteSoundMode.gameObject.SetActive(true);
			spriteTypeMode.gameObject.SetActive(false);
			btnSoundInput.gameObject.SetActive(false);
		}
		else
		{
			SetRecordTxt();
			spriteSoundMode.gameObject.SetActive(false);
			spriteTypeMode.gameObject.SetActive(true);
			btnSoundInput.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Runs on long press. Recording is refused with a message when channel 3 has no faction,
	/// channel 4 has no team, or private has no partner or the player as partner. The merged view
	/// and channel 1 also need to pass the level check.
	/// </summary>
	public void OnDownSoundInput()
	{
		D.log("準備開始錄音");
		if (curChannael == 3 && Singleton<GPlayerData>.Inst.FactionID == 0)
		{
			Singleton<GMessage>.Inst.ShowMessage(EMessageType.System, GText.Get(220005));
			return;
		}
		if (curChannael == 4 && Singleton<TeamMemberSys>.Inst.HaveTeam == false)
		{
			Singleton<GMessage>.Inst.ShowMessage(EMessageType.System, GText.Get(220003));
			return;
		}
		if (curChannael == 5)
		{
			if (Singleton<ChatRoomSys>.Inst.otherManID == 0 ||
				Singleton<ChatRoomSys>.Inst.otherManID == Singleton<GPlayerData>.Inst.ManID)
			{
				Singleton<GMessage>.Inst.ShowMessage(EMessageType.System, GText.Get(220224));
				return;
			}
		}
		//區域頻道跟世界頻道檢察等級
		if (curChannael == 100 || curChannael == 1)
		{
            //檢查是否小於10等
            if (Singleton<ChatRoomSys>.Inst.IsBlockPlayerLV())
			{
				Singleton<GMessage>.Inst.ShowMessage(EMessageType.System, GText.Get(220217));
				return;
			}
		}
		Singleton<ChatRoomSys>.Inst.curRecordStatus = ChatRoomSys.EChatroom_Record_Status.Recording;
		Singleton<ChatRoomSys>.Inst.StartRecordSound();
				
	}
    
	/// <summary>
	/// Runs on release or when time runs out. Only an active recording is stopped; the label and
	/// countdown are updated, then the audio is sent.
	/// </summary>
	public void StopRecordDo()
	{
		if (Singleton<ChatRoomSys>.Inst.curRecordStatus != ChatRoomSys.EChatroom_Record_Status.Recording)
		{
			return;
		}
		D.log("停止錄音");
		Singleton<ChatRoomSys>.Inst.StopRecordSound();
		//讀取上個chat的名字 盡量不讓他改變
		Singleton<ChatRoomSys>.Inst.SenderName_Txt = inputNameField.text;
		SetRecordTxt();

		//顯示倒數秒數
		var sec = 10 - (Singleton<ChatRoomSys>.Inst.EndingRecordTime - Singleton<GData>.Inst.ServerDateTime).Seconds;
		lblRecordSec.text = string.Format(GText.Get(21659), sec);
				   
		Singleton<ChatRoomSys>.Inst.SendAudioData();
    }

	/// <summary>
	/// Resets the button to enabled and white, then styles it by record status. Recording shows the
	/// record panel and starts the 10-loop bar effect, and Block grays out and disables the button.
	/// </summary>
	public void SetRecordTxt()
	{
		pnlRecordSound.SetActive(false);
		btnSoundInput.enabled = true;
		spriteSoundInput.color = Color.white;
		switch (Singleton<ChatRoomSys>.Inst.curRecordStatus)
		{
			case ChatRoomSys.EChatroom_Record_Status.CanReady:
				lblSoundInput.text = GText.Get(220113);
				break;
			case ChatRoomSys.EChatroom_Record_Status.Ready:
				lblSoundInput.text = GText.Get(220113);
				break;
			case ChatRoomSys.EChatroom_Record_Status.Recording:
				lblSoundInput.text = GText.Get(220114);
				spriteSoundInput.color = REC_COLOR;
				pnlRecordSound.SetActive(true);
				SetWavePicEffect(spriteRecBar, 10);
				break;
			case ChatRoomSys.EChatroom_Record_Status.Sending:
				lblSoundInput.text = GText.Get(220116);
				break;
			case ChatRoomSys.EChatroom_Record_Status.Block:
				lblSoundInput.text = GText.Get(220225);
				spriteSoundInput.color = Color.gray;
				btnSoundInput.enabled = false;
				break;
		}
	}


	//處理滑動問題
	public void ScrollReFreshData()
	{
		//強制停止動畫,並且將所有頭跳回第0頭
		ChatSCRsys.MoveToSomeOneForMutil(1, 0);
		RefreshChannel();
	}
    public void ScrollMoveToSomeOne(int someOne)
    {
		ChatSCRsys.MoveToSomeOneForMutil(1, someOne);
		RefreshChannel();
	}
	
	//訊息區尾巴取得
	private byte GetChannael()
	{
		//防止當使用者先選到第一個, 第二個還沒有初始化所造成的情況
		
		byte kind = 0;
		for (int k = 0; k < toggleChannelAy.Length; k++)
		{
			if (toggleChannelAy[k].isOn == false)
			{
				continue;
			}
			kind = (byte)k;
		}
		if (kind==0)
		{
			//切換頻道回世界頻道
			kind = 100;
		}
		return kind;
	}

	/// <summary>
	/// Turns every toggle off, then turns on the one for curChan, with 100 mapped to toggle 0. A
	/// value of 7 or more leaves all off, and curChannael then reads 100.
	/// </summary>
	public void SetChannel(byte curChan)
    { 
		if (toggleChannelAy == null)
		{
			return;
		}
        if (curChan == 100)
        {
            curChan = 0;
        }
        for (int i = 0; i < toggleChannelAy.Length; i++)
        {

            toggleChannelAy[i].isOn = false;


        }
        for (int i = 0; i < toggleChannelAy.Length; i++)
        {
            if (curChan == i)
            {
                toggleChannelAy[i].isOn = true;
                toggleChannelAy[i].Select();
            }

        }
	}
	
	public byte curChannael
	{
		get
		{
			return GetChannael();
		}
	}
	#endregion
	
	
	/// <summary>
	/// Initializes each scroll list and sizes it from ChatRoomSys, then closes the side panels.
	/// Text-box slots are loaded before SetEditTextBox reads them to fill the labels.
	/// </summary>
	protected override void OnLoadComplete()
	{
		isFirstShow = true;
		PrivateChatSCRsys.Init();
		PrivateChatSCRsys.CommonExpand(Singleton<ChatRoomSys>.Inst.GetPrivatePersonCount());
		ShowPrivatePnl(false);
		ChatSCRsys.Init();
		ChatSCRsys.CommonExpand(Singleton<ChatRoomSys>.Inst.GetChatRoomInfoCount(0));
		SystemMSGSCRsys.Init();
		SystemMSGSCRsys.CommonExpand(Singleton<ChatRoomSys>.Inst.GetChatRoomInfoCount(0));
		PostBoxSCRsys.Init();
		PicBoxSCRsys.Init();
		BlockSCRsys.Init();
		BlockSCRsys.CommonExpand(0);
		ClosePostBox();
		CloseSetting();
		Singleton<ChatRoomSys>.Inst.SetTextBox();
		SetEditTextBox(EChatroom_TextBoxStatus.Normal);
		Singleton<ChatRoomSys>.Inst.ClearBlockSetting();
        Singleton<ChatRoomSys>.Inst.InitPrivateInfo();
	}


	//在遊戲進來第一次show的時候, Update會處理不到
	protected override void OnShow(bool show)
	{
		if (show)
		{
            if (isFirstShow)
            {
                CreateChannelToggle();
                isFirstShow = false;

                GFunction.SetLongPressButtonListen(ref (btnSoundInput), OnDownSoundInput);
                GFunction.SetLongUpButtonListen(ref (btnSoundInput), StopRecordDo);
                SetSimpleUIPos(false, transform.GetSiblingIndex());
            }
            ShowChatUI(Now_UIStatus);
            
        }
	}

	public override string ResName
	{
		get
		{
            // Also the root of the hierarchy paths built in CreateChannelToggle.
            return "UI103";

        }
	}
    
    /// <summary>
    /// Polls server time: while recording it stops once the end time passes and otherwise refreshes
    /// the countdown. When a recording block expires it returns the status to CanReady and redraws
    /// the sound controls.
    /// </summary>
    void Update()
    {
		if (Singleton<ChatRoomSys>.Inst.isRecording)
		{
			if (Singleton<GData>.Inst.ServerDateTime.CompareTo(
				Singleton<ChatRoomSys>.Inst.EndingRecordTime) > 0)
			{
					StopRecordDo();
			}
			if (Singleton<ChatRoomSys>.Inst.curRecordStatus == ChatRoomSys.EChatroom_Record_Status.Recording)
			{
				//顯示倒數秒數
				var sec = 10 - (Singleton<ChatRoomSys>.Inst.EndingRecordTime - Singleton<GData>.Inst.ServerDateTime).Seconds;
				lblRecordSec.text = string.Format(GText.Get(21659), sec);
			}
		}
		

		if (Singleton<ChatRoomSys>.Inst.curRecordStatus == ChatRoomSys.EChatroom_Record_Status.Block)
		{
			if (Singleton<GData>.Inst.ServerDateTime.CompareTo(
				Singleton<ChatRoomSys>.Inst.EndingBlockTime) > 0)
			{
				Singleton<ChatRoomSys>.Inst.curRecordStatus = ChatRoomSys.EChatroom_Record_Status.CanReady;
				Singleton<ChatRoomSys>.Inst.EndingBlockTime = Singleton<GData>.Inst.ServerDateTime;
				SetSoundMode(ChatRoomSys.curAudioStatus);
			}
		}
	}
}
