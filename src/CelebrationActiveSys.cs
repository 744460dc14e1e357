/*
 * Keeps the state behind celebration panel 88. Each load rebuilds a dictionary of open
 * celebrations from config data and asks the server for each one's live data. Once every reply of
 * that round is counted, it sorts the panel list, opens the panel if the load came from OpenUI,
 * and sets the main screen's red dot. Per-type UI data objects, picked by ToggleActUIData, turn an
 * ActiveData into a display state that is written back into the dictionary. Server replies and
 * player notifications re-run UpdateAllData and UpdateUI, which redraw only while the panel is
 * visible.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;
using MyIails;


//取得對應好康活動UI，好康活動UI基底設定
public partial class CelebrationActiveSys : Singleton<CelebrationActiveSys>, IWatcher<sFixPlayerNotify>
{
    #region 初始參數設定
    //所有參數更新完成才可填入途列排序
    bool ArenaPlacesCountUpdate = true;
    /// <summary>
    /// Panel number used both for the visibility checks and for the component lookup of the
    /// celebration panel; every refresh that draws is gated on IsUIVisible with this number.
    /// </summary>
    private const int UINum = 88;
    //--------------所有好康活動資料
    /// <summary>
    /// [好康活動編號]活動資訊 --- 儲存所有資訊26筆
    /// </summary>
    public Dictionary<byte, ActiveData> mActiveDataDic = new Dictionary<byte, ActiveData>();
    /// <summary>
    /// 當前選取的好康編號
    /// </summary>
    public byte NowCelID, BeforeCelID;
    /// <summary>
    /// 開啟好康
    /// </summary>
    private bool ActiveDataListInit = false;
    /// <summary>
    /// 好康活動資料内容 --- 有開啟的好康編號  進入途列編號 17筆
    /// </summary>
    public List<byte> mActiveDataList = new List<byte>();
    /// <summary>
    /// Set by OpenUI and consumed by NextUI088, so only the load started by OpenUI opens the panel;
    /// loads started elsewhere only refresh data.
    /// </summary>
    public bool bFirstOpen = false;
    /// <summary>
    /// Celebration to select when the panel opens; NextUI088 opens the default page when it is 0
    /// and otherwise passes it as a byte to NextPage.
    /// </summary>
    CelID SelectID;
    /// <summary>
    /// 當前拖拉區的活動ID
    /// </summary>
    public int GetActDragKind;
    /// <summary>
    /// 活動UI類別
    /// </summary>
    ActUIDataBase mDataKind;
    /// <summary>
    /// 目前正在進行的常駐活動
    /// </summary>
    ActUIDataBase NowActUI;
    /// <summary>
    /// 目前橫軸列索引
    /// </summary>
    public int HorizontalNowIdx = 0;
    /// <summary>
    /// 按鈕觸發的委託
    /// </summary>
    UIDragButton uintButton;
    /// <summary>
    /// 比武場名次
    /// </summary>
    public ushort ArenaPlacesCount;

    /// <summary>
    /// loadedCount counts replies received in the current round and totalCount is the number of
    /// requests sent. loadRound tags each round, so replies from an older LoadData call are not
    /// counted toward a newer one.
    /// </summary>
    private int loadedCount;
    private int totalCount;
    private int loadRound;

    private List<ActDragVertical> VerticalRewardAy = new List<ActDragVertical>();
    private List<ActDragHorizontal> HorizontalAy = new List<ActDragHorizontal>();
    #endregion

    #region [老皮類]活動UI
    //--- 等級達到預定 好康
    public LevelPrizeUIData mLevelPrizeUIData = new LevelPrizeUIData();
    //--- 簽到領取獎勵 好康
    public SignInPrizeUIData mSignInPrizeUIData = new SignInPrizeUIData();
    //--- 史萊姆成長計畫
    public GrowUpPlanUIData mGrowUpPlanUIData = new GrowUpPlanUIData();
    //--- 七日樂活
    public SevenStarUIData mSevenStarUIData = new SevenStarUIData();
    //--- VIP限定禮包 好康
    public VipPrizeUIData mVipPrizeUIData = new VipPrizeUIData();
    //--- 月卡
    public MonthCardUIData mMonthCardUIData = new MonthCardUIData();
    //--- 時間限定  史萊姆流星雨 好康
    public LevelLimitedUIData mLevelLimitedUIData = new LevelLimitedUIData();
    #endregion

    #region 活動最新版
    //---獨立式隨身扭蛋鈔活動
    public CountTypeOneUIData mCountTypeOneUIData = new CountTypeOneUIData();
    //---獨立式次數活動
    public CountTypeTwoUIData mCountTypeTwoUIData = new CountTypeTwoUIData();
    //---紅點月卡
    public CountTypeThreeUIData mCountTypeThreeUIData = new CountTypeThreeUIData();
    //---新史萊姆流星雨
    public CountTypeFourUIData mCountTypeFourUIData = new CountTypeFourUIData();
    //---畫質扭蛋
    public CountTypeFiveUIData mCountTypeFiveUIData = new CountTypeFiveUIData();
    //---70級通行證
    public ArchTypeOneUIData mArchTypeOneUIData = new ArchTypeOneUIData();
    //---獨立活動紅點
    public ArchTypeTwoUIData mArchTypeTwoUIData = new ArchTypeTwoUIData();
    //---單日活動進度獎勵-重複次數
    public ArchTypeThreeUIData mArchTypeThreeUIData = new ArchTypeThreeUIData();
    //---宿舍簡易模式
    public ArchTypeFourUIData mArchTypeFourUIData = new ArchTypeFourUIData();
    //---召喚無上限哥布林爆炸毛
    public ArchTypeFiveUIData mArchTypeFiveUIData = new ArchTypeFiveUIData();
    //--- 兌換小皮禮包
    public ExchangeUIData mExchangeUIData = new ExchangeUIData();
    #endregion
    #region IWatcher
    /// <summary>
    /// When the panel is hidden, any player notification triggers a full reload. When it is shown,
    /// only the listed celebration types refresh and redraw; a notification while another type is
    /// selected changes nothing.
    /// </summary>
    void IWatcher<sFixPlayerNotify>.OnStateChange(sFixPlayerNotify state)
    {
        if (!MonoSingleton<UGUIManager>.Inst.IsUIVisible(UINum))
        {
            InitData();
            return;
        }

        switch ((CelID)NowCelID)
        {
            case CelID.SignInPrize:
            case CelID.MonthCard:
            case CelID.CountType1: case CelID.CountType2: case CelID.CountType3: case CelID.CountType4: case CelID.CountType5:
            case CelID.ArchType1: case CelID.ArchType2: case CelID.ArchType3: case CelID.ArchType4: case CelID.ArchType5:
            case CelID.Exchange:
                UpdateAllData();
                UpdateUI();
                break;
        }
    }
    #endregion

    /// <summary>
    /// Caches the rank from the server and clears ArenaPlacesCountUpdate, so later
    /// CheckArchProgress calls read this cached rank instead of sending another query; Clear and
    /// OpenUI set the flag back, so each panel opening asks again.
    /// </summary>
    public void AnswerArenaPlacesCheck(UInt16 Type, UInt16 Rank)
    {
        ArenaPlacesCountUpdate = false;
        ArenaPlacesCount = Rank;

        D.warn(" 好康活動查詢比武場名次 " + Rank);
    }
    /// <summary>
    /// 獲取成就進度
    /// </summary>
    /// <param name="mArchType"></param>
    /// <param name="r1"></param>
    /// <param name="r2"></param>
    /// <returns></returns>
    public sArchFlag CheckArchProgress(ArchSys.EArchType mArchType, uint r1 = 0, uint r2 = 0)
    {
        // MapCheck, WarriorCard and any type without a case return the flag as created;
        // ArchProgress checks MapCheck by stage instead of by count.
        sArchFlag mArchFlag = new sArchFlag();
        switch (mArchType)
        {
            case ArchSys.EArchType.DynamicFlagCheck:
                mArchFlag.Count = Singleton<GPlayerData>.Inst.GetDynamicFlag((UInt16)r1).Status;
                break;
            case ArchSys.EArchType.LvCheck:
                mArchFlag.Count = Singleton<GPlayerData>.Inst.Lv;
                break;
            case ArchSys.EArchType.ArenaPlacesCheck:
                // The first call after a reset sends the rank query built by the two pushes and
                // returns without a count; only after AnswerArenaPlacesCheck has run does this
                // branch return the cached rank. ArchProgress and ArchProgressShow read
                // ArenaPlacesCount directly, so they see whatever rank is cached, and a rank of 0
                // never counts as met.
                if (Singleton<CelebrationActiveSys>.Inst.ArenaPlacesCountUpdate)
                {
                    TPacket.PushByte(0x02);
                    TPacket.PushWord(0x12);
                    GSocket.SendMsg(15, 101, true);
                }
                else
                {
                    mArchFlag.Count = Singleton<CelebrationActiveSys>.Inst.ArenaPlacesCount;
                }
                break;

            case ArchSys.EArchType.CoinBaseCheck:
                mArchFlag.Count = Singleton<GPlayerData>.Inst.Money;
                break;

            case ArchSys.EArchType.MapCheck:
                break;
            case ArchSys.EArchType.ArchCountCheck:
                //已通過成就數量
                mArchFlag.Count = Singleton<ArchSys>.Inst.GetArchTotal();
                break;
            case ArchSys.EArchType.RoleSaveCheck:
                
                // r1 selects which role-count query to send (1, 2 or 3) and is also stored as
                // RoleCountType; r2 is the key looked up in the reply dictionary. Any other r1
                // sends nothing.
                byte RoleCountType = GUtil.ToByte(r1);
                byte RoleKindCount = GUtil.ToByte(r2);
                switch (r1)
                {
                    // The counts are written inside the reply callbacks, not before return, so the
                    // flag returned below can carry them only if the callback has already run; a
                    // failed reply or a missing key leaves them untouched.
                    case 1:
                        //5次加成檢查
                        Singleton<RoleCountSys>.Inst.Send_RoleCountInfo(RoleKindCount, (bool success, Dictionary<byte, sRoleCountInfo> infoAy) =>
                        {
                            sRoleCountInfo info;
                            if (success && infoAy.TryGetValue(RoleKindCount, out info))
                            {
                                mArchFlag.Count = info.Now;
                                mArchFlag.RoleCountType = RoleCountType;
                                mArchFlag.CountMax = info.Max;

                                D.warn("CheckArchProgress取得成就次數RoleCount: " + mArchFlag.Count + " 最高次數: " + mArchFlag.CountMax);
                            }
                        });
                        break;
                    case 2:
                        Singleton<RoleCountSys>.Inst.Send_RoleWordCountInfo(RoleKindCount, (bool success, Dictionary<byte, sRoleWordCountInfo> infoAy) =>
                        {
                            sRoleWordCountInfo info;
                            if (success && infoAy.TryGetValue(RoleKindCount, out info))
                            {
                                mArchFlag.Count = info.Now;
                                mArchFlag.RoleCountType = RoleCountType;

                                D.warn("CheckArchProgress取得成就次數RoleWordCount: " + mArchFlag.Count);
                            }
                        });
                        break;
                    case 3:
                        Singleton<RoleCountSys>.Inst.Send_RoleDWordCountInfo(RoleKindCount, (bool success, Dictionary<byte, sRoleDWordCountInfo> infoAy) =>
                        {
                            sRoleDWordCountInfo info;
                            if (success && infoAy.TryGetValue(RoleKindCount, out info))
                            {
                                mArchFlag.Count = info.Now;
                                mArchFlag.RoleCountType = RoleCountType;

                                D.warn("CheckArchProgress取得成就次數RoleDWordCount: " + mArchFlag.Count);
                            }
                        });
                        break;
                    default:
                        break;

                }

                break;
            case ArchSys.EArchType.EquipGrowLvCount:
                //指定強化等級 已達成的  總數
                mArchFlag.Count = GFunction.GetAboveGrowLvItemCount(GUtil.ToByte(r1));
                break;
            case ArchSys.EArchType.WarriorColorCount:
                //指定顏色夥伴總數 同色同達成等級或 花色同色同達成等級    
                mArchFlag.Count = Singleton<GPlayerData>.Inst.GetWarriorRarityCount(GUtil.ToByte(r1));
                break;
            case ArchSys.EArchType.WarriorOfficerCount:
                //取得指定星等等夥伴總數---r1:星級
                mArchFlag.Count = Singleton<GPlayerData>.Inst.GetWarriorOfficerCount(GUtil.ToByte(r1));
                break;
            case ArchSys.EArchType.WarriorRarityCount:
                //指定官階 達成的同色夥伴總數
                mArchFlag.Count = Singleton<GPlayerData>.Inst.GetWarriorRankCount(GUtil.ToByte(r1));
                break;
            case ArchSys.EArchType.WarriorLvCount:
                //指定等級的夥伴數量
                mArchFlag.Count = Singleton<GPlayerData>.Inst.GetWarriorLevelCount(GUtil.ToByte(r1));
                break;
            case ArchSys.EArchType.WarriorRankCount:
                //夥伴是否有此星等
                mArchFlag.Count = Singleton<GPlayerData>.Inst.GetWarriorStarCount(GUtil.ToByte(r1));
                break;
            case ArchSys.EArchType.EquipColorCount:
                //指定顏色裝備 已達成的  總數
                mArchFlag.Count = GFunction.GetAssignColorLvItemCount(GUtil.ToByte(r1));
                break;
            case ArchSys.EArchType.WarriorCard:
                break;
            case ArchSys.EArchType.FightTotal:
                //總戰力
                mArchFlag.Count = Singleton<GPlayerData>.Inst.GetTotalBattlePoint();
                break;
            case ArchSys.EArchType.EquipStartCount:
                //指定星等裝備總數
                mArchFlag.Count = GFunction.GetAssignRankItemCount(GUtil.ToByte(r1));
                break;
        }
        D.warn("CheckArchProgress 成就種類: " + mArchType.ToString() + " 取得成就次數:  " + mArchFlag.Count);
        return mArchFlag;
    }
    /// <summary>
    /// 獲取[成就]顯示進度值 
    /// </summary>
    /// <param name="mArchType"></param>
    /// <param name="Value1"></param>
    /// <param name="Value2"></param>
    /// <returns></returns>
    public string ArchProgressShow(ArchSys.EArchType mArchType, uint Value1, uint Value2)
    {
        string Result = string.Empty;
        switch (mArchType)
        {
            case ArchSys.EArchType.ArenaPlacesCheck:
                // Lower rank numbers pass. With Value1 = 10, a rank of 3 shows "1/1" and a rank of
                // 12 shows "0/1"; rank 0, meaning none known, also shows "0/1".
                Result = ArenaPlacesCount <= Value1 && ArenaPlacesCount > 0 ? "1/1" : "0/1";
                break;
            case ArchSys.EArchType.MapCheck:
                // Value1 is a stage id here, and progress is all or nothing.
                Result = Singleton<GPlayerData>.Inst.CheckStageAchieve((UInt16)Value1) ? "1/1" : "0/1";
                break;
            default:
                // Progress is capped at the target: with Value1 = 10 and Value2 = 14 the text is
                // filled with 10 and 10; with Value2 = 4 it is filled with 4 and 10.
                Result = string.Format(GText.Get(20146), Math.Min(Value1, Value2), Value1);
                break;
        }

        return Result;
    }
    /// <summary>
    /// 檢查成就是否成功
    /// </summary>
    /// <param name="mArchType"></param>
    /// <param name="Now"></param>
    /// <param name="Target"></param>
    /// <returns></returns>
    public bool ArchProgress(ArchSys.EArchType mArchType, sArchFlag Now, uint Target)
    {
        // Map and arena checks ignore Now and use Target as a stage id or a rank limit. Every
        // count type passes once Now.Count reaches Target (Count 5, Target 5 passes), and any
        // other type returns false.
        switch (mArchType)
        {
            case ArchSys.EArchType.MapCheck:
                //判斷地圖成就
                return Singleton<GPlayerData>.Inst.CheckStageAchieve((UInt16)Target);

            case ArchSys.EArchType.ArenaPlacesCheck:
                return ArenaPlacesCount <= Target && ArenaPlacesCount > 0;

            case ArchSys.EArchType.DynamicFlagCheck:
            case ArchSys.EArchType.LvCheck:
            case ArchSys.EArchType.CoinBaseCheck:
            case ArchSys.EArchType.ArchCountCheck:
            case ArchSys.EArchType.RoleSaveCheck:
            case ArchSys.EArchType.EquipGrowLvCount:
            case ArchSys.EArchType.WarriorColorCount:
            case ArchSys.EArchType.WarriorOfficerCount:
            case ArchSys.EArchType.WarriorRarityCount:
            case ArchSys.EArchType.WarriorLvCount:
            case ArchSys.EArchType.WarriorRankCount:
            case ArchSys.EArchType.EquipColorCount:
            case ArchSys.EArchType.WarriorCard:
            case ArchSys.EArchType.FightTotal:
            case ArchSys.EArchType.EquipStartCount:
                return Now.Count >= Target;
        }
        return false;
    }
    #region Port
    //獲取好康UI088
    public UI088_Celebration mUI088 { get { return MonoSingleton<UGUIManager>.Inst.GetUIComponent(UINum) as UI088_Celebration; } }
    /// <summary>
    /// 活動是否開啟
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public bool CeleOpen(byte celId)
    {
        // Looks up the config entry by ID and applies the same open test as the overload below.
        sCelebrationType type = Singleton<GData>.Inst.GetCelebrationData(celId);
      
        return CeleOpen(type);
    }
    public bool CeleOpen(sCelebrationType type)
    {
        // A config entry counts as open only when both its ID and its IsOpen flag are nonzero;
        // LoadData uses this to decide which entries enter the dictionary.
        if (type.ID == 0 || type.IsOpen == 0)
            return false;
       
        return true;
    }
    /// <summary>
    /// 好康活動中
    /// </summary>
    /// <returns></returns>
    public int GetActiveCount()
    {
        return mActiveDataList.Count;
    }
    /// <summary>
    /// 取的好康活動編號
    /// </summary>
    /// <param name="index"></param>
    /// <returns></returns>
    public byte GetActiveDataID(int index)
    {
        // An out-of-range index returns 0 instead of throwing.
        if (GUtil.CheckIndex(mActiveDataList, index))
        {
            return mActiveDataList[index];
        }
        return 0;
    }
    /// <summary>
    /// 取得該好康橫向索引值
    /// </summary>
    /// <param name="celID"></param>
    /// <returns></returns>
    public int GetActiveDataIdx(int celID)
    {
        int index = 0;
        // Scans the whole list and keeps the last match. An ID not in the list returns 0, the same
        // as an ID at the first position; the list holds no duplicates because ActiveDataListAdd
        // checks Contains.
        for (int i = 0; i < mActiveDataList.Count; i++)
        {
            if (mActiveDataList[i] == celID)
            {
                index = i;
            }
        }
        return index;
    }
    /// <summary>
    /// 查詢活動資料結果
    /// </summary>
    /// <param name="celID"></param>
    /// <returns></returns>
    public ActiveData GetActiveDataDicInfo(byte celID)
    {
        // Returns null for unknown IDs; UpdateCelebrationUnit relies on every ID in
        // mActiveDataList having an entry here.
        if (mActiveDataDic.ContainsKey(celID))
        {
            return mActiveDataDic[celID];
        }
        return null;
    }
    /// <summary>
    /// 好康ID取的五災好康ID
    /// </summary>
    /// <param name="celID"></param>
    /// <returns></returns>
    public UInt16 GetCelebrationByActID(byte celID)
    {
        // Maps a celebration id to the ActID value of the same activity, the kind of id
        // RecPlayActive and RecTakeActivePrize switch on; ids without a case give 0.
        UInt16 mCelebrationByActID = 0;
        switch ((CelID)celID)
        {
            case CelID.LevelPrize:
                mCelebrationByActID = (ushort)(ActID.LEVEL);
                break;
            //---新簽到
            case CelID.SignInPrize:
                mCelebrationByActID = (ushort)(ActID.SIGNIN);
                break;
            //---新成長計劃
            case CelID.GrowUpPlan:
                mCelebrationByActID = (ushort)(ActID.GROWPLAN);
                break;
            //---七日樂活
            case CelID.SevenStar:
                mCelebrationByActID = (ushort)(ActID.SEVENSTAR);
                break;
            //---VIP限定好康
            case CelID.VipPrize:
                mCelebrationByActID = (ushort)(ActID.VIP);
                break;
            //---月卡
            case CelID.MonthCard:
                mCelebrationByActID = (ushort)(ActID.MONTHCARD);
                break;
            //---時間限定
            case CelID.LevelLimited:
                mCelebrationByActID = (ushort)(ActID.LIMITDAY);
                break;
            //---獨立式次數活動 (隨身扭蛋鈔)
            case CelID.CountType1:
                mCelebrationByActID = (ushort)(ActID.RANDOMGACHA);
                break;
            //---獨立式次數活動
            case CelID.CountType2:
                mCelebrationByActID = (ushort)(ActID.NEWTRACK);
                break;
            //---月卡
            case CelID.CountType3:
                mCelebrationByActID = (ushort)(ActID.MONTHCARD2);
                break;
            //---獨立活動
            case CelID.CountType4:
                mCelebrationByActID = (ushort)(ActID.STARTHUNDER);
                break;
            //---畫質扭蛋
            case CelID.CountType5:
                mCelebrationByActID = (ushort)(ActID.GACHAORDINARY);
                break;
            //---通行證
            case CelID.ArchType1:
                mCelebrationByActID = (ushort)(ActID.PASS);
                break;
            //---獨立活動紅點
            case CelID.ArchType2:
                mCelebrationByActID = (ushort)(ActID.ACTRED);
                break;
            //---單日活動進度獎勵-重複次數
            case CelID.ArchType3:
                mCelebrationByActID = (ushort)(ActID.ACTLINGGOT);
                break;
            //---宿舍簡易模式
            case CelID.ArchType4:
                mCelebrationByActID = (ushort)(ActID.SIMPLEAPT);
                break;
            //---召喚無上限哥布林爆炸毛
            case CelID.ArchType5:
                mCelebrationByActID = (ushort)(ActID.BOOMCARD);
                break;
            case CelID.Exchange:
                mCelebrationByActID = (ushort)(ActID.EXCHANGE);
                break;
            default:
                mCelebrationByActID = 0;
                break;
        }
        return mCelebrationByActID;
    }
    #endregion

    #region OpenUI088
    protected override void Init()
    {
        // Registering here is what delivers sFixPlayerNotify to OnStateChange.
        Singleton<NotifyManager>.Inst.Register(this);
    }
    protected override void OnDestroyInst()
    {
        // Unregistering is skipped when the NotifyManager singleton no longer exists.
        if (Singleton<NotifyManager>.IsExist)
        {
            Singleton<NotifyManager>.Inst.UnRegister(this);
        }
    }

    /// <summary>
    /// 初始參數
    /// </summary>
    public void InitData()
    {
        // Starts the load as a coroutine, so callers return before any data is fetched; the panel
        // opens and the red dot updates only when LoadData finishes.
        CoroutineMgr.StartCoroutineEx(LoadData());
    }
    private System.Collections.IEnumerator LoadData()
    {
        D.warn("-------------------------  好康活動資料初始化");
        // The first yield defers all work to a later frame, which is why OpenUI can set SelectID
        // after calling InitData and NextUI088 still sees it.
        yield return null;
        // The dictionary is rebuilt from scratch each round, so entries keep no state from earlier
        // loads; a repeated ID in the config replaces the earlier entry.
        mActiveDataDic.Clear();
        List<sCelebrationType> recCelebration = new List<sCelebrationType>(Singleton<GData>.Inst.GetCelebrationDataDy.Values);
        for (int i = 0; i < recCelebration.Count; i++)
        {
            sCelebrationType CeleInfo = recCelebration[i];
            if (!CeleOpen(CeleInfo))
                continue;

            ActiveData dataInfo = new ActiveData(CeleInfo.ID, ActiveState.None);
            
            if (mActiveDataDic.ContainsKey(CeleInfo.ID))
            {
                mActiveDataDic[CeleInfo.ID] = dataInfo;
            }
            else
            {
                mActiveDataDic.Add(CeleInfo.ID, dataInfo);
            }
           
        }
        // The round counter is bumped before any request goes out, so every callback made below
        // captures the new round and a reply still pending from an older round stops counting.
        // With no open celebrations totalCount is 0, and the wait loop below ends at once.
        totalCount = mActiveDataDic.Count;
        loadedCount = 0;
        ++loadRound;
        // The list is emptied on every load but refilled only while ActiveDataListInit is true,
        // which OpenUI sets and NextUI088 clears.
        mActiveDataList.Clear();
        foreach (var getData in mActiveDataDic)
        {
            RecActInfo(getData.Value.ActID, getData.Value);
        }
        D.warn("---------------------------  好康活動資料 foreach End");
        // Every server response of the current round increments loadedCount on every path (open,
        // closed or unknown id), so this loop ends only once each request sent for the dictionary has answered. A
        // response that never arrives keeps the coroutine waiting and the panel unopened.
        while (loadedCount != totalCount)
        {
            yield return null;
        }
        D.warn("---------------------------    好康活動資料初始化完成");
        NextUI088();
        //判斷主介面好康顯示
        SwitchMainUICeleDataHint();
    }
    void RecActInfo(UInt16 ActID,ActiveData mActiveData)
    {
        // The round is captured before sending, so the callback can compare it with loadRound when
        // it fires.
        int round = loadRound;
        Singleton<ActiveSys>.Inst.Send_UpdateActive(ActID, (success, activePackage) =>
        {     
             // A reply whose ID is no longer in the dictionary, for example after Clear, is only
             // logged.
             if (mActiveDataDic.ContainsKey(mActiveData.ID))
             {
                 if (success)
                 {
                     // Only a successful reply with a nonzero ActID updates the entry; a success
                     // with a null package or ActID 0 is ignored without a log. The info goes into
                     // the entry now under that key, which after a reload may be a newer object
                     // than the captured mActiveData. UpdateData then derives its state and
                     // ActiveDataListAdd lists it.
                     if (activePackage != null && activePackage.GetActData().ActID != 0)
                     {
                             D.warn(loadedCount + ".LoadCelebrationData ------------ Send Active : " + ActID + " " + mActiveData.ActName + "****活動進行中");
                             mActiveDataDic[GUtil.ToByte(mActiveData.ID)].ReSetInfo(activePackage);
                             UpdateData(mActiveData.ID);
                             ActiveDataListAdd(mActiveData.ID);
                     }
                 }
                 else
                 {
                     D.warn(loadedCount + ".LoadCelebrationData ------------ Send Active : " + ActID + " " + mActiveData.ActName + "****活動關閉"); 
                 }    
             }
             else
             {
                 D.warn(loadedCount + ".LoadCelebrationData  ----- GetActData Error ");
             }
            
             // This increment must stay outside all branches; LoadData waits for loadedCount to
             // reach totalCount, so any skipped path would stall loading. Replies from an older
             // round are not counted.
             if (round == loadRound)
                 ++loadedCount;
        });
    }
    /// <summary>
    /// 活動增加
    /// </summary>
    /// <param name="CelID"></param>
    private void ActiveDataListAdd(byte CelID)
    {
        // Adds an ID only during an OpenUI-driven load, and only if its entry exists, its state is
        // not NOTACTIVE and it is not already listed; order is fixed later by the sort in
        // NextUI088.
        if (!ActiveDataListInit)
            return;
        if (mActiveDataDic.ContainsKey(CelID) &&
           mActiveDataDic[CelID].State != ActiveState.NOTACTIVE && !mActiveDataList.Contains(CelID))
        {
            mActiveDataList.Add(CelID);
        }
    }
    /// <summary>
    /// 更新資料
    /// </summary>
    public void UpdateAllData()
    {
        D.warn("-----------------  刷新所有好康活動狀態");
        foreach (var act in mActiveDataDic)
        {
            // Entries still in the None state given by LoadData are skipped.
            if (act.Value.State == ActiveState.None)
                continue;
            UpdateData(act.Value.ID);
        }
    }

    /// <summary>
    /// 更新已排列活動資料
    /// </summary>
    /// <param name="celID"></param>
    public void UpdateData(byte celID)
    {
        CelID celType = (CelID)celID;

        // mDataKind is reset, so a celebration type with no UI data class leaves it null and the
        // block below is skipped.
        mDataKind = null;
        if (ToggleActUIData(celType, ref mDataKind) &&
            mActiveDataDic.ContainsKey(GUtil.ToByte(celID)))
        {
            // The UI data object is given the dictionary entry and computes a state in InitData.
            // That state is stored back so the list and the main screen dot can read it without
            // the UI data object.
            mDataKind.SetActiveData(mActiveDataDic[GUtil.ToByte(celID)]);
            mDataKind.InitData();
            D.warn(mActiveDataDic[GUtil.ToByte(celID)].ActName + " IntDataEnd----- 活動狀態 " + mDataKind.state.ToString());
            //存取狀態
            mActiveDataDic[GUtil.ToByte(celID)].ReSetState(mDataKind.state);
        }
        // While a load is running the two counters differ, so the dot update is left to the end of
        // LoadData instead of running once per reply.
        if (totalCount == loadedCount)
            SwitchMainUICeleDataHint();
    }
    /// <summary>
    /// 判斷切換活動UI
    /// </summary>
    /// <param name="celType"></param>
    /// <returns></returns>
    public bool ToggleActUIData(CelID celType, ref ActUIDataBase GetDataKind)
    {
        // Each case hands back the field for that type through GFunction.GetUnit. The return value
        // tells callers whether the type has a UI data object, and every caller skips its work
        // when it is false.
        switch (celType)
        {
            case CelID.LevelPrize:
                GetDataKind = GFunction.GetUnit(ref mLevelPrizeUIData);
                break;
            case CelID.SignInPrize:
                GetDataKind = GFunction.GetUnit(ref mSignInPrizeUIData);
                break;
            case CelID.GrowUpPlan:
                GetDataKind = GFunction.GetUnit(ref mGrowUpPlanUIData);
                break;
            case CelID.SevenStar:
                GetDataKind = GFunction.GetUnit(ref mSevenStarUIData);
                break;
            case CelID.VipPrize:
                GetDataKind = GFunction.GetUnit(ref mVipPrizeUIData);
                break;
            case CelID.MonthCard:
                GetDataKind = GFunction.GetUnit(ref mMonthCardUIData);
                break;
            case CelID.LevelLimited:
                GetDataKind = GFunction.GetUnit(ref mLevelLimitedUIData);
                break;
            case CelID.CountType1:
                GetDataKind = GFunction.GetUnit(ref mCountTypeOneUIData);
                break;
            case CelID.CountType2:
                GetDataKind = GFunction.GetUnit(ref mCountTypeTwoUIData);
                break;
            case CelID.CountType3:
                GetDataKind = GFunction.GetUnit(ref mCountTypeThreeUIData);
                break;
            case CelID.CountType4:
                GetDataKind = GFunction.GetUnit(ref mCountTypeFourUIData);
                break;
            case CelID.CountType5:
                GetDataKind = GFunction.GetUnit(ref mCountTypeFiveUIData);
                break;
            case CelID.ArchType1:
                GetDataKind = GFunction.GetUnit(ref mArchTypeOneUIData);
                break;
            case CelID.ArchType2:
                GetDataKind = GFunction.GetUnit(ref mArchTypeTwoUIData);
                break;
            case CelID.ArchType3:
                GetDataKind = GFunction.GetUnit(ref mArchTypeThreeUIData);
                break;
            case CelID.ArchType4:
                GetDataKind = GFunction.GetUnit(ref mArchTypeFourUIData);
                break;
            case CelID.ArchType5:
                GetDataKind = GFunction.GetUnit(ref mArchTypeFiveUIData);
                break;
            case CelID.Exchange:
                GetDataKind = GFunction.GetUnit(ref mExchangeUIData);
                break;
            default:
                GetDataKind = null;
                break;
        }
        return GetDataKind != null;
    }

    public void SwitchMainUICeleDataHint()
    {
        // Does nothing when the main screen component is not found. Otherwise the dot is on when
        // at least one entry is in POINT state and off otherwise, including when the dictionary is
        // empty.
        UI002_Main mUI002 = MonoSingleton<UGUIManager>.Inst.GetUIComponent(EUINum.Main) as UI002_Main;
        if (mUI002 != null)
        {
            bool bShowPoint = false;
            foreach (var item in mActiveDataDic)
            {
                if (item.Value.State == ActiveState.POINT)
                {
                    bShowPoint  = true;
                    break;
                }
            }
            mUI002.mCelebrationDot.SetActive(bShowPoint);
        }
    }

    /// <summary>
    /// 伺服器回應已讀狀態
    /// </summary>
    /// <param name="actionID"></param>
    public void RecPlayActive(UInt16 actionID = 0)
    {
        D.warn("------------------- RecPlayActive");
        // Redraws and messages happen only while the panel is visible; while it is hidden, this
        // reply changes nothing here. After the refresh, growth plan shows a fixed message and
        // exchange shows its prize message.
        if (!MonoSingleton<UGUIManager>.Inst.IsUIVisible(UINum))
            return;
        UpdateAllData();
        UpdateUI();

        switch ((ActID)actionID)
        {
            case ActID.GROWPLAN:
                Singleton<GMessage>.Inst.ShowMessage(EMessageType.Max, GText.Get(28085));
                break;
            case ActID.EXCHANGE:
                mExchangeUIData.PrizeShowMessage();
                break;

        }
    }
    /// <summary>
    /// 領取活動獎勵
    /// </summary>
    /// <param name="actionID"></param>
    public void RecTakeActivePrize(UInt16 actionID = 0)
    {
        D.warn("------------------- RecTakeActivePrize");
        // While hidden only the data is refreshed, which still updates the main screen dot through
        // UpdateData when no load is running.
        if (!MonoSingleton<UGUIManager>.Inst.IsUIVisible(UINum))
        {
            UpdateAllData();
            return;
        }
        switch ((ActID)actionID)
        {
            //VIP獎勵
            case ActID.VIP:
                mVipPrizeUIData.PrizeShowMessage();
                break;
            //領取成長計畫
            case ActID.GROWPLAN:
                mGrowUpPlanUIData.PrizeShowMessage();
                break;
            //LimitDay
            case ActID.LIMITDAY:
                mLevelLimitedUIData.PrizeShowMessage();
                break;
            case ActID.MONTHCARD:
                mMonthCardUIData.PrizeShowMessage();
                break;
            //七日樂活(七帆風順)
            case ActID.SEVENSTAR:
                //領取七日樂活
                mSevenStarUIData.ServerReceiveUpdate();
                // The seven-day case returns here, skipping the UpdateAllData and UpdateUI that
                // every other action gets below.
                return;
            case ActID.EXCHANGE:
                mExchangeUIData.PrizeShowMessage();
                break;

            default:
                break;
        }
        UpdateAllData();
        UpdateUI();
    }
    /// <summary>
    /// 刷新金額
    /// </summary>
    public void RefreshPurchase()
    {
        D.warn("------------------- UI088 RefreshPurchase");
        // Hidden panel: data only. Visible: only a month card selection triggers a redraw, and
        // other selections leave the panel unchanged.
        if (!MonoSingleton<UGUIManager>.Inst.IsUIVisible(UINum)){
            UpdateAllData();
            return;
        }
        CelID celType = (CelID)NowCelID;
        switch (celType)
        {    
            case CelID.MonthCard:
                UpdateAllData();
                UpdateUI();
                break;
        }
    }
    /// <summary>
    /// 清除狀態
    /// </summary>
    public void Clear()
    {
        // Resets load state and the selection; loadRound is not reset, so it keeps growing across
        // clears. LevelLimited is the only UI data object cleared here, and the arena rank is
        // queried again on the next check.
        NowCelID = 0;
        ActiveDataListInit = false;
        bFirstOpen = false;
        totalCount = 0;
        loadedCount = 0;
        mActiveDataDic.Clear();
        mActiveDataList.Clear();

        #region unitInit
        mLevelLimitedUIData.Clear();
        #endregion
		
		ArenaPlacesCountUpdate = true;
    }
    /// <summary>
    /// 開啟UI088
    /// </summary>
    /// <param name="id"></param>
    public void OpenUI(CelID id = CelID.None)
    {
        // Both flags must be set before InitData, so the coming load fills mActiveDataList and
        // ends by opening the panel; the rank flag is reset so arena checks ask the server again.
        bFirstOpen = true;
        ActiveDataListInit = true;
        ArenaPlacesCountUpdate = true;
        InitData();
        SelectID = id;
    }

    void NextUI088()
    {
        // Sorting runs on every completed load, so the panel lists celebrations in ascending ID
        // order. The flags are then cleared only for the load started by OpenUI, so later reloads
        // neither reopen the panel nor add to the list.
        mActiveDataList = mActiveDataList.OrderBy(X => X).ToList();
        //排序顯示順序
        if (!bFirstOpen)
            return;
        bFirstOpen = false;
        ActiveDataListInit = false;
        D.warn("*********************    Open UI088");
            

        if (SelectID == 0)
        {
            MonoSingleton<UGUIManager>.Inst.NextPage(UINum);
        }
        else
        {
            MonoSingleton<UGUIManager>.Inst.NextPage(UINum, GUtil.ToByte(SelectID));
        }
    }
    //啟用時 UI 刷新
    public void UIInfoInit(byte celID)
    {
        CelID celType = (CelID)celID;
        
        // NowActUI becomes the object for celID and stays so for UpdateActTime; for a type without
        // a UI data object it is set to null. The dictionary indexer below needs an entry for
        // celID.
        if (ToggleActUIData(celType, ref NowActUI))
        {
            NowActUI.InitData();
            mActiveDataDic[GUtil.ToByte(celID)].ReSetState(NowActUI.state);
            //切換狀態 才進行強制更新資料 避免不必要移動
            NowActUI.InitUI();
            UnitRefreshUI();
        }
    }
    public void OutUI(byte BeforeCelID)
    {
        CelID celType = (CelID)BeforeCelID;
        ActUIDataBase mOutUI = null;
        // Lets the data object of the celebration being left run its leave logic; types without
        // one are skipped.
        if (ToggleActUIData(celType, ref mOutUI))
        {
            mOutUI.OutUI();
        }
    }
    #endregion
    #region UI action
    /// <summary>
    /// 時間更新
    /// </summary>
    public void UpdateActTime()
    {
        // Ticks only the celebration last set by UIInfoInit.
        if (NowActUI != null)
        {
            NowActUI.UpdateTime();
        }
    }
    /// <summary>
    /// 刷新UI
    /// </summary>
    public void UnitRefreshUI()
    {
        // mUI088 is looked up from the UI manager on every access, not cached.
        mUI088.RefreshUnitScroll();
    }
    /// <summary>
    /// 刷新UI 088
    /// </summary>
    public void UpdateUI()
    {
        // Redraws the currently selected celebration; SetShowCel does nothing when the panel is
        // hidden.
        SetShowCel(NowCelID);
    }
    /// <summary>
    /// 選擇好康UI
    /// </summary>
    /// <param name="celID"></param>
    public void SetShowCel(byte celID)
    {
        // Updates the scroll rows first and then the detail area for celID; NowCelID itself is not
        // changed here.
        if (MonoSingleton<UGUIManager>.Inst.IsUIVisible(UINum))
        {
            mUI088.UpdateUnit(celID);
            mUI088.SetCelebrationUI(celID);
        }
    }

    /// <summary>
    /// 刷新拖拉區顯示項目
    /// </summary>
    /// <param name="count"></param>
    /// <param name="mUnit"></param>
    public void UpdateCelebrationUnit(int count, ref CelebrationUnit.CelebrationItem mUnit)
    {
        // count is the row index; rows at or past the list length are left untouched.
        int listCount = GetActiveCount();
        if (count < listCount)
        {
            byte celID = GetActiveDataID(count);
            ActiveData getData = GetActiveDataDicInfo(celID);
        
            mUnit.Text.text = getData.ActName;
            mUnit.Select.SetActive(getData.ID == NowCelID);
            mUnit.Point.gameObject.SetActive(getData.State == ActiveState.POINT);
            // Listeners are cleared before adding, so a reused row keeps a single click handler,
            // which shows that row's celebration.
            mUnit.Unit.onClick.RemoveAllListeners();
            mUnit.Unit.onClick.AddListener(delegate
            {
                SetShowCel(getData.ID);

            });
        }
    }
    /// <summary>
    /// 遮罩顯示
    /// </summary>
    /// <param name="show"></param>
    public void SetPerformMask(bool show)
    {
        mUI088.SetPerformMask(show);
    }
    /// <summary>
    /// 按鈕觸發委託
    /// </summary>
    /// <param name="index"></param>
    public void DragButtonFunction(int index)
    {
        // Calls the delegate with the row index; with none assigned it only logs a warning.
        if(uintButton != null)
        {
            uintButton(index);
        }else
        {
            D.warn("DragButtonFunction Not Set");
        }
    }
   
    #endregion
}
