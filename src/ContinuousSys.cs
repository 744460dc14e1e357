/*
 * Builds continuous-stage data from dungeon table rows, groups it by Group number, and sends the
 * requests to challenge, sweep or reset those stages. ContinuousSys.Init first fills
 * mContinuousDic through DateInit, wrapping each dungeon in a Continuous and dropping rows whose
 * kind is not continuous. It then asks for all five group counters and copies the reply into the
 * matching ContinuousGroup. Each stage decides whether it is available from the player's level and
 * flags; a pass flag marks a stage as done, and buying a reset clears every pass flag of a group
 * so its stages can be challenged again.
 */
using System.Collections.Generic;
using MyIails;
using eUIType = EUINum;

//-【单个连续关卡-关卡数据】----------------------
public class Continuous
{
    //- Dungeon.csv 从表格中取出来的数据
    public uint DungeonID;            // 副本ID
    public EDungeonKind Kind;         // 副本类型
    public byte Group;               // 关卡组
    public byte StageNum;             // 【行会副本 工会副本等等等 不属于连续关卡的 相同类型副本中 每个关卡的地图ID】
    public uint TitleNameNum;         // 【行会副本 工会副本等等等 不属于连续关卡的 本关卡名称】
    public uint ContentNum;           // 【行会副本 工会副本等等等 不属于连续关卡的 本关卡简介】
    public uint GroupNameNum;         // 【行会副本 工会副本等等等 不属于连续关卡的 所有关卡名称】
    public ushort ModelID;            // 章节页面人物ID
    public int BattleStage;          // 战斗关卡
    public int NextContinuousNum;    // 后续关卡【顺序必须从 1 往后排】
    public ushort PassPrize;         // 通关奖励
    public ushort LimitLv;           // 等级限制
    public byte LimitTimes;          // 挑战次数
    public ushort LimitTimesIndex;    // 存值索引
    public ESpecialStintKind SpecialStintKind;       //查询词条类型  
    public byte SpecialStintValue;    //查询类型数值
    public ushort OpenFlag;           // 开放的旗标
    public ushort PassFlag;           //  通关旗标
    public ushort FinishFlag;        //  完成度的旗标【没办法区分0星 1星 2星】
    public uint NoOpenFlagMsgNum;    // 锁住的信息 
    public ushort AreaFlag;           // 区域开放旗标
    public byte OsVerion;             // 用来确认版本的
    public EUISell UISellNum;         // 关卡购买类型

    public bool OsVerionPass;

    /// <summary>
    /// Non-continuous rows leave DungeonID at 0 and every other field at its default, which
    /// DateInit uses to skip them. WarriorKind packs group and stage: 23 gives Group 2 and StageNum
    /// 3.
    /// </summary>
    public Continuous(sDungeon date)
    {
        if (date.Kind != EDungeonKind.Continuous)
        {
            DungeonID = 0;
            return;
        }
        DungeonID = date.ID;
        Kind = date.Kind;
        Group = (byte)(date.WarriorKind / 10);
        StageNum = (byte)(date.WarriorKind % 10);
        TitleNameNum = date.Name;
        ContentNum = date.Contents;
        GroupNameNum = date.WarriorName;
        ModelID = (ushort)(date.ModelID);
        BattleStage = date.PosX;
        // Any non-zero value marks a following stage for haveNextChallenge.
        NextContinuousNum = date.PosY;
        PassPrize = date.PassPrize;
        LimitLv = date.Level;
        LimitTimes = date.LimitTimes;
        LimitTimesIndex = date.LimitTimesIndex;
        SpecialStintKind = date.SpecialStintKind;
        SpecialStintValue = date.SpecialStintValue;
        OpenFlag = date.OpenFlag;
        PassFlag = date.PassStarFlag;
        FinishFlag = date.TwoStarFlag;
        NoOpenFlagMsgNum = date.TwoStarName;
        AreaFlag = date.ThreeStarFlag;
        OsVerion = date.OsVerion;
        // FixedPrize is reused as the sell type for buying a reset of this stage's group.
        UISellNum = (EUISell)date.FixedPrize;
    }

    public string TitleName
    {
        get { return (GText.Get(TitleNameNum)); }
    }

    public string Content
    {
        get { return (GText.Get(ContentNum)); }
    }

    public string GroupName
    {
        get { return (GText.Get(GroupNameNum)); }
    }

    public string NoOpenFlagMsg
    {
        get { return (GText.Get(NoOpenFlagMsgNum)); }
    }

