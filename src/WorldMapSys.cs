/*
 * Keeps world-map state: the town table, each town's lock, the selected town and warriors, and the
 * warrior IDs listed per pub number. Init loads the towns, computes their locks and registers with
 * NotifyManager. That registration lets OnStateChange clear the town selection on scene exit, and
 * OnDestroyInst undoes it. Clicking an unlocked town records the selection and broadcasts it
 * through a reused notify object. After that, SelectSceneID and SelectPubNo read that town, and
 * the warrior-selection methods pass the picked warrior ID to WarriorSys. RefreshPubWarrior must
 * run before any pub's warriors can be found.
 */
using JaldeLio.Table;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using MyIails;

/* WorldMapSys.cs
 * 世界地图系统
 */
public class WorldMapSys : Singleton<WorldMapSys>, IWatcher<ESceneStatus>
{
    /// <summary>
    /// 下个界面
    /// </summary>
    EMapAssist mNextOpenKind;
    /// <summary>
    /// 选择的城镇索引
    /// </summary>
    int mSelectTownIndex;
    /// <summary>
    /// 城镇中选择的勇士
    /// </summary>
    int mSelectTownWarriorIndex;
    /// <summary>
    /// 野外中选择的勇士
    /// </summary>
    int mSelectOutSkirtWarriorIndex;
    /// <summary>
    /// 通知
    /// </summary>
    WorldMapNotifyEvent mNotify;

    /// <summary>
    /// 城镇数组
    /// </summary>
    sWorldMapTown[] mTownDataAy;

    /// <summary>
    /// 酒馆内边栏人员
    /// </summary>
    Dictionary<byte, List<ushort>> pubDic;

    /// <summary>
    /// 锁数组
    /// </summary>
    bool[] mLockAy;

    /// <summary>
    /// Both this and SelectPubNo return 0 while no town is selected. OnSelectTownWarrior goes no
    /// further than storing its index when SelectPubNo is 0.
    /// </summary>
    public ushort SelectSceneID
    {
        get
        {
            if (mSelectTownIndex == -1 ) return 0;
            else return mTownDataAy[mSelectTownIndex].SceneID;
        }
    }

    public byte SelectPubNo
    {
        get
        {
            if (mSelectTownIndex == -1) return 0;
            else return mTownDataAy[mSelectTownIndex].PubNo;
        }
    }
    #region 属性
    public int SelectTownIndex
    {
        get { return mSelectTownIndex; }
    }

    public int SelectTownWarriorIndex
    {
        get { return mSelectTownWarriorIndex; }
    }

    public int SelectOutSkirtWarriorIndex
    {
        get { return mSelectOutSkirtWarriorIndex; }
    }

    public sWorldMapTown[] TownDataAy
    {
        get { return mTownDataAy; }
    }

    public bool[] TownLockAy
    {
        get { return mLockAy; }
    }

    public EMapAssist NextMapKind
    {
        get { return mNextOpenKind; }
    }
    #endregion
    protected override void Init()
    {
        base.Init();
        mNextOpenKind = EMapAssist.None;

        pubDic = new Dictionary<byte, List<ushort>>();

        // -1 marks no selected town; the Select properties test for it and OnStateChange restores
        // it.
        mSelectTownIndex = -1;
        mSelectTownWarriorIndex = 0;
        mSelectOutSkirtWarriorIndex = 0;
        mNotify = new WorldMapNotifyEvent();
        // Town order follows the dictionary's enumeration. Every index used by clicks, locks and
        // selection refers to this array, and mLockAy is sized to match before OnRefreshLockAy
        // fills it.
        mTownDataAy = Singleton<GData>.Inst.GetFirstWorldMapTownDic().Values.ToArray();
        mLockAy = new bool[mTownDataAy.Length];
        OnRefreshLockAy();

        // This registration is what routes scene-status changes to OnStateChange.
        Singleton<NotifyManager>.Inst.Register(this);
    }

