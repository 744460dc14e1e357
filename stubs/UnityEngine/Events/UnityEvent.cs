// Stand-in for the Unity engine: UnityEngine.Events (UnityAction, UnityEventBase, UnityEvent and its generic forms).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);
    public delegate void UnityAction<T0, T1, T2, T3>(T0 arg0, T1 arg1, T2 arg2, T3 arg3);

    public enum UnityEventCallState
    {
        Off = 0,
        EditorAndRuntime = 1,
        RuntimeOnly = 2,
    }

    /// <summary>
    /// Holds the runtime listeners (AddListener) and the persistent calls (the calls a prefab's
    /// inspector wires: a target object and a method name). Invoke runs the persistent calls that
    /// are not Off, then the runtime listeners, each over a copy of the list taken at the call.
    /// </summary>
    [Serializable]
    public abstract class UnityEventBase
    {
        [Serializable]
        private sealed class PersistentCall
        {
            public Object Target;
            public string MethodName;
            public UnityEventCallState CallState = UnityEventCallState.RuntimeOnly;
        }

        // Persistent calls are serialized (Instantiate copies them); runtime listeners are not.
        [SerializeField] private List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();
        [NonSerialized] private List<Delegate> m_RuntimeCalls;

        private List<Delegate> m_Calls
        {
            get { return m_RuntimeCalls ?? (m_RuntimeCalls = new List<Delegate>()); }
        }

        protected void AddCall(Delegate call)
        {
            if (call != null)
                m_Calls.Add(call);
        }

        protected void RemoveCall(Delegate call)
        {
            // Unity removes every registration of the same method on the same target.
            m_Calls.RemoveAll(d => d.Method == call.Method && Equals(d.Target, call.Target));
        }

        public void RemoveAllListeners()
        {
            m_Calls.Clear();
        }

        // What the inspector's wiring of a prefab adds (the prefab file loader).
        internal void AddPersistentCall(Object target, string methodName)
        {
            m_PersistentCalls.Add(new PersistentCall { Target = target, MethodName = methodName });
        }

        public int GetPersistentEventCount()
        {
            return m_PersistentCalls.Count;
        }

        public string GetPersistentMethodName(int index)
        {
            return index >= 0 && index < m_PersistentCalls.Count ? m_PersistentCalls[index].MethodName : string.Empty;
        }

        public void SetPersistentListenerState(int index, UnityEventCallState state)
        {
            if (index >= 0 && index < m_PersistentCalls.Count)
                m_PersistentCalls[index].CallState = state;
        }

        /// <summary>Runs the persistent calls and returns the runtime listeners for the caller to run.</summary>
        protected Delegate[] PrepareInvoke(object[] args)
        {
            var listeners = m_Calls.ToArray();
            foreach (var pc in m_PersistentCalls.ToArray())
            {
                if (pc.CallState == UnityEventCallState.Off || pc.Target == null || string.IsNullOrEmpty(pc.MethodName))
                    continue;
                try
                {
                    InvokePersistent(pc.Target, pc.MethodName, args);
                }
                catch (TargetInvocationException e) when (e.InnerException != null)
                {
                    System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                }
            }
            return listeners;
        }

        private static void InvokePersistent(object target, string methodName, object[] args)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            for (var type = target.GetType(); type != null; type = type.BaseType)
            {
                foreach (var m in type.GetMethods(flags | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != methodName)
                        continue;
                    var ps = m.GetParameters();
                    if (ps.Length == args.Length)
                    {
                        m.Invoke(target, args);
                        return;
                    }
                    if (ps.Length == 0)
                    {
                        m.Invoke(target, null);
                        return;
                    }
                }
            }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { AddCall(call); }
        public void RemoveListener(UnityAction call) { RemoveCall(call); }
        public void Invoke()
        {
            foreach (UnityAction call in PrepareInvoke(Array.Empty<object>()))
                call();
        }
    }

    [Serializable]
    public abstract class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { AddCall(call); }
        public void RemoveListener(UnityAction<T0> call) { RemoveCall(call); }
        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in PrepareInvoke(new object[] { arg0 }))
                call(arg0);
        }
    }

    [Serializable]
    public abstract class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) { AddCall(call); }
        public void RemoveListener(UnityAction<T0, T1> call) { RemoveCall(call); }
        public void Invoke(T0 arg0, T1 arg1)
        {
            foreach (UnityAction<T0, T1> call in PrepareInvoke(new object[] { arg0, arg1 }))
                call(arg0, arg1);
        }
    }
}
