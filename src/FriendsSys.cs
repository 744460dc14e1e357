/*
 * Keeps the client-side friend state for the current player and pushes each change into the
 * friends window, the info window, the mail friend list and the main-screen red dot. Outgoing
 * requests write their fields into TPacket one by one and then call GSocket.SendMsg, so every push
 * must come before that send. Server results arrive through the Set, Add and Update methods. These
 * edit FriendsInfoDicAy and its status-1 subset FriendsApplyAy, keep FriendsCount in step with
 * status-3 entries, and mostly finish by recomputing the red dot in CheckMainRedDoc. The intro
 * texts persist as JSON in PlayerPrefs under a key per player id, and the lists are created in
 * Init.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Newtonsoft.Json;

public class FriendsSys : Singleton<FriendsSys>
{
	/// <summary>
	/// Cache behind the friendsUI property; fill it through that property, not directly.
	/// </summary>
	private UI105_Friends mFriendsUI;

	public bool isFriendsUI;

	public bool isAddFriend;

	public bool isShowSearch;

	/// <summary>
	/// Ids from the latest search reply, minus anyone already in FriendsInfoDicAy; AddFriendsData
	/// removes an id from here once it is added.
	/// </summary>
	public List<uint> SearchList = new List<uint>();

	public Dictionary<uint, sSimpleInfo> mHasGetOtherManSimpleInfoDic = new Dictionary<uint, sSimpleInfo>();

	/// <summary>
	/// Every friend relation entry: TFriendStatus 3 entries are counted in FriendsCount and status
	/// 1 entries are applications. Updates often remove an entry and append it again, so an entry's
	/// position here is not stable.
	/// </summary>
	public List<Friend> FriendsInfoDicAy;

	public List<FriendInfo> FriendInfoAy;

	public List<FriendHelps> FriendHelpsAyList;

	/// <summary>
	/// The status-1 entries of FriendsInfoDicAy, kept in step by SetFriendsData, AddFriendsData,
	/// UpdateFriendsData and UpdateDelFriendsData.
	/// </summary>
	public List<Friend> FriendsApplyAy;

	public List<FriendInfo> SearchInfoAy;

	/// <summary>
	/// Prefix of the PlayerPrefs key; the player's ManID is appended, so ManID 1234 gives
	/// "SettingIntroData1234".
	/// </summary>
	private string LastSettingKey = "SettingIntroData";

	public FriendsSys.SettingIntroData setIntroData = new FriendsSys.SettingIntroData();

	public ushort FriendsCount;

	/// <summary>
	/// Dear-value thresholds read by SetFriendFates; only the first OpenDearLv entries are
	/// consulted.
	/// </summary>
	public ushort[] DecFriendFates;

	/// <summary>
	/// Number of thresholds in use; SetFriendFates indexes OpenDearLv - 1, so it must be at least 1
	/// before that call.
	/// </summary>
	public byte OpenDearLv;

	public ushort Popularity;

	public bool isSearch;

	/// <summary>
	/// Set from the Max of role count 131 in GetFriendGetPower.
	/// </summary>
	public byte GreetNumDay;

	public byte GreetNum;

	public uint otherManID;

	/// <summary>
	/// True when role count 116 reports Now above 1.
	/// </summary>
	public bool SmallMonthCrad;

	public FriendsSys()
	{
	}

	/// <summary>
	/// The kind byte is pushed first and selects the payload layout. Elements of mValue are unboxed
	/// with exact casts, so each must be boxed as the type its kind expects (uint, ushort or byte);
	/// a boxed int cast to uint throws InvalidCastException. Kinds with no case (for example 6 or
	/// 10) send the kind byte alone.
	/// </summary>
	public void SendFriendsHandler(byte kind, ArrayList mValue)
	{
		TPacket.PushByte(kind);
		switch (kind)
		{
		case 1:
			TPacket.PushDWord((uint)mValue[0]);
			break;
		case 2:
			TPacket.PushString(mValue[0].ToString());
			break;
		case 3:
			TPacket.PushDWord((uint)mValue[0]);
			break;
		case 4:
		{
			// One count byte followed by one DWord per id; the byte count and byte loop counter
			// hold the list to at most 255 ids.
			TPacket.PushByte((byte)mValue.Count);
			byte b = 0;
			while ((int)b < mValue.Count)
			{
				TPacket.PushDWord((uint)mValue[(int)b]);
				b = (byte)((int)b + 1);
			}
			break;
		}
		case 5:
			TPacket.PushDWord((uint)mValue[0]);
			break;
		case 7:
			TPacket.PushDWord((uint)mValue[0]);
			break;
		case 8:
			TPacket.PushDWord((uint)mValue[0]);
			break;
		case 9:
			TPacket.PushString(mValue[0].ToString());
			TPacket.PushString(mValue[1].ToString());
			TPacket.PushString(mValue[2].ToString());
			break;
		case 11:
			TPacket.PushDWord((uint)mValue[0]);
			// Kind 11 carries a uint, then a ushort, then a byte, in that order, matching the cast
			// of each element.
			TPacket.PushWord((ushort)mValue[1]);
			TPacket.PushByte((byte)mValue[2]);
			break;
		case 12:
		{
			TPacket.PushByte((byte)mValue.Count);
			byte b2 = 0;
			while (b2 < (byte)mValue.Count)
			{
				TPacket.PushDWord((uint)mValue[(int)b2]);
				b2 = (byte)((int)b2 + 1);
			}
			break;
		}
		}
		// Sends everything pushed above as one message; a push placed after this line would go out
		// with the next message.
		GSocket.SendMsg(8, 12);
	}

	/// <summary>
	/// Pushes the status byte, then the id, and sends them as message (8, 13).
	/// </summary>
	public void DelFriendsHandler(byte status, uint manID)
	{
		TPacket.PushByte(status);
		TPacket.PushDWord(manID);
		GSocket.SendMsg(8, 13);
	}

	/// <summary>
	/// A uint argument boxes as uint, so this wrapper fits the kinds whose payload is a single
	/// DWord.
	/// </summary>
	public void SendFrHandler(byte kind, uint mValue)
	{
		ArrayList arrayList = new ArrayList();
		arrayList.Add(mValue);
		SendFriendsHandler(kind, arrayList);
	}

	/// <summary>
	/// Both role-count requests go out even when the array is empty. An empty array then returns
	/// before anything is cleared, so the old lists stay. Otherwise the list and the application
	/// list are rebuilt from scratch and FriendsCount is recounted from status-3 entries.
	/// </summary>
	public void SetFriendsData(Friend[] MenuData)
	{
		GetSmallMonthCardt();
		SendRoleCount();
		if (MenuData.Length == 0)
		{
			return;
		}
		ClearInfoDicData();
		this.FriendsApplyAy.Clear();
		this.FriendsCount = 0;
		int length = MenuData.Length;
		for (int i = 0; i < length; i++)
		{
			this.FriendsInfoDicAy.Add(MenuData[i]);
			if (MenuData[i].TFriendStatus == 3)
			{
				this.FriendsCount++;
			}
			if (MenuData[i].TFriendStatus == 1)
			{
				this.FriendsApplyAy.Add(MenuData[i]);
			}
		}
		CheckMainRedDoc();
	}

	public void SendRoleCount()
	{
		Singleton<RoleCountSys>.Inst.Send_RoleCountInfo(131, GetFriendGetPower);
	}

	/// <summary>
	/// Indexing with 131 throws KeyNotFoundException if a successful reply lacks that entry.
	/// </summary>
	private void GetFriendGetPower(bool success, Dictionary<byte, sRoleCountInfo> infoAy)
	{
		if (success)
		{
			this.GreetNumDay = infoAy[131].Max;
		}
	}

	/// <summary>
	/// For kind 5 the threshold is array[4] = 16, so flag 17 gives true and 15 gives false. Any
	/// other kind returns the lowest bit of flag on a little-endian platform, so flag 3 gives true
	/// and 2 gives false.
	/// </summary>
	public bool GetFrFlag(ushort flag, byte kind)
	{
		if (kind == 5)
		{
			ushort[] array = new ushort[16]
			{
				1, 2, 4, 8, 16, 32, 64, 128, 256, 512,
				1024, 2048, 4096, 8192, 16384, 32768
			};
			if (flag >= array[kind - 1])
			{
				return true;
			}
			return false;
		}
		byte[] bytes = BitConverter.GetBytes(flag);
		BitArray bitArray = new BitArray(bytes);
		return bitArray[0];
	}

	public void ClearInfoDicData()
	{
		this.FriendsInfoDicAy.Clear();
	}

	/// <summary>
	/// Appends without checking for an existing entry with the same id. If the friends window is on
	/// its Search stage and manID is in SearchList, the id is removed, list 3 is refreshed and the
	/// method returns early, skipping the stage update and CheckMainRedDoc.
	/// </summary>
	public void AddFriendsData(uint manID, byte TFriendStatus)
	{
		Friend friend = new Friend();
		friend.ManID = manID;
		friend.TFriendStatus = TFriendStatus;
		this.FriendsInfoDicAy.Add(friend);
		if (TFriendStatus == 1)
		{
			Singleton<GMessage>.Inst.ShowMessage((EMessageType)7, GText.Get(21321) + GText.Get(20703) + GText.Get(28112));
			this.FriendsApplyAy.Add(friend);
		}
		if (MonoSingleton<UGUIManager>.Inst.IsUIVisible(108))
		{
			UI108_Info uI108_Info = MonoSingleton<UGUIManager>.Inst.GetUIComponent(EUINum.Info) as UI108_Info;
			uI108_Info.SetFriendsUIStatus();
		}
		if (MonoSingleton<UGUIManager>.Inst.IsUIVisible(105))
		{
			if (this.friendsUI.NowStage == EFriends.Search)
			{
				for (byte b = 0; b < this.SearchList.Count; b = (byte)(b + 1))
				{
					if (this.SearchList[b] == manID)
					{
						this.SearchList.RemoveAt(b);
						this.friendsUI.UpdateFriendsList(3);
						return;
					}
				}
			}
			this.friendsUI.UpdateFriendsList((byte)this.friendsUI.NowStage);
			this.friendsUI.UpStage();
		}
		CheckMainRedDoc();
	}

	/// <summary>
	/// Acts only on the first entry with manID. A non-friend entry is removed and appended again
	/// with status 3. FriendsCount is raised and reported to ArchSys, and the id is then dropped
	/// from the application list.
	/// </summary>
	public void UpdateFriendsData(uint manID)
	{
		if (manID == 0)
		{
			return;
		}
		int count = this.FriendsInfoDicAy.Count;
		for (int i = 0; i < count; i++)
		{
			if (this.FriendsInfoDicAy[i].ManID == manID)
			{
				Friend friend = this.FriendsInfoDicAy[i];
				if (this.FriendsInfoDicAy[i].TFriendStatus != 3)
				{
					// The loop breaks right after this removal, so the shifted indices are never
					// read.
					this.FriendsInfoDicAy.RemoveAt(i);
				}
				friend.TFriendStatus = 3;
				this.FriendsInfoDicAy.Add(friend);
				this.FriendsCount++;
				Singleton<ArchSys>.Inst.ConditionCheck(ArchSys.EArchType.FriendCheck, this.FriendsCount);
				break;
			}
		}
		for (int j = 0; j < this.FriendsApplyAy.Count; j++)
		{
			if (this.FriendsApplyAy[j].ManID == manID)
			{
				this.FriendsApplyAy.RemoveAt(j);
				break;
			}
		}
		if (MonoSingleton<UGUIManager>.Inst.IsUIVisible(105))
		{
			this.friendsUI.UpdateFriendsList((byte)this.friendsUI.NowStage);
			this.friendsUI.GetSearchList();
		}
		CheckMainRedDoc();
	}

	/// <summary>
	/// Each matching entry is given the new Flag and moved to the end of the list; list 2 of the
	/// window is then refreshed.
	/// </summary>
	public void UpdateGreetData(uint manID, byte Flag)
	{
		if (manID == 0)
		{
			return;
		}
		int count = this.FriendsInfoDicAy.Count;
		for (int i = 0; i < count; i++)
		{
			if (manID == this.FriendsInfoDicAy[i].ManID)
			{
				Friend friend = this.FriendsInfoDicAy[i];
				this.FriendsInfoDicAy.RemoveAt(i);
				friend.Flag = Flag;
				this.FriendsInfoDicAy.Add(friend);
			}
		}
		if (MonoSingleton<UGUIManager>.Inst.IsUIVisible(105))
		{
			this.friendsUI.UpdateFriendsList(2);
		}
		CheckMainRedDoc();
	}

	/// <summary>
	/// Removes the first entry with manID, lowering FriendsCount only if it was a friend (status
	/// 3), and drops the id from the application list. The window refresh depends on its stage.
	/// Only stage 1 re-selects tab 1 (when entries remain) and recomputes the red dot. The detail
	/// panel is hidden for any stage.
	/// </summary>
	public void UpdateDelFriendsData(uint manID)
	{
		if (manID == 0)
		{
			return;
		}
		int count = this.FriendsInfoDicAy.Count;
		for (int i = 0; i < count; i++)
		{
			if (manID == this.FriendsInfoDicAy[i].ManID)
			{
				if (this.FriendsInfoDicAy[i].TFriendStatus == 3)
				{
					this.FriendsCount--;
				}
				this.FriendsInfoDicAy.RemoveAt(i);
				break;
			}
		}
		for (int j = 0; j < this.FriendsApplyAy.Count; j++)
		{
			if (manID == this.FriendsApplyAy[j].ManID)
			{
				this.FriendsApplyAy.RemoveAt(j);
				break;
			}
		}
		if (MonoSingleton<UGUIManager>.Inst.IsUIVisible(105))
		{
			switch ((byte)this.friendsUI.NowStage)
			{
			case 1:
				this.friendsUI.UpdateFriendsList(1);
				if (this.FriendsInfoDicAy.Count > 0)
				{
					this.friendsUI.Button_ChangeMissionOnClick(1);
				}
				this.friendsUI.GetGreetList();
				CheckMainRedDoc();
				break;
			case 3:
				this.friendsUI.UpdateFriendsList(3);
				break;
			}
			this.friendsUI.ShowFriendInfo(false);
		}
	}

	/// <summary>
	/// Returns the first entry with matching ManID, or a fresh Friend(true) when none exists, so
	/// callers never get null.
	/// </summary>
	public Friend GetMenuData(uint ID)
	{
		Friend result = new Friend(true);
		for (byte b = 0; (int)b < this.FriendsInfoDicAy.Count; b = (byte)(b + 1))
		{
			if (this.FriendsInfoDicAy[b].ManID == ID)
			{
				result = this.FriendsInfoDicAy[b];
				return result;
			}
		}
		return result;
	}

	/// <summary>
	/// Case 0 orders the window list by bit 0 of Flag, with unset first. Case 1 orders it by
	/// DearValue, highest first. Both then move status-2 entries to the front and refresh the
	/// scroll view. Case 3 sorts the data list by status with no UI refresh. List.Sort is unstable,
	/// so equal keys may swap.
	/// </summary>
	public void FriendSetSortStatusResult(byte statusKind)
	{
		switch (statusKind)
		{
		case 0:
			this.friendsUI.mFrList.Sort((Friend r1, Friend r2) => new BitArray(BitConverter.GetBytes((short)r1.Flag))[0].CompareTo(new BitArray(BitConverter.GetBytes((short)r2.Flag))[0]));
			SortTFriendStatus();
			this.friendsUI.FriendsListSCRsys.RefreshData();
			break;
		case 1:
			this.friendsUI.mFrList.Sort((Friend r1, Friend r2) => r2.DearValue.CompareTo(r1.DearValue));
			SortTFriendStatus();
			this.friendsUI.FriendsListSCRsys.RefreshData();
			break;
		case 3:
			this.FriendsInfoDicAy.Sort((Friend r1, Friend r2) => r1.TFriendStatus.CompareTo(r2.TFriendStatus));
			break;
		}
	}

	/// <summary>
	/// Swaps each status-2 entry into the next front slot b. The other entries can be reordered,
	/// for example statuses [A1, B2, C1, D2] become [B2, D2, C1, A1].
	/// </summary>
	private void SortTFriendStatus()
	{
		byte b = 0;
		for (byte b2 = 0; b2 < this.friendsUI.mFrList.Count; b2 = (byte)(b2 + 1))
		{
			if (this.friendsUI.mFrList[b2].TFriendStatus == 2)
			{
				Friend value = this.friendsUI.mFrList[(int)b];
				Friend value2 = this.friendsUI.mFrList[b2];
				this.friendsUI.mFrList[(int)b] = value2;
				this.friendsUI.mFrList[(int)b2] = value;
				b = (byte)(b + 1);
			}
		}
	}

	/// <summary>
	/// Copies status, id, DearValue, Justice and Flag into a new Friend and inserts it at the old
	/// index, so the entry keeps its place. This relies on manID being present, because the
	/// fallback from GetMenuData is not in the list.
	/// </summary>
	public void SetMenuFlag(uint manID, string KindStr, int value)
	{
		Friend menuData = GetMenuData(manID);
		int index = this.FriendsInfoDicAy.IndexOf(menuData);
		byte flag = menuData.Flag;
		this.FriendsInfoDicAy.Remove(menuData);
		Friend friend = new Friend();
		friend.TFriendStatus = menuData.TFriendStatus;
		friend.ManID = menuData.ManID;
		friend.DearValue = menuData.DearValue;
		friend.Justice = menuData.Justice;
		friend.Flag = flag;
		switch (KindStr)
		{
			case "DearValue":
				{
					// Gain is taken before the new value is stored: old 40 and new 55 show "+15".
					int num = value - (int)friend.DearValue;
					friend.DearValue = (ushort)value;
					this.FriendsInfoDicAy.Insert(index, friend);
					if (MonoSingleton<UGUIManager>.Inst.IsUIVisible(105) && this.friendsUI.isCall)
					{
						Singleton<ShowSys>.Inst.AddEquipStep(GText.Get(20918) + " +" + num.ToString(), GColor.Game_Color_62, this.friendsUI.showV3);
						Singleton<ShowSys>.Inst.Show();
						this.friendsUI.isCall = false;
					}
					break;
				}
			case "Flag":
				// Adding 1 sets bit 0 when it was clear, the same bit that sort case 0 and
				// GetFrFlag's other kinds read.
				friend.Flag += 1;
				this.FriendsInfoDicAy.Insert(index, friend);
				if (MonoSingleton<UGUIManager>.Inst.IsUIVisible(105))
				{
					this.friendsUI.UpdateFriendsList(1);
				}
				break;
			case "Greet":
				// Subtracting 16 takes a flag of 17 down to 1, below GetFrFlag's kind-5 threshold,
				// so this entry no longer lights the red dot.
				friend.Flag -= 16;
				this.FriendsInfoDicAy.Insert(index, friend);
				if (MonoSingleton<UGUIManager>.Inst.IsUIVisible(105))
				{
					Singleton<ShowSys>.Inst.AddEquipStep(GText.Get(21274) + " +1", GColor.Game_Color_62, new Vector3(-5f, 0f));
					Singleton<ShowSys>.Inst.Show();
					this.friendsUI.UpdateFriendsList(2);
				}
				CheckMainRedDoc();
				break;
			case "mGreet":
				// Adding 16 lifts the flag to at least 16, which makes CheckMainRedDoc light the
				// dot.
				friend.Flag += 16;
				this.FriendsInfoDicAy.Insert(index, friend);
				if (MonoSingleton<UGUIManager>.Inst.IsUIVisible(105))
				{
					this.friendsUI.UpdateFriendsList(1);
					this.friendsUI.GetGreetList();
				}
				CheckMainRedDoc();
				break;
		}
	}

	/// <summary>
	/// The window refresh runs only while the window is visible; the confirmation message is shown
	/// either way.
	/// </summary>
	public void SetFriendAllFlag()
	{
		if (MonoSingleton<UGUIManager>.Inst.IsUIVisible(105))
		{
			this.friendsUI.UpdateFriendsList(1);
			this.friendsUI.isAllCall = false;
		}
		Singleton<GMessage>.Inst.ShowMessage((EMessageType)7, GText.Get(20909) + GText.Get(20009));
	}

	/// <summary>
	/// The message is filled with the window's item name, the amount used, and the count of that
	/// gift item still in the bag.
	/// </summary>
	public void SetGiftFlag()
	{
		if (MonoSingleton<UGUIManager>.Inst.IsUIVisible(105))
		{
			int bagItemTotalNum = GFunction.GetBagItemTotalNum(this.friendsUI.GiftID);
			Singleton<GMessage>.Inst.ShowMessage((EMessageType)7, string.Format(GText.Get(210159), new object[]
			{
				this.friendsUI.mUseName,
				this.friendsUI.mUseNum.ToString(),
				bagItemTotalNum.ToString()
			}));
		}
	}

	/// <summary>
	/// An empty array returns at once, leaving isSearch set. For a normal reply, FriendInfoAy is
	/// replaced and the friends window and mail friend list are refreshed where visible. For a
	/// search reply, new ids are appended to SearchInfoAy, duplicates are skipped, and isSearch is
	/// cleared.
	/// </summary>
	public void SetFriendInfo(FriendInfo[] MenuData)
	{
		if (MenuData.Length == 0)
		{
			return;
		}
		if (!this.isSearch)
		{
			ClearOneInfoData();
			int num = MenuData.Length;
			for (int i = 0; i < num; i++)
			{
				this.FriendInfoAy.Add(MenuData[i]);
			}
			if (MonoSingleton<UGUIManager>.Inst.IsUIVisible(105))
			{
				this.friendsUI.Button_ChangeMissionOnClick((byte)this.friendsUI.NowStage);
			}
			UI104_Mail mail = MonoSingleton<UGUIManager>.Inst.GetUIComponent(EUINum.Mail) as UI104_Mail;
			if (mail != null && mail.FriendGObj.activeInHierarchy)
			{
				mail.ShowFriendsList();
			}
		}
		else
		{
			for (byte b = 0; b < MenuData.Length; b = (byte)(b + 1))
			{
				// GetSearchInfoData yields ManID 0 when the id is absent, so only unseen ids are
				// added.
				if (GetSearchInfoData(MenuData[b].ManID).ManID == 0)
				{
					this.SearchInfoAy.Add(MenuData[b]);
				}
			}
			// This branch uses the window without checking that it is visible.
			this.friendsUI.UpStage();
			this.isSearch = false;
		}
	}

	/// <summary>
	/// Linear search; returns default(FriendInfo) on a miss, which SetFriendInfo detects by ManID
	/// 0.
	/// </summary>
	public FriendInfo GetSearchInfoData(uint ID)
	{
		for (byte b = 0; (int)b < this.SearchInfoAy.Count; b = (byte)(b + 1))
		{
			if (this.SearchInfoAy[b].ManID == ID)
			{
				return this.SearchInfoAy[b];
			}
		}
		return default(FriendInfo);
	}

	public FriendInfo GetFrInfoData(uint ID)
	{
		for (byte b = 0; (int)b < this.FriendInfoAy.Count; b = (byte)(b + 1))
		{
			if (this.FriendInfoAy[b].ManID == ID)
			{
				return this.FriendInfoAy[b];
			}
		}
		return default(FriendInfo);
	}

	public void ClearOneInfoData()
	{
		this.FriendInfoAy.Clear();
	}

	/// <summary>
	/// Ids that are zero or already in FriendsInfoDicAy are dropped and the rest keep their order.
	/// For example, m1 = 10 (a friend), m2 = 0, m3 = 20 and m4 = 30 give [20, 30].
	/// </summary>
	public void SetSearchList(uint m1, uint m2, uint m3, uint m4)
	{
		this.SearchList.Clear();
		if (this.FriendsInfoDicAy.Count > 0)
		{
			int count = this.FriendsInfoDicAy.Count;
			int i = 0;
			while (i < count)
			{
				if (m1 == this.FriendsInfoDicAy[i].ManID)
				{
					m1 = 0;
				}
				if (m2 == this.FriendsInfoDicAy[i].ManID)
				{
					m2 = 0;
				}
				if (m3 == this.FriendsInfoDicAy[i].ManID)
				{
					m3 = 0;
				}
				if (m4 == this.FriendsInfoDicAy[i].ManID)
				{
					m4 = 0;
				}
				i++;
			}
		}
		if (m1 != 0)
		{
			this.SearchList.Add(m1);
		}
		if (m2 != 0)
		{
			this.SearchList.Add(m2);
		}
		if (m3 != 0)
		{
			this.SearchList.Add(m3);
		}
		if (m4 != 0)
		{
			this.SearchList.Add(m4);
		}
		this.friendsUI.UpdateFriendsList(3);
	}

	public void IntroLoad()
	{
		// Reads the stored JSON, defaulting to an empty string when no key exists; a null result
		// is replaced by default texts.
		this.setIntroData = JsonConvert.DeserializeObject<FriendsSys.SettingIntroData>(PlayerPrefs.GetString(this.LastSettingKey + Singleton<GPlayerData>.Inst.ManID, string.Empty));
		if (this.setIntroData == null)
		{
			this.setIntroData = new FriendsSys.SettingIntroData();
		}
	}

	public void Save()
	{
		// Stores the texts under the per-player key and then writes them back into the window
		// fields.
		PlayerPrefs.SetString(this.LastSettingKey + Singleton<GPlayerData>.Inst.ManID, JsonConvert.SerializeObject(this.setIntroData));
		ResetIntroData();
	}

	public void ResetIntroData()
	{
		this.friendsUI.FriendText1.text = this.setIntroData.FriendText1;
		this.friendsUI.FriendText2.text = this.setIntroData.FriendText2;
		this.friendsUI.FriendText3.text = this.setIntroData.FriendText3;
	}

	/// <summary>
	/// Fields whose window text differs are copied into setIntroData before saving, so the saved
	/// data matches the three window texts.
	/// </summary>
	public void SetIntro(byte value)
	{
		if (this.friendsUI.FriendText1.text != this.setIntroData.FriendText1)
		{
			this.setIntroData.FriendText1 = this.friendsUI.FriendText1.text;
		}
		if (this.friendsUI.FriendText2.text != this.setIntroData.FriendText2)
		{
			this.setIntroData.FriendText2 = this.friendsUI.FriendText2.text;
		}
		if (this.friendsUI.FriendText3.text != this.setIntroData.FriendText3)
		{
			this.setIntroData.FriendText3 = this.friendsUI.FriendText3.text;
		}
		Save();
		Singleton<GMessage>.Inst.ShowMessage((EMessageType)7, GText.Get(20895) + GText.Get(21223) + GText.Get(28112));
	}

	public void SetGreetNum(byte num)
	{
		this.GreetNum = num;
		if (MonoSingleton<UGUIManager>.Inst.IsUIVisible(105))
		{
			this.friendsUI.ReShowGreetNum();
		}
	}

	/// <summary>
	/// Returns a 1-based level. With thresholds [100, 300, 600] and OpenDearLv 3, 50 gives 1, 150
	/// gives 2, 350 gives 3, and 600 reaches the last threshold and gives 3.
	/// </summary>
	public byte SetFriendFates(ushort DearValue)
	{
		byte b = 1;
		if (DearValue >= this.DecFriendFates[this.OpenDearLv - 1])
		{
			b = this.OpenDearLv;
		}
		else
		{
			for (byte b2 = 0; b2 < this.OpenDearLv; b2 = (byte)(b2 + 1))
			{
				if (DearValue < this.DecFriendFates[b2])
				{
					b = (byte)(b2 + 1);
					break;
				}
			}
		}
		return b;
	}

	public void GetSmallMonthCardt()
	{
		Singleton<RoleCountSys>.Inst.Send_RoleCountInfo(116, SendSmallMonthCrad);
	}

	private void SendSmallMonthCrad(bool success, Dictionary<byte, sRoleCountInfo> infoAy)
	{
		if (success)
		{
			this.SmallMonthCrad = (infoAy[116].Now > 1);
		}
	}

	public void GetFriendInfo(uint manID)
	{
		// Requests for the player's own id or for 0 are not sent; otherwise the id is remembered
		// in otherManID before the request goes out.
		if (manID == Singleton<GPlayerData>.Inst.ManID || manID == 0)
		{
			return;
		}
		this.otherManID = manID;
		TPacket.PushByte(105);
		TPacket.PushByte(1);
		TPacket.PushDWord(manID);
		GSocket.SendMsg(1, 5);
	}

	/// <summary>
	/// The dot is lit when any entry's Flag is at least 16. On a match the method returns before
	/// touching the friends window's tab dot, so that dot is only switched off here, never on.
	/// </summary>
	public void CheckMainRedDoc()
	{
		bool flag = false;
		Singleton<HintSys>.Inst.showFriendsDot = false;
		UI002_Main uI002_Main = MonoSingleton<UGUIManager>.Inst.GetUIComponent(2) as UI002_Main;
		for (byte b = 0; (int)b < this.FriendsInfoDicAy.Count; b = (byte)(b + 1))
		{
			if (GetFrFlag(this.FriendsInfoDicAy[b].Flag, 5))
			{
				flag = true;
				Singleton<HintSys>.Inst.showFriendsDot = true;
				Singleton<HintSys>.Inst.Refresh_G_RightDot();
				uI002_Main.mFriendsDot.gameObject.SetActive(flag);
				return;
			}
		}
		Singleton<HintSys>.Inst.showFriendsDot = false;
		Singleton<HintSys>.Inst.Refresh_G_RightDot();
		uI002_Main.mFriendsDot.gameObject.SetActive(flag);
		if (MonoSingleton<UGUIManager>.Inst.IsUIVisible(105))
		{
			this.friendsUI.ButtonAy[1].RedDoc.gameObject.SetActive(flag);
		}
	}

	/// <summary>
	/// Empties all lists and counters and hides the dots. DecFriendFates, OpenDearLv, setIntroData
	/// and mHasGetOtherManSimpleInfoDic are left as they are.
	/// </summary>
	public void Clear()
	{
		this.FriendsInfoDicAy.Clear();
		this.FriendInfoAy.Clear();
		this.FriendHelpsAyList.Clear();
		this.SearchList.Clear();
		this.FriendsApplyAy.Clear();
		this.SearchInfoAy.Clear();
		this.Popularity = 0;
		this.isFriendsUI = false;
		this.isAddFriend = false;
		this.isShowSearch = false;
		this.FriendsCount = 0;
		this.GreetNumDay = 0;
		this.GreetNum = 0;
		this.otherManID = 0;
		this.SmallMonthCrad = false;
		this.isSearch = false;
		Singleton<HintSys>.Inst.showFriendsDot = false;
		if (MonoSingleton<UGUIManager>.Inst.IsUIVisible(105))
		{
			this.friendsUI.ButtonAy[1].RedDoc.gameObject.SetActive(false);
		}
		UI002_Main uI002_Main = MonoSingleton<UGUIManager>.Inst.GetUIComponent(2) as UI002_Main;
		uI002_Main.mFriendsDot.gameObject.SetActive(false);
	}

	/// <summary>
	/// Maps a server result code to a localized message or a log line. Code 9 opens a box with the
	/// window's support action when the window is visible, and code 14 advances the window's stage.
	/// Codes with no case are logged with their number.
	/// </summary>
	public void ShowErrorCode(byte code)
	{
		switch (code)
		{
		case 1:
			Singleton<GMessage>.Inst.ShowMessage((EMessageType)7, GText.Get(220007));
			break;
		case 2:
			Singleton<GMessage>.Inst.ShowMessage((EMessageType)7, GText.Get(210160));
			break;
		case 3:
			Singleton<GMessage>.Inst.ShowMessage((EMessageType)7, GText.Get(210148));
			break;
		case 4:
			Singleton<GMessage>.Inst.ShowMessage((EMessageType)7, GText.Get(210586));
			break;
		case 5:
			D.log("不是等待加好友");
			break;
		case 6:
			D.log("查詢錯誤");
			break;
		case 7:
			Singleton<GMessage>.Inst.ShowMessage((EMessageType)7, GText.Get(210587));
			break;
		case 8:
			Singleton<GMessage>.Inst.ShowMessage((EMessageType)7, GText.Get(210588));
			break;
		case 9:
			if (MonoSingleton<UGUIManager>.Inst.IsUIVisible(105))
			{
				Singleton<GMessage>.Inst.ShowMessageBoxByOneBtn(GText.Get(20903), GText.Get(21086), null, 3, this.friendsUI.SupportEvent, 1, GText.Get(20001), TextAnchor.MiddleCenter);
			}
			else
			{
				D.log("人緣值不足");
			}
			break;
		case 10:
			D.log("正在支援中");
			break;
		case 11:
			D.log("支援數以滿");
			break;
		case 12:
			D.log("沒有一鍵招呼的資格");
			break;
		case 13:
			Singleton<GMessage>.Inst.ShowMessage((EMessageType)7, GText.Get(210046));
			break;
		case 14:
			if (MonoSingleton<UGUIManager>.Inst.IsUIVisible(105))
			{
				this.friendsUI.UpStage();
			}
			break;
		case 15:
			D.log("物品錯誤");
			break;
		case 16:
			D.log("無此物品");
			break;
		case 17:
			Singleton<GMessage>.Inst.ShowMessage((EMessageType)7, GText.Get(210163));
			break;
		case 18:
			Singleton<GMessage>.Inst.ShowMessage((EMessageType)7, GText.Get(210589));
			break;
		case 19:
			Singleton<GMessage>.Inst.ShowMessage((EMessageType)7, GText.Get(210164));
			break;
		case 20:
			Singleton<GMessage>.Inst.ShowMessage((EMessageType)7, GText.Get(210160));
			break;
		case 21:
			Singleton<GMessage>.Inst.ShowMessage((EMessageType)7, GText.Get(210247));
			break;
		case 22:
			Singleton<GMessage>.Inst.ShowMessage((EMessageType)7, GText.Get(210247));
			break;
		case 23:
			Singleton<GMessage>.Inst.ShowMessage((EMessageType)7, GText.Get(210590));
			break;
		default:
			D.log("error:" + code.ToString());
			break;
		}
	}

    /// <summary>
    /// Looks the window up lazily and caches it; while the lookup returns null it is tried again on
    /// each access.
    /// </summary>
    public UI105_Friends friendsUI
    {
        get
        {
            if (this.mFriendsUI == null)
            {
                this.mFriendsUI = (MonoSingleton<UGUIManager>.Inst.GetUIComponent(EUINum.Friends) as UI105_Friends);
            }
            return this.mFriendsUI;
        }
    }

	/// <summary>
	/// Lists are created only when null, so a repeated Init keeps their contents.
	/// </summary>
	protected override void Init()
	{
		if (this.FriendsInfoDicAy == null)
		{
			this.FriendsInfoDicAy = new List<Friend>();
		}
		if (this.FriendInfoAy == null)
		{
			this.FriendInfoAy = new List<FriendInfo>();
		}
		if (this.FriendHelpsAyList == null)
		{
			this.FriendHelpsAyList = new List<FriendHelps>();
		}
		if (this.SearchInfoAy == null)
		{
			this.SearchInfoAy = new List<FriendInfo>();
		}
		if (this.FriendsApplyAy == null)
		{
			this.FriendsApplyAy = new List<Friend>();
		}
	}
	/// <summary>
	/// Serialized by Json.NET, which runs this constructor before reading stored fields; a field
	/// missing from the saved JSON keeps its localized default.
	/// </summary>
	public class SettingIntroData
    {
        public string FriendText1;
        public string FriendText2;
        public string FriendText3;

        public SettingIntroData()
        {
            this.FriendText1 = string.Empty;
            this.FriendText2 = string.Empty;
            this.FriendText3 = string.Empty;

            this.FriendText1 = GText.Get(20898);
            this.FriendText2 = GText.Get(20900);
            this.FriendText3 = GText.Get(20901);
        }
    }
}
