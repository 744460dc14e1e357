/*
 * Holds the step list for one staged prize activity and answers lookups from the step prize UI,
 * number 107. SetActPrize must run first: it copies the activity's nonzero step thresholds into
 * mStepList and records the player's own value. The getters then read from that cached list.
 * StepPrizeUI fetches the UI component once and then reuses it.
 */
using UnityEngine;
using System.Collections.Generic;
public class StepPrizeSys : Singleton<StepPrizeSys> {

    UI107_StepPrize mStepPrizeUI;
    int mSelfStep = 0;
    List<sStepPrize> mStepList = new List<sStepPrize>();
    public UI107_StepPrize StepPrizeUI {
        get {
            if (mStepPrizeUI == null) {
                mStepPrizeUI = MonoSingleton<UGUIManager>.Inst.GetUIComponent(107) as UI107_StepPrize;
            }
            return mStepPrizeUI;
        }
    }

    public void SetActPrize(ushort id, ushort selfValue, bool openUI = false) {
        sActPrize tmpAct = Singleton<GData>.Inst.GetActPrize(id);
        mSelfStep = selfValue;
        mStepList.Clear();
        sStepPrize tmpPrize;
        // sStepPrize is a value type, so each Add stores a copy and reusing tmpPrize does not
        // change earlier entries. Entries whose Value is 0 are skipped, so list indexes can differ
        // from InfoAy indexes.
        for (int i = 0; i < tmpAct.InfoAy.Length; ++i) {
            if (tmpAct.InfoAy[i].Value == 0) {
                continue;
            }
            tmpPrize.Step = tmpAct.InfoAy[i].Value;
            tmpPrize.Explan = tmpAct.InfoAy[i].Explan;
            tmpPrize.Prize = Singleton<GData>.Inst.GetPrize(tmpAct.InfoAy[i].PrizeID);
            mStepList.Add(tmpPrize);
        }
        if (openUI) {
            MonoSingleton<UGUIManager>.Inst.OpenUI(107);
        }
    }

    /// <summary>
    /// An out-of-range index returns a default sStepPrize instead of throwing.
    /// </summary>
    public sStepPrize GetStepPrize(int index) {
        if (index >= 0 && index < mStepList.Count) {
            return mStepList[index];
        }
        return new sStepPrize();
    }
    public sPrizeReward GetPrizeReward(int index1, int index2) {
        if (index1 < mStepList.Count) {
            if (index2 < mStepList[index1].Prize.Reward.Length) {
                return mStepList[index1].Prize.Reward[index2];
            }
        }
        return new sPrizeReward();
    }

    public int GetStepNum() {
        if (mStepList == null) {
            return 0;
        }
        return mStepList.Count;
    }

    /// <summary>
    /// Returns the index of the first step whose threshold is at least the player's value. Returns
    /// -1 when the value is 0 or is above every step. For example, steps [10, 50, 100] with a value
    /// of 30 give 1.
    /// </summary>
    public int GetSelfPrizeCount() {
        if (mSelfStep != 0) {
            for (int i = 0; i < mStepList.Count; i++) {
                if (mSelfStep <= (long)(ulong)mStepList[i].Step) {
                    return i;
                }
            }
        }
        return -1;
    }

    public string GetSelfInfo() {
        return string.Format(GText.Get(99258), Singleton<LeaderboardSys>.Inst.GetRankString(mSelfStep));
    }

}
