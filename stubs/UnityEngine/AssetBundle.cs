// Part of the engine stand-in for Unity: stands in for AssetBundle, AssetBundleManifest and Hash128. A ".unity3d"
// bundle is a zip file whose entries are the assets: data entries load as TextAssets, prefabs in the text form of
// Resources/ (a comment-only one blank), other art as blank placeholders,
// and the entry "AssetBundleManifest" (one bundle name per line, optionally "name<TAB>hash<TAB>dep1,dep2") as the
// manifest.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    [Serializable]
    public struct Hash128 : IEquatable<Hash128>
    {
        uint m_U0, m_U1, m_U2, m_U3;
        public Hash128(uint u32_0, uint u32_1, uint u32_2, uint u32_3) { m_U0 = u32_0; m_U1 = u32_1; m_U2 = u32_2; m_U3 = u32_3; }
        public static Hash128 Parse(string hashString)
        {
            string h = (hashString ?? "").Trim();
            if (h.Length > 32) h = h.Substring(0, 32);
            h = h.PadLeft(32, '0');
            uint[] u = new uint[4];
            for (int i = 0; i < 4; i++)
                if (!uint.TryParse(h.Substring(i * 8, 8), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out u[i])) return new Hash128();
            return new Hash128(u[0], u[1], u[2], u[3]);
        }
        internal static Hash128 Of(string text)
        {
            byte[] b = MD5.HashData(Encoding.UTF8.GetBytes(text));
            return new Hash128(BitConverter.ToUInt32(b, 0), BitConverter.ToUInt32(b, 4), BitConverter.ToUInt32(b, 8), BitConverter.ToUInt32(b, 12));
        }
        public override string ToString() { return m_U0.ToString("x8") + m_U1.ToString("x8") + m_U2.ToString("x8") + m_U3.ToString("x8"); }
        public bool Equals(Hash128 o) { return m_U0 == o.m_U0 && m_U1 == o.m_U1 && m_U2 == o.m_U2 && m_U3 == o.m_U3; }
        public override bool Equals(object o) { return o is Hash128 && Equals((Hash128)o); }
        public override int GetHashCode() { return (int)(m_U0 ^ m_U1 ^ m_U2 ^ m_U3); }
        public static bool operator ==(Hash128 a, Hash128 b) { return a.Equals(b); }
        public static bool operator !=(Hash128 a, Hash128 b) { return !a.Equals(b); }
    }

    public class AssetBundleManifest : Object
    {
        readonly List<string> m_Names = new List<string>();
        readonly Dictionary<string, Hash128> m_Hashes = new Dictionary<string, Hash128>(StringComparer.OrdinalIgnoreCase);
        readonly Dictionary<string, string[]> m_Deps = new Dictionary<string, string[]>(StringComparer.OrdinalIgnoreCase);

        internal AssetBundleManifest(string text)
        {
            name = "AssetBundleManifest";
            foreach (string raw in (text ?? "").Replace("\r", "").Split('\n'))
            {
                if (raw.Trim().Length == 0) continue;
                string[] p = raw.Split('\t');
                string n = p[0].Trim();
                if (m_Hashes.ContainsKey(n)) continue;
                m_Names.Add(n);
                m_Hashes[n] = p.Length > 1 && p[1].Trim().Length > 0 ? Hash128.Parse(p[1]) : Hash128.Of(n);
                m_Deps[n] = p.Length > 2 ? p[2].Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries) : new string[0];
            }
        }
    }

    public class AssetBundleRequest : AsyncOperation
    {
        internal Object[] m_Assets = new Object[0];
        public Object asset { get { return m_Assets.Length > 0 ? m_Assets[0] : null; } }
    }

    public class AssetBundleCreateRequest : AsyncOperation
    {
        internal AssetBundle m_Bundle;
        public AssetBundle assetBundle { get { return m_Bundle; } }
    }

    public class AssetBundle : Object
    {
        static readonly List<AssetBundle> s_Loaded = new List<AssetBundle>();
        readonly List<string> m_Entries = new List<string>();                 // entry paths as stored
        readonly Dictionary<string, byte[]> m_Data = new Dictionary<string, byte[]>(StringComparer.OrdinalIgnoreCase);
        readonly Dictionary<string, Object> m_Objects = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
        bool m_Unloaded;

        AssetBundle() { }

        public static AssetBundle LoadFromFile(string path) { return LoadFromFile(path, 0, 0); }
        public static AssetBundle LoadFromFile(string path, uint crc) { return LoadFromFile(path, crc, 0); }
        /// <summary>
        /// The crc argument is never checked here. Unity fails the load when a nonzero crc does not
        /// match the bundle.
        /// </summary>
        public static AssetBundle LoadFromFile(string path, uint crc, ulong offset)
        {
            if (!File.Exists(path)) { Debug.LogError("Unable to open archive file: " + path); return null; }
            byte[] data = File.ReadAllBytes(path);
            if (offset > 0) data = data.AsSpan((int)offset).ToArray();
            return Open(data, Path.GetFileName(path));
        }
        public static AssetBundle LoadFromMemory(byte[] binary) { return LoadFromMemory(binary, 0); }
        /// <summary>
        /// The crc is ignored here too. The empty name means a bundle loaded from memory is never
        /// refused as a duplicate by Open.
        /// </summary>
        public static AssetBundle LoadFromMemory(byte[] binary, uint crc) { return Open(binary, ""); }
        public static AssetBundleCreateRequest LoadFromFileAsync(string path) { return LoadFromFileAsync(path, 0); }
        public static AssetBundleCreateRequest LoadFromFileAsync(string path, uint crc)
        {
            // The bundle is loaded synchronously, and the request is already done when it is
            // returned. In Unity the load runs in the background and finishes on a later frame.
            AssetBundleCreateRequest r = new AssetBundleCreateRequest { m_Bundle = LoadFromFile(path, crc) };
            r.SetDone();
            return r;
        }
        public static AssetBundleCreateRequest LoadFromMemoryAsync(byte[] binary) { return LoadFromMemoryAsync(binary, 0); }
        public static AssetBundleCreateRequest LoadFromMemoryAsync(byte[] binary, uint crc)
        {
            AssetBundleCreateRequest r = new AssetBundleCreateRequest { m_Bundle = LoadFromMemory(binary, crc) };
            r.SetDone();
            return r;
        }

        // Opens zip bytes as a bundle; null (with Unity's error) when they are not a bundle or when a bundle
        // with the same name is already loaded.
        internal static AssetBundle Open(byte[] data, string bundleName)
        {
            if (data == null) { Debug.LogError("AssetBundle: no data"); return null; }
            if (!string.IsNullOrEmpty(bundleName))
                foreach (AssetBundle b in s_Loaded)
                    if (string.Equals(b.name, bundleName, StringComparison.OrdinalIgnoreCase))
                    {
                        Debug.LogError("The AssetBundle '" + bundleName + "' can't be loaded because another AssetBundle with the same files is already loaded.");
                        return null;
                    }
            AssetBundle bundle = new AssetBundle();
            bundle.name = bundleName ?? "";
            try
            {
                using (ZipArchive zip = new ZipArchive(new MemoryStream(data), ZipArchiveMode.Read))
                    foreach (ZipArchiveEntry e in zip.Entries)
                    {
                        if (e.FullName.EndsWith("/")) continue;
                        using (Stream s = e.Open())
                        using (MemoryStream ms = new MemoryStream())
                        {
                            s.CopyTo(ms);
                            string key = e.FullName.Replace('\\', '/');
                            if (bundle.m_Data.ContainsKey(key)) continue;
                            bundle.m_Entries.Add(key);
                            bundle.m_Data[key] = ms.ToArray();
                        }
                    }
            }
            catch (InvalidDataException)
            {
                Debug.LogError("Failed to decompress data for the AssetBundle '" + bundleName + "'.");
                return null;
            }
            s_Loaded.Add(bundle);
            return bundle;
        }

        public static void UnloadAllAssetBundles(bool unloadAllObjects)
        {
            foreach (AssetBundle b in s_Loaded.ToArray()) b.Unload(unloadAllObjects);
        }

        // An asset is found by its full entry path, its file name, or its file name without extension.
        string FindEntry(string assetName)
        {
            if (assetName == null) return null;
            string n = assetName.Replace('\\', '/');
            foreach (string e in m_Entries) if (string.Equals(e, n, StringComparison.OrdinalIgnoreCase)) return e;
            foreach (string e in m_Entries) if (string.Equals(Path.GetFileName(e), n, StringComparison.OrdinalIgnoreCase)) return e;
            foreach (string e in m_Entries) if (string.Equals(Path.GetFileNameWithoutExtension(e), n, StringComparison.OrdinalIgnoreCase)) return e;
            return null;
        }

        public bool Contains(string name) { return !m_Unloaded && FindEntry(name) != null; }

        public Object LoadAsset(string name) { return LoadAsset(name, typeof(Object)); }
        public T LoadAsset<T>(string name) where T : Object { return LoadAsset(name, typeof(T)) as T; }
        public Object LoadAsset(string name, Type type)
        {
            if (m_Unloaded) { Debug.LogError("AssetBundle '" + this.name + "' has been unloaded"); return null; }
            string entry = FindEntry(name);
            return entry == null ? null : Materialize(entry, type ?? typeof(Object));
        }
        public AssetBundleRequest LoadAssetAsync(string name) { return LoadAssetAsync(name, typeof(Object)); }
        public AssetBundleRequest LoadAssetAsync<T>(string name) { return LoadAssetAsync(name, typeof(T)); }
        public AssetBundleRequest LoadAssetAsync(string name, Type type)
        {
            Object o = LoadAsset(name, type);
            AssetBundleRequest r = new AssetBundleRequest { m_Assets = o == null ? new Object[0] : new[] { o } };
            // Already complete on return, as with the other async calls here, instead of finishing
            // later as in Unity.
            r.SetDone();
            return r;
        }
        public Object[] LoadAllAssets() { return LoadAllAssets(typeof(Object)); }
        public T[] LoadAllAssets<T>() where T : Object
        {
            List<T> r = new List<T>();
            foreach (Object o in LoadAllAssets(typeof(T))) r.Add((T)o);
            return r.ToArray();
        }
        public Object[] LoadAllAssets(Type type)
        {
            List<Object> r = new List<Object>();
            if (m_Unloaded) return r.ToArray();
            foreach (string e in m_Entries)
            {
                Object o = Materialize(e, type);
                if (o != null) r.Add(o);
            }
            return r.ToArray();
        }
        public AssetBundleRequest LoadAllAssetsAsync() { return LoadAllAssetsAsync(typeof(Object)); }
        public AssetBundleRequest LoadAllAssetsAsync(Type type)
        {
            AssetBundleRequest r = new AssetBundleRequest { m_Assets = LoadAllAssets(type) };
            r.SetDone();
            return r;
        }

        static readonly HashSet<string> s_TextExtensions = new HashSet<string>(StringComparer.OrdinalIgnoreCase) { "", ".bytes", ".txt", ".json", ".xml", ".csv" };

        // The object for an entry as the given type: the same instance on every load.
        Object Materialize(string entry, Type type)
        {
            string ext = Path.GetExtension(entry);
            string baseName = Path.GetFileNameWithoutExtension(entry);
            Type make;
            bool isManifest = string.Equals(baseName, "AssetBundleManifest", StringComparison.OrdinalIgnoreCase);
            if (isManifest && (type == typeof(AssetBundleManifest) || type == typeof(Object))) make = typeof(AssetBundleManifest);
            else if (type == typeof(AssetBundleManifest)) make = null;
            else if (Placeholders.IsArtType(type) || type == typeof(GameObject)) make = type;
            else if (Placeholders.TypeForExtension(ext) != null) make = Placeholders.TypeForExtension(ext);
            else if (s_TextExtensions.Contains(ext)) make = typeof(TextAsset);
            else make = null;
            if (make == null || !type.IsAssignableFrom(make)) return null;

            string key = entry + "|" + make.FullName;
            Object o;
            if (m_Objects.TryGetValue(key, out o) && o != null) return o;
            byte[] data = m_Data[entry];
            if (make == typeof(AssetBundleManifest)) o = new AssetBundleManifest(Encoding.UTF8.GetString(data));
            else if (make == typeof(TextAsset)) o = new TextAsset(baseName, data);
            // a prefab entry in the plain text form of Resources/ (its components); a comment-only one stays blank
            else if (make == typeof(GameObject) && string.Equals(ext, ".prefab", StringComparison.OrdinalIgnoreCase)) o = PrefabText.Parse(Encoding.UTF8.GetString(data), baseName, entry, null);
            else
            {
                o = Placeholders.Create(make, baseName);
                Texture2D tex = o as Texture2D;
                // Only the image size is read from PNG or JPEG bytes. No pixel data is kept.
                if (tex != null && data.Length > 0) tex.LoadImage(data);
            }
            m_Objects[key] = o;
            return o;
        }

        public void Unload(bool unloadAllLoadedObjects)
        {
            if (m_Unloaded) return;
            m_Unloaded = true;
            s_Loaded.Remove(this);
            if (unloadAllLoadedObjects)
                foreach (Object o in m_Objects.Values)
                {
                    if (o == null) continue;
                    GameObject go = o as GameObject ?? (o is Component ? ((Component)o).gameObject : null);
                    if (go != null) EngineHost.DestroyNow(go); else EngineHost.DestroyNow(o);
                }
            m_Objects.Clear();
            m_Data.Clear();
            m_Entries.Clear();
            m_Destroyed = true;
        }
    }
}
