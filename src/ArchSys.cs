using System;
using System.Collections.Generic;
using System.Linq;
using MyIails;

/// <summary>
/// Achievements and titles (screen UI036, drawn by NormalArch). The achievements are the
/// Achievement table's rows: each has a condition (EArchType), its thresholds in r1..r3, a flag
/// set when it is reached (archFlag) and one set when its prize is taken (addFlag). The systems
/// that change a counted value call ConditionCheck (RoleCountSys: GetSaveCheck); an achievement
/// newly reached is reported to the server (004-016), whose yes sets its flag and lights the red
/// dot. The milestone rows (condition ArchCountCheck) pay out as the number of reached
/// achievements grows. Prizes are taken with 004-015, titles worn with 004-118.
/// </summary>
public class ArchSys : Singleton<ArchSys>
{
    /// <summary>
    /// An achievement's condition, as the table numbers it.
    /// </summary>
    public enum EArchType : byte
    {
        None = 0,
        DynamicFlagCheck = 1,       // a dynamic flag's status reaches r2 (flag r1)
        MapCheck = 2,               // a map is visited (r1)
        FriendCheck = 3,            // friends
        LvCheck = 6,                // player level
        ArenaPlacesCheck = 10,      // best arena place (lower is better)
        CoinBaseCheck = 11,         // money
        FListCheck = 12,            // formation growth level
        ArchCountCheck = 15,        // achievements reached (milestones)
        RoleSaveCheck = 16,         // a role count (type r1, kind r2) reaches r3
        EquipGrowLvCount = 17,      // equipment grown to r1 or more, r2 pieces
        WarriorColorCount = 18,     // warriors of rarity r1, r2 of them
        WarriorOfficerCount = 19,   // warriors of officer rank r1
        WarriorRarityCount = 20,    // warriors of rank r1
        WarriorLvCount = 21,        // warriors of level r1
        WarriorRankCount = 22,      // warriors of star r1
        EquipColorCount = 23,       // equipment of colour r1
        WarriorCard = 24,           // cards collected (flags 4001-4254)
        FightTotal = 25,            // total battle point
        EquipStartCount = 28,       // equipment of rank r1 or more
    }

    private const int UI_ARCH = 36;
    private const byte SUPPORT_COUNT_KIND = 40;

    public List<sAchievement> mArchObj = new List<sAchievement>();
    public List<sAchievement> getArchCountList = new List<sAchievement>();
    public List<sAppellation> mAppObj = new List<sAppellation>();

    /// <summary>
    /// The achievements of the path-mission support boxes, by the support count (r3) they need.
    /// </summary>
    public ushort[] BoxID = new ushort[0];

    /// <summary>
    /// Per category (archClass - 1): an achievement there is reached and its prize not taken.
    /// </summary>
    public bool[] checkMenuStatus = new bool[0];
    public int classMax;
    public int checkAppCount;

    /// <summary>
    /// The title worn, 0 for none.
    /// </summary>
    public ushort manTitleID;

    /// <summary>
    /// A title was gained since the title page was last opened.
    /// </summary>
    public bool AppDot;

    private List<ushort> mReported = new List<ushort>();

    public UI036_Arch ArchUI
    {
        get { return MonoSingleton<UGUIManager>.Inst.GetUIComponent(UI_ARCH) as UI036_Arch; }
    }

    private static bool HasFlag(ushort flag)
    {
        return flag != 0 && Singleton<GPlayerData>.Inst.CheckFlagAy(flag);
    }

    /// <summary>
    /// Rebuilds every list from the tables and the role's flags.
    /// </summary>
    public void SetAllData()
    {
        mArchObj.Clear();
        getArchCountList.Clear();
        List<sAchievement> boxes = new List<sAchievement>();
        foreach (sAchievement arch in Singleton<GData>.Inst.GetArchDic().Values)
        {
            if (arch.condition == (byte)EArchType.ArchCountCheck)
            {
                getArchCountList.Add(arch);
                continue;
            }
            if (arch.condition == (byte)EArchType.RoleSaveCheck && arch.r1 == 1 && arch.r2 == SUPPORT_COUNT_KIND)
                boxes.Add(arch);
            mArchObj.Add(arch);
        }
        getArchCountList.Sort((a, b) => a.r1.CompareTo(b.r1));
        BoxID = boxes.OrderBy(x => x.r3).Select(x => x.ID).ToArray();

        classMax = mArchObj.Count == 0 ? 0 : mArchObj.Max(x => (int)x.archClass);
        checkMenuStatus = new bool[classMax];
        foreach (sAchievement arch in mArchObj)
        {
            if (arch.archClass == 0 || arch.OsVerion == 0)
                continue;
            if (HasFlag(arch.archFlag) && !HasFlag(arch.addFlag))
                checkMenuStatus[arch.archClass - 1] = true;
        }

        mAppObj = Singleton<GData>.Inst.AppellationAy.Values.OrderBy(x => x.ID).ToList();
        checkAppCount = mAppObj.Count(x => HasFlag(x.appFlag));
    }

