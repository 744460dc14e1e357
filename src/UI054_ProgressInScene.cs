/*
 * Shows a timed progress bar for one ProgressEvent at a time, filling it linearly from 0 to 1 over
 * the event's Duration. Reaching the end closes the panel and runs the event's Endcall. A
 * main-role movement start, entering battle, entering an event or leaving the scene cancels it
 * instead, closing the panel and running CancelCall. Watchers for the three notification types are
 * registered when shown and removed when hidden.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using DG.Tweening.Core;
using MyIails;

public class UI054_ProgressInScene : BaseUGUI, IWatcher<EMainRoleAction>, IWatcher<ESceneStatus>, IWatcher<ProgressEvent>
{
    /// <summary>
    /// Set when an event starts and cleared on finish or cancel. While it is set, new
    /// ProgressEvents are ignored; while it is clear, movement and scene notifications are ignored.
    /// </summary>
    private bool mInProgress = false;
    private Tween curTween = null;
    public Slider mProgressBar;
    public Text mCurrentSeconds;

    private ProgressEvent mProgress;
    protected override void OnLoadComplete()
    {
    }

    protected override void OnShow( bool isShow )
    {
        if ( isShow )
        {
            // Resets state on each show, so a progress left running when the panel closed does not
            // block the next event.
            mInProgress = false;
            mProgress = null;
            Singleton<NotifyManager>.Inst.Register((IWatcher<ProgressEvent>) this);
            Singleton<NotifyManager>.Inst.Register((IWatcher<EMainRoleAction>) this);
            Singleton<NotifyManager>.Inst.Register( (IWatcher<ESceneStatus>) this);
        }
        else
        {
            Singleton<NotifyManager>.Inst.UnRegister((IWatcher<ESceneStatus>)this);
            Singleton<NotifyManager>.Inst.UnRegister((IWatcher<EMainRoleAction>)this);
            Singleton<NotifyManager>.Inst.UnRegister((IWatcher<ProgressEvent>)this);
        }
    }

    public override string ResName { get { return UITabPath.UI054; } }

    public void OnStateChange(ProgressEvent state)
    {
        if (mInProgress)
        {
            return;
        }
        mInProgress = true;
        mProgress = state;
        mProgressBar.value = 0f;
        mCurrentSeconds.text = state.Content;
        // A 3-second Duration fills the bar by one third each second. The OnKill handler clears
        // curTween whenever the tween dies, including the auto-kill after it completes.
        curTween = mProgressBar.DOValue(1f, state.Duration).SetEase(Ease.Linear).OnComplete(delegate ()
        {
            OnComplete();
        }).SetAutoKill(true).OnKill(() => { curTween = null; });
    }

    private void OnCancel()
    {
        if (curTween != null)
        {
            curTween.Kill();
            curTween = null;
        }
        mInProgress = false;
        // Closing is skipped when the panel is already inactive.
        if (isActiveAndEnabled)
        {
            MonoSingleton<UGUIManager>.Inst.CloseUI(AllUIName.UI054, true);
        }
        if (mProgress != null)
        {
            mProgress.CancelCall();
            // The event is dropped after its cancel callback, so that callback runs at most once
            // per event.
            mProgress = null;
        }
    }

    private void OnComplete()
    {
        if (curTween != null)
        {
            curTween.Kill();
            curTween = null;
        }
        // Unlike cancel, completion closes the panel regardless of whether it is active.
        MonoSingleton<UGUIManager>.Inst.CloseUI(AllUIName.UI054, true);
        mInProgress = false;
        if(mProgress!=null)
        {
            mProgress.Endcall();
            mProgress = null;
        }
    }

    protected override void OnDestroy()
    {
        // Killing a running tween here keeps its completion callback from reaching a destroyed
        // panel; unregistering then happens only if the notify manager still exists.
        if (curTween != null)
        {
            curTween.Kill();
        }
        if (Singleton<NotifyManager>.IsExist)
        {
            Singleton<NotifyManager>.Inst.UnRegister((IWatcher<EMainRoleAction>) this);
            Singleton<NotifyManager>.Inst.UnRegister((IWatcher<ProgressEvent>) this);
        }
        base.OnDestroy();
    }


    public void OnStateChange(EMainRoleAction state)
    {
        if(!mInProgress)
        {
            return;
        }
        if(state == EMainRoleAction.StartMove)
        {
            OnCancel();
        }
        else if(state == EMainRoleAction.StartMoveToDirection)
        {
            OnCancel();
        }
        else if(state == EMainRoleAction.StartNavigation)
        {
            OnCancel();
        }
    }

    public void OnStateChange(ESceneStatus state)
    {
        if(!mInProgress)
        {
            return;
        }
        if(state == ESceneStatus.EnterBattle)
        {
            OnCancel();
        }
        else if(state == ESceneStatus.EnterEvent)
        {
            OnCancel();
        }
        else if(state == ESceneStatus.ExitScene)
        {
            OnCancel();
        }
    }
}
