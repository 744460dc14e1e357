/*
 * Keeps the state that the reward-box window reads: a filtered reward list, a title, two text
 * lines, and optional open and close callbacks. Callers fill Rewards with a SetRewards overload,
 * then call OpenRewardBox, which converts the rewards for display and opens the window. OpenBox
 * and CloseBox run the stored callbacks.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class RewardBoxSys : Singleton < RewardBoxSys >
{
    // 每4个窗格为1行
    public const byte REWARDBOX_ROW_COUNT  = 4;
  
    public delegate void CloseBoxEvent();
    public delegate void OpenBoxEvent();

    public RewardSys.sRewardInfo[] RewardInfoAy;

    public  uint[]                 ConsumePrice        = new uint[GConst.DAILYEVENT_CONSUME_ID.Length];
    public  List < sPrizeReward >  Rewards             = new List < sPrizeReward >();

    public  string                 Title               = string.Empty;
    public  string                 Text_Content_01     = string.Empty;
    public  string                 Text_Content_02     = string.Empty;

    public  bool                   ButtonShow          = true;

    private OpenBoxEvent           mOpenBoxEvent;
    private CloseBoxEvent          mCloseBoxEvent;

    public RewardBoxSys() { }

    /// <summary>
    /// Rebuilds Rewards from the entries whose ItemID is nonzero and keeps their order; for
    /// example, IDs 5, 0, 7 leave two rewards.
    /// </summary>
    public void SetRewards(List < sPrizeReward > list)
    {
        Rewards.Clear();

        // 删除无用的奖励数据
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].ItemID != 0)
            {
                Rewards.Add(list[i]);
            }
        }
    }

    /// <summary>
    /// Applies the same filter, but takes the entries from the prize table row for RewardID.
    /// </summary>
    public void SetRewards(ushort RewardID)
    {
        Rewards.Clear();

        sPrizeType prizeInfo = GData.Inst.GetPrize(RewardID);

        // 删除无用的奖励数据
        for (int i = 0; i < prizeInfo.Reward.Length; i++)
        {
            if (prizeInfo.Reward[i].ItemID != 0)
            {
                Rewards.Add(prizeInfo.Reward[i]);
            }
        }
    }

    public void OpenRewardBox(string title, string Content_01 = "", string Content_02 = "", OpenBoxEvent mOpen = null, CloseBoxEvent mClose = null)
    {
        Title = title;
        Text_Content_01 = Content_01;
        Text_Content_02 = Content_02;
        // The open button shows exactly when an open callback is given, and OpenBox invokes that
        // callback directly.
        ButtonShow = mOpen != null;
        mOpenBoxEvent = mOpen;
        mCloseBoxEvent = mClose;

        // Rewards are read at open time, so SetRewards must be called first.
        RewardInfoAy = ItemIconManager.GetRewardDataNoSort(Rewards.ToArray());

        MonoSingleton<UGUIManager>.Inst.OpenUI(EUINum.RewardBox);
    }
    public void OpenBox()
    {
        mOpenBoxEvent();
    }
    public void CloseBox()
    {
        if (mCloseBoxEvent != null)
        {
            mCloseBoxEvent();
        }

        // Clearing the close callback stops a later CloseBox from running it again; the open
        // callback is kept.
        mCloseBoxEvent = null;

        MonoSingleton<UGUIManager>.Inst.CloseUI(EUINum.RewardBox);
    }

}
