// Stand-in for the Unity engine: how an asset file becomes an engine object, by its file type.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
    /// .bytes .txt .json .xml .csv -> TextAsset; .prefab -> a template GameObject whose root carries the components
    /// the file names (one type name a line; `child/path: Types` lines add children); .png .jpg -> a blank Texture2D or Sprite of the picture's size;
    /// .asset -> a ScriptableObject of the type the file names, its serialized fields as the serializer leaves them (no array null);
    /// .wav -> an AudioClip of the file's length, channels and rate.
    internal static class AssetFiles
    {
        static readonly string[] s_Text = { ".bytes", ".txt", ".json", ".xml", ".csv" };
        static readonly string[] s_Image = { ".png", ".jpg", ".jpeg" };
        static readonly Dictionary<string, Type> s_Types = new Dictionary<string, Type>();

        static string Kind(string ext)
        {
            ext = ext.ToLowerInvariant();
            if (Array.IndexOf(s_Text, ext) >= 0) return "text";
            if (Array.IndexOf(s_Image, ext) >= 0) return "image";
            return ext == ".prefab" ? "prefab" : ext == ".asset" ? "asset" : ext == ".wav" ? "audio" : null;
        }

        /// Whether a file of this type can give an object of the wanted type.
        public static bool Fits(string ext, Type wanted)
        {
            switch (Kind(ext))
            {
                case "text": return wanted.IsAssignableFrom(typeof(TextAsset));
                case "prefab": return wanted.IsAssignableFrom(typeof(GameObject)) || typeof(Component).IsAssignableFrom(wanted);
                case "image": return wanted.IsAssignableFrom(typeof(Texture2D)) || wanted == typeof(Sprite);
                case "asset": return wanted.IsAssignableFrom(typeof(ScriptableObject)) || typeof(ScriptableObject).IsAssignableFrom(wanted);
                case "audio": return wanted.IsAssignableFrom(typeof(AudioClip));
                default: return false;
            }
        }

        /// The object for the file (null if the file type can't give the wanted type). Prefabs and images give one object
        /// per file, which the caller caches; a Component type asks for that component on the prefab's root.
        public static Object Make(string name, string ext, byte[] data, Type wanted)
        {
            if (!Fits(ext, wanted)) return null;
            switch (Kind(ext))
            {
                case "text":
                    return new TextAsset(name, data);
                case "prefab":
                    return LoadPrefab(name, DecodeText(data));
                case "asset":
                    return LoadScriptable(name, DecodeText(data));
                case "audio":
                    return LoadWav(name, data);
                default:
                    int w = 0, h = 0;
                    if (data.Length >= 24 && data[0] == 137 && data[1] == 'P')
                    { w = data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19]; h = data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23]; }
                    var tex = new Texture2D(w, h) { name = name };
                    if (wanted == typeof(Sprite)) return Sprite.Create(tex, new Rect(0, 0, w, h), new Vector2(0.5f, 0.5f));
                    return tex;
            }
        }

        /// What a loaded object gives for the wanted type (a prefab's root component when a component is asked for).
        public static Object As(Object o, Type wanted)
        {
            if (o == null) return null;
            if (o is GameObject go && typeof(Component).IsAssignableFrom(wanted)) return go.FindComponent(wanted);
            return wanted.IsInstanceOfType(o) ? o : null;
        }

        /// A line `Type` puts a component on the root; `path/to/child: Type Type` makes that child (inactive when the path
        /// ends in `!`) and puts the components on it. Serialized fields find such objects by name (see Placeholders).
        /// A line `path/to/child.event => path/to/other/Type.Method` wires a persistent call as the inspector does: the
        /// child's component's event (e.g. onValueChanged) calls Method on the other object's Type (no path: the root);
        /// `Type.Method(arg)` passes the inspector's constant instead (3, 1.5, true, "text", or path/to/an/object).
        /// A line `path/to/child.field[.field] = path/to/other` links a serialized field (also one inside a struct/class
        /// field; `field[k]` an array's element k) to the other object, as the inspector does for an object whose name is not the
        /// field's; for a field of an enum, number or string the right side is the value the inspector sets
        /// (e.g. `Cell.mItem.UnitType = Change`); `= none` leaves the component's field empty (e.g. a toggle's m_Group: in no group).
        static GameObject LoadPrefab(string name, string text)
        {
            var go = new GameObject(name, true, true);
            var wires = new List<string[]>();
            var refs = new List<string[]>();
            foreach (string raw in text.Split('\n'))
            {
                string line = raw.Trim();
                if (line.Length == 0 || line.StartsWith("#") || line.StartsWith("//")) continue;
                int arrow = line.IndexOf("=>"), eq = line.IndexOf(" = ");
                if (arrow >= 0)
                {
                    wires.Add(new[] { line.Substring(0, arrow).Trim(), line.Substring(arrow + 2).Trim() });
                    continue;
                }
                if (eq >= 0)
                {
                    refs.Add(new[] { line.Substring(0, eq).Trim(), line.Substring(eq + 3).Trim() });
                    continue;
                }
                GameObject target = go;
                int colon = line.IndexOf(':');
                if (colon >= 0)
                {
                    target = Child(go, line.Substring(0, colon).Trim());
                    line = line.Substring(colon + 1);
                }
                foreach (string type in line.Split(' ', StringSplitOptions.RemoveEmptyEntries))
                {
                    Type t = ResolveType(type);
                    if (t == null) Debug.LogWarning("Prefab '" + name + "': no component type '" + type + "'");
                    else target.AddComponent(t);
                }
            }
            foreach (string[] w in wires) Wire(name, go, w[0], w[1]);
            foreach (string[] r in refs) Refer(name, go, r[0], r[1]);
            foreach (GameObject g in go.Walk(true))
            {
                g.m_Placeholder = true;
                // A ScrollRect's child is its content, which starts at the view's top-left as the editor's Scroll View lays
                // it out (anchors and pivot at (0, 1)): a list sized to its rows ends, for the ScrollRect, at its last row.
                if (g.transform.m_Parent is RectTransform p && p.m_GameObject.FindComponent(typeof(UI.ScrollRect)) != null && g.transform is RectTransform rt)
                {
                    rt.m_AnchorMin = rt.m_AnchorMax = rt.m_Pivot = new Vector2(0f, 1f);
                    rt.anchoredPosition = Vector2.zero;
                }
            }
            return go;
        }

        /// The first line that is not a comment names the type; a line `field: name name ...` fills an array of engine
        /// objects (sprites, meshes, textures...) with blank ones of those names, as the asset's references would,
        /// or an array of values (bool, int, float, string, Vector3 `x,y,z`) with those values;
        /// `field: name [Component ...]` sets a single object field (a GameObject gets those components; an animator
        /// controller `field: name clip clip ...` gets blank clips of those names).
        static Object LoadScriptable(string name, string text)
        {
            ScriptableObject so = null;
            foreach (string raw in text.Split('\n'))
            {
                string line = raw.Trim();
                if (line.Length == 0 || line.StartsWith("#") || line.StartsWith("//")) continue;
                int colon = line.IndexOf(':');
                if (so == null)
                {
                    Type t = ResolveType(line);
                    if (t == null || !typeof(ScriptableObject).IsAssignableFrom(t)) { Debug.LogWarning("Asset '" + name + "': no ScriptableObject type '" + line + "'"); return null; }
                    so = ScriptableObject.CreateInstance(t);
                    Cloner.InitSerialized(so);
                    so.name = name;
                    continue;
                }
                var f = colon < 0 ? null : Cloner.SerializedFields(so.GetType()).Find(x => x.Name == line.Substring(0, colon).Trim());
                string[] names = line.Substring(colon + 1).Split(' ', StringSplitOptions.RemoveEmptyEntries);
                if (f != null && typeof(Object).IsAssignableFrom(f.FieldType) && names.Length > 0)
                {
                    f.SetValue(so, Blank(name, f.FieldType, names[0], names));   // one object: `field: name [Component ...]`
                    continue;
                }
                Type et = f?.FieldType.GetElementType();
                if (et != null && f.FieldType.IsArray && Value(names.Length > 0 ? names[0] : "", et) != null)
                {
                    f.SetValue(so, Values(names, et));   // values: `field: true false`, `field: 0,-0.5,0 45,1,45`
                    continue;
                }
                if (et == null || !f.FieldType.IsArray || !typeof(Object).IsAssignableFrom(et)) { Debug.LogWarning("Asset '" + name + "': no array of objects '" + line + "'"); continue; }
                var a = Array.CreateInstance(et, names.Length);
                for (int i = 0; i < names.Length; i++) a.SetValue(Blank(name, et, names[i], null), i);
                f.SetValue(so, a);
            }
            return so;
        }

        /// An array of plain values, one a word (a Vector3 is `x,y,z`).
        static Array Values(string[] words, Type t)
        {
            var a = Array.CreateInstance(t, words.Length);
            for (int i = 0; i < words.Length; i++) a.SetValue(Value(words[i], t), i);
            return a;
        }

        static object Value(string word, Type t)
        {
            var inv = System.Globalization.CultureInfo.InvariantCulture;
            if (t == typeof(bool)) return bool.TryParse(word, out bool b) ? b : (object)null;
            if (t == typeof(string)) return word;
            if (t == typeof(float)) return float.TryParse(word, System.Globalization.NumberStyles.Float, inv, out float v) ? v : (object)null;
            if (t == typeof(int)) return int.TryParse(word, out int n) ? n : (object)null;
            if (t != typeof(Vector3)) return null;
            string[] c = word.Split(',');
            float x = 0f, y = 0f, z = 0f;
            bool ok = c.Length == 3 && float.TryParse(c[0], System.Globalization.NumberStyles.Float, inv, out x)
                && float.TryParse(c[1], System.Globalization.NumberStyles.Float, inv, out y) && float.TryParse(c[2], System.Globalization.NumberStyles.Float, inv, out z);
            return ok ? new Vector3(x, y, z) : (object)null;
        }

        /// A blank engine object of that type and name, as an asset's reference would give; a GameObject is a prefab
        /// template carrying the components named after its name (e.g. an effect's ParticleSystem).
        static Object Blank(string asset, Type t, string name, string[] parts)
        {
            if (t == typeof(GameObject))
            {
                var go = new GameObject(name, true);
                for (int i = 1; parts != null && i < parts.Length; i++)
                {
                    Type c = ResolveType(parts[i]);
                    if (c == null) Debug.LogWarning("Asset '" + asset + "': no component type '" + parts[i] + "'");
                    else go.AddComponent(c);
                }
                return go;
            }
            var o = t == typeof(Sprite) ? Sprite.Create(new Texture2D(0, 0) { name = name }, new Rect(0, 0, 0, 0), new Vector2(0.5f, 0.5f))
                : t == typeof(Texture2D) || t == typeof(Texture) ? new Texture2D(0, 0) : (Object)Activator.CreateInstance(t, true);
            o.name = name;
            if (o is RuntimeAnimatorController rc && parts != null)
            {
                rc.m_Clips = new AnimationClip[parts.Length - 1];
                for (int i = 1; i < parts.Length; i++) rc.m_Clips[i - 1] = new AnimationClip { name = parts[i] };
            }
            return o;
        }

        /// A PCM WAV file: channels at byte 22, rate at 24, bits per sample at 34, the data chunk's size at 40.
        static Object LoadWav(string name, byte[] d)
        {
            if (d.Length < 44) { Debug.LogWarning("Audio '" + name + "': not a WAV file"); return null; }
            int channels = BitConverter.ToInt16(d, 22), rate = BitConverter.ToInt32(d, 24), bytes = Math.Max(1, BitConverter.ToInt16(d, 34) / 8);
            return AudioClip.Create(name, BitConverter.ToInt32(d, 40) / (bytes * Math.Max(1, channels)), channels, rate, false);
        }

        static void Wire(string name, GameObject root, string from, string to)
        {
            string arg = null;
            int open = to.IndexOf('(');
            if (open > 0 && to.EndsWith(")"))
            {
                arg = to.Substring(open + 1, to.Length - open - 2).Trim();
                to = to.Substring(0, open).Trim();
            }
            int dot = from.LastIndexOf('.'), call = to.LastIndexOf('.');
            int slash = call < 0 ? -1 : to.LastIndexOf('/', call);
            string field = from.Substring(dot + 1);
            Events.UnityEventBase ev = null;
            if (dot > 0)
                foreach (Component c in Child(root, from.Substring(0, dot)).m_Components)
                {
                    object v = c.GetType().GetProperty(field)?.GetValue(c) ?? c.GetType().GetField(field)?.GetValue(c);
                    if ((ev = v as Events.UnityEventBase) != null) break;
                }
            Type t = call < 0 ? null : ResolveType(to.Substring(slash + 1, call - slash - 1));
            Component target = t == null ? null : Child(root, slash < 0 ? "" : to.Substring(0, slash)).FindComponent(t);
            string method = to.Substring(call + 1);
            object constant = arg == null || target == null ? null : Argument(root, target.GetType(), method, arg);
            if (ev == null || target == null || arg != null && constant == null) Debug.LogWarning("Prefab '" + name + "': cannot wire '" + from + " => " + to + "'");
            else ev.AddPersistentCall(target, method, constant);
        }

        /// The constant `(arg)` of a wired call as the method's one parameter takes it: a number, true/false, "text", or the
        /// path of an object of the prefab (the object, or its component of the parameter's type); null if no method takes it.
        static object Argument(GameObject root, Type type, string method, string arg)
        {
            var ps = new List<Type>();
            for (Type t = type; t != null; t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == method && m.GetParameters().Length == 1) ps.Add(m.GetParameters()[0].ParameterType);
            ps.Sort((a, b) => typeof(Object).IsAssignableFrom(a).CompareTo(typeof(Object).IsAssignableFrom(b)));   // constants before paths
            bool quoted = arg.Length >= 2 && arg.StartsWith("\"") && arg.EndsWith("\"");
            foreach (Type p in ps)
            {
                if (p == typeof(string)) return quoted ? arg.Substring(1, arg.Length - 2) : arg;
                if (quoted) continue;
                if (p == typeof(int) && int.TryParse(arg, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i)) return i;
                if (p == typeof(float) && float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out float f)) return f;
                if (p == typeof(bool) && bool.TryParse(arg, out bool b)) return b;
                if (p == typeof(GameObject)) return Child(root, arg);
                if (p == typeof(Transform)) return Child(root, arg).transform;
                if (typeof(Component).IsAssignableFrom(p)) return Child(root, arg).FindComponent(p);
            }
            return null;
        }

        static void Refer(string name, GameObject root, string from, string to)
        {
            string[] fields = from.Split('.');
            foreach (Component c in Child(root, fields[0]).m_Components)
                if (to == "none" ? LeaveEmpty(c, fields) : SetRef(c, fields, 1, root, to)) return;
            Debug.LogWarning("Prefab '" + name + "': cannot link '" + from + " = " + to + "'");
        }

        // `field = none`: the component's own field stays empty, as the inspector's None (no object of its name, no blank one).
        static bool LeaveEmpty(Component c, string[] fields)
        {
            if (fields.Length != 2 || Cloner.SerializedFields(c.GetType()).Find(f => f.Name == fields[1]) == null) return false;
            (c.m_LeftEmpty ??= new List<string>()).Add(fields[1]);
            return true;
        }

        // Sets fields[i] of target (through struct/class fields and `name[k]` array elements down to the last name) to the
        // object at path to as its type, or, for a field of an enum, number or string (set in the inspector as a value), to
        // the value to names.
        static bool SetRef(object target, string[] fields, int i, GameObject root, string to)
        {
            string fieldName = i < fields.Length ? fields[i] : null;
            int at = -1, open = fieldName == null ? -1 : fieldName.IndexOf('[');
            if (open > 0 && fieldName.EndsWith("]"))
            {
                if (!int.TryParse(fieldName.Substring(open + 1, fieldName.Length - open - 2), out at) || at < 0) return false;
                fieldName = fieldName.Substring(0, open);
            }
            FieldInfo f = fieldName != null ? target.GetType().GetField(fieldName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) : null;
            if (f == null || at >= 0 && !f.FieldType.IsArray) return false;
            Type t = at >= 0 ? f.FieldType.GetElementType() : f.FieldType;
            Array array = null;
            if (at >= 0)
            {
                array = (Array)f.GetValue(target);
                if (array == null || array.Length <= at)
                {
                    Array longer = Array.CreateInstance(t, at + 1);
                    array?.CopyTo(longer, 0);
                    array = longer;
                }
            }
            object value;
            if (i == fields.Length - 1)
            {
                if (t.IsEnum) value = Enum.TryParse(t, to, true, out object e) ? e : null;
                else if (t.IsPrimitive || t == typeof(string)) value = Convert.ChangeType(to, t, CultureInfo.InvariantCulture);
                else
                {
                    GameObject other = Child(root, to);
                    value = t == typeof(GameObject) ? other : t == typeof(Transform) ? other.transform : typeof(Component).IsAssignableFrom(t) ? other.FindComponent(t) : null;
                }
                if (value == null) return false;
            }
            else
            {
                value = (array != null ? array.GetValue(at) : f.GetValue(target)) ?? Activator.CreateInstance(t, true);
                if (!SetRef(value, fields, i + 1, root, to)) return false;
            }
            if (array != null) { array.SetValue(value, at); value = array; }
            f.SetValue(target, value);   // a struct is a copy: put it back
            return true;
        }

        static GameObject Child(GameObject root, string path)
        {
            bool inactive = path.EndsWith("!");
            Transform cur = root.transform;
            foreach (string part in path.TrimEnd('!').Split('/', StringSplitOptions.RemoveEmptyEntries))
            {
                if (part == ".") continue;   // `.` alone: the root
                Transform next = cur.FindExisting(part);
                if (next == null)
                {
                    next = new GameObject(part, true, true).transform;
                    next.m_Parent = cur;
                    cur.m_Children.Add(next);
                }
                cur = next;
            }
            if (inactive) cur.m_GameObject.m_ActiveSelf = false;
            return cur.m_GameObject;
        }

        /// A type by full or simple name across the loaded assemblies (the game's first, then the engine's).
        public static Type ResolveType(string name)
        {
            lock (s_Types)
            {
                if (s_Types.TryGetValue(name, out Type t)) return t;
                Type bySimple = null, engineSimple = null;
                foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
                {
                    if (a.IsDynamic) continue;
                    t = a.GetType(name, false);
                    if (t != null) break;
                    string an = a.GetName().Name;
                    if (an.StartsWith("System") || an.StartsWith("Microsoft") || an == "mscorlib" || an == "netstandard") continue;
                    Type[] types;
                    try { types = a.GetTypes(); } catch (ReflectionTypeLoadException e) { types = Array.FindAll(e.Types, x => x != null); }
                    foreach (Type x in types)
                        if (x.Name == name && typeof(Component).IsAssignableFrom(x) || x.Name == name && typeof(ScriptableObject).IsAssignableFrom(x))
                        {
                            if (a == typeof(Object).Assembly) engineSimple ??= x; else bySimple ??= x;
                        }
                }
                t ??= bySimple ?? engineSimple;
                if (t != null) s_Types[name] = t;
                return t;
            }
        }

        public static string DecodeText(byte[] b)
        {
            if (b == null) return "";
            int skip = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
            return Encoding.UTF8.GetString(b, skip, b.Length - skip);
        }
    }
}
