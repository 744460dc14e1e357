/*
 * Holds one world-map entry: its index, lock and warrior flags, the town record and a player
 * position, all freely settable. SceneData is looked up from GData by the town's SceneID on every
 * read.
 */
using UnityEngine;

//世界地图监察者;
public class WorldMapNotifyEvent
{
    #region 变量定义

    /// <summary>
    /// 序号
    /// </summary>
    public int index;
    /// <summary>
    /// 鎖定
    /// </summary>
    private bool mlock;
    /// <summary>
    /// 顯示狂戰士
    /// </summary>
    private bool mShowWarrior;
    /// <summary>
    /// 砦
    /// </summary>
    private sWorldMapTown mTowndata;
    /// <summary>
    /// 位置信息
    /// </summary>
    private Vector2 mPlayerpos;

    #endregion

    #region 属性定义

    public bool isLock
    {
        get { return mlock; }
        set { mlock = value; }
    }

    public bool ShowWarrior
    {
        get { return mShowWarrior; }
        set { mShowWarrior = value; }
    }

    public sWorldMapTown TownData
    {
        get { return mTowndata; }
        set { mTowndata = value; }
    }

    public Vector2 PlayerPos
    {
        get { return mPlayerpos; }
        set { mPlayerpos = value; }
    }

    public sSceneType SceneData
    {
        get
        {
            // Not cached; a changed TownData is reflected on the next read.
            return GData.Inst.GetSceneData(this.mTowndata.SceneID);
        }
    }

    #endregion

    #region 构造方法

    public WorldMapNotifyEvent()
    {
        // A new entry starts at index -1 with both flags off, a town built with false and the
        // player at the origin.
        index = -1;
        mShowWarrior = false;
        mlock = false;
        mTowndata = new sWorldMapTown(false);
        mPlayerpos = Vector2.zero;
    }

    #endregion
}
