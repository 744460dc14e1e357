/*
 * Builds the left-hand diary directory as one flat list of rows: a Root row for each chapter
 * passing CheckChapterCompleter, each optionally followed by Sub rows for that chapter's completed
 * missions. Value1 holds the chapter key on Root rows and the mission flag on Sub rows; Value2 is
 * the open state on Root rows and the selected state on Sub rows. SetLeaderTitle rebuilds the
 * roots, PreSelect expands the tracked mission's chapter, RootClick expands or collapses a chapter
 * and SubClick moves the selection. Each insertion or removal is mirrored in the scroll list with
 * the same row count.
 */
using System.Collections.Generic;
using MyIails;

public class MissionDiarySys : Singleton<MissionDiarySys>
{
    /// <summary> 目前選取的【動標】任務ID</summary>
    public ushort CurrentSelect = 0;
    /// <summary>目前【動標】任務ID集合(有2種，一個主線，一個支線)</summary>
    private List<ushort> mLeaderList = new List<ushort>();
    /// <summary>左側目錄清單</summary>
    private List<sLeaderTitle> mTitleList = new List<sLeaderTitle>();
    /// <summary>
    /// Filled on the first LeaderboardUI access and reused afterwards.
    /// </summary>
    private UI044_MissionDiary mLeaderboardUI;
    /// <summary> 目前選取了【動標】支線 or 主線</summary>
    public EMission CurrentSlectKind = EMission.Main;

    /// <summary>目前【動標】的是誰的旗標</summary>
    private ushort CurrentFlag
    {
        get
        {
            // Reads the flag of the navigation UI's current mission, or 0 when it has none.
            UI051_MissionNavigation naviUI = MonoSingleton<UGUIManager>.Inst.GetUIComponent(EUINum.Navigation) as UI051_MissionNavigation;
            if (naviUI.current.Mission != null)
                return naviUI.current.Mission.conditionData.FlagID;
            else return 0;
        }
    }

    /// <summary> 任務目錄主介面</summary>
    public UI044_MissionDiary LeaderboardUI
    {
        get
        {
            if (mLeaderboardUI == null)
            {
                mLeaderboardUI = MonoSingleton<UGUIManager>.Inst.GetUIComponent(EUINum.MissionDiary) as UI044_MissionDiary;
            }
            return mLeaderboardUI;
        }
    }

    /// <summary>目錄總列數</summary>
    public int TitleNum
    {
        get
        {
            return mTitleList.Count;
        }
    }

    /// <summary>用最新的章節的第一任務ID生成目錄</summary>
    public void DataInit(EMission kind = EMission.Main)
    {
        // The kind is set before SetLeaderTitle because it filters the chapters, and PreSelect
        // needs the Root rows that SetLeaderTitle builds.
        CurrentSelect = 0;
        CurrentSlectKind = kind;
        SetLeaderTitle();
        PreSelect();
    }

    /// <summary>
    /// Reset the specified kind.
    /// </summary>
    /// <param name="kind">Kind.</param>
    public void Reset(EMission kind = EMission.Main)
    {
        // Same as DataInit, except that no chapter is expanded and the scroll list is not touched.
        CurrentSelect = 0;
        CurrentSlectKind = kind;
        SetLeaderTitle();
    }

