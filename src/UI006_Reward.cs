/*
 * Shows a reward popup whose layout, close hint and close button depend on how many rewards
 * RewardSys holds, plays an optional UI effect, and reveals reward items one by one by scaling the
 * entries in RewardSys.DynamicShowList. OnShow lays out the scroll list and frame and starts the
 * reveal chain. Each finished scale tween removes its item and either continues with the next or,
 * for a warrior of rarity 2 or more, hands off to GetWarriorSys and resumes when it calls back.
 * ClickClose first skips any reveal that remains and closes only on a later click.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UI006_Reward : BaseUGUI
{
    #region SerializeField
    [SerializeField]
    private InfiniteScrollSys mScroll = null;

    [SerializeField]
    private Text mTitle = null;
    [SerializeField]
    private Text mCloseText = null;

    [SerializeField]
    private GameObject mUnderClose  = null;
    [SerializeField]
    private GameObject mTopClose = null;

    [SerializeField]
    private RectTransform mBackGround = null;

    /// <summary>
    /// Duration of each item's scale tween, both in the chained reveal and in the skip.
    /// </summary>
    [SerializeField]
    private float mDynamicShowTiem = 0.5f;
    #endregion

    #region Efffect
    public Transform EffectPos = null;
    private ushort mEffectID = 0;

    private EffectData mEffectData = null;
    #endregion

    //序列播放动画
    private Sequence mSequence = null;

    private sWarriorType mWarriorType = new sWarriorType();

    #region Private
    /// <summary>
    /// Index into the RewardSys reward data, advanced once per revealed item, so the n-th scaled
    /// item is paired with reward n.
    /// </summary>
    private int mShowIdx = 0;
    private RewardSys.sRewardInfo mRewardInfo;
    #endregion

    #region Button
    /// <summary>
    /// While the reveal runs, the first click finishes it at once. Only a later click closes, going
    /// back a page for a Normal open and closing the Reward UI otherwise, then returning the
    /// effect.
    /// </summary>
    public void ClickClose()
    {
        if(Singleton<RewardSys>.Inst.IsDynamicShow)
        {
            Singleton<RewardSys>.Inst.IsDynamicShow = false;
            DynamicShowAll();
        }
        else
        {
            if (Singleton<RewardSys>.Inst.OpenKind == RewardSys.eOpenKind.Normal)
            {
                MonoSingleton<UGUIManager>.Inst.LastPage();
            }
            else
            {
                MonoSingleton<UGUIManager>.Inst.CloseUI(EUINum.Reward, true);
            }
            CleanEffect();
        }
    }
    #endregion

    public void SetTitle(string title)
    {
        mTitle.text = title;
    }

    void SetCloseText()
    {
        string str = string.Empty;
        if (Singleton<RewardSys>.Inst.CloseHintKind == RewardSys.eCloseHintKind.Normal)
        {
            str = Singleton<RewardSys>.Inst.GetRewardCount() > 10 ? GText.Get(20522) : GText.Get(20110);
        }
        else
        {
            str = Singleton<RewardSys>.Inst.ContentHint;
        }
        mCloseText.text = str;
    }

    void SetCloseObj()
    {
        // Eleven or more rewards move the close button below the list; up to ten use the top one.
        bool isBig = Singleton<RewardSys>.Inst.GetRewardCount() > 10;
        mUnderClose.SetActive(isBig);
        mTopClose.SetActive(!isBig);
    }

    void SetUISize()
    {
        // Up to five rewards, a single row at five per row, use the short 240-high layout; six or
        // more use the 400-high one.
        bool isSmall = Singleton<RewardSys>.Inst.GetRewardCount() <= 5;
        mBackGround.sizeDelta = isSmall ? new Vector2(800, 240) : new Vector2(800, 400);
        TransformUtil.SetLocalPositionY(mScroll.transform.parent, isSmall ? -80 : 0);
        TransformUtil.SetLocalPositionY(mTitle.transform.parent, isSmall ? 126 : 208);
        TransformUtil.SetLocalPositionY(mCloseText.transform, isSmall ? -90 : -175);
    }

    public void SetEffect(ushort EffectID)
    {
        this.mEffectID = EffectID;
    }

    void PlayEffect()
    {
        if (mEffectID != 0)
        {
            mEffectData = MonoSingleton<EffectSys>.Inst.Play(EShowParticle.UI, mEffectID, false, EffectPos);
        }
    }

    void DynamicShowAll()
    {
        for(int i=0;i< Singleton<RewardSys>.Inst.DynamicShowList.Count;i++)
        {
            // Items still waiting all scale up together; the flag ClickClose just cleared stops
            // any pending OnComplete from continuing the chain.
            Singleton<RewardSys>.Inst.DynamicShowList[i].transform.DOScale(Vector3.one, mDynamicShowTiem);
        }
        Singleton<RewardSys>.Inst.DynamicShowList.Clear();
        Singleton<GetWarriorSys>.Inst.ShowAll();
    }

    void PlayDynamicShow()
    {
        if (Singleton<RewardSys>.Inst.DynamicShowList.Count > 0)
        {
            // Each call builds a new one-step sequence for the list's head, and the chain
            // continues from its OnComplete.
            mSequence = DOTween.Sequence().SetLoops(1).OnKill(() => { mSequence = null; });

            mSequence.Append(Singleton<RewardSys>.Inst.DynamicShowList[0].transform.DOScale(Vector3.one, mDynamicShowTiem))
                     .OnComplete(() =>
                     {
                         // A skip through ClickClose clears this flag, so the chain stops here.
                         if (Singleton<RewardSys>.Inst.IsDynamicShow)
                         {
                             Singleton<RewardSys>.Inst.DynamicShowList.RemoveAt(0);

                             mRewardInfo = Singleton<RewardSys>.Inst.GetRewardData(mShowIdx);
                             if (mRewardInfo.Kind == eMainKind.Warrior)
                             {
                                 mWarriorType = Singleton<GData>.Inst.GetWarriorData(mRewardInfo.ID);
                                 if ((mWarriorType.ID != 0) && (mWarriorType.Rarity >= 2))
                                 {
                                     mShowIdx++;
                                     // PlayDynamicShow is passed as the callback, so the reveal
                                     // resumes after the warrior display; if the list is empty by
                                     // then, its else branch ends the reveal.
                                     Singleton<GetWarriorSys>.Inst.ShowUI(mRewardInfo.ID, PlayDynamicShow);
                                     return;
                                 }
                             }
                             if (Singleton<RewardSys>.Inst.DynamicShowList.Count > 0)
                             {
                                 mShowIdx++;
                                 PlayDynamicShow();
                                 return;
                             }
                             else
                             {
                                 Singleton<GetWarriorSys>.Inst.Clear();
                                 Singleton<RewardSys>.Inst.IsDynamicShow = false;
                             }
                         }
                     });
        }
        else
        {
            Singleton<GetWarriorSys>.Inst.Clear();
            Singleton<RewardSys>.Inst.IsDynamicShow = false;
        }
    }

    void CleanEffect()
    {
        if (mEffectData != null)
        {
            MonoSingleton<EffectSys>.Inst.Return(mEffectData);
            mEffectData = null;
            // The ID is cleared too, so a later show plays no effect unless SetEffect is called
            // again.
            mEffectID = 0;
        }
    }

    #region Override

    protected override void OnLoadComplete()
    {
        mScroll.Init();
    }

    protected override void OnShow(bool isShow)
    {
        if (isShow)
        {
            // Resets the reveal index and lays the scroll list out at five items per row before
            // the frame is sized and the effect and reveal start.
            mShowIdx = 0;
            mScroll.OneRowMuitItemExpand(5, Singleton<RewardSys>.Inst.GetRewardCount());
            mScroll.MoveToSomeOneForMutil(2, 0);
            mScroll.RefreshData();
            SetCloseObj();
            SetCloseText();
            SetUISize();
            PlayEffect();
            PlayDynamicShow();
        }
    }

    public override string ResName
    {
        get
        {
            return name;
        }
    }
    #endregion
}
