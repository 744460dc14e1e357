/*
 * Shows the collection screen for the current scene: a location name, an optional active-map row,
 * a reset counter and a list of entries, all read from CollectionSys. Each refresh asks
 * CollectionSys.SetInfo for data for the scene id and does the layout in ResetUICallBack, which
 * leaves the page if loading failed. The kind shown is kept in CollectionSys.ShowKind. While the
 * page is visible it watches the fix-player and VIP level notifications and refreshes on either.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using MyIails;

public class UI059_Collection : BaseUGUI, IWatcher<sFixPlayerNotify>, IWatcher<UpdateVipLvEvent>
{
    [SerializeField]
    private Text mLocalName;

    [SerializeField]
    private GameObject mActiveObj;
    [SerializeField]
    private Text mActiveName;

    [SerializeField]
    private GameObject mResetCountObj;
    [SerializeField]
    private Text mResetCountMsg;

    [SerializeField]
    private InfiniteScrollSys mScrollSys;

    public void Click_CloseUI()
    {
        MonoSingleton<UGUIManager>.Inst.LastPage();
        // ShowKind is put back to None on close, so the page reopens on the default kind.
        Singleton<CollectionSys>.Inst.ShowKind = ECollectionKind.None;
    }

    public void Click_ChangeKind(int kind)
    {
        ECollectionKind ekind = EnumUtil.ToEnum<ECollectionKind>(kind);
        // Picking the kind already shown does nothing; otherwise the kind is stored and the data
        // reloaded.
        if (Singleton<CollectionSys>.Inst.ShowKind == ekind) return;

        Singleton<CollectionSys>.Inst.ShowKind = ekind;
        ResetUIInfo(MonoSingleton<SceneSys>.Inst.SceneID);
    }

    public void Click_ResetCount()
    {
        // When resets are full, a warning is shown and the reset request is not sent.
        if (Singleton<CollectionSys>.Inst.CheckResetFull())
        {
            Singleton<GMessage>.Inst.ShowMessage(EMessageType.WarnMsg, GText.Get(21684));

            return;
        }

        Singleton<CollectionSys>.Inst.Click_ResetCount();
    }

    private void ResetScrollGroup()
    {
        // Lays out one item per row for the CollectionSys count and scrolls back to the first
        // entry before refreshing.
        mScrollSys.OneRowMuitItemExpand(1, Singleton<CollectionSys>.Inst.GetCount());
        mScrollSys.MoveToSomeOneForMutil(1, 0);
        mScrollSys.RefreshData();
    }

    private void ResetUIInfo(int idx)
    {
        Singleton<CollectionSys>.Inst.SetInfo(idx, ResetUICallBack);
    }

    public void ResetUICallBack(bool success)
    {
        if (!success)
        {
            D.error("CollectionSys Get UIConsume Error");
            MonoSingleton<UGUIManager>.Inst.LastPage();
            return;
        }

        mLocalName.text = Singleton<CollectionSys>.Inst.GetShowName(ECollectionKind.None);
        string activeMap = Singleton<CollectionSys>.Inst.GetShowName(ECollectionKind.Active);
        // An empty active-map name hides the whole active row.
        if (string.IsNullOrEmpty(activeMap))
        {
            mActiveName.text = string.Empty;
            mActiveObj.SetActive(false);
        }
        else
        {
            mActiveObj.SetActive(true);
            mActiveName.text = activeMap;
        }
        // The reset counter appears only for the default kind, formatted with the current and
        // maximum reset counts.
        if (ECollectionKind.None == Singleton<CollectionSys>.Inst.ShowKind)
        {
            mResetCountObj.SetActive(true);
            mResetCountMsg.gameObject.SetActive(true);
            mResetCountMsg.text = string.Format(GText.Get(21687),
                Singleton<CollectionSys>.Inst.GetResetCount(),
                Singleton<CollectionSys>.Inst.GetResetMaxCount());
        }
        else
        {
            mResetCountObj.SetActive(false);
            mResetCountMsg.gameObject.SetActive(false);
        }
        ResetScrollGroup();
    }

    public void ResetUI()
    {
        ResetUIInfo(MonoSingleton<SceneSys>.Inst.SceneID);
    }

    public void OnStateChange(sFixPlayerNotify state)
    {
        ResetUI();
    }

    public void OnStateChange(UpdateVipLvEvent state)
    {
        ResetUI();
    }

    protected override void OnLoadComplete()
    {
        mScrollSys.Init();
    }

    protected override void OnShow(bool show)
    {
        if (show)
        {
            // Registration happens on every show and removal on hide, so the page gets
            // notifications only while visible.
            Singleton<NotifyManager>.Inst.Register<UpdateVipLvEvent>((IWatcher<UpdateVipLvEvent>)this);
            Singleton<NotifyManager>.Inst.Register<sFixPlayerNotify>((IWatcher<sFixPlayerNotify>)this);
            ResetUIInfo(MonoSingleton<SceneSys>.Inst.SceneID);
        }
        else if (Singleton<NotifyManager>.IsExist)
        {
            Singleton<NotifyManager>.Inst.UnRegister<UpdateVipLvEvent>((IWatcher<UpdateVipLvEvent>)this);
            Singleton<NotifyManager>.Inst.UnRegister<sFixPlayerNotify>((IWatcher<sFixPlayerNotify>)this);
        }
    }

    protected override void OnShow(params int[] pageAy)
    {
        ResetUIInfo(MonoSingleton<SceneSys>.Inst.SceneID);
    }

    public override string ResName { get { return "UI059"; } }
}
