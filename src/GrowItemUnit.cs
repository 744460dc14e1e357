/*
 * Draws one grow-item cell from the GrowItemSys data at a list index, or an empty cell when
 * TryGetData fails, and wires its button. The highlight is decided by comparing the item's RealIdx
 * with the system's selected RealIdx, not by list index. A click leaves continuous mode, cancels
 * effects, stores the cell's RealIdx and asks the UI to refresh the selection.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using MyIails;

public class GrowItemUnit : UIBehaviour, IUnitSetup
{
	[System.Serializable]
	public struct sGrowItemUnit
	{
		public Image Select;
		public Image ColorLv;
		public Image Icon;
		public Image StarLv;
		public GameObject Wearing;
		public Button Btn;
		public Text GrowLv;

		/// <summary>
		/// Flag is unused; the constructor only sets every reference to null.
		/// </summary>
		public sGrowItemUnit(bool Flag)
		{
			Select = null;
			ColorLv = null;
			Icon = null;
			StarLv = null;
			Wearing = null;
			Btn = null;
			GrowLv = null;
		}
	}

	[SerializeField]
	private sGrowItemUnit mGrowItemUnit = new sGrowItemUnit(true);

	/// <summary>
	/// Buffer that TryGetData fills through ref on each update.
	/// </summary>
	private ItemInfo mInfo;


	public GameObject Unit{ get{ return this.gameObject;} }

	public void UpdateUnit(int count)
	{
		if(Singleton<GrowItemSys>.Inst.TryGetData(count, ref mInfo))
		{
			mGrowItemUnit.Icon.gameObject.SetActive(true);
			mGrowItemUnit.Icon.overrideSprite = GFunction.GetItemIcon(mInfo.ID);
			mGrowItemUnit.ColorLv.overrideSprite = GFunction.GetColorLvIcon(mInfo.ColorLv);
			mGrowItemUnit.Select.gameObject.SetActive(mInfo.RealIdx == Singleton<GrowItemSys>.Inst.NowSelectItemRealIdx);
			mGrowItemUnit.Wearing.gameObject.SetActive(mInfo.IsUsing);

			// Grow level 0 hides the label; level 3 shows "+3".
			if(mInfo.GrowLv == 0)	mGrowItemUnit.GrowLv.gameObject.SetActive(false);
			else
			{
				mGrowItemUnit.GrowLv.gameObject.SetActive(true);
				mGrowItemUnit.GrowLv.text = string.Format("+{0}", mInfo.GrowLv);
			}

			// Rank 0 hides the star image.
			if(mInfo.Rank == 0)	mGrowItemUnit.StarLv.gameObject.SetActive(false);
			else
			{
				mGrowItemUnit.StarLv.gameObject.SetActive(true);
				mGrowItemUnit.StarLv.overrideSprite = GFunction.GetRankStarIcon(mInfo.Rank);
			}
			this.SetItemInfoDisplay(ref mGrowItemUnit.Btn, count, mInfo.RealIdx);
		}
		else
		{
			mGrowItemUnit.Icon.gameObject.SetActive(false);
			mGrowItemUnit.ColorLv.overrideSprite = GFunction.GetColorLvIcon(0);
			mGrowItemUnit.Select.gameObject.SetActive(false);
			mGrowItemUnit.Wearing.gameObject.SetActive(false);
			mGrowItemUnit.GrowLv.gameObject.SetActive(false);
			mGrowItemUnit.StarLv.gameObject.SetActive(false);
			// An empty cell passes ushort.MaxValue as its real index.
			this.SetItemInfoDisplay(ref mGrowItemUnit.Btn, count, ushort.MaxValue);
		}
	}

    //點下道具指令（觸發物品說明）
    private void SetItemInfoDisplay(ref Button Btn, int itemIdx, ushort realIdx)
	{
		// Listeners are cleared because the cell is reused for other indexes. The lambda captures
		// this call's itemIdx and realIdx.
		Btn.onClick.RemoveAllListeners();
		Btn.onClick.AddListener(() =>{
			// Clicks on an index at or beyond ItemDataCount are ignored.
			if(itemIdx >= Singleton<GrowItemSys>.Inst.ItemDataCount)	return;
			if(Singleton<GrowItemSys>.Inst.ContinuousFlag)	Singleton<GrowItemSys>.Inst.ContinuousFlag = false;
			Singleton<GrowItemSys>.Inst.CancelEffect();
			Singleton<GrowItemSys>.Inst.UI.CancelContinuous();
			Singleton<GrowItemSys>.Inst.NowSelectItemRealIdx = realIdx;
			Singleton<GrowItemSys>.Inst.UI.RefreshSelect();
		});
	}
}
