using System;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Test helper: the repo's folders, the data bundles built from data/ the way the editor would,
// and a fresh engine scene with the game's own GameManager parts on it.
static class World
{
    public static readonly string Root = Path.GetFullPath(Path.Combine(Here(), "..", ".."));
    static string s_Bundles;

    static string Here([CallerFilePath] string File = "") { return Path.GetDirectoryName(File); }

    public static string Bundles
    {
        get
        {
            if (s_Bundles == null)
            {
                string Dir = Path.Combine(Path.GetTempPath(), "game-tests-bundles-" + Environment.ProcessId);
                BundleBuild.Build(Path.Combine(Root, "data"), Dir);
                s_Bundles = Dir;
            }
            return s_Bundles;
        }
    }

    /// <summary>A fresh engine: no objects, the repo's Resources, the data bundles as the download folder.</summary>
    static void ResetEngine()
    {
        if (Global.NetworkMgr != null)
            Global.NetworkMgr.Disconnect();
        EngineHost.Reset();
        // Global's managers live as long as the process; a new scene here stands for a new run of
        // the program, so they start again too (the data tables in IGlobal.DataMgr stay loaded).
        foreach (FieldInfo Field in typeof(Global).GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
        {
            if (Field.DeclaringType == typeof(Global) && !Field.IsLiteral && !Field.IsInitOnly)
                Field.SetValue(null, Field.FieldType.IsValueType ? Activator.CreateInstance(Field.FieldType) : null);
        }
        Plugins.Device.Reset();
        EngineHost.ResourcesRoot = Path.Combine(Root, "Resources");
        EngineHost.PersistentDataPath = Path.Combine(Path.GetTempPath(), "game-tests-persistent-" + Environment.ProcessId);
        GlobalLocal.Loacle = ELOCAL.SouthEastAsia_Test;
        GlobalValue.URLDownload = new Uri(Bundles).AbsoluteUri;
    }

    /// <summary>An empty scene holding the GameManager object with the asset bundle manager.</summary>
    public static GameObject NewScene()
    {
        ResetEngine();
        GameObject GameMgr = new GameObject("GameManager");
        GameMgr.AddComponent<CAssetBundleManager>();
        return GameMgr;
    }

    /// <summary>A new scene with every data table and the dynamic texts loaded.</summary>
    public static GameObject LoadedScene()
    {
        GameObject GameMgr = NewScene();
        LoadData();
        return GameMgr;
    }

    /// <summary>
    /// The first scene as the start builds it (without the patch step), with the data loaded
    /// from the bundles built from data/.
    /// </summary>
    public static CGameManager GameScene()
    {
        ResetEngine();
        CGameManager Mgr = Scene.Build(ELOCAL.SouthEastAsia_Test, "127.0.0.1:10100", false);
        LoadData();
        return Mgr;
    }

    static void LoadData()
    {
        bool bLoaded = false;
        IGlobal.DataMgr.LoadAsset(() => bLoaded = true);
        Assert.True(EngineHost.RunUntil(() => bLoaded, 300));
        IGlobal.DataMgr.LoadAssetDynamicText_All();
        Assert.True(EngineHost.RunUntil(() => IGlobal.DataMgr.GetInterFaceText(1) == "OK", 300));
    }
}
