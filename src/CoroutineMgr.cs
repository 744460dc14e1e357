using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs coroutines for classes that are not components, on one hidden engine object that is kept
/// across scene loads. Each routine runs through a driver that also runs the routines it yields
/// (nested IEnumerator), waits on a CoroutineEvent until TriggerAll and on a CoroutineEx until it
/// ends; every other yield (null, WaitForSeconds, Coroutine, WWW...) goes to the engine.
/// </summary>
public static class CoroutineMgr
{
    /// <summary>
    /// Handle of a started routine. `coroutine` is the engine's handle that callers yield on;
    /// yielding the handle itself also waits until the routine ends.
    /// </summary>
    public class CoroutineEx : CustomYieldInstruction
    {
        public Coroutine coroutine;
        private bool mRunning = true;

        public bool IsRunning { get { return mRunning; } }

        public override bool keepWaiting { get { return mRunning; } }

        public void Stop()
        {
            if (!mRunning)
                return;

            mRunning = false;
            mAlive.Remove(this);
            if (coroutine != null && mRunner != null)
                mRunner.StopCoroutine(coroutine);
        }

        internal void Finish()
        {
            mRunning = false;
            mAlive.Remove(this);
        }
    }

    /// <summary>
    /// A wait point shared by several routines: each routine that yields it waits until the next
    /// TriggerAll. Reset forgets the waiters so the event can be pooled and reused.
    /// </summary>
    public class CoroutineEvent
    {
        private List<Waiter> mWaiters = new List<Waiter>();

        internal Waiter Wait()
        {
            Waiter w = new Waiter();
            mWaiters.Add(w);
            return w;
        }

        public void TriggerAll()
        {
            for (int i = 0; i < mWaiters.Count; ++i)
                mWaiters[i].Released = true;
            mWaiters.Clear();
        }

        public void Reset()
        {
            mWaiters.Clear();
        }
    }

    internal class Waiter
    {
        public bool Released;
    }

    private sealed class Runner : MonoBehaviour
    {
    }

    private static Runner mRunner = null;
    private static List<CoroutineEx> mAlive = new List<CoroutineEx>();

    private static Runner GetRunner()
    {
        // A destroyed runner compares equal to null, so a new one is made after it.
        if (mRunner == null)
        {
            GameObject obj = new GameObject("CoroutineMgr");
            UnityEngine.Object.DontDestroyOnLoad(obj);
            mRunner = obj.AddComponent<Runner>();
        }
        return mRunner;
    }

    public static CoroutineEx StartCoroutineEx(IEnumerator routine)
    {
        CoroutineEx ex = new CoroutineEx();
        if (routine == null)
        {
            ex.Finish();
            return ex;
        }

        mAlive.Add(ex);
        // The engine runs the driver up to its first yield before StartCoroutine returns.
        Coroutine co = GetRunner().StartCoroutine(Drive(ex, routine));
        if (ex.IsRunning)
            ex.coroutine = co;
        return ex;
    }

    /// <summary>
    /// Stops every routine started here (those still running end without finishing).
    /// </summary>
    public static void StopAllCoroutineEx()
    {
        CoroutineEx[] alive = mAlive.ToArray();
        for (int i = 0; i < alive.Length; ++i)
            alive[i].Finish();

        if (mRunner != null)
            mRunner.StopAllCoroutines();
    }

    private static IEnumerator Drive(CoroutineEx ex, IEnumerator routine)
    {
        Stack<IEnumerator> stack = new Stack<IEnumerator>();
        stack.Push(routine);

        while (stack.Count > 0 && ex.IsRunning)
        {
            IEnumerator top = stack.Peek();
            bool more;
            try
            {
                more = top.MoveNext();
            }
            catch (Exception e)
            {
                // As the engine does for a failing coroutine: log it and end the routine.
                Debug.LogException(e);
                break;
            }

            if (!more)
            {
                stack.Pop();
                continue;
            }

            object current = top.Current;
            CoroutineEvent evt = current as CoroutineEvent;
            if (evt != null)
            {
                Waiter w = evt.Wait();
                while (!w.Released)
                    yield return null;
                continue;
            }

            CoroutineEx sub = current as CoroutineEx;
            if (sub != null)
            {
                while (sub.IsRunning)
                    yield return null;
                continue;
            }

            IEnumerator nested = current as IEnumerator;
            if (nested != null && !(current is CustomYieldInstruction))
            {
                stack.Push(nested);
                continue;
            }

            yield return current;
        }

        ex.Finish();
    }
}