    /// <summary>
    /// Achievements reached so far (milestones not counted).
    /// </summary>
    public uint GetArchTotal()
    {
        if (mArchObj.Count == 0)
            SetAllData();
        uint total = 0;
        for (int i = 0; i < mArchObj.Count; i++)
        {
            if (HasFlag(mArchObj[i].archFlag))
                total++;
        }
        return total;
    }

    /// <summary>
    /// The first milestone whose prize is not taken, so the strip opens on it.
    /// </summary>
    public int CheckArchDownPos()
    {
        for (int i = 0; i < getArchCountList.Count; i++)
        {
            if (!HasFlag(getArchCountList[i].addFlag))
                return i;
        }
        return Math.Max(0, getArchCountList.Count - 1);
    }

    public List<sAppellation> GetTitleList(bool haveOnly)
    {
        if (mAppObj.Count == 0)
            SetAllData();
        if (!haveOnly)
            return new List<sAppellation>(mAppObj);
        return mAppObj.Where(x => HasFlag(x.appFlag)).ToList();
    }

    /// <summary>
    /// A counted value changed: every achievement of that condition not reached yet whose
    /// threshold the value meets is reported.
    /// </summary>
    public void ConditionCheck(EArchType type, uint value)
    {
        if (mArchObj.Count == 0 && getArchCountList.Count == 0)
            SetAllData();
        List<sAchievement> list = type == EArchType.ArchCountCheck ? getArchCountList : mArchObj;
        for (int i = 0; i < list.Count; i++)
        {
            sAchievement arch = list[i];
            if (arch.condition != (byte)type || HasFlag(arch.archFlag))
                continue;
            if (Reached(type, arch, value))
                Send004_016(arch.ID);
        }
    }

    /// <summary>
    /// A role count (RoleCountSys) changed: achievements counting that kind (r2) are checked
    /// against their threshold r3.
    /// </summary>
    public void GetSaveCheck(byte idx, uint now)
    {
        if (mArchObj.Count == 0)
            SetAllData();
        for (int i = 0; i < mArchObj.Count; i++)
        {
            sAchievement arch = mArchObj[i];
            if (arch.condition != (byte)EArchType.RoleSaveCheck || arch.r2 != idx || HasFlag(arch.archFlag))
                continue;
            if (now >= arch.r3)
                Send004_016(arch.ID);
        }
    }

    private static bool Reached(EArchType type, sAchievement arch, uint value)
    {
        switch (type)
        {
            case EArchType.ArenaPlacesCheck:
                return value != 0 && value <= arch.r1;
            case EArchType.DynamicFlagCheck:
            case EArchType.EquipGrowLvCount:
            case EArchType.WarriorColorCount:
            case EArchType.WarriorOfficerCount:
            case EArchType.WarriorRarityCount:
            case EArchType.WarriorLvCount:
            case EArchType.WarriorRankCount:
            case EArchType.EquipColorCount:
            case EArchType.EquipStartCount:
                return value >= arch.r2;
            case EArchType.RoleSaveCheck:
                return value >= arch.r3;
            default:
                return value >= arch.r1;
        }
    }

    #region Protocol

    /// <summary>
    /// Takes the prize of a reached achievement (004-015 [word id]).
    /// </summary>
    public void Send004_015(ushort archID)
    {
        sAchievement arch = Singleton<GData>.Inst.GetArchID(archID);
        if (arch.ID == 0 || !HasFlag(arch.archFlag) || HasFlag(arch.addFlag))
            return;
        if (GFunction.CheckBagIsFull())
        {
            Singleton<GMessage>.Inst.ShowMessage(EMessageType.UI_Information, GText.Get(28097));
            return;
        }
        TPacket.PushWord(archID);
        GSocket.SendMsg(4, 15, true, null);
    }

