// Stand-in for the Unity engine: AssetBundle - a zip archive whose entries are assets, found by asset name.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public sealed class AssetBundle : Object
    {
        // asset name (file name without extension, lower case) -> entries (extension, bytes)
        [NonSerialized] readonly Dictionary<string, List<(string ext, byte[] data)>> m_Entries = new Dictionary<string, List<(string, byte[])>>();
        [NonSerialized] readonly Dictionary<string, Object> m_Loaded = new Dictionary<string, Object>();

        AssetBundle() { }

        public static AssetBundle LoadFromMemory(byte[] binary)
        {
            var b = new AssetBundle();
            try
            {
                // Reads the bytes as a zip archive and keeps each file under its lower-case name
                // without extension, unlike Unity, which expects its own bundle format.
                using var zip = new ZipArchive(new MemoryStream(binary), ZipArchiveMode.Read);
                foreach (ZipArchiveEntry e in zip.Entries)
                {
                    if (e.FullName.EndsWith("/")) continue;
                    string key = Path.GetFileNameWithoutExtension(e.Name).ToLowerInvariant();
                    var ms = new MemoryStream();
                    using (Stream s = e.Open()) s.CopyTo(ms);
                    if (!b.m_Entries.TryGetValue(key, out var list)) b.m_Entries[key] = list = new List<(string, byte[])>();
                    list.Add((Path.GetExtension(e.Name), ms.ToArray()));
                }
            }
            catch (InvalidDataException)
            {
                Debug.LogError("AssetBundle: the data is not an asset bundle");
                return null;
            }
            return b;
        }

        static string Key(string name) => Path.GetFileNameWithoutExtension(name ?? "").ToLowerInvariant();


        public Object LoadAsset(string name) => LoadAsset(name, typeof(Object));
        public T LoadAsset<T>(string name) where T : Object => (T)LoadAsset(name, typeof(T));
        public Object LoadAsset(string name, Type type)
        {
            if (m_Destroyed) { Debug.LogError("AssetBundle: the bundle was unloaded"); return null; }
            if (!m_Entries.TryGetValue(Key(name), out var list)) return null;
            foreach (var (ext, data) in list)
            {
                if (!AssetFiles.Fits(ext, type)) continue;
                string cacheKey = Key(name) + ext + (type == typeof(Sprite) ? "|sprite" : "");
                if (!m_Loaded.TryGetValue(cacheKey, out Object o) || !IsAlive(o))
                    m_Loaded[cacheKey] = o = AssetFiles.Make(Path.GetFileNameWithoutExtension(name), ext, data, type);
                Object r = AssetFiles.As(o, type);
                if (r != null) return r;
            }
            return null;
        }
        public AssetBundleRequest LoadAssetAsync(string name) => LoadAssetAsync(name, typeof(Object));
        /// <summary>
        /// The load runs at once inside this call, so the request already holds its asset, unlike
        /// Unity, which loads in the background and fills asset later.
        /// </summary>
        public AssetBundleRequest LoadAssetAsync(string name, Type type) => new AssetBundleRequest { m_Asset = LoadAsset(name, type) };


        /// Frees the bundle; with true, the assets loaded from it go too.
        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects)
                foreach (Object o in m_Loaded.Values) if (IsAlive(o)) Lifecycle.DestroyNow(o);
            m_Loaded.Clear();
            m_Entries.Clear();
            m_Destroyed = true;
        }
    }

    public sealed class AssetBundleRequest : AsyncOperation
    {
        internal Object m_Asset;
        public Object asset => m_Asset;
    }
}
