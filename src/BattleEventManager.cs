/*
 * Singleton that queues tween items into one PerformanceSequence, plays it while holding Lock, and
 * reacts to UI close events through NotifyManager. OpenUI holds the UID of a page opened during
 * the performance; -1 means none.
 */
using DG.Tweening;
using System;
using MyIails;

public class BattleEventManager : Singleton<BattleEventManager>, IWatcher<sUIEvent>
{
    private PerformanceSequence mSeq;

    private bool mLock;
    public bool Lock { get { return mLock; } }

    public int OpenUI;

    public Sequence Seq
    {
        get { return mSeq.Seq; }
    }

    protected override void Init()
    {
        OpenUI = -1;
        Singleton<NotifyManager>.Inst.Register(this);
        mSeq = new PerformanceSequence();
    }

    public void Add(ref sTweenedItem item)
    {
        mSeq.Add(item);
    }

    public void Add(SpecialTweenItem sitem)
    {
        mSeq.Add(sitem);
    }

    public void Play(Action endCallBack = null)
    {
        if (mSeq.Seq != null)
        {
            mLock = true;
            // When the sequence is killed, Finish unlocks before the caller's callback runs; with
            // no sequence the callback runs at once and Lock stays false.
            mSeq.OnKill(() => { Finish(); if (endCallBack != null) endCallBack(); });
            mSeq.Play();
        }
        else
        {
            mLock = false;
            if (endCallBack != null) endCallBack();
        }
    }

    public void Finish()
    {
        mSeq.Skip();
        mLock = false;
    }

    public void OnRestart()
    {
        mSeq.Restart();
    }

    public void OnPause()
    {
        if (mSeq.Seq != null)
            mSeq.Pause();
    }

    public void OnStateChange(sUIEvent state)
    {
        if (OpenUI == -1) return;
        if (state.Action != EUIAct.CloseUI) return;

        // When the tracked page closes, the performance restarts if the battle is still on;
        // otherwise it is skipped.
        if (state.UID == OpenUI)
        {
            OpenUI = -1;
            if (BattleSys.Inst.IsInBattle) OnRestart();
            else if (mSeq.Seq != null) mSeq.Skip();
        }
    }

    public void OnSkip()
    {
        // Skipping acts only while a performance holds the lock, and it also closes the tracked
        // page through LastPage.
        if (!mLock) return;

        if (mSeq.Seq != null) mSeq.Skip();

        if (OpenUI != -1)
        {
            OpenUI = -1;
            UGUIManager.Inst.LastPage();
        }
    }
}
