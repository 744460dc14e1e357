// Stand-in for the Unity engine: MonoBehaviour - script messages by name, coroutines and Invoke, driven by EngineLoop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool m_Awoken, m_Started, m_EnableSent;
        [NonSerialized] internal List<Coroutine> m_Coroutines;



        // ---- coroutines ----
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (m_GameObject == null || !m_GameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var co = new Coroutine(this, routine, null);
            (m_Coroutines ??= new List<Coroutine>()).Add(co);
            EngineLoop.StartCoroutine(co);
            return co;
        }
        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo m = Messages.Find(GetType(), methodName, value == null ? 0 : 1);
            if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            var e = m.Invoke(this, value == null ? null : new[] { value }) as IEnumerator;
            if (e == null) return null;
            Coroutine co = StartCoroutine(e);
            if (co != null) co.m_MethodName = methodName;
            return co;
        }

        public void StopCoroutine(IEnumerator routine)
        {
            if (m_Coroutines == null || routine == null) return;
            foreach (Coroutine c in m_Coroutines.ToArray()) if (c.m_Root == routine) c.Stop();
        }
        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null && routine.m_Owner == this) routine.Stop();
        }
        public void StopCoroutine(string methodName)
        {
            if (m_Coroutines == null) return;
            foreach (Coroutine c in m_Coroutines.ToArray()) if (c.m_MethodName == methodName) c.Stop();
        }
        public void StopAllCoroutines()
        {
            if (m_Coroutines == null) return;
            foreach (Coroutine c in m_Coroutines.ToArray()) c.Stop();
        }

        // ---- Invoke ----
        public void Invoke(string methodName, float time) => EngineLoop.AddInvoke(this, methodName, time, -1f);
        public void InvokeRepeating(string methodName, float time, float repeatRate) => EngineLoop.AddInvoke(this, methodName, time, repeatRate);
        public void CancelInvoke() => EngineLoop.CancelInvoke(this, null);
        public void CancelInvoke(string methodName) => EngineLoop.CancelInvoke(this, methodName);
        public bool IsInvoking() => EngineLoop.IsInvoking(this, null);
        public bool IsInvoking(string methodName) => EngineLoop.IsInvoking(this, methodName);
    }

    /// Finds script messages (Awake, Update...) by name on the runtime type and its bases, private ones too.
    internal static class Messages
    {
        static readonly Dictionary<(Type, string, int), MethodInfo> s_Cache = new();

        public static MethodInfo Find(Type type, string name, int argCount = 0)
        {
            var key = (type, name, argCount);
            if (s_Cache.TryGetValue(key, out MethodInfo m)) return m;
            m = null;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
            {
                foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (mi.Name == name && mi.GetParameters().Length == argCount && !mi.IsGenericMethodDefinition) { m = mi; break; }
                if (m != null) break;
            }
            s_Cache[key] = m;
            return m;
        }

        /// Calls the message if the script has it; exceptions are logged as Unity does. A message returning IEnumerator runs as a coroutine.
        public static void Send(MonoBehaviour b, string name)
        {
            MethodInfo m = Find(b.GetType(), name);
            if (m == null) return;
            try
            {
                object r = m.Invoke(b, null);
                // Unity reports a script error when Update, LateUpdate or FixedUpdate returns an
                // IEnumerator; this stub starts the IEnumerator of any message as a coroutine.
                if (r is IEnumerator e && Object.IsAlive(b)) b.StartCoroutine(e);
            }
            catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException ?? ex, b); }
        }
    }
}