    /// <summary>
    /// 產生目錄(所有任務章節都開啟)
    /// </summary>
    private void PreSelect()
    {
        // Expands the chapter that holds the tracked mission and marks the tracked mission's row.
        // The chapter lookup uses the currently selected kind.
        sLeaderTitle title = new sLeaderTitle();
        for (int chapter = 0; chapter < mTitleList.Count; chapter++)
        {
            // Matches the Root row whose chapter key equals the chapter of the tracked flag for
            // the current kind.
            if (Singleton<GData>.Inst.GetDiaryChapter(CurrentSlectKind, CurrentFlag) == mTitleList[chapter].Value1)
            {
                title = mTitleList[chapter];
                title.Value2 = true;
                mTitleList[chapter] = title;
                // Country reads the chapter's CountryList; any other kind reads its MainList.
                mLeaderList = CurrentSlectKind == EMission.Country ? Singleton<GData>.Inst.DiaryAy[((byte)title.Value1)].CountryList : Singleton<GData>.Inst.DiaryAy[((byte)title.Value1)].MainList;
                // Walking backward and always inserting at chapter + 1 keeps list order: for [a,
                // b, c], c goes in first, then b before it, then a, giving a, b, c. Missions that
                // are not completed get no row.
                for (int MId = mLeaderList.Count - 1; MId >= 0; MId--)
                {
                    if (CheckMissionComplter(mLeaderList[MId]) == false) continue;
                    title.TitleKind = ELeaderTitleKind.Sub;
                    title.Value1 = mLeaderList[MId];
                    title.Value2 = mLeaderList[MId] == CurrentFlag ? true : false;
                    title.Name = Singleton<GData>.Inst.GetMissionName(mLeaderList[MId]);
                    title.Click = SubClick;

                    mTitleList.Insert(chapter + 1, title);
                }
                // Only the first matching chapter is expanded.
                break;
            }
        }
        // With no rows, an error is logged and neither the scroll list nor the right panel is set.
        if (mTitleList.Count == 0)
        {
            D.error("查無此章節第一任務完成永標or不是章節第一動標");
            return;
        }
        // Value2 is then set on whichever row is last in the list.
        title = mTitleList[mTitleList.Count - 1];
        title.Value2 = true;
        mTitleList[mTitleList.Count - 1] = title;
        LeaderboardUI.DiarySCRsys.CommonExpand(mTitleList.Count);

        // With more than 5 rows, the view moves to row count − 5: 12 rows moves to row 7.
        if (mTitleList.Count - 5 > 0) LeaderboardUI.DiarySCRsys.MoveToSomeOneForOneUnit(mTitleList.Count - 5);
        // The right panel shows the tracked flag's mission even when no chapter matched.
        LeaderboardUI.SetRightPanelDate(Singleton<GData>.Inst.GetMissionData(CurrentFlag));
    }

    /// <summary>
    /// 取得左側目錄清單第n列資訊
    /// </summary>
    /// <param name="idx">第n列</param>
    public sLeaderTitle GetLeaderTitle(int idx)
    {
        // An out-of-range idx returns a default sLeaderTitle.
        if (idx >= 0 && idx < mTitleList.Count)
        {
            return mTitleList[idx];
        }
        return new sLeaderTitle();
    }

    /// <summary>
    /// 生成目錄基本值
    /// </summary>
    public void SetLeaderTitle()
    {
        // Clearing also drops Sub rows, so every chapter starts collapsed.
        mTitleList.Clear();
        sLeaderTitle data = new sLeaderTitle();

        // Root rows follow the enumeration order of DiaryAy, and the dictionary key becomes
        // Value1.
        foreach (var key in Singleton<GData>.Inst.DiaryAy)
        {
            if (CheckChapterCompleter( key.Value, CurrentSlectKind))
            {
                data.TitleKind = ELeaderTitleKind.Root;
                data.Value1 = key.Key;
                data.Value2 = false;
                string s = Singleton<GData>.Inst.GetBstring(EBstringKind.MissionChapter, data.Value1);
                data.Name = s;
                data.Click = RootClick;
                mTitleList.Add(data);
            }
        }
    }

