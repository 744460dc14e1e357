/*
 * Builds and sorts the filtered warrior rosters that the warrior screens page through, opens those
 * screens, and works out the red-dot hints for leveling, rank, star, skill, practice and
 * formation. Each Update...List method clears a shared list (mWarriorList, or mWarriorOfferList
 * for inheritance) and walks the GPlayerData roster slots, skipping empty IDs. It keeps the
 * entries that pass its filters, fills each entry's sort keys and sorts the list with BagCompare.
 * The Get...Idx accessors then translate display positions into roster indices. Every rebuild
 * replaces the same list, including the one GetFormationDot triggers, so a screen should rebuild
 * right before it reads positions.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using MyIails;

/// <summary>
/// Reached through Singleton&lt;WarriorSys&gt;.Inst, so the lists, the selected indices and ManPack
/// are shared by every screen that calls it.
/// </summary>
public class WarriorSys : Singleton<WarriorSys>
{
    /// <summary>
    /// Display order of the current warrior screen: roster indices plus their sort keys, rebuilt
    /// wholesale by each UpdateWarrior...List call.
    /// </summary>
    private List<WarriorData> mWarriorList = new List<WarriorData>();

    public UnityAction CilckWarriorEvent = null;

    private UI015_RoleInfo mRoleInfoUI = null;

    /// <summary>
    /// Skill slot being leveled; GetSkillDot adds the pending fakeCount levels only to this slot,
    /// and GetNowUseItem prices the pending levels of this slot alone.
    /// </summary>
    private byte mNowUpSkillIdx = 0;

    /// <summary>
    /// The class does not read this field itself.
    /// </summary>
    public byte mLastRoleListSelect = 0;
    public UI015_RoleInfo RoleInfoUI
    {
        get
        {
            if (mRoleInfoUI == null)
            {
                // The lookup is cached only when it succeeds; a null result is looked up again on
                // the next access, as in the other lazy UI properties below.
                mRoleInfoUI = MonoSingleton<UGUIManager>.Inst.GetUIComponent((int)UGUIManager.enUIID.AttInfo_UI) as UI015_RoleInfo;
            }
            return mRoleInfoUI;
        }
    }
    public byte NowUpSkillIdx
    {
        get { return mNowUpSkillIdx; }
        set { mNowUpSkillIdx = value; }
    }

    private UI016_RoleList mRoleListUI = null;

    /// <summary>
    /// 武將列表UI
    /// </summary>
    public UI016_RoleList RoleListUI
    {
        get
        {
            if (mRoleListUI == null)
            {
                mRoleListUI = MonoSingleton<UGUIManager>.Inst.GetUIComponent((int)UGUIManager.enUIID.RoleList_UI) as UI016_RoleList;
            }

            if (mRoleListUI == null)
                return null;

            return mRoleListUI;
        }
    }
    private UI018_WarriorMulti mWarriorMulti = null;
    public UI018_WarriorMulti MultiWarrior
    {
        get
        {
            if (mWarriorMulti == null)
            {
                mWarriorMulti = MonoSingleton<UGUIManager>.Inst.GetUIComponent((int)UGUIManager.enUIID.RoleMulti_UI) as UI018_WarriorMulti;

            }
            if (mWarriorMulti == null)
                return null;

            return mWarriorMulti;
        }

    }
    public UI033_OfficeTalent mOffTalentUI = null;
    public UI033_OfficeTalent OffTalentUI
    {
        get
        {

            if (mOffTalentUI == null)
            {
                mOffTalentUI = MonoSingleton<UGUIManager>.Inst.GetUIComponent((int)UGUIManager.enUIID.RoleOffTalent_UI) as UI033_OfficeTalent;
            }
            return mOffTalentUI;
        }

    }

    UI002_Main mMainUI = null;
    public UI002_Main MainUI
    {
        get
        {
            if (mMainUI == null)
            {
                mMainUI = MonoSingleton<UGUIManager>.Inst.GetUIComponent((int)UGUIManager.enUIID.Main_UI) as UI002_Main;
            }
            return mMainUI;
        }
    }

    /// <summary>
    /// Roster indices of the warriors picked as upgrade material, one per requirement slot.
    /// GetWarriorRankUpResult treats byte.MaxValue as an empty slot, and UpdateWarriorList(byte)
    /// hides any roster index already listed here. A new array holds zeros.
    /// </summary>
    public byte[] ManPack = new byte[4];
    /// <summary>
    /// Last slot written by SetRankUP.
    /// </summary>
    public byte ManPackPos;

    /// <summary>
    /// Base cost per level; GetWarriorLvUpDot multiplies it by the warrior's current level.
    /// </summary>
    public uint WarriorLvUPCost;
    /// <summary>
    /// 武將界面中顯示武將順序
    /// </summary>
    private byte mNowManIdx;

    private byte WarriorPracticeNum;
    /// <summary>
    /// Remaining practice count, filled asynchronously by SetWarriorPracticeNum and read by
    /// CheckWarriorPracticeDot.
    /// </summary>
    public byte GetWarriorPacticeNum;

    /// <summary>
    /// 點武將後設第幾個武將
    /// </summary>
    /// <param name="manIdx"></param>
    public void SetNowRoleIdx(byte manIdx)
    {
        mNowManIdx = manIdx;
    }

    /// <summary>
    /// 武將界面中取得顯示武將順序
    /// </summary>
    /// <returns></returns>
    public byte GetRoleInfoNowIdx()
    {
        return mNowManIdx;
    }

    /// <summary>
    /// Rebuilds mWarriorList with the given filters and returns the roster indices in sorted
    /// display order; the returned array is a snapshot and does not follow later rebuilds.
    /// </summary>
    public byte[] GetAllWarriorList(ShowAptKind kind = ShowAptKind.All, ShowKind kind2 = ShowKind.All, OutListKind kind3 = OutListKind.Normal)
    {
        UpdateWarriorList(kind, kind2, kind3);
        byte[] ret = new byte[mWarriorList.Count];
        for (int i = 0; i < mWarriorList.Count; i++)
        {
            ret[i] = mWarriorList[i].Index;
        }
        return ret;
    }
    /// <summary>
    /// Counts roster slots holding warrior template id; with NoUse only copies in the Free state
    /// count. Empty slots (ID 0) are never counted, so id 0 yields 0.
    /// </summary>
    public int GetWariiorNum(ushort id, ShowKind kind = ShowKind.All)
    {
        int ret = 0;
        for (byte i = 0; i < Singleton<GPlayerData>.Inst.GetWarriorLength(); i++)
        {
            sSaveMan waiMan = Singleton<GPlayerData>.Inst.GetWarrior(i);
            if (waiMan.ID == 0) continue;
            if (kind == ShowKind.NoUse)
            {
                if (waiMan.ID == id && waiMan.State == (int)WarriorsState.Free) ret++;
            }
            else
            {
                if (waiMan.ID == id) ret++;
            }
        }
        return ret;
    }
    /// <summary>
    /// Size of the last built display list, 0 before any list exists.
    /// </summary>
    public int GetWariiorNum()
    {
        if (mWarriorList == null)
        {
            return 0;
        }
        return mWarriorList.Count;
    }
    /// <summary>
    /// Display position to roster index; any position at or past the end returns byte.MaxValue
    /// rather than throwing.
    /// </summary>
    public byte GetWarriorDataIdx(ushort idx)
    {
        if (idx >= mWarriorList.Count) return byte.MaxValue;
        return mWarriorList[idx].Index;
    }
    /// <summary>
    /// Reverse of GetWarriorDataIdx: the display position of roster index idx, or -1 when the last
    /// rebuild filtered it out.
    /// </summary>
    public int GetIdxByWarIdx(ushort idx)
    {
        int rIdx = -1;
        for (int i = 0; i < mWarriorList.Count; i++)
        {
            if (mWarriorList[i].Index == idx)
            {
                return i;
            }
        }
        return rIdx;
    }
    public int GetWarriorDataCount()
    {
        if (mWarriorList != null)
            return mWarriorList.Count;
        return 0;
    }

    private byte mNowRoleListIdx = 0;
    /// <summary>
    /// 目前開啟哪個武將列表
    /// </summary>
    public byte NowRoleListIdx
    {
        set { mNowRoleListIdx = value; }
        get { return mNowRoleListIdx; }
    }

    private bool mUpdateRoleListFlag = false;
    public bool UpdateRoleListFlag
    {
        set { mUpdateRoleListFlag = value; }
        get { return mUpdateRoleListFlag; }
    }

    public enum eOpenKind
    {
        OpenUI,
        NextPage,
    }
    /// <summary>
    /// Run by SimRoleUICallBack when the simple role screen reports closing.
    /// </summary>
    public delegate void CloseSimRoleUICallBack();
    public eOpenKind OpenKind;
    /// <summary>
    /// True only when the screen was opened through OpenNotMoneySimpleRoleUI; every other open path
    /// resets it to false.
    /// </summary>
    public bool mNotMoneyOpen = false;

    public CloseSimRoleUICallBack mCloseSimRoleUIFun;

    /// <summary>
    /// 開啟武將界面
    /// </summary>
    public void OpenWarriorUI(byte widx)
    {
        // Empty roster slots are ignored, so a bad index leaves the current selection and page
        // unchanged.
        sSaveMan man = Singleton<GPlayerData>.Inst.GetWarrior(widx);
        if (man.ID == 0) return;
        SetNowRoleIdx(widx);
        MonoSingleton<MultimediaSys>.Inst.PlayWarriorTalking(man.ID, 0);
        MonoSingleton<UGUIManager>.Inst.NextPage((int)UGUIManager.enUIID.AttInfo_UI);

    }


    #region 開啟簡單人物狀態介面
    /// <summary>
    /// Warrior ID for the PlayerInfo mode of the simple role screen, read back through
    /// GetSimpleWarID.
    /// </summary>
    private ushort mSimpleWarID = 0;
    /// <summary>
    /// Each open overwrites the stored callback, so only the latest caller is notified on close.
    /// </summary>
    public void OpenSimpleRoleUI(ushort warID, eOpenKind openKind, CloseSimRoleUICallBack calBack = null)
    {
        mCloseSimRoleUIFun = calBack;
        mSimpleWarID = warID;
        OpenKind = openKind;
        mNotMoneyOpen = false;
        if (OpenKind == eOpenKind.OpenUI)
        {
            MonoSingleton<UGUIManager>.Inst.OpenUI((int)UGUIManager.enUIID.SimpleRole, (int)EUISimRoleOpenType.PlayerInfo);
        }
        else
        {
            MonoSingleton<UGUIManager>.Inst.NextPage((int)UGUIManager.enUIID.SimpleRole, (int)EUISimRoleOpenType.PlayerInfo);
        }
    }

    /// <summary>
    /// 從側邊列表進入
    /// </summary>
    /// <param name="warID"></param>
    public void OpenSimpleRoleUI(ushort warID, CloseSimRoleUICallBack calBack = null)
    {
        mCloseSimRoleUIFun = calBack;
        mSimpleWarID = warID;

        OpenKind = eOpenKind.OpenUI;
        mNotMoneyOpen = false;
        MonoSingleton<UGUIManager>.Inst.OpenUI((int)UGUIManager.enUIID.SimpleRole, (int)EUISimRoleOpenType.PlayerInfo);
    }

    /// <summary>
    /// Uses the saved man, template and equipment from warInfo and opens the PlayerInfoSimple mode;
    /// the callback is stored first because the overload it calls does not touch it.
    /// </summary>
    public void OpenSimpleRoleUI(sWarShowInfo warInfo, eOpenKind openKind = eOpenKind.OpenUI, CloseSimRoleUICallBack calBack = null)
    {
        mCloseSimRoleUIFun = calBack;
        OpenSimpleRoleUI(warInfo.SaveMan, warInfo.ManTemp, warInfo.EquipAy, eOpenKind.OpenUI);
    }
    /// <summary>
    /// Snapshot for the PlayerInfoSimple mode, handed back to the screen through
    /// GetSimpleDetailData.
    /// </summary>
    private sSaveMan mSimpleMan;
    private sManTemp mSimpleManTemp;
    private sSaveItem[] mSimpleEquipAy;
    public sEquipDot[] mEquipDotList;
    /// <summary>
    /// Unlike the ID-based overloads this mode carries the full data, so the screen can show a
    /// warrior that is not in the local roster.
    /// </summary>
    public void OpenSimpleRoleUI(sSaveMan man, sManTemp manTemp, sSaveItem[] equipAy, eOpenKind openKind = eOpenKind.OpenUI)
    {
        OpenKind = openKind;
        mSimpleMan = man;
        mSimpleManTemp = manTemp;
        mSimpleEquipAy = equipAy;
        mNotMoneyOpen = false;
        MonoSingleton<UGUIManager>.Inst.OpenUI((int)UGUIManager.enUIID.SimpleRole, (int)EUISimRoleOpenType.PlayerInfoSimple, 0);
    }
    /// <summary>
    /// Same as the side-list overload except that it sets mNotMoneyOpen to true, the flag the
    /// screen can read for this opening path.
    /// </summary>
    public void OpenNotMoneySimpleRoleUI(ushort warID, CloseSimRoleUICallBack calBack = null)
    {
        mCloseSimRoleUIFun = calBack;
        mSimpleWarID = warID;
        OpenKind = eOpenKind.OpenUI;
        mNotMoneyOpen = true;
        MonoSingleton<UGUIManager>.Inst.OpenUI((int)UGUIManager.enUIID.SimpleRole, (int)EUISimRoleOpenType.PlayerInfo);
    }
    /// <summary>
    /// Safe to call with no callback registered; the stored callback is not cleared after it runs.
    /// </summary>
    public void SimRoleUICallBack()
    {
        if (mCloseSimRoleUIFun != null)
        {
            mCloseSimRoleUIFun();
        }
    }
    public ushort GetSimpleWarID()
    {
        return mSimpleWarID;
    }
    /// <summary>
    /// 給簡單介面用
    /// </summary>
    /// <param name="man"></param>
    /// <param name="manTemp"></param>
    /// <param name="equipAy"></param>
    public void GetSimpleDetailData(ref sSaveMan man, ref sManTemp manTemp, ref sSaveItem[] equipAy)
    {
        man = mSimpleMan;
        manTemp = mSimpleManTemp;
        equipAy = mSimpleEquipAy;
    }
    #endregion

    #region 開啟簡單武將狀態
    /// <summary>
    /// Opens role info on the warrior last shown there (the leader, 0, before any).
    /// </summary>
    public void OpenRoleInfoUI()
    {
        OpenRoleInfoUI(mNowManIdx);
    }

    /// <summary>
    /// Rebuilds the default sorted list before paging, so the role info screen can step through
    /// positions with GetWarriorDataIdx.
    /// </summary>
    public void OpenRoleInfoUI(byte idx)
    {
        sSaveMan man = Singleton<GPlayerData>.Inst.GetWarrior(idx);
        if (man.ID == 0) return;
        SetNowRoleIdx(idx);
        MonoSingleton<MultimediaSys>.Inst.PlayWarriorTalking(man.ID, 0);
        UpdateWarriorList();
        MonoSingleton<UGUIManager>.Inst.NextPage((int)UGUIManager.enUIID.AttInfo_UI);
    }

    #endregion

    #region 武將簡易資料(for server talk)
    /// <summary>
    /// Removes the roster index only from the display list; the player's roster in GPlayerData is
    /// not touched here.
    /// </summary>
    public void DelWarrior(byte manIdx)
    {
        for (int i = 0; i < mWarriorList.Count; i++)
        {
            if (mWarriorList[i].Index == manIdx)
            {
                mWarriorList.RemoveAt(i);
            }
        }
    }


    #endregion
    #region 訓練
    //升派
    public void SetRankUP(byte manIdx, byte pos)
    {
        // Records the chosen material warrior, then forwards the selection to whichever upgrade
        // panel (office or star) the upgrade UI is showing. The upgrade UI component is expected
        // to exist when this runs.
        Singleton<WarriorSys>.Inst.ManPack[pos] = manIdx;
        Singleton<WarriorSys>.Inst.ManPackPos = pos;
        UI022_WarriorUpgrade trainUI = MonoSingleton<UGUIManager>.Inst.GetUIComponent((int)UGUIManager.enUIID.TrainingRankUp_UI) as UI022_WarriorUpgrade;
        if (trainUI.UIState == UI022_WarriorUpgrade.eUIType.Office)
        {
            trainUI.mWarriorOffice.SetWarriorSelect(manIdx);
        }
        if (trainUI.UIState == UI022_WarriorUpgrade.eUIType.Star)
        {
            trainUI.mWarriorStarUI.SetWarriorSelect(manIdx);
        }
    }
    #endregion

    //武將強化用
    public void UpdateWarriorList(ShowAptKind kind = ShowAptKind.All, ShowKind kind2 = ShowKind.All, OutListKind kind3 = OutListKind.Normal, bool aptUP = false)
    {
        // Filters are applied in order: empty slot, then the leader (index 0) when NoPlayer is
        // set, then the Free state when NoUse is set, then rarity.
        mWarriorList.Clear();
        for (byte i = 0; i < Singleton<GPlayerData>.Inst.WarriorNum; i++)
        {
            sSaveMan man = Singleton<GPlayerData>.Inst.GetWarrior(i);
            if (man.ID == 0) continue;
            sWarriorType manData = Singleton<GData>.Inst.GetWarriorData(man.ID);
            WarriorData data;
            data = new WarriorData();
            data.Index = i;
            data.SortElement = new List<SortUnit>();
            switch (kind3)
            {
                case OutListKind.NoPlayer:
                    // The continue here leaves the switch and skips this warrior entirely.
                    if (i == 0) continue;
                    break;
            }
            //休息
            switch (kind2)
            {
                case ShowKind.NoUse:
                    if (man.State != (int)WarriorsState.Free) continue;
                    break;
            }
            //稀有度
            switch (kind)
            {
                // All, and any value without its own case, keeps the warrior whatever its rarity.
                case ShowAptKind.All:
                default:
                    mWarriorList.Add(data);
                    break;
                case ShowAptKind.GREEN:
                    if (manData.Rarity == (int)eFamily.eFamily_Normal)
                    {
                        mWarriorList.Add(data);
                    }
                    break;
                case ShowAptKind.BLUE:
                    if (manData.Rarity == (int)eFamily.eFamily_Rare)
                    {
                        mWarriorList.Add(data);
                    }
                    break;
                case ShowAptKind.PURPLE:
                    if (manData.Rarity == (int)eFamily.eFamily_SuperRare)
                    {
                        mWarriorList.Add(data);
                    }
                    break;
                case ShowAptKind.GOLD:
                    if (manData.Rarity == (int)eFamily.eFamily_UltraRare)
                    {
                        mWarriorList.Add(data);
                    }
                    break;
                case ShowAptKind.RED:
                    if (manData.Rarity == (int)eFamily.eFamily_SSPlus)
                    {
                        mWarriorList.Add(data);
                    }
                    break;
            }
        }
        // aptUP flips the rarity key to ascending, so that lower rarities are listed first.
        SetSort(aptUP);
        BagCompare cmp = new BagCompare();
        mWarriorList.Sort(cmp);
    }

    //主角升正
    public void UpdateWarriorList(byte warIdx, ShowAptKind kind = ShowAptKind.All)
    {
        // Lists free duplicates of the warrior at warIdx as rank-up material: same template ID,
        // not warIdx itself, in the Free state and not already placed in ManPack.
        mWarriorList.Clear();
        sSaveMan man1 = Singleton<GPlayerData>.Inst.GetWarrior(warIdx);
        ushort warrID = man1.ID;
        for (byte i = 0; i < Singleton<GPlayerData>.Inst.WarriorNum; i++)
        {
            sSaveMan man = Singleton<GPlayerData>.Inst.GetWarrior(i);
            if (i == warIdx) continue;
            if (man.ID == 0) continue;
            if (man.ID != warrID) continue;
            if (man.State != (int)WarriorsState.Free) continue;
            bool tmpbool = false;
            // Scans all four ManPack slots so that one warrior cannot be picked as material twice.
            for(byte k = 0 ; k < 4; k++)
            {
                if(i == ManPack[k])
                {
                    tmpbool = true;
                }
            }
            if (tmpbool) continue;


            sWarriorType manData = Singleton<GData>.Inst.GetWarriorData(man.ID);
            WarriorData data;
            data = new WarriorData();
            data.Index = i;
            data.SortElement = new List<SortUnit>();
            // This switch has no RED case, so RED falls to default and keeps every candidate.
            switch (kind)
            {
                case ShowAptKind.All:
                default:
                    mWarriorList.Add(data);
                    break;
                case ShowAptKind.GREEN:
                    if (manData.Rarity == (int)eFamily.eFamily_Normal)
                    {
                        mWarriorList.Add(data);
                    }
                    break;
                case ShowAptKind.BLUE:
                    if (manData.Rarity == (int)eFamily.eFamily_Rare)
                    {
                        mWarriorList.Add(data);
                    }
                    break;
                case ShowAptKind.PURPLE:
                    if (manData.Rarity == (int)eFamily.eFamily_SuperRare)
                    {
                        mWarriorList.Add(data);
                    }
                    break;
                case ShowAptKind.GOLD:
                    if (manData.Rarity == (int)eFamily.eFamily_UltraRare)
                    {
                        mWarriorList.Add(data);
                    }
                    break;
            }
        }
        SetSort();
        BagCompare cmp = new BagCompare();
        mWarriorList.Sort(cmp);
    }


    //升級能吃武將用
    public void UpdateWarriorLvUpList()
    {
        // Candidates to feed into a level-up: every non-leader warrior whose level is below the
        // leader's and whose template exists in GData.
        mWarriorList.Clear();
        sSaveMan man2 = Singleton<GPlayerData>.Inst.GetWarrior(0);
        ushort wLv = man2.Level.Lv;
        for (byte i = 0; i < Singleton<GPlayerData>.Inst.WarriorNum; i++)
        {
            sSaveMan man = Singleton<GPlayerData>.Inst.GetWarrior(i);
            if (man.ID == 0) continue;
            if (i == 0) continue;
            // Using >= also drops warriors level with the leader; for example, with the leader at
            // level 20 only warriors at level 19 or lower are listed.
            if (man.Level.Lv >= wLv) continue;

            sWarriorType manData = Singleton<GData>.Inst.GetWarriorData(man.ID);
            if (manData.ID == 0) continue;
            WarriorData data;
            data = new WarriorData();
            data.Index = i;
            data.SortElement = new List<SortUnit>();

            mWarriorList.Add(data);

        }
        // lvUp = true makes the level key ascending, so the lowest-level warriors come first.
        SetSort(false, true);
        BagCompare cmp = new BagCompare();
        mWarriorList.Sort(cmp);
    }

    //武器所屬武將

    public void UpdateWarriorArmsList(ShowAptKind kind = ShowAptKind.All, byte ArmsKind = byte.MaxValue)
    {
        // Lists non-leader warriors in the Free state, filtered by arms type unless ArmsKind is
        // byte.MaxValue, then by rarity.
        mWarriorList.Clear();
        for (byte i = 0; i < Singleton<GPlayerData>.Inst.WarriorNum; i++)
        {
            sSaveMan man = Singleton<GPlayerData>.Inst.GetWarrior(i);
            if (man.ID == 0) continue;
            sWarriorType manData = Singleton<GData>.Inst.GetWarriorData(man.ID);
            WarriorData data;
            data = new WarriorData();
            data.Index = i;
            data.SortElement = new List<SortUnit>();

            if (i == 0) continue;
            if (man.State != (int)WarriorsState.Free) continue;
            if (ArmsKind != byte.MaxValue)
            {
                if (manData.Arms != ArmsKind) continue;
            }
            //稀有度
            switch (kind)
            {
                case ShowAptKind.All:
                default:
                    mWarriorList.Add(data);
                    break;
                case ShowAptKind.GREEN:
                    if (manData.Rarity == (int)eFamily.eFamily_Normal)
                    {
                        mWarriorList.Add(data);
                    }
                    break;
                case ShowAptKind.BLUE:
                    if (manData.Rarity == (int)eFamily.eFamily_Rare)
                    {
                        mWarriorList.Add(data);
                    }
                    break;
                case ShowAptKind.PURPLE:
                    if (manData.Rarity == (int)eFamily.eFamily_SuperRare)
                    {
                        mWarriorList.Add(data);
                    }
                    break;
                case ShowAptKind.GOLD:
                    if (manData.Rarity == (int)eFamily.eFamily_UltraRare)
                    {
                        mWarriorList.Add(data);
                    }
                    break;
            }
        }
        SetSort();
        BagCompare cmp = new BagCompare();
        mWarriorList.Sort(cmp);
    }

    /// <summary>
    /// Separate list so that the inheritance picker can be rebuilt without disturbing mWarriorList
    /// for the screen underneath.
    /// </summary>
    List<WarriorData> mWarriorOfferList = new List<WarriorData>();
    /// <summary>
    /// Same contract as GetWarriorDataIdx, on the offer list.
    /// </summary>
    public byte GetWarriorOfferDataIdx(ushort idx)
    {
        if (idx >= mWarriorOfferList.Count) return byte.MaxValue;
        return mWarriorOfferList[idx].Index;
    }

    /// <summary>
    /// Same contract as GetIdxByWarIdx, on the offer list.
    /// </summary>
    public int GetIdxByWarOfferIdx(ushort idx)
    {
        int rIdx = -1;
        for (int i = 0; i < mWarriorOfferList.Count; i++)
        {
            if (mWarriorOfferList[i].Index == idx)
            {
                return i;
            }
        }

        return rIdx;
    }
    public int GetWarriorOfferDtatCount()
    {
        if (mWarriorOfferList != null) return mWarriorOfferList.Count;
        return 0;
    }
    public void UpdateInheritOfferList(byte ManIdx, byte SkillIdx)
    {
        // Builds the donors for inheriting into skill slot SkillIdx of warrior ManIdx; each
        // candidate is compared on the skill in that same slot.
        mWarriorOfferList.Clear();
        sSaveMan man1 = Singleton<GPlayerData>.Inst.GetWarrior(ManIdx);
        sSkillType selectSkill;
        selectSkill = new sSkillType();
        // Both warriors' SkillAy arrays must reach SkillIdx, or the indexing here and below
        // throws.
        selectSkill = Singleton<GData>.Inst.GetSkillData((ushort)man1.SkillAy[SkillIdx].Id);
        for (byte i = 0; i < Singleton<GPlayerData>.Inst.WarriorNum; i++)
        {
            if (i == ManIdx) continue;
            sSaveMan man = Singleton<GPlayerData>.Inst.GetWarrior(i);
            if (man.ID == 0) continue;
            WarriorData data;
            data = new WarriorData();
            data.Index = i;
            data.SortElement = new List<SortUnit>();
            //不為待機狀態不給列入
            if (man.State != (int)WarriorsState.Free) continue;
            //找到相同技能和可以繼承的技能才可以放在列表裡面
            sSkillType manSkill;
            manSkill = new sSkillType();
            manSkill = Singleton<GData>.Inst.GetSkillData((ushort)man.SkillAy[SkillIdx].Id);
            // A donor passes only when its skill has the same UseType, is not special, has a
            // positive InheritRate, has a level no higher than the receiver's warrior level and is
            // not the skill already held.
            if (selectSkill.UseType != manSkill.UseType) continue;
            if (CheckSpSkill(manSkill)) continue;
            if (manSkill.InheritRate <= 0) continue;
            if (man1.Level.Lv < man.SkillAy[SkillIdx].Lv) continue;
            if (selectSkill.ID == manSkill.ID) continue;
            mWarriorOfferList.Add(data);
        }
        // Offer keys order by rarity descending, then level ascending, rank descending and
        // template ID ascending.
        SetOfferSort();
        BagCompare cmp = new BagCompare();
        mWarriorOfferList.Sort(cmp);
    }
    private void SetOfferSort()
    {
        for (int i = 0; i < mWarriorOfferList.Count; i++)
        {
            // Clearing works on the struct copy that the indexer returns because SortElement is a
            // shared List reference.
            mWarriorOfferList[i].SortElement.Clear();
            BaseOfferSort(mWarriorOfferList[i].Index, i);
        }
    }
    /// <summary>
    /// 繼承用
    /// </summary>
    /// <param name="manIdx"></param>
    /// <param name="i"></param>
    private void BaseOfferSort(byte manIdx, int i)
    {
        // An empty slot leaves its key list empty; BagCompare then compares zero keys and treats
        // the entry as equal to any other.
        sSaveMan man = Singleton<GPlayerData>.Inst.GetWarrior(manIdx);
        if (man.ID <= 0) return;
        sWarriorType manData = Singleton<GData>.Inst.GetWarriorData(man.ID);

        //稀有度
        mWarriorOfferList[i].SortElement.Add(AddSortUnit(manData.Rarity, false));
        //等級
        mWarriorOfferList[i].SortElement.Add(AddSortUnit(man.Level.Lv, true));
        //階級
        mWarriorOfferList[i].SortElement.Add(AddSortUnit(man.Rank, false));
        //EvtID
        mWarriorOfferList[i].SortElement.Add(AddSortUnit(manData.ID, true));
    }

    public void UpdateWarriorDot()
    {

    }

    /// <summary>
    /// True as soon as any occupied roster slot's template belongs to group; false for an empty
    /// roster.
    /// </summary>
    public bool CheckHaveWarriorGroup(ushort group)
    {
        sSaveMan tmpWarrior;
        tmpWarrior = new sSaveMan();
        sWarriorType tmpData;
        tmpData = new sWarriorType();
        for (byte i = 0; i < Singleton<GPlayerData>.Inst.WarriorNum; i++)
        {
            tmpWarrior = Singleton<GPlayerData>.Inst.GetWarrior(i);
            if (tmpWarrior.ID == 0) continue;
            tmpData = Singleton<GData>.Inst.GetWarriorData(tmpWarrior.ID);
            if (tmpData.Group == group) return true;
        }
        return false;
    }


    /// <summary>
    /// Regenerates every entry's keys from current player data, so a sort after a state change sees
    /// fresh values.
    /// </summary>
    private void SetSort(bool aptUP = false, bool lvUp = false)
    {
        for (int i = 0; i < mWarriorList.Count; i++)
        {
            // As in SetOfferSort, the List reference inside the struct is what gets cleared and
            // filled.
            mWarriorList[i].SortElement.Clear();
            BaseSort(mWarriorList[i].Index, i, aptUP, lvUp);
        }
    }

    private void BaseSort(byte manIdx, int i, bool aptUP = false, bool lvUp = false)
    {
        sSaveMan man = Singleton<GPlayerData>.Inst.GetWarrior(manIdx);
        if (man.ID <= 0) return;
        // Keys in priority order: leader first, then state (InTeam 0, OnWork 1, NoRest 2, Free 3,
        // any other 4, ascending), rarity (descending unless aptUP), level (descending unless
        // lvUp), rank descending and template ID ascending.
        sWarriorType manData = Singleton<GData>.Inst.GetWarriorData(man.ID);
        //是否為主角
        if (IsPlayer(mWarriorList[i].Index))
        {
            mWarriorList[i].SortElement.Add(AddSortUnit(0, true));
        }
        else
        {
            mWarriorList[i].SortElement.Add(AddSortUnit(1, true));
        }
        //是否為空白狀態
        switch (man.State)
        {
            case (int)WarriorsState.Free:
                mWarriorList[i].SortElement.Add(AddSortUnit(3, true));
                break;
            case (int)WarriorsState.InTeam:
                mWarriorList[i].SortElement.Add(AddSortUnit(0, true));
                break;
            case (int)WarriorsState.OnWork:
                mWarriorList[i].SortElement.Add(AddSortUnit(1, true));
                break;
            case (int)WarriorsState.NoRest:
                mWarriorList[i].SortElement.Add(AddSortUnit(2, true));
                break;
            default:
                mWarriorList[i].SortElement.Add(AddSortUnit(4, true));
                break;
        }
        //稀有度
        mWarriorList[i].SortElement.Add(AddSortUnit(manData.Rarity, aptUP));
        //等級
        mWarriorList[i].SortElement.Add(AddSortUnit(man.Level.Lv, lvUp));
        //階級
        mWarriorList[i].SortElement.Add(AddSortUnit(man.Rank, false));
        //EvtID
        mWarriorList[i].SortElement.Add(AddSortUnit(manData.ID, true));
    }

    /// <summary>
    /// IsUpSort true means ascending on this key in BagCompare.
    /// </summary>
    private SortUnit AddSortUnit(int value, bool isUpSort)
    {
        return new SortUnit { Value = value, IsUpSort = isUpSort };
    }

    /// <summary>
    /// Lexicographic comparison over the key lists: the first key that differs decides, and if all
    /// shared keys match the entries compare equal.
    /// </summary>
    public class BagCompare : IComparer<WarriorData>
    {
        public int Compare(WarriorData x, WarriorData y)
        {
            int result = 0;
            int count = 0;
            // Null key lists compare equal, which leaves such entries in no defined place, since
            // List.Sort is not stable.
            if (x.SortElement == null || y.SortElement == null)
                return result;
            // Only the keys both entries have are compared, so a shorter list that matches as far
            // as it goes compares equal to the longer one.
            if (x.SortElement.Count < y.SortElement.Count)
            {
                count = x.SortElement.Count;
            }
            else
            {
                count = y.SortElement.Count;
            }
            for (int i = 0; i < count; i++)
            {
                // When the two entries disagree on the direction of a key, that key falls back to
                // ascending.
                bool isUpSort = true;
                if (x.SortElement[i].IsUpSort == y.SortElement[i].IsUpSort)
                {
                    isUpSort = x.SortElement[i].IsUpSort;
                }
                // Example: values 5 and 3 with IsUpSort false return -1, so the 5 sorts first
                // (descending).
                if (x.SortElement[i].Value > y.SortElement[i].Value)
                {
                    return isUpSort ? 1 : -1;
                }
                if (x.SortElement[i].Value < y.SortElement[i].Value)
                {
                    return isUpSort ? -1 : 1;
                }
            }
            return result;
        }
    }

    /// <summary>
    /// One sort key: its value and whether the key sorts ascending.
    /// </summary>
    public struct SortUnit
    {
        public int Value;
        public bool IsUpSort;
    }

    /// <summary>
    /// Display entry: the roster slot index and the sort keys built for it.
    /// </summary>
    public struct WarriorData
    {
        public byte Index;
        public List<SortUnit> SortElement;
    }


    public enum OutListKind
    {
        Normal,
        NoPlayer
    }
    /// <summary>
    /// 武將稀有度
    /// </summary>
    public enum ShowAptKind
    {
        All,
        GREEN,
        BLUE,
        PURPLE,
        GOLD,
        RED
    }

    /// <summary>
    /// 顯示武將
    /// </summary>
    public enum ShowKind
    {
        All,//顯示全部
        NoUse//只顯示待機中的
    }

    /// <summary>
    /// sSaveMan.State of a warrior: idle, or placed in the formation
    /// </summary>
    public enum WarriorState : byte
    {
        COMMON = 0,
        BATTLE = 1,
    }


    #region 武將資料整理
    /// <summary>
    /// 判斷是不是主角
    /// </summary>
    /// <param name="idx"></param>
    /// <returns></returns>
    public bool IsPlayer(byte idx)
    {
        // Roster index 0 is the leader everywhere in this class.
        if (idx == 0) return true;
        else
        {
            return false;
        }
    }

    #endregion


    public string GetSkillInfoStr(ushort skillId, int skillLv)
    {
        // Expands placeholders of the form <NN> in the localized description: the tens digit picks
        // an effect column (1-based) and the units digit picks a value field of that column.
        // Example: <23> reads Column[1].Column3 through GetSkillEffect.
        string infoStr = string.Empty;
        //根據技能ID得到技能表格
        sSkillType skillData = Singleton<GData>.Inst.GetSkillData(skillId);

        //將技能函數說明轉換為文字
        infoStr = GText.Get(skillData.Info);
        bool isFinding = true;
        bool isLvSkill = false;
        // Caps the loop at 20 passes so a malformed description cannot loop forever.
        int safeCount = 20;
        int i = 0;
        //使用迴圈替換文字
        while (isFinding)
        {
            //尋找特效的符號
            int findIdx = infoStr.IndexOf("<", i);

            // The search resumes just after this '<' whether or not it turns out to be a
            // placeholder.
            i = findIdx + 1;
            //如果掉進死循環則讓迴圈中止
            safeCount--;
            if (safeCount <= 0)
            {
                isFinding = false;
                continue;
            }
            //如果沒找到需要替換的文字，則完成替換
            if (findIdx == -1)
            {
                isFinding = false;
                continue;
            }

            //如果沒找到特效符號,則移動指針跳下一次迴圈
            if (infoStr[findIdx + 3].ToString() != ">")
            {
                // The character three places on is not '>', so this '<' does not start a
                // four-character <NN> token; move on.
                continue;
            }

            //如果找到技能的效果
            sShareEffect skillEffect = Singleton<GData>.Inst.GetSkillEffectData(skillData.EffectID);

            float effCount = 0;
            float nextCount = 0;
            string valueStr = string.Empty;
            string nextValueStr = string.Empty;
            //取得符號內的數字(效果編號與格位)
            string findNum = infoStr.Substring(findIdx + 1, 2);
            int findReplaceIdx = StringUtil.ToInt(findNum);
            int eff = Mathf.FloorToInt(findReplaceIdx / 10f);
            int slot = findReplaceIdx % 10;
            bool isFind = true;
            //取得效果
            var buff = Singleton<GData>.Inst.GetBuffData(skillEffect.Column[eff - 1].Column1);
            byte kind = skillEffect.Column[eff - 1].ID;
            // For column types 2 and 16 the values come from the effect data of the referenced
            // buff, so skillEffect is swapped before any field is read.
            if (skillEffect.Column[eff - 1].ID == 2 || skillEffect.Column[eff - 1].ID == 16)
            {
                skillEffect = Singleton<GData>.Inst.GetSkillEffectData(buff.EffectID);
            }

            // A slot outside 1–5 yields 0.
            effCount = GetSkillEffect(eff, slot, skillEffect);

            //確認該技能說明是否有成長的技能等級數值
            isLvSkill = false;
            // A growth part counts only when '(' sits right after the four-character token, so
            // tmpNextIdx - findIdx is 4.
            var tmpNextIdx = infoStr.IndexOf("(", findIdx);
            if (tmpNextIdx - findIdx == 4)
            {
                isLvSkill = true;
                findNum = infoStr.Substring(tmpNextIdx + 2, 2);
                findReplaceIdx = StringUtil.ToInt(findNum);
                eff = Mathf.FloorToInt(findReplaceIdx / 10f); ;
                slot = findReplaceIdx % 10;
                findReplaceIdx = GetSkillEffect(eff, slot, skillEffect);
                // Example: base 500, growth 50, skill level 3 gives 500 + 2 × 50 = 600.
                effCount += (skillLv - 1) * findReplaceIdx;

                // At max level the whole parenthesised growth part, closing ')' included, is
                // removed rather than shown.
                if (skillLv >= GConst.MAX_WARRIOR_SKILL_LV)
                {
                    var nextManIdx = infoStr.IndexOf(")", tmpNextIdx);
                    var removeCharLen = nextManIdx - tmpNextIdx;
                    infoStr = infoStr.Remove(tmpNextIdx, removeCharLen + 1);
                }
                else if (infoStr[tmpNextIdx + 1].ToString() == "-")
                {
                    // A '-' after '(' marks shrinking growth; iTextLength becomes 5 so the later
                    // removal takes one more character.
                    isFind = false;
                    nextCount = effCount - findReplaceIdx;
                }
                else
                {
                    // nextCount is the value at the next level, shown in colour through
                    // nextValueStr.
                    nextCount = effCount + findReplaceIdx;
                    //效果種類1-5
                    switch (kind)
                    {
                        //Buff(%數
                        case 1:
                            nextValueStr = GText.ColorText((nextCount / 100f).ToString(), GColor.Game_Color_65);
                            break;
                        //傷害Buff
                        case 2:
                        case 16:
                            switch (skillEffect.Column[eff - 1].ID)
                            {
                                case 1:
                                case 12:
                                    nextValueStr = GText.ColorText((nextCount / 100f).ToString(), GColor.Game_Color_65);
                                    break;
                                case 4:
                                case 5:
                                    if (slot == 0)
                                    {
                                        D.log("ID is Wrong");
                                    }
                                    else
                                    {
                                        //如果值大於29為距離
                                        if (GetSkillEffect(eff, slot - 1, skillEffect) > 29)
                                        {
                                            nextValueStr = GText.ColorText((nextCount / 10f).ToString(), GColor.Game_Color_65);
                                        }
                                        else
                                        {
                                            nextValueStr = GText.ColorText((nextCount).ToString(), GColor.Game_Color_65);
                                        }
                                    }
                                    break;
                                default:
                                    nextValueStr = GText.ColorText((nextCount).ToString(), GColor.Game_Color_65);
                                    break;
                            }
                            break;
                        //傷害
                        case 4:
                            nextValueStr = GText.ColorText((nextCount / 100f).ToString(), GColor.Game_Color_65);
                            break;
                        case 13:
                        case 14:
                            valueStr = effCount.ToString();
                            break;
                        default:
                            nextValueStr = GText.ColorText((nextCount).ToString(), GColor.Game_Color_65);
                            break;
                    }
                }
            }

            //取得要替換的字數
            int iTextLength = 0;
            // Length of the growth part's inner text, used with +2 when the part is removed below.
            if (isFind)
            {
                iTextLength = 4;
            }
            else
            {
                iTextLength = 5;
            }

            //效果種類1-5
            switch (kind)
            {
                //傷害Buff
                case 16:
                case 2:
                    switch (skillEffect.Column[eff - 1].ID)
                    {
                        case 1:
                        case 2:
                        case 3:
                        case 7:
                        case 12:
                            // These column types store hundredths, so 1250 is shown as 12.5.
                            valueStr = (effCount / 100f).ToString();
                            break;
                        case 4:
                        case 5:
                            // The neighbouring field decides the scale: above 29 the value is
                            // shown in tenths, otherwise as is.
                            if (GetSkillEffect(eff, slot - 1, skillEffect) > 29)
                            {
                                valueStr = (effCount / 10f).ToString();
                            }
                            else
                            {
                                valueStr = effCount.ToString();
                            }

                            break;
                        default:
                            valueStr = effCount.ToString();
                            break;
                    }
                    break;
                case 13:
                case 14:
                    valueStr = effCount.ToString();
                    break;
                //顯示為%數
                default:
                    // Other effect kinds are shown divided by 100, except 13 and 14 above, which
                    // are shown raw.
                    valueStr = (effCount / 100f).ToString();
                    break;
            }
            //替換為數值
            infoStr = infoStr.Remove(findIdx, 4);
            // The 4-character token is swapped for the formatted value, which can change the
            // string's length.
            infoStr = infoStr.Insert(findIdx, valueStr);

            //如果沒有等級變化則退出函數
            if (!isLvSkill)
            {
                // Returns as soon as a token has no growth part, so any later tokens are left as
                // written.
                return infoStr;
            }

            //否則刪除下一等級數值
            if (skillLv < GConst.MAX_WARRIOR_SKILL_LV)
            {
                // Shifts the saved '(' position by the length change from the replacement, e.g. a
                // 3-character value moves it back by one, before cutting the growth part.
                tmpNextIdx = tmpNextIdx + valueStr.Length - 4;
                infoStr = infoStr.Remove(tmpNextIdx, iTextLength + 2);
            }
        }

        return infoStr;
    }


    /// <summary>
    /// 根據效果及格位編號取得技能效果數
    /// </summary>
    /// <param name="eff">效果編號</param>
    /// <param name="slot">格位</param>
    /// <param name="skillEffect">技能效果</param>
    /// <returns></returns>
    private int GetSkillEffect(int eff, int slot, sShareEffect skillEffect)
    {
        // eff is 1-based; eff 0 indexes Column[-1] and throws.
        int effCount = 0;
        switch (slot)
        {
            case 1:
                effCount = effCount + skillEffect.Column[eff - 1].Column1;
                break;
            case 2:
                effCount = effCount + skillEffect.Column[eff - 1].Column2;
                break;
            case 3:
                effCount = effCount + skillEffect.Column[eff - 1].Column3;
                break;
            case 4:
                effCount = effCount + skillEffect.Column[eff - 1].Column4;
                break;
            case 5:
                effCount = effCount + skillEffect.Column[eff - 1].Column5;
                break;
        }
        return effCount;
    }
    /// <summary>
    /// 技能提示
    /// </summary>
    /// <param name="iShowType">提示方式</param>
    /// <param name="skillID">技能ID</param>
    /// <param name="skillLv">技能等級</param>
    public void ShowSkillHint(int iShowType, int skillID, int skillLv)
    {
        // Hands the hint mode, skill and level straight to the SkillExplain UI.
        MonoSingleton<UGUIManager>.Inst.OpenUI((int)UGUIManager.enUIID.SkillExplain, iShowType, skillID, skillLv);
    }
    public bool CheckSpSkill(sSkillType skill)
    {
        if (skill.Kind == (byte)eSkillKind.Spacial)
        {
            return true;
        }
        return false;
    }
    //主角等級最多能派幾隻武將
    public byte GetTeamLimitCount()
    {
        // The team limit follows the leader's level.
        sSaveMan man = Singleton<GPlayerData>.Inst.GetWarrior(0);
        return GetTeamLimitCount(man.Level.Lv);
    }

    public byte GetTeamLimitCount(ushort playerLv)
    {
        // FormationLimitByPlayerLv is read as ascending level thresholds, and the result is the
        // index of the last one reached. For example, thresholds {1,10,20} and level 15 give 1; a
        // level below every threshold also gives 0.
        byte idx = 0;
        for (byte i = 0; i < GConst.FormationLimitByPlayerLv.Length; i++)
        {
            if (playerLv >= GConst.FormationLimitByPlayerLv[i])
            {
                idx = i;
            }
            else
            {
                return idx;
            }
        }
        return idx;
    }

    //判斷此技能格是否已開啟
    public bool CheckOffOpenSkill(byte skillSlot, byte rank)
    {
        bool isOpen = false;
        // From rank 6 every slot is open. Below that, slots 0 and 1 are always open, slots 2–4
        // need slot ≤ rank − 2 (rank 4 opens slot 2 but not 3), and slot 5 and above stay closed.
        if (rank >= 6) return true;
        if (skillSlot < 2) return true;
        if (skillSlot < 5)
        {
            if (skillSlot <= rank - 2) isOpen = true;
        }
        return isOpen;
    }
    /// <summary>
    /// 插入角色技能格
    /// </summary>
    /// <param name="skillSlot">技能格</param>
    /// <returns></returns>
    public byte GetRankOpenSkill(byte skillSlot)
    {
        // Rank needed to open a slot, matching CheckOffOpenSkill: slot 3 needs rank 5.
        return (byte)(skillSlot + 2);
    }


    #region 玩家頭像攻防
    public bool mPlayerIconFlag = false;
    public bool PlayerIconFlag
    {
        set { mPlayerIconFlag = value; }
        get { return mPlayerIconFlag; }
    }
    #endregion

    #region UI_Talk

    /// <summary>
    /// Refreshes the office talent screen if it can be found; otherwise nothing happens.
    /// </summary>
    public void GetSPSucess()
    {
        if (OffTalentUI != null)
        {
            OffTalentUI.OnShowUI();
        }
    }


    /// <summary>
    /// Forwards a skill level-up result to the role info screen when it exists.
    /// </summary>
    public void DoSkillLvUpSucess()
    {
        if (RoleInfoUI != null)
        {
            RoleInfoUI.SendSkillUpSucess();
        }
    }
    #endregion

    #region Dot

    //---------------武將紅點--------------------------
    /// <summary>
    /// 大武將功能紅點
    /// </summary>
    /// <returns></returns>
    public bool GetWarriorIconDot()
    {
        // Checks the current team's members in order and stops at the first one with a dot, so
        // flags of later members are not set on that pass.
        bool returnBool = false;
        sBattlePosAy formation = Singleton<GPlayerData>.Inst.GetFormation(Singleton<GPlayerData>.Inst.GetNowTeam());

        for (int i = 0; i < formation.batMan.Length; i++)
        {
            // byte.MaxValue marks an empty formation slot.
            if (formation.batMan[i].WIdx == byte.MaxValue) continue;
            returnBool = GetWarriorDot(formation.batMan[i].WIdx);
            if (returnBool) return returnBool;
        }
        return returnBool;
    }
    /// <summary>
    /// 角色功能紅點
    /// </summary>
    /// <param name="wIdx"></param>
    /// <param name="isCheckSkill"></param>
    /// <returns></returns>
    public bool GetWarriorDot(byte wIdx, bool isCheckSkill = true)
    {
        // Only members of the current team get a dot. The checks below do not stop early, so every
        // TrainOverviewSys flag that applies is set.
        bool returnBool = false;
        sSaveMan man;
        man = Singleton<GPlayerData>.Inst.GetWarrior(wIdx);
        if (Singleton<FormationSys>.Inst.GetTheSameIdxInTeam(Singleton<GPlayerData>.Inst.GetNowTeam(), wIdx) == byte.MaxValue)
        {
            return false;
        }
        //武將升級
        if (GetWarriorLvUpDot(wIdx))
        {
            // Dot flags are only ever set to true here, never cleared.
            Singleton<TrainOverviewSys>.Inst.SetDotFlag((int)eFeatures.WarriorLvUP, true);
            returnBool = true;
        }
        //升派
        if (GetWarriorRankUpResult(wIdx, true))
        {
            Singleton<TrainOverviewSys>.Inst.SetDotFlag((int)eFeatures.WarriorRankUP, true);
            returnBool = true;
        }
        //主動技能
        if (isCheckSkill && GetSkillDot(man))
        {
            returnBool = true;
        }
        //升星
        if (wIdx != 0 && Singleton<GPlayerData>.Inst.Lv >= Singleton<TrainOverviewSys>.Inst.GetFeaturesLv((int)eFeatures.StarUP))
        {
            // Star-up skips the leader and waits until the player level reaches the feature's
            // unlock level.
            if (GetWarriorStarUpDot(wIdx))
            {
                Singleton<TrainOverviewSys>.Inst.SetDotFlag((int)eFeatures.StarUP, true);
                returnBool = true;
            }
        }
        //訓練角色
        if (CheckWarriorPracticeDot())
        {

            Singleton<TrainOverviewSys>.Inst.SetDotFlag((int)eFeatures.WarriorPractice, true);
            returnBool = true;
        }
        return returnBool;
    }

    /// <summary>
    /// 找出可以升技能的武將
    /// </summary>
    /// <returns></returns>
    public byte GetFirstSkillDot()
    {
        // Returns the roster index of the first team member with an affordable skill level-up, or
        // byte.MaxValue if none.
        byte BaseRe = byte.MaxValue;
        sBattlePosAy formation = Singleton<GPlayerData>.Inst.GetFormation(Singleton<GPlayerData>.Inst.GetNowTeam());

        for (int i = 0; i < formation.batMan.Length; i++)
        {
            if (formation.batMan[i].WIdx == byte.MaxValue) continue;
            sSaveMan man = Singleton<GPlayerData>.Inst.GetWarrior(formation.batMan[i].WIdx);
            if (GetSkillDot(man, 0)) return formation.batMan[i].WIdx;
        }
        return BaseRe;
    }

    /// <summary>
    /// 角色技能紅點(武將是否會主動技能)
    /// </summary>
    /// <param name="man"></param>
    /// <returns></returns>
    public bool GetSkillDot(sSaveMan man, ushort fakeCount = 0)
    {
        // True as soon as any skill slot passes the per-slot check; a null SkillAy gives false.
        bool returnBool = false;
        byte resultkind = 0;
        if (man.SkillAy != null)
        {
            for (byte i = 0; i < man.SkillAy.Length; i++)
            {
                if (GetSkillDot(man, i, fakeCount, ref resultkind))
                {
                    return true;
                }
            }
        }
        return returnBool;
    }


    public bool GetSkillDot(sSaveMan man, byte j, ushort fakeCount, ref byte resultkind)
    {
        // Returns true only when the slot is usable, still below its level cap, and its next cost
        // is covered by what is left after the simulated fakeCount levels; otherwise it returns
        // false.
        bool returnBool = false;
        int iSpend = 0;
        uint nowExp = 0;
        bool isDotUI = false;

        // Template IDs up to 10 are treated as leader characters, whose skills run through
        // ChangeSkillSys and skill points; other warriors use money.
        bool isPlayer = man.ID <= 10;
        // Only the slot being leveled has its simulated extra levels applied.
        bool isCheck = j == mNowUpSkillIdx;

        resultkind = 0;

        // Resets the ChangeSkillSys selection to 0 before asking whether the skill can be used.
        if (isPlayer)
        {
            Singleton<ChangeSkillSys>.Inst.SetSelect(0);
            returnBool = Singleton<ChangeSkillSys>.Inst.CheckCanUseSkill(man.SkillAy[j].Id);
        }
        else
        {
            // For other warriors a slot is usable once their rank has opened it.
            returnBool = Singleton<WarriorSys>.Inst.CheckOffOpenSkill(j, man.Rank);
        }

        if (returnBool)
        {
            bool isMax = false;
            if (isPlayer)
            {
                if (isCheck)
                {
                    // isMax is true when the skill can still level up.
                    isMax = !Singleton<ChangeSkillSys>.Inst.CheckSkillLvMax(man.SkillAy[j].Id, (ushort)(man.SkillAy[j].Lv + fakeCount));
                    iSpend = Singleton<ChangeSkillSys>.Inst.GetSkillSpend(man.SkillAy[j].Id, (ushort)(man.SkillAy[j].Lv + fakeCount));
                }
                else
                {
                    isMax = !Singleton<ChangeSkillSys>.Inst.CheckSkillLvMax(man.SkillAy[j].Id, man.SkillAy[j].Lv);
                    iSpend = Singleton<ChangeSkillSys>.Inst.GetSkillSpend(man.SkillAy[j].Id, man.SkillAy[j].Lv);
                }
                // Points left after paying for the simulated levels; 0 when those levels alone
                // cost more than the player holds.
                nowExp = GetNowUseItem(man, fakeCount);
                if (nowExp > Singleton<GPlayerData>.Inst.SkillPoint)
                {
                    nowExp = 0;
                }
                else
                {
                    nowExp = ((uint)Singleton<GPlayerData>.Inst.SkillPoint) - nowExp;
                }
            }
            else
            {
                if (isCheck)
                {
                    // Warrior skills are capped by the warrior's level: a level 9 skill on a level
                    // 10 warrior can still rise.
                    isMax = man.SkillAy[j].Lv + fakeCount < man.Level.Lv;
                    // Example: a skill at level 7 costs 700 for its next level.
                    iSpend = (man.SkillAy[j].Lv + fakeCount) * 100;
                }
                else
                {
                    isMax = man.SkillAy[j].Lv < man.Level.Lv;
                    iSpend = man.SkillAy[j].Lv * 100;
                }
                // Money left after the simulated levels, clamped to 0 in the same way.
                nowExp = GetNowUseItem(man, fakeCount);
                if (nowExp > Singleton<GPlayerData>.Inst.Money)
                {
                    nowExp = 0;
                }
                else
                {
                    nowExp = Singleton<GPlayerData>.Inst.Money - nowExp;
                }
            }
            // resultkind is set to 1 when the resource falls short, so callers can tell "too
            // expensive" from "capped or closed" (0).
            if (isMax)
            {
                sSkillType skillType = Singleton<GData>.Inst.GetSkillData(man.SkillAy[j].Id);
                //判斷是否有足夠的道具升級
                if (nowExp != 0)
                {
                    if (iSpend <= nowExp)
                    {
                        if (!Singleton<ChangeSkillSys>.Inst.CheckSkillLvMax(skillType.ID, man.SkillAy[j].Lv))
                        {
                            return true;
                        }
                    }
                    else
                    {
                        resultkind = 1;
                    }
                }
                else
                {
                    resultkind = 1;
                }
            }
        }
        return isDotUI;
    }

    /// <summary>
    /// 取得目前升級該武將技能所使用的道具(服務端IsCanBUyItemAll方法特化版)
    /// </summary>
    /// <param name="man"></param>
    /// <param name="fakeCount"></param>
    /// <returns></returns>
    public uint GetNowUseItem(sSaveMan man, int fakeCount)
    {
        // Sums the cost of fakeCount consecutive levels of the skill in slot mNowUpSkillIdx,
        // starting from its current level.
        uint nowUse = 0;
        if (GFunction.CheckIsPlayer(man.ID))
        {
            for (int j = 0; j < fakeCount; j++)
            {
                nowUse = nowUse + Singleton<ChangeSkillSys>.Inst.GetSkillSpend(man.SkillAy[mNowUpSkillIdx].Id, (ushort)(man.SkillAy[mNowUpSkillIdx].Lv + j));
            }
        }
        else
        {
            for (int j = 0; j < fakeCount; j++)
            {
                // Example: level 5 with fakeCount 2 costs 500 + 600 = 1100.
                nowUse = (uint)(nowUse + ((man.SkillAy[mNowUpSkillIdx].Lv + j) * 100));
            }
        }
        return nowUse;
    }

    /// <summary>
    /// 編隊閒置紅點
    /// </summary>
    /// <returns></returns>
    public bool GetFormationDot()
    {
        // Dot when the current team has an open slot within the leader's limit and some free
        // warrior could fill it.
        bool returnBool = false;
        sBattlePosAy formation = Singleton<GPlayerData>.Inst.GetFormation(Singleton<GPlayerData>.Inst.GetNowTeam());
        if (formation.batMan == null) return returnBool;
        // The check runs only when the leader holds the first formation slot.
        if (formation.batMan[0].WIdx != 0) return returnBool;
        // This rebuilds the shared mWarriorList, replacing whatever list a screen was showing.
        UpdateWarriorList(ShowAptKind.All, ShowKind.All, OutListKind.Normal);

        byte limitCount = GetTeamLimitCount();
        if (formation.batMan == null)
            return false;
        for (byte j = 0; j < formation.batMan.Length; j++)
        {
            // Slots 0 through limitCount are checked, so a limit of 2 covers three slots.
            if (j > limitCount) continue;
            if (formation.batMan[j].WIdx == byte.MaxValue)
            {
                sSaveMan man;
                for (int i = 0; i < mWarriorList.Count; i++)
                {
                    man = Singleton<GPlayerData>.Inst.GetWarrior(mWarriorList[i].Index);
                    if (man.ID == 0) continue;
                    // Warriors already in the team, or clashing with a team member's group, are
                    // skipped.
                    if (Singleton<FormationSys>.Inst.CheckWIdx(mWarriorList[i].Index, Singleton<GPlayerData>.Inst.GetNowTeam())) continue;
                    if (Singleton<FormationSys>.Inst.CheckGroup(mWarriorList[i].Index, Singleton<GPlayerData>.Inst.GetNowTeam(), true)) continue;

                    if (man.State == (int)WarriorsState.Free)
                        return true;
                }
            }
        }
        return returnBool;
    }

    public bool GetWarriorRankUpResult(byte idx, bool isCheck = false)
    {
        //升派系統解鎖
        if (Singleton<GPlayerData>.Inst.Level.Lv < Singleton<TrainOverviewSys>.Inst.GetFeaturesLv((int)eFeatures.WarriorRankUP))
        {
            return false;
        }

        // Rank-up needs the feature unlocked and money of at least 1000 before any requirement is
        // looked at.
        if (1000u > Singleton<GPlayerData>.Inst.Money)
        {
            return false;
        }

        byte[] officeMapKey = new byte[2];
        byte resultSuccess = 0;
        byte dupCount = 0;
        ushort nextRank;
        sSaveMan manSave = Singleton<GPlayerData>.Inst.GetWarrior(idx);
        sWarriorType manData = Singleton<GData>.Inst.GetWarriorData(manSave.ID);
        bool isPlayer = Singleton<WarriorSys>.Inst.IsPlayer(idx);
        // The job kind and leader status pick the office ID range [start, top] for the rank chain.
        if (manData.JobKind == (byte)eUnitJobtype.Soldier)
        {
            if (isPlayer)
            {
                officeMapKey[0] = 100;
                officeMapKey[1] = 127;
            }
            else
            {
                officeMapKey[0] = 1;
                officeMapKey[1] = 28;
            }
        }
        else
        {
            if (isPlayer)
            {
                officeMapKey[0] = 127;
                officeMapKey[1] = 154;
            }
            else
            {
                officeMapKey[0] = 28;
                officeMapKey[1] = 55;
            }
        }
        // A warrior already at the top office of its range cannot rank up.
        if (manSave.Officer == officeMapKey[1]) return false;
        sRankType rankData;
        sItemType itemData;
        sSaveMan mainSave = Singleton<GPlayerData>.Inst.GetWarrior(0);
        // Office 1 jumps to the start of its range, e.g. 1 + 28 = 29 for a non-leader non-soldier;
        // any other office advances by one.
        if (manSave.Officer == 1)
        {
            nextRank = (ushort)(manSave.Officer + officeMapKey[0]);
        }
        else
        {
            nextRank = (ushort)(manSave.Officer + 1);
        }

        rankData = Singleton<GData>.Inst.GetRankData(nextRank);

        // Parsed as (non-leader above the leader's office level) or (next rank ID 1); either
        // blocks the rank-up.
        if (!isPlayer && rankData.OfficeLevel > (Singleton<GData>.Inst.GetRankData((mainSave.Officer))).OfficeLevel ||
        rankData.ID == 1)
        {
            return false;
        }

        // The rank's level limit is checked against the player level; if the player is below it,
        // no requirement is counted and the result is false.
        if (rankData.Lvlimit <= Singleton<GPlayerData>.Inst.Lv)
        {
            // Each of the four requirement entries must be met for the rank-up to show as
            // possible.
            for (byte i = 0; i < 4; i++)
            {
                if (manSave.Officer != officeMapKey[1])
                {
                    itemData = Singleton<GData>.Inst.GetItemType(rankData.Item[i].ID);
                    // An entry ID of ushort.MaxValue marks a duplicate-warrior requirement rather
                    // than an item. With isCheck each such entry needs one more free roster copy
                    // of the same warrior ID. Otherwise it is met when ManPack slot i is filled, where
                    // byte.MaxValue means empty.
                    if (rankData.Item[i].ID != ushort.MaxValue)
                    {
                        if (GFunction.GetBagItemTotalNum(itemData.ID) >= rankData.Item[i].Num)
                        {
                            resultSuccess++;
                        }
                    }
                    else if (isCheck)
                    {
                        dupCount++;
                        int freeCopies = 0;
                        for (byte j = 0; j < Singleton<GPlayerData>.Inst.GetWarriorLength(); j++)
                        {
                            if (j != idx)
                            {
                                sSaveMan copy = Singleton<GPlayerData>.Inst.GetWarrior(j);
                                if (copy.ID == (manSave).ID && copy.State == (int)WarriorsState.Free)
                                {
                                    freeCopies++;
                                }
                            }
                        }
                        if (freeCopies >= dupCount)
                        {
                            resultSuccess++;
                        }
                    }
                    else
                    {
                        if (ManPack[i] != byte.MaxValue)
                        {
                            resultSuccess++;
                        }
                    }
                }
            }
        }
        // All four entries met gives true.
        return resultSuccess == 4 ? true : false;
    }

    public bool GetWarriorLvUpDot(byte wIdx)
    {
        sSaveMan manSave = Singleton<GPlayerData>.Inst.GetWarrior(wIdx);
        // Warriors cannot level past the player's level.
        if (manSave.Level.Lv < Singleton<GPlayerData>.Inst.Lv)
        {
            D.log("武將升級的花費基值為: " + WarriorLvUPCost);

            // Needs the exp pool to cover the current level's prestige exp and money of at least
            // WarriorLvUPCost × level (e.g. 50 × 10 = 500).
            if (Singleton<GData>.Inst.GetPrestigeExpData(manSave.Level.Lv).Exp <= Singleton<GPlayerData>.Inst.ExpPoolValue
            && (WarriorLvUPCost * manSave.Level.Lv) <= Singleton<GPlayerData>.Inst.Money)
            {
                return true;
            }
        }
        return false;
    }

    public bool GetWarriorStarUpDot(byte wIdx)
    {
        // Counts met requirements over the four star entries; all four are needed.
        byte resultSuccess = 0;
        byte nextCount = 0;
        sSaveMan manSave = Singleton<GPlayerData>.Inst.GetWarrior(wIdx);
        sWarriorStar starData = Singleton<GData>.Inst.GetStarData(manSave);
        sItemType itemData;
        for (byte i = 0; i < 4; i++)
        {
            // Rank 7 returns false at once.
            if (manSave.Rank == 7)
            {
                return false;
            }
            // ushort.MaxValue marks an unused entry, which counts as met.
            if (starData.Item[i].ID == ushort.MaxValue)
            {
                resultSuccess++;
            }
            else if (starData.Item[i].ID == 0)
            {
                // ID 0 marks a duplicate-warrior requirement: the nth such entry needs at least n
                // idle copies of the same template.
                nextCount++;
                if (GetWariiorNum(manSave.ID, ShowKind.NoUse) >= nextCount)
                {
                    resultSuccess++;
                }
            }
            else
            {
                itemData = Singleton<GData>.Inst.GetItemType(starData.Item[i].ID);
                if (GFunction.GetBagItemTotalNum(itemData.ID) >= starData.Item[i].Num)
                {
                    resultSuccess++;
                }
            }
        }
        return resultSuccess < 4 ? false : true;
    }

    /// <summary>
    /// 判斷編隊裡夾帶的物品是否可以升級
    /// </summary>
    /// <returns></returns>
    public bool CheckCanUpEquipInTeam()
    {
        // True when any item carried by a current team member has not reached its growth cap.
        bool returnBool = false;
        sBattlePosAy formation = Singleton<GPlayerData>.Inst.GetFormation(Singleton<GPlayerData>.Inst.GetNowTeam());
        for (int i = 0; i < formation.batMan.Length; i++)
        {
            if (formation.batMan[i].WIdx == byte.MaxValue) continue;
            sManTemp tmpTemp = Singleton<GPlayerData>.Inst.GetManTemp(formation.batMan[i].WIdx);
            if (tmpTemp.ItemAy == null) continue;
            for (int j = 0; j < tmpTemp.ItemAy.Length; j++)
            {
                // ushort.MaxValue marks an empty item slot.
                if (tmpTemp.ItemAy[j] == ushort.MaxValue) continue;
                ItemInfo item;
                item = Singleton<ItemSys>.Inst.GetBagItemInfoData(tmpTemp.ItemAy[j]);
                //可以升級
                if (!item.IsGrowUpMax) return true;
            }
        }

        return returnBool;
    }

    public bool CheckWarriorPracticeDot()
    {
        // Needs remaining practice count, money for the next practice refresh price and the
        // feature's unlock level.
        return GetWarriorPacticeNum > 0 && Singleton<GPlayerData>.Inst.Money >= Singleton<UIConsumeSys>.Inst.GetUIConsumerNextPrice(EUISell.BuyPracticeRefresh)
        && Singleton<GPlayerData>.Inst.Lv >= Singleton<TrainOverviewSys>.Inst.GetFeaturesLv((int)eFeatures.WarriorPractice);
    }
    // 武將可訓練次數
    public void SetWarriorPracticeNum()
    {
        // Asks the server for role counter 29 and stores the remaining uses when the reply
        // arrives, so GetWarriorPacticeNum is stale until then.
        byte PRACTICE_TRAIN_NUM_ID = 29;
        Singleton<RoleCountSys>.Inst.Send_RoleCountInfo(PRACTICE_TRAIN_NUM_ID, (bool success, Dictionary<byte, sRoleCountInfo> infoAy) =>
        {
            // The success flag is not checked; a reply without the key leaves the previous value
            // in place.
            if (infoAy.ContainsKey(PRACTICE_TRAIN_NUM_ID))
            {
                // Remaining = Max − Now, cast to byte; for example Max 5 and Now 2 gives 3.
                GetWarriorPacticeNum = (byte)(infoAy[PRACTICE_TRAIN_NUM_ID].Max - infoAy[PRACTICE_TRAIN_NUM_ID].Now);
            }
        });
    }

    #endregion
}
