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

    /// <summary>How a persistent call gets its argument: the event's own (EventDefined), none, or a constant of the inspector.</summary>
    public enum PersistentListenerMode
    {
        EventDefined = 0,
        Object = 2,
        Int = 3,
        Float = 4,
        String = 5,
        Bool = 6,
    }

    /// <summary>
    /// Holds the runtime listeners (AddListener) and the persistent calls (the calls a prefab's
    /// inspector wires: a target object, a method name and, as the inspector may give, one constant
    /// argument). Invoke runs the persistent calls that are not Off, then the runtime listeners,
    /// each over a copy of the list taken at the call.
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
            public PersistentListenerMode Mode;
            public Object ObjectArgument;   // the constant of Mode (Instantiate remaps an object inside the copy)
            public int IntArgument;
            public float FloatArgument;
            public string StringArgument;
            public bool BoolArgument;

            public object Argument()
            {
                switch (Mode)
                {
                    case PersistentListenerMode.Object: return ObjectArgument;
                    case PersistentListenerMode.Int: return IntArgument;
                    case PersistentListenerMode.Float: return FloatArgument;
                    case PersistentListenerMode.String: return StringArgument;
                    default: return BoolArgument;
                }
            }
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
        // A constant argument (int, float, string, bool or an engine object) makes the call pass it instead of the event's.
        internal void AddPersistentCall(Object target, string methodName, object argument = null)
        {
            var pc = new PersistentCall { Target = target, MethodName = methodName };
            switch (argument)
            {
                case null: break;
                case Object o: pc.Mode = PersistentListenerMode.Object; pc.ObjectArgument = o; break;
                case int i: pc.Mode = PersistentListenerMode.Int; pc.IntArgument = i; break;
                case float f: pc.Mode = PersistentListenerMode.Float; pc.FloatArgument = f; break;
                case string t: pc.Mode = PersistentListenerMode.String; pc.StringArgument = t; break;
                case bool b: pc.Mode = PersistentListenerMode.Bool; pc.BoolArgument = b; break;
                default: throw new ArgumentException("a persistent call takes no argument of type " + argument.GetType());
            }
            m_PersistentCalls.Add(pc);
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
                    bool constant = pc.Mode != PersistentListenerMode.EventDefined;
                    InvokePersistent(pc.Target, pc.MethodName, constant ? new[] { pc.Argument() } : args, constant);
                }
                catch (TargetInvocationException e) when (e.InnerException != null)
                {
                    System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                }
            }
            return listeners;
        }

        private static bool Fits(Type parameter, object arg)
        {
            return arg == null ? !parameter.IsValueType : parameter.IsInstanceOfType(arg);
        }

        // The method taking the arguments (a constant's method takes it alone), else, for the event's own arguments, one taking none.
        private static void InvokePersistent(object target, string methodName, object[] args, bool constant)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            MethodInfo none = null;
            for (var type = target.GetType(); type != null; type = type.BaseType)
            {
                foreach (var m in type.GetMethods(flags | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != methodName)
                        continue;
                    var ps = m.GetParameters();
                    if (ps.Length == args.Length && Array.TrueForAll(ps, p => Fits(p.ParameterType, args[p.Position])))
                    {
                        m.Invoke(target, args);
                        return;
                    }
                    if (ps.Length == 0 && !constant && none == null)
                        none = m;
                }
            }
            none?.Invoke(target, null);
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
