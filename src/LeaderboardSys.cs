/*
 * Runs the leaderboard screen. It builds a two-level title list from the board data in GData: one
 * Root row per board type, and Sub rows for the boards of that type. It keeps that list in step
 * with the UI's TitleScroll as groups are opened and closed. Choosing a Sub row makes that board
 * current and sends rank requests to the server. The replies come back through SetSelfLeaderData,
 * SetSpecialPlayer and AddLeaderPlayerList, which store each row and broadcast it through
 * NotifyManager. The PreSelect coroutine opens the first group and selects its first board after
 * the titles are shown.
 */
using UnityEngine;
using _HotfixScripts;
using System.Collections;
using System.Collections.Generic;
using MyIails;

//this is a singleton
public class LeaderboardSys : Singleton<LeaderboardSys>
{
    /// <summary>
    /// Stored in ids[0] by OpenLeaderBoardUI and read by InitLeadboard to choose the boards. All
    /// keeps boards flagged IsComon. Assign takes the listed board IDs. Group takes boards whose
    /// Type is in the list.
    /// </summary>
    public enum EBoardKind : byte
    {
        All = 0,
        Assign,
        Group,
    }

    /// <summary>
    /// Tags each sLeaderMan notification so listeners know which row changed. Because Player and
    /// FixPlayer both equal Self, listeners see all three as the same value, 0.
    /// </summary>
    public enum ELeaderPlayerKind : byte
    {
        Self = 0,
        Special,
        Add,
        Player = Self, // TourneySys and ContestSys only act on the local player's row
        FixPlayer = Self,
    }
    private UI106_Leaderboard mLeaderboardUI;

    /// <summary>
    /// Set by the first InitLeadboard(int[]) call. After that, opening the board only re-requests
    /// page 1 of the current board and keeps the existing titles, until Clear resets the flag.
    /// </summary>
    private bool mIsBackData = false;
    /// <summary>
    /// SendGetSelfData sets this to false and SetSelfLeaderData sets it to true, so false means a
    /// self-rank request is still waiting for its reply.
    /// </summary>
    public bool IsReFreshSelf = false;

    public sLeaderPlayer SelfPlayer { get { return mSelfPlayer; } }
    public sLeaderPlayer SpecialPlayer { get { return mSpecialPlayer; } }
    public sLeaderType CurrentLeader { get { return mCurrentLeader; } }

    List<sLeaderType> mLeaderList = new List<sLeaderType>();
    List<sLeaderTitle> mTitleList = new List<sLeaderTitle>();
    List<sStepPrize> mPrizeList = new List<sStepPrize>();
    List<sLeaderPlayer> mPlayerList = new List<sLeaderPlayer>();

    sLeaderType mCurrentLeader = new sLeaderType();
    sLeaderPlayer mSelfPlayer = new sLeaderPlayer();
    sLeaderPlayer mSpecialPlayer = new sLeaderPlayer();

    /// <summary>
    /// Looks up the UI component on first use and caches it. Unity's bool test on the cached object
    /// makes it look the component up again once that object has been destroyed.
    /// </summary>
    public UI106_Leaderboard LeaderboardUI
    {
        get
        {
            if (!mLeaderboardUI)
            {
                mLeaderboardUI = MonoSingleton<UGUIManager>.Inst.GetUIComponent(EUINum.Leaderboard) as UI106_Leaderboard;
            }

            return mLeaderboardUI;
        }
    }

    /// <summary>
    /// ids must hold at least the board kind, because ids[0] is read without a check. Example: {2,
    /// 3, 5} is Group, and it keeps every board of Type 3 and then every board of Type 5, in that
    /// order. Any unknown kind falls back to the full list.
    /// </summary>
    public void InitLeadboard(int[] ids)
    {
        if (mIsBackData)
        {
            SendGetLeaderPlayer(mCurrentLeader.Kind, mCurrentLeader.SubKind, 1);
            return;
        }
        mIsBackData = true;
        List<sLeaderType> list = new List<sLeaderType>();
        switch (ids[0])
        {
            case (int)EBoardKind.All:
                mLeaderList = Singleton<GData>.Inst.GetLeaderList();
                for (int i = 0; i < mLeaderList.Count; i++)
                {
                    if (mLeaderList[i].IsComon == true)
                        list.Add(mLeaderList[i]);
                }
                break;
            case (int)EBoardKind.Assign:
                for (int i = 1; i < ids.Length; i++)
                {
                    list.Add(Singleton<GData>.Inst.GetLeaderData((ushort)ids[i]));
                }
                break;
            case (int)EBoardKind.Group:
                mLeaderList = Singleton<GData>.Inst.GetLeaderList();
                for (int i = 1; i < ids.Length; i++)
                {
                    for (int j = 0; j < mLeaderList.Count; j++)
                    {
                        if (ids[i] == mLeaderList[j].Type)
                            list.Add(mLeaderList[j]);
                    }
                }
                break;
            default:
                list = Singleton<GData>.Inst.GetLeaderList();
                break;
        }
        // From here on mLeaderList holds only the chosen boards, which is the list SetLeaderTitle
        // and RootClick build rows from.
        mLeaderList = list;
        SetLeaderTitle();
    }
    /// <summary>
    /// Shows every board with no filter, and leaves mIsBackData as it is.
    /// </summary>
    public void InitLeadboard()
    {
        mLeaderList = Singleton<GData>.Inst.GetLeaderList();
        SetLeaderTitle();
    }

