/*
 * Per-frame driver for all queued BattleFight instances: it stays locked until FightStart, then
 * steps every fight each frame.
 */
using System.Collections.Generic;
using UnityEngine;

public class BattleFightManager : MonoSingleton<BattleFightManager>
{
    private bool isLock = true;

    //战斗步骤（战斗中最精髓的部分）
    private List<BattleFight> mFightList = new List<BattleFight>();

    private void Update()
    {
        if (isLock)
            return;

        if (mFightList.Count > 0)
        {
            for (int i = 0; i < mFightList.Count; i++)
            {
                mFightList[i].StepRun();
            }
        }
        else
        {
            // Once every fight has ended, it locks itself again and releases the lock on
            // BattleActShow; calling FightStart with an empty list does this on the next frame.
            isLock = true;
            BattleActShow.Inst.IsLock = false;
        }
    }

    public void FightEnd(BattleFight fight)
    {
        if (mFightList.Contains(fight))
            mFightList.Remove(fight);
    }

    public void FightStart()
    {
        isLock = false;
    }

    public void AddBattleFight(BattleFight fight)
    {
        mFightList.Add(fight);
    }

    public void Clear()
    {
        isLock = true;
        mFightList.Clear();
    }
}
