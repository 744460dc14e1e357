/*
 * Drives the equipment page of the melting screen. It fills the left list from the item list kept
 * in MeltingSys, lets the player mark up to ten items, shows the marked ones in the right grid,
 * and displays the summed grow value and soul stone they yield. All shared state lives in the
 * MeltingSys singleton: page kind, item list, marked list and the MeltingUI view. This class keeps
 * only scratch fields that are reused while rows are filled. InitUI and RefreshData must load
 * ItemDataList before SetDrag, because the left list is sized from ItemDataCount, and every change
 * to the marks recomputes the totals and redraws both lists.
 */
using UnityEngine;
using UnityEngine.UI;
using MyIails;

public class MeltingEquip : IMeltingUI, IMeltingLeftDrag, IMeltingRightDrag, IMeltingMainPage, IMeltingBtn
{
	private int mLeftIdx;

	private int mRightIdx;

	private ItemInfo mItemInfo;

	/// <summary>
	/// Group handed to MeltingUI.SetUIGroup in InitUI.
	/// </summary>
	private MeltingSys.eUIGroup mUIGroup = MeltingSys.eUIGroup.G_TOP02;

	/// <summary>
	/// Three text ids passed unchanged to SetMainPageName.
	/// </summary>
	private readonly uint[] MAIN_PAGE_NAME = new uint[3] { 20488u, 20127u, 21068u };

	/// <summary>
	/// Two icon ids, used both for the value images beside the totals and for the currency icons
	/// set in SetBonus.
	/// </summary>
	private readonly ushort[] COIN_ICON = new ushort[2] { 42, 49 };

	/// <summary>
	/// Scratch highlight colour for the left row being filled: marked rows get Game_Color_0 and the
	/// rest get Game_Color_12.
	/// </summary>
	private Color mSelectColor;