    // 是否存在属性关卡
    public bool NoOnePassSpecialKind()
    {
        bool was = false;
        if (SpecialStintKind == ESpecialStintKind.None)
        {
            return was;
        }

        sBattlePosAy BattlePosAy = Singleton<GPlayerData>.Inst.GetFormation(Singleton<GPlayerData>.Inst.GetNowTeam());

        for (int i = 1; i < BattlePosAy.batMan.Length; i++)   //-【【从1开始 以前老官领的那个是没算在里面的】】 看了看 英雄表里 没有0这个英雄
        {
            if (BattlePosAy.batMan[i].WIdx == byte.MaxValue)   //-【【255 表示 这个英雄为空站位】】
            {
                continue;
            }

            sWarriorType WarriorType = Singleton<GData>.Inst.GetWarriorData(Singleton<GPlayerData>.Inst.GetWarrior(BattlePosAy.batMan[i].WIdx).ID);

            was = GFunction.CheckSpecialKind(WarriorType, SpecialStintKind, SpecialStintValue);
            if (was)
            {
                return was;
            }
        }

        return was;
    }

    // 根据战斗获取敌人的头像
    public UnityEngine.Sprite[] GetEnemyHeadIcon()
    {
        // Builds one head sprite per non-empty NPC slot of the battle stage, in slot order.
        List<UnityEngine.Sprite> TempList = new List<UnityEngine.Sprite>();

        sStageNpc[] TempBattleAy = Singleton<GData>.Inst.GetBattleStageType((ushort)BattleStage).NpcAy;
        for (int i = 0; i < TempBattleAy.Length; i++)
        {
            if (TempBattleAy[i].ID == 0)
            {
                continue;
            }

            sNpcBasic NpcData = Singleton<GData>.Inst.GetNpcBasicData(TempBattleAy[i].ID);
            // Icon numbers are zero-padded to four digits, e.g. 37 becomes H_0037.
            string EnemyHead = string.Format("H_{0:0000}", Singleton<GData>.Inst.GetSimpleAppearanceData(NpcData.ModelAppear).HeadIcon);
            TempList.Add(MonoSingleton<UGUIManager>.Inst.GetSprite(EnemyHead));
        }
        return TempList.ToArray();
    }

    /// <summary>
    /// A zero area flag means the stage has no area requirement.
    /// </summary>
    public bool CheckAreaFlag()
    {
        if (AreaFlag != 0)
        {
            return Singleton<GPlayerData>.Inst.CheckFlagAy(AreaFlag);
        }
        return true;
    }

    public bool CheckOpenFlag()
    {
        if (OpenFlag == 0)
        {
            return true;
        }

        return Singleton<GPlayerData>.Inst.CheckFlagAy(OpenFlag);
    }

    /// <summary>
    /// Unlike the open and area flags, a zero pass flag is still looked up.
    /// </summary>
    public bool CheckPassFlag()
    {
        return Singleton<GPlayerData>.Inst.CheckFlagAy(PassFlag);
    }

    public bool CheckChallenge()
    {
        // A stage can be challenged when the level is reached, it is opened, its area is opened
        // and it is not yet passed. A passed stage becomes available again only after its pass
        // flag is deleted.
        if (Singleton<GPlayerData>.Inst.Lv >= LimitLv && CheckOpenFlag() && CheckAreaFlag() && !CheckPassFlag())
        {
            return true;
        }
        return false;
    }
}

//-【关卡组-连续】-----------------------------
public class ContinuousGroup
{
    public byte GroupID;
    public List<Continuous> ContinuousList;//【此组的连续关卡】   //-【就是列表显示】

    /// <summary>
    /// Filled by CountCallback or by ContinuousSys.AllCountCallback. It stays at default zeros
    /// until a reply arrives, so SurplusTime reads 0 before that.
    /// </summary>
    private sRoleCountInfo RoleCount;
    private ERoleCount mCountIndx;

    public ContinuousGroup(byte groupID)
    {
        GroupID = groupID;
        ContinuousList = new List<Continuous>();
        SetCountIndex();
    }

    public byte SurplusTime
    {
        get { return GetSurplusTime(); }
    }

    public bool AreaOpen
    {
        get { return GetAreaOpen(); }
    }

    public string GroupName
    {
        get { return GetGroupName(); }
    }

    public ERoleCount CountIndx
    {
        get { return mCountIndx; }
    }

    /// <summary>
    /// First and last depend on list order, which follows insertion until ListSort orders the
    /// stages by StageNum.
    /// </summary>
    public ushort FinalFinishFlag
    {
        get
        {
            if (ContinuousList.Count != 0)
            {
                return ContinuousList[ContinuousList.Count - 1].FinishFlag;
            }
            return 0;
        }
    }