    //展开或是收折类按钮的回调
    public void RootClick(GameObject go, ushort type, bool isOpen)
    {
        // Clicks are ignored while the scroll is locked, so mTitleList and the scroll units cannot
        // drift apart during an insert or remove.
        if (LeaderboardUI.TitleScroll.IsLock) return;
        int index = mTitleList.FindIndex(x => x.TitleKind == ELeaderTitleKind.Root && x.Value1 == type);
        if (index == -1) return;
        int num = 0;
        sLeaderTitle info = new sLeaderTitle();
        info = mTitleList[index];
        info.Value2 = isOpen ? false : true;
        mTitleList[index] = info;
        if (!isOpen)
        {
            for (int i = mLeaderList.Count - 1; i >= 0; i--)
            {
                if (mLeaderList[i].Type == type)
                {
                    info.TitleKind = ELeaderTitleKind.Sub;
                    info.Value1 = mLeaderList[i].ID;
                    // The new row starts highlighted if it is the board already on show.
                    info.Value2 = mCurrentLeader.ID == mLeaderList[i].ID ? true : false;
                    info.Name = GText.Get(mLeaderList[i].NameNo);
                    info.Click = SubClick;
                    mTitleList.Insert(index + 1, info);
                    num++;
                }
            }
            LeaderboardUI.TitleScroll.InsertUnit(go, num, null);
        }
        else
        {
            // Closing removes the run of Sub rows right after the root and stops at the next Root
            // row. The i-- makes up for the shift that RemoveAt causes.
            for (int i = index + 1; i < mTitleList.Count; i++)
            {
                if (mTitleList[i].TitleKind == ELeaderTitleKind.Sub)
                {
                    mTitleList.RemoveAt(i);
                    i--;
                    num++;
                }
                else
                    break;
            }
            LeaderboardUI.TitleScroll.RemoveUnit(go, num, null);
        }
    }

    //第二级的回调
    public void SubClick(GameObject go, ushort id, bool isSelect)
    {
        if (isSelect) return;
        if (LeaderboardUI.TitleScroll.IsLock) return;
        sLeaderTitle info = new sLeaderTitle();
        for (int i = 0; i < mTitleList.Count; i++)
        {
            if (mTitleList[i].TitleKind == ELeaderTitleKind.Sub)
            {
                info = mTitleList[i];
                if (mTitleList[i].Value1 == id)
                {
                    info.Value2 = true;
                }
                else
                {
                    info.Value2 = false; ;
                }
                mTitleList[i] = info;
            }
        }
        // SetCurrentLeader already requests page 1 of the player list, so this method only adds
        // the self-rank request.
        SetCurrentLeader(id, 1);
        SendGetSelfData(mCurrentLeader.Kind, mCurrentLeader.SubKind);
        LeaderboardUI.TitleScroll.RefreshData();
        LeaderboardUI.PrizeBtn.gameObject.SetActive(mCurrentLeader.HasPrize);
        // A PrompNo of 0 means the board has no prompt text, so the prompt is hidden.
        if(mCurrentLeader.PrompNo == 0)
        {
            LeaderboardUI.PromptObj.SetActive(false);
        }
        else
        {
            LeaderboardUI.PromptStr.text = GText.Get(mCurrentLeader.PrompNo);
            LeaderboardUI.PromptObj.SetActive(true);
        }
        
    }

    /// <summary>
    /// Adds one collapsed Root row per distinct board Type, in the order each type first appears. A
    /// type with no title text is named "Root " plus its number. The UI is then drawn, and
    /// PreSelect opens the first group.
    /// </summary>
    public void SetLeaderTitle()
    {
        mTitleList.Clear();
        sLeaderTitle rootInfo = new sLeaderTitle();
        {
            for (int i = 0; i < mLeaderList.Count; i++)
            {
                // The search skips types that already have a row. Example: boards with types 1, 2,
                // 1 give two roots, 1 and then 2.
                int index = mTitleList.FindIndex(x => x.TitleKind == ELeaderTitleKind.Root && x.Value1 == mLeaderList[i].Type);
                if (index == -1)
                {
                    rootInfo.TitleKind = ELeaderTitleKind.Root;
                    rootInfo.Value1 = mLeaderList[i].Type;
                    rootInfo.Value2 = false;
                    string str = Singleton<GData>.Inst.GetBstring(EBstringKind.LEADERBOARD_1LEVEL_TITLE, mLeaderList[i].Type);
                    if (string.IsNullOrEmpty(str))
                        str = "Root " + mLeaderList[i].Type;
                    rootInfo.Name = str;
                    rootInfo.Click = RootClick;
                    mTitleList.Add(rootInfo);
                }
            }
        }
        LeaderboardUI.ShowLeaderTitle();

        CoroutineMgr.StartCoroutineEx(PreSelect());
    }

