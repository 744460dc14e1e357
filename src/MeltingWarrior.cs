/*
 * Drives the warrior page of the melting screen, following the same flow as the equipment page but
 * over the warrior list kept by WarriorSys. The left list shows warriors, up to ten can be marked,
 * and the right grid and totals show the marked ones with their exp and soul stone yield. Marks
 * are list positions; GetWarriorDataIdx turns a position into a roster index, and a result of
 * byte.MaxValue means no warrior, which hides a row or empties a slot. InitUI and RefreshData must
 * call UpdateWarriorList before SetDrag, which sizes the left list from GetWarriorDataCount.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using MyIails;

public class MeltingWarrior : IMeltingUI, IMeltingLeftDrag, IMeltingRightDrag, IMeltingMainPage, IMeltingBtn
{
	private int mLeftIdx;

	private int mRightIdx;

	/// <summary>
	/// Scratch roster index for the row or slot being filled; byte.MaxValue stands for none.
	/// </summary>
	private byte mMainIdx;

	/// <summary>
	/// Scratch copies of a warrior's saved record and its static data, overwritten for each row or
	/// marked entry and never cleared between them.
	/// </summary>
	private sSaveMan mSaveMan;

	private sWarriorType mWarriroType;

	private MeltingSys.eUIGroup mUIGroup = MeltingSys.eUIGroup.G_TOP02;

	private readonly uint[] MAIN_PAGE_NAME = new uint[3] { 20488u, 20127u, 21068u };

	/// <summary>
	/// Two icon ids, used for the value images beside the totals and for the currency icons set in
	/// SetBonus.
	/// </summary>
	private readonly ushort[] COIN_ICON = new ushort[2] { 16, 49 };

	private Color mSelectColor;

	/// <summary>
	/// Same as the equipment page: nothing happens when the tab's kind is already current.
	/// Otherwise the kind, tab colour, cleared marks and SwitchUI follow in that order.
	/// </summary>
	public void MainPageSwitch(ref GameObject Obj)
	{
		MeltingSys.eMeltingKind mainPageKindNum = GetMainPageKindNum(Obj.name);
		if (Singleton<MeltingSys>.Inst.MeltingKind != mainPageKindNum)
		{
			Singleton<MeltingSys>.Inst.MeltingKind = mainPageKindNum;
			Singleton<MeltingSys>.Inst.MeltingUI.SetMainPageColor<MeltingSys.eMeltingKind>(Singleton<MeltingSys>.Inst.MeltingKind);
			Singleton<MeltingSys>.Inst.ClearAllMultiData();
			Singleton<MeltingSys>.Inst.MeltingUI.SwitchUI();
		}
	}

	public void SetMainPageName()
	{
		Singleton<MeltingSys>.Inst.MeltingUI.SetMainPageName(MAIN_PAGE_NAME);
	}

	/// <summary>
	/// Any name other than B01, B02 or B03 falls back to Warrior.
	/// </summary>
	private MeltingSys.eMeltingKind GetMainPageKindNum(string Name)
	{
		return Name switch
		{
			"B01" => MeltingSys.eMeltingKind.Warrior, 
			"B02" => MeltingSys.eMeltingKind.Equip, 
			"B03" => MeltingSys.eMeltingKind.Exchange, 
			_ => MeltingSys.eMeltingKind.Warrior, 
		};
	}

	private void SetBonus()
	{
		// The currency pair is built directly, exp pool first and soul stone second, rather than
		// through StoreSys.
		uint[] infoAy = new uint[2]
		{
			Singleton<GPlayerData>.Inst.ExpPoolValue,
			Singleton<GPlayerData>.Inst.SoulStone
		};
		Singleton<MeltingSys>.Inst.MeltingUI.SetTop02InfoIcon(COIN_ICON);
		Singleton<MeltingSys>.Inst.MeltingUI.SetInfoValue(infoAy);
	}

	public void RefreshCurrencyInfo()
	{
		uint[] infoAy = new uint[2]
		{
			Singleton<GPlayerData>.Inst.ExpPoolValue,
			Singleton<GPlayerData>.Inst.SoulStone
		};
		Singleton<MeltingSys>.Inst.MeltingUI.SetInfoValue(infoAy);
	}

	public void LeftBtn()
	{
		// An empty warrior list blocks select-all with an error text.
		if (Singleton<WarriorSys>.Inst.GetWarriorDataCount() == 0)
		{
			Singleton<GMessage>.Inst.ShowMessage(EMessageType.MSG_BOX_ERROR, GText.Get(21503u));
			return;
		}
		SelectAll();
		SetMeltingValue();
		Singleton<MeltingSys>.Inst.MeltingUI.RefreshLeftDrag();
		Singleton<MeltingSys>.Inst.MeltingUI.RefreshRightDrag();
	}

	private void SelectAll()
	{
		// Adds unmarked list positions in order until ten are marked. With four warriors and
		// position 2 already marked, it adds 0, 1 and 3, ending with four marks.
		for (int i = 0; i < Singleton<WarriorSys>.Inst.GetWarriorDataCount(); i++)
		{
			if (Singleton<MeltingSys>.Inst.GetMultiSelectCount() >= 10)
			{
				break;
			}
			if (!Singleton<MeltingSys>.Inst.CheckMultiSelect(i))
			{
				Singleton<MeltingSys>.Inst.AddMultiSelect(i);
			}
		}
	}

	public void RightBtn()
	{
		// When CheckListSkill returns false, a message box is shown with SendMelting as the
		// callback paired with text 20002, so melting waits for that choice. Otherwise SendMelting
		// runs at once.
		if (Singleton<WarriorSys>.Inst.GetWarriorDataCount() == 0)
		{
			Singleton<GMessage>.Inst.ShowMessage(EMessageType.MSG_BOX_ERROR, GText.Get(21503u));
		}
		else if (Singleton<MeltingSys>.Inst.GetMultiSelectCount() == 0)
		{
			Singleton<GMessage>.Inst.ShowMessage(EMessageType.MSG_BOX_ERROR, GText.Get(21504u));
		}
		else if (!Singleton<MeltingSys>.Inst.CheckListSkill())
		{
			Singleton<GMessage>.Inst.ShowMessageBox(GText.Get(20182u), GText.Get(28046u), null, 0, null, 0, GText.Get(20002u), Singleton<MeltingSys>.Inst.SendMelting, 0, GText.Get(20001u), TextAnchor.MiddleCenter);
		}
		else
		{
			Singleton<MeltingSys>.Inst.SendMelting();
		}
	}

	/// <summary>
	/// Adds each marked warrior's exp, taken from its level, and its soul stone, taken from its
	/// rarity and rank, onto the passed totals. Convert.ToUInt16 throws an OverflowException for
	/// positions outside 0 to 65535.
	/// </summary>
	private void MeltingValue(ref uint exp, ref uint soldStone)
	{
		for (int i = 0; i < Singleton<MeltingSys>.Inst.GetMultiSelectCount(); i++)
		{
			mMainIdx = Singleton<WarriorSys>.Inst.GetWarriorDataIdx(Convert.ToUInt16(Singleton<MeltingSys>.Inst.GetMulitSelect(i)));
			mSaveMan = Singleton<GPlayerData>.Inst.GetWarrior(mMainIdx);
			mWarriroType = Singleton<GData>.Inst.GetWarriorData(mSaveMan.ID);
			exp += Singleton<MeltingSys>.Inst.GetWarriorExp(mSaveMan.Level.Lv);
			soldStone += Singleton<MeltingSys>.Inst.GetWarriroSoldStone(mWarriroType.Rarity, mSaveMan.Rank);
		}
	}

	private void SetMeltingValue()
	{
		// Both totals start at zero because MeltingValue only adds.
		uint exp = 0u;
		uint soldStone = 0u;
		MeltingValue(ref exp, ref soldStone);
		Singleton<MeltingSys>.Inst.MeltingUI.SetValueText(exp, soldStone);
	}

	private void SetDrag()
	{
		// Sizes the left list from the warrior count, rebuilds the right grid and scrolls back to
		// the first row.
		Singleton<MeltingSys>.Inst.MeltingUI.SetLeftDrag(Singleton<WarriorSys>.Inst.GetWarriorDataCount());
		Singleton<MeltingSys>.Inst.MeltingUI.SetRightDrag();
		Singleton<MeltingSys>.Inst.MeltingUI.MoveToSomeOneLeftDrag(0);
	}

	public void CloseUI()
	{
		// Marks are cleared before returning to the previous page.
		Singleton<MeltingSys>.Inst.ClearAllMultiData();
		MonoSingleton<UGUIManager>.Inst.LastPage();
	}

	public void InitUI()
	{
		Singleton<MeltingSys>.Inst.MeltingKind = MeltingSys.eMeltingKind.Warrior;
		Singleton<MeltingSys>.Inst.MeltingUI.SetMainPageColor<MeltingSys.eMeltingKind>(Singleton<MeltingSys>.Inst.MeltingKind);
		Singleton<MeltingSys>.Inst.MeltingUI.SetUIGroup(mUIGroup);
		Singleton<MeltingSys>.Inst.MeltingUI.SetTitle(21383u);
		Singleton<MeltingSys>.Inst.MeltingUI.SetLittleTitle(21384u);
		Singleton<MeltingSys>.Inst.MeltingUI.SetGetValueText(21385u);
		Singleton<MeltingSys>.Inst.MeltingUI.SetBtnText(20349u, 21386u);
		Singleton<MeltingSys>.Inst.MeltingUI.SetValueText(0u, 0u);
		Singleton<MeltingSys>.Inst.MeltingUI.SetValueImage(COIN_ICON);
		SetBonus();
		// Rebuilds WarriorSys's list with these filters before SetDrag and SetNoSelect read its
		// count.
		Singleton<WarriorSys>.Inst.UpdateWarriorList(WarriorSys.ShowAptKind.All, WarriorSys.ShowKind.NoUse, WarriorSys.OutListKind.NoPlayer, true);
		SetDrag();
		// Text 21446 marks the empty state when no warriors are listed.
		Singleton<MeltingSys>.Inst.MeltingUI.SetNoSelect(Singleton<WarriorSys>.Inst.GetWarriorDataCount() == 0, 21446u);
	}

	public void RefreshData()
	{
		// Clears the marks, shows currency and zero totals, rebuilds the warrior list, then
		// redraws, in that order.
		Singleton<MeltingSys>.Inst.ClearAllMultiData();
		RefreshCurrencyInfo();
		SetMeltingValue();
		Singleton<WarriorSys>.Inst.UpdateWarriorList(WarriorSys.ShowAptKind.All, WarriorSys.ShowKind.NoUse, WarriorSys.OutListKind.NoPlayer, true);
		SetDrag();
	}

	public void UpdateMeltingLeftDrag(int count, ref WarriorListUnit.sWarriorListUnit Unit)
	{
		// The row is shown only when count is inside the list and GetWarriorDataIdx returns a real
		// index. Otherwise mMainIdx stays byte.MaxValue and the row is hidden. Buttons are rebound
		// either way.
		mLeftIdx = count;
		mMainIdx = byte.MaxValue;
		if (mLeftIdx < Singleton<WarriorSys>.Inst.GetWarriorDataCount())
		{
			mMainIdx = Singleton<WarriorSys>.Inst.GetWarriorDataIdx(Convert.ToUInt16(mLeftIdx));
			if (mMainIdx != byte.MaxValue)
			{
				mSaveMan = Singleton<GPlayerData>.Inst.GetWarrior(mMainIdx);
			}
		}
		mWarriroType = Singleton<GData>.Inst.GetWarriorData(mSaveMan.ID);
		if (mMainIdx == byte.MaxValue)
		{
			Unit.UnitObj.SetActive(false);
		}
		else
		{
			Unit.UnitObj.SetActive(true);
			Unit.StarLvImg.gameObject.SetActive(true);
			Unit.HeadImge.sprite = GFunction.GetWarriorIcon(mSaveMan.ID);
			Unit.Name.color = GFunction.GetWarColorLv(mWarriroType.Rarity);
			Unit.StarLvImg.overrideSprite = GFunction.GetRankStarIcon(Convert.ToByte(mSaveMan.Rank));
			// The level text fills format 20757 with the level and with the current exp divided by
			// the exp entry that GetPrestigeExpData returns for that level.
			Unit.Lv.text = string.Format(GText.Get(20757u), mSaveMan.Level.Lv, (mSaveMan.Level.Exp / Singleton<GData>.Inst.GetPrestigeExpData(mSaveMan.Level.Lv).Exp).ToString());
			// The frame's colour level is rarity plus one, so rarity 0 uses colour level 1.
			// Convert.ToByte throws if the sum exceeds 255.
			Unit.Block.overrideSprite = GFunction.GetColorLvIcon(Convert.ToByte(mWarriroType.Rarity + 1));
			mSelectColor = ((!Singleton<MeltingSys>.Inst.CheckMultiSelect(mLeftIdx)) ? GColor.Game_Color_12 : GColor.Game_Color_0);
			Unit.ToggleImg.color = mSelectColor;
			// The IsSkill marker is shown when CheckSkill returns false for this roster index.
			Unit.IsSkill.SetActive(!Singleton<MeltingSys>.Inst.CheckSkill(mMainIdx));
			// The player's own entry shows the player's name instead of the warrior's name text.
			if (Singleton<WarriorSys>.Inst.IsPlayer(mMainIdx))
			{
				Unit.Name.text = Singleton<GPlayerData>.Inst.Name;
			}
			else
			{
				Unit.Name.text = GText.Get(mWarriroType.Name);
			}
		}
		SetLeftBtn(ref Unit.ToggleBtn, mLeftIdx);
		SetIconBtn(ref Unit.IconBtn, mLeftIdx);
	}

	private void SetLeftBtn(ref Button Btn, int Idx)
	{
		Btn.onClick.RemoveAllListeners();
		Btn.onClick.AddListener(delegate
		{
			if (Singleton<MeltingSys>.Inst.GetMultiSelectCount() == 10 && !Singleton<MeltingSys>.Inst.CheckMultiSelect(Idx))
			{
				Singleton<GMessage>.Inst.ShowMessage(EMessageType.MSG_BOX_ERROR, GText.Get(21505u));
			}
			else
			{
				Singleton<MeltingSys>.Inst.NowSelectIdx = Idx;
				Singleton<MeltingSys>.Inst.AddMultiSelect(Idx);
				SetMeltingValue();
				Singleton<MeltingSys>.Inst.MeltingUI.RefreshLeftDrag();
				Singleton<MeltingSys>.Inst.MeltingUI.RefreshRightDrag();
			}
		});
	}

	private void SetIconBtn(ref Button Btn, int Idx)
	{
		Btn.onClick.RemoveAllListeners();
		Btn.onClick.AddListener(delegate
		{
			// The roster index is looked up at click time, not when the row was filled, so it
			// follows the list as it stands then.
			byte warriorDataIdx = Singleton<WarriorSys>.Inst.GetWarriorDataIdx(Convert.ToUInt16(Idx));
			if (warriorDataIdx != byte.MaxValue)
			{
				sSaveMan man = Singleton<GPlayerData>.Inst.GetWarrior(warriorDataIdx);
				sManTemp warriorTemp = Singleton<GPlayerData>.Inst.GetManTemp(warriorDataIdx);
				sSaveItem[] array = new sSaveItem[warriorTemp.ItemAy.Length];
				// Builds the warrior's item array slot by slot. Slots holding ushort.MaxValue stay
				// at their default value; the others are fetched from the bag.
				for (int i = 0; i < warriorTemp.ItemAy.Length; i++)
				{
					if (warriorTemp.ItemAy[i] != ushort.MaxValue)
					{
						array[i] = Singleton<GPlayerData>.Inst.GetBagItem(warriorTemp.ItemAy[i]);
					}
				}
				Singleton<WarriorSys>.Inst.OpenSimpleRoleUI(man, warriorTemp, array, WarriorSys.eOpenKind.OpenUI);
			}
		});
	}

	public void UpdateMeltingRightDrag(int count, ref WarriorSelectUnit.sWarriorSelectUnit[] Unit)
	{
		for (int i = 0; i < Unit.Length; i++)
		{
			// The slot's position is row times five plus column, so row 1, column 4 gives 9.
			// Positions at or beyond the mark count leave the slot empty.
			mRightIdx = count * 5 + i;
			mMainIdx = byte.MaxValue;
			if (mRightIdx < Singleton<MeltingSys>.Inst.GetMultiSelectCount())
			{
				mMainIdx = Singleton<WarriorSys>.Inst.GetWarriorDataIdx(Convert.ToUInt16(Singleton<MeltingSys>.Inst.GetMulitSelect(mRightIdx)));
				if (mMainIdx != byte.MaxValue)
				{
					mSaveMan = Singleton<GPlayerData>.Inst.GetWarrior(mMainIdx);
				}
			}
			mWarriroType = Singleton<GData>.Inst.GetWarriorData(mSaveMan.ID);
			if (mMainIdx != byte.MaxValue)
			{
				Unit[i].UpEffect.gameObject.SetActive(false);
				Unit[i].HeadImge.gameObject.SetActive(true);
				Unit[i].Block.gameObject.SetActive(true);
				// Slots hide the number field and show level text 20008 along with the star rank.
				Unit[i].Num.gameObject.SetActive(false);
				Unit[i].GrowLv.gameObject.SetActive(true);
				Unit[i].StarLvImg.gameObject.SetActive(true);
				Unit[i].Btn.enabled = true;
				Unit[i].HeadImge.sprite = GFunction.GetWarriorIcon(mSaveMan.ID);
				Unit[i].Color.sprite = GFunction.GetColorLvIcon((byte)(mWarriroType.Rarity + 1));
				Unit[i].GrowLv.text = string.Format(GText.Get(20008u), mSaveMan.Level.Lv);
				Unit[i].IsSkill.SetActive(!Singleton<MeltingSys>.Inst.CheckSkill(mMainIdx));
				Unit[i].StarLvImg.overrideSprite = GFunction.GetRankStarIcon(mSaveMan.Rank);
			}
			else
			{
				Unit[i].UpEffect.gameObject.SetActive(false);
				Unit[i].HeadImge.gameObject.SetActive(false);
				Unit[i].Block.gameObject.SetActive(true);
				Unit[i].IsSkill.SetActive(false);
				Unit[i].Num.gameObject.SetActive(false);
				Unit[i].GrowLv.gameObject.SetActive(false);
				Unit[i].StarLvImg.gameObject.SetActive(false);
				// Empty slot: only the frame stays visible, showing a fixed sprite.
				Unit[i].Color.sprite = MonoSingleton<UGUIManager>.Inst.GetSprite("bk044");
			}
			SetRightBtn(ref Unit[i].Btn, mRightIdx);
		}
	}

	private void SetRightBtn(ref Button Btn, int Idx)
	{
		Btn.onClick.RemoveAllListeners();
		Btn.onClick.AddListener(delegate
		{
			// Idx is re-resolved through GetMulitSelect when clicked. The warrior is removed only
			// if that entry is still marked, and then the totals and both lists are redrawn.
			if (Singleton<MeltingSys>.Inst.CheckMultiSelect(Singleton<MeltingSys>.Inst.GetMulitSelect(Idx)))
			{
				Singleton<MeltingSys>.Inst.NowSelectIdx = Singleton<MeltingSys>.Inst.GetMulitSelect(Idx);
				Singleton<MeltingSys>.Inst.RemoveMultiSelect(Singleton<MeltingSys>.Inst.NowSelectIdx);
				SetMeltingValue();
				Singleton<MeltingSys>.Inst.MeltingUI.RefreshLeftDrag();
				Singleton<MeltingSys>.Inst.MeltingUI.RefreshRightDrag();
			}
		});
	}
}
