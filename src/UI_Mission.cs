/*
 * Holds one mission slot of a fixed kind: the mission data, the current step and its explanation
 * text. The constructor calls Clear before storing the kind, so a new slot starts empty with the
 * default text.
 */
using UnityEngine;

public class UI_Mission
{
    /// <summary>該任務是哪個動標</summary>
    public EMission mMissionStage;
    /// <summary>任務說明文字；ex:拯救住民，讓其擺脫恐懼</summary>
    public string ExplainString;
    /// <summary>任務ID</summary>
    public int Step;
    /// <summary>任務執行時間"秒"(Not use)</summary>
    public ushort Time;
    /// <summary>任務類別(資料)</summary>
    public Mission Mission;

    public UI_Mission(EMission Kind)
    {
        Clear();
        mMissionStage = Kind;
    }

    /// <summary>
    /// 判斷當前是否為最後一個動作，確認後即可呼叫領獎
    /// 只判斷動作，不判斷任務完成
    /// </summary>
    public bool isFinalStep
    {
        get
        {
            // Step is zero-based: with 4 steps, Step 3 is the final one. An empty slot is never on
            // its final step.
            if (Mission != null)
                return Step == Mission.StepAy.Length - 1;
            else return false;
        }
    }

    public bool isEmpty
    {
        get
        {
            return Mission == null;
        }
    }

    public void Clear()
    {
        Mission = null;
        ExplainString = GText.Get(980093);
        Step = 0;
        Time = 0;
    }

    public ushort GetFlagID()
    {
        // An empty slot reports flag 0.
        return Mission != null ? Mission.conditionData.FlagID : System.Convert.ToUInt16(0);
    }
}
