using System;
using MyIails;

/// <summary>
/// The jail beside the pub: warriors taken prisoner (a prize of item 50) wait in its rooms until
/// the player hires them (for gold or coin, through UIConsumeSys) or lets them go. The rooms come
/// from the server (003-050): the role has so many rooms open, the next one can be bought, the
/// rest are locked. Hire prices and chances depend on the prisoner's rarity.
/// </summary>
public class JailSys : Singleton<JailSys>
{
    public const int MAX_ROOM = 10;
    private const int UI_PUB_AND_JAIL = 12;
    private const int PAGE_JAIL = 2;
    private const int PAGE_DIRECT = 9999;

    public enum EJailRoomState : byte
    {
        /// <summary>Not bought, and not the next one that can be.</summary>
        Lock = 0,
        /// <summary>The next room that can be bought.</summary>
        CanUnlock = 1,
        /// <summary>Open; holds a prisoner or waits for one.</summary>
        Unlock = 2,
        /// <summary>Not bought, but lent for a prisoner that had no free room.</summary>
        LockAndCanUse = 3,
    }

    public enum Jail_Decide : byte
    {
        None = 0,
        HireByMoney = 1,
        HireByCoin = 2,
        Release = 3,
    }

    // Hire chance in percent and prices by warrior rarity (0 lowest).
    private static readonly byte[] HIRE_PERCENT = { 100, 80, 60, 40, 20 };
    private static readonly uint[] HIRE_MONEY = { 20, 50, 100, 200, 400 };
    private static readonly uint[] HIRE_COIN = { 2000, 5000, 10000, 20000, 40000 };

    /// <summary>
    /// The room chosen on the jail screen, -1 for none.
    /// </summary>
    public static int NowSelect = -1;

    public sJailRoomInfo[] mJailAy = NewRooms();
    public Jail_Decide curDecide = Jail_Decide.None;

    /// <summary>
    /// False until the rooms are read from the next 003-050 answer.
    /// </summary>
    public bool hasRefreshed = false;

    /// <summary>
    /// The hire item of the prisoner shown, and how many the bag holds.
    /// </summary>
    public string HireItemStr = string.Empty;
    public ushort HaveHireItemNum;

    private static sJailRoomInfo[] NewRooms()
    {
        sJailRoomInfo[] rooms = new sJailRoomInfo[MAX_ROOM];
        for (int i = 0; i < rooms.Length; i++)
            rooms[i] = new sJailRoomInfo(true);
        return rooms;
    }

    public sJailRoomInfo GetJailRoomInfo(int idx)
    {
        if (idx < 0 || idx >= mJailAy.Length)
            return new sJailRoomInfo(true);
        return mJailAy[idx];
    }

    /// <summary>
    /// The last room holding a prisoner, or 0 when none does.
    /// </summary>
    public int GetLastJailRoomIdx()
    {
        for (int i = mJailAy.Length - 1; i >= 0; i--)
        {
            if (mJailAy[i].PrisonMan.WarriorID > 0)
                return i;
        }
        return 0;
    }

    /// <summary>
    /// True while a prisoner waits to be hired (the jail's red dot).
    /// </summary>
    public bool CheckHaveRecruit()
    {
        for (int i = 0; i < mJailAy.Length; i++)
        {
            if (mJailAy[i].PrisonMan.WarriorID > 0)
                return true;
        }
        return false;
    }

    public byte GetHirePercent(byte rarity)
    {
        return HIRE_PERCENT[Math.Min((int)rarity, HIRE_PERCENT.Length - 1)];
    }

    public uint SetHireMoneyByRarity(byte rarity)
    {
        return HIRE_MONEY[Math.Min((int)rarity, HIRE_MONEY.Length - 1)];
    }

    public uint SetHireCoinByRarity(byte rarity)
    {
        return HIRE_COIN[Math.Min((int)rarity, HIRE_COIN.Length - 1)];
    }

    /// <summary>
    /// A new prisoner came: the jail page opens on fresh rooms.
    /// </summary>
    public void OpenJailUI()
    {
        hasRefreshed = false;
        MonoSingleton<UGUIManager>.Inst.NextPage(UI_PUB_AND_JAIL, PAGE_JAIL, PAGE_DIRECT);
    }

