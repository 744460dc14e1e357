/*
 * Shows the game guide page: a row of main tabs with a moving indicator and red dots, a list of
 * guide entries, a list of rewards, and a character model rendered into the page. Tab clicks and
 * the page's first opening are passed to ReddotSys. OnRefreshMainPageKind and OnRefreshSubPageKind
 * take the entry chosen there, or null, and refresh both lists. isComplete is false from each
 * OnShow until the model finishes loading, and until then closing and model animation are skipped.
 * While shown the page is registered as a watcher, and any state change it receives closes it.
 */
using DG;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using MyIails;

public class UI134_GameGuide : BaseUGUI,IWatcher<sUrltext>
{
    private bool isComplete;
    // Main Top
    public Image MainPageDirection;
    public Button[] MainPageButton;
    public Image[] MainPageReddot;
    public Button CloseButton;
    public MultiGroupManager MainPageGroup;

    // Sub Top
    public Text GuideName;

    // Main Context
    public InfiniteScrollSys ScrollSysGameGuide;
    public InfiniteScrollSys ScrollSysGameGuideReward;
    public ScrollRect GameGuideController;
    public ScrollRect GameGuideRewardController;
    public RectTransform SubPageRect;
    public RectTransform RewardRect;

    // Tween
    public int elasticDistance = 150;
    /// <summary>
    /// Last indicator tween, kept so a new tab change can stop a move still in progress.
    /// </summary>
    public Tween DirectionMove;
    public Ease DirectionEaseLine;

    // Model
    public Transform ModelTrans;
    private RoleController BaDoYao;
    public Image BubbleImg;
    public Text BubbleText;

    protected override void OnLoadComplete()
    {
        ScrollSysGameGuide.Init();
        ScrollSysGameGuideReward.Init();
    }

    public void OnRefreshMainPageKind(int page, ReddotInfo current)
    {
        ChangeMainActionTween(page);
        OnRefreshMainPageGuide(current);
        OnRefreshSubPageKind(current);
    }

    /// <summary>
    /// A playing tween is killed before a new one starts. Its OnKill snaps the indicator to that
    /// tween's own target x, so the new one-second move starts from a settled position. The handler
    /// also runs when a tween ends by itself, so the indicator finishes exactly on the button.
    /// </summary>
    private void ChangeMainActionTween(int page)
    {
        if (DirectionMove != null && DirectionMove.IsPlaying())
        {
            DirectionMove.Kill(false);
        }

        DirectionMove = MainPageDirection.rectTransform
            .DOLocalMoveX(MainPageButton[page].transform.localPosition.x, 1)
            .SetEase(DirectionEaseLine)
            .OnKill(() =>
            {
                MainPageDirection.rectTransform.anchoredPosition =
                    new Vector2(MainPageButton[page].transform.localPosition.x,
                        MainPageDirection.rectTransform.anchoredPosition.y);
            });
    }

    /// <summary>
    /// Plays the action id stored in the entry's info on the model; ignored before the model has
    /// loaded.
    /// </summary>
    private void PlayBaDoYaoAct(ReddotInfo current)
    {
        if (isComplete)
        {
            BaDoYao.modelController.PlayAnimator(GFunction.TransActToPlayAni((EActNumber) current.Info.modelActID));
        }
    }

    /// <summary>
    /// With an entry, the list is sized to ReddotSys.LastActiveCount and scrolled to that entry.
    /// With null it is emptied.
    /// </summary>
    private void OnRefreshMainPageGuide(ReddotInfo current)
    {
        if (current != null)
        {
            ScrollSysGameGuide.CommonExpand(Singleton<ReddotSys>.Inst.LastActiveCount);
            ScrollSysGameGuide.MoveToSomeOneForOneUnit(current.CurrentIndex);
            // The offset to the right lets the elastic scroll spring the list back into place as
            // an entry animation. The reward list below does the same and keeps its own y.
            SubPageRect.anchoredPosition = new Vector2(SubPageRect.anchoredPosition.x + elasticDistance,
                SubPageRect.anchoredPosition.y);
        }
        else
        {
            ScrollSysGameGuide.CommonExpand(0);
            ScrollSysGameGuide.RefreshData();
        }
    }

