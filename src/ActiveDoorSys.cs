/*
 * Sorts activity table rows into three tab lists and answers counts, rows, entries and red-dot
 * state for them. SetData rebuilds the lists from GData's activity dictionary, so until it runs
 * the query methods see empty lists and return 0, false or a default entry. ActiveDoorKind picks
 * the tab that ShowCount, RowCount and GetData read. GetCount and GetRedDot take a tab explicitly,
 * either as the enum or as a zero-based index shifted up by one before conversion.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using JaldeLio.Table;
using JaldeLio;

public class ActiveDoorSys : Singleton<ActiveDoorSys>
{
    #region Property

    /// <summary>
    /// Chooses the tab read by ShowCount, RowCount and GetData. It starts at Welfare and SetData
    /// does not change it.
    /// </summary>
    public EActiveDoorKind ActiveDoorKind
    {
        get { return mShowKind; }
        set { mShowKind = value; }
    }

    #endregion

    #region DateString

    private EActiveDoorKind mShowKind = EActiveDoorKind.Welfare;
    /// <summary>
    /// One list per tab. Each is created once and never null, and holds only what the last SetData
    /// call put there.
    /// </summary>
    private List<sActData> mShowWelfareList = new List<sActData>();
    private List<sActData> mShowAdventureList = new List<sActData>();
    private List<sActData> mShowSportsList = new List<sActData>();

    #endregion

    #region Interface

    /// <summary>
    /// Only rows with UIID 2 are sorted into tabs, by UIKind 1, 2 or 3; other kinds are dropped.
    /// The lists are filled afresh at each call (each entry into the game sends the activities).
    /// </summary>
    public void SetData()
    {
        mShowWelfareList.Clear();
        mShowAdventureList.Clear();
        mShowSportsList.Clear();
        // Entries are copied out in the dictionary's enumeration order, which becomes the order
        // inside each tab list and the order GetData indexes by.
        Dictionary<ushort,sActData> temp = Singleton<GData>.Inst.GetActData();
        sActData[] aryTemp = new sActData[temp.Count];
        temp.Values.CopyTo(aryTemp,0);
        for (int i = 0; i < aryTemp.Length;++i)
        {
            if(aryTemp[i].UIID == 2)
            {
                switch (aryTemp[i].UIKind)
                {
                    case 1:
                        mShowWelfareList.Add(aryTemp[i]);
                        break;
                    case 2:
                        mShowAdventureList.Add(aryTemp[i]);
                        break;
                    case 3:
                        mShowSportsList.Add(aryTemp[i]);
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Takes a zero-based tab index and adds one before converting, so index 0 is looked up as enum
    /// value 1. Whatever kind results, any kind other than the three tabs counts as 0.
    /// </summary>
    public int GetCount(int idx)
    {
        idx++;
        return GetCount(EnumUtil.ToEnum<EActiveDoorKind>(idx));
    }

    public int GetCount(EActiveDoorKind kind)
    {
        switch (kind)
        {
            case EActiveDoorKind.Welfare:
                return mShowWelfareList.Count;
            case EActiveDoorKind.Adventure:
                return mShowAdventureList.Count;
            case EActiveDoorKind.Sports:
                return mShowSportsList.Count;
            default:
                break;
        }
        return 0;
    }

    /// <summary>
    /// Gives the same counts as GetCount, but for the tab currently held in ActiveDoorKind.
    /// </summary>
    public int ShowCount()
    {
        switch (mShowKind)
        {
            case EActiveDoorKind.Welfare:
                return mShowWelfareList.Count;
            case EActiveDoorKind.Adventure:
                return mShowAdventureList.Count;
            case EActiveDoorKind.Sports:
                return mShowSportsList.Count;
            default:
                break;
        }
        return 0;
    }

    /// <summary>
    /// Counts rows when two entries share a row, rounding up. For example, 5 entries give 5 / 2 =
    /// 2, plus 1 for the remainder, so 3 rows; 4 entries give exactly 2; an empty tab gives 0.
    /// </summary>
    public int RowCount()
    {
        switch (mShowKind)
        {
            case EActiveDoorKind.Welfare:
                return mShowWelfareList.Count / 2 + (mShowWelfareList.Count % 2 > 0 ? 1 : 0);
            case EActiveDoorKind.Adventure:
                return mShowAdventureList.Count / 2 + (mShowAdventureList.Count % 2 > 0 ? 1 : 0);
            case EActiveDoorKind.Sports:
                return mShowSportsList.Count / 2 + (mShowSportsList.Count % 2 > 0 ? 1 : 0);
            default:
                break;
        }
        return 0;
    }

    /// <summary>
    /// Indexes the current tab's list. An index outside it, or a kind outside the three tabs,
    /// returns a newly constructed sActData instead of throwing.
    /// </summary>
    public sActData GetData(int idx)
    {
        switch(mShowKind)
        {
            case EActiveDoorKind.Welfare:
                if (GUtil.CheckIndex(mShowWelfareList, idx))
                    return mShowWelfareList[idx];
                break;
            case EActiveDoorKind.Adventure:
                if (GUtil.CheckIndex(mShowAdventureList, idx))
                    return mShowAdventureList[idx];
                break;
            case EActiveDoorKind.Sports:
                if (GUtil.CheckIndex(mShowSportsList, idx))
                    return mShowSportsList[idx];
                break;
            default:
                break;
        }

        return new sActData();
    }

    #endregion

    /// <summary>
    /// 检查红点
    /// </summary>
    /// <returns></returns>
    public bool GetRedDot()
    {
        // Becomes true as soon as one tab reports a red dot, and later tabs are not checked after
        // that.
        return (GetRedDot(EActiveDoorKind.Welfare) || GetRedDot(EActiveDoorKind.Adventure) || GetRedDot(EActiveDoorKind.Sports));
    }

    /// <summary>
    /// Uses the same zero-based-to-enum shift as GetCount(int).
    /// </summary>
    public bool GetRedDot(int idx)
    {
        idx ++;
        return GetRedDot(EnumUtil.ToEnum<EActiveDoorKind>(idx));
    }

    /// <summary>
    /// An entry counts only when CheckActiveLimit reports it as not limited; false is passed so no
    /// message is shown. The first such entry whose red-dot module is lit ends the scan with true.
    /// </summary>
    private bool GetRedDot(EActiveDoorKind kind)
    {
        switch (kind)
        {
            case EActiveDoorKind.Welfare:
                {
                    for (int i = 0; i < mShowWelfareList.Count; ++i)
                    {
                        if (GFunction.CheckActiveLimit(mShowWelfareList[i], false) == false)
                        {
                            if (GetActiveRedDot(mShowWelfareList[i]))
                                return true;
                        }
                    }
                }break;
            case EActiveDoorKind.Adventure:
                {
                    for (int i = 0; i < mShowAdventureList.Count; ++i)
                    {
                        if (GFunction.CheckActiveLimit(mShowAdventureList[i], false) == false)
                        {
                            if (GetActiveRedDot(mShowAdventureList[i]))
                                return true;
                        }
                    }
                }
                break;
            case EActiveDoorKind.Sports:
                {
                    for (int i = 0; i < mShowSportsList.Count; ++i)
                    {
                        if (GFunction.CheckActiveLimit(mShowSportsList[i], false) == false)
                        {
                            if (GetActiveRedDot(mShowSportsList[i]))
                                return true;
                        }
                    }
                }
                break;
            default:
                break;
        }
        return false;
    }

    /// <summary>
    /// Reads CommonValueAy[0] as the red-dot kind and CommonValueAy[1] as the factory's second
    /// argument, so the array needs at least two elements.
    /// </summary>
    private bool GetActiveRedDot(sActData data)
    {
        EReddotKind kind = (EReddotKind)data.CommonValueAy[0];
        ReddotModule reddotMarriage = ReddotModuleFactory.GetReddotModule(kind, data.CommonValueAy[1]);
        // A time-checked module is read as it stands. Any other module runs CheckReddot first, and
        // only then is isReddot read.
        if (!reddotMarriage.isTimeCheck)
        {
            reddotMarriage.CheckReddot(null);
        }
        return reddotMarriage.isReddot;
    }
}
