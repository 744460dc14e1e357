/*
 * Runs one progress bar at a time. OnProgressEvent stores a ProgressEvent and opens UI 54. When
 * the open notification for that UID arrives, the stored event is broadcast through NotifyManager.
 * The close notification clears the event and the playing flag and unsubscribes, so the next
 * request is accepted.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using MyIails;

/// <summary>
/// Holds a duration, a text and two optional callbacks; each call method does nothing when its
/// callback is null.
/// </summary>
public class ProgressEvent
{
    private float mSecond;
    private string mContent;
    private Action mCancelCall;
    private Action mEndcall;

    public ProgressEvent(float seconds, string content, Action CancelCall, Action EndCall)
    {
        mSecond = seconds;
        mContent = content;
        mCancelCall = CancelCall;
        mEndcall = EndCall;
    }

    public float Duration { get { return mSecond; } }
    public string Content { get { return mContent; } }

    public void Endcall()
    {
        if (mEndcall != null)
            mEndcall();
    }

    public void CancelCall()
    {
        if (mCancelCall != null)
            mCancelCall();
    }
  
}

public class ProgressBarSys : Singleton<ProgressBarSys>, IWatcher<sUIEvent> 
{
    //for ui , no seq
    const int ProgressUID = 54;
    #region property
    private ProgressEvent mProgressEvent;
    /// <summary>
    /// Becomes true only when the open notification arrives, not when a request is accepted.
    /// </summary>
    private bool isPlay;
    #endregion
    public ProgressBarSys()
    { 
    
    }
    
    protected override void OnDestroyInst()
    {
        Singleton<NotifyManager>.Inst.UnRegister<sUIEvent>(this);
        base.OnDestroyInst();
    }

    private void NotifyProgressUI()
    {
        if (mProgressEvent != null)
        {
            isPlay = true;
            Singleton<NotifyManager>.Inst.Notify(mProgressEvent);
        }
        else
            isPlay = false;

    }

    public bool OnProgressEvent(ProgressEvent pge)
    {
        // Returns false and keeps the current event while one is showing.
        if (isPlay == true)
            return false;
        mProgressEvent = pge;
        Singleton<NotifyManager>.Inst.Register<sUIEvent>(this);
        MonoSingleton<UGUIManager>.Inst.OpenUI(ProgressUID);
        return true;
    }

    #region IWatcher<sUIEvent>
    public void OnStateChange(sUIEvent state)
    {
        if (state.UID == ProgressUID)
        {
            if (state.Action == EUIAct.OpenUI)
            {
                NotifyProgressUI();
            }
            else if (state.Action == EUIAct.CloseUI)
            {
                isPlay = false;
                mProgressEvent = null;
                Singleton<NotifyManager>.Inst.UnRegister<sUIEvent>(this);
            }
        }         
    }
    #endregion

}