    public void OnRefreshSubPageKind(ReddotInfo current)
    {
        if (current != null)
        {
            BubbleImg.gameObject.SetActive(true);
            BubbleText.text = GText.Get(current.Info.missionInfo);


            GuideName.text = GText.Get(current.Info.infoID);
            ScrollSysGameGuide.RefreshData();
            // The reward list is resized to the entry's reward count and reset to its first item
            // before the shared offset is applied.
            ScrollSysGameGuideReward.CommonExpand(current.RewardCount);
            ScrollSysGameGuideReward.MoveToSomeOneForOneUnit(0);
            ScrollSysGameGuideReward.RefreshData();
            RewardRect.anchoredPosition =
                new Vector2(RewardRect.anchoredPosition.x + elasticDistance, RewardRect.anchoredPosition.y);
            // Elastic movement lets both lists spring back from the shifted positions set above.
            GameGuideController.movementType = ScrollRect.MovementType.Elastic;
            GameGuideRewardController.movementType = ScrollRect.MovementType.Elastic;
            PlayBaDoYaoAct(current);
        }
        else
        {
            BubbleImg.gameObject.SetActive(false);
            BubbleText.text = string.Empty;
            GuideName.text = string.Empty;
            ScrollSysGameGuideReward.CommonExpand(0);
            ScrollSysGameGuideReward.RefreshData();
        }
    }

    /// <summary>
    /// Refused until the model has loaded, which also keeps OnActionClick and OnStateChange from
    /// closing the page early.
    /// </summary>
    public void CloseUI()
    {
        if (!isComplete)
        {
            return;
        }
        MonoSingleton<UGUIManager>.Inst.LastPage();
    }

    public void OnMainPageButtonClick()
    {
        Singleton<ReddotSys>.Inst.OnMainPageClick(MainPageGroup.NowTab);
    }

    private void CheckMainPageReddot()
    {
        // One red dot per tab image; the state array is indexed by the same position as the tab.
        var reddotStates = Singleton<ReddotSys>.Inst.MainPageReddot;
        for (var i = 0; i < MainPageReddot.Length; i++)
        {
            MainPageReddot[i].gameObject.SetActive(reddotStates[i]);
        }
    }

    protected override void OnShow(bool isShow)
    {
        // Reset on every show or hide so a new model load is awaited each time the page opens.
        isComplete = false;

        if (isShow)
        {
            Singleton<NotifyManager>.Inst.Register(this);
            CloseButton.onClick.RemoveAllListeners();
            CloseButton.onClick.AddListener(CloseUI);
            // Loads the model under ModelTrans asynchronously; EndLoadBaDoYao marks loading done
            // and keeps its RoleController.
            CoroutineMgr.StartCoroutineEx(RenderTextureManager.ShowModel_Complete(10,
                ModelTrans, GFunction.GetBaDoYaoAppearance(),EndLoadBaDoYao,true));


            // Red-dot states are brought up to date before the tab dots are read and the stored
            // main page is reopened.
            Singleton<ReddotSys>.Inst.NotifyAll();


            CheckMainPageReddot();
            Singleton<ReddotSys>.Inst.OnMainPageClick(Singleton<ReddotSys>.Inst.MainPage);
        }
        else
        {
            Singleton<NotifyManager>.Inst.UnRegister(this);
        }
    }

    private void EndLoadBaDoYao(int index, GameObject obj)
    {
        isComplete = true;
        BaDoYao = obj.GetComponent<RoleController>();
    }

    /// <summary>
    /// Does nothing when ReddotSys has no current entry; otherwise it closes the page and passes
    /// the action to ReddotSys.
    /// </summary>
    public void OnActionClick()
    {
        if (Singleton<ReddotSys>.Inst.CurrentInfo != null)
        {
            CloseUI();
            Singleton<ReddotSys>.Inst.OnActionClick();
        }
    }

    public void OnStateChange(sUrltext state)
    {
        CloseUI();
    }

    public override string ResName
    {
        get { return "UI134"; }
    }
}
