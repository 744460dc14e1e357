/*
 * Wraps one DOTween Sequence built through TweenedItemSys and remembers every tweened item added
 * to it. The Add calls start a fresh sequence whenever the current one is missing or no longer
 * active, then append the item's actions and queue the item. Play hooks the sequence's kill event
 * to KillAll. KillAll drops the sequence, runs the queued kill callbacks in order, then puts each
 * recorded item into its last state. Skip and Clear both kill the sequence without completing it;
 * Clear also empties both queues.
 */
using System.Collections.Generic;
using DG.Tweening;

public class PerformanceSequence
{
    private Sequence mSequence;
    /// <summary>
    /// Items in the order they were added; KillAll drains this through Reset, so each one is set to
    /// its last state once.
    /// </summary>
    private Queue<sTweenedItem> mLastStateQue;
    private Queue<TweenCallback> mkillActionQue;

    public PerformanceSequence()
    {
        mLastStateQue = new Queue<sTweenedItem>();
        mkillActionQue = new Queue<TweenCallback>();
    }

    public Sequence Seq
    {
        get { return mSequence; }
    }

    public bool isActivate
    {
        get { return mSequence != null && mSequence.IsActive(); }
    }

    public void Clear()
    {
        if (mSequence != null)
        {
            mSequence.Kill(false);
            mSequence = null;
        }
        mLastStateQue.Clear();
        mkillActionQue.Clear();
    }

    public void Add(sTweenedItem item)
    {
        // A killed sequence is not reused: a new empty one replaces it, while items recorded for
        // the old one stay queued.
        if (!isActivate)
        {
            mSequence = Singleton<TweenedItemSys>.Inst.GetEmptySequence();
        }
        Singleton<TweenedItemSys>.Inst.SetSequenceAction(mSequence, item);
        mLastStateQue.Enqueue(item);
    }

    public void Add(ref sTweenedItem[] items)
    {
        if (!isActivate)
        {
            mSequence = Singleton<TweenedItemSys>.Inst.GetEmptySequence();
        }
        Singleton<TweenedItemSys>.Inst.SetSequenceAction(mSequence, items);
        for (int i = 0; i < items.Length; i++)
        {
            mLastStateQue.Enqueue(items[i]);
        }
    }

    public void Add(SpecialTweenItem sitem)
    {
        if (!isActivate)
        {
            mSequence = Singleton<TweenedItemSys>.Inst.GetEmptySequence();
        }
        Singleton<TweenedItemSys>.Inst.SetSequenceAction(mSequence, sitem);
        mLastStateQue.Enqueue(sitem.TweenData);
    }

    public void KillAll()
    {
        mSequence = null;
        // The count is taken before the loop, so callbacks registered while these run stay queued
        // for the next kill.
        for (int count = mkillActionQue.Count, i = 0; i < count; i++)
        {
            mkillActionQue.Dequeue()();
        }
        Reset();
    }

    public void Play()
    {
        if (mSequence != null)
        {
            // Only Play installs this hook; Restart resumes playback without it.
            mSequence.OnKill(() => KillAll());
            mSequence.Play();
        }
    }

    public void Restart()
    {
        if (mSequence != null)
        {
            mSequence.Play();
        }
    }

    public void Pause()
    {
        if (mSequence != null)
        {
            mSequence.Pause();
        }
    }

    public void Skip()
    {
        if (mSequence != null)
        {
            mSequence.Kill(false);
            mSequence = null;
        }
    }

    private void Reset()
    {
        // As in KillAll, the count is fixed first, so items queued during the loop wait for the
        // next reset.
        for (int count = mLastStateQue.Count, i = 0; i < count; i++)
        {
            ResetState(mLastStateQue.Dequeue());
        }
    }

    private void ResetState(sTweenedItem item)
    {
        Singleton<TweenedItemSys>.Inst.SetTweenedItemLastState(item);
    }

    public void AppendInterval(float sec)
    {
        if (mSequence != null)
        {
            mSequence.AppendInterval(sec);
        }
    }

    public void PrependInterval(float sec)
    {
        if (mSequence != null)
        {
            mSequence.PrependInterval(sec);
        }
    }

    public void OnKill(TweenCallback callback)
    {
        mkillActionQue.Enqueue(callback);
    }
}
