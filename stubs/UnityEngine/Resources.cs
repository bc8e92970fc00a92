// Part of the engine stand-in for Unity: stands in for Resources (reads the repo's Resources/ folder: .prefab text
// files become prefab templates, .txt/.bytes become TextAssets), TextAsset, ScriptableObject and the blank
// placeholders that stand for art (textures, sprites, sounds, materials, atlases, effect and model prefabs).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity's Resources, TextAsset and ScriptableObject over a folder on disk. Load reads
    /// a path's .prefab file, parsed by PrefabText into a template GameObject, or a text-like file
    /// read as a TextAsset. It caches both per path, and also caches the paths found missing.
    /// Otherwise it falls back to Placeholders for art.
    /// </summary>
    public class TextAsset : Object
    {
        byte[] m_Bytes;
        public TextAsset() : this("") { }
        public TextAsset(string text) { m_Bytes = Encoding.UTF8.GetBytes(text ?? ""); }
        internal TextAsset(string name, byte[] bytes) { this.name = name; m_Bytes = bytes ?? new byte[0]; }
        public byte[] bytes { get { return m_Bytes; } }
        public string text
        {
            get
            {
                int skip = m_Bytes.Length >= 3 && m_Bytes[0] == 0xEF && m_Bytes[1] == 0xBB && m_Bytes[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(m_Bytes, skip, m_Bytes.Length - skip);
            }
        }
        public override string ToString() { return text; }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
        public static ScriptableObject CreateInstance(Type type)
        {
            ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.name = "";
            return so;
        }
    }

    public static class Resources
    {
        static string s_Root;
        static bool s_RootSearched;
        static readonly Dictionary<string, Object> s_Files = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
        static readonly Dictionary<string, Object> s_Placeholders = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
        static readonly HashSet<string> s_Missing = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        static readonly string[] s_TextExtensions = { ".txt", ".bytes", ".json", ".xml", ".csv", ".html", ".htm", ".yaml", ".fnt" };

        // GAME_RESOURCES, else the first folder named "Resources" found walking up from the program's folder
        // and then from the current directory.
        internal static string Root
        {
            get
            {
                if (s_Root != null || s_RootSearched) return s_Root;
                s_RootSearched = true;
                string env = Environment.GetEnvironmentVariable("GAME_RESOURCES");
                if (!string.IsNullOrEmpty(env) && Directory.Exists(env)) return s_Root = Path.GetFullPath(env);
                foreach (string start in new[] { AppContext.BaseDirectory, Directory.GetCurrentDirectory() })
                    for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
                    {
                        string c = Path.Combine(d.FullName, "Resources");
                        if (Directory.Exists(c)) return s_Root = c;
                    }
                Debug.LogWarning("No Resources folder found (set GAME_RESOURCES)");
                return null;
            }
        }
        internal static void SetRoot(string root) { s_Root = root; s_RootSearched = root == null ? false : true; ClearCache(); }

        internal static void ClearCache()
        {
            s_Files.Clear();
            s_Placeholders.Clear();
            s_Missing.Clear();
        }

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
        public static Object Load(string path, Type systemTypeInstance)
        {
            if (string.IsNullOrEmpty(path)) return null;
            Type type = systemTypeInstance ?? typeof(Object);
            path = path.Replace('\\', '/').Trim('/');
            Object raw = LoadFile(path);
            if (raw != null)
            {
                if (type.IsInstanceOfType(raw)) return raw;
                GameObject g = raw as GameObject;
                if (g != null && typeof(Component).IsAssignableFrom(type)) return g.GetComponent(type);
                return null;
            }
            // Unlike Unity, whose Load gives null when no asset exists at the path, this stub
            // returns a blank placeholder when no prefab or text file is found and either the
            // asked type is an art type, or it is Object or GameObject and the path matches an art
            // rule. For example, Load("Sounds/hit") gives an AudioClip. One placeholder is kept
            // per path and type.
            Type art = Placeholders.TypeForMissing(path, type);
            if (art == null) return null;
            string key = path + "|" + art.FullName;
            Object ph;
            if (!s_Placeholders.TryGetValue(key, out ph) || ph == null)
            {
                ph = Placeholders.Create(art, Path.GetFileName(path));
                s_Placeholders[key] = ph;
            }
            return ph;
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            List<T> r = new List<T>();
            foreach (Object o in LoadAll(path, typeof(T))) r.Add((T)o);
            return r.ToArray();
        }
        public static Object[] LoadAll(string path) { return LoadAll(path, typeof(Object)); }
        /// <summary>
        /// Unity's LoadAll given a single asset's path returns that file's assets; here only a
        /// folder is searched, so such a path gives an empty array. Each name without extension
        /// goes once through Load.
        /// </summary>
        public static Object[] LoadAll(string path, Type type)
        {
            List<Object> r = new List<Object>();
            string root = Root;
            if (root == null) return r.ToArray();
            string dir = Path.Combine(root, (path ?? "").Replace('\\', '/').Trim('/'));
            if (!Directory.Exists(dir)) return r.ToArray();
            HashSet<string> seen = new HashSet<string>();
            foreach (string f in Directory.GetFiles(dir, "*", SearchOption.AllDirectories))
            {
                string rel = Path.GetRelativePath(root, f).Replace('\\', '/');
                string noExt = rel.Substring(0, rel.Length - Path.GetExtension(rel).Length);
                if (!seen.Add(noExt)) continue;
                Object o = Load(noExt, type);
                if (o != null) r.Add(o);
            }
            return r.ToArray();
        }

        /// <summary>
        /// Unlike Unity, which unloads assets nothing references, this only forgets destroyed
        /// placeholders and keeps every cached template and text asset.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets()
        {
            foreach (string k in new List<string>(s_Placeholders.Keys))
                if (s_Placeholders[k] == null) s_Placeholders.Remove(k);
            GC.Collect();
            return AsyncOperation.Done();
        }

        // The template or text asset stored at the path (cached), or null when there is no such file.
        static Object LoadFile(string path)
        {
            Object cached;
            if (s_Files.TryGetValue(path, out cached))
            {
                if (cached != null) return cached;
                s_Files.Remove(path);
            }
            if (s_Missing.Contains(path)) return null;
            string root = Root;
            if (root == null) return null;
            string file = FindFile(root, path + ".prefab");
            if (file != null)
            {
                string name = Path.GetFileName(path);
                GameObject template = PrefabText.Parse(File.ReadAllText(file, Encoding.UTF8), name, file, t => s_Files[path] = t);
                s_Files[path] = template;
                return template;
            }
            foreach (string ext in s_TextExtensions)
            {
                file = FindFile(root, path + ext);
                if (file == null) continue;
                TextAsset ta = new TextAsset(Path.GetFileName(path), File.ReadAllBytes(file));
                s_Files[path] = ta;
                return ta;
            }
            s_Missing.Add(path);
            return null;
        }

        // Unity's resource paths ignore case; the file system here may not.
        static string FindFile(string root, string rel)
        {
            string exact = Path.Combine(root, rel);
            if (File.Exists(exact)) return exact;
            string dir = root;
            string[] parts = rel.Split('/');
            for (int i = 0; i < parts.Length; i++)
            {
                string found = null;
                bool last = i == parts.Length - 1;
                if (!Directory.Exists(dir)) return null;
                foreach (string e in last ? Directory.GetFiles(dir) : Directory.GetDirectories(dir))
                    if (string.Equals(Path.GetFileName(e), parts[i], StringComparison.OrdinalIgnoreCase)) { found = e; break; }
                if (found == null) return null;
                dir = found;
            }
            return dir;
        }
    }

    // Blank stand-ins for art, made on demand and never stored as files.
    internal static class Placeholders
    {
        static readonly List<KeyValuePair<string, Type>> s_Rules = new List<KeyValuePair<string, Type>>
        {
            new KeyValuePair<string, Type>("Sounds/", typeof(AudioClip)),
            new KeyValuePair<string, Type>("Sound/", typeof(AudioClip)),
            new KeyValuePair<string, Type>("Altas/", typeof(GameObject)),
            new KeyValuePair<string, Type>("Atlas/", typeof(GameObject)),
            new KeyValuePair<string, Type>("Textures/", typeof(Texture2D)),
            new KeyValuePair<string, Type>("Texture/", typeof(Texture2D)),
            new KeyValuePair<string, Type>("Effect/", typeof(GameObject)),
            new KeyValuePair<string, Type>("Effects/", typeof(GameObject)),
            new KeyValuePair<string, Type>("Models/", typeof(GameObject)),
            new KeyValuePair<string, Type>("Model/", typeof(GameObject)),
            new KeyValuePair<string, Type>("FX_", typeof(GameObject)),
        };

        // Asset types that are art: asking for one always gets a placeholder when there is no file.
        internal static bool IsArtType(Type t)
        {
            return typeof(Texture).IsAssignableFrom(t) || typeof(Sprite).IsAssignableFrom(t) || typeof(AudioClip).IsAssignableFrom(t)
                || typeof(Material).IsAssignableFrom(t) || typeof(Shader).IsAssignableFrom(t) || typeof(Font).IsAssignableFrom(t)
                || typeof(AnimationClip).IsAssignableFrom(t) || typeof(RuntimeAnimatorController).IsAssignableFrom(t)
                || (typeof(Component).IsAssignableFrom(t) && t != typeof(Component) && IsStandInAssembly(t));
        }
        // Component types of the engine and NGUI stand-ins (atlases, fonts) come from art prefabs; a game
        // component type asked for at a path with no file is a missing prefab, not art.
        static bool IsStandInAssembly(Type t)
        {
            string a = t.Assembly.GetName().Name;
            return a == "UnityEngine" || a == "NGUI";
        }

        // The type to fake for a Resources path with no file, or null when the path is not art.
        internal static Type TypeForMissing(string path, Type asked)
        {
            if (asked == typeof(TextAsset)) return null;
            if (IsArtType(asked)) return asked;
            if (asked != typeof(Object) && asked != typeof(GameObject)) return null;
            string fileName = path.Substring(path.LastIndexOf('/') + 1);
            foreach (KeyValuePair<string, Type> r in s_Rules)
            {
                bool match = r.Key.EndsWith("/")
                    ? path.StartsWith(r.Key, StringComparison.OrdinalIgnoreCase) || path.IndexOf("/" + r.Key, StringComparison.OrdinalIgnoreCase) >= 0
                    : fileName.StartsWith(r.Key, StringComparison.OrdinalIgnoreCase);
                if (match) return asked.IsAssignableFrom(r.Value) ? r.Value : null;
            }
            return null;
        }

        // An art type for an asset file extension (bundle entries), or null.
        internal static Type TypeForExtension(string ext)
        {
            switch ((ext ?? "").ToLowerInvariant())
            {
                case ".png": case ".jpg": case ".jpeg": case ".tga": case ".psd": return typeof(Texture2D);
                case ".prefab": return typeof(GameObject);
                case ".mat": return typeof(Material);
                case ".wav": case ".ogg": case ".mp3": return typeof(AudioClip);
                case ".anim": return typeof(AnimationClip);
                case ".controller": return typeof(RuntimeAnimatorController);
                case ".shader": return typeof(Shader);
                case ".ttf": case ".otf": return typeof(Font);
                default: return null;
            }
        }

        /// <summary>A blank object of the type named after the asset. A component type comes on its own
        /// template GameObject (as an atlas or font prefab would).</summary>
        public static Object Create(Type type, string name)
        {
            if (type == typeof(Object) || type == typeof(GameObject)) return GameObject.CreateAsset(name);
            if (typeof(Component).IsAssignableFrom(type))
            {
                GameObject go = GameObject.CreateAsset(name);
                return go.AddComponentRaw(type.IsAbstract ? typeof(Transform) : type);
            }
            if (type == typeof(Texture) || type == typeof(Texture2D)) return new Texture2D(1, 1) { name = name };
            if (type == typeof(Sprite))
            {
                Sprite s = Sprite.Create(new Texture2D(1, 1) { name = name }, new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f));
                s.name = name;
                return s;
            }
            if (type == typeof(TextAsset)) return new TextAsset(name, new byte[0]);
            if (type == typeof(Shader)) return Shader.Find(name);
            Object o = typeof(ScriptableObject).IsAssignableFrom(type) ? ScriptableObject.CreateInstance(type) : (Object)Activator.CreateInstance(type, true);
            o.name = name;
            return o;
        }
    }
}