	/// <summary>
	/// Pages switch only when the tab's kind differs from the current one, so clicking the active
	/// tab does nothing. The kind is stored before SetMainPageColor and SwitchUI run. Marks are
	/// cleared before SwitchUI so indices marked on this page do not carry over.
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
	/// Maps a tab object's name to a page kind; any name other than B01, B02 or B03 falls back to
	/// Warrior.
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
		// Currency values come from StoreSys.GetInfoAy, built from the player's grow item value
		// and soul stone, and the icons are set before the values. RefreshCurrencyInfo repeats
		// only the value step.
		uint[] infoAy = Singleton<StoreSys>.Inst.GetInfoAy(Singleton<GPlayerData>.Inst.GrowItemValue, Singleton<GPlayerData>.Inst.SoulStone);
		Singleton<MeltingSys>.Inst.MeltingUI.SetTop02InfoIcon(COIN_ICON);
		Singleton<MeltingSys>.Inst.MeltingUI.SetInfoValue(infoAy);
	}

	public void RefreshCurrencyInfo()
	{
		uint[] infoAy = Singleton<StoreSys>.Inst.GetInfoAy(Singleton<GPlayerData>.Inst.GrowItemValue, Singleton<GPlayerData>.Inst.SoulStone);
		Singleton<MeltingSys>.Inst.MeltingUI.SetInfoValue(infoAy);
	}

	public void LeftBtn()
	{
		// Select-all needs at least one item; with an empty list it shows an error text and
		// changes nothing.
		if (Singleton<MeltingSys>.Inst.ItemDataCount == 0)
		{
			Singleton<GMessage>.Inst.ShowMessage(EMessageType.MSG_BOX_ERROR, GText.Get(21501u));
			return;
		}
		SelectAll();
		SetMeltingValue();
		Singleton<MeltingSys>.Inst.MeltingUI.RefreshLeftDrag();
		Singleton<MeltingSys>.Inst.MeltingUI.RefreshRightDrag();
	}

	private void SelectAll()
	{
		// Walks the list in order, adding unmarked items until ten are marked. With items 3 and 5
		// already marked, it adds 0, 1, 2, 4, 6, 7, 8 and 9, then stops at ten.
		for (int i = 0; i < Singleton<MeltingSys>.Inst.ItemDataCount; i++)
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

	/// <summary>
	/// Checks run in this order: empty list, nothing marked, then CheckGrowLv. When CheckGrowLv is
	/// true, GrowLvAsk runs instead of melting straight away.
	/// </summary>
	public void RightBtn()
	{
		if (Singleton<MeltingSys>.Inst.ItemDataCount == 0)
		{
			Singleton<GMessage>.Inst.ShowMessage(EMessageType.MSG_BOX_ERROR, GText.Get(21501u));
		}
		else if (Singleton<MeltingSys>.Inst.GetMultiSelectCount() == 0)
		{
			Singleton<GMessage>.Inst.ShowMessage(EMessageType.MSG_BOX_ERROR, GText.Get(21502u));
		}
		else if (Singleton<MeltingSys>.Inst.CheckGrowLv())
		{
			Singleton<MeltingSys>.Inst.GrowLvAsk();
		}
		else
		{
			Singleton<MeltingSys>.Inst.MeltingEquip();
		}
	}

	/// <summary>
	/// Sums the yields of the marked items onto whatever the caller passed in, so callers start
	/// both totals at zero. GetMulitSelect(i) turns a position in the marked list into an item
	/// index for TryGetItemData.
	/// </summary>
	private void MeltingValue(ref uint growValue, ref uint soldStone)
	{
		for (int i = 0; i < Singleton<MeltingSys>.Inst.GetMultiSelectCount(); i++)
		{
			// If any marked item cannot be found, both totals are reset to zero and the loop
			// stops, so the screen shows zero rather than a partial sum.
			if (!Singleton<MeltingSys>.Inst.TryGetItemData(Singleton<MeltingSys>.Inst.GetMulitSelect(i), ref mItemInfo))
			{
				soldStone = 0u;
				growValue = 0u;
				break;
			}
			soldStone += Singleton<MeltingSys>.Inst.GetEquipSoldStone(mItemInfo.Kind, mItemInfo.ColorLv, mItemInfo.Rank);
			growValue += Singleton<MeltingSys>.Inst.GetDismantleGrowItemValue(mItemInfo.GrowLv, mItemInfo.ColorLv);
		}
	}

	private void SetMeltingValue()
	{
		uint growValue = 0u;
		uint soldStone = 0u;
		MeltingValue(ref growValue, ref soldStone);
		Singleton<MeltingSys>.Inst.MeltingUI.SetValueText(growValue, soldStone);
	}

	private void SetDrag()
	{
		// Sizes the left list from ItemDataCount, rebuilds the right grid and scrolls the left
		// list back to its first row.
		Singleton<MeltingSys>.Inst.MeltingUI.SetLeftDrag(Singleton<MeltingSys>.Inst.ItemDataCount);
		Singleton<MeltingSys>.Inst.MeltingUI.SetRightDrag();
		Singleton<MeltingSys>.Inst.MeltingUI.MoveToSomeOneLeftDrag(0);
	}

	public void CloseUI()
	{
		// Marks are cleared before leaving, so the next opening starts with nothing selected.
		Singleton<MeltingSys>.Inst.ClearAllMultiData();
		MonoSingleton<UGUIManager>.Inst.LastPage();
	}

	public void InitUI()
	{
		Singleton<MeltingSys>.Inst.MeltingKind = MeltingSys.eMeltingKind.Equip;
		Singleton<MeltingSys>.Inst.MeltingUI.SetMainPageColor<MeltingSys.eMeltingKind>(Singleton<MeltingSys>.Inst.MeltingKind);
		Singleton<MeltingSys>.Inst.MeltingUI.SetUIGroup(mUIGroup);
		Singleton<MeltingSys>.Inst.MeltingUI.SetTitle(21383u);
		Singleton<MeltingSys>.Inst.MeltingUI.SetLittleTitle(21384u);
		Singleton<MeltingSys>.Inst.MeltingUI.SetGetValueText(21385u);
		Singleton<MeltingSys>.Inst.MeltingUI.SetBtnText(20349u, 21386u);
		Singleton<MeltingSys>.Inst.MeltingUI.SetValueText(0u, 0u);
		Singleton<MeltingSys>.Inst.MeltingUI.SetValueImage(COIN_ICON);
		SetBonus();
		// The list must be loaded before SetDrag and SetNoSelect run, because both read
		// ItemDataCount.
		Singleton<MeltingSys>.Inst.ItemDataList = Singleton<ItemSys>.Inst.GetMeltingResult(MeltingSys.eMeltingPageKind.All);
		SetDrag();
		// Shows the empty-list state, with text 21447, only when there are no items.
		Singleton<MeltingSys>.Inst.MeltingUI.SetNoSelect(Singleton<MeltingSys>.Inst.ItemDataCount == 0, 21447u);
	}

	public void RefreshData()
	{
		// Clearing the marks first makes SetMeltingValue show zero totals. The list is then
		// reloaded and both lists are redrawn, because marks are indices into that list.
		Singleton<MeltingSys>.Inst.ClearAllMultiData();
		RefreshCurrencyInfo();
		SetMeltingValue();
		Singleton<MeltingSys>.Inst.ItemDataList = Singleton<ItemSys>.Inst.GetMeltingResult(MeltingSys.eMeltingPageKind.All);
		SetDrag();
	}

	public void UpdateMeltingLeftDrag(int count, ref WarriorListUnit.sWarriorListUnit Unit)
	{
		// Fills one reused left-list row for list index count. If TryGetItemData fails the row is
		// hidden, but its buttons are still rebound below.
		mLeftIdx = count;
		if (Singleton<MeltingSys>.Inst.TryGetItemData(mLeftIdx, ref mItemInfo))
		{
			Unit.UnitObj.SetActive(true);
			Unit.IsSkill.gameObject.SetActive(false);
			Unit.HeadImge.sprite = GFunction.GetItemIcon(mItemInfo.ID);
			Unit.Name.color = GColor.GetColorLv(mItemInfo.ColorLv);
			Unit.Name.text = mItemInfo.Name;
			Unit.Block.overrideSprite = GFunction.GetColorLvIcon(mItemInfo.ColorLv);
			Unit.Lv.text = string.Empty;
			mSelectColor = ((!Singleton<MeltingSys>.Inst.CheckMultiSelect(mLeftIdx)) ? GColor.Game_Color_12 : GColor.Game_Color_0);
			Unit.ToggleImg.color = mSelectColor;
			// The star image is shown only for ranked items; rank 0 hides it.
			if (mItemInfo.Rank != 0)
			{
				Unit.StarLvImg.gameObject.SetActive(true);
				Unit.StarLvImg.overrideSprite = GFunction.GetRankStarIcon(mItemInfo.Rank);
			}
			else
			{
				Unit.StarLvImg.gameObject.SetActive(false);
			}
		}
		else
		{
			Unit.UnitObj.SetActive(false);
		}
		// The index is passed as a parameter, so each click handler keeps its own copy rather than
		// reading mLeftIdx, which changes with every row filled.
		SetLeftBtn(ref Unit.ToggleBtn, mLeftIdx);
		SetIconBtn(ref Unit.IconBtn, mLeftIdx);
	}

	private void SetLeftBtn(ref Button Btn, int Idx)
	{
		// Rows are refilled many times; without removing old listeners, a single click would fire
		// once for each past refill.
		Btn.onClick.RemoveAllListeners();
		Btn.onClick.AddListener(delegate
		{
			// With ten items marked, clicking an unmarked item shows an error. Clicking an already
			// marked item still goes through to AddMultiSelect.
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
			ItemInfo ItemInfo = default(ItemInfo);
			if (Singleton<MeltingSys>.Inst.TryGetItemData(Idx, ref ItemInfo))
			{
				GFunction.ItemHint(ItemInfo);
			}
		});
	}

	public void UpdateMeltingRightDrag(int count, ref WarriorSelectUnit.sWarriorSelectUnit[] Unit)
	{
		for (int i = 0; i < Unit.Length; i++)
		{
			// Each slot's position in the marked list is row times five plus column: row 2, column
			// 3 gives position 13, which GetMulitSelect turns into an item index.
			mRightIdx = count * 5 + i;
			if (Singleton<MeltingSys>.Inst.TryGetItemData(Singleton<MeltingSys>.Inst.GetMulitSelect(mRightIdx), ref mItemInfo))
			{
				Unit[i].UpEffect.gameObject.SetActive(false);
				Unit[i].HeadImge.gameObject.SetActive(true);
				Unit[i].Block.gameObject.SetActive(true);
				Unit[i].Num.gameObject.SetActive(true);
				Unit[i].GrowLv.gameObject.SetActive(true);
				Unit[i].IsSkill.SetActive(false);
				Unit[i].Btn.enabled = true;
				Unit[i].HeadImge.sprite = GFunction.GetItemIcon(mItemInfo.ID);
				Unit[i].Color.sprite = GFunction.GetColorLvIcon(mItemInfo.ColorLv);
				Unit[i].GrowLv.text = Singleton<ItemSys>.Inst.SetGrowLvStr(mItemInfo.Kind, mItemInfo.GrowLv);
				Unit[i].Num.text = string.Empty;
				if (mItemInfo.Rank != 0)
				{
					Unit[i].StarLvImg.gameObject.SetActive(true);
					Unit[i].StarLvImg.overrideSprite = GFunction.GetRankStarIcon(mItemInfo.Rank);
				}
				else
				{
					Unit[i].StarLvImg.gameObject.SetActive(false);
				}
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
			// Idx is a position in the marked list and is resolved again at click time. The item
			// is removed only if the entry found there is still marked.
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
