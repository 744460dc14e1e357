/*
 * Holds three level war reports and three dungeon war reports in fixed arrays. Callers can clean
 * or replace slots by index and send requests to watch a level or dungeon war by id.
 */
using UnityEngine;
public class WarReportSys : Singleton<WarReportSys>
{
    sLevelWarReport[] mLevelData = new sLevelWarReport[3];
    sDungeonReprot[] mDungeonData = new sDungeonReprot[3];
    public sLevelWarReport[] LevelData
    {
        get { return mLevelData; }
    }
    public sDungeonReprot[] DungeonData
    {
        get { return mDungeonData; }
    }
    /// <summary>
    /// Fills every slot using the constructor that takes true, so the Clean loops and ShowData find
    /// an entry in each slot from the start.
    /// </summary>
    protected override void Init()
    {
        for (int i = 0; i < mLevelData.Length; i++)
        {
            mLevelData[i] = new sLevelWarReport(true);
        }
        for (int i = 0; i < mDungeonData.Length; i++)
        {
            mDungeonData[i] = new sDungeonReprot(true);
        }
    }
    public void CleanLevelWarReport()
    {
        for (int i = 0; i < mLevelData.Length; i++)
        {
            mLevelData[i].Clean();
        }
    }
    public void SetLevelWarReport(int index, sLevelWarReport data)
    {
        // Indexes outside 0..2 are silently ignored. A valid index replaces the whole slot rather
        // than copying into it.
        if (index < 0 || index >= mLevelData.Length)
            return;
        mLevelData[index] = data;
    }
    public void CleanDungeonData()
    {
        for (int i = 0; i < mDungeonData.Length; i++)
        {
            mDungeonData[i].Clean();
        }
    }
    public void SetDungeonWarReport(int index, sDungeonReprot data)
    {
        if (index < 0 || index >= mDungeonData.Length)
            return;
        mDungeonData[index] = data;
    }
    /// <summary>
    /// Logs each level report's player name and each team warrior's id, level and reincarnation
    /// level. Dungeon reports are not logged.
    /// </summary>
    public void ShowData()
    {
        for (int i = 0; i < mLevelData.Length; i++)
        {
            Debug.Log(mLevelData[i].PlayerName);
            for (int j = 0; j < mLevelData[i].TeamWarrior.Length; j++)
            {
                Debug.Log("WarriorID" + mLevelData[i].TeamWarrior[j].WarriorID);
                Debug.Log("WarriorLv" + mLevelData[i].TeamWarrior[j].WarriorLv);
                Debug.Log("WarriorReincarnationLv" + mLevelData[i].TeamWarrior[j].WarriorReincarnationLv);
            }
        }
    }

    /// <summary>
    /// Sends the level id as one dword under the watch-level command. The dungeon variant below
    /// does the same with its own command.
    /// </summary>
    public void LevelSendSocket(uint LevelID)
    {
        TPacket.PushDWord(LevelID);
        GSocket.SendMsg((int)PacketCMDType.PCMD_TYPE_WATCH_WAR_THE_LEVEL, (byte)PacketCMD.PCMD_WATCH_WAR_THE_LEVEL);
    }
    public void DungeonSendSocket(uint DungeonID)
    {
        TPacket.PushDWord(DungeonID);
        GSocket.SendMsg((int)PacketCMDType.PCMD_TYPE_WATCH_WAR_THE_DUNGEON, (byte)PacketCMD.PCMD_WATCH_WAR_THE_DUNGEON);
    }
}
