using System.Collections.Generic;
using MyIails;

/// <summary>
/// A state machine keyed by T. Setting Event moves to that state at once when it differs (the
/// current state's Exit, then the new one's Enter), so GetCurrentState tells it from then on;
/// UpdateState runs the current state's Execute.
/// </summary>
public class FSM<T>
{
    private Dictionary<T, IState<T>> mStates = new Dictionary<T, IState<T>>();
    private IState<T> mCurrentState = null;
    private T mCurrentKey;
    private bool mHasState = false;

    /// <summary>
    /// The current state's key; set, the state to move to.
    /// </summary>
    public T Event
    {
        get { return mCurrentKey; }
        set
        {
            if (mHasState && EqualityComparer<T>.Default.Equals(mCurrentKey, value))
                return;
            IState<T> next;
            if (!mStates.TryGetValue(value, out next))
            {
                D.warn("FSM: no state for {0}", value);
                return;
            }
            if (mCurrentState != null)
                mCurrentState.Exit(this);
            mCurrentKey = value;
            mCurrentState = next;
            mHasState = true;
            mCurrentState.Enter(this);
        }
    }

    public IState<T> GetCurrentState { get { return mCurrentState; } }

    protected void SetState(T key, IState<T> state)
    {
        mStates[key] = state;
    }

    public virtual void UpdateState()
    {
        if (mCurrentState != null)
            mCurrentState.Execute(this);
    }
}
