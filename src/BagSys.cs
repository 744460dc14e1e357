/*
 * Runs the client side of the player's bag and sends its requests to the server as packets on the
 * bag channel. Using an item goes through UseItemPretreatment, which sets the shared mItemInfoData
 * and runs level and kind checks. The item is then either sent at once by ExceptionProcessing or
 * handed to a quantity dialog whose callback calls UseItemProtocol. Equipment changes are staged
 * per warrior in mWarriorEquipDic: ProcessWearEquip edits a slot record, SetWearEquipToBag mirrors
 * the staged state into player data, and SendWearEquip later sends every changed slot in one
 * packet. The class also keeps a sell multi-selection list, works out fate ties between items and
 * warriors, and runs the portable-shop purchase dialogs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using MyIails;

public class BagSys : Singleton<BagSys> {
	public const byte BAG_ONE_ROW_NUM = 4;
	public const byte BAG_PAGE_KIND = 7;
	public const byte BUY_BAG_FIELD = 4;
	public const byte FILTER_BTN_NUM = 8;
	public const byte LEVEL_DICTANCE = 5;
	public const byte MAX_WEAR_EQUIP_NUM = 8;
	public const byte ONE_PAGE_ITEM_COUNT = 16;
	/// <summary>
	/// Slots 6 and 7 are the two treasure slots. The methods below use the literals 6 and 7
	/// directly, and GetRealEquipKind maps both of them to Treasure.
	/// </summary>
	public const byte LEFT_TREASURE_IDX = 6;
	public const byte RIGHT_TREASURE_IDX = 7;
	public const byte MONEY_ITEM_ID = 3;
	public const byte GOLD_MONEY_ITEM_ID = 1;
	public const byte EVOLUTION_LIMIT_LV = 35;
	public const byte OPEN_LIGHT_LIMIT_LV = 45;
	/// <summary>
	/// Upper bound for the quantity dialog that UseMultiItem shows for treasure boxes; other
	/// stackable kinds are capped at 255 instead.
	/// </summary>
	private const byte TREASUREBOX_194_USE_LIMIT = 50;
	private const byte FRAGMENT_WARRIOR = 1;
	private const byte FRAGMENT_EQUIP = 2;
	private const byte FRAGMENT_MOUNTS = 3;
	/// <summary>
	/// Command index passed to GetPortalCommand when the portable-shop flow starts.
	/// </summary>
	private const ushort TRANSFER_IDX = 10005;
	/// <summary>
	/// Item ID that SellTransfer counts and that CheckPortableShopItem looks up before the item can
	/// be used.
	/// </summary>
	private const ushort PORTABLE_SHOP_ITEM_ID = 6566;

	public BagSys.eBagKind NowBagKind;
	public BagSys.eBagGroup BagGroup;
	/// <summary>
	/// Holds the Now count of the BuyBag role counter; GetBuyBagCount compares it with mBuyBagMax,
	/// and the buy dialog shows it multiplied by 5.
	/// </summary>
	private int mLvLimit;
	private int mBuyBagMax;
	private uint mPrice;
	/// <summary>
	/// Set by UseItemProtocol when an AddValueItem is sent and consumed once by ShowItemUseHint,
	/// which clears mShowHint.
	/// </summary>
	private ushort mShowHintNum;
	private bool mShowHint;
	/// <summary>
	/// The item that the current use, dialog or selection flow acts on. It is written by
	/// UseItemPretreatment, SetHintItemInfo, MultiSelectStack and CheckPortableShopItem, and read
	/// by the protocol senders and by the dialog callbacks that fire later.
	/// </summary>
	private ItemInfo mItemInfoData;
	private PortalConsume mPortalData;
	public int NowSelect = -1;
	/// <summary>
	/// Items chosen for selling. SoldNum on each entry holds the chosen quantity, and the list is
	/// capped at 255 entries by the select helpers.
	/// </summary>
	private List<ItemInfo> mMultiSelect = new List<ItemInfo>();
	/// <summary>
	/// Items the bag UI lists in its current mode. OpenWearEquip, CheckAutoWearEquip,
	/// PickUpAutoWearEquip, OpenCompoundEquip and OpenSelectEquip each replace it with a new list.
	/// </summary>
	private List<ItemInfo> mItemDataList = new List<ItemInfo>();
	/// <summary>
	/// Cache built by Init: item types in the weapon-to-equip kind range, searched by weapon kind
	/// when fate ties name a weapon kind rather than an item.
	/// </summary>
	private List<sItemType> mFateEquiptList = new List<sItemType>();
	public byte WarriorIdx;
	private byte mRealEquipKind;
	/// <summary>
	/// Real index of the item currently worn in the slot being edited; 65535 means the slot is
	/// empty, and every wear path checks for that value.
	/// </summary>
	public ushort NowWearEquipRealIdx = 65535;
	/// <summary>
	/// Set when equipment changes have been staged; SendWearEquip only builds and sends a packet
	/// while it is set, and clears it afterwards.
	/// </summary>
	private bool mWearEquipFlag;
	/// <summary>
	/// Maps a warrior index to ten slot records. InitWarriorEquip creates an entry on first use,
	/// and the wear methods and SetWearEquipToBag edit the records in place.
	/// </summary>
	private Dictionary<byte, BagSys.sWarriorEquip[]> mWarriorEquipDic = new Dictionary<byte, BagSys.sWarriorEquip[]>();
	public ushort NowCompoundEquipRealIdx = 65535;
	public ushort NowSelectEquipRealIdx = 65535;

	/// <summary>
	/// The as cast yields null when the Bag component is missing or is not a UI071_Bag, so callers
	/// dereference it only while the bag UI is up.
	/// </summary>
	public UI071_Bag BagUI {
		get {
			UIComponent uIComponent = MonoSingleton<UGUIManager>.Inst.GetUIComponent(EUINum.Bag);
			return uIComponent as UI071_Bag;
		}
	}

	public int ItemDataCount {
		get {
			return mItemDataList.Count;
		}
	}

	/// <summary>
	/// Replaces the list reference itself, so later edits by the caller to that list show up in the
	/// bag data.
	/// </summary>
	public List<ItemInfo> ItemDataList {
		set {
			mItemDataList = value;
		}
	}

	/// <summary>
	/// InitWarriorEquip runs first so the dictionary lookup for the current WarriorIdx always finds
	/// an entry.
	/// </summary>
	public BagSys.sWarriorEquip[] WarriorEquipAy {
		get {
			InitWarriorEquip();
			return mWarriorEquipDic[WarriorIdx];
		}
	}

	public byte RealEquipKind {
		get {
			return mRealEquipKind;
		}
	}

	/// <summary>
	/// The bounds check is delegated to GUtil.CheckIndex, which fills itemInfo through the ref
	/// parameter.
	/// </summary>
	public bool TryGetItemData(int Idx, ref ItemInfo itemInfo) {
		return GUtil.CheckIndex<ItemInfo>(mItemDataList, Idx, ref itemInfo);
	}

	/// <summary>
	/// An index outside the list is ignored, so a stale index from the UI changes nothing.
	/// </summary>
	public void SetNewTip(ItemInfo InfoData, int Idx) {
		if (GUtil.CheckIndex<ItemInfo>(mItemDataList, Idx)) {
			mItemDataList[Idx] = InfoData;
		}
	}

	/// <summary>
	/// Keeps only item types whose Kind lies between WeaponRangeStart_101 and EquipRangeEnd_115
	/// inclusive; CheckFate and GetItemFateWarrior filter this list by WeaponKind.
	/// </summary>
	protected override void Init() {
		mFateEquiptList = (from X in Singleton<GData>.Inst.GetItemTypeList()
		where X.Kind >= GUtil.ToByte<ItemSys.eItemKindRange>(ItemSys.eItemKindRange.WeaponRangeStart_101)
		where X.Kind <= GUtil.ToByte<ItemSys.eItemKindRange>(ItemSys.eItemKindRange.EquipRangeEnd_115)
		select X).ToList<sItemType>();
	}

	/// <summary>
	/// The plain bag is pushed as a new page, while the other four modes are opened with OpenUI;
	/// both calls pass the mode as an int argument so the UI knows which layout to build.
	/// </summary>
	public void OpenBagUI(BagSys.eBagKind bagKind) {
		switch (bagKind) {
		case BagSys.eBagKind.Bag:
			MonoSingleton<UGUIManager>.Inst.NextPage(EUINum.Bag, new int[] {
				GUtil.ToInt<BagSys.eBagKind>(bagKind)
			});
			break;
		case BagSys.eBagKind.BagWearEquite:
		case BagSys.eBagKind.BagStore:
		case BagSys.eBagKind.BagCompound:
		case BagSys.eBagKind.BagEvolution:
			MonoSingleton<UGUIManager>.Inst.OpenUI(EUINum.Bag, new int[] {
				GUtil.ToInt<BagSys.eBagKind>(bagKind)
			});
			break;
		}
	}

	public void SetHintItemInfo(ItemInfo itemInfo) {
		mItemInfoData = itemInfo;
	}

	public ItemInfo GetHintIemInfoData() {
		return mItemInfoData;
	}

	/// <summary>
	/// Entry point for using an item. It stores the item, refuses it when its LimitLv is above the
	/// player's level, and for stacked items counts every copy in the bag. ExceptionProcessing gets
	/// the first chance to act; only when it returns false does UseMultiItem open the quantity
	/// dialog.
	/// </summary>
	public void UseItemPretreatment(ItemInfo infoData) {
		mItemInfoData = infoData;
		if (mItemInfoData.LimitLv > Singleton<GPlayerData>.Inst.Lv) {
			Singleton<GMessage>.Inst.ShowMessage(EMessageType.MiddleTextAutoFade, GText.Get(31845u));
			return;
		}
		if (mItemInfoData.NumStack >= 1) {
			ushort bagItemTotalNum = GFunction.GetBagItemTotalNum(mItemInfoData.ID);
			if (!this.ExceptionProcessing(bagItemTotalNum)) {
				this.UseMultiItem(bagItemTotalNum);
			}
		}
		else {
			this.UseItemProtocol(1);
		}
	}

	/// <summary>
	/// Returns true when it has dealt with the item itself, either by sending the use or by showing
	/// a message, so the caller skips the quantity dialog. Returning false leaves the dialog to
	/// UseMultiItem.
	/// </summary>
	private bool ExceptionProcessing(ushort totalNum) {
		bool result = false;
		int num = 0;
		if (mItemInfoData.Kind == GUtil.ToByte<ItemSys.eItemKind>(ItemSys.eItemKind.Fragment_116)) {
			// Counts how many full sets can be combined. With MosaicNum 10 and 15 pieces, num is 1
			// and exactly 10 are sent. With 25 pieces, num is 2, the method falls through to
			// false, and the dialog lets the player choose.
			num = totalNum / (ushort)mItemInfoData.MosaicNum;
			if (num == 1) {
				if (!this.CheckOverLimit(totalNum)) {
					this.UseItemProtocol(mItemInfoData.MosaicNum);
				}
				return true;
			}
		}
		else if (mItemInfoData.Kind == GUtil.ToByte<ItemSys.eItemKind>(ItemSys.eItemKind.WarriorCard_154)) {
			// CheckOverLimit only tests fragment and treasure-box kinds, so for a warrior card it
			// returns false and exactly one card is sent.
			if (!this.CheckOverLimit(totalNum)) {
				this.UseItemProtocol(1);
				return true;
			}
		}
		else if (mItemInfoData.Kind == GUtil.ToByte<ItemSys.eItemKind>(ItemSys.eItemKind.TreasureBox_194)) {
			// A single box is opened directly; for two or more, false is returned so the dialog
			// asks for a count.
			if (totalNum == 1) {
				if (!this.CheckOverLimit(totalNum)) {
					this.UseItemProtocol(1);
				}
				return true;
			}
		}
		else {
			// Portable items are sent one at a time without any limit check.
			if (mItemInfoData.Kind == GUtil.ToByte<ItemSys.eItemKind>(ItemSys.eItemKind.PortableItem_155)) {
				this.UseItemProtocol(1);
				return true;
			}
			if (mItemInfoData.Kind == GUtil.ToByte<ItemSys.eItemKind>(ItemSys.eItemKind.AddValueItem_166)) {
				// When the item type's MosaicNum is 1, one item is sent at once whatever the stack
				// size.
				if (Singleton<GData>.Inst.GetItemType(mItemInfoData.ID).MosaicNum == 1) {
					this.UseItemProtocol(1);
					return true;
				}
				if (totalNum == 1) {
					if (!this.CheckOverLimit(totalNum)) {
						this.UseItemProtocol(1);
					}
					return true;
				}
			}
			else if (mItemInfoData.Kind == GUtil.ToByte<ItemSys.eItemKind>(ItemSys.eItemKind.AgingItem_184)) {
				sItemType itemType = Singleton<GData>.Inst.GetItemType(mItemInfoData.ID);
				if (itemType.MosaicNum == 1) {
					// A single-use aging item is gated by the buff rules. The method returns true
					// even when CheckBuffItem refuses, because the refusal has already shown its
					// message.
					if (this.CheckBuffItem(itemType)) {
						this.UseItemProtocol(1);
					}
					return true;
				}
				if (totalNum == 1) {
					if (!this.CheckOverLimit(totalNum)) {
						this.UseItemProtocol(1);
					}
					return true;
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Decides whether the buff granted by an aging item may be applied on top of the player's
	/// active buffs. The item type's Speed field is the buff ID. list holds active buffs with the
	/// same ID and list2 holds active buffs in the same group; with no active buffs, or with
	/// neither match, use is allowed.
	/// </summary>
	private bool CheckBuffItem(sItemType itemType) {
		bool result = true;
		Singleton<BufSys>.Inst.SetPlayerBufInfo();
		if (Singleton<BufSys>.Inst.buffInfoList.Count == 0) {
			return result;
		}
		sBuffType buffdata = Singleton<GData>.Inst.GetBuffData(itemType.Speed);
		List<sUIBuff> list = (from X in Singleton<BufSys>.Inst.buffInfoList
		where X.Buff.ID == buffdata.ID
		select X).ToList<sUIBuff>();
		List<sUIBuff> list2 = (from X in Singleton<BufSys>.Inst.buffInfoList
		where X.Buff.Group == buffdata.Group
		select X).ToList<sUIBuff>();
		if (list.Count == 0u && list2.Count == 0u) {
			return result;
		}
		// A different buff in the same group is active. DiffHandle 1 allows use. DiffHandle 2
		// refuses with a message. DiffHandle 3 or 4 allows use only when the new priority is at
		// least that of the first active buff in the group. Any other DiffHandle value refuses
		// without a message.
		if (list.Count == 0u && list2.Count > 0u) {
			if (buffdata.DiffHandle == 1) {
				return result;
			}
			if (buffdata.DiffHandle == 2) {
				Singleton<GMessage>.Inst.ShowMessage(EMessageType.MiddleTextAutoFade, GText.Get(100539u));
			}
			else if (buffdata.DiffHandle == 3 || buffdata.DiffHandle == 4) {
				if (buffdata.Priority >= list2[0].Buff.Priority) {
					return true;
				}
				Singleton<GMessage>.Inst.ShowMessage(EMessageType.MiddleTextAutoFade, GText.Get(100538u));
			}
			result = false;
		}
		else if (list.Count > 0u) {
			// The same buff is already active. SameHandle 1 allows use and SameHandle 2 refuses.
			// Any other value refuses only when the span between server time and the active buff's
			// ending time is 23 hours or more.
			if (buffdata.SameHandle == 1) {
				return result;
			}
			if (buffdata.SameHandle == 2) {
				Singleton<GMessage>.Inst.ShowMessage(EMessageType.MiddleTextAutoFade, GText.Get(100539u));
				result = false;
			}
			else if (GFunction.DateTimeToTimeSpan(Singleton<GData>.Inst.ServerDateTime, GFunction.DelphiTimeToDateTime(list[0].EndingTime)).TotalHours >= 23) {
				Singleton<GMessage>.Inst.ShowMessage(EMessageType.MiddleTextAutoFade, GText.Get(100537u));
				result = false;
			}
		}
		return result;
	}

	/// <summary>
	/// Opens the quantity dialog with a range from 1 to num; its callback MultiItemEvent sends the
	/// chosen amount. Fragments count in whole sets: with 25 pieces and MosaicNum 10 the maximum is
	/// 2, and MultiItemEvent multiplies the choice back into pieces.
	/// </summary>
	private void UseMultiItem(ushort totalNum) {
		if (this.CheckOverLimit(totalNum)) {
			return;
		}
		int num = 0;
		if (mItemInfoData.Kind == GUtil.ToByte<ItemSys.eItemKind>(ItemSys.eItemKind.Fragment_116)) {
			num = (int)(totalNum / (ushort)mItemInfoData.MosaicNum);
			Singleton<GMessage>.Inst.ShowMessageBoxByCheckValue(GText.Get(20172u), GText.Get(20173u), 1, num, 1, null, new OnClickEvent3(this.MultiItemEvent), string.Empty);
		}
		else if (mItemInfoData.Kind == GUtil.ToByte<ItemSys.eItemKind>(ItemSys.eItemKind.TreasureBox_194)) {
			// Caps the box count at TREASUREBOX_194_USE_LIMIT, so 80 boxes give a maximum of 50
			// and 12 boxes give 12.
			if (totalNum >= TREASUREBOX_194_USE_LIMIT) {
				num = TREASUREBOX_194_USE_LIMIT;
			}
			else {
				num = (int)totalNum;
			}
			// The literal "{0}" is passed as a format argument, so the formatted tip still
			// contains a {0} placeholder alongside the coloured item name and num.
			string tip = string.Format(GText.Get(36165u), GText.ColorText(mItemInfoData.Name, GColor.GetColorLv(mItemInfoData.ColorLv)), "{0}", num);
			Singleton<GMessage>.Inst.ShowMessageBoxByCheckValue(GText.Get(20172u), tip, 1, num, 1, null, new OnClickEvent3(this.MultiItemEvent), string.Empty);
		}
		else {
			// Any other stackable kind is capped at 255, so 300 items offer at most 255.
			if (totalNum >= (ushort)255) {
				num = 255;
			}
			else {
				num = (int)totalNum;
			}
			string tip2 = string.Format(GText.Get(36165u), GText.ColorText(mItemInfoData.Name, GColor.GetColorLv(mItemInfoData.ColorLv)), "{0}", num);
			Singleton<GMessage>.Inst.ShowMessageBoxByCheckValue(GText.Get(20172u), tip2, 1, num, 1, null, new OnClickEvent3(this.MultiItemEvent), string.Empty);
		}
	}

	/// <summary>
	/// True when the number of owned warriors has reached the player's WarriorNum capacity.
	/// </summary>
	private bool CheckWarriorLimit() {
		return Singleton<GPlayerData>.Inst.GetWarriorCount() >= Singleton<GPlayerData>.Inst.WarriorNum;
	}

	private void GoToWarroirUI(GameObject Obj, int Num) {
		Singleton<MeltingSys>.Inst.OpenUI(MeltingSys.eMeltingKind.Warrior);
	}

	/// <summary>
	/// Returns true when using totalNum items must be stopped; each true path has already shown its
	/// message. Only fragments and treasure boxes are examined, so every other kind returns false.
	/// </summary>
	private bool CheckOverLimit(ushort totalNum) {
		if (mItemInfoData.Kind == GUtil.ToByte<ItemSys.eItemKind>(ItemSys.eItemKind.Fragment_116)) {
			byte b = 0;
			sBaseValue sBaseValue = new sBaseValue();
			// The first base value's Kind tells what the fragment combines into. When the item
			// type has no base values, D.error is called and b stays 0, so only the piece-count
			// check below applies.
			if (GUtil.CheckIndex<sBaseValue>(Singleton<GData>.Inst.GetItemType(mItemInfoData.ID).BaseValueAy, 0, ref sBaseValue)) {
				b = sBaseValue.Kind;
			}
			else {
				D.error("[BagSys] CheckOverLimit Error ItemID : " + mItemInfoData.ID);
			}
			// Warrior fragments cannot combine while the roster is full; the dialog's button opens
			// the warrior melting UI.
			if (this.CheckWarriorLimit() && b == 1) {
				Singleton<GMessage>.Inst.ShowMessageBoxByOneBtn(GText.Get(28097u), GText.Get(38145u), null, 0, new OnClickEvent3(this.GoToWarroirUI), 0, GText.Get(20004u), TextAnchor.MiddleCenter);
				return true;
			}
			if (totalNum < (ushort)mItemInfoData.MosaicNum) {
				Singleton<GMessage>.Inst.ShowMessage(EMessageType.MiddleTextAutoFade, GText.Get(28040u));
				return true;
			}
			// Fragments whose first base value Kind is 2 or 3 are stopped only when the bag is
			// already full.
			if (b == 2 || b == 3) {
				if (GFunction.CheckBagIsFull()) {
					this.TreasureBoxIsFullMessage();
					return true;
				}
			}
		}
		if (mItemInfoData.Kind == GUtil.ToByte<ItemSys.eItemKind>(ItemSys.eItemKind.TreasureBox_194)) {
			// Limits the count to the free bag space before checking it. With 40 boxes and 12 free
			// slots, 12 is checked against the add limit.
			totalNum = Convert.ToUInt16(totalNum > GFunction.GetBagSurplusSpace() ? GFunction.GetBagSurplusSpace() : totalNum);
			if (GFunction.CheckBagAddOverLimit(mItemInfoData.ID, totalNum) || GFunction.CheckBagIsFull()) {
				this.TreasureBoxIsFullMessage();
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Offers two ways out of a full bag: the equipment melting UI, or scrolling the bag to its
	/// purchase position.
	/// </summary>
	private void TreasureBoxIsFullMessage() {
		Singleton<GMessage>.Inst.ShowMessageBox(GText.Get(28097u), GText.Get(38144u), null, 0, new OnClickEvent3(this.OpenMeltingEvent), 0, GText.Get(38142u), new OnClickEvent3(this.MoveToBuyBag), 0, GText.Get(38143u), TextAnchor.MiddleCenter);
	}

	private void OpenMeltingEvent(GameObject Obj, int Num) {
		Singleton<MeltingSys>.Inst.OpenUI(MeltingSys.eMeltingKind.Equip);
	}

	private void MoveToBuyBag(GameObject Obj, int Num) {
		// Scrolls to the entry at index BagNowNum, which is the first position after the slots the
		// player owns.
		this.BagUI.ScrollMoveToSomeOne((int)Singleton<GPlayerData>.Inst.BagNowNum);
	}

	/// <summary>
	/// Num is the count picked in the dialog. For fragments it is a number of sets and is
	/// multiplied by MosaicNum, so choosing 2 with MosaicNum 10 sends 20 pieces.
	/// </summary>
	private void MultiItemEvent(GameObject Obj, int Num) {
		if (Singleton<ItemSys>.Inst.CheckIsFragment(mItemInfoData.Kind)) {
			this.UseItemProtocol((ushort)(Num * (int)((ushort)mItemInfoData.MosaicNum)));
		}
		else {
			this.UseItemProtocol((ushort)Num);
		}
	}

	/// <summary>
	/// Callback for the bag purchase. On success it refreshes the bag UI and the slot count, then
	/// queries the next purchase price again before showing the confirmation text.
	/// </summary>
	public void UpdateBuyBag(bool success, EUISell id) {
		if (success && id == EUISell.BuyBag) {
			this.BagUI.BuyBagUpDate();
			this.BagUI.UpDateBagNum();
			Singleton<UIConsumeSys>.Inst.Send_UIQuery(EUISell.BuyBag, null, false, 0);
			Singleton<GMessage>.Inst.ShowMessage(EMessageType.MiddleTextAutoFade, GText.Get(28134u));
		}
	}

	/// <summary>
	/// First asks the server for the BuyBag role counter; GetBuyBagCount continues once the reply
	/// arrives.
	/// </summary>
	public void BuyBag() {
		Singleton<RoleCountSys>.Inst.Send_RoleCountInfo(GUtil.ToByte<ERoleCount>(ERoleCount.BuyBag), new RoleCountSys.RoleCountCallback(this.GetBuyBagCount));
	}

	/// <summary>
	/// Now equal to Max means every purchase has been used, so only a message is shown. Otherwise
	/// the next price is read and the buy dialog opens. Nothing happens when the request failed.
	/// </summary>
	private void GetBuyBagCount(bool success, Dictionary<byte, sRoleCountInfo> infoAy) {
		if (success) {
			mLvLimit = infoAy[GUtil.ToByte<ERoleCount>(ERoleCount.BuyBag)].Now;
			mBuyBagMax = infoAy[GUtil.ToByte<ERoleCount>(ERoleCount.BuyBag)].Max;
			mPrice = Singleton<UIConsumeSys>.Inst.GetUIConsumerNextPrice(EUISell.BuyBag);
			if (mLvLimit == mBuyBagMax) {
				Singleton<GMessage>.Inst.ShowMessage(EMessageType.MiddleTextAutoFade, GText.Get(21042u));
			}
			else {
				this.ShowBuyBagMessageBox();
			}
		}
	}

	private void ShowBuyBagMessageBox() {
		// The text is formatted with mLvLimit times 5, so a Now count of 3 shows 15. The icon is
		// item 3, the same value as MONEY_ITEM_ID, and the dialog's confirm button calls
		// BuyBagPrtocol.
		Singleton<GMessage>.Inst.ShowMessageBoxByNeedValue(GText.Get(28132u), string.Format(GText.Get(28133u), mLvLimit * 5), GText.Get(20328u), GFunction.GetItemIcon(3), mPrice.ToString(), string.Empty, null, string.Empty, null, 0, null, 0, string.Empty, new OnClickEvent3(this.BuyBagPrtocol), 0, string.Empty);
	}

	/// <summary>
	/// Sends a use request for mItemInfoData: the item ID as a word, then the count as a word, on
	/// bag sub-command 3. The pushes must come before SendMsg because they fill the shared packet
	/// buffer that SendMsg sends.
	/// </summary>
	private void UseItemProtocol(ushort Num) {
		if (mItemInfoData.NumStack <= 0) {
			return;
		}
		// Remembers the amount used so ShowItemUseHint can report the gained value once the server
		// has answered.
		if (mItemInfoData.Kind == GUtil.ToByte<ItemSys.eItemKind>(ItemSys.eItemKind.AddValueItem_166)) {
			mShowHintNum = Num;
			mShowHint = true;
		}
		TPacket.PushWord(mItemInfoData.ID);
		TPacket.PushWord(Num);
		GSocket.SendMsg(eGameRule.eGR_FUNC_BAG, 3, true, null);
	}

	/// <summary>
	/// Delete request on sub-command 4: real index word, item ID word, then a one-byte count.
	/// </summary>
	private void DelItemProtocol(byte Num) {
		if (mItemInfoData.NumStack <= 0) {
			return;
		}
		TPacket.PushWord(mItemInfoData.RealIdx);
		TPacket.PushWord(mItemInfoData.ID);
		TPacket.PushByte(Num);
		GSocket.SendMsg(eGameRule.eGR_FUNC_BAG, 4, true, null);
	}

	/// <summary>
	/// Sends nothing unless CheckWearEquipSend finds a changed slot. The packet is a count byte
	/// followed, for each changed slot, by warrior index byte, slot index byte and item real index
	/// word, on sub-command 5.
	/// </summary>
	private void UseEquipProtocol() {
		if (!this.CheckWearEquipSend()) {
			return;
		}
		this.UseEquipDebug();
		List<BagSys.sWarriorEquip> changeWearEquipData = this.GetChangeWearEquipData();
		TPacket.PushByte(Convert.ToByte(changeWearEquipData.Count));
		for (int i = 0; i < changeWearEquipData.Count; i++) {
			TPacket.PushByte(changeWearEquipData[i].SendData.WarriorIdx);
			TPacket.PushByte(changeWearEquipData[i].SendData.EquipIdx);
			TPacket.PushWord(changeWearEquipData[i].SendData.ItemRealIdx);
		}
		GSocket.SendMsg(eGameRule.eGR_FUNC_BAG, 5, true, null);
	}

	private void UseEquipDebug() {
	}

	/// <summary>
	/// Use-on-warrior request on sub-command 6: item real index, item ID, then the target warrior
	/// index, each as a word.
	/// </summary>
	private void UseItemForWarrorProtocol(ushort warriorIdx) {
		if (mItemInfoData.NumStack <= 0) {
			return;
		}
		TPacket.PushWord(mItemInfoData.RealIdx);
		TPacket.PushWord(mItemInfoData.ID);
		TPacket.PushWord(warriorIdx);
		GSocket.SendMsg(eGameRule.eGR_FUNC_BAG, 6, true, null);
	}

	/// <summary>
	/// Sends the consume request with the buffer that TPacket.SendBufToTemp prepares; UpdateBuyBag
	/// handles the result.
	/// </summary>
	private void BuyBagPrtocol(GameObject Obj, int Num) {
		TPacket.SendBufToTemp();
		Singleton<UIConsumeSys>.Inst.Send_UIConsume(EUISell.BuyBag, TPacket.TempBuf, new UIConsumeSys.UIConsumerCallback(this.UpdateBuyBag), 0);
	}

	/// <summary>
	/// Runs only once per AddValueItem use, because mShowHint is cleared here. The first base
	/// value's Kind names the gained value's item type and UpBound is the gain per item, so UpBound
	/// 20 and 3 items show 60. Two ushort operands are multiplied as int, so the product does not
	/// wrap at 65535.
	/// </summary>
	public void ShowItemUseHint() {
		if (mItemInfoData == null) {
			return;
		}
		if (mItemInfoData.Kind == GUtil.ToByte<ItemSys.eItemKind>(ItemSys.eItemKind.AddValueItem_166) && mShowHint) {
			byte kind = Singleton<GData>.Inst.GetItemType(mItemInfoData.ID).BaseValueAy[0].Kind;
			ushort upBound = Singleton<GData>.Inst.GetItemType(mItemInfoData.ID).BaseValueAy[0].UpBound;
			string tip = GText.Get(Singleton<GData>.Inst.GetItemType(kind).Name);
			Singleton<GMessage>.Inst.ShowMessage(EMessageType.MiddleTextAutoFade, string.Format(GText.Get(21168u), tip, upBound * (ushort)mShowHintNum));
			mShowHint = false;
		}
	}

	public void ShowItemEffectHint() {
		if (mItemInfoData == null) {
			return;
		}
		if (mItemInfoData.Kind == GUtil.ToByte<ItemSys.eItemKind>(ItemSys.eItemKind.AgingItem_184)) {
			Singleton<GMessage>.Inst.ShowMessage(EMessageType.MiddleTextAutoFade, GText.Get(31261u));
		}
	}

	/// <summary>
	/// Prepares the equip picker for one warrior slot. A non-empty slot must hold a bag item in the
	/// weapon-to-equip kind range, otherwise D.error is called and false is returned. Candidates
	/// come from ItemSys, filtered by the warrior's allowed weapons, the slot's equip kind, the
	/// worn item and the warrior's level. Returns false with a message when there are none.
	/// </summary>
	public bool OpenWearEquip(ushort itemRealIdx, byte warriorIdx, byte realEquipKind) {
		if (itemRealIdx != 65535) {
			ItemInfo bagItemInfoData = GFunction.GetBagItemInfoData(itemRealIdx);
			if (bagItemInfoData == null) {
				D.error("Equip RealIdx Not Find");
				return false;
			}
			if (!Singleton<ItemSys>.Inst.CheckKindRange(bagItemInfoData.Kind, ItemSys.eItemKindRange.WeaponRangeStart_101, ItemSys.eItemKindRange.EquipRangeEnd_115)) {
				D.error("Equip Kind Error");
				return false;
			}
		}
		mWearEquipFlag = true;
		WarriorIdx = warriorIdx;
		NowWearEquipRealIdx = itemRealIdx;
		mRealEquipKind = realEquipKind;
		mItemDataList.Clear();
		mItemDataList = Singleton<ItemSys>.Inst.GetWarriorItemResult(this.GetLimitWeapon(), this.GetRealEquipKind(), NowWearEquipRealIdx, this.GetNowWarriorLv());
		if (mItemDataList.Count == 0) {
			Singleton<GMessage>.Inst.ShowMessage(EMessageType.MiddleTextAutoFade, this.GetNoEquipStr(this.GetRealEquipKind()));
			return false;
		}
		this.OpenBagUI(BagSys.eBagKind.BagWearEquite);
		return true;
	}

	/// <summary>
	/// Stores the slot context exactly like OpenWearEquip, then passes info straight to
	/// ProcessWearEquip; when info is the worn item, that strips it from the slot.
	/// </summary>
	public void ReomveEquip(ushort itemRealIdx, byte warriorIdx, byte realEquipKind, ItemInfo info) {
		mWearEquipFlag = true;
		WarriorIdx = warriorIdx;
		NowWearEquipRealIdx = itemRealIdx;
		mRealEquipKind = realEquipKind;
		this.ProcessWearEquip(info);
	}

	/// <summary>
	/// True when the slot has at least one candidate and the worn item is not judged at least as
	/// good, for example when the slot is empty and anything fits.
	/// </summary>
	public bool CheckWearEquipDotByOne(byte warriorIdx, byte realEquipKind) {
		bool flag = true;
		bool flag2 = false;
		this.CheckAutoWearEquip(Singleton<GPlayerData>.Inst.GetManTemp(warriorIdx).ItemAy[realEquipKind], warriorIdx, realEquipKind, ref flag, ref flag2);
		return !flag && !flag2;
	}

	/// <summary>
	/// Checks slots 0 to 7 and stops at the first one that would improve. The result comes from the
	/// last slot checked. Each check overwrites WarriorIdx, NowWearEquipRealIdx, mRealEquipKind and
	/// mItemDataList, so this should not run while the equip picker relies on them.
	/// </summary>
	public bool CheckWearEquipDot(byte warriorIdx) {
		bool flag = true;
		bool flag2 = false;
		for (byte b = 0; b < 8; b++) {
			flag = true;
			flag2 = false;
			this.CheckAutoWearEquip(Singleton<GPlayerData>.Inst.GetManTemp(warriorIdx).ItemAy[b], warriorIdx, b, ref flag, ref flag2);
			if (!flag && !flag2) {
				break;
			}
		}
		return !flag && !flag2;
	}

	/// <summary>
	/// Evaluates one slot without changing anything staged. consortFlag turns false only when
	/// candidates exist. isBatter becomes true when the worn item should stay. The candidate at
	/// index 0 of the battle-point list is the one compared.
	/// </summary>
	private void CheckAutoWearEquip(ushort itemRealIdx, byte warriorIdx, byte realEquipKind, ref bool consortFlag, ref bool isBatter) {
		if (itemRealIdx != 65535) {
			ItemInfo bagItemInfoData = GFunction.GetBagItemInfoData(itemRealIdx);
			if (bagItemInfoData == null) {
				D.error("Equip RealIdx Not Find");
				return;
			}
			if (!Singleton<ItemSys>.Inst.CheckKindRange(bagItemInfoData.Kind, ItemSys.eItemKindRange.WeaponRangeStart_101, ItemSys.eItemKindRange.EquipRangeEnd_115)) {
				D.error("Equip Kind Error");
				return;
			}
		}
		WarriorIdx = warriorIdx;
		NowWearEquipRealIdx = itemRealIdx;
		mRealEquipKind = realEquipKind;
		mItemDataList.Clear();
		mItemDataList = Singleton<ItemSys>.Inst.GetWarriorItemByBattlePointResult(this.GetLimitWeapon(), this.GetRealEquipKind(), NowWearEquipRealIdx, this.GetNowWarriorLv());
		if (mItemDataList.Count == 0) {
			return;
		}
		consortFlag = false;
		if (NowWearEquipRealIdx != 65535) {
			ItemInfo bagItemInfoData2 = GFunction.GetBagItemInfoData(itemRealIdx);
			ItemInfo itemInfo = mItemDataList[0];
			bool flag = this.CheckFate(itemInfo.ID);
			bool flag2 = this.CheckFate(bagItemInfoData2.ID);
			// Fate items win over non-fate items. Otherwise the higher BattlePoint wins: a
			// candidate at 500 against a worn 480, both non-fate, sets isBatter false and the slot
			// counts as improvable.
			if (flag && flag2) {
				isBatter = (itemInfo.BattlePoint <= bagItemInfoData2.BattlePoint);
			}
			else if (!flag && flag2) {
				isBatter = true;
			}
			else if (flag && !flag2) {
				isBatter = false;
			}
			else if (!flag && !flag2) {
				isBatter = (itemInfo.BattlePoint <= bagItemInfoData2.BattlePoint);
			}
			else {
				isBatter = true;
			}
		}
	}

	/// <summary>
	/// Runs PickUpAutoWearEquip on slots 0 to 7, which may stage a better item in each. flag3 stays
	/// true only if no slot staged anything. In that case the messages reflect the last slot
	/// checked: one when that slot had no candidate, another when its worn item was already best.
	/// </summary>
	public void AutoWearEquip(byte warriorIdx) {
		bool flag = true;
		bool flag2 = false;
		bool flag3 = true;
		for (byte b = 0; b < 8; b++) {
			flag = true;
			flag2 = false;
			this.PickUpAutoWearEquip(Singleton<GPlayerData>.Inst.GetManTemp(warriorIdx).ItemAy[b], warriorIdx, b, ref flag, ref flag2);
			if (!flag && !flag2 && flag3) {
				flag3 = false;
			}
		}
		if (flag3) {
			if (flag) {
				Singleton<GMessage>.Inst.ShowMessage(EMessageType.MiddleTextAutoFade, string.Format(GText.Get(20440u), GText.Get(20127u)));
			}
			if (flag2) {
				Singleton<GMessage>.Inst.ShowMessage(EMessageType.MiddleTextAutoFade, GText.Get(21179u));
			}
		}
	}

	/// <summary>
	/// Same comparison as CheckAutoWearEquip, but it stages the change through ProcessWearEquip and
	/// sets mWearEquipFlag so SendWearEquip will send it. An empty slot simply takes the top
	/// candidate.
	/// </summary>
	private void PickUpAutoWearEquip(ushort itemRealIdx, byte warriorIdx, byte realEquipKind, ref bool consortFlag, ref bool isBatter) {
		if (itemRealIdx != 65535) {
			ItemInfo bagItemInfoData = GFunction.GetBagItemInfoData(itemRealIdx);
			if (bagItemInfoData == null) {
				D.error("Equip RealIdx Not Find");
				return;
			}
			if (!Singleton<ItemSys>.Inst.CheckKindRange(bagItemInfoData.Kind, ItemSys.eItemKindRange.WeaponRangeStart_101, ItemSys.eItemKindRange.EquipRangeEnd_115)) {
				D.error("Equip Kind Error");
				return;
			}
		}
		mWearEquipFlag = true;
		WarriorIdx = warriorIdx;
		NowWearEquipRealIdx = itemRealIdx;
		mRealEquipKind = realEquipKind;
		mItemDataList.Clear();
		mItemDataList = Singleton<ItemSys>.Inst.GetWarriorItemByBattlePointResult(this.GetLimitWeapon(), this.GetRealEquipKind(), NowWearEquipRealIdx, this.GetNowWarriorLv());
		if (mItemDataList.Count == 0) {
			return;
		}
		consortFlag = false;
		if (NowWearEquipRealIdx == 65535) {
			this.ProcessWearEquip(mItemDataList[0]);
		}
		else {
			ItemInfo bagItemInfoData2 = GFunction.GetBagItemInfoData(itemRealIdx);
			ItemInfo itemInfo = mItemDataList[0];
			bool flag = this.CheckFate(itemInfo.ID);
			bool flag2 = this.CheckFate(bagItemInfoData2.ID);
			if (flag && flag2) {
				if (itemInfo.BattlePoint > bagItemInfoData2.BattlePoint) {
					isBatter = false;
					this.ProcessWearEquip(itemInfo);
				}
				else {
					isBatter = true;
				}
			}
			else if (!flag && flag2) {
				isBatter = true;
			}
			else if (flag && !flag2) {
				isBatter = false;
				this.ProcessWearEquip(itemInfo);
			}
			else if (!flag && !flag2) {
				if (itemInfo.BattlePoint > bagItemInfoData2.BattlePoint) {
					isBatter = false;
					this.ProcessWearEquip(itemInfo);
				}
				else {
					isBatter = true;
				}
			}
			else {
				isBatter = true;
			}
		}
	}

	/// <summary>
	/// Collects every slot record marked changed across all staged warriors, skipping records whose
	/// SendData has no slot index (255). Each record is a struct, so the list holds copies, though
	/// RemoveData is still the same list object.
	/// </summary>
	public List<BagSys.sWarriorEquip> GetChangeWearEquipData() {
		List<BagSys.sWarriorEquip> list = new List<BagSys.sWarriorEquip>();
		byte[] array = mWarriorEquipDic.Keys.ToArray<byte>();
		for (int i = 0; i < array.Length; i++) {
			for (int j = 0; j < 10; j++) {
				if (mWarriorEquipDic[array[i]][j].IsDataChange) {
					if (mWarriorEquipDic[array[i]][j].SendData.EquipIdx != 255) {
						list.Add(mWarriorEquipDic[array[i]][j]);
					}
				}
			}
		}
		return list;
	}

	public ushort GetNowWarriorLv() {
		return Singleton<GPlayerData>.Inst.GetWarrior(WarriorIdx).Level.Lv;
	}

	/// <summary>
	/// The flag is cleared even when UseEquipProtocol finds nothing to send, so a second call does
	/// nothing until new changes are staged.
	/// </summary>
	public void SendWearEquip() {
		if (mWearEquipFlag) {
			this.UseEquipProtocol();
			mWearEquipFlag = false;
		}
	}

	public void ClearWarriorEquipData() {
		if (mWarriorEquipDic != null) {
			mWarriorEquipDic.Clear();
		}
		mRealEquipKind = 0;
		WarriorIdx = 0;
		NowWearEquipRealIdx = 0;
	}

	/// <summary>
	/// Makes the current staged state the new baseline. Comparison is set from SendData, and the
	/// removal lists and change flags are cleared. The records live in arrays, so calling a struct
	/// method on an array element changes the stored element itself. While the bag UI is still open
	/// the flag is raised again; otherwise the slot context is reset.
	/// </summary>
	public void ResetWarriorEquipData() {
		byte[] array = null;
		for (int i = 0; i < mWarriorEquipDic.Count; i++) {
			if (array == null) {
				array = mWarriorEquipDic.Keys.ToArray<byte>();
			}
			for (int j = 0; j < 10; j++) {
				mWarriorEquipDic[array[i]][j].RemoveData.Clear();
				mWarriorEquipDic[array[i]][j].IsDataChange = false;
				mWarriorEquipDic[array[i]][j].SetInitail();
			}
		}
		if (MonoSingleton<UGUIManager>.Inst.IsUIVisible(EUINum.Bag)) {
			mWearEquipFlag = true;
		}
		else {
			mRealEquipKind = 0;
			WarriorIdx = 0;
			NowWearEquipRealIdx = 0;
		}
	}

	/// <summary>
	/// Builds the ten slot records for WarriorIdx from the player's current equipment, once per
	/// warrior. Each occupied slot gets NowWear filled and copied into SendData, then into
	/// Comparison, so a fresh record reports no change.
	/// </summary>
	private void InitWarriorEquip() {
		if (!mWarriorEquipDic.ContainsKey(WarriorIdx)) {
			BagSys.sWarriorEquip[] array = new BagSys.sWarriorEquip[]{
				new BagSys.sWarriorEquip(true),
				new BagSys.sWarriorEquip(true),
				new BagSys.sWarriorEquip(true),
				new BagSys.sWarriorEquip(true),
				new BagSys.sWarriorEquip(true),
				new BagSys.sWarriorEquip(true),
				new BagSys.sWarriorEquip(true),
				new BagSys.sWarriorEquip(true),
				new BagSys.sWarriorEquip(true),
				new BagSys.sWarriorEquip(true)
			};
			ushort[] itemAy = Singleton<GPlayerData>.Inst.GetManTemp(WarriorIdx).ItemAy;
			for (byte b = 0; b < itemAy.Length; b++) {
				if (itemAy[b] != 65535) {
					array[b].NowWear.EquipIdx = b;
					array[b].NowWear.ItemRealIdx = itemAy[b];
					array[b].NowWear.WarriorIdx = WarriorIdx;
					array[b].SetSendData();
					array[b].SetInitail();
				}
			}
			mWarriorEquipDic.Add(WarriorIdx, array);
		}
	}

	/// <summary>
	/// Before the change scan, two treasure records whose SendData point at the same slot index,
	/// with both warriors set, are given back their own indexes 6 and 7. Every record then
	/// recomputes IsDataChange, and the method returns true if any warrior has a changed slot.
	/// </summary>
	private bool CheckWearEquipSend() {
		bool result = false;
		byte[] array = mWarriorEquipDic.Keys.ToArray<byte>();
		for (int i = 0; i < array.Length; i++) {
			if (mWarriorEquipDic[array[i]][6].SendData.EquipIdx == mWarriorEquipDic[array[i]][7].SendData.EquipIdx && mWarriorEquipDic[array[i]][6].SendData.WarriorIdx != 255 && mWarriorEquipDic[array[i]][7].SendData.WarriorIdx != 255) {
				mWarriorEquipDic[array[i]][6].SendData.EquipIdx = 6;
				mWarriorEquipDic[array[i]][7].SendData.EquipIdx = 7;
			}
			for (int j = 0; j < 10; j++) {
				mWarriorEquipDic[array[i]][j].CheckHaveChange();
			}
		}
		for (int k = 0; k < array.Length; k++) {
			for (int l = 0; l < 10; l++) {
				if (mWarriorEquipDic[array[k]][l].IsDataChange) {
					result = true;
					break;
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Reads the warrior type's Weapon bitmask and, for each bit i from 1 to MAX_WEAPON_KIND that
	/// GUtil.GetFlag reports as set, takes the enum value at position i-1 of Enum.GetValues. With
	/// bits 1 and 3 set, positions 0 and 2 are returned.
	/// </summary>
	public List<ItemSys.eWeaponKind> GetLimitWeapon() {
		List<ItemSys.eWeaponKind> list = new List<ItemSys.eWeaponKind>();
		ItemSys.eWeaponKind[] array = (ItemSys.eWeaponKind[])Enum.GetValues(typeof(ItemSys.eWeaponKind));
		ushort weapon = Singleton<GData>.Inst.GetWarriorData(Singleton<GPlayerData>.Inst.GetWarrior(WarriorIdx).ID).Weapon;
		for (int i = 1; i <= (int)GConst.MAX_WEAPON_KIND; i++) {
			if (GUtil.GetFlag(weapon, i)) {
				list.Add(array[i - 1]);
			}
		}
		return list;
	}

	/// <summary>
	/// Maps a slot index to its equip kind. Both 6 and 7 are Treasure, and any index outside 0 to 7
	/// falls back to Weapon.
	/// </summary>
	public ItemSys.eEquipKind GetRealEquipKind() {
		switch (mRealEquipKind) {
		case 0:
			return ItemSys.eEquipKind.Weapon;
		case 1:
			return ItemSys.eEquipKind.Helmet;
		case 2:
			return ItemSys.eEquipKind.Armor;
		case 3:
			return ItemSys.eEquipKind.InnerArmor;
		case 4:
			return ItemSys.eEquipKind.Shoe;
		case 5:
			return ItemSys.eEquipKind.Mounts;
		case 6:
		case 7:
			return ItemSys.eEquipKind.Treasure;
		}
		return ItemSys.eEquipKind.Weapon;
	}

	/// <summary>
	/// Mirrors the staged records into player data. Treasure order is normalised first. Every
	/// removed item is marked unequipped (byte.MaxValue) and tied to the warrior that removed it. A
	/// filled slot marks its item as worn by that warrior, and an emptied slot releases its
	/// OldItemRealIdx. ItemSys.SetEquip then runs once at the end.
	/// </summary>
	public void SetWearEquipToBag() {
		byte b = 0;
		for (int i = 0; i < mWarriorEquipDic.Count; i++) {
			b = mWarriorEquipDic.Keys.ToArray<byte>()[i];
			this.ProcessTreasureChange(b, mWarriorEquipDic[b][6].NowWear, mWarriorEquipDic[b][7].NowWear);
			for (int j = 0; j < 10; j++) {
				for (int k = 0; k < mWarriorEquipDic[b][j].RemoveData.Count; k++) {
					Singleton<GPlayerData>.Inst.SetBagEquip(mWarriorEquipDic[b][j].RemoveData[k].OldItemRealIdx, byte.MaxValue);
					Singleton<GPlayerData>.Inst.SetBagManTemp(mWarriorEquipDic[b][j].RemoveData[k].OldItemRealIdx, mWarriorEquipDic[b][j].RemoveData[k].WarriorIdx);
				}
				if (mWarriorEquipDic[b][j].NowWear.EquipIdx != 255) {
					if (mWarriorEquipDic[b][j].NowWear.ItemRealIdx != 65535) {
						Singleton<GPlayerData>.Inst.SetBagEquip(mWarriorEquipDic[b][j].NowWear.ItemRealIdx, mWarriorEquipDic[b][j].NowWear.WarriorIdx);
						Singleton<GPlayerData>.Inst.SetBagManTemp(mWarriorEquipDic[b][j].NowWear.ItemRealIdx, mWarriorEquipDic[b][j].NowWear.WarriorIdx);
					}
					else {
						Singleton<GPlayerData>.Inst.SetBagEquip(mWarriorEquipDic[b][j].NowWear.OldItemRealIdx, byte.MaxValue);
						Singleton<GPlayerData>.Inst.SetBagManTemp(mWarriorEquipDic[b][j].NowWear.OldItemRealIdx, mWarriorEquipDic[b][j].NowWear.WarriorIdx);
					}
				}
			}
		}
		Singleton<ItemSys>.Inst.SetEquip();
	}

	/// <summary>
	/// Swaps the two treasure records of any warrior whose left and right slots hold exactly
	/// leftIdx and rightIdx, in that order.
	/// </summary>
	public void ChangeTreasure(ushort leftIdx, ushort rightIdx) {
		byte b = 0;
		for (int i = 0; i < mWarriorEquipDic.Count; i++) {
			b = mWarriorEquipDic.Keys.ToArray<byte>()[i];
			if (mWarriorEquipDic[b][6].NowWear.ItemRealIdx == leftIdx && mWarriorEquipDic[b][7].NowWear.ItemRealIdx == rightIdx) {
				mWarriorEquipDic[b][6].NowWear.ItemRealIdx = rightIdx;
				mWarriorEquipDic[b][7].NowWear.ItemRealIdx = leftIdx;
			}
		}
	}

	/// <summary>
	/// Stages putting infoData into the slot given by WarriorIdx and mRealEquipKind, then mirrors
	/// the result into the bag. When the warrior already has an item staged in that slot,
	/// ProcessWearEquipHaveData decides. Otherwise the cases are: the warrior's own worn item is
	/// stripped, a different item of this warrior replaces the worn one, an unused item (UseIdx 255
	/// or 254) replaces an occupied slot, and anything else is worn into the empty slot.
	/// </summary>
	public void ProcessWearEquip(ItemInfo infoData) {
		this.InitWarriorEquip();
		mWarriorEquipDic[WarriorIdx][mRealEquipKind].IsDataChange = true;
		if (this.CheckHaveWearEquip(mRealEquipKind)) {
			this.ProcessWearEquipHaveData(infoData);
			this.SetWearEquipToBag();
			return;
		}
		if (WarriorIdx == infoData.UseIdx) {
			if (NowWearEquipRealIdx == infoData.RealIdx) {
				this.StripEquip(WarriorIdx, mRealEquipKind, infoData.RealIdx, this.SetStripEquipData(infoData));
			}
			else {
				this.ChangeEquip(WarriorIdx, mRealEquipKind, this.SetStripEquipData(GFunction.GetBagItemInfoData(NowWearEquipRealIdx)), this.SetWearEquipData(infoData));
			}
		}
		else if ((infoData.UseIdx == 255 || infoData.UseIdx == 254) && NowWearEquipRealIdx != 65535) {
			this.ChangeEquip(WarriorIdx, mRealEquipKind, this.SetStripEquipData(GFunction.GetBagItemInfoData(NowWearEquipRealIdx)), this.SetWearEquipData(infoData));
		}
		else {
			this.WearEquip(WarriorIdx, mRealEquipKind, this.SetWearEquipData(infoData));
		}
		this.SetWearEquipToBag();
	}

	/// <summary>
	/// Acts only when the slot's staged item belongs to this warrior and the item fits the slot:
	/// treasures use mRealEquipKind because they have two slots, and other kinds are mapped by
	/// TransEquipIdx. The same item is stripped, an empty slot is filled, and an occupied slot is
	/// swapped.
	/// </summary>
	private void ProcessWearEquipHaveData(ItemInfo infoData) {
		if (mWarriorEquipDic[WarriorIdx][mRealEquipKind].NowWear.WarriorIdx == WarriorIdx) {
			byte b;
			if (infoData.Kind == GUtil.ToInt<ItemSys.eEquipKind>(ItemSys.eEquipKind.Treasure)) {
				b = mRealEquipKind;
			}
			else {
				b = GFunction.TransEquipIdx(infoData.Kind);
			}
			if (mWarriorEquipDic[WarriorIdx][mRealEquipKind].NowWear.EquipIdx != b) {
				return;
			}
			if (mWarriorEquipDic[WarriorIdx][mRealEquipKind].NowWear.ItemRealIdx == infoData.RealIdx) {
				this.StripEquip(WarriorIdx, mRealEquipKind, infoData.RealIdx, this.SetStripEquipData(infoData));
				return;
			}
			if (mWarriorEquipDic[WarriorIdx][mRealEquipKind].NowWear.ItemRealIdx == 65535) {
				this.WearEquip(WarriorIdx, mRealEquipKind, this.SetWearEquipData(infoData));
			}
			else {
				this.ChangeEquip(WarriorIdx, mRealEquipKind, this.SetStripEquipData(GFunction.GetBagItemInfoData(mWarriorEquipDic[WarriorIdx][mRealEquipKind].NowWear.ItemRealIdx)), this.SetWearEquipData(infoData));
			}
		}
	}

	/// <summary>
	/// When the left treasure slot is empty but the right one holds an item, the two records are
	/// exchanged so the item moves to slot 6. NowWear, Comparison and SendData all move between the
	/// records, and the index fields are rewritten to 6 and 7. The parameters are copies, so the
	/// results are written back explicitly and change flags are recomputed.
	/// </summary>
	private void ProcessTreasureChange(byte key, BagSys.sWarriorEquipData leftData, BagSys.sWarriorEquipData rightData) {
		if (leftData.ItemRealIdx == 65535 && rightData.ItemRealIdx != 65535) {
			BagSys.sWarriorEquipData comparison = mWarriorEquipDic[key][7].Comparison;
			BagSys.sWarriorEquipData comparison2 = mWarriorEquipDic[key][6].Comparison;
			BagSys.sWarriorEquipData sendData = mWarriorEquipDic[key][7].SendData;
			BagSys.sWarriorEquipData sendData2 = mWarriorEquipDic[key][6].SendData;
			rightData.EquipIdx = 6;
			sendData.EquipIdx = 6;
			if (leftData.EquipIdx != 255) {
				leftData.EquipIdx = 7;
			}
			mWarriorEquipDic[key][6].NowWear = rightData;
			mWarriorEquipDic[key][6].Comparison = comparison;
			mWarriorEquipDic[key][6].SendData = sendData;
			mWarriorEquipDic[key][7].NowWear = leftData;
			mWarriorEquipDic[key][7].Comparison = comparison2;
			mWarriorEquipDic[key][7].SendData = sendData2;
			mWarriorEquipDic[key][6].CheckHaveChange();
			mWarriorEquipDic[key][7].CheckHaveChange();
		}
	}

	/// <summary>
	/// Records the removal and empties the slot, keeping itemRealIdx as OldItemRealIdx so
	/// SetWearEquipToBag can release it.
	/// </summary>
	private void StripEquip(byte warriorIdx, byte realEquipKind, ushort itemRealIdx, BagSys.sWarriorEquipData Data) {
		mWarriorEquipDic[warriorIdx][realEquipKind].RemoveData.Add(Data);
		mWarriorEquipDic[warriorIdx][realEquipKind].ChangeEquip(warriorIdx, realEquipKind, itemRealIdx);
	}

	/// <summary>
	/// Records the removed item, then points both the shown and the to-send state at the new item.
	/// </summary>
	private void ChangeEquip(byte warriorIdx, byte realEquipKind, BagSys.sWarriorEquipData removeData, BagSys.sWarriorEquipData wearData) {
		mWarriorEquipDic[warriorIdx][realEquipKind].RemoveData.Add(removeData);
		mWarriorEquipDic[warriorIdx][realEquipKind].NowWear = wearData;
		mWarriorEquipDic[warriorIdx][realEquipKind].SendData = wearData;
	}

	private void WearEquip(byte warriorIdx, byte realEquipKind, BagSys.sWarriorEquipData wearData) {
		mWarriorEquipDic[warriorIdx][realEquipKind].NowWear = wearData;
		mWarriorEquipDic[warriorIdx][realEquipKind].SendData = wearData;
	}

	/// <summary>
	/// Builds a removal record for this warrior and slot. Item indexes are filled only when
	/// infoData is the worn item: ItemRealIdx becomes 65535 and OldItemRealIdx is the staged item,
	/// or infoData itself when nothing is staged. Otherwise both indexes stay at 65535.
	/// </summary>
	private BagSys.sWarriorEquipData SetStripEquipData(ItemInfo infoData) {
		BagSys.sWarriorEquipData result = new BagSys.sWarriorEquipData(true);
		result.WarriorIdx = WarriorIdx;
		if (infoData.Kind == GUtil.ToByte<ItemSys.eEquipKind>(ItemSys.eEquipKind.Treasure)) {
			result.EquipIdx = mRealEquipKind;
		}
		else {
			result.EquipIdx = GFunction.TransEquipIdx(infoData.Kind);
		}
		if (NowWearEquipRealIdx == infoData.RealIdx) {
			if (this.CheckHaveWearEquip(GFunction.TransEquipIdx(infoData.Kind))) {
				result.OldItemRealIdx = mWarriorEquipDic[WarriorIdx][mRealEquipKind].NowWear.ItemRealIdx;
			}
			else {
				result.OldItemRealIdx = infoData.RealIdx;
			}
			result.ItemRealIdx = 65535;
		}
		return result;
	}

	/// <summary>
	/// Builds a wear record. Both indexes are set to infoData's real index unless it is the item
	/// already worn, in which case they stay 65535.
	/// </summary>
	private BagSys.sWarriorEquipData SetWearEquipData(ItemInfo infoData) {
		BagSys.sWarriorEquipData result = new BagSys.sWarriorEquipData(true);
		result.WarriorIdx = WarriorIdx;
		if (infoData.Kind == GUtil.ToInt<ItemSys.eEquipKind>(ItemSys.eEquipKind.Treasure)) {
			result.EquipIdx = mRealEquipKind;
		}
		else {
			result.EquipIdx = GFunction.TransEquipIdx(infoData.Kind);
		}
		if (NowWearEquipRealIdx != infoData.RealIdx) {
			result.OldItemRealIdx = infoData.RealIdx;
			result.ItemRealIdx = infoData.RealIdx;
		}
		return result;
	}

	/// <summary>
	/// True when one of the warrior's ten records belongs to WarriorIdx, uses slot index equipKind
	/// and holds an item.
	/// </summary>
	private bool CheckHaveWearEquip(byte equipKind) {
		for (int i = 0; i < mWarriorEquipDic[WarriorIdx].Length; i++) {
			if (mWarriorEquipDic[WarriorIdx][i].NowWear.WarriorIdx == WarriorIdx && mWarriorEquipDic[WarriorIdx][i].NowWear.EquipIdx == equipKind && mWarriorEquipDic[WarriorIdx][i].NowWear.ItemRealIdx != 65535) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Inserts the slot kind's name text into format text 20440. A kind not listed leaves num at 0.
	/// </summary>
	private string GetNoEquipStr(ItemSys.eEquipKind equipKind) {
		string format = GText.Get(20440u);
		uint num = 0u;
		switch (equipKind) {
		case ItemSys.eEquipKind.Weapon:
			num = 20194u;
			break;
		case ItemSys.eEquipKind.Helmet:
			num = 20195u;
			break;
		case ItemSys.eEquipKind.Armor:
			num = 20196u;
			break;
		case ItemSys.eEquipKind.InnerArmor:
			num = 20197u;
			break;
		case ItemSys.eEquipKind.Shoe:
			num = 20198u;
			break;
		case ItemSys.eEquipKind.Mounts:
			num = 20200u;
			break;
		case ItemSys.eEquipKind.Treasure:
			num = 20199u;
			break;
		}
		return string.Format(format, GText.Get(num));
	}

	/// <summary>
	/// True when itemID is tied by fate to the current warrior. Ties whose data ID is 0 are
	/// dropped. Kind 2 ties match item IDs listed in their conditions. Kind 8 ties list items whose
	/// WeaponKind is expanded to every cached equipment of that weapon kind, so any sword can match
	/// a tie naming one sword.
	/// </summary>
	public bool CheckFate(ushort itemID) {
		List<sTiesType> list = new List<sTiesType>();
		sWarriorType warriorData = Singleton<GData>.Inst.GetWarriorData(Singleton<GPlayerData>.Inst.GetWarrior(WarriorIdx).ID);
		for (int i = 0; i < warriorData.Ties.Length; i++) {
			sTiesType tiesData = Singleton<GData>.Inst.GetTiesData(warriorData.Ties[i]);
			if (tiesData.ID != 0) {
				list.Add(tiesData);
			}
		}
		List<sTiesType> list2 = list;
		list = (from X in list
		where X.Kind == 2
		select X).ToList<sTiesType>();
		for (int j = 0; j < list.Count; j++) {
			for (int k = 0; k < list[j].ConditionAy.Length; k++) {
				if (list[j].ConditionAy[k] == itemID) {
					return true;
				}
			}
		}
		list2 = (from X in list2
		where X.Kind == 8
		select X).ToList<sTiesType>();
		sItemType itemtype = new sItemType(true);
		for (int l = 0; l < list2.Count; l++) {
			for (int m = 0; m < list2[l].ConditionAy.Length; m++) {
				if (list2[l].ConditionAy[m] != 0 && Singleton<GData>.Inst.TryGetItemType(list2[l].ConditionAy[m], out itemtype) && itemtype.WeaponKind != 0) {
					List<sItemType> list3 = (from X in this.mFateEquiptList
					where X.WeaponKind == itemtype.WeaponKind
					select X).ToList<sItemType>();
					for (int n = 0; n < list3.Count; n++) {
						if (list3[n].ID == itemID) {
							return true;
						}
					}
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Reverse lookup across all warriors. It first gathers the IDs of every Kind 2 tie naming
	/// itemID and every Kind 8 tie whose weapon kind covers it, then returns each warrior whose
	/// Ties contain one of those IDs, listing each warrior once.
	/// </summary>
	public ushort[] GetItemFateWarrior(ushort itemID) {
		List<sTiesType> list = (from X in Singleton<GData>.Inst.GetTiesDataAy().Values
		where X.Kind == 2
		select X).ToList<sTiesType>();
		List<ushort> list2 = new List<ushort>();
		for (int i = 0; i < list.Count; i++) {
			for (int j = 0; j < list[i].ConditionAy.Length; j++) {
				if (list[i].ConditionAy[j] == itemID) {
					list2.Add(list[i].ID);
					break;
				}
			}
		}
		List<sTiesType> list3 = (from X in Singleton<GData>.Inst.GetTiesDataAy().Values
		where X.Kind == 8
		select X).ToList<sTiesType>();
		List<ushort> list4 = new List<ushort>();
		sItemType itemtype = new sItemType(true);
		for (int k = 0; k < list3.Count; k++) {
			for (int l = 0; l < list3[k].ConditionAy.Length; l++) {
				if (list3[k].ConditionAy[l] != 0 && Singleton<GData>.Inst.TryGetItemType(list3[k].ConditionAy[l], out itemtype) && itemtype.WeaponKind != 0) {
					List<sItemType> list5 = (from X in this.mFateEquiptList
					where X.WeaponKind == itemtype.WeaponKind
					select X).ToList<sItemType>();
					for (int m = 0; m < list5.Count; m++) {
						if (list5[m].ID == itemID) {
							list2.Add(list3[k].ID);
						}
					}
				}
			}
		}
		List<sWarriorType> list6 = Singleton<GData>.Inst.GetWarriorDataAy().Values.ToList<sWarriorType>();
		for (int n = 0; n < list6.Count; n++) {
			for (int num = 0; num < list6[n].Ties.Length; num++) {
				for (int num2 = 0; num2 < list2.Count; num2++) {
					if (list6[n].Ties[num] == list2[num2] && !list4.Contains(list6[n].ID)) {
						list4.Add(list6[n].ID);
					}
				}
			}
		}
		return list4.ToArray();
	}

	/// <summary>
	/// One-button box whose only action logs out; the message system's InquiryUICloseBtnHide is
	/// then called on it.
	/// </summary>
	public void DataErrorDoOffLine() {
		Singleton<GMessage>.Inst.ShowMessageBoxByOneBtn(GText.Get(21570u), GText.Get(21569u), null, 0, new OnClickEvent3(this.DoOffLine), 0, GText.Get(20001u), TextAnchor.MiddleCenter);
		Singleton<GMessage>.Inst.InquiryUICloseBtnHide();
	}

	private void DoOffLine(GameObject Obj, int Num) {
		Singleton<SettingSys>.Inst.Logout();
	}

	/// <summary>
	/// Toggles one bag entry in the sell selection. Equipment is toggled as a single piece. A
	/// stacked item that is already selected is removed. An unselected stack goes through
	/// MultiSelectStack, which may ask for a quantity.
	/// </summary>
	public void SetMultiSelect(ItemInfo infoData, ushort Idx) {
		if (Idx >= mItemDataList.Count) {
			return;
		}
		if (Singleton<ItemSys>.Inst.CheckKindRange(infoData.Kind, ItemSys.eItemKindRange.WeaponRangeStart_101, ItemSys.eItemKindRange.EquipRangeEnd_115)) {
			this.MultiSelectOneSatck(infoData);
		}
		else if (mMultiSelect.Contains(infoData)) {
			Singleton<StoreSys>.Inst.SelectStateDeSelect(infoData.Name);
			mMultiSelect.Remove(infoData);
			this.BagUI.SelectBoxUpDate();
			Singleton<StoreSys>.Inst.UI.SetSoldOutText();
		}
		else {
			this.MultiSelectStack(infoData);
		}
	}

	/// <summary>
	/// An empty input only shows a message. Otherwise the select or deselect pass runs and
	/// selectKind flips, so the next press of the same button does the opposite.
	/// </summary>
	public void SetMultiSelectKindOfAll(ItemInfo[] infoData, bool oneKind, ref BagSys.eSelectionKind selectKind) {
		if (infoData.Length == 0) {
			Singleton<GMessage>.Inst.ShowMessage(EMessageType.MiddleTextAutoFade, GText.Get(21244u));
			return;
		}
		this.MultiSelectProcess(infoData, selectKind, oneKind);
		this.SetSelectionKind(ref selectKind);
		this.BagUI.SelectBoxUpDate();
		Singleton<StoreSys>.Inst.UI.SetSoldOutText();
	}

	public bool CheckMultiSelect(ItemInfo infoData) {
		return mMultiSelect.Contains(infoData);
	}

	public void ClearMultiSelect() {
		mMultiSelect.Clear();
	}

	/// <summary>
	/// Total quantity selected, counting each entry's SoldNum; for example 1 sword plus 5 potions
	/// gives 6.
	/// </summary>
	public int GetMultiSelectDisplayCount() {
		int num = 0;
		for (int i = 0; i < mMultiSelect.Count; i++) {
			num += (int)mMultiSelect[i].SoldNum;
		}
		return num;
	}

	/// <summary>
	/// Returns the live list, so callers see and can change the selection directly.
	/// </summary>
	public List<ItemInfo> GetMultiSelectData() {
		return mMultiSelect;
	}

	/// <summary>
	/// Equipment adds its SellMoney once per entry. Other items add SellMoney times SoldNum, so 30
	/// each for 5 potions adds 150.
	/// </summary>
	public uint GetMultiSelectPrice() {
		uint num = 0u;
		for (int i = 0; i < mMultiSelect.Count; i++) {
			if (Singleton<ItemSys>.Inst.CheckKindRange(mMultiSelect[i].Kind, ItemSys.eItemKindRange.WeaponRangeStart_101, ItemSys.eItemKindRange.EquipRangeEnd_115)) {
				num += mMultiSelect[i].SellMoney;
			}
			else {
				num += mMultiSelect[i].SellMoney * (uint)mMultiSelect[i].SoldNum;
			}
		}
		return num;
	}

	private void MultiSelectProcess(ItemInfo[] infoData, BagSys.eSelectionKind selectKind, bool oneKind) {
		if (selectKind == BagSys.eSelectionKind.AllSelect) {
			this.AllSelection(infoData, selectKind);
		}
		else if (oneKind) {
			this.AnitSelectionByOneKind(infoData);
		}
		else {
			this.AnitSelectionByMultiKind(infoData);
		}
	}

	/// <summary>
	/// Toggles a single-piece selection with SoldNum 1. Adding is refused with a message once 255
	/// entries are selected, and the UI refreshes after any change.
	/// </summary>
	private void MultiSelectOneSatck(ItemInfo infoData) {
		if (mMultiSelect.Contains(infoData)) {
			Singleton<StoreSys>.Inst.SelectStateDeSelect(infoData.Name);
			mMultiSelect.Remove(infoData);
		}
		else {
			if (mMultiSelect.Count >= 255) {
				Singleton<GMessage>.Inst.ShowMessage(EMessageType.MiddleTextAutoFade, GText.Get(38239u));
				return;
			}
			Singleton<StoreSys>.Inst.SelectStateSelect(infoData.Name);
			infoData.SoldNum = 1;
			mMultiSelect.Add(infoData);
		}
		this.BagUI.SelectBoxUpDate();
		Singleton<StoreSys>.Inst.UI.SetSoldOutText();
	}

	/// <summary>
	/// A stack of one is treated as a single piece. Larger stacks open a dialog from 1 to NumStack,
	/// starting at NumStack, and the item is kept in mItemInfoData for the callback.
	/// </summary>
	private void MultiSelectStack(ItemInfo infoData) {
		if (infoData.NumStack == 1) {
			this.MultiSelectOneSatck(infoData);
		}
		else {
			if (mMultiSelect.Count >= 255) {
				Singleton<GMessage>.Inst.ShowMessage(EMessageType.MiddleTextAutoFade, GText.Get(38239u));
				return;
			}
			mItemInfoData = infoData;
			string tip = string.Format(GText.Get(36165u), GText.ColorText(mItemInfoData.Name, GColor.GetColorLv(mItemInfoData.ColorLv)), "{0}", mItemInfoData.NumStack);
			Singleton<GMessage>.Inst.ShowMessageBoxByCheckValue(GText.Get(20501u), tip, 1, (int)mItemInfoData.NumStack, (int)mItemInfoData.NumStack, null, new OnClickEvent3(this.MultiSelectStackEvent), string.Empty);
		}
	}

	private void MultiSelectStackEvent(GameObject Obj, int Num) {
		this.MultiSelectStackEvent(Num);
	}

	/// <summary>
	/// Adds the remembered item with the chosen quantity as SoldNum, unless 255 entries are already
	/// selected.
	/// </summary>
	private void MultiSelectStackEvent(int Num) {
		if (mMultiSelect.Count >= 255) {
			Singleton<GMessage>.Inst.ShowMessage(EMessageType.MiddleTextAutoFade, GText.Get(38239u));
			return;
		}
		Singleton<StoreSys>.Inst.SelectStateSelect(mItemInfoData.Name);
		mItemInfoData.SoldNum = (byte)Num;
		mMultiSelect.Add(mItemInfoData);
		this.BagUI.SelectBoxUpDate();
		Singleton<StoreSys>.Inst.UI.SetSoldOutText();
	}

	/// <summary>
	/// Adds every unselected item with SoldNum 1 for equipment or the whole stack otherwise, and
	/// stops once 255 entries are selected. Items already selected are removed only when selectKind
	/// is AntiSelect.
	/// </summary>
	private void AllSelection(ItemInfo[] infoData, BagSys.eSelectionKind selectKind) {
		for (int i = 0; i < infoData.Length; i++) {
			if (!mMultiSelect.Contains(infoData[i])) {
				if (Singleton<ItemSys>.Inst.CheckKindRange(infoData[i].Kind, ItemSys.eItemKindRange.WeaponRangeStart_101, ItemSys.eItemKindRange.EquipRangeEnd_115)) {
					infoData[i].SoldNum = 1;
				}
				else {
					infoData[i].SoldNum = infoData[i].NumStack;
				}
				if (mMultiSelect.Count >= 255) {
					break;
				}
				mMultiSelect.Add(infoData[i]);
			}
			else if (selectKind == BagSys.eSelectionKind.AntiSelect) {
				mMultiSelect.Remove(infoData[i]);
			}
		}
	}

	/// <summary>
	/// Removes every selected entry whose ColorLv matches the first given item. The index steps
	/// back after each removal because the following entries shift down; with entries A(3), B(3),
	/// C(2) and colour 3, only C remains.
	/// </summary>
	private void AnitSelectionByOneKind(ItemInfo[] infoData) {
		for (int i = 0; i < mMultiSelect.Count; i++) {
			if (mMultiSelect[i].ColorLv == infoData[0].ColorLv) {
				mMultiSelect.Remove(mMultiSelect[i]);
				i--;
			}
		}
	}

	private void AnitSelectionByMultiKind(ItemInfo[] infoData) {
		for (int i = 0; i < infoData.Length; i++) {
			mMultiSelect.Remove(infoData[i]);
		}
	}

	private void SetSelectionKind(ref BagSys.eSelectionKind selectKind) {
		if (selectKind == BagSys.eSelectionKind.AllSelect) {
			selectKind = BagSys.eSelectionKind.AntiSelect;
		}
		else {
			selectKind = BagSys.eSelectionKind.AllSelect;
		}
	}

	/// <summary>
	/// Uses the item type's second base value as a card ID and returns the player's flag for that
	/// card. Returns false when the type or the second base value is missing.
	/// </summary>
	public bool CheckCardUsed(ItemInfo infoData) {
		bool result = false;
		sItemType itemType = new sItemType(true);
		if (!Singleton<GData>.Inst.TryGetItemType(infoData.ID, out itemType)) {
			return result;
		}
		sBaseValue sBaseValue = new sBaseValue();
		if (!GUtil.CheckIndex<sBaseValue>(itemType.BaseValueAy, 1, ref sBaseValue)) {
			return result;
		}
		sCardType cardData = Singleton<GData>.Inst.GetCardData(sBaseValue.Kind);
		return Singleton<GPlayerData>.Inst.CheckFlagAy(cardData.Flag);
	}

	/// <summary>
	/// An item counts as an experience card when its first base value's UpBound is 0; a missing
	/// type or base value gives false.
	/// </summary>
	public bool IsExpCard(ItemInfo infoData) {
		bool result = false;
		sItemType itemType = new sItemType(true);
		if (!Singleton<GData>.Inst.TryGetItemType(infoData.ID, out itemType)) {
			return result;
		}
		sBaseValue sBaseValue = new sBaseValue();
		if (!GUtil.CheckIndex<sBaseValue>(itemType.BaseValueAy, 0, ref sBaseValue)) {
			return result;
		}
		return sBaseValue.UpBound == 0;
	}

	/// <summary>
	/// Lists the bag candidates for compounding item Id. When itemRealIdx is not negative, that
	/// item is moved to the front and the compound UI is told which one is selected. Returns false
	/// without opening the bag when the list ends up empty.
	/// </summary>
	public bool OpenCompoundEquip(ushort Id, int itemRealIdx) {
		mItemDataList.Clear();
		mItemDataList = Singleton<CompoundItemSys>.Inst.GetBagItemInfo(Id);
		if (itemRealIdx > -1) {
			NowCompoundEquipRealIdx = (ushort)itemRealIdx;
			ItemInfo bagItemInfoData = GFunction.GetBagItemInfoData((ushort)itemRealIdx);
			mItemDataList.Remove(bagItemInfoData);
			mItemDataList.Insert(0, bagItemInfoData);
			Singleton<CompoundItemSys>.Inst.mUI091.SelectCompoundEquip(NowCompoundEquipRealIdx);
		}
		if (mItemDataList.Count == 0) {
			return false;
		}
		this.OpenBagUI(BagSys.eBagKind.BagCompound);
		return true;
	}

	/// <summary>
	/// Lists other bag stacks of itemID as material, excluding the item being grown. Only unused
	/// items with Rank 0 and GrowLv 0 are kept, sorted by BattlePoint from high to low. A
	/// previously chosen material given by SelectEquipRealIdx is pinned to the front.
	/// </summary>
	public bool OpenSelectEquip(ushort itemID, ushort ItemRealIdx, int SelectEquipRealIdx) {
		mItemDataList.Clear();
		ItemInfo[] bagItemStackAy = GFunction.GetBagItemStackAy(itemID);
		mItemDataList = new List<ItemInfo>(bagItemStackAy);
		ItemInfo bagItemInfoData = GFunction.GetBagItemInfoData(ItemRealIdx);
		mItemDataList.Remove(bagItemInfoData);
		mItemDataList = (from X in mItemDataList
		where !X.IsUsing
		where X.Rank == 0
		where X.GrowLv == 0
		orderby X.BattlePoint descending
		select X).ToList<ItemInfo>();
		if (SelectEquipRealIdx > -1) {
			NowSelectEquipRealIdx = (ushort)SelectEquipRealIdx;
			bagItemInfoData = GFunction.GetBagItemInfoData(NowSelectEquipRealIdx);
			mItemDataList.Remove(bagItemInfoData);
			mItemDataList.Insert(0, bagItemInfoData);
			Singleton<EquipGrowSys>.Inst.EquipGrowUI.SetSelectEquipRealIdx(SelectEquipRealIdx);
		}
		if (mItemDataList.Count == 0) {
			Singleton<GMessage>.Inst.ShowMessage(EMessageType.MiddleTextAutoFade, GText.Get(980016u));
			return false;
		}
		this.OpenBagUI(BagSys.eBagKind.BagEvolution);
		return true;
	}

	/// <summary>
	/// Starts the portable-shop flow; TransferCallBack receives the portal data and opens the
	/// purchase dialog.
	/// </summary>
	public void GetPorableShopInfo() {
		Singleton<GPlayerData>.Inst.GetPortalCommand(TRANSFER_IDX, new Action<PortalConsume>(this.TransferCallBack));
	}

	public void TransferCallBack(PortalConsume data) {
		mPortalData = data;
		this.SellTransfer();
	}

	/// <summary>
	/// Shows how many portable-shop items the player holds, in red when there are none, with the
	/// coin cost from GetTransferSpend. One button tries to use an item and the other pays coin.
	/// </summary>
	private void SellTransfer() {
		ushort bagItemTotalNum = GFunction.GetBagItemTotalNum(PORTABLE_SHOP_ITEM_ID);
		Color color = default(Color);
		if (bagItemTotalNum == 0) {
			color = GColor.CarrotRed;
		}
		else {
			color = GColor.Game_Color_1;
		}
		string arg = GText.ColorText(bagItemTotalNum.ToString(), color);
		string tip = string.Format(GText.Get(38168u), arg);
		Singleton<GMessage>.Inst.ShowMessageBoxByNeedValue(GText.Get(38172u), tip, GText.Get(20328u), GFunction.GetItemIcon(3), this.GetTransferSpend().ToString(), string.Empty, null, string.Empty, null, 0, new OnClickEvent3(this.UsePortableShop), 0, GText.Get(38170u), new OnClickEvent3(this.UseCoin), 0, GText.Get(38171u));
	}

	/// <summary>
	/// Sends a single use only when mItemInfoData is a portable item, which CheckPortableShopItem
	/// has just set.
	/// </summary>
	private void UsePortableShop() {
		if (mItemInfoData.Kind == GUtil.ToByte<ItemSys.eItemKind>(ItemSys.eItemKind.PortableItem_155)) {
			this.UseItemProtocol(1);
		}
	}

	private void UsePortableShop(GameObject Obj, int Num) {
		if (this.CheckPortableShopItem()) {
			this.UsePortableShop();
		}
		else {
			this.NotPortableShopItem();
		}
	}

	/// <summary>
	/// TryGetItemInfo runs only when the bag holds the item, so mItemInfoData is overwritten only
	/// in that case.
	/// </summary>
	private bool CheckPortableShopItem() {
		return GFunction.CheckBagItem(PORTABLE_SHOP_ITEM_ID) && GFunction.TryGetItemInfo(PORTABLE_SHOP_ITEM_ID, 1u, out mItemInfoData);
	}

	/// <summary>
	/// Costs nothing while the player is in a store scene; elsewhere it is the portal's Prize.
	/// </summary>
	private uint GetTransferSpend() {
		uint result = 0u;
		if (!Singleton<StoreSys>.Inst.CheckStoreScene(Singleton<GPlayerData>.Inst.LocalSceneID)) {
			result = mPortalData.Prize;
		}
		return result;
	}

	/// <summary>
	/// Stops with the not-enough-money hint when Money_3 is short; otherwise it runs the portal
	/// action and passes ReturnToMainUI as its completion callback.
	/// </summary>
	private void UseCoin(GameObject Obj, int Num) {
		if (!GFunction.CheckItemValueEnough(GUtil.ToByte<ItemSys.eItemValueKind>(ItemSys.eItemValueKind.Money_3), this.GetTransferSpend())) {
			GFunction.NotEnoughHint(ItemSys.eItemValueKind.Money_3);
			return;
		}
		mPortalData.Invoke(new Action(MonoSingleton<UGUIManager>.Inst.ReturnToMainUI));
	}

	/// <summary>
	/// Closes the current box and queries the price of buying without the item;
	/// QueryNotPorableShopItem shows the result.
	/// </summary>
	private void NotPortableShopItem() {
		Singleton<GMessage>.Inst.CloseMessageBox();
		Singleton<UIConsumeSys>.Inst.Send_UIQuery(EUISell.NotPorableShopItem, new UIConsumeSys.UIQueryCallback(this.QueryNotPorableShopItem), false, 0);
	}

	private void QueryNotPorableShopItem(bool success, EUISell[] id) {
		if (success) {
			string tip = Singleton<UIConsumeSys>.Inst.GetUIConsumerNextPrice(EUISell.NotPorableShopItem).ToString();
			// Shows the price with item 1's icon, the value of GOLD_MONEY_ITEM_ID. The first
			// button restarts the portable-shop query and the second sends the consume request.
			Singleton<GMessage>.Inst.ShowMessageBoxByNeedValue(GText.Get(38172u), GText.Get(38174u), GText.Get(20328u), GFunction.GetItemIcon(1), tip, string.Empty, null, string.Empty, new OnClickEvent3(this.ReturnToQueryPorableShop), 0, null, 0, string.Empty, new OnClickEvent3(this.ShowUseCoinPorableShop), 0, GText.Get(20001u));
		}
	}

	private void ReturnToQueryPorableShop(GameObject Obj, int Num) {
		this.GetPorableShopInfo();
	}

	private void ShowUseCoinPorableShop(GameObject Obj, int Num) {
		Singleton<UIConsumeSys>.Inst.Send_UIConsume(EUISell.NotPorableShopItem, null, 0);
	}

	/// <summary>
	/// Store opens the portable buy page for the city of the current scene, Formation opens the
	/// formation level-up page, and any other value calls D.error.
	/// </summary>
	public void ProcessPortable(BagSys.ePorableItemKind Kind) {
		switch (Kind) {
		case BagSys.ePorableItemKind.Store:
			Singleton<StoreSys>.Inst.OpenStoreUI<StoreSys.ePortableNum>(StoreSys.eStoreUI.Portable, StoreSys.ePortableNum.Buy, Singleton<GData>.Inst.GetSceneData(Singleton<GPlayerData>.Inst.LocalSceneID).CityNo);
			break;
		case BagSys.ePorableItemKind.Formation:
			MonoSingleton<UGUIManager>.Inst.NextPage(EUINum.FormationLvUp, new int[1]);
			break;
		default:
			D.error("PorableItemKind Error 3-35");
			break;
		}
	}

	public enum eBagKind {
		Bag,
		BagWearEquite,
		BagStore,
		BagCompound,
		BagEvolution
	}

	/// <summary>
	/// Flags enum, so values can be combined bitwise to choose several bag UI groups at once.
	/// </summary>
	[Flags]
	public enum eBagGroup {
		None = 0,
		Mask = 1,
		Page = 2,
		Title = 4,
		LeftPanel = 8,
		NumObj = 16,
		FilterObj = 32,
		OnlyRight = 64,
		RightPanel = 128,
		SellBtn = 256,
		EquipGrow = 512,
		EquipEvoDot = 1024
	}

	public enum EquipGrowKind {
		GrowItem,
		OpenLight,
		Evolution
	}

	/// <summary>
	/// One slot assignment. The bool constructor sets every field to its maximum, and the rest of
	/// the class reads 255 and 65535 as unset or empty.
	/// </summary>
	public struct sWarriorEquipData {
		public byte WarriorIdx;
		public byte EquipIdx;
		public ushort ItemRealIdx;
		public ushort OldItemRealIdx;

		public sWarriorEquipData(bool Flag) {
			WarriorIdx = byte.MaxValue;
			EquipIdx = byte.MaxValue;
			ItemRealIdx = 65535;
			OldItemRealIdx = 65535;
		}
	}

	public enum eBagPageKind {
		All,
		Equip,
		Fragment,
		Consumables,
		Temp1,
		Temp2,
		Temp3,
		None
	}

	public enum eBtnFlag {
		Detail = 4,
		Use = 5,
		GrowItem = 6,
		Training = 7,
		Composite = 8,
		Equip = 9,
		NewItemMarquee = 11,
		IsOpenUse = 12
	}

	public enum eGrowItemPageKind {
		Weapon,
		Helmet,
		Armor,
		InnerArmor,
		Shoe,
		Treasure,
		None
	}

	/// <summary>
	/// One warrior slot. Comparison is the baseline, NowWear is the staged state the bag shows,
	/// SendData is what the packet carries, and RemoveData lists items taken off the slot.
	/// IsDataChange is recomputed by CheckHaveChange.
	/// </summary>
	public struct sWarriorEquip {
		public BagSys.sWarriorEquipData Comparison;
		public BagSys.sWarriorEquipData NowWear;
		public BagSys.sWarriorEquipData SendData;
		public List<BagSys.sWarriorEquipData> RemoveData;
		public bool IsDataChange;

		public sWarriorEquip(bool flag) {
			NowWear = new BagSys.sWarriorEquipData(true);
			Comparison = new BagSys.sWarriorEquipData(true);
			SendData = new BagSys.sWarriorEquipData(true);
			RemoveData = new List<BagSys.sWarriorEquipData>();
			IsDataChange = false;
		}

		public void SetInitail() {
			Comparison.WarriorIdx = SendData.WarriorIdx;
			Comparison.ItemRealIdx = SendData.ItemRealIdx;
			Comparison.OldItemRealIdx = SendData.OldItemRealIdx;
			Comparison.EquipIdx = SendData.EquipIdx;
		}

		public void SetSendData() {
			SendData.WarriorIdx = NowWear.WarriorIdx;
			SendData.ItemRealIdx = NowWear.ItemRealIdx;
			SendData.OldItemRealIdx = NowWear.OldItemRealIdx;
			SendData.EquipIdx = NowWear.EquipIdx;
		}

		/// <summary>
		/// Compares warrior, item and slot index between SendData and the baseline, ignoring
		/// OldItemRealIdx, so swapping the same item in and back out counts as no change.
		/// </summary>
		public void CheckHaveChange() {
			bool flag = false;
			if (Comparison.WarriorIdx != SendData.WarriorIdx) {
				flag = true;
			}
			if (Comparison.ItemRealIdx != SendData.ItemRealIdx) {
				flag = true;
			}
			if (Comparison.EquipIdx != SendData.EquipIdx) {
				flag = true;
			}
			IsDataChange = flag;
		}

		/// <summary>
		/// Empties the slot in both the shown and the to-send state while keeping realIdx as the
		/// old item, so the removal can be mirrored into the bag and sent.
		/// </summary>
		public void ChangeEquip(byte warriorIdx, byte equipIdx, ushort realIdx) {
			NowWear.WarriorIdx = warriorIdx;
			NowWear.EquipIdx = equipIdx;
			NowWear.ItemRealIdx = 65535;
			NowWear.OldItemRealIdx = realIdx;
			SendData.WarriorIdx = warriorIdx;
			SendData.EquipIdx = equipIdx;
			SendData.ItemRealIdx = 65535;
			SendData.OldItemRealIdx = realIdx;
		}
	}

	public enum eSelectionKind {
		AllSelect,
		AntiSelect,
		None
	}

	public enum ePorableItemKind {
		Store = 1,
		Formation
	}
}