    /// <summary>
    /// Wears the title of this row of the title list, or takes it off when it is the one worn
    /// (004-118 [word title id, 0 none]).
    /// </summary>
    public void Send004_118(int titleNo)
    {
        UI036_Arch ui = ArchUI;
        if (ui == null || titleNo < 0 || titleNo >= ui.gTitleList.Count)
            return;
        sAppellation title = ui.gTitleList[titleNo];
        if (!HasFlag(title.appFlag))
        {
            Singleton<GMessage>.Inst.ShowMessage(EMessageType.UI_Information, GText.Get(21560));
            return;
        }
        TPacket.PushWord(title.ID == manTitleID ? (ushort)0 : title.ID);
        GSocket.SendMsg(4, 118, true, null);
    }

    /// <summary>
    /// Reports an achievement reached (004-016 [word id]); once per achievement a session.
    /// </summary>
    private void Send004_016(ushort archID)
    {
        if (mReported.Contains(archID))
            return;
        mReported.Add(archID);
        TPacket.PushWord(archID);
        GSocket.SendMsg(4, 16, false, null);
    }

    /// <summary>
    /// 004-015: [word id][byte result, 1 taken]. The items come with the bag's own messages.
    /// </summary>
    public void Protocol_RecTakePrize(ref ByteArray buf)
    {
        ushort archID = TPacket.GetBufToWord(ref buf);
        byte result = TPacket.GetBufToByte(ref buf);
        if (result != 1)
            return;
        sAchievement arch = Singleton<GData>.Inst.GetArchID(archID);
        if (arch.addFlag != 0)
            Singleton<GPlayerData>.Inst.AddFlag(arch.addFlag);
        SetAllData();
        RefreshUI();
        // Taking a prize can reach a milestone.
        ConditionCheck(EArchType.ArchCountCheck, GetArchTotal());
    }

    /// <summary>
    /// 004-016: [word id][byte result, 1 reached]. The achievement's flag is set, and the count
    /// milestones and the red dots follow.
    /// </summary>
    public void Protocol_RecReached(ref ByteArray buf)
    {
        ushort archID = TPacket.GetBufToWord(ref buf);
        byte result = TPacket.GetBufToByte(ref buf);
        if (result != 1)
        {
            mReported.Remove(archID);
            return;
        }
        sAchievement arch = Singleton<GData>.Inst.GetArchID(archID);
        if (arch.archFlag != 0)
            Singleton<GPlayerData>.Inst.AddFlag(arch.archFlag);
        int titles = checkAppCount;
        SetAllData();
        if (checkAppCount > titles)
            AppDot = true;

        Singleton<HintSys>.Inst.showArchDot = true;
        Singleton<HintSys>.Inst.Refresh_G_RightDot();
        UI002_Main main = MonoSingleton<UGUIManager>.Inst.GetUIComponent(EUINum.Main) as UI002_Main;
        if (main != null && main.mArchDot != null)
            main.mArchDot.SetActive(true);

        if (arch.condition != (byte)EArchType.ArchCountCheck)
            ConditionCheck(EArchType.ArchCountCheck, GetArchTotal());
        RefreshUI();
    }

    /// <summary>
    /// 004-118: [word title id, 0 none] the title now worn.
    /// </summary>
    public void Protocol_RecTitle(ref ByteArray buf)
    {
        manTitleID = TPacket.GetBufToWord(ref buf);
        MonoSingleton<PlayerManager>.Inst.PlayerChangeTitle(Singleton<GPlayerData>.Inst.ManID, manTitleID);
        UI036_Arch ui = ArchUI;
        if (ui != null && MonoSingleton<UGUIManager>.Inst.IsUIVisible(UI_ARCH) && ui.UISwitch is NormalArch)
        {
            (ui.UISwitch as NormalArch).SetTitleStatus();
            ui.TitleSCRsys.RefreshData();
        }
    }

    private void RefreshUI()
    {
        UI036_Arch ui = ArchUI;
        if (ui == null || !MonoSingleton<UGUIManager>.Inst.IsUIVisible(UI_ARCH) || !(ui.UISwitch is NormalArch))
            return;
        NormalArch arch = ui.UISwitch as NormalArch;
        arch.SetAllData();
        arch.UpdatePageInfo();
        ui.MenuSCRsys.RefreshData();
        ui.DownSCRsys.RefreshData();
    }

    #endregion

    public void Clear()
    {
        mArchObj.Clear();
        getArchCountList.Clear();
        mAppObj.Clear();
        BoxID = new ushort[0];
        checkMenuStatus = new bool[0];
        classMax = 0;
        checkAppCount = 0;
        manTitleID = 0;
        AppDot = false;
        mReported.Clear();
    }
}
