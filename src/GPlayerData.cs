/*
 * Holds the logged-in player's client-side state as one singleton: account and server choice, role
 * currencies, bit and slot flags, bag items, warriors with cached computed stats, battle
 * formations, stage stars, mail, job skill pages and buff state values. Warrior stats flow from
 * WarriorAy and BagAy through ReSetManTemp (equipment slots and ties) and GetCountInfo (titles,
 * cards, support boxes, formation) into GCalculate, and the results are cached in ManTempAy.
 * Several bulk recalculations do nothing until SetInitFlag(true) sets mCanInitManTemp. Navigation
 * keeps a current target in m_Ptf and a deferred one in m_WaitPtf. Scene, role and URL
 * notifications, registered in Init and removed in OnDestroyInst, resume, clear or trigger these
 * moves, while portals either walk, send a teleport packet or first query a paid transfer price.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using MyIails;

#region structure
public partial class GPlayerData : Singleton<GPlayerData>, IWatcher<EMainRoleAction>, IWatcher<sUrltext>, IWatcher<ESceneStatus>
{

    /// <summary>
    /// When this is zero, LastServerIP and LastServerName return an empty string without searching
    /// the server list.
    /// </summary>
    private ushort mSelectServerID;                                 //登入的ServerID
    private ushort mSelectDBID;                                     //已建角的DBID
    /// <summary>
    /// SetAccount replaces this object, so LastLoginKind, LastAccount and LastPassWord always read
    /// from whichever account was loaded last.
    /// </summary>
    private AccountData mAccount = new AccountData();     //狀態存取

    #region 玩家基本資料
    private ushort mGSID;                       //在哪台GameServer
    /// <summary>
    /// Index of the current team inside BattleFormation. GetNowCountInfo(byte),
    /// UpdateFormationState and GetTotalBattlePoint all read it, and SetNowTeam ignores values
    /// outside GConst.Num_BattleFormation.
    /// </summary>
    private byte mTeam;                         //戰鬥隊伍

    /// <summary>
    /// RD passes this by ref to BattleRD.RD, so any state that call updates is kept here between
    /// calls.
    /// </summary>
    private sPlayerRD mPlayerRD;
    /// <summary>
    /// CountAllManTemp only walks warrior indexes below this count, not the full WarriorAy length.
    /// </summary>
    private ushort mNowWarriorNum;                             //取得現有最大武將數量
    public ushort face;

    /// <summary>
    /// Base bag size. BagMaxNum adds GConst.BAG_EXTEND_TEMP on top of it, and BagAy is resized to
    /// that total.
    /// </summary>
    private ushort mNowBagNum;                  //現有背包數量
    private ushort mLocalSceneID;               //本地所在場景
    private Vector3 mPosition;                  //所在場景位置
    private ushort mNowMailNum;                 //目前郵件數量
    /// <summary>
    /// Allocated by InitMail and resized by ReSetMailNum; GetMailItem indexes it without a range
    /// check.
    /// </summary>
    private sMailData[] MailAy;
    private byte[] mFunctionLock = new byte[8];                    //功能開啟 8 x 8 = 64
    private uint mFriendsMaxNum;                 //開放好友數量,隨義氣等級提升
    #endregion 玩家基本資料

    #region 原創資料
    public uint CurrentStage;                  //當前故事的章節
    #endregion 原創資料

    #region 門派
    private ushort mFactonTerritoryID;                 //門派領地ID

    private uint mJobSkillPoint;        //歷練值

    #endregion

    #region 戰盟
    private byte mGuildWarRank;         //戰盟戰排行
    #endregion

    #region 導航

    int groupIDX;
    /// <summary>
    /// Current navigation target. MoveToTarget fills it, EndPathFind reads it on arrival, and
    /// ClearNavigationData resets it.
    /// </summary>
    sPathFindNpc m_Ptf;
    /// <summary>
    /// Target in the ground plane, with y forced to 0 and the target's depth in z. A zero vector
    /// tells ResumeMoveToTarget that no position has been resolved yet.
    /// </summary>
    Vector3 m_TargetPosition;
    /// <summary>
    /// Callback stored by MoveToTarget. EndPathFind runs it once and then clears it through
    /// ClearNavigationData.
    /// </summary>
    Action EndEvent;
    /// <summary>
    /// Condition that must hold before m_WaitPtf is used. Scene targets are dropped on EnterEvent,
    /// and the others are checked by isTrigPathFind when a battle ends.
    /// </summary>
    EWaitPathFindCond m_WaitCond;
    sPathFindNpc m_WaitPtf;
    /// <summary>
    /// Payload objects reused by every dynamic-flag and bit-flag notification. Each call overwrites
    /// their fields just before Notify.
    /// </summary>
    sDynamicNotify sDynNtfy;
    sFlagNotify sFlagNtfy;
    #endregion

    public bool isNoMonster;
    public bool IsOneKill;
    public bool isMoveLock;
    public bool isSendServerTeleport;
    public bool isChangeScene;

    #region Flag處理

    /// <summary>
    /// Fixed slots; a slot whose ID is 0 is free. Lookups scan linearly, and ClearPlayerData clears
    /// slots by ID range.
    /// </summary>
    sDynamicFlag[] DynamicFlag = new sDynamicFlag[100];

    /// <summary>
    /// Server-driven slots written by index through SetServerDynamicFlag and searched by ID.
    /// </summary>
    sServerDynamicFlag[] ServerDynamicFlag = new sServerDynamicFlag[20];

    /// <summary>
    /// Bit-flag store read through GUtil.GetFlag. SetFlagAy can replace the whole array, and
    /// SetFlag writes raw bytes into it.
    /// </summary>
    byte[] FlagAy = new byte[1024];
    byte[] StageAttack = new byte[512];							//推關進度
    byte[] StageAchieve = new byte[512];						//成就資訊
    byte[] CollectionCount = new byte[50];                      // 50byte 解析100筆資料
    #endregion
    #region 背包
    /// <summary>
    /// Resized to BagMaxNum by InitBag and ReSetBagNum. Its indexes are the bag indexes that
    /// ManTempAy.ItemAy stores per equipment slot.
    /// </summary>
    sSaveItem[] BagAy = new sSaveItem[GConst.BASE_BAG_NUM];
    #endregion

    #region 武將
    /// <summary>
    /// Saved warriors by warrior index; ID 0 marks an empty slot. The GConst.MainRole slot also
    /// backs the Level, Lv and Exp properties.
    /// </summary>
    sSaveMan[] WarriorAy = new sSaveMan[GConst.Max_GETWARRIORNUM];
    /// <summary>
    /// Cached computed stats, parallel to WarriorAy by index. Each entry's ItemAy maps equipment
    /// slots to bag indexes, with GConst.Invalid_U16 meaning empty.
    /// </summary>
    sManTemp[] ManTempAy = new sManTemp[GConst.Max_GETWARRIORNUM];

    /// <summary>
    /// One position array per team. mTeam picks the active team, and fake warriors are always
    /// placed in team 0.
    /// </summary>
    sBattlePosAy[] BattleFormation = new sBattlePosAy[GConst.Num_BattlePosAy];	//戰鬥時出現的武將
    #endregion

    #region 故事資訊
    /// <summary>
    /// Keyed by both stage IDs and derived chapter IDs. Stage entries hold that stage's stars, and
    /// chapter entries hold the summed stars of their stages.
    /// </summary>
    Dictionary<uint, sChapterStar> StageStar = new Dictionary<uint, sChapterStar>();
    #endregion

    #region 技能
    /// <summary>
    /// Five pages, indexed by sOfficeTanlent.OfficeType. Each page's lv array is indexed by PagePos
    /// - 1.
    /// </summary>
    sJobSkillPage[] JobSkillAy = new sJobSkillPage[5];
    #endregion
    /// <summary>
    /// Buff slots addressed by the idx argument of SetStateValue. ClearStateValue resets the first
    /// 20.
    /// </summary>
    public sStateValue[] mStateValueAy = new sStateValue[20];
    /// <summary>
    /// Scratch list that CountStateValue appends to. GetStateValue clears it before every query.
    /// </summary>
    public List<sStateValue> stateValueList = new List<sStateValue>();
    #region 假武將
    /// <summary>
    /// Warrior indexes currently filled by fake warriors. AddFakeWarrior uses it to refuse a slot
    /// twice, and ClearAllFakeWarrior empties those slots.
    /// </summary>
    public List<byte> mFakeWarriorList = new List<byte>();
    #endregion

    #endregion struct
    #region Account
    /// <summary>
    /// Returns the stored object itself, so changes made through it change mAccount.
    /// </summary>
    public AccountData AccountData
    {
        get { return mAccount; }
    }
    public AccountMailData AccountMailData
    {
        get { return mAccountMail; }
    }

    public EAccount LastLoginKind
    {
        get { return mAccount.kind; }
    }

    public string LastAccount
    {
        get { return mAccount.account; }
    }

    public string LastPassWord
    {
        get { return mAccount.password; }
    }
    AccountMailData mAccountMail = new AccountMailData();
    #endregion

    #region Server
    public ushort LastServerID
    {
        get { return mSelectServerID; }
        set { mSelectServerID = value; }
    }

    public ushort DBID
    {
        get { return mSelectDBID; }
        set { mSelectDBID = value; }
    }

    public ushort GSID
    {
        get { return mGSID; }
        set { mGSID = value; }
    }


    /// <summary>
    /// Replaces the account record with SettingSys's last saved account.
    /// </summary>
    public void SetAccount()
    {
        mAccount = Singleton<SettingSys>.Inst.LastAccount();
    }



    /// <summary>
    /// Linear search of GData's server list for mSelectServerID, where the first match wins.
    /// Returns an empty string for a null or empty list, an unset ID or no match.
    /// </summary>
    public string LastServerIP
    {
        get
        {
            if (Singleton<GData>.Inst.ServerListAy == null)
            {
                return string.Empty;
            }

            if (Singleton<GData>.Inst.ServerListAy.Count != 0 && mSelectServerID != 0)
            {
                for (int i = 0; i < Singleton<GData>.Inst.ServerListAy.Count; i++)
                {
                    if (Singleton<GData>.Inst.ServerListAy[i].ID == mSelectServerID)
                        return Singleton<GData>.Inst.ServerListAy[i].IP;
                }
            }

            return string.Empty;
        }
    }

    /// <summary>
    /// Same search as LastServerIP but returns the entry's Name.
    /// </summary>
    public string LastServerName
    {
        get
        {
            if (Singleton<GData>.Inst.ServerListAy.Count != 0 && mSelectServerID != 0)
            {
                for (int i = 0; i < Singleton<GData>.Inst.ServerListAy.Count; i++)
                {
                    if (Singleton<GData>.Inst.ServerListAy[i].ID == mSelectServerID)
                        return Singleton<GData>.Inst.ServerListAy[i].Name;
                }
            }

            return string.Empty;
        }
    }

    /// <summary>
    /// Falls back to GetNewServerName, so an unknown ID yields the first listed server's name, or
    /// an empty string when the list is empty.
    /// </summary>
    public string GetServerNameByID(ushort id)
    {
        for (int i = 0; i < Singleton<GData>.Inst.ServerListAy.Count; i++)
        {
            if (Singleton<GData>.Inst.ServerListAy[i].ID == id)
                return Singleton<GData>.Inst.ServerListAy[i].Name;
        }

        return GetNewServerName;
    }

    /// <summary>
    /// The first entry of the server list counts as the newest. With an empty list this returns 1,
    /// not 0.
    /// </summary>
    public ushort GetNewServerID
    {
        get
        {
            if (Singleton<GData>.Inst.ServerListAy.Count != 0)
            {
                return Singleton<GData>.Inst.ServerListAy[0].ID;
            }
            return 1;
        }
    }

    public string GetNewServerName
    {
        get
        {
            if (Singleton<GData>.Inst.ServerListAy.Count != 0)
            {
                return Singleton<GData>.Inst.ServerListAy[0].Name;
            }

            return string.Empty;
        }
    }
    #endregion

    #region 角色
    /// <summary>
    /// Saved role record. Most currency and guild properties below read and write its fields
    /// directly.
    /// </summary>
    sLoginType mRole = new sLoginType();

    public sLoginType Role
    {
        get { return mRole; }
        set
        {
            // The record is stored first and then its Name and Account are converted through
            // GText.GetRealString, so readers always see converted strings.
            mRole = value;
            mRole.Name = GText.GetRealString(mRole.Name);
            mRole.Account = GText.GetRealString(mRole.Account);
        }
    }

    /// <summary>
    /// Order matters: money is merged first, then formations are initialised, and then StageStar is
    /// seeded with zero-star entries for every stage and chapter.
    /// </summary>
    public void InitRole()
    {
        InitMoney();
        Singleton<FormationSys>.Inst.InitFormation();
        InitAchieveStar();
    }

    public uint ManID
    {
        get { return mRole.ManID; }
    }

    //主角武將職業
    public byte Arms
    {
        get { return mRole.Arms; }
    }

    public byte Sex
    {
        get { return mRole.Sex; }
    }

    public string Name
    {
        get { return mRole.Name; }
        // Converted on write, like the Role setter, so Name never holds the raw string.
        set { mRole.Name = GText.GetRealString(value); }
    }

    string battleWinTalk = string.Empty;
    public string BattleWinTalk
    {
        get { return battleWinTalk; }
        set
        {
            battleWinTalk = value;
        }
    }

    string battleLossTalk = string.Empty;
    public string BattleLossTalk
    {
        get { return battleLossTalk; }
        set
        {
            battleLossTalk = value;
        }
    }

    public bool IsFBAccount()
    {
        string la = LastAccount;
        return la.Contains("@fb");
    }

    public uint Bonus
    {
        get { return mRole.Bonus; }
        set { mRole.Bonus = value; }
    }

    public uint GrowItemValue
    {
        get { return mRole.GrowItemValue; }
        set { mRole.GrowItemValue = value; }
    }
    public uint FriendsMaxNum
    {
        get { return mFriendsMaxNum; }
        set { mFriendsMaxNum = value; }
    }

    public uint ExpPoolValue
    {
        get { return mRole.ExpPool; }
        set { mRole.ExpPool = value; }
    }

    public uint JobSkillPoint
    {
        get { return mJobSkillPoint; }
        set { mJobSkillPoint = value; }
    }

    public uint Money
    {
        get { return mRole.Money; }
        set { mRole.Money = value; }
    }


    public uint GoldMoney
    {
        get { return mRole.GoldMoney; }
        set { mRole.GoldMoney = value; }
    }

    public uint FakeMoney
    {
        get { return mRole.FakeMoney; }
        set { mRole.FakeMoney = value; }
    }

    public byte VipLv
    {
        get { return mRole.Vip.Lv; }
        set
        {
            // The event is built before assignment so it captures the old level; none is built
            // when the level is unchanged.
            UpdateVipLvEvent evt = null;
            if (mRole.Vip.Lv != value)
            {
                evt = new UpdateVipLvEvent(mRole.Vip.Lv, value);
            }

            mRole.Vip.Lv = value;
            // Notification is sent after the new level is stored, so listeners reading VipLv see
            // the new value.
            if (evt != null)
            {
                Singleton<NotifyManager>.Inst.Notify(evt);
            }
        }
    }
    public uint VipExp
    {
        get { return mRole.Vip.Exp; }
        set { mRole.Vip.Exp = value; }
    }
    public byte TotalCashAdd
    {
        get { return mRole.TotalCashAdd; }
        set { mRole.TotalCashAdd = value; }
    }
    public uint PKCoin
    {
        get { return mRole.PKCoin; }
        set { mRole.PKCoin = value; }
    }
    public uint HonorCoin
    {
        get { return mRole.HonorCoin; }
        set { mRole.HonorCoin = value; }
    }
    public uint ActivityCoin
    {
        get { return mRole.ActivityCoin; }
        set { mRole.ActivityCoin = value; }
    }
    public uint SoulStone
    {
        get { return mRole.SoulStone; }
        set { mRole.SoulStone = value; }
    }
    public uint SkillPoint
    {
        get { return mRole.SkillPoint; }
        set { mRole.SkillPoint = value; }
    }

    public ushort FactionTerritoryID
    {
        get { return mFactonTerritoryID; }
        set { mFactonTerritoryID = value; }
    }

    public ushort FactionID
    {
        get { return mRole.GuildID; }
        set { mRole.GuildID = value; }
    }
    /// <summary>
    /// Stored in mRole.GuildKind. The CampMoveTeleport portal branches compare it with 1 and 2 to
    /// choose between SceneID and SceneID_2.
    /// </summary>
    public byte Camp            //派閥 1:主戰派 2:公戰派 0:未選擇
    {
        get { return mRole.GuildKind; }
        set { mRole.GuildKind = value; }
    }

    public uint FactionMoney
    {
        get { return mRole.GuildMoney; }
        set { mRole.GuildMoney = value; }
    }

    public ushort LocalSceneID
    {
        get { return mLocalSceneID; }
        set { mLocalSceneID = value; }
    }

    public Vector3 Position
    {
        get { return mPosition; }
        set { mPosition = value; }
    }

    public uint CampValue       // 公/主派祭的數量
    {
        get { return mRole.CampValue; }
        set { mRole.CampValue = value; }
    }

    public uint GuildWarValue		// 戰盟功勳
    {
        get { return mRole.GuildWarValue; }
        set { mRole.GuildWarValue = value; }
    }

    public ushort KillNum
    {
        get { return mRole.KillNum; }
        set { mRole.KillNum = value; }
    }

    public byte GuildWarRank		// 戰盟戰排行
    {
        get { return mGuildWarRank; }
        set { mGuildWarRank = value; }
    }


    public sPlayerRD PlayerRD
    {
        get { return mPlayerRD; }
        set { mPlayerRD = value; }
    }

    /// <summary>
    /// Draws through BattleRD.RD with this player's own mPlayerRD passed by reference.
    /// </summary>
    public int RD(int R)
    {
        return BattleRD.RD(R, ref mPlayerRD);
    }
    #endregion

    #region Flag
    public sDynamicFlag[] GetDynFlagAy()
    {
        return DynamicFlag;
    }

    /// <summary>
    /// Returns the first slot whose ID is 0, or -1 when all slots are taken.
    /// </summary>
    public int GetFreeDynamicIndex()
    {
        for (int i = 0; i < DynamicFlag.Length; ++i)
        {
            if (DynamicFlag[i].ID == 0)
            {
                return i;
            }
        }

        return -1;
    }

    /// <summary>
    /// Only adds when the flag is not already present. It takes the first free slot, writes through
    /// SetDynamicFlag so a Change notification fires, and does nothing when every slot is used.
    /// </summary>
    public bool AddDynamicFlag(ushort flag, ushort status = 0)
    {
        int index = GetDynamicFlagIndex(flag);

        if (index == -1)
        {
            index = this.GetFreeDynamicIndex();
            if (index != -1)
            {
                sDynamicFlag addDyn;

                addDyn.ID = flag;
                addDyn.Status = status;

                // The cast to byte is safe because indexes from GetFreeDynamicIndex stay below the
                // array length of 100.
                this.SetDynamicFlag((byte)index, addDyn);
            }
        }

        return false;
    }

    /// <summary>
    /// Returns the first slot whose ID equals flag, or -1. Passing 0 finds the first free slot.
    /// </summary>
    public int GetDynamicFlagIndex(ushort flag)
    {
        if (null == DynamicFlag)
        {
            return -1;
        }
        for (int i = 0; i < DynamicFlag.Length; ++i)
        {
            if (DynamicFlag[i].ID == flag)
            {
                return i;
            }
        }

        return -1;
    }

    /// <summary>
    /// Out-of-range indexes return a default sDynamicFlag instead of throwing.
    /// </summary>
    public sDynamicFlag GetDynamicFlagByIndex(byte index)
    {
        if (DynamicFlag.Length <= index)
        {
            return new sDynamicFlag();
        }

        return DynamicFlag[index];
    }

    /// <summary>
    /// sDynamicFlag is a struct, since AddDynamicFlag fills an unassigned local of that type, so
    /// this returns a copy. Changes must go through the Set methods.
    /// </summary>
    public sDynamicFlag GetDynamicFlag(ushort flag)
    {
        if (null == DynamicFlag)
        {
            return new sDynamicFlag();
        }
        for (int i = 0; i < DynamicFlag.Length; ++i)
        {
            if (DynamicFlag[i].ID == flag)
            {
                return DynamicFlag[i];
            }
        }

        return new sDynamicFlag();
    }

    /// <summary>
    /// Index is range-checked before writing. A write with ID 0 empties the slot silently, and any
    /// other write broadcasts a Change notification with the new value.
    /// </summary>
    public void SetDynamicFlag(byte index, sDynamicFlag flag)
    {
        if (null == DynamicFlag) { return; }
        if (!GUtil.CheckIndex<sDynamicFlag>(DynamicFlag, index)) { return; }
        DynamicFlag[index] = flag;
        if (flag.ID != 0)
        {
            sDynNtfy.sDyn = flag;
            sDynNtfy.sOpt = EFlagOperation.Change;
            Singleton<NotifyManager>.Inst.Notify(sDynNtfy);
        }

    }

    /// <summary>
    /// Changes only Status. Unlike SetDynamicFlag, it sends no notification.
    /// </summary>
    public void SetDynamicFlagStatus(byte index, ushort status)
    {
        if (null == DynamicFlag) { return; }
        if (!GUtil.CheckIndex<sDynamicFlag>(DynamicFlag, index)) { return; }

        DynamicFlag[index].Status = status;
    }

    /// <summary>
    /// A flag that is not found gives index -1, which goes through the same GUtil.CheckIndex test.
    /// When that test fails, AddWhenNull decides between adding the flag with this status and doing
    /// nothing.
    /// </summary>
    public void SetDynamicFlagIDStatus(ushort flag, ushort status, bool AddWhenNull = false)
    {
        if (null == DynamicFlag) { return; }
        int index = GetDynamicFlagIndex(flag);

        if (!GUtil.CheckIndex<sDynamicFlag>(DynamicFlag, index))
        {
            if (AddWhenNull)
            {
                this.AddDynamicFlag(flag, status);
                return;
            }
            return;
        }

        DynamicFlag[index].Status = status;

    }

    /// <summary>
    /// Writes Status at the given index without checking that the slot's ID equals flag. flag is
    /// only used when the index fails the range check and AddWhenNull asks for an add.
    /// </summary>
    public void SetDynamicFlagIDStatus(byte index, ushort flag, ushort status, bool AddWhenNull = false)
    {
        if (null == DynamicFlag) { return; }
        if (!GUtil.CheckIndex<sDynamicFlag>(DynamicFlag, index))
        {
            if (AddWhenNull)
            {
                this.AddDynamicFlag(flag, status);
                return;
            }
            return;
        }

        DynamicFlag[index].Status = status;
    }

    /// <summary>
    /// Does nothing when the flag is not present.
    /// </summary>
    public void ClearDynamicFlagID(ushort flag)
    {
        int index = GetDynamicFlagIndex(flag);
        if (index != -1)
        {
            this.ClearDynamicFlag(index);
        }
    }

    public void ClearDynamicFlag(int index)
    {
        if (null == DynamicFlag) { return; }
        if (!GUtil.CheckIndex<sDynamicFlag>(DynamicFlag, index)) return;
        // The ID is copied into the notification before the slot is zeroed; in the other order
        // listeners would be told that ID 0 was cleared.
        sDynNtfy.sDyn.ID = DynamicFlag[index].ID;
        sDynNtfy.sDyn.Status = 0;
        sDynNtfy.sOpt = EFlagOperation.Clear;

        DynamicFlag[index].ID = 0;
        DynamicFlag[index].Status = 0;

        Singleton<NotifyManager>.Inst.Notify(sDynNtfy);
    }

    /// <summary>
    /// Passing 0 returns true whenever a free slot exists, because free slots have ID 0.
    /// </summary>
    public bool CheckDynamicFlag(ushort flag)
    {
        if (DynamicFlag == null)
        {
            return false;
        }
        for (int i = 0; i < DynamicFlag.Length; ++i)
        {
            if (DynamicFlag[i].ID == flag)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Tests one bit-flag number in FlagAy through GUtil.GetFlag.
    /// </summary>
    public bool CheckFlagAy(ushort flagID)
    {
        if (FlagAy == null)
        {
            return false;
        }
        return GUtil.GetFlag(FlagAy, flagID);
    }

    /// <summary>
    /// Stores the caller's array reference itself, so later changes to either array are seen by
    /// both.
    /// </summary>
    public void SetFlagAy(byte[] flagAy)
    {
        this.FlagAy = flagAy;
    }

    public byte[] GetFlagAy()
    {
        return FlagAy;
    }

    /// <summary>
    /// The bit is set before the Add notification is sent, so listeners can read it back through
    /// CheckFlagAy.
    /// </summary>
    public void AddFlag(ushort no)
    {
        GFunction.Add_Flag(ref FlagAy, no);

        sFlagNtfy.Flag = no;
        sFlagNtfy.sOpt = EFlagOperation.Add;

        Singleton<NotifyManager>.Inst.Notify(sFlagNtfy);
    }

    public void DelFlag(ushort no)
    {
        GFunction.Del_Flag(ref FlagAy, no);

        sFlagNtfy.Flag = no;
        sFlagNtfy.sOpt = EFlagOperation.Clear;

        Singleton<NotifyManager>.Inst.Notify(sFlagNtfy);
    }

    /// <summary>
    /// Writes a whole byte at index no, unlike AddFlag and DelFlag, which pass the number to
    /// GFunction's flag helpers. Out-of-range indexes are ignored.
    /// </summary>
    public void SetFlag(ushort no, byte value)
    {
        if (!GUtil.CheckIndex<byte>(FlagAy, no))
        {
            return;
        }

        FlagAy[no] = value;
    }

    /// <summary>
    /// Zeroes every byte but keeps the same array instance.
    /// </summary>
    public void ClearFlagAy()
    {
        if (FlagAy == null) { return; }
        System.Array.Clear(FlagAy, 0, FlagAy.Length);
    }

    public byte[] FunctionLock
    {
        get { return mFunctionLock; }
        set { mFunctionLock = value; }
    }

    /// <summary>
    /// Overwrites a slot by position; out-of-range indexes are ignored.
    /// </summary>
    public void SetServerDynamicFlag(byte index, sServerDynamicFlag flag)
    {
        if (null == ServerDynamicFlag) { return; }
        if (!GUtil.CheckIndex<sServerDynamicFlag>(ServerDynamicFlag, index)) { return; }
        ServerDynamicFlag[index] = flag;
    }

    /// <summary>
    /// Returns the first slot whose ID matches, or a default value when none does or the array is
    /// null.
    /// </summary>
    public sServerDynamicFlag GetServerDynamicFlag(ushort flagID)
    {
        if (null == ServerDynamicFlag) { return new sServerDynamicFlag(); }
        for (int i = 0; i < ServerDynamicFlag.Length; ++i)
        {
            if (ServerDynamicFlag[i].ID == flagID)
            {
                return ServerDynamicFlag[i];
            }
        }

        return new sServerDynamicFlag();
    }
    /// <summary>
    /// Same search as the ushort overload, comparing IDs with the enum's numeric value.
    /// </summary>
    public sServerDynamicFlag GetServerDynamicFlag(EServerDyn kind)
    {
        if (null == ServerDynamicFlag) { return new sServerDynamicFlag(); }
        for (int i = 0; i < ServerDynamicFlag.Length; ++i)
        {
            if (ServerDynamicFlag[i].ID == (ushort)kind)
            {
                return ServerDynamicFlag[i];
            }
        }

        return new sServerDynamicFlag();
    }

    public bool CheckServerDynamicFlag(ushort flag)
    {
        if (ServerDynamicFlag == null)
        {
            return false;
        }
        for (int i = 0; i < ServerDynamicFlag.Length; ++i)
        {
            if (ServerDynamicFlag[i].ID == flag)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Out-of-range indexes are ignored. The slot is reset through the struct's own Clear.
    /// </summary>
    public void ClearServerDynamicFlag(byte index)
    {
        if (!GUtil.CheckIndex<sServerDynamicFlag>(ServerDynamicFlag, index)) return;
        ServerDynamicFlag[index].Clear();
    }
    #endregion
}

#region 背包
public partial class GPlayerData
{
    /// <summary>
    /// Merges the two balances: GoldMoney becomes their sum, and FakeMoney is then set to that sum.
    /// For example 100 gold and 20 fake become 120 and 120.
    /// </summary>
    public void InitMoney()
    {
        this.GoldMoney = this.GoldMoney + this.FakeMoney;
        this.FakeMoney = this.GoldMoney;
    }

    public ushort BagMaxNum
    {
        // Total bag slots, base count plus the fixed extension. This is the length BagAy is
        // resized to.
        get { return (ushort)(mNowBagNum + GConst.BAG_EXTEND_TEMP); }
    }

    public ushort BagNowNum
    {
        get { return mNowBagNum; }
    }

    /// <summary>
    /// Array.Resize keeps existing items whose indexes fit the new length and fills added slots
    /// with default items.
    /// </summary>
    public void InitBag(ushort bagNum)
    {
        this.mNowBagNum = bagNum;
        // A zero count is only logged; execution continues and BagAy is still resized to the
        // extension size alone.
        if (mNowBagNum <= 0) { D.error("Bag Num Error!!"); }
        Array.Resize(ref BagAy, (int)BagMaxNum);
    }

    /// <summary>
    /// Same resize as InitBag, followed by ItemSys.InitData to re-check item data, and a refresh of
    /// the bag-extension list when that window is open.
    /// </summary>
    public void ReSetBagNum(ushort bagNum)
    {
        mNowBagNum = bagNum;
        if (mNowBagNum <= 0) { D.error("Bag Num Error!!"); }
        Array.Resize(ref BagAy, (int)BagMaxNum);
        Singleton<ItemSys>.Inst.InitData(); //Check錯誤資料

        if (MonoSingleton<UGUIManager>.Inst.IsUIVisible(UIType.BagExtend))
        {
            Singleton<BagSys>.Inst.BagUI.RefreshScrollExtend();
        }
    }

    /// <summary>
    /// Out-of-range indexes are logged and return a default sSaveItem, so callers such as
    /// GetCountInfo receive an empty item.
    /// </summary>
    public sSaveItem GetBagItem(ushort Idx)
    {
        if (!GUtil.CheckIndex(BagAy, Idx))
        {
            D.error("GetBagItem Error Idx : " + Idx);
            return new sSaveItem();
        }
        return BagAy[Idx];
    }

    public void SetBagItem(ushort Idx, sSaveItem aItem)
    {
        if (!GUtil.CheckIndex(BagAy, Idx))
        {
            D.log("SetBagItem Idx Error");
            return;
        }

        BagAy[Idx] = aItem;
    }

    /// <summary>
    /// Idx must already be a valid bag index; an out-of-range value throws
    /// IndexOutOfRangeException. The slot is replaced with an sSaveItem built with true.
    /// </summary>
    public void DeletBagItem(ushort Idx)
    {
        sSaveItem aItem = new sSaveItem(true);
        BagAy[Idx] = aItem;
    }

    public sSaveItem[] GetBagItemAy
    {
        get
        {
            return BagAy;
        }
        set
        {
            BagAy = value;
        }
    }

    /// <summary>
    /// A valid bag index gets its UseIdx set to manIdx. Before that, the stack count is reduced by
    /// one only when the item has a stack and its UseIdx is 254.
    /// </summary>
    public void SetBagEquip(ushort bagIdx, byte manIdx)
    {
        if (GUtil.CheckIndex<sSaveItem>(GetBagItemAy, bagIdx))
        {
            if (GetBagItemAy[bagIdx].NumStack > 0 && GetBagItemAy[bagIdx].UseIdx == 254)
            {
                GetBagItemAy[bagIdx].NumStack--;
            }

            GetBagItemAy[bagIdx].UseIdx = manIdx;
        }
    }

    /// <summary>
    /// Records the bag index in the warrior's equipment slot that matches the item kind, re-runs
    /// tie checks of kinds 2 and 8, rebuilds the warrior's stats, and refreshes the main HUD when
    /// it is a UI002_Main.
    /// </summary>
    public void SetBagManTemp(ushort bagIdx, byte manIdx)
    {
        sItemType eqtData = Singleton<GData>.Inst.GetItemType(GetBagItem(bagIdx).ID);
        byte kind = GFunction.TransEquipIdx(eqtData.Kind);

        // manIdx and the slot from TransEquipIdx are not range-checked here, and
        // ManTempAy[manIdx].ItemAy must already be allocated.
        ManTempAy[manIdx].ItemAy[kind] = bagIdx;

        CheckTies(manIdx, 2);
        CheckTies(manIdx, 8);

        CountManTemp(manIdx);

        if (MonoSingleton<UGUIManager>.Inst.GetUIComponent(UIType.HUD_Main) is UI002_Main)
        {
            (MonoSingleton<UGUIManager>.Inst.GetUIComponent(UIType.HUD_Main) as UI002_Main).RefreshMainUIShowInfo(true); //更新属性数值显示
        }
    }

    /// <summary>
    /// Empties every slot through DeletBagItem while keeping the current array length.
    /// </summary>
    public void ClearBag()
    {
        for (ushort i = 0; i < BagAy.Length; ++i)
        {
            this.DeletBagItem(i);
        }
    }
}
#endregion

#region 武將
public partial class GPlayerData
{

    //主角武將職業
    public byte Job
    {
        // Reads the main role's warrior template ID and returns that template's Job from GData.
        get { return GetWarriorJob(GetWarrior(GConst.MainRole).ID); }
    }

    public ushort WarriorNum
    {
        get { return mNowWarriorNum; }
        set { mNowWarriorNum = value; }
    }

    /// <summary>
    /// Indexes past the array return a default sSaveMan. A byte argument selects this overload,
    /// while a ushort argument selects the ID search below.
    /// </summary>
    public sSaveMan GetWarrior(byte Idx)
    {
        if (Idx >= WarriorAy.Length) { return new sSaveMan(); }

        return WarriorAy[Idx];
    }

    /// <summary>
    /// Collects every saved warrior whose template ID matches, so duplicates of one warrior all
    /// appear. Passing 0 returns the empty slots.
    /// </summary>
    public List<sSaveMan> GetWarrior(ushort ID)
    {
        List<sSaveMan> list = new List<sSaveMan>();
        for (int i = 0; i < WarriorAy.Length; i++)
        {
            if (WarriorAy[i].ID == ID)
                list.Add(WarriorAy[i]);
        }
        return list;
    }

    /// <summary>
    /// Copies field by field into an existing sSaveMan. man.SkillAy must already be allocated, and
    /// its length sets how many skill entries are copied.
    /// </summary>
    public void GetNewSaveMan(byte idx, ref sSaveMan man)
    {
        if (idx >= WarriorAy.Length) { return; }

        man.ID = WarriorAy[idx].ID;
        man.State = WarriorAy[idx].State;
        man.Rank = WarriorAy[idx].Rank;
        man.Level = WarriorAy[idx].Level;
        man.EvoLevel = WarriorAy[idx].EvoLevel;

        for (int i = 0; i < man.SkillAy.Length; i++)
        {
            man.SkillAy[i].Id = WarriorAy[idx].SkillAy[i].Id;
            man.SkillAy[i].Lv = WarriorAy[idx].SkillAy[i].Lv;
        }

        man.TransProp = WarriorAy[idx].TransProp;
        man.AddProp = WarriorAy[idx].AddProp;

        man.Officer = WarriorAy[idx].Officer;
        man.SerialNo = WarriorAy[idx].SerialNo;
    }

    /// <summary>
    /// Counts slots with a nonzero ID, including the main role slot.
    /// </summary>
    public ushort GetWarriorCount()
    {
        ushort warCount = 0;
        for (int i = 0; i < WarriorAy.Length; i++)
        {
            if (WarriorAy[i].ID > 0)
            {
                warCount++;
            }
        }

        return warCount;
    }

    public int GetWarriorLength()
    {
        if (WarriorAy != null)
        {
            return WarriorAy.Length;
        }
        return 0;
    }

    public byte GetWarriorJob(ushort warriorID)
    {
        return Singleton<GData>.Inst.GetWarriorData(warriorID).Job;
    }

    /// <summary>
    /// Counts non-main warriors whose template Rarity equals the argument, or is at least the
    /// argument when UpMore is true.
    /// </summary>
    public uint GetWarriorRarityCount(byte Rarity, bool UpMore = false)
    {
        uint rarityCount = 0;
        // The loop walks indexes upward and lowers warCount at each occupied slot, so it stops
        // right after the last occupied slot. With slots 0, 3 and 5 filled it visits 0 to 5. The
        // main role slot lowers the count but is never tallied.
        int warCount = GetWarriorCount();
        sSaveMan aWarriorAy = new sSaveMan();
        sWarriorType warData = new sWarriorType();
        byte manIdx = 0;
        //unit %Index% 將天命大於 Num 名 
        while (warCount > 0)
        {
            if (CheckHasWarrior(manIdx))
            {
                if (manIdx != GConst.MainRole)
                {
                    aWarriorAy = GetWarrior(manIdx);
                    warData = Singleton<GData>.Inst.GetWarriorData(aWarriorAy.ID);

                    if (UpMore)
                    {
                        if (warData.Rarity >= Rarity) { rarityCount += 1; }
                    }
                    else
                    {
                        if (warData.Rarity == Rarity) { rarityCount += 1; }
                    }
                }
                warCount -= 1;
            }
            manIdx += 1;
        }
        return rarityCount;
    }

    /// <summary>
    /// Same walk as GetWarriorRarityCount. Only warriors whose saved Officer value is above 1 are
    /// looked up, and their rank table's OfficeLevel is compared.
    /// </summary>
    public uint GetWarriorOfficerCount(byte Officer, bool UpMore = false)
    {
        uint officerCount = 0;
        int warCount = GetWarriorCount();
        sSaveMan aWarriorAy = new sSaveMan();
        byte manIdx = 0;
        while (warCount > 0)
        {
            if (CheckHasWarrior(manIdx))
            {
                if (manIdx != GConst.MainRole)
                {
                    aWarriorAy = GetWarrior(manIdx);
                    if (aWarriorAy.Officer > 1)
                    {
                        sRankType officerData = Singleton<GData>.Inst.GetRankData(aWarriorAy.Officer);

                        if (UpMore)
                        {
                            if (officerData.OfficeLevel >= Officer) { officerCount += 1; }
                        }
                        else
                        {
                            if (officerData.OfficeLevel == Officer) { officerCount += 1; }
                        }
                    }
                }
                warCount -= 1;
            }
            manIdx += 1;
        }
        return officerCount;
    }

    /// <summary>
    /// Compares the template's Rank from GData, while GetWarriorStarCount compares the saved
    /// warrior's own Rank field.
    /// </summary>
    public uint GetWarriorRankCount(byte Rank, bool UpMore = false)
    {
        uint rankCount = 0;
        int warCount = GetWarriorCount();
        sSaveMan aWarriorAy = new sSaveMan();
        sWarriorType warData = new sWarriorType();
        byte manIdx = 0;
        while (warCount > 0)
        {
            if (CheckHasWarrior(manIdx))
            {
                if (manIdx != GConst.MainRole)
                {
                    aWarriorAy = GetWarrior(manIdx);
                    warData = Singleton<GData>.Inst.GetWarriorData(aWarriorAy.ID);
                    if (UpMore)
                    {
                        if (warData.Rank >= Rank) { rankCount += 1; }
                    }
                    else
                    {
                        if (warData.Rank == Rank) { rankCount += 1; }
                    }
                }
                warCount -= 1;
            }
            manIdx += 1;
        }
        return rankCount;
    }

    /// <summary>
    /// Counts non-main warriors whose current level is at least Levle. There is no exact-match mode
    /// here.
    /// </summary>
    public uint GetWarriorLevelCount(byte Levle)
    {
        uint levelCount = 0;
        ushort warCount = GetWarriorCount();
        sSaveMan aWarriorAy = new sSaveMan();
        byte manIdx = 0;
        while (warCount > 0)
        {
            if (CheckHasWarrior(manIdx))
            {
                if (manIdx != GConst.MainRole)
                {
                    aWarriorAy = GetWarrior(manIdx);
                    if (aWarriorAy.Level.Lv >= Levle) { levelCount += 1; }
                }
                warCount -= 1;
            }
            manIdx += 1;
        }
        return levelCount;
    }

    /// <summary>
    /// Compares each saved warrior's Rank field against Star, using &gt;= when UpMore is true.
    /// </summary>
    public uint GetWarriorStarCount(byte Star, bool UpMore = false)
    {
        uint starCount = 0;
        ushort warCount = GetWarriorCount();
        sSaveMan aWarriorAy = new sSaveMan();
        byte manIdx = 0;
        while (warCount > 0)
        {
            if (CheckHasWarrior(manIdx))
            {
                if (manIdx != GConst.MainRole)
                {
                    aWarriorAy = GetWarrior(manIdx);
                    if (UpMore)
                    {
                        if (aWarriorAy.Rank >= Star) { starCount += 1; }
                    }
                    else
                    {
                        if (aWarriorAy.Rank == Star) { starCount += 1; }
                    }
                }
                warCount -= 1;
            }
            manIdx += 1;
        }
        return starCount;
    }

    /// <summary>
    /// Creates a temporary warrior and, when a slot was obtained, places it in team 0 at formation
    /// position setNum with TeamPos posIdx.
    /// </summary>
    public void AddFakeWarrior(ushort warID, ushort lv, byte setNum, byte posIdx)
    {
        byte manIdx = this.AddFakeWarrior(warID, lv);

        if (manIdx != GConst.Invalid_U8)
        {
            this.SetFakeFormation(manIdx, setNum, posIdx);
        }
    }

    /// <summary>
    /// Uses the first empty warrior slot. It returns GConst.Invalid_U8 when there is no empty slot
    /// or when that slot is already listed as fake.
    /// </summary>
    byte AddFakeWarrior(ushort warID, ushort lv)
    {
        byte freeIdx = GConst.Invalid_U8;
        bool canAdd = false;
        for (byte i = 0; i < WarriorAy.Length; ++i)
        {
            if (WarriorAy[i].ID == 0)
            {
                freeIdx = i;
                canAdd = true;
                break;
            }
        }

        if (canAdd)
        {
            for (int i = 0; i < mFakeWarriorList.Count; ++i)
            {
                if (freeIdx == mFakeWarriorList[i])
                {
                    return GConst.Invalid_U8;
                }
            }

            sSaveMan man = new sSaveMan(true);
            man.ID = warID;
            man.Level.Lv = lv;
            // The new man has a nonzero ID, so SetWarrior takes its store-and-recalculate path for
            // the slot.
            SetWarrior(GConst.MainRole, freeIdx, man);

            mFakeWarriorList.Add(freeIdx);
        }

        return freeIdx;
    }

    /// <summary>
    /// For each fake slot, removes it from every team-0 position and then writes an empty warrior.
    /// ID 0 makes SetWarrior unequip it, clear its cached stats and tell WarriorSys it was deleted.
    /// </summary>
    public void ClearAllFakeWarrior()
    {
        for (int i = 0; i < mFakeWarriorList.Count; ++i)
        {
            sSaveMan man = new sSaveMan(true);

            for (int j = 0; j < BattleFormation[0].batMan.Length; ++j)
            {
                if (BattleFormation[0].batMan[j].WIdx == mFakeWarriorList[i])
                {
                    BattleFormation[0].batMan[j].WIdx = GConst.Invalid_U8;
                }
            }

            SetWarrior(GConst.MainRole, mFakeWarriorList[i], man);
        }

        mFakeWarriorList.Clear();
    }

    /// <summary>
    /// Only team 0 is written. setNum 0 and values at or above GConst.Num_BattleFormation are
    /// rejected, as are TeamPos values above 9.
    /// </summary>
    public void SetFakeFormation(byte manIdx, byte setNum, byte posIdx)
    {
        if (manIdx == GConst.Invalid_U8)
        {
            return;
        }

        if (setNum == 0 || setNum >= GConst.Num_BattleFormation)
        {
            return;
        }

        if (posIdx > 9)
        {
            return;
        }

        BattleFormation[0].batMan[setNum].TeamPos = posIdx;
        BattleFormation[0].batMan[setNum].WIdx = manIdx;
    }

    /// <summary>
    /// An ID of 0 means removal: equipment is stripped while the old warrior is still stored, then
    /// equip-strengthen data and cached stats are cleared, the slot is overwritten and WarriorSys
    /// drops it. Otherwise the warrior is stored and, when isCal is true, recalculated.
    /// </summary>
    public void SetWarrior(byte Kind, byte Idx, sSaveMan aMan, bool isCal = true)
    {
        bool isClear = false;

        if (aMan.ID == 0)
        {
            isClear = true;
        }

        if (isClear)
        {
            // ClearManEquip runs before ClearManTemp and before the slot is overwritten, because
            // removing equipment works from the bag items still assigned to this index.
            ClearManEquip(Idx);
            Singleton<BagSys>.Inst.ClearWarriorEquipData(); //清除裝備強化資料
            ClearManTemp(Idx);
            WarriorAy[Idx] = aMan;
            Singleton<WarriorSys>.Inst.DelWarrior(Idx);
        }
        else
        {
            WarriorAy[Idx] = aMan;
            if (isCal)
            {
                CountManTemp(Idx);
            }
        }
    }

    /// <summary>
    /// Plain store without the removal handling, so passing an empty warrior here leaves its
    /// equipment and cached stats in place.
    /// </summary>
    public void SetWarrior(byte Idx, sSaveMan aMan, bool isCal = true)
    {
        WarriorAy[Idx] = aMan;

        if (isCal)
        {
            CountManTemp(Idx);
        }
    }

    /// <summary>
    /// Replaces the array with all-default slots; ManTempAy is left untouched.
    /// </summary>
    public void ClearWarriorAy()
    {
        WarriorAy = new sSaveMan[GConst.Max_GETWARRIORNUM];
    }

    /// <summary>
    /// Idx is narrowed to byte for the recalculation, so it must stay inside WarriorAy.
    /// </summary>
    public void SetWarriorExp(ushort Idx, sLv2nExp4 Level)
    {
        WarriorAy[Idx].Level = Level;
        CountManTemp((byte)Idx);
    }

    #region 更換陣形
    /// <summary>
    /// Raw write with no state or stat update; SetFormation handles those.
    /// </summary>
    public void SetBattlePosMan(byte team, byte pos, sBattlePosMan man)
    {
        BattleFormation[team].batMan[pos] = man;
    }

    /// <summary>
    /// Replaces one team's layout in three steps: warriors leaving the team get State 0 unless
    /// another team still uses them, the new layout is copied in, and every placed warrior gets
    /// State 1 and re-evaluated ties.
    /// </summary>
    public void SetFormation(byte team, sBattlePosAy posAy)
    {
        bool isMi = false;
        for (int i = 0; i < BattleFormation[team].batMan.Length; i++)
        {
            // Positions whose warrior index points at no saved warrior, including Invalid_U8 which
            // GetWarrior maps to a default, are skipped.
            if (GetWarrior(BattleFormation[team].batMan[i].WIdx).ID == 0)
            {
                continue;
            }

            isMi = false;

            for (int j = 0; j < BattleFormation.Length; j++)
            {
                if (j == team)
                {
                    continue;
                }

                for (int k = 0; k < BattleFormation[j].batMan.Length; k++)
                {
                    if (BattleFormation[j].batMan[k].WIdx == BattleFormation[team].batMan[i].WIdx)
                    {
                        // The break only leaves the innermost loop; isMi stays true for the rest
                        // of the team scan, so that warrior keeps its state.
                        isMi = true;
                        break;
                    }
                }
            }

            if (!isMi)
            {
                this.SetManState(BattleFormation[team].batMan[i].WIdx, 0);
                CheckTies(BattleFormation[team].batMan[i].WIdx, 0);
            }
        }

        // Use is the bag index of the formation's item, and -1 means none. GetCountInfo reads it.
        BattleFormation[team].Use = posAy.Use;

        // Copies only as many positions as posAy has, so any later positions of the old layout
        // remain.
        for (int i = 0; i < posAy.batMan.Length; i++)
        {
            BattleFormation[team].batMan[i].WIdx = posAy.batMan[i].WIdx;
            BattleFormation[team].batMan[i].TeamPos = posAy.batMan[i].TeamPos;
        }

        byte warIdx = GConst.Invalid_U8;

        for (int i = 0; i < BattleFormation[team].batMan.Length; i++)
        {
            warIdx = BattleFormation[team].batMan[i].WIdx;
            if (GetWarrior(warIdx).ID == 0)
            {
                continue;
            }
            this.SetManState(warIdx, 1);
            CheckTies(warIdx, 0);
            // Four tie-display kinds are applied in sequence, each taking the cache produced by
            // the previous one.
            SetManTemp(warIdx, Singleton<TiesSys>.Inst.TiesShowCheck(warIdx, GetManTemp(warIdx), 1));      //效果
            SetManTemp(warIdx, Singleton<TiesSys>.Inst.TiesShowCheck(warIdx, GetManTemp(warIdx), 3));      //效果
            SetManTemp(warIdx, Singleton<TiesSys>.Inst.TiesShowCheck(warIdx, GetManTemp(warIdx), 4));      //效果
            SetManTemp(warIdx, Singleton<TiesSys>.Inst.TiesShowCheck(warIdx, GetManTemp(warIdx), 6));      //效果
        }

        // Both calls return at once while mCanInitManTemp is false, so before initialisation only
        // state and ties change here.
        InitAllManTemp();
        CountAllManTemp();
    }

    /// <summary>
    /// Marks every warrior placed in the current team as State 1 without recalculating stats.
    /// </summary>
    public void UpdateFormationState()
    {
        for (int i = 0; i < this.BattleFormation[mTeam].batMan.Length; ++i)
        {
            if (this.GetWarrior(this.BattleFormation[mTeam].batMan[i].WIdx).ID == 0)
            {
                continue;
            }

            this.SetManState(this.BattleFormation[mTeam].batMan[i].WIdx, 1);
        }
    }

    #endregion

    /// <summary>
    /// Sums the cached BattlePoint of every filled position in the current team; empty teams give
    /// 0.
    /// </summary>
    public uint GetTotalBattlePoint()
    {
        uint powerValue = 0;
        sBattlePosAy posAy = GetFormation(GetNowTeam());
        if (posAy.batMan != null)
        {
            for (int i = 0; i < posAy.batMan.Length; i++)
            {
                if (posAy.batMan[i].WIdx != GConst.Invalid_U8)
                {
                    sManTemp manTemp = GetManTemp(posAy.batMan[i].WIdx);
                    powerValue += manTemp.BattlePoint;
                }
            }
        }
        return powerValue;
    }

    /// <summary>
    /// Plain sum over the given caches, independent of formations.
    /// </summary>
    public uint GetTotalBattlePoint(sManTemp[] manTemp)
    {
        uint powerValue = 0;
        for (int i = 0; i < manTemp.Length; ++i)
        {
            powerValue += manTemp[i].BattlePoint;
        }

        return powerValue;
    }

    /// <summary>
    /// Preview total with one warrior's cache replaced. For example, positions holding indexes 0, 2
    /// and 4 with 100, 200 and 300 points, and idx 2 given a manTemp of 250, give 650.
    /// </summary>
    public uint GetTotalBattlePoint(byte idx, sManTemp manTemp)
    {
        uint powerValue = 0;
        sManTemp exMan = new sManTemp();
        sBattlePosAy posAy = GetFormation(GetNowTeam());

        if (posAy.batMan != null)
        {
            for (int i = 0; i < posAy.batMan.Length; ++i)
            {
                if (posAy.batMan[i].WIdx != GConst.Invalid_U8)
                {
                    if (posAy.batMan[i].WIdx != idx)
                    {
                        exMan = GetManTemp(posAy.batMan[i].WIdx);
                        powerValue += exMan.BattlePoint;
                    }
                    else
                    {
                        powerValue += manTemp.BattlePoint;
                    }
                }
            }
        }

        return powerValue;
    }

    public void SetNowTeam(byte team)
    {
        if (team < GConst.Num_BattleFormation)
        {
            mTeam = team;
        }
    }

    public byte GetNowTeam()
    {
        return mTeam;
    }

    /// <summary>
    /// Every team becomes an sBattlePosAy built with true, discarding any layout.
    /// </summary>
    public void InitBattleFormation()
    {
        for (int i = 0; i < BattleFormation.Length; ++i)
        {
            BattleFormation[i] = new sBattlePosAy(true);
        }
    }

    public void SetBattlePosUse(byte team, int use)
    {
        BattleFormation[team].Use = use;
    }

    #region 武將天賦狀態
    public bool CheckHasWarrior(byte wIdx)
    {
        if (GetWarrior(wIdx).ID <= 0)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// manIdx must be inside WarriorAy; there is no range guard.
    /// </summary>
    public void SetManState(byte manIdx, byte state)
    {
        WarriorAy[manIdx].State = state;
    }

    /// <summary>
    /// Gives every cache a fresh six-entry array with all entries false.
    /// </summary>
    public void InitTiesOpenFlag()
    {
        for (int i = 0; i < ManTempAy.Length; i++)
        {
            ManTempAy[i].TiesFirstOpen = new bool[6];
            for (int j = 0; j < ManTempAy[i].TiesFirstOpen.Length; j++)
            {
                ManTempAy[i].TiesFirstOpen[j] = false;
            }
        }
    }
    #endregion

    public void SetInitFlag(bool istrue)
    {
        mCanInitManTemp = istrue;
    }
    #region 合併花費
    /// <summary>
    /// While false, InitAllManTemp, ResetAndShowBattlePoint, CountAllManTemp and
    /// CountFormationManTemp return at once. CountManTemp(byte) and SetWarrior are not gated. Clear
    /// sets it back to false.
    /// </summary>
    public bool mCanInitManTemp = false;       //初始化是否花費

    /// <summary>
    /// Only rebuilds equipment slots and ties; stats themselves are recomputed by CountAllManTemp.
    /// </summary>
    public void InitAllManTemp()
    {
        if (!mCanInitManTemp)
        {
            return;
        }
        for (byte i = 0; i < ManTempAy.Length; i++)
        {
            ReSetManTemp(i);
        }
    }

    /// <summary>
    /// oldPower is read after the equipment slots are rebuilt but before CountAllManTemp, so it
    /// still holds the previous BattlePoint values. A nonzero difference plays the power-change
    /// display from old to new.
    /// </summary>
    public void ResetAndShowBattlePoint()
    {
        if (!mCanInitManTemp)
        {
            return;
        }
        for (byte i = 0; i < ManTempAy.Length; i++)
        {
            ReSetManTemp(i);
        }

        uint oldPower = GetTotalBattlePoint();
        CountAllManTemp();
        uint newPower = GetTotalBattlePoint();

        int power = (int)newPower - (int)oldPower;

        if (power != 0)
        {
            Singleton<ShowSys>.Inst.AddPowerStep(oldPower, newPower);
            Singleton<ShowSys>.Inst.Show();
        }
    }

    /// <summary>
    /// Rebuilds a warrior's ten equipment slots from scratch by scanning the whole bag for
    /// equipment items whose UseIdx is this warrior, summing their growth levels into EquipLv and
    /// re-running kind-0 tie checks when the slot holds a warrior.
    /// </summary>
    public void ReSetManTemp(byte manIdx)
    {
        byte man = manIdx;
        ManTempAy[man].ItemAy = new ushort[10];
        ManTempAy[man].EquipLv = 0;

        for (int i = 0; i < ManTempAy[man].ItemAy.Length; i++)
        {
            ManTempAy[man].ItemAy[i] = GConst.Invalid_U16;
        }

        for (int bag = 0; bag < this.BagAy.Length; ++bag)
        {
            sItemType data = Singleton<GData>.Inst.GetItemType(BagAy[bag].ID);			//根據道具編號抓道具類別
            if (Singleton<ItemSys>.Inst.CheckKindRange(data.Kind, ItemSys.eItemKindRange.WeaponRangeStart_101, ItemSys.eItemKindRange.EquipRangeEnd_115))    //101~115 為裝備類(102~107有分類)
            {
                if (man == BagAy[bag].UseIdx)
                {
                    sItemType datatemp = Singleton<GData>.Inst.GetItemType(BagAy[bag].ID);
                    byte kind = GFunction.TransEquipIdx(datatemp.Kind);
                    // Slot 6 takes two items: the first one found goes to slot 6 and any later one
                    // to slot 7. Other kinds overwrite, so the item with the higher bag index
                    // wins.
                    if (kind == 6)
                    {
                        if (ManTempAy[man].ItemAy[kind] == GConst.Invalid_U16)
                        {
                            ManTempAy[man].ItemAy[6] = (ushort)bag;
                        }
                        else
                        {
                            ManTempAy[man].ItemAy[7] = (ushort)bag;
                        }
                    }
                    else
                    {
                        ManTempAy[man].ItemAy[kind] = (ushort)bag;
                    }

                    ManTempAy[man].EquipLv += BagAy[bag].GrowLv;	//計算裝備等級
                }
            }
        }

        if (GetWarrior(man).ID != 0)
        {
            Singleton<TiesSys>.Inst.CheckTies(ref ManTempAy[man].Ties, man, 0, ManTempAy[man].ItemAy, new sBattlePosAy());
        }
    }

    /// <summary>
    /// Skips empty warrior slots. The tie check always receives an empty formation array here.
    /// </summary>
    public void CheckTies(byte manIdx, byte kind)
    {
        if (GetWarrior(manIdx).ID != 0)
        {
            Singleton<TiesSys>.Inst.CheckTies(ref ManTempAy[manIdx].Ties, manIdx, kind, ManTempAy[manIdx].ItemAy, new sBattlePosAy());
        }
    }

    public void CountAllManTemp()
    {
        if (!mCanInitManTemp)
        {
            return;
        }

        sSaveMan man;
        // Recomputes every occupied slot below WarriorNum from its saved data, its current cache
        // and a freshly built count info.
        for (byte i = 0; i < WarriorNum; ++i)
        {
            man = GetWarrior(i);
            if (man.ID > 0)
            {
                ManTempAy[i] = GCalculate.CountManTemp(man, ManTempAy[i], GetNowCountInfo(i));
            }
        }
    }

    /// <summary>
    /// Only warriors placed in the current team are rebuilt, each with its equipment slots reset
    /// first.
    /// </summary>
    public void CountFormationManTemp()
    {
        if (!mCanInitManTemp)
        {
            return;
        }

        sSaveMan man;
        sBattlePosAy posAy = GetFormation(GetNowTeam());
        for (int i = 0; i < posAy.batMan.Length; ++i)
        {
            byte idx = posAy.batMan[i].WIdx;
            if (idx == GConst.Invalid_U8)
            {
                continue;
            }

            man = GetWarrior(posAy.batMan[i].WIdx);

            if (man.ID > 0)
            {
                ReSetManTemp(idx);
                ManTempAy[idx] = GCalculate.CountManTemp(man, ManTempAy[idx], GetNowCountInfo(idx));
            }
        }
    }

    /// <summary>
    /// Not gated by mCanInitManTemp. The equipment slots are rebuilt before GetNowCountInfo,
    /// because the count info reads equipment from those slots.
    /// </summary>
    public void CountManTemp(byte manIdx)
    {
        sSaveMan man = GetWarrior(manIdx);

        ReSetManTemp(manIdx);

        ManTempAy[manIdx] = GCalculate.CountManTemp(man, ManTempAy[manIdx], GetNowCountInfo(manIdx));
    }

    /// <summary>
    /// Allocates a fresh cache array, dropping every slot's ItemAy and Ties.
    /// </summary>
    public void ResetAllManTemp()
    {
        ManTempAy = new sManTemp[GConst.Max_GETWARRIORNUM];
    }

    public void TotalBattlePointShow()
    {
    }

    public void ClearManTemp(byte manIdx)
    {
        ManTempAy[manIdx] = new sManTemp(true);
    }

    /// <summary>
    /// For every bag item whose UseIdx equals manIdx, looks up its item info and asks BagSys to
    /// remove it from that warrior's slot.
    /// </summary>
    public void ClearManEquip(byte manIdx)
    {
        for (int bag = 0; bag < this.BagAy.Length; ++bag)
        {
            if (this.BagAy[bag].UseIdx == manIdx)
            {
                var eqtData = GFunction.GetBagItemInfoData((ushort)bag);	//根據BagIdx抓其他需要抓的資料
                Singleton<BagSys>.Inst.ReomveEquip(eqtData.RealIdx, manIdx, GFunction.TransEquipIdx(eqtData.Kind), eqtData);
            }
        }
    }

    /// <summary>
    /// Builds one entry per formation position of the current team. Positions with no warrior, or
    /// whose cache has 0 HP, get an entry built with true instead of battle data.
    /// </summary>
    public sBattleManInfo[] GetNowFormationManInfoAy()
    {
        sBattleManInfo[] manAy = new sBattleManInfo[GConst.Num_BattleFormation];

        for (byte i = 0; i < manAy.Length; i++)
        {
            sBattlePosMan posMan = GetBattleFormation(GetNowTeam(), i);

            sSaveMan man = GetWarrior(posMan.WIdx);
            sManTemp manTemp = GetManTemp(posMan.WIdx);
            if (man.ID == 0 || manTemp.BatAttr.Hp == 0)
            {
                manAy[i] = new sBattleManInfo(true);
                continue;
            }
            else
            {
                manAy[i] = BattleCalculate.SetMyTeamMan(posMan, man, manTemp);
                continue;
            }
        }

        return manAy;
    }

    /// <summary>
    /// Computes a preview for a possibly modified warrior from the stored cache and current count
    /// info, and returns it without writing it back into ManTempAy.
    /// </summary>
    public sManTemp CountManTemp(byte manIdx, sSaveMan man)
    {
        sManTemp batttemp = new sManTemp();
        batttemp = ManTempAy[manIdx];

        sCountInfo info = GetNowCountInfo(manIdx);

        batttemp = GCalculate.CountManTemp(man, batttemp, info);

        return batttemp;
    }
    #endregion

    /// <summary>
    /// The three overloads differ only in which formation feeds GetCountInfo: a given team, the
    /// current team, or an explicit layout.
    /// </summary>
    public sCountInfo GetNowCountInfo(byte manIdx, byte team)
    {
        return GetCountInfo(manIdx, GetFormation(team));
    }

    public sCountInfo GetNowCountInfo(byte manIdx)
    {
        return GetCountInfo(manIdx, GetFormation(mTeam));
    }

    public sCountInfo GetNowCountInfo(byte manIdx, sBattlePosAy posAy)
    {
        return GetCountInfo(manIdx, posAy);
    }

    /// <summary>
    /// Gathers every outside bonus a warrior's stat calculation needs: equipped items, title
    /// bonuses, job-skill bonuses for index 0, formation item and position, usable skill levels,
    /// card score and card level bonuses, card combinations and support-box contributions.
    /// </summary>
    public sCountInfo GetCountInfo(byte manIdx, sBattlePosAy posAy)
    {
        sCountInfo info = new sCountInfo(true);

        sSaveMan man = GetWarrior(manIdx);

        // ChangeSkillSys's selection is set before the empty-slot check, so it changes even when
        // the result is an empty info.
        Singleton<ChangeSkillSys>.Inst.SetSelect(manIdx);
        if (man.ID == 0)
        {
            return new sCountInfo();
        }
        sWarriorType warData = Singleton<GData>.Inst.GetWarriorData(man.ID);

        // Equipment comes from the cached ItemAy slots; Invalid_U16 slots become default items.
        // The slots must be rebuilt first, as CountManTemp does.
        if (ManTempAy[manIdx].ItemAy != null)
        {
            for (int i = 0; i < ManTempAy[manIdx].ItemAy.Length; ++i)
            {
                sSaveItem temp = new sSaveItem();
                if (ManTempAy[manIdx].ItemAy[i] != GConst.Invalid_U16)
                {
                    temp = this.GetBagItem(ManTempAy[manIdx].ItemAy[i]);
                }
                info.EquipAy[i] = temp;
            }
        }

        info.Appellation = this.ReCountFAppellationTemp();

        // Only warrior index 0 receives job-skill bonuses, and only for index 0 is skill usability
        // checked through ChangeSkillSys.
        if (manIdx == 0)
        {
            this.ReCountJobSkillTemp(ref info.JobSkill1, ref info.JobSkill2);
        }

        // Formation item and TeamPos are applied only to warriors whose State is 1, the value
        // SetFormation gives to placed warriors.
        if (man.State == 1)
        {
            if (posAy.Use != -1)
            {
                info.FormationUse = this.GetBagItem((ushort)posAy.Use);
            }

            for (int i = 0; i < posAy.batMan.Length; ++i)
            {
                if (manIdx == posAy.batMan[i].WIdx)
                {
                    info.BattlePos = posAy.batMan[i].TeamPos;
                }
            }
        }

        bool canUse = false;
        info.TotalSkillLv = 0;
        for (byte i = 0; i < man.SkillAy.Length; ++i)
        {
            if (manIdx == 0)
            {
                canUse = Singleton<ChangeSkillSys>.Inst.CheckCanUseSkill(man.SkillAy[i].Id);
            }
            else
            {
                canUse = Singleton<WarriorSys>.Inst.CheckOffOpenSkill(i, man.Rank);
            }

            if (canUse)
            {
                info.TotalSkillLv += man.SkillAy[i].Lv;
            }
        }

        // Every score tier with a nonzero threshold at or below the player's total card score adds
        // its attributes, so bonuses of all reached tiers add up.
        ushort totalScore = Singleton<CardSys>.Inst.Get_TotalSocre();
        sCardSocre socreData;
        for (int i = 0; i < Singleton<GData>.Inst.GetCardSocre().Count; i++)
        {
            socreData = Singleton<GData>.Inst.GetCardSocre(i);
            if (socreData.Socre == 0) { continue; }

            if (totalScore >= socreData.Socre)
            {
                for (int j = 0; j < socreData.Attrs.Length; j++)
                {
                    GCalculate.SetAddTempValue(socreData.Attrs[j].Kind, (int)socreData.Attrs[j].Value, ref info.CardPointValue);
                }
            }
        }

        foreach (KeyValuePair<byte, sCardType> item in Singleton<GData>.Inst.GetCardData())
        {
            byte cardLv;
            if (item.Value.Index == 0) { continue; }

            if (man.ID != item.Value.WarriorID) { continue; }

            if (!Singleton<CardSys>.Inst.IsHaveCard(item.Value.Index)) { continue; }
            Singleton<CardSys>.Inst.Get_CardLv(item.Value.Index, out cardLv);

            for (byte i = 0; i < item.Value.Effects.Length; i++)
            {
                // Effect i counts once the card level exceeds i, so a level-2 card applies effects
                // 0 and 1.
                if (cardLv > i)
                {
                    for (byte j = 0; j < item.Value.Effects[i].AddAttrs.Length; j++)
                    {
                        GCalculate.SetAddTempValue(item.Value.Effects[i].AddAttrs[j].Kind, (int)item.Value.Effects[i].AddAttrs[j].Value, ref info.CardLvValue);
                    }
                }
            }
        }
        for (int i = 0; i < Singleton<CardSys>.Inst.CardEquips.Length; i++)
        {
            if (Singleton<CardSys>.Inst.CardEquips[i] != 0)
            {
                sCardCombin item = Singleton<GData>.Inst.GetCardCombin(Singleton<CardSys>.Inst.CardEquips[i]);
                // A combination applies when its Country matches the warrior's Nation or equals
                // 10.
                if (item.Country == warData.Nation || item.Country == 10)
                {
                    for (int j = 0; j < item.Attrs.Length; j++)
                    {
                        GCalculate.SetAddTempValue(item.Attrs[j].Kind, (int)item.Attrs[j].Value, ref info.CardLvValue);
                    }
                }
            }
        }

        // Support boxes affect only warriors in the current team. Each box with a valid support ID
        // and a warrior assigned at a nonzero, valid index adds a share of that supporter's stats.
        if (Singleton<FormationSys>.Inst.CheckIsInNowTeam(manIdx, GetFormation(this.mTeam)))
        {
            for (byte i = 0; i < Singleton<FormationSys>.Inst.mSupportBox.Length; i++)
            {
                sWarriorSupportBox box = Singleton<FormationSys>.Inst.mSupportBox[i];

                if (box.ID == 0)
                    continue;

                if (box.WarIdx == 0 || box.WarIdx == GConst.Invalid_U8)
                    continue;

                sSaveMan man1 = new sSaveMan(true);
                GetNewSaveMan(box.WarIdx, ref man1);
                if (man1.ID == 0)
                {
                    continue;
                }
                sWarriorType chkWarData = Singleton<GData>.Inst.GetWarriorData(man1.ID);
                if (chkWarData.ID == 0)
                    continue;

                sWarriorSupport sportData = Singleton<GData>.Inst.GetWarriorSupportData(box.ID);
                if (sportData.ID == 0)
                    continue;

                // The rate stays 1 unless the supporter matches the box's nation (Camp 1) or group
                // (Camp 2), in which case FormationSys supplies the box's rate.
                float rate = 1;

                switch (sportData.Camp)
                {
                    case 1:     //Nation 
                        if (sportData.WarriorGroup == chkWarData.Nation)
                            rate = Singleton<FormationSys>.Inst.GetWarSupRate(i);
                        break;
                    case 2:     //Group 
                        if (sportData.WarriorGroup == chkWarData.Group)
                            rate = Singleton<FormationSys>.Inst.GetWarSupRate(i);
                        break;
                }

                sManTemp temp = this.GetManTemp(box.WarIdx);
                temp.ItemAy = this.GetManTemp(box.WarIdx).ItemAy;

                // The supporter's own count info is built by calling this method again for
                // box.WarIdx.
                sCountInfo info1 = this.GetNowCountInfo(box.WarIdx, this.GetNowTeam());
                GCalculate.CountWarSupManTemp(man1, ref temp, info1);

                // Each share is the supporter's attribute value times the effect value, divided by
                // GConst.ToPermillage, times the rate and floored. It is then added to the
                // matching flat attribute from GetPToValue.
                int addDP = Mathf.FloorToInt(GCalculate.GetTempValue(sportData.Effect[0].Kind, temp) * sportData.Effect[0].Value / GConst.ToPermillage * rate);
                int addMP = Mathf.FloorToInt(GCalculate.GetTempValue(sportData.Effect[1].Kind, temp) * sportData.Effect[1].Value / GConst.ToPermillage * rate);

                GCalculate.SetAddTempValue(GCalculate.GetPToValue(sportData.Effect[0].Kind), addDP, ref info.WarSupValue);
                GCalculate.SetAddTempValue(GCalculate.GetPToValue(sportData.Effect[1].Kind), addMP, ref info.WarSupValue);
            }
        }
        return info;
    }

    /// <summary>
    /// Rebuilds only the equipment part of an info from a slot array, giving it a fresh ten-entry
    /// array and skipping Invalid_U16 slots.
    /// </summary>
    public void ResetCountInfo(ushort[] itemAy, ref sCountInfo info)
    {
        info.EquipAy = new sSaveItem[10];
        for (int i = 0; i < itemAy.Length; ++i)
        {
            if (itemAy[i] == GConst.Invalid_U16)
            {
                continue;
            }

            info.EquipAy[i] = this.GetBagItem(itemAy[i]);
        }
    }


    /// <summary>
    /// Recomputes only TotalSkillLv, using ChangeSkillSys for GConst.MainRole and WarriorSys's
    /// rank-based open check for the others.
    /// </summary>
    public void ResetCountInfo(byte manIdx, sSaveMan man, ref sCountInfo info)
    {
        bool canUse = false;
        info.TotalSkillLv = 0;
        for (byte i = 0; i < man.SkillAy.Length; ++i)
        {
            if (manIdx == GConst.MainRole)
            {
                canUse = Singleton<ChangeSkillSys>.Inst.CheckCanUseSkill(man.SkillAy[i].Id);
            }
            else
            {
                canUse = Singleton<WarriorSys>.Inst.CheckOffOpenSkill(i, man.Rank);
            }

            if (canUse)
            {
                info.TotalSkillLv += man.SkillAy[i].Lv;
            }
        }
    }

    /// <summary>
    /// Adds the two attribute bonuses of every title whose flag is set in FlagAy.
    /// </summary>
    public sAddTemp ReCountFAppellationTemp()
    {
        sAddTemp info = new sAddTemp();

        foreach (KeyValuePair<ushort, sAppellation> item in Singleton<GData>.Inst.AppellationAy)
        {
            if (item.Value.ID == 0)
            {
                continue;
            }

            if (!this.CheckFlagAy(item.Value.appFlag))
            {
                continue;
            }

            GCalculate.SetAddTempValue(item.Value.appAddKind1, (int)item.Value.appAddNumer1, ref info);
            GCalculate.SetAddTempValue(item.Value.appAddKind2, (int)item.Value.appAddNumer2, ref info);
        }

        return info;
    }

    /// <summary>
    /// Rebuilds both bonus sets from scratch from warrior 0's job. Talents with PagePos 0,
    /// unlearned talents, other jobs and skills whose UseType is not 9 are skipped.
    /// </summary>
    public void ReCountJobSkillTemp(ref sAddTemp temp1, ref sAddTemp temp2)
    {
        temp1 = new sAddTemp();
        temp2 = new sAddTemp();
        byte lv = 0;
        sSkillType sillData = new sSkillType();
        sSaveMan man = GetWarrior(0);
        sWarriorType warData = Singleton<GData>.Inst.GetWarriorData(man.ID);

        foreach (KeyValuePair<ushort, sOfficeTanlent> item in Singleton<GData>.Inst.OfficeTanlent)
        {
            sOfficeTanlent temp = item.Value;
            if (temp.PagePos == 0)
            {
                continue;
            }

            // PagePos counts from 1, so position p reads lv[p - 1]. OfficeType must stay below the
            // five pages.
            if (JobSkillAy[temp.OfficeType].lv[temp.PagePos - 1] == 0)
            {
                continue;
            }

            if (temp.OfficeID == warData.Job)
            {
                sillData = Singleton<GData>.Inst.GetSkillData(temp.SkillID);
                lv = JobSkillAy[temp.OfficeType].lv[temp.PagePos - 1];

                if (sillData.UseType == 9)
                {
                    sShareEffect shareData = Singleton<GData>.Inst.GetSkillEffectData(sillData.EffectID);
                    for (int j = 0; j < shareData.Column.Length; j++)
                    {
                        // Column ID 13 adds and 14 subtracts Column3 + Column4 × (level - 1). For
                        // example 10 + 5 × (3 - 1) = 20 at level 3. Attribute kinds below 29 go
                        // into temp1 and the rest into temp2.
                        if (shareData.Column[j].ID == 13)
                        {
                            if (shareData.Column[j].Column2 < 29)
                            {
                                GCalculate.SetAddTempValue((byte)shareData.Column[j].Column2, (int)(shareData.Column[j].Column3 + shareData.Column[j].Column4 * (lv - 1)), ref temp1);
                            }
                            else
                            {
                                GCalculate.SetAddTempValue((byte)shareData.Column[j].Column2, (int)(shareData.Column[j].Column3 + shareData.Column[j].Column4 * (lv - 1)), ref temp2);
                            }
                        }
                        else if (shareData.Column[j].ID == 14)
                        {
                            if (shareData.Column[j].Column2 < 29)
                            {
                                GCalculate.SetAddTempValue((byte)shareData.Column[j].Column2, -(shareData.Column[j].Column3 + shareData.Column[j].Column4 * (lv - 1)), ref temp1);
                            }
                            else
                            {
                                GCalculate.SetAddTempValue((byte)shareData.Column[j].Column2, -(shareData.Column[j].Column3 + shareData.Column[j].Column4 * (lv - 1)), ref temp2);
                            }

                        }
                    }


                }
            }

        }
    }

    /// <summary>
    /// Always returns an empty bonus set.
    /// </summary>
    public sAddTemp RecountFriendTemp()
    {
        return new sAddTemp();
    }

    /// <summary>
    /// Positions outside the formation size return a default entry; team itself is not
    /// range-checked.
    /// </summary>
    public sBattlePosMan GetBattleFormation(byte team, byte num)
    {
        sBattlePosMan man = new sBattlePosMan();
        if (num >= 0 && num < GConst.Num_BattleFormation)
        {
            man = BattleFormation[team].batMan[num];
        }

        return man;
    }

    public int GetFormationUse(byte team)
    {
        return BattleFormation[team].Use;
    }

    /// <summary>
    /// Returns a fresh layout built with true only when the whole array is null; team must be a
    /// valid index.
    /// </summary>
    public sBattlePosAy GetFormation(byte team)
    {
        if (BattleFormation == null)
        {
            return new sBattlePosAy(true);
        }

        return BattleFormation[team];
    }

    /// <summary>
    /// Returns a default cache for invalid indexes, which are also logged, and for empty warrior
    /// slots.
    /// </summary>
    public sManTemp GetManTemp(byte wIdx)
    {
        sManTemp manTemp = new sManTemp();
        if (GCheck.CheckManIdx(wIdx))
        {
            if (CheckHasWarrior(wIdx))
            {
                manTemp = ManTempAy[wIdx];
            }
        }
        else
        {
            D.log("'GetManTemp' : You don't have this warrior");
        }

        return manTemp;
    }

    /// <summary>
    /// Writes only into occupied warrior slots; empty slots ignore the value.
    /// </summary>
    public void SetManTemp(byte wIdx, sManTemp manTemp)
    {
        if (CheckHasWarrior(wIdx))
        {
            ManTempAy[wIdx] = manTemp;
        }
    }

    /// <summary>
    /// Reads the first attribute of warrior 0's mount item. Values of 1000 or more lose 1000 first,
    /// and the result is divided by 10: 1250 gives 25, and 480 gives 48.
    /// </summary>
    public int GetMountsValue()
    {
        sCountInfo info = GetNowCountInfo(0);
        if (info.EquipAy[(int)EEquipPos.Mounts].AttrAy != null)
        {
            int power = info.EquipAy[(int)EEquipPos.Mounts].AttrAy[0];
            if (power >= 1000)
            {
                power -= 1000;
            }
            return power / 10;
        }
        return 0;
    }
    #endregion 武將

    #region Role
    // 主角等级
    public sLv2nExp4 Level
    {
        // Level, Lv and Exp all read and write the GConst.MainRole slot of WarriorAy.
        get { return WarriorAy[GConst.MainRole].Level; }
        set { WarriorAy[GConst.MainRole].Level = value; }
    }

    public ushort Lv
    {
        get
        {
            if (null == WarriorAy) { return 0; }

            return WarriorAy[GConst.MainRole].Level.Lv;
        }
        set
        {
            WarriorAy[GConst.MainRole].Level.Lv = value;
        }

    }
    public uint Exp
    {
        get { return WarriorAy[GConst.MainRole].Level.Exp; }
        set { WarriorAy[GConst.MainRole].Level.Exp = value; }
    }
    #endregion 角色

    #region 推關 / 派閥 /
    /// <summary>
    /// no is used as a direct index, while GetStageAttack subtracts 1 first.
    /// </summary>
    public void SetStageAttck(ushort no, byte Value)
    {
        StageAttack[no] = Value;
    }

    /// <summary>
    /// Numbers from 1 are shifted down by one, and 0 stays 0. Kind 1 returns the low four bits and
    /// kind 2 the high four; byte 0x3A gives 10 and 3. Other kinds and out-of-range numbers return
    /// Invalid_U8.
    /// </summary>
    public byte GetStageAttack(ushort no, byte kind)
    {
        if (no > 0) { no -= 1; }
        if (StageAttack.Length <= no) { return GConst.Invalid_U8; }

        switch (kind)
        {
            case 1: return (byte)(StageAttack[no] & 0x0F);
            case 2: return (byte)((StageAttack[no] >> 4));
            default: return GConst.Invalid_U8;
        }
    }

    public void ClearStageAttack()
    {
        System.Array.Clear(StageAttack, 0, StageAttack.Length);
    }

    /// <summary>
    /// Copies exactly 50 bytes from the buffer's current Index without advancing it.
    /// </summary>
    public void SetAllCollectionCount(ref ByteArray buf)
    {
        System.Array.Copy(buf.Data, buf.Index, CollectionCount, 0, 50);
    }

    public void SetCollectionCount(ushort no, byte Value)
    {
        if (GUtil.CheckIndex(CollectionCount, no))
        {
            CollectionCount[no] = Value;
        }
    }

    /// <summary>
    /// Entries 1 to 100 are packed two per byte, and any other number returns Invalid_U8. Entry 5
    /// gives index 4, byte 2 and remainder 0, so GetLo; entry 6 gives byte 2 and remainder 1, so
    /// GetHi.
    /// </summary>
    public byte GetCollectionCount(ushort no)
    {
        int temp = no;
        int tempCount = 0;
        if (no == 0 || no > 100) { return GConst.Invalid_U8; }

        //index 計算
        temp -= 1;
        tempCount = temp % 2;
        temp = temp / 2;

        switch (tempCount)
        {
            case 0: return BitUtil.GetLo(CollectionCount[temp]);
            case 1: return BitUtil.GetHi(CollectionCount[temp]);
            default: return GConst.Invalid_U8;
        }
    }
    /// <summary>
    /// Kind 1 sets the bit, kind 2 clears it, and other kinds do nothing.
    /// </summary>
    public void SetStageAchieveFlag(byte kind, ushort no)
    {
        switch (kind)
        {
            case 1:
                GFunction.Add_Flag(ref StageAchieve, no);
                break;
            case 2:
                GFunction.Del_Flag(ref StageAchieve, no);
                break;
        }
    }

    public bool CheckStageAchieve(ushort no)
    {
        return GUtil.GetFlag(StageAchieve, no);
    }

    /// <summary>
    /// Overwrites a whole byte of the bit array by index, unlike the bit-based SetStageAchieveFlag.
    /// </summary>
    public void SetStageAchieve(int id, byte Value)
    {
        StageAchieve[id] = Value;
    }
    #endregion

    #region 導航-尋路


    /// <summary>
    /// Also drops any deferred target, so a new MoveToTarget cancels a pending wait as well.
    /// </summary>
    public void ClearNavigationData()
    {
        m_Ptf.Clear();
        m_TargetPosition = Vector3.zero;
        this.EndEvent = null;
        this.ClearWaitPathFind();
    }

    /// <summary>
    /// Callback given to the player's movement. When the player is in the target scene and the
    /// target names an object, arrival triggers that object's interaction by search kind. EndEvent
    /// then runs, and all navigation state is cleared.
    /// </summary>
    void EndPathFind(bool isArrived)
    {
        if (LocalSceneID == m_Ptf.SceneID && (m_Ptf.SceneIndex != 0 || m_Ptf.ManID != 0))
        {
            if (isArrived)
            {
                if (m_Ptf.SearchKind == 1)
                {
                    MonoSingleton<NpcManager>.Inst.NpcTrigInputEvent(m_Ptf.SceneIndex);
                }
                else if (m_Ptf.SearchKind == 2)
                {
                    MonoSingleton<FloorManager>.Inst.TrigColliderEvent(m_Ptf.SceneIndex);
                }
                else if (m_Ptf.SearchKind == 4)
                {
                    MonoSingleton<DeviceManager>.Inst.DeviceTrigInputEvent(m_Ptf.SceneIndex);
                }
                else if (m_Ptf.SearchKind == 5)
                {
                    MonoSingleton<PlayerManager>.Inst.PlayerTrigInputEvent(m_Ptf.ManID, 6f);
                }
                else if (m_Ptf.SearchKind == 6)
                {
                    MonoSingleton<PickingManager>.Inst.PickingTrigInputEvent(m_Ptf.SceneIndex);
                }
            }
        }

        // EndEvent runs before ClearNavigationData, so a navigation it starts is wiped by that
        // clear.
        if (this.EndEvent != null)
        {
            EndEvent();
        }

        ClearNavigationData();
    }



    /// <summary>
    /// The portal index is pushed into the packet buffer before the send, which carries it with the
    /// town-portal request.
    /// </summary>
    public void TeleportToPortal(ushort portalindex)
    {
        TPacket.PushWord(portalindex);
        GSocket.SendMsg(ENetCmd.CS_CTA,
                        (byte)ECTA.RequestTownPortal, true);
    }

    /// <summary>
    /// Rejects a target with scene 0 or a player not attached to a role. It forwards with the short
    /// consume range as trigger distance and without ptf.ManID, so ManID is 0.
    /// </summary>
    public bool MoveToTarget(ref sPathFindNpc ptf, Action EndEvent = null, bool storeWaitPtf = true)
    {
        if (ptf.SceneID == 0)
        {
            return false;
        }

        if (!MonoSingleton<PlayerManager>.Inst.Self.isAttachToRole)
        {
            return false;
        }

        return MoveToTarget(ptf.SceneID, ptf.X, ptf.Y, ptf.SearchKind, ptf.SceneIndex, GConst.StandardConsumeRange_Short, EndEvent, storeWaitPtf);
    }

    /// <summary>
    /// Builds a mission-teleport command and hands it to portalcallback only after the price query
    /// succeeds, with the price set. A failed query never calls portalcallback.
    /// </summary>
    public void GetPortalCommand(sMissionPortalConsume mpc, System.Action<MissionPortalConsume> portalcallback)
    {
        MissionPortalConsume portalcmd = new MissionPortalConsume(new Action<sMissionPortalConsume, Action>((data, callback) =>
        {
            // A walk choice moves there on foot. Otherwise scene ID, search kind and scene index
            // are packed into a temporary buffer and sent as a paid mission teleport.
            if (data.isSelectMove == true)
            {
                MoveToTarget(ref data.ptf);
            }
            else
            {
                TPacket.PushWord(data.ptf.SceneID);
                TPacket.PushByte(data.ptf.SearchKind);
                TPacket.PushWord(data.ptf.SceneIndex);
                TPacket.SendBufToTemp();
                Singleton<UIConsumeSys>.Inst.Send_UIConsume(EUISell.MissionTeleport, TPacket.TempBuf);
            }

            if (callback != null)
            {
                callback();
            }
        }), mpc);

        UIConsumeSys.UIQueryCallback o = new UIConsumeSys.UIQueryCallback((success, id) =>
        {
            if (success)
            {
                portalcmd.SetPrize(Singleton<UIConsumeSys>.Inst.GetUIConsumerNextPrice(EUISell.MissionTeleport));
                portalcallback(portalcmd);
            }
        });

        Singleton<UIConsumeSys>.Inst.Send_UIQuery(EUISell.MissionTeleport, o);
    }


    /// <summary>
    /// Wraps a portal action in a PortalConsume and passes it to portalcallback. Free kinds deliver
    /// at once, while money kinds deliver only after a successful price query. Unknown kinds, or a
    /// town portal whose current scene has no city, deliver null.
    /// </summary>
    public void GetPortalCommand(ushort portalIndex, System.Action<PortalConsume> portalcallback)
    {
        PortalConsume portalcmd = null;

        sPortal temp = Singleton<GData>.Inst.GetPortal(portalIndex);
        sPortalData data = new sPortalData();
        data.portalIndex = portalIndex;
        data.prize = 0;
        data.isSelectMove = false;

        switch (temp.portalkind)
        {
            case EPortalKind.DirectMove:
                portalcmd = new PortalConsume(new Action<sPortalData, Action>((cdata, callback) =>
                {
                    MoveToTarget(temp.SceneID, temp.X, temp.Y, temp.SearchKind, temp.SceneIndex, GConst.StandardConsumeRange_Short);

                    if (callback != null)
                    {
                        callback();
                    }
                }), data);
                break;
            case EPortalKind.Teleport:
                portalcmd = new PortalConsume(new Action<sPortalData, Action>((cdata, callback) =>
                {
                    TeleportToPortal(portalIndex);

                    if (callback != null)
                    {
                        callback();
                    }
                }), data);
                break;
            // The choice between walking and teleporting is made here, from the scene the player
            // is in now, not when the command runs.
            case EPortalKind.MoveOrTeleport:
                if (temp.SceneID == MonoSingleton<SceneSys>.Inst.SceneID)
                {
                    portalcmd = new PortalConsume(new Action<sPortalData, Action>((cdata, callback) =>
                    {
                        MoveToTarget(temp.SceneID, temp.X, temp.Y, temp.SearchKind, temp.SceneIndex, GConst.StandardConsumeRange_Short);

                        if (callback != null)
                        {
                            callback();
                        }
                    }), data);
                }
                else
                {
                    portalcmd = new PortalConsume(new Action<sPortalData, Action>((cdata, callback) =>
                    {
                        TeleportToPortal(portalIndex);

                        if (callback != null)
                        {
                            callback();
                        }
                    }), data);
                }
                break;
            case EPortalKind.CampTeleport:
                portalcmd = new PortalConsume(new Action<sPortalData, Action>((cdata, callback) =>
                {
                    TeleportToPortal(portalIndex);

                    if (callback != null)
                    {
                        callback();
                    }
                }), data);
                break;
            // Camp 1 walks to SceneID and camp 2 walks to SceneID_2 when already in that scene;
            // everything else teleports.
            case EPortalKind.CampMoveTeleport:
                if (Singleton<GPlayerData>.Inst.Camp == 1 && temp.SceneID == MonoSingleton<SceneSys>.Inst.SceneID)
                {
                    portalcmd = new PortalConsume(new Action<sPortalData, Action>((cdata, callback) =>
                    {
                        MoveToTarget(temp.SceneID, temp.X, temp.Y, temp.SearchKind, temp.SceneIndex, GConst.StandardConsumeRange_Short);

                        if (callback != null)
                        {
                            callback();
                        }
                    }), data);
                }
                else if (Singleton<GPlayerData>.Inst.Camp == 2 && temp.SceneID_2 == MonoSingleton<SceneSys>.Inst.SceneID)
                {
                    portalcmd = new PortalConsume(new Action<sPortalData, Action>((cdata, callback) =>
                    {
                        MoveToTarget(temp.SceneID_2, temp.X_2, temp.Y_2, temp.SearchKind, temp.SceneIndex, GConst.StandardConsumeRange_Short);

                        if (callback != null)
                        {
                            callback();
                        }
                    }), data);
                }
                else
                {
                    portalcmd = new PortalConsume(new Action<sPortalData, Action>((cdata, callback) =>
                    {
                        TeleportToPortal(portalIndex);

                        if (callback != null)
                        {
                            callback();
                        }
                    }), data);
                }
                break;
            // Returns without the final portalcallback; delivery happens only inside the query
            // callback.
            case EPortalKind.Teleport_Money:
                {
                    portalcmd = new PortalConsume(new Action<sPortalData, Action>((cdata, callback) =>
                    {
                        Singleton<UIConsumeSys>.Inst.Send_UIConsume(EUISell.PorableShopTransfer, null, portalIndex);

                        if (callback != null)
                        {
                            callback();
                        }
                    }), data);

                    UIConsumeSys.UIQueryCallback l = new UIConsumeSys.UIQueryCallback((success, id) =>
                    {
                        if (success)
                        {
                            portalcmd.SetPrize(Singleton<UIConsumeSys>.Inst.GetUIConsumerNextPrice(EUISell.PorableShopTransfer));
                            portalcallback(portalcmd);
                        }
                    });

                    Singleton<UIConsumeSys>.Inst.Send_UIQuery(EUISell.PorableShopTransfer, l, true, portalIndex);
                }
                return;
            case EPortalKind.MoveOrTeleport_Money:
                {
                    portalcmd = new PortalConsume(new Action<sPortalData, Action>((cdata, callback) =>
                    {
                        // The city ownership check runs when the command executes. A walk choice
                        // walks; a zero price either pays to transfer into the player's own city
                        // from elsewhere or walks to the scene origin, and any other price pays.
                        bool isMycity = Singleton<AttackCitySys>.Inst.CheckIsMyCity(temp.SceneID);
                        if (cdata.isSelectMove == true)
                        {
                            MoveToTarget(temp.SceneID, temp.X, temp.Y, temp.SearchKind, temp.SceneIndex, GConst.StandardConsumeRange_Short);
                        }
                        else if (cdata.prize == 0)
                        {
                            if (isMycity == true && Singleton<GPlayerData>.Inst.LocalSceneID != temp.SceneID)
                            {
                                Singleton<UIConsumeSys>.Inst.Send_UIConsume(EUISell.PorableShopTransfer, null, portalIndex);
                            }
                            else
                            {
                                MoveToTarget(temp.SceneID, 0f, 0f, temp.SearchKind, temp.SceneIndex, GConst.StandardConsumeRange_Short);
                            }

                        }
                        else
                        {
                            Singleton<UIConsumeSys>.Inst.Send_UIConsume(EUISell.PorableShopTransfer, null, portalIndex);
                        }

                        if (callback != null)
                        {
                            callback();
                        }
                    }), data);

                    UIConsumeSys.UIQueryCallback l = new UIConsumeSys.UIQueryCallback((success, id) =>
                    {
                        if (success)
                        {
                            portalcmd.SetPrize(Singleton<UIConsumeSys>.Inst.GetUIConsumerNextPrice(EUISell.PorableShopTransfer));
                            portalcallback(portalcmd);
                        }
                    });

                    Singleton<UIConsumeSys>.Inst.Send_UIQuery(EUISell.PorableShopTransfer, l, true, portalIndex);
                }
                return;
            case EPortalKind.MoveOrTeleportTown_Money:
                // The target is the city of the scene the player is in, and ownership is checked
                // now, while the command is built.
                sSceneType newSceneData = Singleton<GData>.Inst.GetSceneData(Singleton<GPlayerData>.Inst.LocalSceneID);
                ushort targetSceneID = newSceneData.CityNo;
                if (targetSceneID != 0)
                {
                    bool isMycity = Singleton<AttackCitySys>.Inst.CheckIsMyCity(targetSceneID);
                    portalcmd = new PortalConsume(new Action<sPortalData, Action>((cdata, callback) =>
                    {
                        if (cdata.isSelectMove == true)
                        {
                            MoveToTarget(targetSceneID, 0f, 0f, temp.SearchKind, temp.SceneIndex, GConst.StandardConsumeRange_Short);
                        }
                        else if (cdata.prize == 0)
                        {
                            if (isMycity == true && Singleton<GPlayerData>.Inst.LocalSceneID != targetSceneID)
                            {
                                Singleton<UIConsumeSys>.Inst.Send_UIConsume(EUISell.PorableShopTransfer, null, portalIndex);
                            }
                            else
                            {
                                MoveToTarget(targetSceneID, 0f, 0f, temp.SearchKind, temp.SceneIndex, GConst.StandardConsumeRange_Short);
                            }

                        }
                        else
                        {
                            Singleton<UIConsumeSys>.Inst.Send_UIConsume(EUISell.PorableShopTransfer, null, portalIndex);
                        }

                        if (callback != null)
                        {
                            callback();
                        }
                    }), data);

                    UIConsumeSys.UIQueryCallback l = new UIConsumeSys.UIQueryCallback((success, id) =>
                    {
                        if (success)
                        {
                            portalcmd.SetPrize(Singleton<UIConsumeSys>.Inst.GetUIConsumerNextPrice(EUISell.PorableShopTransfer));
                            portalcallback(portalcmd);
                        }
                    });

                    Singleton<UIConsumeSys>.Inst.Send_UIQuery(EUISell.PorableShopTransfer, l, true, portalIndex);
                    return;
                }
                // A current scene without a city reaches the final delivery with portalcmd still
                // null.
                break;


        }
        portalcallback(portalcmd);
    }

    /// <summary>
    /// Shows a paid-transfer box whose transfer button runs beforeStartAction and then spends the
    /// consume. Without onMove the alternate text IDs are used and no move choice is implied.
    /// </summary>
    void ShowPortalMessageBox(ushort portalIndex, sPortal portal, string onMoveText, OnClickEvent3 onMove, Action beforeStartAction = null, Action cancelAction = null)
    {
        OnClickEvent3 onClickTransfer = new OnClickEvent3((obj, index) =>
        {
            if (beforeStartAction != null)
            {
                beforeStartAction();
            }
            Singleton<UIConsumeSys>.Inst.Send_UIConsume(EUISell.PorableShopTransfer, null, portalIndex);
        });

        OnClickEvent3 onCancel = new OnClickEvent3((obj, index) =>
        {
            if (cancelAction != null)
            {
                cancelAction();
            }
        });

        uint msgID = 21700;
        uint moveID = 21698;

        if (onMove == null)
        {
            msgID = 21702;
            moveID = 21701;
        }

        Singleton<GMessage>.Inst.ShowMessageBoxByNeedValue(
                                            GText.Get(msgID),       // 确定要扣去x个道具才能移动到%地图名%x?
                                            GText.Get(moveID),      // 移动到
                                            GText.Get(21699),       // 到达目的地
                                            MonoSingleton<UGUIManager>.Inst.GetSprite("bk060"),     // 藍色目的地按鈕圖片
                                            Singleton<UIConsumeSys>.Inst.GetUIConsumerNextPrice(EUISell.PorableShopTransfer).ToString(),         // 顯示扣除的道具 EX = 1
                                            string.Empty,           // EX = 道具圖片
                                            null,                   // EX = 道具按下顯示資訊
                                            string.Empty,           // EX = ? 
                                            onCancel,               // 取消按鈕事件
                                            10,                     // GMsgKind 為 + 其他按鈕時，設10
                                            onMove,                 // 第二顆按鈕事件-移動
                                            11,                     // 第二顆 GMsgKind 設 11
                                            onMoveText,             // 第二顆按鈕文字
                                            onClickTransfer,        // 第三顆按鈕事件-傳送
                                            999,
                                            GText.Get(20674)        // 確定 上 
                                            );
    }

    //處理Port
    public void MoveToPortal(ushort portalIndex, Action beforeStartAction = null, Action cancelAction = null)
    {
        // Acts on a portal at once instead of building a command. A detached player or a portal
        // with scene 0 runs cancelAction. Money kinds query the price first and show a box, and a
        // failed query runs cancelAction.
        if (!MonoSingleton<PlayerManager>.Inst.Self.isAttachToRole)
        {
            if (cancelAction != null)
            {
                cancelAction();
            }
            return;
        }

        sPortal temp = Singleton<GData>.Inst.GetPortal(portalIndex);
        if (temp.SceneID == 0)
        {
            if (cancelAction != null)
            {
                cancelAction();
            }
            return;
        }

        switch (temp.portalkind)
        {
            case EPortalKind.DirectMove:
                if (beforeStartAction != null)
                {
                    beforeStartAction();
                }
                MoveToTarget(temp.SceneID, temp.X, temp.Y, temp.SearchKind, temp.SceneIndex, GConst.StandardConsumeRange_Short);
                break;
            case EPortalKind.Teleport:
                if (beforeStartAction != null)
                {
                    // Only this branch catches exceptions from beforeStartAction, so the teleport
                    // request is still sent when it throws.
                    try
                    {
                        beforeStartAction();
                    }
                    catch (Exception ex)
                    {
                        D.error(ex.Message);
                    }
                }
                TeleportToPortal(portalIndex);
                break;
            case EPortalKind.MoveOrTeleport:
                if (temp.SceneID == MonoSingleton<SceneSys>.Inst.SceneID)
                {
                    if (beforeStartAction != null)
                    {
                        beforeStartAction();
                    }
                    MoveToTarget(temp.SceneID, temp.X, temp.Y, temp.SearchKind, temp.SceneIndex, GConst.StandardConsumeRange_Short);
                }
                else
                {
                    if (beforeStartAction != null)
                    {
                        beforeStartAction();
                    }
                    TeleportToPortal(portalIndex);
                }
                break;

            case EPortalKind.CampTeleport:
                if (beforeStartAction != null)
                {
                    beforeStartAction();
                }
                TeleportToPortal(portalIndex);
                break;

            case EPortalKind.CampMoveTeleport:
                if (Singleton<GPlayerData>.Inst.Camp == 1 && temp.SceneID == MonoSingleton<SceneSys>.Inst.SceneID)
                {
                    if (beforeStartAction != null)
                    {
                        beforeStartAction();
                    }
                    MoveToTarget(temp.SceneID, temp.X, temp.Y, temp.SearchKind, temp.SceneIndex, GConst.StandardConsumeRange_Short);
                }
                else if (Singleton<GPlayerData>.Inst.Camp == 2 && temp.SceneID_2 == MonoSingleton<SceneSys>.Inst.SceneID)
                {
                    if (beforeStartAction != null)
                    {
                        beforeStartAction();
                    }
                    MoveToTarget(temp.SceneID_2, temp.X_2, temp.Y_2, temp.SearchKind, temp.SceneIndex, GConst.StandardConsumeRange_Short);
                }
                else
                {
                    if (beforeStartAction != null)
                    {
                        beforeStartAction();
                    }
                    TeleportToPortal(portalIndex);
                }
                break;
            case EPortalKind.Teleport_Money:
                UIConsumeSys.UIQueryCallback Fp = new UIConsumeSys.UIQueryCallback((success, id) =>
                {
                    if (success)
                    {
                        ShowPortalMessageBox(portalIndex, temp, string.Empty, null, beforeStartAction, cancelAction);
                    }
                    else
                    {
                        if (cancelAction != null)
                        {
                            cancelAction();
                        }
                    }

                });

                Singleton<UIConsumeSys>.Inst.Send_UIQuery(EUISell.PorableShopTransfer, Fp, true, portalIndex);
                break;
            case EPortalKind.MoveOrTeleport_Money:
                OnClickEvent3 onMoveA = new OnClickEvent3((obj, index) =>
                {
                    if (beforeStartAction != null)
                    {
                        beforeStartAction();
                    }
                    MoveToTarget(temp.SceneID, temp.X, temp.Y, temp.SearchKind, temp.SceneIndex, GConst.StandardConsumeRange_Short);
                });

                UIConsumeSys.UIQueryCallback Gp = new UIConsumeSys.UIQueryCallback((success, id) =>
                {
                    if (success)
                    {
                        ShowPortalMessageBox(portalIndex, temp, GText.Get(21697), onMoveA, beforeStartAction, cancelAction);
                    }
                    else
                    {
                        if (cancelAction != null)
                        {
                            cancelAction();
                        }
                    }
                });

                Singleton<UIConsumeSys>.Inst.Send_UIQuery(EUISell.PorableShopTransfer, Gp, true, portalIndex);
                break;
            case EPortalKind.MoveOrTeleportTown_Money:
                OnClickEvent3 onMoveB = new OnClickEvent3((obj, index) =>
                {
                    if (beforeStartAction != null)
                    {
                        beforeStartAction();
                    }

                    // The city is looked up when the button is pressed; a scene without a city
                    // ends silently after beforeStartAction has run.
                    sSceneType newSceneData = Singleton<GData>.Inst.GetSceneData(Singleton<GPlayerData>.Inst.LocalSceneID);
                    ushort targetSceneID = newSceneData.CityNo;
                    if (targetSceneID == 0)
                    { return; }
                    MoveToTarget(targetSceneID, 0f, 0f, temp.SearchKind, temp.SceneIndex, GConst.StandardConsumeRange_Short);
                });

                UIConsumeSys.UIQueryCallback G2p = new UIConsumeSys.UIQueryCallback((success, id) =>
                {
                    if (success)
                    {
                        ShowPortalMessageBox(portalIndex, temp, GText.Get(21697), onMoveB, beforeStartAction, cancelAction);
                    }
                    else
                    {
                        if (cancelAction != null)
                        {
                            cancelAction();
                        }
                    }
                });

                Singleton<UIConsumeSys>.Inst.Send_UIQuery(EUISell.PorableShopTransfer, G2p, true, portalIndex);
                break;
        }
    }




    /// <summary>
    /// Starts navigation. The target must be resolvable: NPC search requires a visible NPC, and
    /// other object kinds require the object to exist. On success it stores m_Ptf, notifies
    /// SetMoveTarget, hands EndPathFind to the player's movement and returns true.
    /// </summary>
    public bool MoveToTarget(ushort sceneID,
                                    float posX,
                                    float posY,
                                    byte searchkind = 1,
                                    ushort sceneindex = 0,
                                    float Trigdist = GConst.StandardTriggerRange_Short,
                                    Action EndEvent = null,
                                    bool storeWaitPtf = true,
                                    uint ManID = 0
                                    )
    {
        if (!MonoSingleton<PlayerManager>.Inst.Self.isAttachToRole)
        {
            return false;
        }

        // Runs before any lookup, so a failed lookup still cancels the previous target and any
        // pending wait.
        ClearNavigationData();

        // Live object positions are used only in the current scene and when an object index or
        // ManID is given. Elsewhere posX and posY become x and z. A search kind outside 1, 2, 4, 5
        // and 6 in this branch leaves the zero target from the clear.
        if (sceneID == MonoSingleton<SceneSys>.Inst.SceneID && (sceneindex > 0 || ManID > 0))
        {
            if (searchkind == 1)
            {
                NpcDataEx npc = MonoSingleton<NpcManager>.Inst.GetNpc(sceneindex);
                if (npc == null || !npc.Visible)
                {
                    return false;
                }

                m_TargetPosition = new Vector3(npc.Position.x, 0f, npc.Position.z);
            }
            else if (searchkind == 2)
            {
                FloorData floor = MonoSingleton<FloorManager>.Inst.GetFloor(sceneindex);
                if (floor == null)
                {
                    return false;
                }

                m_TargetPosition = new Vector3(floor.transform.position.x, 0f, floor.transform.position.z);
            }
            else if (searchkind == 4)
            {
                DeviceData device = MonoSingleton<DeviceManager>.Inst.GetDevice(sceneindex);
                if (device == null)
                {
                    return false;
                }

                m_TargetPosition = new Vector3(device.transform.position.x, 0f, device.transform.position.z);
            }
            else if (searchkind == 5)
            {
                PlayerData player = MonoSingleton<PlayerManager>.Inst.GetPlayer(ManID);
                if (player == null)
                {
                    return false;
                }

                m_TargetPosition = new Vector3(player.Position.x, 0f, player.Position.z);
            }
            else if (searchkind == 6)
            {
                PickingData picking = MonoSingleton<PickingManager>.Inst.GetPicking(sceneindex);
                if (picking == null)
                {
                    return false;
                }

                m_TargetPosition = new Vector3(picking.transform.position.x, 0f, picking.transform.position.z);
            }
        }
        else
        {
            m_TargetPosition = new Vector3(posX, 0f, posY);
        }


        m_Ptf.SceneID = sceneID;
        m_Ptf.X = m_TargetPosition.x;
        m_Ptf.Y = m_TargetPosition.z;
        m_Ptf.SearchKind = searchkind;
        m_Ptf.SceneIndex = sceneindex;
        m_Ptf.ManID = ManID;

        this.EndEvent = EndEvent;

        Singleton<NotifyManager>.Inst.Notify(EMainRoleAction.SetMoveTarget);

        MonoSingleton<PlayerManager>.Inst.Self.MoveToTarget(sceneID, m_TargetPosition, Trigdist, this.EndPathFind);

        // Records the same target as a scene-conditioned wait, so it is dropped on EnterEvent.
        if (storeWaitPtf)
        {
            SetWaitPathFind(ref m_Ptf);
        }

        return true;
    }

    /// <summary>
    /// Deferred target copied from ptf with condition Scene.
    /// </summary>
    public void SetWaitPathFind(ref sPathFindNpc ptf)
    {
        m_WaitPtf = ptf;
        m_WaitCond = EWaitPathFindCond.Scene;
    }
    /// <summary>
    /// Defaults to the Win condition, which isTrigPathFind accepts without checking the battle
    /// result.
    /// </summary>
    public void SetWaitPathFind(ushort sceneID,
                                    float posX,
                                    float posY,
                                    byte searchkind,
                                    ushort sceneindex,
                                    EWaitPathFindCond cond = EWaitPathFindCond.Win)
    {
        m_WaitPtf.SceneID = sceneID;
        m_WaitPtf.X = posX;
        m_WaitPtf.Y = posY;
        m_WaitPtf.SearchKind = searchkind;
        m_WaitPtf.SceneIndex = sceneindex;
        m_WaitCond = cond;
    }

    public void ClearWaitPathFind()
    {
        m_WaitPtf.SceneID = 0;
        m_WaitPtf.X = 0f;
        m_WaitPtf.Y = 0f;
        m_WaitPtf.SearchKind = 0;
        m_WaitPtf.SceneIndex = 0;
        m_WaitCond = EWaitPathFindCond.None;
    }

    /// <summary>
    /// Sets the current target fields without resolving a position or starting movement.
    /// </summary>
    public void SetPathFind(ushort sceneID, float posX, float posY, byte searchkind, ushort sceneindex)
    {
        m_Ptf.SceneID = sceneID;
        m_Ptf.X = posX;
        m_Ptf.Y = posY;
        m_Ptf.SearchKind = searchkind;
        m_Ptf.SceneIndex = sceneindex;
    }

    /// <summary>
    /// Returns false when no target index and no position are stored. A same-scene NPC target with
    /// no position gets the NPC's current position, and a missing or hidden NPC gives false.
    /// </summary>
    private bool ResumeMoveToTarget()
    {
        if (m_Ptf.SceneIndex == 0 && m_TargetPosition == Vector3.zero)
        {
            return false;
        }

        if (m_Ptf.SceneID == LocalSceneID && m_Ptf.SceneIndex > 0 && m_TargetPosition == Vector3.zero)
        {
            NpcDataEx npc = MonoSingleton<NpcManager>.Inst.GetNpc(m_Ptf.SceneIndex);
            if (npc == null || !npc.Visible)
            {
                return false;
            }

            m_TargetPosition = new Vector3(npc.Position.x, 0f, npc.Position.z);
        }

        // The fields of m_Ptf are read into arguments before the inner MoveToTarget clears it, so
        // resuming from the stored target works. Any stored EndEvent is not passed on.
        return MoveToTarget(ref m_Ptf);
    }
    #endregion

    #region 星星 / 成就
    /// <summary>
    /// Adds the entry or overwrites an existing one, replacing both Star and StarSum.
    /// </summary>
    public void AddStageStar(uint ChapterID, byte Star, byte StarCount)
    {
        sChapterStar temp = new sChapterStar();

        temp.Star = Star;
        temp.StarSum = StarCount;

        if (!StageStar.ContainsKey(ChapterID))
        {
            StageStar.Add(ChapterID, temp);
        }
        else
        {
            StageStar[ChapterID] = temp;
        }
    }

    /// <summary>
    /// The indexer throws KeyNotFoundException for an unknown ID; only Star changes and StarSum is
    /// kept.
    /// </summary>
    public void SetStageStar(uint StageID, byte StarCount)
    {
        sChapterStar temp = StageStar[StageID];
        temp.Star = StarCount;
        StageStar[StageID] = temp;
    }

    public void SetChapterStar(uint ChapterId, byte StarCount)
    {
        sChapterStar temp = StageStar[ChapterId];
        temp.Star = StarCount;
        StageStar[ChapterId] = temp;
    }

    /// <summary>
    /// Unknown IDs return a default entry instead of throwing.
    /// </summary>
    public sChapterStar GetStageStar(uint StageID)
    {
        if (StageStar.ContainsKey(StageID))
        {
            return StageStar[StageID];
        }
        else
        {
            return new sChapterStar();
        }
    }

    public void InitAchieveStar()
    {
        //把每一節都101，101,101這樣加入DIC
        foreach (uint StageIndex in Singleton<GData>.Inst.ChapterStageAy.Keys)
        {
            AddStageStar(StageIndex, 0, 3);
            // Chapter key derived from the stage ID: for stage 101203, 101203 / 10 / 100 = 101,
            // times 1000 is 101000, and adding 101203 % 10 gives 101003. With the same ID the two
            // bytes below become 1 and 1.
            uint chapterId = StageIndex / 10 / 100 * 1000 + (StageIndex % 10);
            if (!StageStar.ContainsKey(chapterId))
            {
                byte age = (byte)(StageIndex / 100000);
                byte sec = (byte)(StageIndex / 10 / 100 % 100);
                // A chapter's maximum is three stars for each stage GData counts for that chapter.
                AddStageStar(chapterId, 0, (byte)(Singleton<GData>.Inst.GetLevelQuantity_SingleChapter(age, sec) * 3));
            }
        }
    }

    public void UpdateAllAchieveStar()
    {
        //把每一個StageID都判段過是否達成星星，累加至ChapterStar
        foreach (uint StageIndex in Singleton<GData>.Inst.ChapterStageAy.Keys)
        {
            if (Singleton<GData>.Inst.ChapterStageAy[StageIndex].Kind == EChapterBaseKind.Award)
            {
                continue;
            }
            // Stars are counted from three achievement bits: passed, two-star and three-star.
            // CurrentStage ends as the last passed stage in the dictionary's enumeration order.
            byte t = 0;
            if (CheckStageAchieve(Singleton<GData>.Inst.ChapterStageAy[StageIndex].PassFlag))
            {
                t++;
                CurrentStage = StageIndex;          //當前故事的章節
            }

            if (CheckStageAchieve(Singleton<GData>.Inst.ChapterStageAy[StageIndex].TwoStarFlag))
            {
                t++;
            }

            if (CheckStageAchieve(Singleton<GData>.Inst.ChapterStageAy[StageIndex].ThreeStarFlag))
            {
                t++;
            }

            if (StageStar.ContainsKey(StageIndex))
            {
                SetStageStar(StageIndex, t);
            }
            else
            {
                AddStageStar(StageIndex, t, 3);
            }

            uint chapterId = StageIndex / 10 / 100 * 1000 + (StageIndex % 10);
            if (!StageStar.ContainsKey(chapterId))
            {
                byte age = (byte)(StageIndex / 100000);
                byte sec = (byte)(StageIndex / 10 / 100 % 100);
                AddStageStar(chapterId, t,
                    (byte)(Singleton<GData>.Inst.GetLevelQuantity_SingleChapter(age, sec) * 3));

            }
            else
            {
                // Adds to the chapter's existing Star, so each call increases chapter totals again
                // unless they were zeroed first, as CleanAllAchieveStarData does.
                sChapterStar temp1 = StageStar[chapterId];
                temp1.Star += t;
                SetChapterStar(chapterId, temp1.Star);
            }
        }
    }

    /// <summary>
    /// Incremental version: only stages whose star count changed update their chapter, by removing
    /// the old count and adding the new. A chapter at 5 with a stage going from 1 to 3 becomes 7.
    /// </summary>
    public void UpdateChapterStarSum()
    {
        foreach (uint StageIndex in Singleton<GData>.Inst.ChapterStageAy.Keys)
        {
            if (Singleton<GData>.Inst.ChapterStageAy[StageIndex].Kind == EChapterBaseKind.Award)
            {
                continue;
            }

            // Both the stage and its chapter must already exist in StageStar, or the indexers
            // throw.
            sChapterStar sc = StageStar[StageIndex];
            byte oldStarcount = sc.Star;

            byte star = 0;
            if (CheckStageAchieve(Singleton<GData>.Inst.ChapterStageAy[StageIndex].PassFlag))
            {
                star++;
                CurrentStage = StageIndex;          //當前故事的章節
            }

            if (CheckStageAchieve(Singleton<GData>.Inst.ChapterStageAy[StageIndex].TwoStarFlag))
            {
                star++;
            }

            if (CheckStageAchieve(Singleton<GData>.Inst.ChapterStageAy[StageIndex].ThreeStarFlag))
            {
                star++;
            }

            if (oldStarcount != star)
            {
                SetStageStar(StageIndex, star);

                uint chapterId = StageIndex / 10 / 100 * 1000 + (StageIndex % 10);
                sChapterStar temp1 = StageStar[chapterId];
                temp1.Star = (byte)(temp1.Star - oldStarcount + star);
                SetChapterStar(chapterId, temp1.Star);
            }
        }
    }
    #endregion

    #region 重登數值更新

    public void CleanAllAchieveStarData()
    {
        // Keys are copied into an array first so SetStageStar's writes do not happen while the
        // dictionary's key collection is being enumerated.
        uint[] keys = new uint[StageStar.Count];
        StageStar.Keys.CopyTo(keys, 0);

        for (int i = 0; i < keys.Length; i++)
        {
            SetStageStar(keys[i], 0);
        }
    }
    #endregion

    /// <summary>
    /// Runs after a battle. A stored deferred target is walked to when its condition holds and is
    /// cleared in either case.
    /// </summary>
    private void TrigWaitPathFind()
    {
        if (m_WaitPtf.SceneID > 0)
        {
            if (!this.isTrigPathFind())
            {
                ClearWaitPathFind();
                return;
            }

            MoveToTarget(m_WaitPtf.SceneID, m_WaitPtf.X, m_WaitPtf.Y, m_WaitPtf.SearchKind, m_WaitPtf.SceneIndex);
            // MoveToTarget stores a new Scene wait by default; clearing afterwards keeps that from
            // lasting.
            ClearWaitPathFind();
        }
    }

    /// <summary>
    /// Condition None requires a battle win and Lose requires a loss; every other condition,
    /// including Win and Scene, passes.
    /// </summary>
    private bool isTrigPathFind()
    {
        switch (m_WaitCond)
        {
            case EWaitPathFindCond.None:
                return MonoSingleton<BattleSys>.Inst.Result == EBattleResult.Win;
            case EWaitPathFindCond.Lose:
                return MonoSingleton<BattleSys>.Inst.Result == EBattleResult.Lose;
            default:
                return true;
        }
    }
    #region PlayerManager

    /// <summary>
    /// Keeps EnterScene's work to once per scene; ExitScene resets it.
    /// </summary>
    bool mEnterSceneCheck;

    /// <summary>
    /// Called on both scene-finished and role-loaded notifications. It proceeds only when the scene
    /// has loaded and the player is attached to a role, so whichever arrives second does the work.
    /// </summary>
    private void EnterScene()
    {
        if (!MonoSingleton<SceneSys>.Inst.IsLoadingComplete)
        {
            return;
        }

        if (!MonoSingleton<PlayerManager>.Inst.Self.isAttachToRole)
        {
            return;
        }

        if (mEnterSceneCheck)
        {
            return;
        }

        if (NewHandBattle.isEnterNewHandScene(MonoSingleton<SceneSys>.Inst.SceneID))
        {
            NewHandBattle.EnterScene();
        }
        else
        {
            MonoSingleton<UGUIManager>.Inst.OpenUI(UIType.DIS024_TimeOut);
            // When nothing can be resumed, the player object is set inactive and active again.
            if (!ResumeMoveToTarget())
            {
                if (MonoSingleton<PlayerManager>.Inst.Self.Active)
                {
                    MonoSingleton<PlayerManager>.Inst.Self.Active = false;
                    MonoSingleton<PlayerManager>.Inst.Self.Active = true;
                }
            }
        }

        mEnterSceneCheck = true;
    }

    /// <summary>
    /// Navigation is dropped only when its target is the scene being left; targets in other scenes
    /// survive for ResumeMoveToTarget.
    /// </summary>
    public void ExitScene()
    {
        if (m_Ptf.SceneID > 0 && m_Ptf.SceneID == mLocalSceneID)
        {
            ClearNavigationData();
        }

        mEnterSceneCheck = false;
    }

    #endregion PlayerManager

    //SceneManager Event
    public void OnStateChange(ESceneStatus state)
    {
        switch (state)
        {
            case ESceneStatus.FinishLoadingScene:

                EnterScene();
                break;
            case ESceneStatus.EnterEvent:
                // Only scene-conditioned waits are dropped when an event starts.
                if (m_WaitCond == EWaitPathFindCond.Scene)
                {
                    ClearWaitPathFind();
                }
                break;
            case ESceneStatus.LeaveBattle:
                TrigWaitPathFind();
                break;
        }
    }

    public void OnStateChange(EMainRoleAction state)
    {
        if (state == EMainRoleAction.LoadingComplete)
        {
            EnterScene();
        }
    }

    public void OnStateChange(sUrltext state)
    {
        if (state.Func == EUrlFunc.Navigation)
        {
            // Navigation link: parameter 0 is the scene, and parameters 1 and 2 are divided by
            // 1000 to give x and z. Search kind 1 is used with no object index.
            MoveToTarget((ushort)state.paramAy[0], (float)(state.paramAy[1] / 1000), (float)(state.paramAy[2] / 1000), 1, 0);
        }
    }

    /// <summary>
    /// Unregisters the three watcher interfaces only while NotifyManager still exists, then runs
    /// the base cleanup.
    /// </summary>
    protected override void OnDestroyInst()
    {
        if (Singleton<NotifyManager>.IsExist)
        {
            Singleton<NotifyManager>.Inst.UnRegister((IWatcher<EMainRoleAction>)this);
            Singleton<NotifyManager>.Inst.UnRegister((IWatcher<ESceneStatus>)this);
            Singleton<NotifyManager>.Inst.UnRegister((IWatcher<sUrltext>)this);
        }
        base.OnDestroyInst();
    }

    /// <summary>
    /// Resets by range with direct writes, so no flag notifications are sent. The collection
    /// counts, stage-attack bytes, flag bits 7001-7900 and dynamic IDs 1001-2000 are always
    /// cleared. isWeek adds bits 8001-8100 and IDs 2001-2950, and isMonth adds bits 7901-8000, IDs
    /// 2951-3000 and role counters 181-200.
    /// </summary>
    private void ClearPlayerData(bool isWeek, bool isMonth)
    {
        System.Array.Clear(CollectionCount, 0, CollectionCount.Length);
        ClearStageAttack();

        for (int i = 7001; i <= 7900; ++i)
        {
            GUtil.SetFlag(FlagAy, i, false);
        }

        for (int i = 0; i < DynamicFlag.Length; ++i)
        {
            if (DynamicFlag[i].ID >= 1001 && DynamicFlag[i].ID <= 2000)
            {
                DynamicFlag[i].Clear();
            }
        }

        if (isWeek == true)
        {
            for (int i = 8001; i <= 8100; ++i)
            {
                GUtil.SetFlag(FlagAy, i, false);
            }
            for (int i = 0; i < DynamicFlag.Length; ++i)
            {
                if (DynamicFlag[i].ID >= 2001 && DynamicFlag[i].ID <= 2950)
                {
                    DynamicFlag[i].Clear();
                }
            }
        }

        if (isMonth == true)
        {
            for (int i = 7901; i <= 8000; ++i)
            {
                GUtil.SetFlag(FlagAy, i, false);
            }

            for (int i = 0; i < DynamicFlag.Length; ++i)
            {
                if (DynamicFlag[i].ID >= 2951 && DynamicFlag[i].ID <= 3000)
                {
                    DynamicFlag[i].Clear();
                }
            }

            //重置角色計數器
            for (byte i = 181; i <= 200; ++i)
            {
                Singleton<RoleCountSys>.Inst.ClearRoleCount(i);
            }
        }
    }

    /// <summary>
    /// Clears player data first, then resets the other systems' counters and stock, and finally
    /// broadcasts an sFixPlayerNotify carrying the same two options.
    /// </summary>
    public void Fix_PlayerData(bool isWeek, bool isMonth)
    {
        ClearPlayerData(isWeek, isMonth);

        Singleton<RoleCountSys>.Inst.Clear();
        Singleton<UIConsumeSys>.Inst.Clear();
        //重置採集紀錄
        Singleton<CollectionSys>.Inst.Clear();
        //重置限量商品
        Singleton<LimitedProductSys>.Inst.DailyClear();
        //廣發fix事件
        Singleton<NotifyManager>.Inst.Notify(new sFixPlayerNotify(isWeek, isMonth));
    }

    #region Mail
    public ushort MailNowNum
    {
        get { return mNowMailNum; }
    }

    /// <summary>
    /// Allocates a fresh array, dropping earlier mail; a zero count is only logged.
    /// </summary>
    public void InitMail(ushort mailNum)
    {
        this.mNowMailNum = mailNum;
        if (mNowMailNum <= 0) { D.error("Mail Num Error!!"); }
        MailAy = new sMailData[mailNum];
        D.log(" MailAyMailAyMailAy: " + MailAy.Length);
    }

    /// <summary>
    /// Unlike InitMail, Array.Resize keeps existing entries up to the new length.
    /// </summary>
    public void ReSetMailNum(ushort mailNum)
    {
        mNowMailNum = mailNum;
        if (mNowMailNum <= 0) { D.error("Mail Num Error!!"); }
        Array.Resize(ref MailAy, mailNum);
    }

    public sMailData GetMailItem(ushort Idx)
    {
        return MailAy[Idx];
    }

    public void SetMailItem(ushort Idx, sMailData aMail)
    {
        if (Idx < 0 || Idx >= MailAy.Length)
        {
            D.log("Mail idx error");
            return;
        }
        MailAy[Idx] = aMail;
    }
    #endregion

    public void SetJobSkillPage(byte page, sJobSkillPage skillAy)
    {
        JobSkillAy[page] = skillAy;
    }

    /// <summary>
    /// Out-of-range pages or positions are ignored.
    /// </summary>
    public void SetJobSkillLv(byte page, byte pos, byte lv)
    {
        if (page >= JobSkillAy.Length)
        {
            return;
        }

        if (pos >= JobSkillAy[page].lv.Length)
        {
            return;
        }

        JobSkillAy[page].lv[pos] = lv;
    }

    public sJobSkillPage GetJobSkill(byte pos)
    {
        return JobSkillAy[pos];
    }

    /// <summary>
    /// Works through a copy of each page because lv is an array, and the copy refers to the same
    /// array as JobSkillAy.
    /// </summary>
    public void ClearAllJobSkillData()
    {
        for (byte i = 0; i < 5; ++i)
        {
            sJobSkillPage temp = GetJobSkill(i);
            for (int j = 0; j < temp.lv.Length; j++)
            {
                temp.lv[j] = 0;
            }
        }

    }

    /// <summary>
    /// A positive stateID loads the buff's effect into slot idx, with StateGroup set to the buff's
    /// Group minus 100, so 105 gives 5, and adds its values. stateID 0 clears that slot's PlusValue
    /// or LessValue by its group, or all slots for any other group.
    /// </summary>
    public void SetStateValue(ushort stateID, byte group, byte idx)
    {
        sAddTemp temp = new sAddTemp();

        //效果
        sShareEffect cdb = new sShareEffect(true);

        if (stateID > 0)
        {
            sBuffType buffData = Singleton<GData>.Inst.GetBuffData(stateID);
            cdb = Singleton<GData>.Inst.GetSkillEffectData(buffData.EffectID);
            mStateValueAy[idx].EffectID = buffData.EffectID;
            mStateValueAy[idx].StateGroup = (EStateValue)(buffData.Group - 100);
        }
        else
        {
            switch ((EStateValue)mStateValueAy[idx].StateGroup)
            {
                case EStateValue.PlusValue:
                    mStateValueAy[idx].PlusValue = 0;
                    break;
                case EStateValue.LessValue:
                    mStateValueAy[idx].LessValue = 0;
                    break;
                default:
                    ClearStateValue();
                    break;
            }
            return;
        }


        switch ((EStateValue)cdb.Column[0].ID)
        {
            case EStateValue.NoEnemy:        //NoEnemy
                break;
            case EStateValue.SceneSpeed:        //SceneSpeed
                // SceneSpeed adds Column1 to PlusValue when Column2 is 0 and to LessValue
                // otherwise. The += means repeated calls on a slot add up.
                if (cdb.Column[0].Column2 == 0)
                {
                    mStateValueAy[idx].PlusValue += cdb.Column[0].Column1;
                }
                else
                {
                    mStateValueAy[idx].LessValue += cdb.Column[0].Column1;
                }
                break;
            case EStateValue.PlusTreature:        //PlusTreature
                mStateValueAy[idx].PlusValue += cdb.Column[0].Column1;
                break;
            case EStateValue.NoPK:       //NoPK
                break;
            case EStateValue.PlusEXP:       //PlusEXP
                mStateValueAy[idx].PlusValue += cdb.Column[0].Column1;
                break;
            case EStateValue.PlusValue:        //PlusValue
                // Builds a fresh bonus set from every effect column and replaces the slot's item
                // effect instead of adding to it.
                for (int i = 0; i < cdb.Column.Length; i++)
                {
                    GCalculate.SetAddTempValue((byte)cdb.ID, (int)cdb.Column[i].Column1, (int)cdb.Column[i].Column2, ref temp);
                }
                mStateValueAy[idx].PlusItemEffect = temp;
                break;
            case EStateValue.LessValue:        //LessValue
                for (int i = 0; i < cdb.Column.Length; i++)
                {
                    GCalculate.SetAddTempValue((byte)cdb.ID, (int)cdb.Column[i].Column1, (int)cdb.Column[i].Column2, ref temp);
                }
                mStateValueAy[idx].LessItemEffect = temp;
                break;
            default:
                ClearStateValue();
                break;
        }
    }

    /// <summary>
    /// Appends each slot of the given group to stateValueList without clearing it first.
    /// </summary>
    public void CountStateValue(byte group)
    {
        if (group < 0 || group > mStateValueAy.Length)
        {
            D.log("狀態群組錯誤");
        }
        else
        {
            for (int i = 0; i < mStateValueAy.Length; i++)
            {
                if (mStateValueAy[i].StateGroup == (EStateValue)group)
                {
                    stateValueList.Add(mStateValueAy[i]);
                }
            }
        }
    }

    /// <summary>
    /// Only SceneSpeed gathers slots, from the PlusValue and LessValue groups, and returns summed
    /// PlusValue minus summed LessValue. Entries of Plus 20 and Less 5 give 15. Every other kind
    /// returns 0.
    /// </summary>
    public int GetStateValue(EStateValue stateValue)
    {
        //根據傳進來的值判斷詮釋方法
        stateValueList.Clear();

        switch (stateValue)
        {
            case EStateValue.SceneSpeed:
                CountStateValue((byte)EStateValue.PlusValue);
                CountStateValue((byte)EStateValue.LessValue);
                break;
            default:
                break;
        }

        int pv = 0;
        int lv = 0;

        for (int i = 0; i < stateValueList.Count; i++)
        {
            pv += stateValueList[i].PlusValue;
            lv += stateValueList[i].LessValue;
        }

        return pv - lv;
    }

    /// <summary>
    /// Confirmation box whose handler calls MoveToPortal with no start or cancel actions.
    /// </summary>
    public void ExitSceneByPortal(ushort idx)
    {
        Singleton<GMessage>.Inst.ShowMessageBox(GText.Get(20699),   				//內容				 (1) 確定要移動至(%地圖)囉?
												GText.Get(220165),  				//標題				 (2) 溫馨提醒
                                                null,                               //確認按鈕事件
                                                0,                                  //確認GMsgKind 
                                                null,
                                                0,
                                                string.Empty,
                                                (obj, index) =>
                                                {
                                                    MoveToPortal(idx);
                                                },

                                                0,
                                                GText.Get(20699),
                                                TextAnchor.MiddleCenter
		                                        );
    }

    /// <summary>
    /// Reallocates when null; otherwise resets the first 20 slots in place.
    /// </summary>
    public void ClearStateValue()
    {
        if (mStateValueAy == null)
        {
            mStateValueAy = new sStateValue[20];
        }
        else
        {
            for (int i = 0; i < 20; i++)
            {
                mStateValueAy[i].Clear();
            }
        }
    }

    #region 清除
    /// <summary>
    /// Logout reset. It clears main role level, flags, stage data, bag, star counts and state
    /// values, disables the bulk stat gate and drops all stat caches. Warrior slots and formations
    /// are kept.
    /// </summary>
    public void Clear()
    {
        Singleton<GPlayerData>.Inst.Lv = 0;
        mGuildWarRank = 0;

        ClearStageAttack();

        System.Array.Clear(FlagAy, 0, FlagAy.Length);
        System.Array.Clear(DynamicFlag, 0, DynamicFlag.Length);
        System.Array.Clear(ServerDynamicFlag, 0, ServerDynamicFlag.Length);

        MonoSingleton<DungeonSys>.Inst.CleanDungeonDate();

        CleanAllAchieveStarData();

        ClearBag();
        Singleton<MissionNavInfoSys>.Inst.CleanData();

        ClearStateValue();
        mCanInitManTemp = false;
        isMoveLock = false;
        ResetAllManTemp();
    }
    #endregion

    #region 初始化

    /// <summary>
    /// Registers for scene status, URL and main-role notifications; OnDestroyInst removes all
    /// three.
    /// </summary>
    protected override void Init()
    {
        Singleton<NotifyManager>.Inst.Register((IWatcher<ESceneStatus>)this);
        Singleton<NotifyManager>.Inst.Register((IWatcher<sUrltext>)this);
        Singleton<NotifyManager>.Inst.Register((IWatcher<EMainRoleAction>)this);
    }
    #endregion
}
