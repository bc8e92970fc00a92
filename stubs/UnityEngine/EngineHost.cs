// Part of the engine stand-in for Unity: stands in for the Unity player loop. The host (start program or a test)
// drives frames through EngineHost; it also owns the scene registry, the lifecycle callbacks (Awake, OnEnable,
// Start, Update, LateUpdate, OnDisable, OnDestroy), end-of-frame destruction, injected input (keys, clicks, taps on
// the world, the app going to the background), settings and the text screen dump.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;

namespace UnityEngine
{
    public static class EngineHost
    {
        // ---------------- settings the host may change ----------------
        static string s_Persistent, s_Data, s_Streaming;
        static string BaseTemp { get { return Path.Combine(Path.GetTempPath(), "unity-standin"); } }
        static string Ensure(string p) { Directory.CreateDirectory(p); return p; }
        public static string PersistentDataPath { get { return Ensure(s_Persistent ?? Path.Combine(BaseTemp, "persistent")); } set { s_Persistent = value; PlayerPrefs.Unload(); } }
        public static string DataPath { get { return Ensure(s_Data ?? Path.Combine(BaseTemp, "data")); } set { s_Data = value; } }
        public static string StreamingAssetsPath { get { return s_Streaming ?? Path.Combine(DataPath, "StreamingAssets"); } set { s_Streaming = value; } }
        /// <summary>The Resources folder; null means GAME_RESOURCES or the first "Resources" folder found upwards.</summary>
        public static string ResourcesRoot { get { return Resources.Root; } set { Resources.SetRoot(value); } }
        public static RuntimePlatform Platform { get; set; } = RuntimePlatform.Android;
        public static SystemLanguage Language { get; set; } = SystemLanguage.English;
        public static NetworkReachability Reachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static string AppVersion { get; set; } = "1.0.0";
        /// <summary>Echo Debug.Log output to standard error (warnings and errors are always echoed).</summary>
        public static bool LogToConsole { get; set; } = true;
        /// <summary>Milliseconds RunUntil sleeps between frames so that background threads can make progress.</summary>
        public static int RunUntilSleepMs { get; set; } = 1;

        // ---------------- what happened, for a person or a test to read ----------------
        public static bool QuitRequested { get; set; }
        public static readonly List<string> OpenedUrls = new List<string>();
        /// <summary>Names of the clips AudioSources played, in order.</summary>
        public static readonly List<string> PlayedClips = new List<string>();

        /// <summary>Maps a host name (or "host:port") the game names to a loopback "ip[:port]"; consulted before
        /// GAME_HOST_MAP. A null address removes the mapping.</summary>
        public static void MapHost(string host, string loopbackAddress) { HostMap.Set(host, loopbackAddress); }

        /// <summary>Names the scene the host is building by hand (the first scene); destroys nothing.</summary>
        public static void SetSceneName(string name) { SceneManagement.SceneManager.SetActiveName(name); }

        // ---------------- the scene ----------------
        static readonly List<GameObject> s_Roots = new List<GameObject>();
        static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        static readonly List<MonoBehaviour> s_PendingStart = new List<MonoBehaviour>();
        static readonly List<Object> s_DestroyQueue = new List<Object>();
        static readonly List<KeyValuePair<Object, float>> s_TimedDestroys = new List<KeyValuePair<Object, float>>();
        static readonly List<AsyncOperation> s_Operations = new List<AsyncOperation>();
        static readonly ConcurrentQueue<Action> s_Posted = new ConcurrentQueue<Action>();
        static readonly ManualResetEventSlim s_BackgroundSignal = new ManualResetEventSlim(false);
        static int s_InFlight;
        static bool s_InFrame, s_QuitSent;

        internal static void AddRoot(GameObject go) { if (!s_Roots.Contains(go)) s_Roots.Add(go); }
        internal static void RemoveRoot(GameObject go) { s_Roots.Remove(go); }
        internal static GameObject[] RootsSnapshot() { return s_Roots.ToArray(); }

