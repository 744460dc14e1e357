/*
 * Shows one battle prize slot. It fetches the prize at the index from BattleResultSys, converts it
 * into a reward description and lets ItemIconManager draw the icon.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using MyIails;

public class BattlePrizeUnit : UIBehaviour, IUnitSetup
{
	private sPrizeReward mPrize;

	[SerializeField]
	private sItemIcon mUnit = new sItemIcon();

	public GameObject Unit => base.gameObject;

	public void UpdateUnit(int Count)
	{
		mPrize = Singleton<BattleResultSys>.Inst.GetPrizeReward(Count);
		RewardSys.sRewardInfo info = GetBattleRewardInfo(mPrize.ItemID, mPrize.Num);
		ItemIconManager.ProcessReward(ref mUnit, info);
	}

	private RewardSys.sRewardInfo GetBattleRewardInfo(ushort itemID, uint num)
	{
		RewardSys.sRewardInfo sRewardInfo = new RewardSys.sRewardInfo(Singleton<GData>.Inst.GetItemType(itemID), num);
		// For item IDs 15 and 50 the num field is read as a warrior ID, not a quantity.
		if (itemID == 15 || itemID == 50)
		{
			sWarriorType warriorData = Singleton<GData>.Inst.GetWarriorData((ushort)num);
			// Example: a warrior of rarity 2 is shown with colour level 3, count 1, and flagged as
			// a warrior. An unknown ID keeps the raw count and gets fallback text 21355.
			if (warriorData.ID > 0)
			{
				sRewardInfo.ID = warriorData.ID;
				sRewardInfo.Name = GText.Get(warriorData.Name);
				sRewardInfo.ColorLv = (byte)(warriorData.Rarity + 1);
				sRewardInfo.Num = 1u;
				sRewardInfo.IsWarrior = true;
			}
			else
			{
				sRewardInfo.Name = GText.Get(21355u);
			}
		}
		return sRewardInfo;
	}
}