    protected override void OnDestroyInst()
    {
        // The manager may already be gone at teardown, in which case unregistering is skipped.
        if (Singleton<NotifyManager>.IsExist)
        {
            Singleton<NotifyManager>.Inst.UnRegister(this);
        }
        base.OnDestroyInst();
    }

    public void OnStateChange(ESceneStatus state)
    {
        if (state == ESceneStatus.ExitScene)
        {
            mSelectTownIndex = -1;
        }
    }

    /// <summary>
    /// 打开UI,kind是从哪里打开的
    /// </summary>
    /// <param name="kind"></param>
    public void OnOpenUI(EMapAssist kind = EMapAssist.EM_Local)
    {
        // Stored before switching to the map page; NextMapKind exposes it.
        mNextOpenKind = kind;
        MonoSingleton<UGUIManager>.Inst.NextPage(EUINum.WordMap);
    }
    /// <summary>
    /// 跳转场景
    /// </summary>
    public void OnTeleportScene()
    {
        // The current selection indexes the town array directly, so a town must be selected first.
        // The callback passed along goes back to the previous page.
        Singleton<GPlayerData>.Inst.MoveToPortal(mTownDataAy[mSelectTownIndex].PortalIndex,
            () => { MonoSingleton<UGUIManager>.Inst.LastPage(); });

    }
    /// <summary>
    /// 地图上城市点击事件回调,showWarrior表示是否显示显示对应酒馆勇士
    /// </summary>
    /// <param name="index"></param>
    public void OnWorldMapClick(int index, bool showWarrior)
    {
        // Out-of-range indexes are dropped before mLockAy or the town array is read.
        if (!GFunction.CheckAyIdx<sWorldMapTown>(mTownDataAy, index)) return;

        if (mLockAy[index]) OnLockClick(index);
        else OnUnLockClick(index, showWarrior);
    }
    /// <summary>
    /// 点击上锁的城镇
    /// </summary>
    /// <param name="index"></param>
    void OnLockClick(int index)
    {
        Singleton<GMessage>.Inst.ShowMessage(EMessageType.Info, GText.Get(21331));
    }
    /// <summary>
    /// 点击未上上锁的城镇
    /// </summary>
    /// <param name="index"></param>
    void OnUnLockClick(int index,bool showWarrior)
    {
        mSelectTownIndex = index;
        // The same notify object is filled and sent on every click, so its fields always hold the
        // latest click.
        mNotify.index = index;
        mNotify.TownData = mTownDataAy[index];
        // Locate is scaled down by 1000, with 20 added to Y. For example, a town at (150000,
        // 80000) gives (150, 100).
        mNotify.PlayerPos = new Vector2(mTownDataAy[index].Locate.X / 1000, mTownDataAy[index].Locate.Y / 1000+20);
        mNotify.isLock = mLockAy[index];
        mNotify.ShowWarrior = showWarrior;
        Singleton<NotifyManager>.Inst.Notify(mNotify);
    }
    /// <summary>
    /// 选择城镇的勇士
    /// </summary>
    /// <param name="warriorindex"></param>
    public void OnSelectTownWarrior(int warriorindex)
    {
        mSelectTownWarriorIndex = warriorindex;
        if (SelectPubNo>0)
        {
            //通过pubno获取勇士ID
            List<ushort> warriorList = GetPubNoWarriorList(SelectPubNo);
            // The list is the one RefreshPubWarrior built for this pub number. It is null if that
            // pub was never filled, and a 0 ID opens nothing. With 3 warriors, index 2 passes (3
            // >= 3) and index 3 does not.
            if (warriorList!=null && warriorList.Count>=mSelectTownWarriorIndex+1
                && warriorList[mSelectTownWarriorIndex] > 0)
            {
                Singleton<WarriorSys>.Inst.OpenNotMoneySimpleRoleUI(warriorList[mSelectTownWarriorIndex]);
            }
        }
    }
    /// <summary>
    /// 选择野外的勇士
    /// </summary>
    /// <param name="warriorindex"></param>
    public void OnSelectOutSkirtWarrior(int warriorindex)
    {
        mSelectOutSkirtWarriorIndex = warriorindex;
        // Uses the selected town's scene and reads its InfoAy entries as warrior IDs. A 0 entry,
        // or an index past the end, opens nothing.
        sSceneType scenedata = Singleton<GData>.Inst.GetSceneData(SelectSceneID);
        
        if (scenedata.InfoAy.Length >= mSelectOutSkirtWarriorIndex + 1
            && scenedata.InfoAy[mSelectOutSkirtWarriorIndex] > 0)
        {
            Singleton<WarriorSys>.Inst.OpenNotMoneySimpleRoleUI((ushort)scenedata.InfoAy[mSelectOutSkirtWarriorIndex]);
        }
    }
    /// <summary>
    /// 刷新城镇上锁数组
    /// </summary>
    public void OnRefreshLockAy()
    {
        // Within this class the lock flags are written only here, and Init runs it once, so later
        // player-flag changes show only after another call.
        for (int i = 0; i < mTownDataAy.Length; ++i)
        {
            // Follows the chain from the town's SceneID to its scene data, then from CheckNo to a
            // scene limit, ending at that limit's LimitFlag.
            sSceneType data = Singleton<GData>.Inst.GetSceneData(mTownDataAy[i].SceneID);
            ushort flagIndex = Singleton<GData>.Inst.GetSceneLimit(data.CheckNo).LimitFlag;
            // Flag 0 means the town is never locked. Any other flag keeps the town locked until
            // the player has that flag set.
            if (flagIndex == 0)
            {
                mLockAy[i] = false;
                continue;
            }
            else
            {
                mLockAy[i] = !Singleton<GPlayerData>.Inst.CheckFlagAy(flagIndex);
            }
        }
    }

