// Stand-in for the Unity engine: how an asset file becomes an engine object, by its file type.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
    /// .bytes .txt .json .xml .csv -> TextAsset; .prefab -> a template GameObject whose root carries the components
    /// the file names (one type name a line; `child/path: Types` lines add children); .png .jpg -> a blank Texture2D or Sprite of the picture's size.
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
            return ext == ".prefab" ? "prefab" : null;
        }

        /// Whether a file of this type can give an object of the wanted type.
        public static bool Fits(string ext, Type wanted)
        {
            switch (Kind(ext))
            {
                case "text": return wanted.IsAssignableFrom(typeof(TextAsset));
                case "prefab": return wanted.IsAssignableFrom(typeof(GameObject)) || typeof(Component).IsAssignableFrom(wanted);
                case "image": return wanted.IsAssignableFrom(typeof(Texture2D)) || wanted == typeof(Sprite);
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
        static GameObject LoadPrefab(string name, string text)
        {
            var go = new GameObject(name, true, true);
            foreach (string raw in text.Split('\n'))
            {
                string line = raw.Trim();
                if (line.Length == 0 || line.StartsWith("#") || line.StartsWith("//")) continue;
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
            foreach (GameObject g in go.Walk(true)) g.m_Placeholder = true;
            return go;
        }

        static GameObject Child(GameObject root, string path)
        {
            bool inactive = path.EndsWith("!");
            Transform cur = root.transform;
            foreach (string part in path.TrimEnd('!').Split('/', StringSplitOptions.RemoveEmptyEntries))
            {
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
