// Stand-in for the Unity engine: yield instructions and Coroutine handles.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour m_Owner;
        internal readonly IEnumerator m_Root;
        internal string m_MethodName;
        internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal readonly List<Coroutine> m_Waiters = new List<Coroutine>();
        internal object m_Wait;
        internal int m_WaitFrame;
        internal float m_ResumeTime;
        internal bool m_Done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            m_Owner = owner; m_Root = routine; m_MethodName = methodName;
            m_Stack.Push(routine);
        }
        internal void Stop() => EngineLoop.Stop(this);
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }
    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }
    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> m_Predicate;
        public WaitUntil(Func<bool> predicate) { m_Predicate = predicate; }
        public override bool keepWaiting => !m_Predicate();
    }
    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> m_Predicate;
        public WaitWhile(Func<bool> predicate) { m_Predicate = predicate; }
        public override bool keepWaiting => m_Predicate();
    }

    /// Work that finishes later (bundle and asset loads, unloads); a coroutine waits on it until isDone.
    public class AsyncOperation : YieldInstruction
    {
        internal Func<bool> m_IsDone;
        internal Func<float> m_Progress;
        public bool isDone => m_IsDone == null || m_IsDone();
        public float progress => m_Progress != null ? m_Progress() : (isDone ? 1f : 0f);
        /// <summary>
        /// Unlike Unity's AsyncOperation, this one has no completed event or allowSceneActivation,
        /// and priority is only stored: nothing in this class reads it to order the work.
        /// </summary>
        public int priority { get; set; }
    }
}
