/*
 * Draws one item slot in the auction listing panel. It looks up the item at the row index through
 * AuctionSys, then fills in the icon, level, mosaic count and stack count. It binds two buttons:
 * the row button records the slot as selected and refreshes the launch scroll, which redraws every
 * slot so the highlight moves. The icon button opens an item hint.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using MyIails;

public class AuctionLaunchUnit : UIBehaviour, IUnitSetup
{
	[Serializable]
	private struct sLaunchUnit
	{
		public Button Btn;

		public Text Num;

		public Text Lv;

		public Text MosaicNum;

		public sItemIcon ItemIcon;

		public sLaunchUnit(bool Flag)
		{
			Btn = null;
			Num = null;
			Lv = null;
			MosaicNum = null;
			ItemIcon = null;
		}
	}

	/// <summary>
	/// Reused buffer that TryGetItemData fills by reference on each refresh.
	/// </summary>
	private ItemInfo info;

	[SerializeField]
	private sLaunchUnit mLauchUnit = new sLaunchUnit(Flag: true);

	public GameObject Unit => base.gameObject;

	public void UpdateUnit(int count)
	{
		if (Singleton<AuctionSys>.Inst.TryGetItemData(count, ref info))
		{
			// The last argument highlights the slot when its index equals the stored
			// LaunchSelectIdx.
			ItemIconManager.ProcessNormal(ref mLauchUnit.ItemIcon, info.ID, (uint)info.NumStack, count == Singleton<AuctionSys>.Inst.LaunchSelectIdx);
			mLauchUnit.Lv.text = string.Format(GText.Get(20008u), info.LimitLv);
			mLauchUnit.MosaicNum.text = info.MosaicNum.ToString();
			SetItemInfoDisplay(ref mLauchUnit.Btn, count);
			SetItemHint(ref mLauchUnit.ItemIcon.Button, count);
			// Items whose kind lies in the weapon-to-equipment range hide the stack count, because
			// only non-equipment kinds display it.
			if (Singleton<ItemSys>.Inst.CheckKindRange(info.Kind, ItemSys.eItemKindRange.WeaponRangeStart_101, ItemSys.eItemKindRange.EquipRangeEnd_115))
			{
				mLauchUnit.Num.gameObject.SetActive(value: false);
				return;
			}
			mLauchUnit.Num.gameObject.SetActive(value: true);
			mLauchUnit.Num.text = info.NumStack.ToString();
		}
		else
		{
			// When no item exists at this index the icon is closed, but the level and mosaic texts
			// keep their previous values.
			ItemIconManager.ProcessClose(ref mLauchUnit.ItemIcon);
		}
	}

	private void SetItemInfoDisplay(ref Button Btn, int itemIdx)
	{
		Btn.onClick.RemoveAllListeners();
		Btn.onClick.AddListener(delegate
		{
			Singleton<AuctionSys>.Inst.LaunchSelectIdx = itemIdx;
			Singleton<AuctionSys>.Inst.UI.ScrollRefreshData(AuctionSys.eScrollSysKind.LaunchScroll);
		});
	}

	private void SetItemHint(ref Button Btn, int ListIdx)
	{
		Btn.onClick.RemoveAllListeners();
		Btn.onClick.AddListener(delegate
		{
			// The item is fetched again when clicked, so the hint shows whatever currently sits at
			// that list index.
			ItemInfo info = null;
			if (Singleton<AuctionSys>.Inst.TryGetItemData(ListIdx, ref info))
			{
				GFunction.ItemHint(info);
			}
		});
	}
}