    /// <summary>
    /// An index out of range returns a default row, whose Click delegate is null.
    /// </summary>
    public sLeaderTitle GetLeaderTitle(int idx)
    {
        if (idx >= 0 && idx < mTitleList.Count)
            return mTitleList[idx];
        return default(sLeaderTitle);
    }

    #region 当前的大小标签
    /// <summary>
    /// Only a real board change clears the old player rows and redraws the UI, so no stale rows
    /// show for the new board. The request is sent even when the same board is chosen again.
    /// </summary>
    public void SetCurrentLeader(ushort id, ushort start)
    {
        if (mCurrentLeader.ID != id)
        {
            mCurrentLeader = Singleton<GData>.Inst.GetLeaderData(id);
            mPlayerList.Clear();
            ReflashLeaderboard();
        }
        SendGetLeaderPlayer(mCurrentLeader.Kind, mCurrentLeader.SubKind, 1);
    }
    #endregion

    #region 自己以及特殊玩家数据
    /// <summary>
    /// Rank and points come from the server and the rest is filled from local data. A guild board
    /// uses the player's faction name, level and camp. Any other board uses the player's battle
    /// points, name, level, ManID, and the ID of the first warrior as looked up in GData.
    /// </summary>
    public void SetSelfLeaderData(ushort rank, uint points)
    {
        mSelfPlayer.Rank = rank;
        mSelfPlayer.Score1 = points;
        if (mCurrentLeader.IsGuild)//如果是公会排行榜
        {
            mSelfPlayer.Name = Singleton<FactionSys>.Inst.MyFaction.Name;
            mSelfPlayer.Lv = Singleton<FactionSys>.Inst.MyFaction.Level.ToUshort();
            mSelfPlayer.WarriorID = Singleton<FactionSys>.Inst.MyFaction.Camp;
        }
        else
        {
            mSelfPlayer.Score2 = Singleton<GPlayerData>.Inst.GetTotalBattlePoint();
            mSelfPlayer.Name = Singleton<GPlayerData>.Inst.Name;
            mSelfPlayer.Lv = Singleton<GPlayerData>.Inst.Lv;
            mSelfPlayer.ManID = Singleton<GPlayerData>.Inst.ManID;
            mSelfPlayer.WarriorID = Singleton<GData>.Inst.GetWarriorData(Singleton<GPlayerData>.Inst.GetWarrior(0).ID).ID;
            mSelfPlayer.EvoLv = 0;
        }
        //设置为true表示自己的数据从服务器端已经获取到了
        IsReFreshSelf = true;
        // The broadcast comes after every field and the flag are set, so listeners receive a
        // complete row.
        NotifyMan(mSelfPlayer, ELeaderPlayerKind.Self);
    }

    /// <summary>
    /// The notification goes out before mSpecialPlayer is replaced, so a listener reading
    /// SpecialPlayer during it still gets the previous row.
    /// </summary>
    public void SetSpecialPlayer(sLeaderPlayer player)
    {
        NotifyMan(player, ELeaderPlayerKind.Special);
        mSpecialPlayer = player;
    }
    #endregion

    /// <summary>
    /// Rank serves as the key. A row with a rank already in the list replaces that entry, and any
    /// other row is appended, so the list is in arrival order rather than rank order.
    /// </summary>
    public void AddLeaderPlayerList(sLeaderPlayer player)
    {
        NotifyMan(player, ELeaderPlayerKind.Add);
        for (int i = 0; i < mPlayerList.Count; i++)
        {
            if(mPlayerList[i].Rank == player.Rank)
            {
                mPlayerList[i] = player;
                return;
            }
        }
        mPlayerList.Add(player);
    }

    private void NotifyMan(sLeaderPlayer player, ELeaderPlayerKind kind)
    {
        sLeaderMan pack = new sLeaderMan();
        pack.Player = player;
        pack.Kind = kind;
        Singleton<NotifyManager>.Inst.Notify(pack);
    }

    public sLeaderPlayer GetLeaderPlayer(int index)
    {
        if (index >= 0 && index < mPlayerList.Count)
            return mPlayerList[index];
        return default(sLeaderPlayer);
    }

