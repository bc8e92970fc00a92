// Part of the engine stand-in for Unity: stands in for SceneManager and UnityAction. No scene files exist: a load
// (applied at the start of the next frame, as in Unity) destroys every root object not marked DontDestroyOnLoad
// and raises sceneLoaded.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);
}

namespace UnityEngine.SceneManagement
{
    using UnityEngine.Events;

    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public struct Scene
    {
        internal string m_Name;
        internal int m_Index;
        public string name { get { return m_Name ?? ""; } }
        public int buildIndex { get { return m_Name == null ? -1 : m_Index; } }
        public string path { get { return m_Name == null ? "" : "Assets/Scenes/" + m_Name + ".unity"; } }
        public bool IsValid() { return m_Name != null; }
        public override string ToString() { return name; }
    }

    public static class SceneManager
    {
        sealed class Pending { public string Name; public LoadSceneMode Mode; public AsyncOperation Op; }
        static readonly List<Pending> s_Pending = new List<Pending>();
        static readonly List<string> s_Names = new List<string>();
        static Scene s_Active;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static event UnityAction<Scene> sceneUnloaded;
        public static event UnityAction<Scene, Scene> activeSceneChanged;

        public static Scene GetActiveScene() { return s_Active; }

        public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
        /// <summary>
        /// Any name is queued and later loaded here, where Unity refuses a scene that is not in the
        /// build settings.
        /// </summary>
        public static void LoadScene(string sceneName, LoadSceneMode mode) { Queue(sceneName, mode); }
        /// <summary>
        /// An index not named yet loads a scene called "Scene" plus the index, where Unity refuses
        /// an index outside the build settings.
        /// </summary>
        public static void LoadScene(int sceneBuildIndex) { LoadScene(NameOf(sceneBuildIndex), LoadSceneMode.Single); }
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode) { LoadScene(NameOf(sceneBuildIndex), mode); }
        public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) { return Queue(sceneName, mode).Op; }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) { return LoadSceneAsync(NameOf(sceneBuildIndex)); }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode) { return LoadSceneAsync(NameOf(sceneBuildIndex), mode); }

        // Scenes get build indexes in the order they are first named.
        static string NameOf(int index) { return index >= 0 && index < s_Names.Count ? s_Names[index] : "Scene" + index; }
        static int IndexOf(string name)
        {
            int i = s_Names.IndexOf(name);
            if (i < 0) { s_Names.Add(name); i = s_Names.Count - 1; }
            return i;
        }

        static Pending Queue(string name, LoadSceneMode mode)
        {
            IndexOf(name);
            Pending p = new Pending { Name = name, Mode = mode, Op = new AsyncOperation() };
            // Progress reads 0.9 from the moment of queuing, with no loading steps before it as in
            // Unity.
            p.Op.SetProgress(0.9f);
            s_Pending.Add(p);
            return p;
        }

        internal static void ProcessPending()
        {
            while (s_Pending.Count > 0)
            {
                Pending p = s_Pending[0];
                if (!p.Op.allowSceneActivation) return;
                s_Pending.RemoveAt(0);
                Apply(p.Name, p.Mode);
                p.Op.SetDone();
            }
        }

        static void Apply(string name, LoadSceneMode mode)
        {
            Scene old = s_Active;
            if (mode == LoadSceneMode.Single)
            {
                foreach (GameObject root in EngineHost.RootsSnapshot())
                    if (!root.m_DontDestroyOnLoad) EngineHost.DestroyNow(root);
                if (old.IsValid() && sceneUnloaded != null) sceneUnloaded(old);
                s_Active = new Scene { m_Name = name, m_Index = IndexOf(name) };
                Time.MarkLevelLoad();
                if (activeSceneChanged != null) activeSceneChanged(old, s_Active);
            }
            else if (!s_Active.IsValid()) s_Active = new Scene { m_Name = name, m_Index = IndexOf(name) };
            Scene loaded = new Scene { m_Name = name, m_Index = IndexOf(name) };
            if (sceneLoaded != null) sceneLoaded(loaded, mode);
            EngineHost.SendToAll("OnLevelWasLoaded", loaded.buildIndex);
        }

        /// <summary>Names the scene the host builds by hand (the first scene), without destroying anything.</summary>
        internal static void SetActiveName(string name) { s_Active = new Scene { m_Name = name, m_Index = IndexOf(name) }; }
        internal static void ResetState() { s_Pending.Clear(); s_Active = new Scene(); }
    }
}