        // ---------------- lifecycle ----------------
        sealed class Callbacks
        {
            public MethodInfo Awake, OnEnable, Start, Update, LateUpdate, FixedUpdate, OnDisable, OnDestroy;
        }
        static readonly Dictionary<Type, Callbacks> s_Callbacks = new Dictionary<Type, Callbacks>();
        static Callbacks CallbacksOf(Type t)
        {
            Callbacks c;
            if (s_Callbacks.TryGetValue(t, out c)) return c;
            Func<string, MethodInfo> find = n =>
            {
                foreach (MethodInfo m in Messages.Candidates(t, n)) if (m.GetParameters().Length == 0) return m;
                return null;
            };
            c = new Callbacks
            {
                Awake = find("Awake"), OnEnable = find("OnEnable"), Start = find("Start"), Update = find("Update"),
                LateUpdate = find("LateUpdate"), FixedUpdate = find("FixedUpdate"), OnDisable = find("OnDisable"), OnDestroy = find("OnDestroy"),
            };
            s_Callbacks[t] = c;
            return c;
        }
        static Action Bind(MonoBehaviour mb, MethodInfo m)
        {
            if (m == null || m.ReturnType != typeof(void)) return null;
            return (Action)Delegate.CreateDelegate(typeof(Action), mb, m);
        }
        static void Call(MonoBehaviour mb, MethodInfo m)
        {
            if (m == null || mb.m_Destroyed) return;
            try
            {
                object r = m.Invoke(mb, null);
                System.Collections.IEnumerator e = r as System.Collections.IEnumerator;
                if (e != null && mb.gameObject.activeInHierarchy) mb.StartCoroutine(e);
            }
            catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException ?? ex, mb); }
        }

        internal static void OnComponentAdded(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null && c.gameObject.InScene) SyncBehaviour(mb, c.gameObject.activeInHierarchy);
        }
        internal static void OnEnabledChanged(Behaviour b)
        {
            MonoBehaviour mb = b as MonoBehaviour;
            if (mb != null && mb.gameObject != null && mb.gameObject.InScene && mb.m_Awoken) SyncBehaviour(mb, mb.gameObject.activeInHierarchy);
        }
        // Brings the callbacks of a whole subtree in line with its active state.
        internal static void SyncHierarchy(GameObject go)
        {
            if (!go.InScene) return;
            Transform p = go.transform.m_Parent;
            SyncRec(go, p == null || p.gameObject.activeInHierarchy);
        }
        static void SyncRec(GameObject go, bool parentActive)
        {
            if (go.m_Destroyed) return;
            bool active = parentActive && go.activeSelf;
            foreach (Component c in go.m_Components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null) SyncBehaviour(mb, active && go.activeInHierarchy);
            }
            bool childParentActive = go.activeInHierarchy;
            foreach (Transform child in go.transform.m_Children.ToArray()) SyncRec(child.gameObject, childParentActive);
        }
        static void SyncBehaviour(MonoBehaviour mb, bool goActive)
        {
            if (mb.m_Destroyed) return;
            if (goActive)
            {
                if (!mb.m_Awoken)
                {
                    mb.m_Awoken = true;
                    Callbacks cb = CallbacksOf(mb.GetType());
                    mb.m_Update = Bind(mb, cb.Update);
                    mb.m_LateUpdate = Bind(mb, cb.LateUpdate);
                    mb.m_FixedUpdate = Bind(mb, cb.FixedUpdate);
                    s_Behaviours.Add(mb);
                    Call(mb, cb.Awake);
                    if (mb.m_Destroyed || !mb.gameObject.activeInHierarchy) return;
                }
                if (mb.enabled && !mb.m_OnEnableCalled)
                {
                    mb.m_OnEnableCalled = true;
                    Call(mb, CallbacksOf(mb.GetType()).OnEnable);
                    if (!mb.m_Started && !mb.m_StartQueued) { mb.m_StartQueued = true; s_PendingStart.Add(mb); }
                }
                else if (!mb.enabled && mb.m_OnEnableCalled)
                {
                    mb.m_OnEnableCalled = false;
                    Call(mb, CallbacksOf(mb.GetType()).OnDisable);
                }
            }
            else
            {
                if (mb.m_OnEnableCalled)
                {
                    mb.m_OnEnableCalled = false;
                    Call(mb, CallbacksOf(mb.GetType()).OnDisable);
                }
                Coroutines.StopAllOf(mb);
            }
        }

        // A copy made by Instantiate joins the scene and gets its Awake/OnEnable now.
        internal static void ActivateClone(GameObject root)
        {
            foreach (GameObject g in root.Subtree(true)) g.m_Suspended = false;
            if (root.transform.m_Parent == null) AddRoot(root);
            SyncHierarchy(root);
        }

        // ---------------- destruction ----------------
        internal static void ScheduleDestroy(Object obj, float delay)
        {
            if (delay > 0f) s_TimedDestroys.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
            else if (!s_DestroyQueue.Contains(obj)) s_DestroyQueue.Add(obj);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.m_Destroyed) return;
            GameObject go = obj as GameObject;
            if (go != null) { DestroyGameObject(go); return; }
            if (obj is Transform) { Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead."); return; }
            Component c = obj as Component;
            if (c != null) { DestroyComponent(c); return; }
            obj.m_Destroyed = true;
        }

        static void DestroyGameObject(GameObject go)
        {
            List<GameObject> all = new List<GameObject>(go.Subtree(true));
            if (go.InScene)
            {
                foreach (GameObject g in all)
                    foreach (Component c in g.m_Components.ToArray())
                    {
                        MonoBehaviour mb = c as MonoBehaviour;
                        if (mb != null && mb.m_OnEnableCalled) { mb.m_OnEnableCalled = false; Call(mb, CallbacksOf(mb.GetType()).OnDisable); }
                    }
                foreach (GameObject g in all)
                    foreach (Component c in g.m_Components.ToArray())
                    {
                        MonoBehaviour mb = c as MonoBehaviour;
                        if (mb != null && mb.m_Awoken) Call(mb, CallbacksOf(mb.GetType()).OnDestroy);
                    }
            }
            Transform p = go.transform.m_Parent;
            if (p != null) p.m_Children.Remove(go.transform);
            else RemoveRoot(go);
            go.transform.m_Parent = null;
            foreach (GameObject g in all)
            {
                g.m_Destroyed = true;
                foreach (Component c in g.m_Components)
                {
                    c.m_Destroyed = true;
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (mb != null) { Coroutines.StopAllOf(mb); Invokes.Cancel(mb, null); }
                }
            }
        }

        static void DestroyComponent(Component c)
        {
            GameObject go = c.gameObject;
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null && go.InScene)
            {
                if (mb.m_OnEnableCalled) { mb.m_OnEnableCalled = false; Call(mb, CallbacksOf(mb.GetType()).OnDisable); }
                if (mb.m_Awoken) Call(mb, CallbacksOf(mb.GetType()).OnDestroy);
                Coroutines.StopAllOf(mb);
                Invokes.Cancel(mb, null);
            }
            go.m_Components.Remove(c);
            c.m_Destroyed = true;
        }

        static void ProcessDestroys()
        {
            for (int i = s_TimedDestroys.Count - 1; i >= 0; i--)
                if (Time.time >= s_TimedDestroys[i].Value)
                {
                    ScheduleDestroy(s_TimedDestroys[i].Key, 0f);
                    s_TimedDestroys.RemoveAt(i);
                }
            for (int guard = 0; s_DestroyQueue.Count > 0 && guard < 100; guard++)
            {
                Object[] batch = s_DestroyQueue.ToArray();
                s_DestroyQueue.Clear();
                foreach (Object o in batch) DestroyNow(o);
            }
        }

        // ---------------- background work ----------------
        /// <summary>Runs an action on the frame loop at the start of the next frame (callable from any thread).</summary>
        public static void Post(Action action) { s_Posted.Enqueue(action); s_BackgroundSignal.Set(); }
        internal static void TrackOperation(AsyncOperation op) { if (!s_Operations.Contains(op)) s_Operations.Add(op); }
        internal static void BackgroundStarted() { Interlocked.Increment(ref s_InFlight); }
        internal static void BackgroundFinished() { Interlocked.Decrement(ref s_InFlight); s_BackgroundSignal.Set(); }

        static void RunPosted()
        {
            int n = s_Posted.Count;
            Action a;
            for (int i = 0; i < n && s_Posted.TryDequeue(out a); i++)
            {
                try { a(); } catch (Exception e) { Debug.LogException(e); }
            }
        }
        static void PollOperations()
        {
            foreach (AsyncOperation op in s_Operations.ToArray())
            {
                try { op.Poll(); } catch (Exception e) { Debug.LogException(e); }
                if (op.isDone) s_Operations.Remove(op);
            }
        }

        // ---------------- the frame ----------------
        /// <summary>Runs one frame: Start for new components, FixedUpdate, Update, Invoke timers, coroutines,
        /// LateUpdate, end-of-frame coroutines, then the destroys requested during the frame.</summary>
        public static void Frame(float deltaSeconds = 1f / 30f)
        {
            if (s_InFrame) throw new InvalidOperationException("EngineHost.Frame is not re-entrant");
            s_InFrame = true;
            try
            {
                Time.Advance(deltaSeconds);
                Input.BeginFrame();
                RunPosted();
                PollOperations();
                SceneManagement.SceneManager.ProcessPending();
                RunStarts();
                ForEachStarted(b => b.m_FixedUpdate);
                Physics.Step();
                ForEachStarted(b => b.m_Update);
                Invokes.Tick();
                Coroutines.Tick(false);
                ForEachStarted(b => b.m_LateUpdate);
                Coroutines.Tick(true);
                ProcessDestroys();
                s_Behaviours.RemoveAll(b => b.m_Destroyed);
                Input.EndFrame();
                if (QuitRequested && !s_QuitSent)
                {
                    s_QuitSent = true;
                    SendToAll("OnApplicationQuit", null);
                }
            }
            finally { s_InFrame = false; }
        }

        static void RunStarts()
        {
            MonoBehaviour[] list = s_PendingStart.ToArray();
            s_PendingStart.Clear();
            foreach (MonoBehaviour mb in list)
            {
                mb.m_StartQueued = false;
                if (mb.m_Destroyed || mb.m_Started || !mb.enabled || !mb.gameObject.activeInHierarchy) continue;
                mb.m_Started = true;
                Call(mb, CallbacksOf(mb.GetType()).Start);
            }
        }

        static void ForEachStarted(Func<MonoBehaviour, Action> pick)
        {
            foreach (MonoBehaviour b in s_Behaviours.ToArray())
            {
                if (b.m_Destroyed || !b.m_Started || !b.enabled || !b.gameObject.activeInHierarchy) continue;
                Action a = pick(b);
                if (a == null) continue;
                try { a(); } catch (Exception e) { Debug.LogException(e, b); }
            }
        }

        /// <summary>Runs frames until the condition holds (checked before each frame); false if it never did.</summary>
        public static bool RunUntil(Func<bool> condition, int maxFrames = 3000, float deltaSeconds = 1f / 30f)
        {
            for (int i = 0; i < maxFrames; i++)
            {
                if (condition()) return true;
                Frame(deltaSeconds);
                if (Volatile.Read(ref s_InFlight) > 0) { s_BackgroundSignal.Wait(20); s_BackgroundSignal.Reset(); }
                else if (RunUntilSleepMs > 0) Thread.Sleep(RunUntilSleepMs);
            }
            return condition();
        }
        public static void RunFrames(int count, float deltaSeconds = 1f / 30f)
        {
            for (int i = 0; i < count; i++) Frame(deltaSeconds);
        }

        /// <summary>Sends a message to every MonoBehaviour of every active object.</summary>
        public static void SendToAll(string methodName, object value)
        {
            foreach (GameObject root in RootsSnapshot())
                foreach (GameObject go in root.Subtree(false))
                    Messages.Deliver(go, methodName, value);
        }
        /// <summary>The app goes to the background (true) or returns (false): OnApplicationPause and OnApplicationFocus.</summary>
        public static void Pause(bool paused)
        {
            SendToAll("OnApplicationPause", paused);
            SendToAll("OnApplicationFocus", !paused);
        }

        /// <summary>Destroys every object (DontDestroyOnLoad ones too) and clears all scheduled work, time,
        /// input, loaded resources and bundles, for test isolation.</summary>
        public static void Reset()
        {
            if (s_InFrame) throw new InvalidOperationException("EngineHost.Reset cannot run inside a frame");
            foreach (GameObject root in RootsSnapshot()) { try { DestroyNow(root); } catch (Exception e) { Debug.LogException(e); } }
            s_Roots.Clear();
            s_Behaviours.Clear();
            s_PendingStart.Clear();
            s_DestroyQueue.Clear();
            s_TimedDestroys.Clear();
            s_Operations.Clear();
            Action drop;
            while (s_Posted.TryDequeue(out drop)) { }
            Coroutines.Clear();
            Invokes.Clear();
            Time.Reset();
            Input.Reset();
            Physics.Reset();
            SceneManagement.SceneManager.ResetState();
            Resources.ClearCache();
            AssetBundle.UnloadAllAssetBundles(true);
            PlayerPrefs.Unload();
            AndroidJavaBridge.Calls.Clear();
            QuitRequested = false;
            s_QuitSent = false;
            OpenedUrls.Clear();
            PlayedClips.Clear();
            Screen.ResetState();
            QualitySettings.ResetState();
            ClickFilter = null;
        }

        // ---------------- host input ----------------
        /// <summary>The key reads as pressed (GetKeyDown/GetKey/GetKeyUp) during exactly the next frame.</summary>
        public static void InjectKey(KeyCode key) { Input.Inject(key); }
        /// <summary>A touch on the screen where the ground at (x, z) shows through the main camera: the top of the
        /// collider on the Terrain layer straight down there (else height 0). Input.mousePosition moves there and
        /// the left button is down for the next frame. False when no main camera faces the point.</summary>
        public static bool Tap(float x, float z)
        {
            Camera cam = Camera.main;
            if (cam == null) return false;
            Vector3 p = new Vector3(x, 0f, z);
            RaycastHit hit;
            if (Physics.Raycast(new Ray(new Vector3(x, 10000f, z), Vector3.down), out hit, 20000f, LayerMask.GetMask("Terrain"))) p = hit.point;
            Vector3 screen = cam.WorldToScreenPoint(p);
            if (screen.z <= 0f) return false;
            Input.Touch(new Vector3(screen.x, screen.y, 0f));
            return true;
        }
        /// <summary>Set by the UI toolkit's event camera (NGUI's UICamera): whether a tap can reach the object
        /// now (its layer is among those the camera sends events to). Null lets every tap through.</summary>
        public static Func<GameObject, bool> ClickFilter { get; set; }
        /// <summary>Sends OnClick to the object as NGUI's camera does for a tap; false if it is missing,
        /// inactive, filtered out by ClickFilter, or nothing on it receives OnClick.</summary>
        public static bool Click(GameObject go)
        {
            if (go == null || !go.activeInHierarchy) return false;
            if (ClickFilter != null && !ClickFilter(go)) return false;
            return Messages.Deliver(go, "OnClick", null);
        }
        public static bool Click(string path) { return Click(Find(path)); }
        /// <summary>GameObject.Find, where a part "name#n" is the n-th (from 1) active object of that name
        /// among its siblings (the entries of a menu or the icons of a grid are named alike).</summary>
        public static GameObject Find(string path)
        {
            string[] parts = path.Trim('/').Split('/');
            int first = Array.FindIndex(parts, p => p.Contains("#"));
            if (first < 0) return GameObject.Find(path);
            GameObject go = first == 0 ? null : GameObject.Find(string.Join("/", parts, 0, first));
            if (first > 0 && go == null) return null;
            for (int i = first; i < parts.Length; i++)
            {
                string name = parts[i];
                int hash = name.LastIndexOf('#'), n;
                if (hash < 0 || !int.TryParse(name.Substring(hash + 1), out n)) n = 1;
                else name = name.Substring(0, hash);
                GameObject found = null;
                IEnumerable<GameObject> siblings = go == null ? s_Roots.ToArray() : ChildrenOf(go);
                foreach (GameObject sib in siblings)
                    if (sib.activeInHierarchy && sib.name == name && --n == 0) { found = sib; break; }
                if (found == null) return null;
                go = found;
            }
            return go;
        }
        static IEnumerable<GameObject> ChildrenOf(GameObject go)
        {
            foreach (Transform t in go.transform.m_Children.ToArray()) yield return t.gameObject;
        }

        // ---------------- the screen ----------------
        /// <summary>Every active root object's tree: "name [Components]" per object (a disabled one marked "(off)", an audio source with its clip,
        /// then "at" its local position when not zero), and for each component with a public string "text"
        /// field or property, its value.</summary>
        public static string Dump() { return Dump(false); }
        /// <param name="textOnly">Only the objects that carry text and the objects above them.</param>
        public static string Dump(bool textOnly)
        {
            StringBuilder sb = new StringBuilder();
            foreach (GameObject root in RootsSnapshot())
                if (root.activeInHierarchy) DumpRec(root, 0, textOnly, sb);
            return sb.ToString();
        }
        static bool DumpRec(GameObject go, int depth, bool textOnly, StringBuilder sb)
        {
            StringBuilder line = new StringBuilder();
            line.Append(' ', depth * 2).Append(go.name);
            List<string> comps = new List<string>();
            List<string> texts = new List<string>();
            foreach (Component c in go.m_Components)
            {
                if (c is Transform) continue;
                comps.Add(c.GetType().Name + (!textOnly && c is Behaviour && !((Behaviour)c).enabled ? "(off)" : "") + ClipOf(c));
                string t = TextOf(c);
                if (t != null) texts.Add("\"" + t.Replace("\\", "\\\\").Replace("\n", "\\n").Replace("\"", "\\\"") + "\"");
            }
            if (comps.Count > 0) line.Append(" [").Append(string.Join(", ", comps)).Append(']');
            if (!textOnly && go.transform.localPosition != Vector3.zero) line.Append(" at ").Append(go.transform.localPosition);
            if (texts.Count > 0) line.Append(" text: ").Append(string.Join(" | ", texts));
            StringBuilder children = new StringBuilder();
            bool childText = false;
            foreach (Transform ch in go.transform.m_Children)
                if (ch.gameObject.activeInHierarchy) childText |= DumpRec(ch.gameObject, depth + 1, textOnly, children);
            bool has = texts.Count > 0 || childText;
            if (!textOnly || has) sb.Append(line).Append('\n').Append(children);
            return has;
        }
        // An audio source's clip, and whether it plays.
        static string ClipOf(Component c)
        {
            AudioSource a = c as AudioSource;
            return a == null || a.clip == null ? "" : " clip " + a.clip.name + (a.isPlaying ? " playing" : "");
        }
        static readonly Dictionary<Type, MemberInfo> s_TextMembers = new Dictionary<Type, MemberInfo>();
        static string TextOf(Component c)
        {
            Type t = c.GetType();
            MemberInfo m;
            if (!s_TextMembers.TryGetValue(t, out m))
            {
                PropertyInfo p = t.GetProperty("text", BindingFlags.Public | BindingFlags.Instance);
                if (p != null && p.PropertyType == typeof(string) && p.CanRead && p.GetIndexParameters().Length == 0) m = p;
                else
                {
                    FieldInfo f = t.GetField("text", BindingFlags.Public | BindingFlags.Instance);
                    if (f != null && f.FieldType == typeof(string)) m = f;
                }
                s_TextMembers[t] = m;
            }
            try
            {
                if (m is PropertyInfo) return (string)((PropertyInfo)m).GetValue(c) ?? "";
                if (m is FieldInfo) return (string)((FieldInfo)m).GetValue(c) ?? "";
            }
            catch (TargetInvocationException e) { return "<" + (e.InnerException ?? e).Message + ">"; }
            return null;
        }
    }
}