    /// <summary>
    /// Waits 0.1 s for the scroll to create its units, then clicks the unit at index 0 to open the
    /// first root. It waits until the scroll unlocks, because RootClick and SubClick ignore clicks
    /// while it is locked. It then re-reads the units, since the insert created new ones, and
    /// clicks the first Sub row.
    /// </summary>
    IEnumerator PreSelect()
    {
        if (mTitleList.Count == 0)
            yield break;
        yield return new WaitForSeconds(0.1f);

        var titles = LeaderboardUI.TitleScroll.GetComponentsInChildren<LeaderTitleUnit>();
        if (titles == null || titles.Length == 0)
            yield break;
        for (int i = 0; i < titles.Length; i++)
        {
            if (titles[i].Unit.activeSelf && titles[i].Index == 0)
            {
                // SetLeaderTitle has just set every root's Value2 to false, so this call opens the
                // group rather than closing it.
                mTitleList[0].Click(titles[i].Unit, mTitleList[0].Value1, mTitleList[0].Value2);
                break;
            }
        }
        yield return CoroutineUtil.WaitBool(() => { return !LeaderboardUI.TitleScroll.IsLock; });

        titles = LeaderboardUI.TitleScroll.GetComponentsInChildren<LeaderTitleUnit>();

        sLeaderTitle firstSub = new sLeaderTitle();
        for (int i = 0; i < mTitleList.Count; i++)
        {
            if (mTitleList[i].TitleKind == ELeaderTitleKind.Sub)
            {
                firstSub = mTitleList[i];
                break;
            }
        }
        if (firstSub.TitleKind == ELeaderTitleKind.Sub)
        {
            for (int i = 0; i < titles.Length; i++)
            {
                // The scroll unit is matched by its Index, compared with the position in
                // mTitleList of the first row whose Value1 equals the chosen board's ID.
                if (titles[i].Unit.activeSelf && titles[i].Index == mTitleList.FindIndex(x => x.Value1 == firstSub.Value1))
                {
                    firstSub.Click(titles[i].Unit, firstSub.Value1, firstSub.Value2);
                    break;
                }
            }
        }
    }

    public int GetTitleNum()
    {
        return mTitleList.Count;
    }

    public int GetLeaderUnitNum()
    {
        return mPlayerList.Count;
    }

    /// <summary>
    /// A rank below 1 shows a text entry in place of a number.
    /// </summary>
    public string GetRankString(int rank)
    {
        if (rank < 1)
            return GText.Get(21132);
        return rank.ToString();
    }

    //重新显示当前的排行榜界面
    public void ReflashLeaderboard()
    {
        if (LeaderboardUI == null || !MonoSingleton<UGUIManager>.Inst.IsUIVisible(EUINum.Leaderboard))
            return;
        LeaderboardUI.ShowLeaderPlayer();
        LeaderboardUI.ShowSpecial();
    }

    /// <summary>
    /// Resetting mIsBackData makes the next InitLeadboard rebuild the titles. The self and special
    /// rows are kept.
    /// </summary>
    public void Clear()
    {
        mIsBackData = false;
        mCurrentLeader.Clear();
        mTitleList.Clear();
        mPrizeList.Clear();
        mPlayerList.Clear();
    }

    #region 显示界面
    /// <summary>
    /// Puts the kind in front of the values. Example: (Group, 3, 5) becomes {2, 3, 5}, and a null
    /// valueAy gives just {kind}. The array is then passed to the page as it opens.
    /// </summary>
    public void OpenLeaderBoardUI(EBoardKind kind, params int[] valueAy)
    {
        int[] valueArr;
        if (valueAy != null)
            valueArr = new int[valueAy.Length + 1];
        else
            valueArr = new int[1];
        valueArr[0] = (int)kind;
        for (int i = 1; i < valueArr.Length; i++)
        {
            valueArr[i] = valueAy[i - 1];
        }
        MonoSingleton<UGUIManager>.Inst.NextPage(EUINum.Leaderboard, valueArr);
    }
    #endregion

    #region 服务器交互
    /// <summary>
    /// 发送获取自己排行数据消息
    /// </summary>
    public void SendGetSelfData(byte kind, ushort subKind)
    {
        IsReFreshSelf = false;
        TPacket.PushByte(kind);
        TPacket.PushWord(subKind);
        GSocket.SendMsg((byte)ReqSubGType.Rank, (byte)ReqGRank.GetRankSelf, true);
    }

    /// <summary>
    /// 发送获取排行榜玩家数据消息
    /// </summary>
    public void SendGetLeaderPlayer(byte kind, ushort subKind, ushort start)
    {
        TPacket.PushByte(kind);
        TPacket.PushWord(subKind);
        TPacket.PushWord(start);
        GSocket.SendMsg((byte)ReqSubGType.Rank, (byte)ReqGRank.GetRankPlayer, true);
    }
    #endregion
}
