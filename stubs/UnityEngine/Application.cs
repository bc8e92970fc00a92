// Part of the engine stand-in for Unity: stands in for Application (paths, platform, OpenURL, Quit), Debug
// (log to standard error plus a capture event) and PlayerPrefs (one file under persistentDataPath).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11,
        LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17,
    }

    public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian,
        Faroese, Finnish, French, German, Greek, Hebrew, Hugarian, Icelandic, Indonesian, Italian, Japanese, Korean,
        Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian,
        Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown,
        Hungarian = 18,
    }

    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        /// <summary>Raised for every Debug message (on the thread that logged it).</summary>
        public static event LogCallback logMessageReceived;
        public static event LogCallback logMessageReceivedThreaded;
        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            LogCallback a = logMessageReceived, b = logMessageReceivedThreaded;
            if (a != null) a(condition, stackTrace, type);
            if (b != null) b(condition, stackTrace, type);
        }

        public static string persistentDataPath { get { return EngineHost.PersistentDataPath; } }
        public static string dataPath { get { return EngineHost.DataPath; } }
        public static string streamingAssetsPath { get { return EngineHost.StreamingAssetsPath; } }
        public static RuntimePlatform platform { get { return EngineHost.Platform; } }
        /// <summary>
        /// Always false here. In Unity this is true when the game runs inside the editor.
        /// </summary>
        public static bool isEditor { get { return false; } }
        /// <summary>
        /// Always true here. In Unity the editor reports false outside play mode.
        /// </summary>
        public static bool isPlaying { get { return true; } }
        public static string version { get { return EngineHost.AppVersion; } }
        /// <summary>
        /// A fixed name here, whereas Unity returns the product name from the player settings.
        /// </summary>
        public static string productName { get { return "Game"; } }
        public static int targetFrameRate { get; set; } = -1;
        public static NetworkReachability internetReachability { get { return EngineHost.Reachability; } }

        /// <summary>No browser here: the URL is logged and kept in EngineHost.OpenedUrls.</summary>
        public static void OpenURL(string url)
        {
            EngineHost.OpenedUrls.Add(url);
            Debug.Log("Application.OpenURL: " + url);
        }
        /// <summary>
        /// Only sets the flag for the host to read. In Unity a built player shuts down.
        /// </summary>
        public static void Quit() { EngineHost.QuitRequested = true; }
    }

    public static class Debug
    {
        static readonly object s_Lock = new object();

        static void Write(LogType type, object message, Object context, string stack)
        {
            string text = message == null ? "Null" : message.ToString();
            // Plain Log messages go to standard error only when EngineHost.LogToConsole is set.
            // Warnings, errors, asserts and exceptions always do, and every message still reaches
            // the capture events.
            if (EngineHost.LogToConsole || type != LogType.Log)
            {
                string prefix = type == LogType.Log ? "[Log] " : type == LogType.Warning ? "[Warning] " : type == LogType.Exception ? "[Exception] " : type == LogType.Assert ? "[Assert] " : "[Error] ";
                lock (s_Lock) Console.Error.WriteLine(prefix + text + (stack != null ? "\n" + stack : ""));
            }
            Application.RaiseLog(text, stack ?? "", type);
        }

        public static void Log(object message) { Write(LogType.Log, message, null, null); }
        public static void Log(object message, Object context) { Write(LogType.Log, message, context, null); }
        public static void LogWarning(object message) { Write(LogType.Warning, message, null, null); }
        public static void LogWarning(object message, Object context) { Write(LogType.Warning, message, context, null); }
        public static void LogError(object message) { Write(LogType.Error, message, null, null); }
        public static void LogError(object message, Object context) { Write(LogType.Error, message, context, null); }
        public static void LogWarningFormat(string format, params object[] args) { Write(LogType.Warning, string.Format(format, args), null, null); }
        public static void LogWarningFormat(Object context, string format, params object[] args) { Write(LogType.Warning, string.Format(format, args), context, null); }
        public static void LogException(Exception exception) { LogException(exception, null); }
        public static void LogException(Exception exception, Object context)
        {
            Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, context, exception.StackTrace);
        }
        public static void Assert(bool condition) { if (!condition) Write(LogType.Assert, "Assertion failed", null, null); }
        public static void Assert(bool condition, object message) { if (!condition) Write(LogType.Assert, message, null, null); }
        public static void Assert(bool condition, string message) { if (!condition) Write(LogType.Assert, message, null, null); }
        /// <summary>
        /// Only logs a warning here, while Unity's Debug.Break pauses the editor.
        /// </summary>
        public static void Break() { Write(LogType.Warning, "Debug.Break()", null, null); }
    }

    // Stored as "type<TAB>key<TAB>value" lines (i int, f float, s string; tabs, newlines and backslashes
    // escaped) in persistentDataPath/PlayerPrefs.txt. Loaded on first use, written on every change and on Save.
    public static class PlayerPrefs
    {
        static Dictionary<string, object> s_Values;
        static string s_File;
        static readonly object s_Lock = new object();

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

        internal static void Unload() { lock (s_Lock) { s_Values = null; s_File = null; } }

        static Dictionary<string, object> Values
        {
            get
            {
                string file = FilePath;
                if (s_Values != null && s_File == file) return s_Values;
                s_File = file;
                s_Values = new Dictionary<string, object>();
                if (File.Exists(file))
                {
                    foreach (string line in File.ReadAllLines(file, Encoding.UTF8))
                    {
                        string[] p = line.Split('\t');
                        if (p.Length != 3) continue;
                        string key = Unescape(p[1]), val = Unescape(p[2]);
                        if (p[0] == "i") { int i; if (int.TryParse(val, NumberStyles.Integer, CultureInfo.InvariantCulture, out i)) s_Values[key] = i; }
                        else if (p[0] == "f") { float f; if (float.TryParse(val, NumberStyles.Float, CultureInfo.InvariantCulture, out f)) s_Values[key] = f; }
                        else s_Values[key] = val;
                    }
                }
                return s_Values;
            }
        }
        static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }
        static string Unescape(string s)
        {
            StringBuilder sb = new StringBuilder(s.Length);
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] != '\\' || i + 1 == s.Length) { sb.Append(s[i]); continue; }
                char c = s[++i];
                sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
            }
            return sb.ToString();
        }
        static void Write()
        {
            StringBuilder sb = new StringBuilder();
            foreach (KeyValuePair<string, object> kv in Values)
            {
                string t = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
                string v = kv.Value is float ? ((float)kv.Value).ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(kv.Value, CultureInfo.InvariantCulture);
                sb.Append(t).Append('\t').Append(Escape(kv.Key)).Append('\t').Append(Escape(v)).Append('\n');
            }
            File.WriteAllText(FilePath, sb.ToString(), Encoding.UTF8);
        }
        /// <summary>
        /// Each set rewrites the whole file at once, unlike Unity, which keeps changes in memory
        /// until Save or a normal quit.
        /// </summary>
        static void Set(string key, object value) { lock (s_Lock) { Values[key] = value; Write(); } }
        static T Get<T>(string key, T defaultValue)
        {
            lock (s_Lock)
            {
                object v;
                return Values.TryGetValue(key, out v) && v is T ? (T)v : defaultValue;
            }
        }

        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value ?? ""); }
        public static int GetInt(string key) { return Get(key, 0); }
        public static int GetInt(string key, int defaultValue) { return Get(key, defaultValue); }
        public static float GetFloat(string key) { return Get(key, 0f); }
        public static float GetFloat(string key, float defaultValue) { return Get(key, defaultValue); }
        public static string GetString(string key) { return Get(key, ""); }
        public static string GetString(string key, string defaultValue) { return Get(key, defaultValue); }
        public static void DeleteKey(string key) { lock (s_Lock) { if (Values.Remove(key)) Write(); } }
        public static void DeleteAll() { lock (s_Lock) { Values.Clear(); Write(); } }
        public static void Save() { lock (s_Lock) Write(); }
    }
}
