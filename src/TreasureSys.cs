/*
 * Owns one Treasure per treasure dungeon kind and fills them from DungeonSys's treasure list. Init
 * must build Data before SetTreasure and GetActTime use it. It then requests each treasure's
 * activity and the role time counters.
 */
#define DEBUG_LEVEL_WARN
#define DEBUG_LEVEL_ERROR

using System.Collections.Generic;

public class TreasureSys : Singleton<TreasureSys>
{
    private const int OpenTreasureKind = 4;
    public Treasure[] Data;

    public TreasureSys()
    {
    }

    protected override void Init()
    {
        InitTreasure();
        SetTreasure();
        GetActTime();
        FirstGetActTime();
    }

    private void InitTreasure()
    {
        Data = new Treasure[OpenTreasureKind];
        for (int i = 0; i < Data.Length; i++)
        {
            // Kinds are numbered from 4, so Data[0] holds kind 4 and Data[3] holds kind 7.
            Data[i] = new Treasure((EDungeonKind)(i + 4));
        }
    }

    private void SetTreasure()
    {
        for (int i = 0; i < MonoSingleton<DungeonSys>.Inst.AllTreasureDate.Count; i++)
        {
            uint dungeonId = MonoSingleton<DungeonSys>.Inst.AllTreasureDate[i];
            sDungeon dungeon = Singleton<GData>.Inst.GetDungeon(dungeonId);
            DataSetTreasure(dungeon);
        }
    }

    private void DataSetTreasure(sDungeon DungeonData)
    {
        // Maps a dungeon kind back to its slot, so kind 6 gives index 2; the dungeon is stored
        // only if CheckAyIdx accepts the index.
        int index = (byte)DungeonData.Kind - 4;
        if (GFunction.CheckAyIdx<Treasure>(Data, index))
        {
            Data[index].SetDungeonToGroup(DungeonData);
        }
    }

    public void FirstGetActTime()
    {
        byte[] timeKinds = new byte[] { 8, 9, 10, 12 };
        // On success the callback only calls D.warn; no state changes here.
        Singleton<RoleCountSys>.Inst.Send_RoleTimeCountInfo(timeKinds, new RoleCountSys.RoleTimeCountCallBack((bool success, Dictionary<byte, sRoleTimeCountInfo> infoAy) =>
        {
            if (!success)
            {
                return;
            }
            D.warn("FirstGetActTime Success", new object[0]);
        }));
    }

    private void GetActTime()
    {
        for (int i = 0; i < Data.Length; i++)
        {
            // Each request answers through Treasure.ActiveUpdateCallback, so OpenAct and the
            // subtitle update later, not on return.
            Data[i].GetOpenAct();
        }
    }

    public void RefreshActTime()
    {
        GetActTime();
    }

    /// <summary>
    /// Linear search; returns null when no treasure has that kind.
    /// </summary>
    public Treasure GetTreasure(EDungeonKind kind)
    {
        for (int i = 0; i < Data.Length; i++)
        {
            if (Data[i].mKind == kind)
            {
                return Data[i];
            }
        }
        return null;
    }
}
