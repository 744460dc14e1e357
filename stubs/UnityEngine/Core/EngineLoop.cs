// Stand-in for the Unity engine: the player loop - Start, FixedUpdate, Update, Invoke, coroutines, LateUpdate, end of frame, destroys.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;

namespace UnityEngine
{
    /// The frame loop the host (stubs/Player) drives: Configure once, then Tick once a frame.
    public static class EngineLoop
    {
        sealed class InvokeEntry { public MonoBehaviour Target; public string Method; public float Time; public float Repeat; }
        sealed class DelayedDestroy { public Object Target; public float Time; }

        static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        static readonly List<InvokeEntry> s_Invokes = new List<InvokeEntry>();
        static readonly List<DelayedDestroy> s_Destroys = new List<DelayedDestroy>();
        static bool s_InEndOfFrame;
        internal static readonly Stopwatch s_Clock = Stopwatch.StartNew();

        /// The folders the player gives the engine: the project's Assets folder and a writable data folder.
        /// The proxy WWW sends http(s) requests through when the host gives one (an in-process host such as a test);
        /// null: the process's own setting (http_proxy).
        public static System.Net.IWebProxy HttpProxy { get; set; }

        public static void Configure(string assetsPath, string dataPath)
        {
            Application.s_DataPath = assetsPath;
            Application.s_PersistentDataPath = dataPath;
            System.IO.Directory.CreateDirectory(dataPath);
            Application.s_StreamingAssetsPath = System.IO.Path.Combine(assetsPath, "StreamingAssets");
        }

        /// Runs one frame.
        public static void Tick()
        {
            Time.BeginFrame();
            Input.BeginFrame();
            MonoBehaviour[] scripts = s_Behaviours.ToArray();

            foreach (MonoBehaviour b in scripts)
                if (Object.IsAlive(b) && !b.m_Started && b.isActiveAndEnabled) { b.m_Started = true; Messages.Send(b, "Start"); }

            while (Time.s_FixedTime + Time.fixedDeltaTime <= Time.time)
            {
                Time.s_FixedTime += Time.fixedDeltaTime;
                Time.s_InFixedStep = true;
                // Unity runs its physics step, with collision and trigger messages, after each
                // FixedUpdate; this loop sends FixedUpdate alone in each step.
                try { Send(scripts, "FixedUpdate"); }
                finally { Time.s_InFixedStep = false; }
            }
            AndroidDevice.Deliver();
            Send(scripts, "Update");
            RunInvokes();
            RunCoroutines(false);
            Send(scripts, "LateUpdate");
            s_InEndOfFrame = true;
            // Unity renders the frame and sends OnGUI before it resumes WaitForEndOfFrame
            // coroutines; here nothing is drawn and no OnGUI is sent.
            RunCoroutines(true);
            s_InEndOfFrame = false;
            RunDestroys();
            s_Behaviours.RemoveAll(b => b.m_Destroyed);
            Input.EndFrame();
        }

        /// The player quits: every object in the scene is destroyed, as on leaving the application.
        public static void Shutdown()
        {
            // Unity sends OnApplicationQuit to scripts before it tears the scene down; this stub
            // sends no such message and goes straight to destroying each root.
            foreach (GameObject go in SceneRegistry.Roots()) Lifecycle.DestroyNow(go);
            s_Coroutines.Clear();
            s_Invokes.Clear();
            s_Destroys.Clear();
            AndroidDevice.Clear();
        }

        /// Runs n frames back to back (no waiting).
        public static void RunFrames(int n) { for (int i = 0; i < n; i++) Tick(); }

        static void Send(MonoBehaviour[] scripts, string message)
        {
            foreach (MonoBehaviour b in scripts)
                if (Object.IsAlive(b) && b.m_Started && b.isActiveAndEnabled) Messages.Send(b, message);
        }

        internal static void Track(MonoBehaviour b) => s_Behaviours.Add(b);

        // ---- destroy ----
        internal static void ScheduleDestroy(Object o, float t)
        {
            if (o.m_PendingDestroy && t <= 0f) return;
            if (t <= 0f) o.m_PendingDestroy = true;
            s_Destroys.Add(new DelayedDestroy { Target = o, Time = Time.time + Math.Max(0f, t) });
        }
        static void RunDestroys()
        {
            foreach (DelayedDestroy d in s_Destroys.ToArray())
            {
                if (d.Time > Time.time && Object.IsAlive(d.Target)) continue;
                s_Destroys.Remove(d);
                Lifecycle.DestroyNow(d.Target);
            }
        }

