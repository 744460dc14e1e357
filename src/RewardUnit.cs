/*
 * Shows one row of rewards from RewardSys, one icon per serialized slot. Slot i of a row reads
 * reward count*5+i. Indexes below the reward count are drawn through ItemIconManager, and the rest
 * are closed.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using MyIails;

#region Class

public class RewardUnit : UIBehaviour, IUnitSetup
{
	#region Struct
	
	/// <summary>
	/// 獎勵列表
	/// </summary>
	[SerializeField]
	private sItemIcon[] mReward;

	#endregion

	/// <summary>
	/// 獎勵索引
	/// </summary>
	private ushort mRewardIdx;

	/// <summary>
	/// 獎勵資訊
	/// </summary>
	private RewardSys.sRewardInfo mRewardInfo;

	#region IUnitSetup
	/// <summary>
	/// 單位物件
	/// </summary>
	public GameObject Unit
	{
		get
		{
			return gameObject;
		}
	}

	/// <summary>
	/// 更新單位
	/// </summary>
	/// <param name="count"></param>
	public void UpdateUnit(int count)
	{
		for (int i = 0; i < mReward.Length; i++)
		{
			// The stride is fixed at 5 whatever the length of mReward, so row 2 starts at reward
			// 10.
			mRewardIdx = (ushort)(count * 5 + i);
			if (mRewardIdx < Singleton<RewardSys>.Inst.GetRewardCount())
			{
				mRewardInfo = Singleton<RewardSys>.Inst.GetRewardData(mRewardIdx);
				ItemIconManager.ProcessReward(ref mReward[i],mRewardInfo, false, false);
                // In dynamic-show mode the icon is added to DynamicShowList and collapsed to zero
                // scale, so it stays invisible until something scales it back up.
                if (Singleton<RewardSys>.Inst.IsDynamicShow)
                {
                    Singleton<RewardSys>.Inst.DynamicShowList.Add(mReward[i].Button.gameObject);
                    mReward[i].Button.transform.localScale = Vector3.zero;
                }
			}
			else
			{
				ItemIconManager.ProcessClose(ref mReward[i]);
			}
		}

	}
	#endregion
}
#endregion
