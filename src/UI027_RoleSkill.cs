/*
 * Drives a screen for passing one skill from one warrior to another, with optional bag items that
 * change the success chance. InitUI or ResetUpdateUI picks the left warrior and the first skill in
 * slots 2 to 4 that can pass on. SetSelectWarrior then asks WarriorSys for warriors able to
 * receive that skill, and the scroll lists call SetRoleData and SetOfferData to fill each card.
 * Tapping a right-hand card runs RightInfoShow, then InfoShow and GetSuccessRate, which shares the
 * left index, right index, skill slot and item flags kept in fields. UpdateConfirm asks the player
 * to confirm, Send004_21 sends the choice, and ResetUpdateUI handles the reply code.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using DG.Tweening;

// 技能操作-繼承
public class UI027_RoleSkill : BaseUGUI
{
	/// <summary>
	/// Selects the branch taken in GetSuccessRate, InfoShow, LeftSelectSkillButton, GoLastUI and
	/// UpdateConfirm; InitUI always sets Inherit.
	/// </summary>
	public enum eUIKind : byte { Inherit, Upgrade }

	/// <summary>
	/// Bag item id of the first store item; checking it multiplies the success rate by 1.5 and
	/// sends this id with the request.
	/// </summary>
	const ushort SkillPellet = 6551;
	/// <summary>
	/// Bag item id of the second store item; checking it only changes its display and the id sent
	/// with the request, not the shown rate.
	/// </summary>
	const ushort AvoidReel = 6586;
	const int SkillItemNum = 3;
	/// <summary>
	/// Also sizes storeBG and mStoreItem, so index 0 is the first item and index 1 the second.
	/// </summary>
	static byte storeItem_Max = 2;

	//Skill資訊
	[Serializable]
	struct SkillIcon
	{
		public Image Icon;
		public Text Name;
		public Image SkillBG;
		public Text SkillKindText;
		public GameObject InfoSelf;
	}

	//繼承道具資訊
	[Serializable]
	struct StoreItem
	{
		public Image ColorLv;
		public Image Icon;
		public Text Num;
	}

	[Serializable]
	struct SelectSkillInfo
	{
		public GameObject ItemSelt;
		public Image SkillBG;
		public Text SkillKindText;
		public Text Name;
		public Text Level;
		public GameObject SelectSelf;
		public GameObject Lock;
	}

	/// <summary>
	/// Count of the second item seen at the last reset or success reply; ResetUpdateUI compares
	/// against it to spot a change after a failed attempt.
	/// </summary>
	private int OldAvoidReelNum = 0;

	[SerializeField]
	SkillIcon[] mSkillIcon = new SkillIcon[SkillItemNum - 1];

	public Image[] storeBG = new Image[storeItem_Max];

	[SerializeField]
	StoreItem[] mStoreItem = new StoreItem[storeItem_Max];

	//繼承道具倍率
	float StoreAdd = 1f;

	//繼承道具有無 載
	bool StoreIdx_1 = false;
	bool StoreIdx_2 = false;

	//現在類型 = 繼承
	private eUIKind mUIKind;

	//左 man
	sSaveMan manLeft;
	//左 war
	sWarriorType warLeft;

	//右 man
	sSaveMan manRight;
	//右 war
	sWarriorType warRight;

	public Text mTitle;

	[SerializeField]
	InfiniteScrollSys mScrollSys;
	public GameObject WarnGoToCapture;
	[SerializeField]
	SelectSkillInfo[] mLeftSkillInfo = new SelectSkillInfo[SkillItemNum];
	[SerializeField]
	SelectSkillInfo[] mRightSkillInfo = new SelectSkillInfo[SkillItemNum];

	//選擇的Skill
	byte SelectSkillIdx = 0;

	//成功率
	float SuccessRate = 0f;

	public Text mRate;
	public Image ConfirmBG;
	public Text ConfirmName;

	//左  idx
	byte LeftManIdx = 0;

	public Text mLeftName;
	[SerializeField]
	InfiniteScrollSys mLeftRoleScrollSys;

	//右  idx
	byte RightManIdx = 0;

	public Image mRightRole;
	public Text mRightName;
	public Image mRightRoleBG;
	public Text mRightLevel;
	public Image mRightRankStar;
	public Text PleaseSelect;

	//上次的武將卡片位置
	int mUpdateLeftFlag;

	/// <summary>
	/// Both scroll lists need Init before CommonExpand or RefreshData is called on them in InitUI.
	/// </summary>
	protected override void OnLoadComplete()
	{
		mScrollSys.Init();
		mLeftRoleScrollSys.Init();
		mStoreItem[0].Icon.sprite = GFunction.GetItemIcon(SkillPellet);
		mStoreItem[1].Icon.sprite = GFunction.GetItemIcon(AvoidReel);
	}

	/// <summary>
	/// 根據卡片位置拿資料 並且显示
	/// </summary>
	public void SetRoleData(int count, ref RoleSelect.SRoleSelect unit)
	{
		if (count < 0) return;

		//取得Idx
		byte IndexInRoleList = (byte)count;

		//武將Idx　傳入Idx,
		byte idx = Singleton<WarriorSys>.Inst.GetWarriorDataIdx(IndexInRoleList);
		//model
		sSaveMan data = Singleton<GPlayerData>.Inst.GetWarrior(idx);
		//DB
		sWarriorType warrior = Singleton<GData>.Inst.GetWarriorData(data.ID);

		if (data.ID == 0)
		{//id == 0 顯示方格
			unit.WarriorBG.gameObject.SetActive(false);
			unit.Icon.gameObject.SetActive(false);
		}
		else
		{
			//WarriorBG Rarity 轉換武將顏色
			unit.WarriorBG.gameObject.SetActive(true);
			// Rarity is offset by 1 to get the color frame; rarity 0 uses frame 1.
			unit.WarriorBG.sprite = GFunction.GetColorLvIcon((byte)(warrior.Rarity + 1));

			//Icon
			unit.Icon.gameObject.SetActive(true);
			unit.Level.text = string.Format(GText.Get(20008u), data.Level.Lv);
			unit.RankStar.sprite = GFunction.GetRankStarIcon(data.Rank);
			unit.Icon.sprite = GFunction.GetWarriorIcon(data.ID);
		}
	}

	//左
	public void SetLeftData()
	{
		onChangeSetLeftData(0);
	}

	/// <summary>
	/// The -1 and +1 steps move the left selection one card back or forward from the current scroll
	/// item.
	/// </summary>
	public void onChangeLeft()
	{
		onChangeSetLeftData(-1);
	}

	public void onChangeRight()
	{
		onChangeSetLeftData(1);
	}
	//control information left
	void onChangeSetLeftData(int ChangeValue = 0)
	{
		// Target card is the current scroll item plus the step, e.g. item 4 with step -1 gives
		// card 3; when that equals the last applied card nothing is rebuilt.
		int CurrentManNum = mLeftRoleScrollSys.NowItemNo() + ChangeValue;	//設定武將卡片位置
		if (CurrentManNum != mUpdateLeftFlag)
		{//判斷武將卡片位置是否 = last武將卡片位置 or default
			int WarriorIdx = Singleton<WarriorSys>.Inst.GetWarriorDataIdx((byte)CurrentManNum);
			// 255 from the index lookup means there is no warrior at that card, so the selection
			// stays as it was.
			if (WarriorIdx < 0 || WarriorIdx == byte.MaxValue) return;

			LeftManIdx = (byte)WarriorIdx;		// idx 存功能 武将資訊傳送之後server通訊　record首位武将
			mUpdateLeftFlag = CurrentManNum;	//更新武將卡片位置

			SetLeftInfo(LeftManIdx);			// 收集　model & data  傳送 SelectLeftRole()  && LeftInfoShow() 裡面行為
			LeftInfoShow();
			sSaveMan man = Singleton<GPlayerData>.Inst.GetWarrior(LeftManIdx);
			sSkillType skill = new sSkillType();
			// 255 marks that no slot has been found yet; the loop below replaces it with the first
			// slot from 2 to 4 whose skill is not special and has a positive inherit rate.
			SelectSkillIdx = byte.MaxValue;

			for (byte i = 2; i < 5; i++)
			{//從技能欄2 to 4　搜尋
				skill = Singleton<GData>.Inst.GetSkillData(man.SkillAy[i].Id);
				if ((Singleton<WarriorSys>.Inst.CheckSpSkill(skill) == false) && (skill.InheritRate > 0))
				{//先找第一個可繼承的 跳出迴圈
					SelectSkillIdx = i;
					break;
				}
			}

			// When the new left warrior has no skill to pass on, the screen goes back and shows a
			// message instead of keeping a half-filled state.
			if (SelectSkillIdx == byte.MaxValue)
			{//無可繼承skill
				GoLastUI();
				Singleton<GMessage>.Inst.ShowMessage(EMessageType.BoxLack, GText.Get(68724u));
				return;
			}

			// Runs the same path as a skill tap, which also clears the right warrior and rebuilds
			// the receiver list for the new skill.
			LeftSelectSkillButton(SelectSkillIdx);
			Singleton<WarriorSys>.Inst.SetNowRoleIdx(LeftManIdx);

			//無 move
			if (ChangeValue != 0)
				mLeftRoleScrollSys.MoveToSomeOneForOneUnitByDoTween(CurrentManNum);
		}
	}
	//set　左信息 to input data
	void SetSelectLeftRole()
	{
		// Sizes the left list to the warrior count and jumps it to the card that holds LeftManIdx
		// before redrawing.
		mLeftRoleScrollSys.CommonExpand(Singleton<WarriorSys>.Inst.GetWarriorDataCount());
		mLeftRoleScrollSys.MoveToSomeOneForOneUnit(Singleton<WarriorSys>.Inst.GetIdxByWarIdx(LeftManIdx));
		mLeftRoleScrollSys.RefreshData();
	}

	/// <summary>
	/// Caches the left warrior's saved data and table row; LeftInfoShow and UpdateConfirm read
	/// these cached fields.
	/// </summary>
	void SetLeftInfo(byte NowManIdx)
	{
		manLeft = Singleton<GPlayerData>.Inst.GetWarrior(NowManIdx);
		warLeft = Singleton<GData>.Inst.GetWarriorData(manLeft.ID);
	}

	void LeftInfoShow()
	{
		PleaseSelect.text = GText.Get(20776u);
		mLeftName.text = GFunction.GetWarName(manLeft.ID);
		mLeftName.color = GFunction.GetWarColorLv(warLeft.Rarity);

		//3個技能
		sSkillType skill = new sSkillType();
		ushort lv = 0;
		// UI row i shows skill slot i + 2, so rows 0 to 2 map to slots 2 to 4; rows with skill ID
		// 0 are hidden.
		for (byte i = 0; i < SkillItemNum; i++)
		{
			skill = Singleton<GData>.Inst.GetSkillData(manLeft.SkillAy[i + 2].Id);
			lv = manLeft.SkillAy[i + 2].Lv;

			bool SB = skill.ID > 0;

			mLeftSkillInfo[i].ItemSelt.SetActive(SB);
			if (SB == true)
			{
				//skill BG
				if (Singleton<WarriorSys>.Inst.CheckSpSkill(skill) == true)
					mLeftSkillInfo[i].SkillBG.color = GColor.Game_Color_0;
				else
					mLeftSkillInfo[i].SkillBG.color = GColor.GetSkillBGColor(skill.UseType);

				mLeftSkillInfo[i].SkillKindText.text = GFunction.GetSkillKindText(skill.Kind, skill.UseType);

				//Name
				mLeftSkillInfo[i].Name.text = GText.Get(skill.Name);

				//Lv
				mLeftSkillInfo[i].Level.text = skill.Name != 0 ? string.Format(GText.Get(20008u), lv) : string.Empty;

				//PB  點哪個 就選哪個
				mLeftSkillInfo[i].SelectSelf.SetActive(SelectSkillIdx == (i + 2));

				//Lock
				mLeftSkillInfo[i].Lock.SetActive(false);
				{
					bool Lock = !Singleton<WarriorSys>.Inst.CheckSpSkill(skill);
					// Special skills get a pink name and level, others the normal color.
					mLeftSkillInfo[i].Name.color = Lock ? GColor.Game_Color_21 : GColor.LightPink;
					mLeftSkillInfo[i].Level.color = Lock ? GColor.Game_Color_21 : GColor.LightPink;
				}
			}
		}

		// Any change of left warrior or skill clears both item flags and sets the multiplier back
		// to 1.
		SetStoreItemDataReset();
	}

	/// <summary>
	/// Draws the right panel for warrior index WarriorIdx; 0 is used as "no warrior chosen". An
	/// index not found in the offer list shows the placeholder prompt and hides every skill row.
	/// </summary>
	void RightInfoShow(byte WarriorIdx)
	{
		//WarriorIdx　接收傳遞來的IdxIndex並替換RightManIdx (RightManIdx = 0)
		RightManIdx = WarriorIdx;
		// Redraws the receiver cards so their selection marks follow the new RightManIdx.
		if (Singleton<WarriorSys>.Inst.GetWarriorOfferDtatCount() > 0)
			mScrollSys.RefreshData();

		//3個技能
		sSkillType skill = new sSkillType();
		ushort lv = 0;

		//right data
		manRight = Singleton<GPlayerData>.Inst.GetWarrior(RightManIdx);
		warRight = Singleton<GData>.Inst.GetWarriorData(manRight.ID);

		//skill data
		skill = Singleton<GData>.Inst.GetSkillData(manRight.SkillAy[SelectSkillIdx].Id);

		if (Singleton<WarriorSys>.Inst.GetIdxByWarOfferIdx(RightManIdx) == -1)
		{
			PleaseSelect.gameObject.SetActive(true);
			lv = manRight.SkillAy[SelectSkillIdx].Lv;	//抓取技能等級
			mRightName.text = string.Empty;
			mRightRoleBG.gameObject.SetActive(false);
			mRightLevel.text = string.Empty;
			mRightRole.gameObject.SetActive(false);

			for (byte i = 0; i < SkillItemNum; i++)
			{//all item.skill　not ok
				mRightSkillInfo[i].ItemSelt.SetActive(false);
			}
		}
		else
		{
			PleaseSelect.gameObject.SetActive(false);
			mRightRoleBG.gameObject.SetActive(true);
			mRightName.text = GFunction.GetWarName(manRight.ID);
			mRightName.color = GFunction.GetWarColorLv(warRight.Rarity);
			mRightRoleBG.sprite = GFunction.GetWarriorIcon(manRight.ID);
			mRightLevel.text = string.Format(GText.Get(20008u), manRight.Level.Lv);
			mRightRankStar.sprite = GFunction.GetRankStarIcon(manRight.Rank);
			mRightRole.gameObject.SetActive(true);
			mRightRole.sprite = GFunction.GetColorLvIcon((byte)(warRight.Rarity + 1));

			// Same row to slot mapping as the left side; the highlighted row is SelectSkillIdx -
			// 2, e.g. slot 3 highlights row 1.
			for (byte i = 0; i < SkillItemNum; i++)
			{
				skill = Singleton<GData>.Inst.GetSkillData(manRight.SkillAy[i + 2].Id);
				lv = manRight.SkillAy[i + 2].Lv;	//技能等級

				bool ItemSelt = skill.ID > 0;

				mRightSkillInfo[i].ItemSelt.SetActive(ItemSelt);
				if (ItemSelt == true)
				{
					//skill BG
					mRightSkillInfo[i].SkillBG.color = Singleton<WarriorSys>.Inst.CheckSpSkill(skill) ? 
						GColor.Game_Color_0 : GColor.GetSkillBGColor(skill.UseType);	//替換顏色;

					mRightSkillInfo[i].SkillKindText.text = GFunction.GetSkillKindText(skill.Kind, skill.UseType);

					//name
					mRightSkillInfo[i].Name.text = GText.Get(skill.Name);
					//lv
					mRightSkillInfo[i].Level.text = skill.Name != 0 ?
						string.Format(GText.Get(20008u), lv) : string.Empty;
					//選擇
					mRightSkillInfo[i].SelectSelf.SetActive(SelectSkillIdx - 2 == i);

					//determine
					mRightSkillInfo[i].Lock.SetActive(false);
					{
						bool Lock = !Singleton<WarriorSys>.Inst.CheckSpSkill(skill);
						mRightSkillInfo[i].Name.color = Lock ?
							GColor.Game_Color_21 : GColor.LightPink;
						mRightSkillInfo[i].Level.color = Lock ?
							GColor.Game_Color_21 : GColor.LightPink;
					}
				}
			}
		}
		// Rate, skill icons, confirm color and item display all depend on the right warrior, so
		// they are refreshed after it changes.
		InfoShow();
	}

	/// <summary>
	/// 成功率
	/// </summary>
	private void GetSuccessRate()
	{
		// Reloads both warriors from player data so the rate uses current values rather than stale
		// cached copies.
		manLeft = Singleton<GPlayerData>.Inst.GetWarrior(LeftManIdx);
		warLeft = Singleton<GData>.Inst.GetWarriorData(manLeft.ID);

		manRight = Singleton<GPlayerData>.Inst.GetWarrior(RightManIdx);
		warRight = Singleton<GData>.Inst.GetWarriorData(manRight.ID);

		sSkillType skill = Singleton<GData>.Inst.GetSkillData(manRight.SkillAy[SelectSkillIdx].Id);

		if (mUIKind == eUIKind.Inherit)
		{
			float skillRate = skill.InheritRate / 100f;	//獲得繼承成功率
			int ideaSub = Mathf.Abs(warLeft.Idea - warRight.Idea);	//左右二人相性取絶對値
			// Idea values are treated as points on a circle of 256, so the gap is the shorter way
			// round: Idea 10 and 250 give a difference of 240, which becomes a gap of 16.
			int ideaGap = ideaSub > 128 ? 256 - ideaSub : ideaSub;	//調整用的中間値

			// The middle factor is 1 plus half of (100 - gap) percent. With InheritRate 50 and gap
			// 16: 0.5 × (100 + 84 × 0.5) × 0.01 = 0.5 × 1.42 = 0.71, and with the first item
			// checked 0.71 × 1.5 = 1.065. A gap of 128 gives a factor of 0.86.
			SuccessRate = skillRate * ((100 + (100 - ideaGap) * 0.5f) * 0.01f) * StoreAdd;	//用來設定成功機率的函數
		}

		// With no right warrior the rate is forced to 0, whatever was computed.
		SuccessRate = RightManIdx == 0 ? 0 : SuccessRate;	//都沒有OK 沒有機率

		// The rate is scaled to a percent, capped at 100 and cut to an integer, so 1.065 shows as
		// 100% and 0.71 as 71%.
		mRate.text = string.Format("{0}%", (int)Mathf.Min(SuccessRate * 100, 100));
	}

	/// <summary>
	/// Refreshes the rate first, then the two skill icons, the confirm button tint and the item
	/// display.
	/// </summary>
	void InfoShow()
	{
		bool UpDate = mUIKind == eUIKind.Inherit;
		GetSuccessRate();

		manLeft = Singleton<GPlayerData>.Inst.GetWarrior(LeftManIdx);
		sSkillType skill = Singleton<GData>.Inst.GetSkillData(manLeft.SkillAy[SelectSkillIdx].Id);

		//skill Icon
		if (UpDate == true)
		{
			manRight = Singleton<GPlayerData>.Inst.GetWarrior(RightManIdx);
			sSkillType skillRight = Singleton<GData>.Inst.GetSkillData(manRight.SkillAy[SelectSkillIdx].Id);

			mSkillIcon[0].Icon.sprite = GFunction.GetSkillIcon(skill.Icon);
			mSkillIcon[0].Name.text = GText.Get(skill.Name);
			mSkillIcon[0].SkillBG.color = Singleton<WarriorSys>.Inst.CheckSpSkill(skill)
				? GColor.Game_Color_0 : GColor.GetSkillBGColor(skill.UseType);
			mSkillIcon[0].SkillKindText.text = GFunction.GetSkillKindText(skill.Kind, skill.UseType);

			//right
			bool SelectRight = Singleton<WarriorSys>.Inst.GetIdxByWarOfferIdx(RightManIdx) != -1;

			// When the right warrior is not in the offer list, empty records are used so the
			// second icon shows blank text and no sprite.
			if (SelectRight == false)
			{
				manRight = new sSaveMan();
				skillRight = new sSkillType();
			}

			mSkillIcon[1].Icon.gameObject.SetActive(SelectRight);
			mSkillIcon[1].Icon.sprite = skillRight.Icon > 0 ? GFunction.GetSkillIcon(skillRight.Icon) : null;
			mSkillIcon[1].Name.text = GText.Get(skillRight.Name);
			mSkillIcon[1].InfoSelf.SetActive(SelectRight);

			if (SelectRight == true)
			{
				mSkillIcon[1].SkillBG.color = Singleton<WarriorSys>.Inst.CheckSpSkill(skillRight)
					? GColor.Game_Color_0 : GColor.GetSkillBGColor(skillRight.UseType);
				mSkillIcon[1].SkillKindText.text = GFunction.GetSkillKindText(skillRight.Kind, skillRight.UseType);
			}
		}

		//Confirm BG
		bool PBConfirm = Singleton<WarriorSys>.Inst.GetIdxByWarOfferIdx(RightManIdx) == -1;
		// The confirm button is tinted with Game_Color_91 while no valid right warrior is chosen,
		// matching the unchecked item tint.
		ConfirmBG.color = PBConfirm ? GColor.Game_Color_91 : GColor.Game_Color_1;

		SetStoreItemData();
	}

	/// <summary>
	/// Store Item RESET
	/// </summary>
	void SetStoreItemDataReset()
	{
		StoreIdx_1 = false;
		StoreIdx_2 = false;
		StoreAdd = 1;
	}

	/// <summary>
	/// 重新計算顯示背包道具總數
	/// </summary>
	void SetStoreItemData()
	{
		//Store1
		int StoreItem_1 = GFunction.GetBagItemTotalNum(SkillPellet);

		StoreIdx_1 = StoreItem_1 == 0 ? false : StoreIdx_1;

		// Sprite bk041 marks a checked item and bk044 an unchecked one; the same pair is used in
		// UseStoreItem.
		mStoreItem[0].ColorLv.sprite = StoreIdx_1 ?
			MonoSingleton<UGUIManager>.Inst.GetSprite("bk041") : MonoSingleton<UGUIManager>.Inst.GetSprite("bk044");
		mStoreItem[0].Icon.color = StoreIdx_1 ?
			GColor.Game_Color_1 : GColor.Game_Color_91;

		mStoreItem[0].Num.text = string.Format("{0}", StoreItem_1);

		//Store2
		int StoreItem_2 = GFunction.GetBagItemTotalNum(AvoidReel);
		StoreIdx_2 = StoreItem_2 == 0 ? false : StoreIdx_2;

		mStoreItem[1].ColorLv.sprite = StoreIdx_2 ?
			MonoSingleton<UGUIManager>.Inst.GetSprite("bk041") : MonoSingleton<UGUIManager>.Inst.GetSprite("bk044");
		mStoreItem[1].Icon.color = StoreIdx_2 ?
			GColor.Game_Color_1 : GColor.Game_Color_91;
		mStoreItem[1].Num.text = string.Format("{0}", StoreItem_2);
	}

	/// <summary>
	/// 點即進入技能查看
	/// </summary>
	/// <param name="Idx">技能Idx</param>
	public void SelectSkillShow(int Idx)
	{
		int Id = 0;
		ushort Lv = 0;

		switch (Idx)
		{
			case 1:
				{//left
					manLeft = Singleton<GPlayerData>.Inst.GetWarrior(LeftManIdx);
					Id = manLeft.SkillAy[SelectSkillIdx].Id;
					Lv = manLeft.SkillAy[SelectSkillIdx].Lv;
					break;
				}

			case 2:
				{//right
					// Without a right warrior the view is not opened at all.
					if (RightManIdx == 0) return;	//沒有右邊 close Page

					manRight = Singleton<GPlayerData>.Inst.GetWarrior(RightManIdx);
					Id = manRight.SkillAy[SelectSkillIdx].Id;
					Lv = manRight.SkillAy[SelectSkillIdx].Lv;
					break;
				}
		}

		// Opens UI 39 with mode 2 followed by the skill id and level.
		MonoSingleton<UGUIManager>.Inst.OpenUI(39, new int[] { 2, Id, Lv });
	}

	//選擇哪一個技
	public void LeftSelectSkillButton(int Idx)
	{
		// Reads the skill from the cached manLeft, so SetLeftInfo must have run for the current
		// left warrior first.
		sSkillType sSkillType = Singleton<GData>.Inst.GetSkillData(manLeft.SkillAy[Idx].Id);

		switch (mUIKind)
		{
			case eUIKind.Inherit:
				// Special skills cannot be picked; the message is shown and the previous selection
				// stays.
				if (Singleton<WarriorSys>.Inst.CheckSpSkill(sSkillType) == true)
				{
					Singleton<GMessage>.Inst.ShowMessage(EMessageType.BoxLack, GText.Get(69976u));
					return;
				}
				break;
		}

		SelectSkillIdx = GUtil.ToByte(Idx);
		// Changing the skill drops the right warrior, because the receiver list is rebuilt for the
		// new slot by SetSelectWarrior.
		RightManIdx = 0;
		LeftInfoShow();
		RightInfoShow(RightManIdx);	//any select input manRight.ID = 0,初始化記錄
		SetSelectWarrior();
	}

	public void CloseUI()
	{//返回主畫面
		MonoSingleton<UGUIManager>.Inst.ReturnToMainUI();
	}

	//返回上一層
	public void GoLastUI()
	{
		// Only the Inherit kind acts: it stores the left warrior as the current role before going
		// back a page.
		switch (mUIKind)
		{
			case eUIKind.Inherit:
				Singleton<WarriorSys>.Inst.SetNowRoleIdx(LeftManIdx);
				MonoSingleton<UGUIManager>.Inst.LastPage();
				break;
		}
	}

	public void GoToCapture()
	{
		Singleton<GMessage>.Inst.ShowMessage(EMessageType.BoxLack,
			GText.Get(20772u));
	}

	/// <summary>
	/// Toggles item 1 or 2 after checking that a valid right warrior is chosen and that the bag
	/// holds the item; if the item is missing a box offers the store instead. The rate is
	/// recomputed after any toggle.
	/// </summary>
	public void UseStoreItem(int StoreNo)
	{
		if (Singleton<WarriorSys>.Inst.GetIdxByWarOfferIdx(RightManIdx) == -1)
		{
			Singleton<GMessage>.Inst.ShowMessage(EMessageType.BoxLack, GText.Get(20764u));
			return;
		}

		switch (StoreNo)
		{
			case 1:
				{
					if (GFunction.GetBagItemTotalNum(SkillPellet) == 0)
					{
						Singleton<GMessage>.Inst.ShowMessageBoxByOneBtn(GText.Get(69872u),
							string.Format(GText.Get(69873u), GText.Get(30106u)), null, 0, GotoStore,
							0, GText.Get(20004u), TextAnchor.MiddleCenter);
						return;
					}

					StoreIdx_1 = !StoreIdx_1;
					// Only the first item changes the multiplier; unchecking it restores 1.
					StoreAdd = StoreIdx_1 ? 1.5f : 1f;

					mStoreItem[0].ColorLv.sprite = StoreIdx_1 ?
						MonoSingleton<UGUIManager>.Inst.GetSprite("bk041") : MonoSingleton<UGUIManager>.Inst.GetSprite("bk044");
					mStoreItem[0].Icon.color = StoreIdx_1 ?
						GColor.Game_Color_1 : GColor.Game_Color_91;

					break;
				}

			case 2:
				{
					if (GFunction.GetBagItemTotalNum(AvoidReel) == 0)
					{
						Singleton<GMessage>.Inst.ShowMessageBoxByOneBtn(GText.Get(69872u),
							string.Format(GText.Get(69873u), GText.Get(30057u)), null, 0, GotoStore,
							0, GText.Get(20004u), TextAnchor.MiddleCenter);
						return;
					}

					StoreIdx_2 = !StoreIdx_2;


					mStoreItem[1].ColorLv.sprite = StoreIdx_2 ?
						MonoSingleton<UGUIManager>.Inst.GetSprite("bk041") : MonoSingleton<UGUIManager>.Inst.GetSprite("bk044");
					mStoreItem[1].Icon.color = StoreIdx_2 ?
						GColor.Game_Color_1 : GColor.Game_Color_91;

					break;
				}
		}

		GetSuccessRate();
	}

	/// <summary>
	/// Callback from the missing-item box; opens the gold ingot store page, ignoring its arguments.
	/// </summary>
	static void GotoStore(GameObject obj, int Num)
	{
		Singleton<StoreSys>.Inst.OpenStoreAssignUI<StoreSys.eGoldIngotStore, StoreSys.eGoldIngotNum>(
			StoreSys.eStoreUI.GoldIngot,
			StoreSys.eGoldIngotStore.GoldIngot,
			StoreSys.eGoldIngotNum.Product, 0);
	}

	/// <summary>
	/// Builds and shows the confirm box; only its confirm button runs Send004_21, so nothing is
	/// sent until the player agrees.
	/// </summary>
	public void UpdateConfirm()
	{
		if (RightManIdx == 0)
		{
			return;
		}

		string sTitle = string.Empty;
		string sContent = string.Empty;

		manRight = Singleton<GPlayerData>.Inst.GetWarrior(RightManIdx);
		warRight = Singleton<GData>.Inst.GetWarriorData(manRight.ID);
		sSkillType Right = new sSkillType();
		sSkillType Left = new sSkillType();

		switch (mUIKind)
		{
			case eUIKind.Inherit:
				{
					Left = Singleton<GData>.Inst.GetSkillData(manLeft.SkillAy[SelectSkillIdx].Id);
					Right = Singleton<GData>.Inst.GetSkillData(manRight.SkillAy[SelectSkillIdx].Id);

					// A special skill on the right warrior blocks the confirm with a message.
					if (Singleton<WarriorSys>.Inst.CheckSpSkill(Right) == true)
					{
						Singleton<GMessage>.Inst.ShowMessage(EMessageType.BoxLack, GText.Get(68714u));
						return;
					}

					sTitle = GText.Get(20768u);
					// The message has three parts: the right skill name, the left warrior name,
					// then a blank line and the left and right skill names together.
					sContent = string.Format(GText.Get(20769u), GText.Get(Right.Name)) + "\n" +
							   string.Format(GText.Get(20770u), GFunction.GetWarName(manLeft.ID)) + "\n" + "\n" +
							   string.Format(GText.Get(20775u), GText.Get(Left.Name), GText.Get(Right.Name));

					Singleton<GMessage>.Inst.ShowMessageBox(
						sTitle,
						sContent, null, 0, null, 0, string.Empty, Send004_21, 0, string.Empty, TextAnchor.MiddleCenter);
					break;
				}
		}
	}

	/// <summary>
	/// Sends message 4/21 with three bytes (left warrior index, right warrior index, skill slot)
	/// followed by two words, each holding an item id when its flag is set or 0 when not.
	/// </summary>
	void Send004_21(GameObject Obj, int kind)
	{
		//武將data首位武將
		TPacket.PushByte((byte)LeftManIdx);				//左手
		TPacket.PushByte(RightManIdx);					//右手
		TPacket.PushByte((byte)SelectSkillIdx);			//Skill Index
		if (StoreIdx_1) TPacket.PushWord(SkillPellet); else TPacket.PushWord(0);	//道具1 item

		if (StoreIdx_2) TPacket.PushWord(AvoidReel); else TPacket.PushWord(0);		//道具2 item
		GSocket.SendMsg(4, 21, true, null);
	}

	/// <summary>
	/// Handles the reply code by showing its message, codes 1 to 12; other codes show nothing.
	/// </summary>
	public void ResetUpdateUI(byte result)
	{
		switch (result)
		{
			case 1:
				{//s
					Singleton<GMessage>.Inst.ShowMessage(EMessageType.BoxLack, GText.Get(20867u));
					break;
				}

			case 2:
				{//f
					Singleton<GMessage>.Inst.ShowMessage(EMessageType.BoxLack, GText.Get(20868u));
					break;
				}

			case 3:
				{//NG
					Singleton<GMessage>.Inst.ShowMessage(EMessageType.BoxLack, GText.Get(68715u));
					break;
				}
			case 4:
				{
					Singleton<GMessage>.Inst.ShowMessage(EMessageType.BoxLack, GText.Get(68716u));
					break;
				}

			case 5:
				{
					Singleton<GMessage>.Inst.ShowMessage(EMessageType.BoxLack, GText.Get(68717u));
					break;
				}

			case 6:
				{
					Singleton<GMessage>.Inst.ShowMessage(EMessageType.BoxLack, GText.Get(68718u));
					break;
				}

			case 7:
				{
					Singleton<GMessage>.Inst.ShowMessage(EMessageType.BoxLack, GText.Get(68719u));
					break;
				}

			case 8:
				{
					Singleton<GMessage>.Inst.ShowMessage(EMessageType.BoxLack, GText.Get(68720u));
					break;
				}

			case 9:
				{
					Singleton<GMessage>.Inst.ShowMessage(EMessageType.BoxLack, GText.Get(68714u));
					break;
				}

			case 10:
				{
					Singleton<GMessage>.Inst.ShowMessage(EMessageType.BoxLack, GText.Get(68721u));
					break;
				}

			case 11:
				{
					Singleton<GMessage>.Inst.ShowMessage(EMessageType.BoxLack, GText.Get(68722u));
					break;
				}

			case 12:
				{
					Singleton<GMessage>.Inst.ShowMessage(EMessageType.BoxLack, GText.Get(68723u));
					break;
				}
		}

		// Once the first item is used up, the multiplier falls back to 1 even if its flag is still
		// set.
		if (GFunction.GetBagItemTotalNum(SkillPellet) == 0)
		{
			StoreAdd = 1;
		}

		// On success the second item count becomes the new baseline and the screen is rebuilt
		// below; on another result where that count changed, only the items and rate are refreshed
		// and the current selection is kept.
		if (result == 1)
		{
			OldAvoidReelNum = GFunction.GetBagItemTotalNum(AvoidReel);
		}
		else if (OldAvoidReelNum != GFunction.GetBagItemTotalNum(AvoidReel))
		{
			/* 道具數量有變化時 重新計算顯示與成功率 */
			SetStoreItemData();
			GetSuccessRate();
			OldAvoidReelNum = GFunction.GetBagItemTotalNum(AvoidReel);
			return;
		}

		// Full rebuild: forcing the position to -1 lets SetLeftData re-apply the left warrior,
		// then the right side and receiver list start empty.
		mUpdateLeftFlag = -1;
		SetSelectLeftRole();
		SetLeftData();
		RightInfoShow(0);
		SetSelectWarrior();
		SetStoreItemData();
	}

	protected override void OnShow(bool isShow)
	{
		if (isShow == true)
		{
			InitUI(0);
		}
	}
	protected override void OnShow(int[] pageAy)
	{
		// A one-element page array names the left warrior index; any other length falls back to 0,
		// which picks the first warrior in the list.
		byte WarriorIndex = pageAy.Length == 1 ? (byte)pageAy[0] : (byte)0;
		InitUI(WarriorIndex);

	}

	/// <summary>
	/// Sets titles, picks the left warrior and its first slot from 2 to 4 with a positive inherit
	/// rate, then builds both lists; with no such slot it goes back with a message.
	/// </summary>
	void InitUI(byte WarriorIndex)
	{
		OldAvoidReelNum = GFunction.GetBagItemTotalNum(AvoidReel);
		mUIKind = eUIKind.Inherit;

		//build text
		mTitle.text = GText.Get(20766u);
		ConfirmName.text = GText.Get(20779u);

		// Index 0 rebuilds the full warrior list excluding the player and takes its first entry as
		// the current role.
		if (WarriorIndex == 0)
		{
			Singleton<WarriorSys>.Inst.UpdateWarriorList(
				WarriorSys.ShowAptKind.All, WarriorSys.ShowKind.All, WarriorSys.OutListKind.NoPlayer, false);
			Singleton<WarriorSys>.Inst.SetNowRoleIdx(Singleton<WarriorSys>.Inst.GetWarriorDataIdx(WarriorIndex));
			LeftManIdx = Singleton<WarriorSys>.Inst.GetRoleInfoNowIdx();
		}
		else
		{
			//Show　player information
			LeftManIdx = WarriorIndex;
		}

		SelectSkillIdx = byte.MaxValue;

		//find all　技能欄 2,3,4　有無可繼承
		sSaveMan man = Singleton<GPlayerData>.Inst.GetWarrior(LeftManIdx);
		sSkillType skill = new sSkillType();

		for (byte i = 2; i < 5; i++)
		{
			skill = Singleton<GData>.Inst.GetSkillData(man.SkillAy[i].Id);

			if (skill.InheritRate > 0)
			{
				SelectSkillIdx = i;	//最初的可繼承技能索引Index
				break;
			}
		}

		if (SelectSkillIdx == byte.MaxValue)
		{//SelectSkillIdx == 255  無可繼承skill
			GoLastUI();
			Singleton<GMessage>.Inst.ShowMessage(EMessageType.BoxLack, GText.Get(68724u));
			return;
		}

		// The scroll is not moved here; -1 only makes SetLeftData apply the left warrior.
		mUpdateLeftFlag = -1;	//no move

		SetSelectLeftRole();
		SetLeftData();
		RightInfoShow(0);
		SetSelectWarrior();
	}

	//CHOOSE working
	void SetSelectWarrior()
	{
		Singleton<WarriorSys>.Inst.UpdateInheritOfferList(LeftManIdx, (byte)(SelectSkillIdx));

		if (Singleton<WarriorSys>.Inst.GetWarriorOfferDtatCount() <= 0)
		{
			RightManIdx = 0;

			mScrollSys.gameObject.SetActive(false);
			WarnGoToCapture.SetActive(true);
		}
		else
		{
			mScrollSys.gameObject.SetActive(true);
			WarnGoToCapture.SetActive(false);
			// The list gets one more item than the offer count, and starts at its first item.
			mScrollSys.CommonExpand(Singleton<WarriorSys>.Inst.GetWarriorOfferDtatCount() + 1);
			mScrollSys.MoveToSomeOneForOneUnit(0);
			mScrollSys.RefreshData();
		}
	}

	/// <summary>
	/// Scroll callback for receiver cards: maps the card position to an offer warrior index and
	/// fills the card, marking it when it is the current right warrior. ID 0 hides the button and
	/// icon.
	/// </summary>
	public void SetOfferData(int count, ref OfferRoleSelect.SOfferRoleSelect unit)
	{
		if (count < 0) return;

		//傳送
		byte IndexInRoleList = (byte)count;

		//idx = WarriorOfferDataIdx
		byte manIdx = Singleton<WarriorSys>.Inst.GetWarriorOfferDataIdx(IndexInRoleList);

		//model
		sSaveMan man = Singleton<GPlayerData>.Inst.GetWarrior(manIdx);

		//DB
		sWarriorType warrior = Singleton<GData>.Inst.GetWarriorData(man.ID);

		if (man.ID == 0)
		{//id = 0 顯示方格
			unit.WarriorBut.gameObject.SetActive(false);
			unit.Icon.gameObject.SetActive(false);
		}
		else
		{
			unit.WarriorBut.gameObject.SetActive(true);

			//WarriorBG Rarity
			unit.WarriorBG.sprite = GFunction.GetColorLvIcon((byte)(warrior.Rarity + 1));

			//Icon
			unit.Icon.gameObject.SetActive(true);
			unit.Level.text = string.Format(GText.Get(20008u), man.Level.Lv);
			unit.RankStar.sprite = GFunction.GetRankStarIcon(man.Rank);
			unit.Select.gameObject.SetActive(RightManIdx == manIdx);
			unit.Icon.sprite = GFunction.GetWarriorIcon(man.ID);

			Button button = unit.WarriorBut;
			// Scroll cards are reused, so old listeners are removed first; without this a tap
			// would also run handlers for warriors shown earlier on the same card.
			button.onClick.RemoveAllListeners();
			// The lambda captures this call's manIdx, so each card opens the warrior it currently
			// shows.
			button.onClick.AddListener(() => RightInfoShow(manIdx));
		}
	}

	/// <summary>
	/// The resource name is the GameObject's name.
	/// </summary>
	public override string ResName { get { return name; } }
}
