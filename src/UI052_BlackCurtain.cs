/*
 * Drives the two black curtain bars shown during a scene switch, reacting to ESceneStatus
 * notifications. Showing with page arguments hides the bars, sets the skip button and whether the
 * curtain animates, then registers as a watcher. EnterShow slides the bars out, and EndShow slides
 * them back. When the bottom bar finishes returning, or at once when the curtain is off, the panel
 * closes itself and notifies EndSwitch.
 */
using UnityEngine;
using DG.Tweening;
using DG.Tweening.Core;
using UnityEngine.UI;
using MyIails;

public class UI052_BlackCurtain : BaseUGUI, IWatcher<ESceneStatus>
{
    /// <summary>
    /// Cleared only by OnShow(params) for the black-hole type; hiding and the non-animated close
    /// branch both set it back to true.
    /// </summary>
    private bool isUseCurtain = false;
    public Image TopCurtain;
    public Image BottomCurtain;
    public Text SkipText;
    public Button SkipButton;
    /// <summary>
    /// Resting positions captured at load: opening tweens away from them and closing tweens back to
    /// them.
    /// </summary>
    private Vector2 TopAnchor;
    private Vector2 BottomAnchor;
    protected override void OnLoadComplete()
    {
        isUseCurtain = true;
        TopAnchor = TopCurtain.rectTransform.anchoredPosition;
        BottomAnchor = BottomCurtain.rectTransform.anchoredPosition;
    }
    protected override void OnShow(bool isShow)
    {
        Init();
        if( isShow )
        {
            
        }
        else
        {
            isUseCurtain = true;
            // Hiding ends the watch, so later scene states no longer move the bars.
            Singleton<NotifyManager>.Inst.UnRegister(this);
            MonoSingleton<UGUIManager>.Inst.CloseUI(AllUIName.UI008,true);
        }
    }

    protected override void OnShow(params int[] pageAy)
    {
        Init();
        SkipText.text = GText.Get(20666);
        // The skip button shows unless the first argument is 0; with no arguments at all it shows.
        bool bSkip = (pageAy == null || pageAy[0] != 0);
        SkipButton.gameObject.SetActive(bSkip);

        // 是否使用BlackCurtain.
        isUseCurtain = ( pageAy == null || pageAy.Length < 2 || pageAy[1] != (int)EBlackCurtainType.sBlackHole );

        Singleton<NotifyManager>.Inst.Register(this);
    }
    
    public override string ResName { get { return UITabPath.UI052; } }

    private void Init()
    {
        TopCurtain.gameObject.SetActive(false);
        BottomCurtain.gameObject.SetActive(false);
    }

    #region OnClick
    public void OnSkip()
    {
        Singleton<NotifyManager>.Inst.Notify(ESceneStatus.BeReadyShow);
    }
    #endregion

    #region OnStateChange

    public void OnStateChange(ESceneStatus state)
    {
        if (state == ESceneStatus.EnterShow)
        {
            OnBlackCurtainOpen();
        }
        else if (state == ESceneStatus.EndShow)
        {
            OnBlackCurtainClose();
        }
    }
    #endregion

    #region 场景打开关闭过渡动画效果
    private void OnBlackCurtainOpen()
    {
        // 是否使用动画.
        if( !isUseCurtain )
            return;

        TopCurtain.rectTransform.anchoredPosition = TopAnchor;
        BottomCurtain.rectTransform.anchoredPosition = BottomAnchor;

        TopCurtain.gameObject.SetActive(true);
        BottomCurtain.gameObject.SetActive(true);
        // The target y is the anchor mirrored through zero: an anchor at y 300 gives 300 - 600 =
        // -300, reached in one second.
        TopCurtain.rectTransform.DOAnchorPos(new Vector2(TopAnchor.x, TopAnchor.y - TopAnchor.y * 2f), 1f);
        BottomCurtain.rectTransform.DOAnchorPos(new Vector2(BottomAnchor.x, BottomAnchor.y - BottomAnchor.y * 2f), 1f);
    }
    private void OnBlackCurtainClose()
    {
        // 是否使用动画.
        if( !isUseCurtain )
        {
            // Reset here so the next switch animates again unless told otherwise.
            isUseCurtain = true;
            OnCloseCurtainCompleteNotify();
            return;
        }

        TopCurtain.rectTransform.DOAnchorPos(TopAnchor, 0.5f).OnComplete(() => { OnCloseCurtainTopCompleteCallBack(); });
        // Only the bottom bar's callback finishes the switch; the top bar's callback just hides
        // its bar.
        BottomCurtain.rectTransform.DOAnchorPos(BottomAnchor, 0.5f).OnComplete(() => { OnCloseCurtainBottomCompleteCallBack(); });
    }
    private void OnCloseCurtainTopCompleteCallBack()
    {
        TopCurtain.gameObject.SetActive(false);
    }
    private void OnCloseCurtainBottomCompleteCallBack()
    {
        BottomCurtain.gameObject.SetActive(false);
        OnCloseCurtainCompleteNotify();
    }
    private void OnCloseCurtainCompleteNotify()
    {
        MonoSingleton<UGUIManager>.Inst.CloseUI(AllUIName.UI052, true);
        Singleton<NotifyManager>.Inst.Notify(ESceneStatus.EndSwitch);
    }
    #endregion

    protected override void OnDestroy()
    {
        // The notify singleton may already be gone at teardown, so its existence is checked before
        // unregistering.
        if ( Singleton<NotifyManager>.IsExist )
        {
            Singleton<NotifyManager>.Inst.UnRegister(this);
        }
    }
}