    public uint FirstDungeonID
    {
        get
        {
            if (ContinuousList.Count != 0)
            {
                return ContinuousList[0].DungeonID;
            }
            return 0;
        }
    }

    // 将表格数据 排好顺序
    public void ListSort()
    {
        ContinuousList.Sort(ContinuousSrot);
    }

    /// <summary>
    /// Sorts ascending by StageNum. Equal numbers compare as 0, and List.Sort is not stable, so
    /// their relative order can change.
    /// </summary>
    int ContinuousSrot(Continuous a, Continuous b)
    {
        if (a.StageNum > b.StageNum)
        {
            return 1;
        }
        else if (a.StageNum < b.StageNum)
        {
            return -1;
        }
        return 0;
    }

    private void SetCountIndex()
    {
        // Groups 1 to 5 map to their own counter; any other ID keeps the enum's default value.
        switch (GroupID)
        {
            case 1:
                mCountIndx = ERoleCount.ContinueStage;
                break;
            case 2:
                mCountIndx = ERoleCount.ContinueStage2;
                break;
            case 3:
                mCountIndx = ERoleCount.ContinueStage3;
                break;
            case 4:
                mCountIndx = ERoleCount.ContinueStage4;
                break;
            case 5:
                mCountIndx = ERoleCount.ContinueStage5;
                break;
        }
    }

    // 清除所有Flag
    public void DelAllPassFlag()
    {
        // Deleting every pass flag is what a purchased reset does, and it lets CheckChallenge
        // accept the stages again.
        for (int i = 0; i < ContinuousList.Count; i++)
        {
            Singleton<GPlayerData>.Inst.DelFlag(ContinuousList[i].PassFlag);
        }
    }

    // 设置所有的Flag
    public void AddAllPassFlag()
    {
        for (int i = 0; i < ContinuousList.Count; i++)
        {
            Singleton<GPlayerData>.Inst.AddFlag(ContinuousList[i].PassFlag);
        }
    }

    //- C->S    --获取次数-------------------------
    public void GetRoleCount()
    {
        Singleton<RoleCountSys>.Inst.Send_RoleCountInfo((byte)mCountIndx, CountCallback);
    }

    void CountCallback(bool success, System.Collections.Generic.Dictionary<byte, sRoleCountInfo> infoAy)
    {
        if (!success)
        {
            return;
        }

        // Keeps only this group's entry; a reply without it leaves RoleCount unchanged.
        if (infoAy.ContainsKey((byte)mCountIndx))
        {
            RoleCount = infoAy[(byte)mCountIndx];
        }
    }

    public void SetRoleCountInfo(sRoleCountInfo info)
    {
        RoleCount = info;
    }
    //-  C->S   ------------------

    //【检查最后通关旗标】
    public bool CheckFinishFlag()
    {
        if (FinalFinishFlag == 0)
        {
            return false;
        }

        return Singleton<GPlayerData>.Inst.CheckFlagAy(FinalFinishFlag);
    }

    //【确认区域开放】
    private bool GetAreaOpen()
    {
        if (ContinuousList.Count == 0)
        {
            return false;
        }

        return ContinuousList[0].CheckAreaFlag();
    }

    //【获取组名】
    private string GetGroupName()
    {
        if (ContinuousList.Count == 0)
        {
            return string.Empty;
        }

        return ContinuousList[0].GroupName;
    }

    // 获取剩余挑战时间
    private byte GetSurplusTime()
    {
        // Remaining challenges, e.g. Max 3 and Now 1 gives 2.
        return (byte)(RoleCount.Max - RoleCount.Now);
    }

    //-【确认这个组是否可以挑战】---------------------
    public bool CheckListCanChallenge()
    {
        for (int i = 0; i < ContinuousList.Count; i++)
        {
            if (ContinuousList[i].CheckChallenge())
            {
                return true;
            }
        }

        return false;
    }

    //【取得该组里第几个关卡的Continuous数据】
    public Continuous GetStageContinuous(byte StageNum)
    {
        for (int i = 0; i < ContinuousList.Count; i++)
        {
            if (ContinuousList[i].StageNum == StageNum)
            {
                return ContinuousList[i];
            }
        }

        return null;
    }

    //【逐个排查该组各关卡 并返回 当前关卡】
    public Continuous GetNowContinuous()    //【返回的是 招到的第一个还没有通过的章节】
    {
        // Returns the first stage without its pass flag; when every stage is passed it returns the
        // last one.
        for (int i = 0; i < ContinuousList.Count; i++)
        {
            if (!ContinuousList[i].CheckPassFlag())
            {
                return ContinuousList[i];
            }
        }

        return ContinuousList[ContinuousList.Count - 1];
    }

