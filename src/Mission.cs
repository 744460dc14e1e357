/*
 * Builds a mission from a stored record: it copies the condition data, wraps each stored step in
 * an sMissionStep and copies the prizes. The predicate methods compare a given flag or level with
 * the condition data. GetAllTextID gathers the text ids used by the title, task, step prompts and
 * path-finding prompts.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MyIails;
/// <summary>
/// 미션 부류 객체.
/// </summary>
public class Mission : GetAllTextID
{
    /// <summary>
    /// 조건 컨테이너.
    /// </summary>
    public sMissionCondition conditionData;
    /// <summary>
    /// 단계 컨테이너.
    /// </summary>
    public sMissionStep[] StepAy;

    /// <summary>
    /// 보상 정보 배열.
    /// </summary>
    public sMissionPrize[] PrizeAy;

    public Mission(ref sMissionStorage Data)
    {
        conditionData = Data.conditionData;

        StepAy = null;
        PrizeAy = null;

        if (Data.StepCount > 0)
        {
            // Steps are stored from index 1, with slot 0 left at its default, e.g. StepCount 3
            // gives an array of length 4 with steps at 1 to 3.
            StepAy = new sMissionStep[Data.StepCount + 1];

            for (int i = 1; i <= Data.StepCount; ++i)
            { 
                StepAy[i] = new sMissionStep(ref Data.StepAy[i - 1]);
            }
        }

        if (0 < Data.PrizeCount)
        {
            PrizeAy = new sMissionPrize[Data.PrizeCount];
            // Copies the first PrizeCount prizes; Array.Copy throws if the source holds fewer.
            Array.Copy(Data.PrizeAy, PrizeAy, Data.PrizeCount);
        }
    }

    /// <summary>
    /// 완료 상태인지 확인.
    /// </summary>
    public bool isComplete(ushort flag)
    {
        return conditionData.CompleteFlag == flag;
    }

    public bool isPreset(ushort flag)
    {
        return conditionData.PresetFlag == flag;
    }

    public bool isTimesFlag(ushort DynID)
    {
        return conditionData.TimeFlag == DynID;
    }

    public bool isLevel(int Lv)
    {
        // True when the given level meets the requirement, e.g. a requirement of 10 passes for
        // levels 10 and above.
        return conditionData.Lv <= Lv;
    }


    public uint[] GetAllTextID()
    { 

        List<uint> TextList = new List<uint>();

        TextList.Add((uint)conditionData.TitleID);
        TextList.Add((uint)conditionData.TaskID);

        for(int i = 0 ; StepAy != null && i < StepAy.Length ; i ++ )
        {
            TextList.Add( StepAy[i].BaseData.StepPrompt );

            if(StepAy[i].PathFindNpcAy == null)
            {
                continue;
            }

            for(int j = 0 ; j < StepAy[i].PathFindNpcAy.Length ; j ++ )
            {
                // Only path-finding prompts accepted by SefeStrID are added; each step's own
                // prompt is added without that check.
                if(GFunction.SefeStrID( StepAy[i].PathFindNpcAy[j].Prompt ) )
                {
                    TextList.Add(StepAy[i].PathFindNpcAy[j].Prompt);
                }
            }
        }


        return TextList.Count > 0 ? TextList.ToArray() : null;
    }
}
