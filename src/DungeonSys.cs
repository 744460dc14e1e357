/*
 * Keeps the player's dungeon state as a singleton. At Init it sorts the dungeon ids from GData
 * into lists by kind. It then holds the current dungeon id, its begin and end times, queued team
 * members, formation stations, enemy data and end-of-battle results. Update polls the server
 * clock: once the end time passes, it either closes a visible battle result UI or asks the player
 * to leave. In team dungeons only the leader is asked. Entering and leaving are sent through
 * GSocket, CleanDungeonDate returns everything to the outside-dungeon state, and player-state
 * notifications refresh two dungeon UIs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using MyIails;



public class DungeonSys : MonoSingleton<DungeonSys>, IWatcher<sFixPlayerNotify>
{
    #region Fields

    /// <summary>
    /// Set by PlayerDead and cleared only by CleanDungeonDate.
    /// </summary>
    private bool Dead = false;

    /// <summary>
    /// Latch that makes Update's time-up handling run once per dungeon. CleanDungeonDate resets it.
    /// </summary>
    private bool showTimeUP = false;

    private uint mDungeonID = 0;

    private DateTime mDungeonBeginTime;

    private DateTime mDungeonEndTime;

    public Vector3 PlayerPos;

    /// <summary>
    /// Id queued by SetDungeonID for SendDungeonSocket. Zero means there is nothing to send.
    /// </summary>
    private uint DungeonTemp = 0;

    /// <summary>
    /// These lists are only appended to, by DateClassify, and nothing clears them.
    /// </summary>
    private System.Collections.Generic.List<uint> mDungeonDate = new System.Collections.Generic.List<uint>();
    //訓練家
    private System.Collections.Generic.List<uint> mWarriorDate = new System.Collections.Generic.List<uint>();
    //自己的副本
    private System.Collections.Generic.List<uint> mSelfDate = new System.Collections.Generic.List<uint>();
    //風鈴訪問
    private System.Collections.Generic.List<uint> mAllTreasureDate = new System.Collections.Generic.List<uint>();
    //連續副本
    private System.Collections.Generic.List<uint> mContinuous = new System.Collections.Generic.List<uint>();
    #endregion

    //隊友
    private uint[] TeamMember = new uint[2];

    //訓練家陣型
    private byte[] WarriorStations = new byte[FormationSys.Inst.GetPartyFormation().Length];


    //隊友資訊
    private sDupInformationMan[] mTeammate = new sDupInformationMan[2];

    #region Property

    public List<uint> DungeonDate
    {
        get { return mDungeonDate; }
    }
    public List<uint> WarriorDate
    {
        get { return mWarriorDate; }
    }
    public List<uint> SelfDate
    {
        get { return mSelfDate; }
    }
    public List<uint> AllTreasureDate
    {
        get { return mAllTreasureDate; }
    }
    public List<uint> Continuous
    {
        get { return mContinuous; }
    }
    public bool isDead
    {
        get { return Dead; }
        set { Dead = value; }
    }
    /// <summary>
    /// False whenever no dungeon is active. The comparison is strict, so the exact end instant does
    /// not count as time up.
    /// </summary>
    public bool DungeonTimeUP
    {
        get
        {
            if (!InDungeon)
                return false;

            return GData.Inst.ServerDateTime > DungeonEndTime;
        }
    }
    /// <summary>
    /// Only the Normal kind counts as a team dungeon here.
    /// </summary>
    public bool IsTeamDungeon
    {
        get
        {
            if (mDungeonID != 0)
                return GData.Inst.GetDungeon(mDungeonID).Kind == EDungeonKind.Normal;
            return false;
        }
    }

    #endregion

    #region Method

    /// <summary>
    /// The lists are classified before registering, so notifications never see them empty.
    /// OnDestroyInst undoes the registration.
    /// </summary>
    protected override void Init()
    {
        DateClassify();
        NotifyManager.Inst.Register(this);
    }

    protected override void OnDestroyInst()
    {
        NotifyManager.Inst.UnRegister(this);
    }

    /// <summary>
    /// Checks ids 1 to DungeonAy.Count, so 5 entries means ids 1 to 5. It skips ids with no entry
    /// or that fail CheckOsVerion. Money, Exp, Reward and Card all go to one list, and other kinds
    /// are left out of every list.
    /// </summary>
    public void DateClassify()
    {

        for (uint i = 1; i < GData.Inst.DungeonAy.Count + 1; i++)
        {
            if (GData.Inst.DungeonAy.ContainsKey(i) == false)
                continue;

            if (!CheckOsVerion(GData.Inst.DungeonAy[i].OsVerion))
                continue;

            switch (GData.Inst.DungeonAy[i].Kind)
            {
                case EDungeonKind.Normal:
                    mDungeonDate.Add(i);
                    break;

                case EDungeonKind.Warrior:
                    mWarriorDate.Add(i);
                    break;

                case EDungeonKind.Self:
                    mSelfDate.Add(i);
                    break;

                case EDungeonKind.Money:
                case EDungeonKind.Exp:
                case EDungeonKind.Reward:
                case EDungeonKind.Card:
                    mAllTreasureDate.Add(i);
                    break;
                case EDungeonKind.Continuous:
                    mContinuous.Add(i);
                    break;
            };

        };

    }
    /// <summary>
    /// Clears the caller's list and refills it from mWarriorDate, either all of it or the entries
    /// with WarriorKind 1, 2 or 3. An enum value not listed leaves the list untouched.
    /// </summary>
    public void ChangeKind(EWarriorSortKind kind, ref List<uint> List)
    {
        switch (kind)
        {
            case EWarriorSortKind.All:
                List.Clear();
                for (int i = 0; i < mWarriorDate.Count; i++)
                {
                    List.Add(mWarriorDate[i]);
                }
                break;
            case EWarriorSortKind.kind1:
                List.Clear();
                for (int i = 0; i < mWarriorDate.Count; i++)
                {
                    if (GData.Inst.GetDungeon(mWarriorDate[i]).WarriorKind == 1)
                        List.Add(mWarriorDate[i]);
                }
                break;
            case EWarriorSortKind.kind2:
                List.Clear();
                for (int i = 0; i < mWarriorDate.Count; i++)
                {
                    if (GData.Inst.GetDungeon(mWarriorDate[i]).WarriorKind == 2)
                        List.Add(mWarriorDate[i]);
                }
                break;
            case EWarriorSortKind.Kind3:
                List.Clear();
                for (int i = 0; i < mWarriorDate.Count; i++)
                {
                    if (GData.Inst.GetDungeon(mWarriorDate[i]).WarriorKind == 3)
                        List.Add(mWarriorDate[i]);
                }
                break;
        }
    }

    //檢查點選副本的版號
    private bool CheckOsVerion(byte Verion)
    {
        if (Verion == 0)
            return true;


        //有開啟此項目屏蔽
        if (Verion == 4)
            return false;

        //Verion 0:通用 1:Android  2:Apple 3:PC 4:開啟屏蔽
        return Verion == GConst.GAME_PLAYFORM; //主程式設定的的版本
    }


    //有玩家死亡
    public void PlayerDead()
    {
        // When time is already up, the leave prompt is left to Update's time-up path, so the death
        // prompt is not raised as well.
        Dead = true;
        if (!DungeonTimeUP)
            DeadToLevae();
    }



    #region 副本計時

    /// <summary>
    /// If the result UI is visible but TryGetUI fails, the latch stays clear and the check runs
    /// again next frame. A team member who is not the leader sets the latch without any prompt.
    /// </summary>
    void Update()
    {
        if (DungeonTimeUP && !showTimeUP)
        {
            if (MonoSingleton<UGUIManager>.Inst.IsUIVisible(34))
            {
                UI034_BattleResult runUI;
                if (MonoSingleton<UGUIManager>.Inst.TryGetUI<UI034_BattleResult>(34, out runUI))
                {
                    showTimeUP = true;
                    runUI.Exit();
                }
            }
            else
            {
                showTimeUP = true;
                if (IsTeamDungeon)
                {
                    if (TeamMemberSys.Inst.isLeader)
                        TimeToLeave();
                }
                else
                    TimeToLeave();
            }
        }
    }
    #endregion

    #region 副本ID、時間

    /// <summary>
    /// A nonzero value means a dungeon is in progress and switches on InDungeon and the timers.
    /// </summary>
    public uint DungeonID
    {
        get { return mDungeonID; }
        set { mDungeonID = value; }
    }

    //目前是否正在進行副本
    public bool InDungeon
    {
        get { return mDungeonID != 0; }
    }

    #region 隊友

    /// <summary>
    /// Sets only the queued id. mDungeonID is not changed.
    /// </summary>
    public void SetDungeonID(uint ID)
    {
        DungeonTemp = ID;
    }


    //副本存放隊員
    public sDupInformationMan[] Teammate
    {
        get { return mTeammate; }
        set { mTeammate = value; }
    }
    private void CleanDupInformationMan()
    {
        for (int i = 0; i < mTeammate.Length; i++)
        {
            mTeammate[i].Clean();
        }
    }

    /// <summary>
    /// 將隊員暫存起來
    /// </summary>
    /// <param name="MemberRoleID"></param>
    public void SetTeamMemberID(uint MemberRoleID)
    {
        // Takes the first free slot. When both slots are full the id is dropped, and the same id
        // can fill both slots.
        for (int i = 0; i < TeamMember.Length; i++)
        {
            if (TeamMember[i] == 0)
            {
                TeamMember[i] = MemberRoleID;
                return;
            }
        }
    }

    //清除殘留暫存的標記
    public void CleanALLTeamMemberID()
    {
        System.Array.Clear(TeamMember, 0, TeamMember.Length);
    }

    public void CleanDungeonTemp()
    {
        DungeonTemp = 0;
    }

    public void CancelTeam()
    {
        CleanALLTeamMemberID();
        CleanWarriorStations();
        CleanDungeonTemp();
    }
    #endregion

    #region 副本過程

    //清理訓練家陣型
    public void CleanWarriorStations()
    {
        // 255 marks a slot with no station.
        for (int i = 0; i < WarriorStations.Length; i++)
        {
            WarriorStations[i] = 255;
        }
    }

    //PVP敵人
    public sPVPMan[] DungeonBattleData = new sPVPMan[6];


    #region 戰鬥結束戰果

    byte[] mDungeonAchieveTemp = new byte[3];
    public byte[] DungeonAchieveTemp { get { return mDungeonAchieveTemp; } }
    /// <summary>
    /// Indices past the three slots are ignored.
    /// </summary>
    public void SetDungeonAchieveTemp(int index, byte value)
    {
        if (index >= mDungeonAchieveTemp.Length)
            return;
        mDungeonAchieveTemp[index] = value;
    }
    void CleanDungeonAchieveTemp()
    {
        for (int i = 0; i < mDungeonAchieveTemp.Length; i++)
        {
            mDungeonAchieveTemp[i] = 0;
        }
    }


    byte[] mRewardBox = new byte[3];
    public byte[] RewardBox { get { return mRewardBox; } }

    public void SetRewardBox(int index, byte value)
    {
        if (index >= mRewardBox.Length)
            return;
        mRewardBox[index] = value;
    }
    /// <summary>
    /// Adds the three bytes together. For example, 1, 0, 2 gives 3, and the largest possible sum is
    /// 765.
    /// </summary>
    public int GetRewardBoxSum()
    {
        int box = 0;

        for (int i = 0; i < mRewardBox.Length; i++)
        {
            box += mRewardBox[i];
        }

        return box;
    }

    void CleanRewardBox()
    {
        for (int i = 0; i < mRewardBox.Length; i++)
        {
            mRewardBox[i] = 0;
        }
    }


    #endregion

    public sBattleManInfo[] BattleManAy;

    /// <summary>
    /// Skips enemy slots whose ID is 0 and builds each entry with the station of the same slot
    /// index. Only slots 2 and 4 take names, from mTeammate in order, so a full set gives slot 2
    /// mTeammate[0] and slot 4 mTeammate[1]. The result has one entry per filled slot and is also
    /// stored in BattleManAy.
    /// </summary>
    public sBattleManInfo[] PvPManChangeBattleManInfo()
    {
        List<sBattleManInfo> temp = new List<sBattleManInfo>();
        int j = 0;


        for (int i = 0; i < DungeonBattleData.Length; i++)
        {
            if (DungeonBattleData[i].ID == 0)
                continue;

            sBattleManInfo tempMan = BattleCalculate.SetPlayerMan(0, WarriorStations[i], DungeonBattleData[i]);

            if (i != 0 && i % 2 == 0)//若是隊伍才查找名稱
            {
                if (j < mTeammate.Length && j > -1)
                {
                    tempMan.Name = mTeammate[j].Name;
                    j++;
                }
                else if (i == 0)
                    tempMan.Name = GPlayerData.Inst.Name;
                else
                    tempMan.Name = string.Empty;

            }

            temp.Add(tempMan);
        }

        BattleManAy = temp.ToArray();

        return BattleManAy;
    }

    #endregion

    #region 訓練家陣型
    /// <summary>
    /// Copies all six enemy slots into a new formation, reading WarriorStations at the same index,
    /// so that array needs at least six entries. Empty slots are cleaned. The formation is stored
    /// before the party formation is opened.
    /// </summary>
    public void DupInfoChangePartyFormation()
    {
        sPartyPosMan[] temp = new sPartyPosMan[6];

        for (int i = 0; i < temp.Length; i++)
        {
            if (DungeonBattleData[i].ID != 0)
            {
                temp[i].WarID = DungeonBattleData[i].ID;
                temp[i].EvoLv = DungeonBattleData[i].EvoLv;
                temp[i].Pos = WarriorStations[i];
            }
            else
                temp[i].Clean();

        }

        FormationSys.Inst.SetPartyFormation(temp);
        FormationSys.Inst.OpenPartyFormation();
    }



    #endregion


    #region 計時
    //副本開始時間

    public DateTime DungeonBeginTime
    {
        get { return mDungeonBeginTime; }
        set { mDungeonBeginTime = value; }
    }

    public DateTime DungeonEndTime
    {
        get { return mDungeonEndTime; }
        set { mDungeonEndTime = value; }
    }

    /// <summary>
    /// Becomes negative once the server clock passes the end time.
    /// </summary>
    public TimeSpan ExcessTime
    {
        get { return mDungeonEndTime - GData.Inst.ServerDateTime; }
    }

    public TimeSpan ElapsedTime
    {
        get { return GData.Inst.ServerDateTime - mDungeonBeginTime; }
    }

    #endregion
    #region 副本完成結算
    /// <summary>
    /// Clearing mDungeonID makes InDungeon and DungeonTimeUP false, so Update stops firing. The
    /// begin and end times are kept but are not read after this.
    /// </summary>
    public void CleanDungeonDate()
    {
        CancelTeam();
        mDungeonID = 0;
        CleanDupInformationMan();
        CleanDungeonAchieveTemp();
        CleanRewardBox();
        CleanWarriorStations();

        FormationSys.Inst.PartyPosManClean();

        Dead = false;
        showTimeUP = false;
    }
    #endregion






    /// <summary>
    /// 計時結束離開副本
    /// </summary>
    public void TimeToLeave()
    {
        // Any running battle is ended as a give-up loss before the prompt. ExitDungeon is passed
        // for both callback slots of the prompt.
        if (MonoSingleton<BattleSys>.Inst.IsInBattle)
        {
            MonoSingleton<BattleSys>.Inst.SetBattleResult(EBattleResult.Lose, EBattleEndKind.GiveUp);
        }

        string text = GText.Get(20699);
        GMessage.Inst.ShowMessageTimeWaitByOneBtn(GText.Get(20637), GText.Get(20621), 0, 15, ExitDungeon, 0, ExitDungeon, 0, text, string.Empty, TextAnchor.MiddleCenter);
    }

    /// <summary>
    /// 死亡離開副本
    /// </summary>
    public void DeadToLevae()
    {
        string text = GText.Get(20699);
        GMessage.Inst.ShowMessageTimeWaitByOneBtn(GText.Get(20637), GText.Get(20618), 0, 15, ExitDungeon, 0, ExitDungeon, 0, text, string.Empty, TextAnchor.MiddleCenter);
    }


    // 將在隊伍中加入離開副本訊息
    public void QueryExitDungeon()
    {
        string Tiele = GText.Get(20699);
        // Only the one callback slot given ExitDungeon leaves the dungeon. The others are null.
        GMessage.Inst.ShowMessageBox(Tiele, GText.Get(21169), null, 0, null, 0, string.Empty, ExitDungeon, 0, Tiele, TextAnchor.MiddleCenter);
    }

    //檢查副本次數根欄位
    public bool CheckTime()
    {
        // True while LimitTimes minus the slot-1 count for the dungeon's LimitTimesIndex is
        // positive. LimitTimes 3 with 3 used gives false.
        sDungeon mPointDungeon = GData.Inst.GetDungeon(mDungeonID);

        if ((mPointDungeon.LimitTimes - GPlayerData.Inst.GetStageAttack(mPointDungeon.LimitTimesIndex, 1)) > 0)
            return true;

        return false;
    }

    //檢查副本次數
    public byte GetDungeonTodayTime(uint DungionID)
    {
        // An ID of 0 is treated as a dungeon that was not found. Otherwise the result is the
        // slot-1 and slot-2 counts added together.
        sDungeon mPointDungeon = GData.Inst.GetDungeon(DungionID);
        if (mPointDungeon.ID == 0)
        {
            D.log("查無此副本");
            return 0;
        }
        else
        {
            return (byte)(GPlayerData.Inst.GetStageAttack(mPointDungeon.LimitTimesIndex, 1) + GPlayerData.Inst.GetStageAttack(mPointDungeon.LimitTimesIndex, 2));
        }
    }

    //檢查副本次數，等級，根UI一致
    public bool CheckDungeonCanHit(EDungeonKind kind)
    {
        // The treasure kinds refresh their open times first, and then any of the four being open
        // with time left is enough. Continuous and any other kind fall to the default and return
        // false.
        switch (kind)
        {
            case EDungeonKind.Normal:
                return CheckList(mDungeonDate);
            case EDungeonKind.Warrior:
                return CheckList(mWarriorDate);
            case EDungeonKind.Self:
                return CheckList(mSelfDate);
            case EDungeonKind.Money:
            case EDungeonKind.Exp:
            case EDungeonKind.Reward:
            case EDungeonKind.Card:
                TreasureSys.Inst.RefreshActTime(); //刷新開啟時間

                if (CheckTreasure(EDungeonKind.Money) || CheckTreasure(EDungeonKind.Exp) || CheckTreasure(EDungeonKind.Reward) || CheckTreasure(EDungeonKind.Card))
                    return true;
                break;
            default:
                D.log("無此種副本種類");
                return false;
        }
        return false;
    }

    /// <summary>
    /// True at the first dungeon whose level the player has reached and which still has tries left.
    /// </summary>
    private bool CheckList(List<uint> list)
    {
        for (int i = 0; i < list.Count; i++)
        {
            sDungeon mPointDungeon = GData.Inst.GetDungeon(list[i]);

            if (mPointDungeon.Level > GPlayerData.Inst.Lv)
                continue;

            if (mPointDungeon.LimitTimes - GPlayerData.Inst.GetStageAttack(mPointDungeon.LimitTimesIndex, 1) > 0)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// A treasure counts only when it exists, is open and has surplus time above zero.
    /// </summary>
    private bool CheckTreasure(EDungeonKind kind)
    {
        Treasure t = TreasureSys.Inst.GetTreasure(kind);

        if (t == null)
            return false;

        if (t.OpenAct)
        {
            if (t.GetSurplusTime() > 0)
                return true;
        }

        return false;
    }
    #endregion



    #region 總傳送區


    /// <summary>
    /// The id must be pushed before SendMsg. This sends the current dungeon again, while
    /// SendDungeonSocket sends the queued one.
    /// </summary>
    public void SendWarriorAgainSocket()
    {
        TPacket.PushDWord(mDungeonID);
        GSocket.SendMsg(19, 1, true);
    }

    public void SendDungeonSocket()
    {
        if (DungeonTemp == 0)
            return;

        TPacket.PushDWord(DungeonTemp);
        GSocket.SendMsg(19, 1, true);
    }

    /// <summary>
    /// Signature used as the message box callback. The battle setup is cleared before the exit
    /// message is sent.
    /// </summary>
    public void ExitDungeon(GameObject obj, int t)
    {
        MonoSingleton<BattleSys>.Inst.ClearInitBattle();
        ExitDungeon();
    }

    //離開副本
    public void ExitDungeon()
    {
        D.log("ExitDungeon");
        GSocket.SendMsg(19, 2, true);
    }
    #endregion

    #endregion




    /// <summary>
    /// Each UI is refreshed only when it can be fetched and is visible.
    /// </summary>
    void IWatcher<sFixPlayerNotify>.OnStateChange(sFixPlayerNotify state)
    {
        UI048_Dungeon DungeonUI;
        if (MonoSingleton<UGUIManager>.Inst.TryGetUI<UI048_Dungeon>(48, out DungeonUI))
            if (MonoSingleton<UGUIManager>.Inst.IsUIVisible(48))
                DungeonUI.Refresh();

        UI060_Treasure TreasureUI;
        if (MonoSingleton<UGUIManager>.Inst.TryGetUI<UI060_Treasure>(60, out TreasureUI))
            if (MonoSingleton<UGUIManager>.Inst.IsUIVisible(60))
                TreasureUI.Refresh();
    }
}
