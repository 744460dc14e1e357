// Stand-in for the Unity engine: Resources - reads Assets/Resources/<path>.<ext>.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public sealed class ResourceRequest : AsyncOperation
    {
        internal Object m_Asset;
        public Object asset => m_Asset;
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> s_Loaded = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);

        static string Root => Path.Combine(Application.dataPath, "Resources");

        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
        public static Object Load(string path, Type systemTypeInstance)
        {
            string dir = Path.Combine(Root, Path.GetDirectoryName(path) ?? "");
            string file = Path.GetFileName(path);
            if (!Directory.Exists(dir)) return null;
            foreach (string f in Directory.GetFiles(dir))
            {
                if (!string.Equals(Path.GetFileNameWithoutExtension(f), file, StringComparison.OrdinalIgnoreCase)) continue;
                string ext = Path.GetExtension(f);
                if (!AssetFiles.Fits(ext, systemTypeInstance)) continue;
                string key = f + "|" + (systemTypeInstance == typeof(Sprite) ? "sprite" : "");
                if (!s_Loaded.TryGetValue(key, out Object o) || !Object.IsAlive(o))
                    s_Loaded[key] = o = AssetFiles.Make(file, ext, File.ReadAllBytes(f), systemTypeInstance);
                Object r = AssetFiles.As(o, systemTypeInstance);
                if (r != null) return r;
            }
            return null;
        }

        /// Unloads a non-object asset: the next Load reads the file again.
        public static void UnloadAsset(Object assetToUnload)
        {
            if (assetToUnload == null || assetToUnload is GameObject || assetToUnload is Component)
            {
                Debug.LogError("UnloadAsset may only be used on individual assets and can not be used on GameObject's / Components or AssetBundles");
                return;
            }
            foreach (var kv in new List<KeyValuePair<string, Object>>(s_Loaded))
                if (ReferenceEquals(kv.Value, assetToUnload)) s_Loaded.Remove(kv.Key);
        }
        /// Loaded assets nothing references are freed by the garbage collector.
        public static AsyncOperation UnloadUnusedAssets()
        {
            GC.Collect();
            // The operation returned here already reports done, while Unity's unload of unused
            // assets finishes over later frames.
            return new AsyncOperation();
        }
        public static Object GetBuiltinResource(Type type, string path)
        {
            // Each call makes a new blank instance of the type, named after the path, whereas
            // Unity returns its one shared built-in asset for that path.
            var o = (Object)Activator.CreateInstance(type, true);
            o.name = Path.GetFileNameWithoutExtension(path);
            return o;
        }
    }
}