        // ---- Invoke ----
        internal static void AddInvoke(MonoBehaviour b, string method, float time, float repeat) =>
            s_Invokes.Add(new InvokeEntry { Target = b, Method = method, Time = Time.time + time, Repeat = repeat });
        internal static void CancelInvoke(MonoBehaviour b, string method) =>
            s_Invokes.RemoveAll(e => e.Target == (object)b && (method == null || e.Method == method));
        internal static bool IsInvoking(MonoBehaviour b, string method) =>
            s_Invokes.Exists(e => e.Target == (object)b && (method == null || e.Method == method));
        static void RunInvokes()
        {
            foreach (InvokeEntry e in s_Invokes.ToArray())
            {
                if (!s_Invokes.Contains(e)) continue;
                if (!Object.IsAlive(e.Target)) { s_Invokes.Remove(e); continue; }
                if (e.Time > Time.time) continue;
                if (e.Repeat >= 0f) e.Time += Math.Max(e.Repeat, 0.0001f);
                else s_Invokes.Remove(e);
                var m = Messages.Find(e.Target.GetType(), e.Method);
                if (m == null) { Debug.LogError("Trying to Invoke method: " + e.Target.GetType().Name + "." + e.Method + " couldn't be called."); s_Invokes.Remove(e); continue; }
                try { m.Invoke(e.Target, null); }
                catch (System.Reflection.TargetInvocationException ex) { Debug.LogException(ex.InnerException ?? ex, e.Target); }
            }
        }

        // ---- coroutines ----
        internal static void StartCoroutine(Coroutine co)
        {
            s_Coroutines.Add(co);
            Step(co);
        }

        static void Step(Coroutine co)
        {
            while (!co.m_Done)
            {
                IEnumerator top = co.m_Stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception ex) { Debug.LogException(ex, co.m_Owner); Finish(co); return; }
                if (co.m_Done) return;
                if (!more)
                {
                    co.m_Stack.Pop();
                    if (co.m_Stack.Count == 0) { Finish(co); return; }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested) { co.m_Stack.Push(nested); continue; }
                co.m_Wait = y;
                co.m_WaitFrame = Time.frameCount;
                if (y is WaitForSeconds ws) co.m_ResumeTime = Time.time + ws.m_Seconds;
                if (y is WaitForEndOfFrame) co.m_WaitFrame = s_InEndOfFrame ? Time.frameCount + 1 : Time.frameCount;
                if (y is Coroutine other && !other.m_Done) { other.m_Waiters.Add(co); return; }
                if (y is Coroutine) continue;
                return;
            }
        }

        static void Finish(Coroutine co)
        {
            co.m_Done = true;
            s_Coroutines.Remove(co);
            co.m_Owner?.m_Coroutines?.Remove(co);
            Coroutine[] waiters = co.m_Waiters.ToArray();
            co.m_Waiters.Clear();
            foreach (Coroutine w in waiters) if (!w.m_Done && w.m_Wait == co) Step(w);
        }

        internal static void Stop(Coroutine co)
        {
            co.m_Done = true;
            s_Coroutines.Remove(co);
            co.m_Owner?.m_Coroutines?.Remove(co);
        }

        static bool Ready(Coroutine co, bool endOfFrame)
        {
            object w = co.m_Wait;
            if (w is WaitForEndOfFrame) return endOfFrame && Time.frameCount >= co.m_WaitFrame;
            if (endOfFrame) return false;
            switch (w)
            {
                case Coroutine c: return c.m_Done;
                case WaitForSeconds _: return Time.time >= co.m_ResumeTime && Time.frameCount > co.m_WaitFrame;
                case AsyncOperation a: return a.isDone;
                default: return Time.frameCount > co.m_WaitFrame;
            }
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in s_Coroutines.ToArray())
            {
                if (co.m_Done) continue;
                if (co.m_Owner != null && (!Object.IsAlive(co.m_Owner) || !co.m_Owner.gameObject.activeInHierarchy)) { co.Stop(); continue; }
                if (Ready(co, endOfFrame)) Step(co);
            }
        }
    }
}
