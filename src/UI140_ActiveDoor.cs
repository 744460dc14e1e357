using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The activity door (UI002_Main.OpenActiveDoor): ActiveDoorSys' entrances of one kind, two an
/// ActiveDoorUnit row, with a tab a kind (Welfare, Adventure, Sports; a tab shows when its kind
/// has entrances, its dot when one of them has a red dot).
/// </summary>
public class UI140_ActiveDoor : BaseUGUI
{
    /// <summary>
    /// ActiveDoorUnit lays the first six entrances out column by column over three rows (row r
    /// below 3 shows entrances r and r + 3), so a list with entrances has at least three rows.
    /// </summary>
    const int MIN_ROWS = 3;

    public InfiniteScrollSys mScrollSys;
    // by kind: index 0 is EActiveDoorKind 1 (as ActiveDoorSys.GetCount(int) / GetRedDot(int))
    public Button[] mTabBtn;
    public GameObject[] mTabDot;
    public Button BtnClose;

    public override string ResName { get { return "UI140"; } }

    protected override void OnLoadComplete()
    {
        mScrollSys.Init();
    }

    protected override void InitBtnFunc()
    {
        for (int i = 0; i < mTabBtn.Length; ++i)
        {
            EActiveDoorKind kind = (EActiveDoorKind)(i + 1);
            mTabBtn[i].onClick.AddListener(() => ShowKind(kind));
        }
        BtnClose.onClick.AddListener(() => MonoSingleton<UGUIManager>.Inst.LastPage());
    }

    protected override void OnShow(bool isShow)
    {
        if (!isShow)
            return;
        ActiveDoorSys door = Singleton<ActiveDoorSys>.Inst;
        for (int i = 0; i < mTabBtn.Length; ++i)
        {
            mTabBtn[i].gameObject.SetActive(door.GetCount(i) > 0);
            mTabDot[i].SetActive(door.GetRedDot(i));
        }
        ShowKind(door.ActiveDoorKind);
    }

    /// <summary>
    /// Switches the door to a kind and draws its rows from the first.
    /// </summary>
    void ShowKind(EActiveDoorKind kind)
    {
        Singleton<ActiveDoorSys>.Inst.ActiveDoorKind = kind;
        int rows = Singleton<ActiveDoorSys>.Inst.RowCount();
        mScrollSys.CommonExpand(rows > 0 ? Mathf.Max(rows, MIN_ROWS) : 0);
        mScrollSys.MoveToSomeOneForOneUnit(0);
        mScrollSys.RefreshData();
    }
}