    /// <summary>
    /// Lets the prisoner of this room go (003-051 [byte room]).
    /// </summary>
    public void ReleasePrisonMan(int idx)
    {
        if (idx < 0 || idx >= mJailAy.Length || mJailAy[idx].PrisonMan.WarriorID == 0)
            return;
        curDecide = Jail_Decide.Release;
        TPacket.PushByte((byte)idx);
        GSocket.SendMsg(3, 51, true, null);
    }

    /// <summary>
    /// Asks for the rooms (003-050).
    /// </summary>
    public void SendMsg_003_050()
    {
        GSocket.SendMsg(3, 50, true, null);
    }

    /// <summary>
    /// 003-050: [byte rooms open][byte count] then per room [word prisoner warrior id][bool fee
    /// paid]. Rooms past the open ones are locked but the first, which can be bought; a prisoner
    /// in a room not open keeps it usable.
    /// </summary>
    public void Protocol_RecRooms(ref ByteArray buf)
    {
        byte open = TPacket.GetBufToByte(ref buf);
        byte count = TPacket.GetBufToByte(ref buf);
        if (!hasRefreshed)
        {
            mJailAy = NewRooms();
        }
        for (int i = 0; i < count; i++)
        {
            ushort warriorID = TPacket.GetBufToWord(ref buf);
            bool getFree = TPacket.GetBufToBool(ref buf);
            if (i >= mJailAy.Length)
                continue;
            mJailAy[i].PrisonMan.WarriorID = warriorID;
            mJailAy[i].PrisonMan.GetFree = getFree;
        }
        for (int i = 0; i < mJailAy.Length; i++)
        {
            if (i < open)
                mJailAy[i].lockStatus = EJailRoomState.Unlock;
            else if (mJailAy[i].PrisonMan.WarriorID > 0)
                mJailAy[i].lockStatus = EJailRoomState.LockAndCanUse;
            else if (i == open)
                mJailAy[i].lockStatus = EJailRoomState.CanUnlock;
            else
                mJailAy[i].lockStatus = EJailRoomState.Lock;
        }
        hasRefreshed = true;
        if (NowSelect >= mJailAy.Length)
            NowSelect = -1;
        ShowRooms();
    }

    /// <summary>
    /// 003-051: [byte room][byte result, 1 let go].
    /// </summary>
    public void Protocol_RecRelease(ref ByteArray buf)
    {
        byte idx = TPacket.GetBufToByte(ref buf);
        byte result = TPacket.GetBufToByte(ref buf);
        curDecide = Jail_Decide.None;
        if (result != 1 || idx >= mJailAy.Length)
            return;
        mJailAy[idx].PrisonMan.WarriorID = 0;
        mJailAy[idx].PrisonMan.GetFree = false;
        if (mJailAy[idx].lockStatus == EJailRoomState.LockAndCanUse)
            mJailAy[idx].lockStatus = EJailRoomState.Lock;
        if (NowSelect == idx)
            NowSelect = -1;
        ShowRooms();
    }

    /// <summary>
    /// The jail page waits hidden for the rooms; it is shown and redrawn here.
    /// </summary>
    private void ShowRooms()
    {
        UI012_PubAndJail ui = MonoSingleton<UGUIManager>.Inst.GetUIComponent(UI_PUB_AND_JAIL) as UI012_PubAndJail;
        if (ui == null || ui.cur_UIStatus != EPub_And_Jail_UIStatus.OpenJail)
            return;
        if (!ui.gameObject.activeSelf)
            ui.gameObject.SetActive(true);
        ui.ShowJailWarrior();
        ui.JailSCRsys.CommonExpand(MAX_ROOM);
        ui.JailSCRsys.RefreshData();
        ui.RefreshCurMoneyInfo();
    }

    public void Clear()
    {
        mJailAy = NewRooms();
        NowSelect = -1;
        curDecide = Jail_Decide.None;
        hasRefreshed = false;
        HireItemStr = string.Empty;
        HaveHireItemNum = 0;
    }
}
