/*
 * Runs one fight as a queue of step delegates, each returning how many seconds to wait before the
 * next one. BattleFightManager calls StepRun once per frame, and StepRun reports FightEnd once the
 * queue is empty and the last wait has run out.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BattleFight
{
    public delegate float BattleStep(sFightInfo info);

    public bool IsCountTime;
    private sFightInfo mStepInfo;
    private float mBattleStepWait;
    private List<BattleStep> mBattleStepList = new List<BattleStep>();

    public List<BattleStep> GetStepList()
    {
        if (mBattleStepList == null)
        {
            mBattleStepList = new List<BattleStep>();
        }
        return mBattleStepList;
    }

    public void SetStepList(List<BattleStep> list)
    {
        mBattleStepList = list;
    }

    public void AddStepList(BattleStep step)
    {
        mBattleStepList.Add(step);
    }

    public void SetFightInfo(sFightInfo info)
    {
        mStepInfo = info;
    }

    public void StepRun()
    {
        // A step returning 1.5 holds the queue for about 1.5 seconds of frames; a return of 0 or
        // less lets the next step run on the following frame.
        if (mBattleStepWait <= 0)
        {
            if (mBattleStepList.Count > 0)
            {
                try
                {
                    BattleStep step = mBattleStepList[0];
                    // The step is dequeued before it runs, so a step that throws is logged and
                    // dropped, not retried.
                    mBattleStepList.RemoveAt(0);
                    mBattleStepWait = step(mStepInfo);
                    if (IsCountTime)
                    {
                        BattleSys.Inst.AddBattleTime(mBattleStepWait);
                    }
                }
                catch (Exception e)
                {
                    D.error("Step Error : " + e.Message);
                }
            }
            else
            {
                BattleFightManager.Inst.FightEnd(this);
            }
        }
        else
        {
            mBattleStepWait -= Time.deltaTime;
        }
    }
}