    //【获取本关卡的UISellType】
    public EUISell GetUISell()
    {
        if (ContinuousList.Count == 0)
        {
            return EUISell.None;
        }
        return ContinuousList[0].UISellNum;
    }
}

//-【连续关卡系统】------------------------------
public class ContinuousSys : Singleton<ContinuousSys>, IWatcher<sFixPlayerNotify>
{
    private Dictionary<ushort, ContinuousGroup> mContinuousDic;

    public ContinuousSys()
    {

    }

    void IWatcher<sFixPlayerNotify>.OnStateChange(sFixPlayerNotify state)
    {
        // On a fixed-player notification the treasure screen is refreshed only if it exists and is
        // visible.
        UI060_Treasure UI;
        if (MonoSingleton<UGUIManager>.Inst.TryGetUI<UI060_Treasure>((int)eUIType.UI060_Treasure, out UI))
        {
            if (MonoSingleton<UGUIManager>.Inst.IsUIVisible((int)eUIType.UI060_Treasure))
            {
                UI.Refresh();
            }
        }
    }

    //- Set
    public Dictionary<ushort, ContinuousGroup> ContinuousDic
    {
        get { return mContinuousDic; }
    }

    public bool haveNextChallenge
    {
        get
        {
            // Uses the group and stage remembered by SendChallengeContiuous, where a group of 0
            // means nothing has been challenged yet. The result is true only when that stage names
            // a following stage.
            if (ChallengeGroupTemp == 0)
            {
                return false;
            }

            Continuous con = mContinuousDic[ChallengeGroupTemp].GetStageContinuous(StageNumTemp);
            if (con == null)
            {
                return false;
            }

            return (con.NextContinuousNum != 0);
        }
    }

    //-【Init】-------------------------------------
    protected override void Init()
    {
        mContinuousDic = new Dictionary<ushort, ContinuousGroup>();

        // Groups must exist before the counter request so AllCountCallback has groups to copy
        // into; groups added later are not filled by that reply.
        DateInit();
        GetAllRoleCount();
    }

    public void DateInit()
    {
        List<Continuous> ContinuousList = new List<Continuous>();
        { // 先取得 该章节的 连续关卡数据
            Continuous ContinuousDate;
            // The dungeon IDs come from DungeonSys. Each row passes through the Continuous
            // constructor, which marks non-continuous rows with DungeonID 0.
            for (int i = 0; i < MonoSingleton<DungeonSys>.Inst.Continuous.Count; i++)
            {
                ContinuousDate = new Continuous(Singleton<GData>.Inst.GetDungeon(MonoSingleton<DungeonSys>.Inst.Continuous[i]));
                if (ContinuousDate.DungeonID != 0)
                {
                    ContinuousList.Add(ContinuousDate);
                }
            }
        }

        // 将连续关卡分组
        for (int i = 0; i < ContinuousList.Count; i++)
        {
            // A group is created the first time a stage with its Group number appears; the
            // dictionary key is that same number widened to ushort.
            if (mContinuousDic.ContainsKey(ContinuousList[i].Group))
            {
                mContinuousDic[ContinuousList[i].Group].ContinuousList.Add(ContinuousList[i]);
            }
            else
            {
                ContinuousGroup Groupn = new ContinuousGroup(ContinuousList[i].Group);
                mContinuousDic.Add(Groupn.GroupID, Groupn);
                mContinuousDic[ContinuousList[i].Group].ContinuousList.Add(ContinuousList[i]);
            }
        }
    }

    public void GetAllRoleCount()
    {
        byte[] Indx = new byte[]
        {
            (byte)ERoleCount.ContinueStage,
            (byte)ERoleCount.ContinueStage2,
            (byte)ERoleCount.ContinueStage3,
            (byte)ERoleCount.ContinueStage4,
            (byte)ERoleCount.ContinueStage5
        };
        Singleton<RoleCountSys>.Inst.Send_RoleCountInfo(Indx, AllCountCallback);
    }

    public ContinuousGroup GetContinuousGroup(ushort groupId)
    {
        if (mContinuousDic.ContainsKey(groupId))
        {
            return mContinuousDic[groupId];
        }

        return null;
    }

    void AllCountCallback(bool success, System.Collections.Generic.Dictionary<byte, sRoleCountInfo> infoAy)
    {
        if (!success)
        {
            return;
        }

        // 复制次数信息给全局 以便之后读取时可以直接赋值
        foreach (ContinuousGroup group in mContinuousDic.Values)
        {
            // One request covers all five groups, and each group takes only the entry for its own
            // counter index.
            if (infoAy.ContainsKey((byte)group.CountIndx))
            {
                group.SetRoleCountInfo(infoAy[(byte)group.CountIndx]);
            }
        }
    }