    public void OnSelectCurrentWarrior()
    {

    }

    #region 酒馆内边栏控制
    /// <summary>
    /// 刷新酒馆勇士
    /// </summary>
    public void RefreshPubWarrior()
    {
        // Lists are emptied but their keys stay, so a pub number missing from the new data maps to
        // an empty list rather than null.
        foreach (List<ushort> wLst in pubDic.Values)
        {
            if (wLst != null)
                wLst.Clear();
        }
        List<sPubInfo> sPubInfoLst = Singleton<PubSys>.Inst.GetCurrentPubData();
        if (sPubInfoLst != null && sPubInfoLst.Count > 0)
        {
            for (int i = 0; i < sPubInfoLst.Count; i++)
            {
                // Kind 0 is skipped, so no list is ever built for pub number 0.
                if (sPubInfoLst[i].kind == 0)
                    continue;
                // Each kind becomes a pub-number key, and a warrior ID already in that list is not
                // added twice. Order is therefore each warrior's first appearance in the pub data,
                // which is what the warrior index selects by.
                if (!pubDic.ContainsKey(sPubInfoLst[i].kind))
                {
                    pubDic.Add(sPubInfoLst[i].kind, new List<ushort>());
                    pubDic[sPubInfoLst[i].kind].Add(sPubInfoLst[i].WarriorID);
                }
                else if(!pubDic[sPubInfoLst[i].kind].Contains(sPubInfoLst[i].WarriorID))
                {
                    pubDic[sPubInfoLst[i].kind].Add(sPubInfoLst[i].WarriorID);
                }
            }
        }
    }
    /// <summary>
    /// Returns the stored list itself, not a copy, or null for a pub number never seen. The next
    /// RefreshPubWarrior clears that same list.
    /// </summary>
    public List<ushort> GetPubNoWarriorList(byte pubNo)
    {
        if (!pubDic.ContainsKey(pubNo))
            return null;
        return pubDic[pubNo];
    }
    #endregion
}
