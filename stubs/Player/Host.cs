// Stand-in for the Unity host: the headless player - boots the first scene, runs frames in real time, runs commands.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Player
{
    /// The player, usable in-process (tests) and from Program (command line). The engine is one per process,
    /// so Boot makes the host once; later calls give the same host.
    public sealed class Host
    {
        static Host s_Current;
        readonly Stopwatch m_Clock = Stopwatch.StartNew();
        readonly List<string> m_Log = new List<string>();
        StringBuilder m_Capture;
        double m_NextFrame;

        public string AssetsPath { get; }
        public string DataPath { get; }
        public bool QuitRequested { get; private set; }
        /// Every log line since boot.
        public IReadOnlyList<string> Log { get { lock (m_Log) return m_Log.ToArray(); } }

        Host(string assets, string data)
        {
            AssetsPath = assets;
            DataPath = data;
        }

        /// Boots the first scene: the EventSystem the game looks up by name, then `Main` with the game's Main component.
        public static Host Boot(string dataDir = null, string assetsDir = null)
        {
            if (s_Current != null) return s_Current;
            string assets = Path.GetFullPath(assetsDir ?? FindAssets());
            string data = Path.GetFullPath(dataDir ?? Path.Combine(Path.GetTempPath(), "player-data"));
            var host = new Host(assets, data);
            s_Current = host;
            UnityEngine.Debug.logged += host.OnLog;
            EngineLoop.Configure(assets, data);

            var es = new GameObject("EventSystem");
            es.AddComponent<EventSystem>();
            es.AddComponent<StandaloneInputModule>();
            new GameObject("Main").AddComponent<global::Main>();
            return host;
        }

        /// The Assets folder: walking up from the current folder, then from the program's folder.
        static string FindAssets()
        {
            foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
                for (var d = new DirectoryInfo(start); d != null; d = d.Parent)
                {
                    string a = Path.Combine(d.FullName, "Assets");
                    if (Directory.Exists(Path.Combine(a, "Resources")) || Directory.Exists(Path.Combine(a, "Bundles"))) return a;
                }
            throw new DirectoryNotFoundException("No Assets folder found above " + Directory.GetCurrentDirectory() + "; give --assets DIR");
        }

        void OnLog(LogType type, string text)
        {
            string line = type == LogType.Log ? text : "[" + type + "] " + text;
            lock (m_Log)
            {
                m_Log.Add(line);
                m_Capture?.AppendLine(line);
            }
        }

        /// <summary>
        /// With no target frame rate set, frames here run at a fixed 30 per second, while Unity's
        /// desktop player then runs as fast as it can.
        /// </summary>
        static int FrameRate => Application.targetFrameRate > 0 ? Application.targetFrameRate : 30;

        /// One frame, at its time: frames keep to the target frame rate in real time.
        public void Frame()
        {
            double now = m_Clock.Elapsed.TotalSeconds;
            if (m_NextFrame > now) Thread.Sleep(TimeSpan.FromSeconds(m_NextFrame - now));
            else if (now - m_NextFrame > 0.25) m_NextFrame = now;
            m_NextFrame += 1.0 / FrameRate;
            try { EngineLoop.Tick(); }
            catch (Exception ex) { UnityEngine.Debug.LogException(ex); }
            if (Application.quitRequested) QuitRequested = true;
        }

        public void RunFrames(int n)
        {
            for (int i = 0; i < n && !QuitRequested; i++) Frame();
        }

        public void Wait(double seconds)
        {
            double end = m_Clock.Elapsed.TotalSeconds + seconds;
            while (m_Clock.Elapsed.TotalSeconds < end && !QuitRequested) Frame();
        }

        /// Quits as a player does: every object is destroyed (OnDisable, OnDestroy).
        public void Quit()
        {
            if (m_ShutDown) return;
            m_ShutDown = true;
            if (!Application.quitRequested) Application.Quit();
            QuitRequested = true;
            EngineLoop.Shutdown();
        }
        bool m_ShutDown;

        /// Runs one command line and gives what it printed (and the log written meanwhile).
        public string Execute(string commandLine) => Execute(commandLine, true);

        internal string Execute(string commandLine, bool withLog)
        {
            var output = new StringBuilder();
            if (withLog) lock (m_Log) m_Capture = output;
            try { Run(commandLine, output); }
            catch (CommandException ex) { output.AppendLine("error: " + ex.Message); }
            finally { lock (m_Log) m_Capture = null; }
            return output.ToString();
        }

        sealed class CommandException : Exception { public CommandException(string m) : base(m) { } }

        void Run(string line, StringBuilder o)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#")) return;
            List<string> args = Tokens(line);
            string cmd = args[0].ToLowerInvariant();
            switch (cmd)
            {
                case "frames": RunFrames(Int(Arg(args, 1, "frames N"))); break;
                case "wait": Wait(double.Parse(Arg(args, 1, "wait S"), CultureInfo.InvariantCulture)); break;
                case "ui": ListScreens(o); break;
                case "click":
                    Click(Find(Arg(args, 1, "click PATH [X Y]")), args.Count > 3 ? new Vector2(Float(args[2]), Float(args[3])) : (Vector2?)null);
                    break;
                case "type":
                {
                    GameObject go = Find(Arg(args, 1, "type PATH TEXT"));
                    InputField input = go.GetComponents<InputField>().FirstOrDefault() ?? throw new CommandException("no InputField at " + args[1]);
                    string text = args.Count > 2 ? string.Join(" ", args.Skip(2)) : "";
                    input.text = text;
                    input.onEndEdit.Invoke(input.text);
                    break;
                }
                case "drag":
                    Drag(Find(Arg(args, 1, "drag PATH DX DY [S]")), Float(Arg(args, 2, "drag PATH DX DY [S]")), Float(Arg(args, 3, "drag PATH DX DY [S]")),
                        args.Count > 4 ? Float(args[4]) : 0f);
                    break;
                case "call": Call(Arg(args, 1, "call TARGET METHOD [ARGS]"), Arg(args, 2, "call TARGET METHOD [ARGS]"), args.Skip(3).ToArray(), o); break;
                case "key":
                    if (!Enum.TryParse(Arg(args, 1, "key NAME"), true, out KeyCode key)) throw new CommandException("no key " + args[1]);
                    Input.PressKey(key);
                    Frame();
                    break;
                case "quit": Quit(); break;
                default: throw new CommandException("unknown command '" + args[0] + "'");
            }
        }

        static string Arg(List<string> a, int i, string usage) => i < a.Count ? a[i] : throw new CommandException("usage: " + usage);
        static int Int(string s) => int.TryParse(s, out int v) ? v : throw new CommandException("not a number: " + s);
        static float Float(string s) => float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out float v) ? v : throw new CommandException("not a number: " + s);

        /// Words split at blanks; "double quotes" keep blanks inside a word.
        static List<string> Tokens(string line)
        {
            var l = new List<string>();
            var cur = new StringBuilder();
            bool quoted = false, any = false;
            foreach (char c in line)
            {
                if (c == '"') { quoted = !quoted; any = true; continue; }
                if (char.IsWhiteSpace(c) && !quoted) { if (any) l.Add(cur.ToString()); cur.Clear(); any = false; continue; }
                cur.Append(c); any = true;
            }
            if (any) l.Add(cur.ToString());
            return l;
        }

        // ---- screens ----  (lookups here use GetComponents: GetComponent would make missing parts of placeholder objects)
        static IEnumerable<BaseUGUI> Screens() =>
            Object.FindObjectsOfType<BaseUGUI>().Where(s => s.isActiveAndEnabled).OrderBy(s => PathOf(s.transform, null));

        static string PathOf(Transform t, Transform root)
        {
            var parts = new List<string>();
            for (; t != null; t = t.parent)
            {
                parts.Add(t.name + Twin(t));
                if (t == root) break;
            }
            parts.Reverse();
            return string.Join("/", parts);
        }

        void ListScreens(StringBuilder o)
        {
            foreach (BaseUGUI s in Screens())
            {
                o.AppendLine("screen " + s.name + " (" + s.GetType().Name + ") at " + PathOf(s.transform, null));
                foreach (Transform t in s.GetComponentsInChildren<Transform>())
                {
                    string p = PathOf(t, s.transform);
                    InputField input = t.GetComponents<InputField>().FirstOrDefault();
                    if (input != null && input.isActiveAndEnabled) o.AppendLine("  " + p + " [input] \"" + input.text + "\"");
                    Text text = t.GetComponents<Text>().FirstOrDefault();
                    if (text != null && text.isActiveAndEnabled && !string.IsNullOrEmpty(text.text)) o.AppendLine("  " + p + " \"" + text.text.Replace("\n", "\\n") + "\"");
                    if (t.GetComponents<IPointerClickHandler>().Any(h => h is Behaviour b && b.isActiveAndEnabled)) o.AppendLine("  " + p + " [click]" + (t.GetComponents<Toggle>().FirstOrDefault() is Toggle g && g.isOn ? " [on]" : ""));
                }
            }
        }

        /// PATH from a screen's root (e.g. UI101/Login/Button), else from any active root object.
        static GameObject Find(string path)
        {
            string first = path.Split('/')[0];
            string rest = path.Length > first.Length ? path.Substring(first.Length + 1) : "";
            foreach (BaseUGUI s in Screens())
            {
                if (s.name != first) continue;
                Transform t = rest.Length == 0 ? s.transform : FindActive(s.transform, rest);
                if (t != null) return t.gameObject;
            }
            GameObject go = GameObject.Find(path);
            return go != null ? go : throw new CommandException("no active object at " + path);
        }

        /// "#k" for the k-th (k > 0) of siblings of one name (clones of a template): the way `ui` prints and PATH takes it.
        static string Twin(Transform t)
        {
            if (t.parent == null) return "";
            int k = 0;
            for (int i = 0; i < t.parent.childCount && t.parent.GetChild(i) != t; i++)
                if (t.parent.GetChild(i).name == t.name) k++;
            return k > 0 ? "#" + k : "";
        }

        static Transform FindActive(Transform from, string path)
        {
            Transform cur = from;
            foreach (string part in path.Split('/'))
            {
                Transform next = null;
                for (int i = 0; i < cur.childCount; i++)
                {
                    Transform c = cur.GetChild(i);
                    if (c.name == part && (next == null || c.gameObject.activeInHierarchy && !next.gameObject.activeInHierarchy)) next = c;
                    else if (c.name + Twin(c) == part) next = c;
                }
                if (next == null) return null;
                cur = next;
            }
            return cur.gameObject.activeInHierarchy ? cur : null;
        }

        // ---- pointer ----
        /// A press on target at a screen point (default: the object's place); the engine's pointer (Input.mousePosition) goes there.
        static PointerEventData Pointer(GameObject target, Vector2? at = null)
        {
            Vector3 o = target.transform.position;
            Vector2 p = at ?? new Vector2(o.x, o.y);
            Input.MovePointer(p);
            // Events are sent straight to the target with a made-up raycast result, so an object
            // in front of it does not block the press, as Unity's raycasting would.
            var e = new PointerEventData(EventSystem.current)
            {
                position = p, pressPosition = p, clickCount = 1,
                rawPointerPress = target, pointerPressRaycast = new RaycastResult { gameObject = target }, eligibleForClick = true
            };
            e.pointerCurrentRaycast = e.pointerPressRaycast;
            return e;
        }

        /// The handlers of the first object from target upwards that has an active one (as Unity's event bubbling).
        static List<T> Handlers<T>(GameObject target) where T : class
        {
            for (Transform t = target.transform; t != null; t = t.parent)
            {
                var l = t.GetComponents<T>().Where(h => h is Behaviour b && b.isActiveAndEnabled).ToList();
                if (l.Count > 0) return l;
            }
            return new List<T>();
        }

        /// <summary>
        /// Unlike Unity's input module, the click handlers always run: there is no check that the
        /// release lands on the pressed object. Pointer up goes to the nearest up handler above the
        /// target rather than to the pressed object.
        /// </summary>
        void Click(GameObject target, Vector2? at = null)
        {
            PointerEventData e = Pointer(target, at);
            var down = Handlers<IPointerDownHandler>(target);
            e.pointerPress = (down.FirstOrDefault() as Component)?.gameObject;
            foreach (var h in down) Guard(() => h.OnPointerDown(e));
            foreach (var h in Handlers<IPointerUpHandler>(target)) Guard(() => h.OnPointerUp(e));
            var click = Handlers<IPointerClickHandler>(target);
            if (click.Count == 0 && down.Count == 0 && at == null) throw new CommandException("nothing at " + PathOf(target.transform, null) + " takes a click");
            Input.Tap(e.position);   // on the touch screen a click is a tap, which the scripts read too (Input.GetTouch)
            e.pointerPress = (click.FirstOrDefault() as Component)?.gameObject ?? e.pointerPress;
            foreach (var h in click) Guard(() => h.OnPointerClick(e));
        }

        /// As a finger does: pressed on target, moved by (dx, dy) (the drag's begin and move), held there for the seconds
        /// given (frames run, the pointer stays), then lifted: pointer up on the pressed object and the drag's end; a drag
        /// is no click.
        void Drag(GameObject target, float dx, float dy, float hold)
        {
            // Unlike Unity, there is no drag threshold and no OnInitializePotentialDrag, and the
            // whole move arrives as a single OnDrag carrying the full delta.
            PointerEventData e = Pointer(target);
            var drag = Handlers<IDragHandler>(target);
            var begin = Handlers<IBeginDragHandler>(target);
            var end = Handlers<IEndDragHandler>(target);
            if (drag.Count + begin.Count + end.Count == 0) throw new CommandException("nothing at " + PathOf(target.transform, null) + " takes a drag");
            var down = Handlers<IPointerDownHandler>(target);
            e.pointerPress = (down.FirstOrDefault() as Component ?? Handlers<IPointerClickHandler>(target).FirstOrDefault() as Component)?.gameObject;
            foreach (var h in down) Guard(() => h.OnPointerDown(e));
            e.pointerDrag = (drag.FirstOrDefault() as Component ?? begin.FirstOrDefault() as Component)?.gameObject;
            e.dragging = true;
            e.eligibleForClick = false;
            foreach (var h in begin) Guard(() => h.OnBeginDrag(e));
            e.delta = new Vector2(dx, dy);
            e.position += e.delta;
            Input.MovePointer(e.position);
            foreach (var h in drag) Guard(() => h.OnDrag(e));
            e.delta = Vector2.zero;
            if (hold > 0f) Wait(hold);
            if (e.pointerPress != null)
                foreach (var h in Handlers<IPointerUpHandler>(e.pointerPress)) Guard(() => h.OnPointerUp(e));
            e.dragging = false;
            foreach (var h in end) Guard(() => h.OnEndDrag(e));
        }

        static void Guard(Action a)
        {
            try { a(); }
            catch (Exception ex) { UnityEngine.Debug.LogException(ex); }
        }

        // ---- call ----  (a `params` parameter takes the words left over; optional parameters not given keep their defaults)
        void Call(string target, string method, string[] args, StringBuilder o)
        {
            GameObject go = Find(target);
            foreach (Component c in go.GetComponents<Component>())
                foreach (MethodInfo m in c.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance))
                {
                    ParameterInfo[] ps = m.GetParameters();
                    bool rest = ps.Length > 0 && ps[^1].IsDefined(typeof(ParamArrayAttribute), false);   // `params`: the words left over
                    int needed = ps.Count(p => !p.IsOptional && !p.IsDefined(typeof(ParamArrayAttribute), false));   // optional ones keep their defaults
                    if (m.Name != method || args.Length < needed || args.Length > ps.Length && !rest) continue;
                    object[] values;
                    try { values = ps.Select((p, i) => rest && i == ps.Length - 1 ? Rest(args.Skip(i).ToArray(), p.ParameterType.GetElementType()) : i < args.Length ? Convert(args[i], p.ParameterType) : p.DefaultValue).ToArray(); }
                    catch (Exception ex) when (ex is FormatException || ex is ArgumentException || ex is OverflowException || ex is InvalidCastException) { continue; }
                    object r = null;
                    try { r = m.Invoke(c, values); }
                    catch (TargetInvocationException ex) { UnityEngine.Debug.LogException(ex.InnerException ?? ex); return; }
                    if (m.ReturnType != typeof(void)) o.AppendLine(r?.ToString() ?? "null");
                    return;
                }
            throw new CommandException("no public method " + method + " taking " + args.Length + " argument(s) on " + PathOf(go.transform, null));
        }

        static Array Rest(string[] words, Type element)
        {
            Array a = Array.CreateInstance(element, words.Length);
            for (int i = 0; i < words.Length; i++) a.SetValue(Convert(words[i], element), i);
            return a;
        }

        static object Convert(string s, Type t)
        {
            if (t == typeof(string)) return s;
            if (t.IsEnum) return int.TryParse(s, out int n) ? Enum.ToObject(t, n) : Enum.Parse(t, s, true);
            if (t == typeof(GameObject)) return Find(s);
            // A component argument takes the first component of that type at the path, and gives
            // null when there is none.
            if (typeof(Component).IsAssignableFrom(t)) return Find(s).GetComponents(t).FirstOrDefault();
            return System.Convert.ChangeType(s, t, CultureInfo.InvariantCulture);
        }
    }
}