    // 小红点
    public bool CanChallengeRedDot()
    {
        // True when any stage in any group passes CheckChallenge.
        foreach (ContinuousGroup group in mContinuousDic.Values)
        {
            if (group.CheckListCanChallenge())
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Hold the group and sell type between SendResetTimeSocket and the purchase callbacks; a
    /// second call made before the reply overwrites them.
    /// </summary>
    ushort BuyGroupIDTemp;
    EUISell BuyUIsellTemp;
    #region  -【单个连关关卡点击挑战后 要确认这个连关组里 玩家挑战到第几个章节了 并与挑战的章节比较】----------
    private byte ChallengeGroupTemp = 0;      // 记下挑战的连续关卡属于哪个组别 没有就是0
    private byte StageNumTemp = 0;            // 记下挑战的连续关卡属于哪个章节编号 没有就是0

    // 检查后续关卡的合法性
    public void SendNextChallenge()
    {
        if (haveNextChallenge == false)
        {
            return;
        }

        // 没有通通关旗标 【领取】---
        SendChallengeContiuous(mContinuousDic[ChallengeGroupTemp].GetNowContinuous());
    }
    #endregion

    //- C->S ------------------------------------------------
    public void SendChallengeContiuous(Continuous ContinuousDate)   //--------挑战连续关卡请求
    {
        // Remembered for haveNextChallenge and SendNextChallenge.
        ChallengeGroupTemp = ContinuousDate.Group;
        StageNumTemp = ContinuousDate.StageNum;

        // The dungeon ID is pushed into the packet buffer before the request is sent.
        TPacket.PushDWord(ContinuousDate.DungeonID);
        GSocket.SendMsg((byte)Command.Dungeon, (byte)DungeonCmd.Request);
    }

    public void SendCleanContiuous(uint DungeonID)    //---扫荡连续关卡请求
    {
        TPacket.PushDWord(DungeonID);
        GSocket.SendMsg((byte)Command.Dungeon, (byte)DungeonCmd.ClearRequest);
    }

    public void SendResetTimeSocket(EUISell UISellNum, ushort GroupID)
    {
        BuyGroupIDTemp = GroupID;
        BuyUIsellTemp = UISellNum;

        // Queries the current price first; ResetTimeMsgBox shows it and offers the purchase.
        Singleton<UIConsumeSys>.Inst.Send_UIQuery(UISellNum, ResetTimeMsgBox);
    }

    void ResetTimeMsgBox(bool success, EUISell[] id)
    {
        if (!success)
        {
            return;
        }
        // Only the first queried sell type is priced, which matches the single type sent by
        // SendResetTimeSocket.
        uint Consume = Singleton<UIConsumeSys>.Inst.GetUIConsumerNextPrice(id[0]);
        // BuyTime is the confirm handler and receives BuyGroupIDTemp as its number argument.
        Singleton<GMessage>.Inst.ShowMessageBox(GText.Get(28127), string.Format(GText.Get(28128), Consume), null, 0, null, 0, GText.Get(20002), BuyTime, BuyGroupIDTemp, GText.Get(21557));
    }
    
    void BuyTime(UnityEngine.GameObject Obj, int GroupId)   //-----------重置第N组连续关卡挑战时间
    {
        // The group ID travels with the consume request so the reply can say which group to reset.
        Singleton<UIConsumeSys>.Inst.Send_UIConsume(BuyUIsellTemp, ClearFlagAndUpdateUI, (ushort)GroupId);
    }

    #region  ---【购买次数请求回应】----------
    void ClearFlagAndUpdateUI(bool success, EUISell id)
    {
        if (!success)
        {
            return;
        }
        // The group is read back from the consume system rather than from BuyGroupIDTemp, and then
        // all of its pass flags are cleared.
        ushort Groupid = Singleton<UIConsumeSys>.Inst.GetUIConsumerUniversal(id);
        GetContinuousGroup(Groupid).DelAllPassFlag();

        UI060_Treasure UI;
        if (MonoSingleton<UGUIManager>.Inst.TryGetUI<UI060_Treasure>((int)eUIType.UI060_Treasure, out UI))
        {
            // Only a visible treasure screen is refreshed, so the reset stages show as available
            // again.
            if (MonoSingleton<UGUIManager>.Inst.IsUIVisible((int)eUIType.UI060_Treasure))
            {
                UI.Refresh();
            }
        }
    }
    #endregion
}
