/*
 * Shows one step-prize entry from StepPrizeSys: a rank caption and up to five reward icons. A list
 * refresh sets UnitIndex to the row, while UpdateSelfUnit sets it from the player's own prize
 * count. Both then call ShowPrize, which reads that field.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using EventDelegate = UnityEngine.Events.UnityAction;
using MyIails;


#region Class

public class StepUnit : UIBehaviour, IUnitSetup
{
	/// <summary>
	/// 公告單位
	/// </summary>
	[System.Serializable]
	public struct sStepUnit
	{
		/// <summary>
		/// 數字
		/// </summary>
		public Text Rank;

		/// <summary>
		/// 點擊
		/// </summary>
		public Button Click;
	}

	/// <summary>
	/// 每張獎勵表現內容提示單位索引
	/// </summary>
	public int UnitIndex;

	/// <summary>
	/// 單位
	/// </summary>
	[SerializeField]
	private sStepUnit mUnit = new sStepUnit();

	/// <summary>
	/// 道具
	/// </summary>
	[SerializeField]
	private sItemIcon[] mItems = new sItemIcon[5];
	#region IUnitSetup

	/// <summary>
	/// 物件單位
	/// </summary>
	public GameObject Unit
	{
		get
		{
			return gameObject;
		}
	}

	/// <summary>
	/// 更新的物件單位
	/// </summary>
	/// <param name="Count"></param>
	public void UpdateUnit(int Count)
	{
		UnitIndex = Count;
		ShowPrize();
	}

	/// <summary>
	/// 更新自己的物件單位
	/// </summary>
	public void UpdateSelfUnit()
	{
		UnitIndex = Singleton<StepPrizeSys>.Inst.GetSelfPrizeCount();
		ShowPrize();
	}
	#endregion

	/// <summary>
	/// 顯示獎品
	/// </summary>
	private void ShowPrize()
	{
		sStepPrize StepPrize = Singleton<StepPrizeSys>.Inst.GetStepPrize(UnitIndex);

		// The Explan text id gives a format string and Step fills its {0}; for example, a format
		// of "Step {0}" with Step 3 reads "Step 3".
		mUnit.Rank.text = string.Format(GText.Get(StepPrize.Explan), StepPrize.Step);

		// An entry with ID 0, a null reward list or an empty reward list hides every icon.
		if (StepPrize.Prize.ID == 0 || StepPrize.Prize.Reward == null || StepPrize.Prize.Reward.Length <= 0)
		{
			for (int i = 0; i < mItems.Length; i++)
			{
				mItems[i].Self.SetActive(false);
			}
		}
		else
		{
			RewardSys.sRewardInfo[] ary = ItemIconManager.GetRewardDataNoSort(StepPrize.Prize.Reward);

			for (int i = 0; i < mItems.Length; i++)
			{
				// Listeners are cleared on every slot first, so a reused icon never keeps a hint
				// from an earlier entry.
				mItems[i].Button.onClick.RemoveAllListeners();
				if (GUtil.CheckIndex(ary, i))
				{
					ItemIconManager.ProcessReward(ref mItems[i],ary[i], false, false);
					// Warrior-kind rewards get no hint listener, so tapping them does nothing
					// here.
					if (ary[i].Kind != GUtil.ToByte(ItemSys.eItemKind.Warrior_15))
					{
						SetItemHint(mItems[i].Button, ary[i].ID);
					}
				}
				else
				{
					mItems[i].Self.SetActive(false);
				}
			}
		}
	}

	/// <summary>
	/// 設定Hint
	/// </summary>
	/// <param name="btn"></param>
	/// <param name="itemID"></param>
	void SetItemHint(Button btn,ushort itemID)
	{
		// itemID is captured per button, so each icon opens the hint for its own item.
		btn.onClick.AddListener(() => 
		{
			GFunction.ItemHint(itemID);
		});
	}
}

#endregion