    /// <summary>
    /// 查看完成章節動標
    /// </summary>
    /// <param name="go">點的對象</param>
    /// <param name="type">點的類型ID</param>
    /// <param name="isOpen">開啟, 關閉</param>
    public void RootClick(UnityEngine.GameObject go, ushort type, bool isOpen)
    {
        // Clicks are ignored while the scroll list is locked, and an unknown chapter key does
        // nothing.
        if (LeaderboardUI.DiarySCRsys.IsLock) return;
        int idx = mTitleList.FindIndex(x => x.TitleKind == ELeaderTitleKind.Root && x.Value1 == type);
        if (idx == -1) return;
        int num = 0;

        sLeaderTitle data = new sLeaderTitle();
        data = mTitleList[idx];
        // isOpen is the state before the click: an open chapter collapses, a closed one expands,
        // and Value2 is flipped to match.
        data.Value2 = isOpen ? false : true;
        mTitleList[idx] = data;
        if (!isOpen)
        {
            if (CurrentSlectKind == EMission.Main)
            {
                mLeaderList = Singleton<GData>.Inst.DiaryAy[(byte)data.Value1].MainList;
            }
            else if (CurrentSlectKind == EMission.Country)
            {
                mLeaderList = Singleton<GData>.Inst.DiaryAy[(byte)data.Value1].CountryList;
            }
            for (int MissionID = mLeaderList.Count - 1; MissionID >= 0; MissionID--)
            {
                if (CheckMissionComplter(mLeaderList[MissionID]) == false) continue;
                data.TitleKind = ELeaderTitleKind.Sub;
                data.Value1 = mLeaderList[MissionID];
                // Before any SubClick (CurrentSelect 0), the tracked flag's row is marked;
                // afterwards, the chosen mission's row is.
                if (CurrentSelect == 0) data.Value2 = mLeaderList[MissionID] == CurrentFlag ? true : false;
                else data.Value2 = mLeaderList[MissionID] == CurrentSelect ? true : false;
                data.Name = Singleton<GData>.Inst.GetMissionName(mLeaderList[MissionID]);
                data.Click = SubClick;
                // Rows are inserted in reverse at idx + 1 so they end up in list order; num counts
                // them for InsertUnit.
                mTitleList.Insert(idx + 1, data);
                num++;
            }
            LeaderboardUI.DiarySCRsys.InsertUnit(go, num);
        }
        else
        {
            // Removes the run of Sub rows directly after this Root, stopping at the next Root row;
            // i-- keeps the index on the row that shifted into place.
            for (int i = idx + 1; i < mTitleList.Count; i++)
            {
                if (mTitleList[i].TitleKind == ELeaderTitleKind.Sub)
                {
                    mTitleList.RemoveAt(i);
                    i--;
                    num++;
                }
                else
                {
                    break;
                }
            }
            LeaderboardUI.DiarySCRsys.RemoveUnit(go, num);
        }
    }

    /// <summary>
    /// 章節任務目錄
    /// </summary>
    public void SubClick(UnityEngine.GameObject go, ushort id, bool isSelect)
    {
        // A click on the already selected row does nothing.
        if (isSelect) return;
        if (LeaderboardUI.DiarySCRsys.IsLock) return;

        sLeaderTitle data = new sLeaderTitle();
        // Across all expanded chapters, only Sub rows whose Value1 equals id become selected, and
        // each match sets CurrentSelect and the right panel; the scroll list is then redrawn.
        for (int i = 0; i < mTitleList.Count; i++)
        {
            if (mTitleList[i].TitleKind == ELeaderTitleKind.Sub)
            {
                data = mTitleList[i];
                if (mTitleList[i].Value1 == id)
                {
                    data.Value2 = true;
                    CurrentSelect = mTitleList[i].Value1;
                    LeaderboardUI.SetRightPanelDate(Singleton<GData>.Inst.GetMissionData(data.Value1));
                }
                else data.Value2 = false;
                mTitleList[i] = data;
            }
        }
        LeaderboardUI.DiarySCRsys.RefreshData();
    }

    /// <summary>
    /// 章節動標是否都完成
    /// </summary>
    /// <param name="data"></param>
    /// <param name="kind"></param>
    private bool CheckChapterCompleter(Diary data, EMission kind)
    {
        // A chapter is listed when its complete flag passes CheckFlagAy or its first dynamic flag
        // passes CheckDynamicFlag.
        return Singleton<GPlayerData>.Inst.CheckFlagAy(data.GetCompleteFlag(kind)) || Singleton<GPlayerData>.Inst.CheckDynamicFlag(data.GetFirstDyFlagID(kind));
    }

    /// <summary>
    /// 任務是否完成
    /// </summary>
    /// <param name="FlagID"></param>
    private bool CheckMissionComplter(ushort FlagID)
    {
        // A mission gets a row when its complete flag passes CheckFlagAy or its own FlagID passes
        // CheckDynamicFlag.
        return Singleton<GPlayerData>.Inst.CheckFlagAy(Singleton<GData>.Inst.GetMissionData(FlagID).conditionData.CompleteFlag) || Singleton<GPlayerData>.Inst.CheckDynamicFlag(Singleton<GData>.Inst.GetMissionData(FlagID).conditionData.FlagID);
    }
}
