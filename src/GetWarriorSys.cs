using System;
using System.Collections.Generic;

/// <summary>
/// Shows the "warrior got" screen (UI086) for the rare warriors of a reward, one at a time.
/// ShowUI shows one and remembers what to do when the player closes it; ShowAll, used when the
/// reward reveal is skipped, queues every rare warrior of the reward not shown yet; Next (the
/// screen's close) shows the next queued one, or closes the screen and runs the callback.
/// </summary>
public class GetWarriorSys : Singleton<GetWarriorSys>
{
    /// <summary>
    /// Warriors of this rarity and up get their own screen, as UI006_Reward decides.
    /// </summary>
    public const byte SHOW_RARITY = 2;
    private const int UI_GET_WARRIOR = 86;

    private Queue<ushort> mWaitList = new Queue<ushort>();
    private List<ushort> mShownList = new List<ushort>();
    private Action mEndCallback;

    public void ShowUI(ushort warriorID, Action endCallback)
    {
        mEndCallback = endCallback;
        Show(warriorID);
    }

    public void ShowAll()
    {
        int count = Singleton<RewardSys>.Inst.GetRewardCount();
        List<ushort> shown = new List<ushort>(mShownList);
        for (int i = 0; i < count; i++)
        {
            RewardSys.sRewardInfo info = Singleton<RewardSys>.Inst.GetRewardData(i);
            if (!info.IsWarrior)
                continue;
            // A warrior already shown is skipped once, so a second copy in the reward still shows.
            if (shown.Remove(info.ID))
                continue;
            sWarriorType war = Singleton<GData>.Inst.GetWarriorData(info.ID);
            if (war.ID == 0 || war.Rarity < SHOW_RARITY)
                continue;
            mWaitList.Enqueue(info.ID);
        }
        if (!MonoSingleton<UGUIManager>.Inst.IsUIVisible(UI_GET_WARRIOR) && mWaitList.Count > 0)
        {
            Show(mWaitList.Dequeue());
        }
    }

    public void Next()
    {
        if (mWaitList.Count > 0)
        {
            Show(mWaitList.Dequeue());
            return;
        }
        MonoSingleton<UGUIManager>.Inst.CloseUI(UI_GET_WARRIOR);
        Action callback = mEndCallback;
        mEndCallback = null;
        if (callback != null)
            callback();
    }

    public void Clear()
    {
        mWaitList.Clear();
        mShownList.Clear();
        mEndCallback = null;
    }

    private void Show(ushort warriorID)
    {
        sWarriorType war = Singleton<GData>.Inst.GetWarriorData(warriorID);
        mShownList.Add(warriorID);
        MonoSingleton<UGUIManager>.Inst.OpenUI(UI_GET_WARRIOR, warriorID, war.Rank);
    }
}
