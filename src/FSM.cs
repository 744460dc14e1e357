using System.Collections.Generic;
using MyIails;

/// <summary>
/// A state machine keyed by T. Setting Event only queues the next state; UpdateState leaves the
/// current state (Exit), enters the queued one (Enter) when it differs, and then runs the current
/// state's Execute.
/// </summary>
public class FSM<T>
{
    private Dictionary<T, IState<T>> mStates = new Dictionary<T, IState<T>>();
    private IState<T> mCurrentState = null;
    private T mCurrentKey;
    private bool mHasState = false;

    /// <summary>
    /// The state to run from the next UpdateState.
    /// </summary>
    public T Event { get; set; }

    public IState<T> GetCurrentState { get { return mCurrentState; } }

    protected void SetState(T key, IState<T> state)
    {
        mStates[key] = state;
    }

    public virtual void UpdateState()
    {
        if (!mHasState || !EqualityComparer<T>.Default.Equals(mCurrentKey, Event))
        {
            IState<T> next;
            if (!mStates.TryGetValue(Event, out next))
            {
                D.warn("FSM: no state for {0}", Event);
                return;
            }

            if (mCurrentState != null)
                mCurrentState.Exit(this);

            mCurrentKey = Event;
            mCurrentState = next;
            mHasState = true;
            mCurrentState.Enter(this);
        }

        mCurrentState.Execute(this);
    }
}
