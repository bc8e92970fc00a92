// Unity's part for the first scene: the objects a build's first scene holds, with their
// inspector values. The engine stand-in has no scene files, so the start makes them here.
using System.IO;
using UnityEngine;

public static class Scene
{
    /// <summary>
    /// Builds the login scene: the asset bundle manager and pool, the GameManager (locale, store,
    /// server address), the UI roots, sound, textures and the patch system. Inspector values are
    /// set while an object is inactive, so its Awake sees them, as in a loaded scene. Without
    /// bPatch the patch system and the login window are left out (the data then comes from
    /// bundles the host has placed).
    /// </summary>
    public static CGameManager Build(ELOCAL Locale, string ServerAddr, bool bPatch = true, EPAYMENT_STORE Store = EPAYMENT_STORE.EPAYMENT_STORE_GOOGLE)
    {
        EngineHost.SetSceneName("Login");
        UnityEngine.SceneManagement.SceneManager.activeSceneChanged -= BuildField;
        UnityEngine.SceneManagement.SceneManager.activeSceneChanged += BuildField;

        GameObject Bundles = new GameObject("AssetBundleManager");
        Bundles.AddComponent<CAssetBundleManager>();
        Bundles.AddComponent<PoolManager>();
        Object.DontDestroyOnLoad(Bundles);

        GameObject Gm = new GameObject("GameManager");
        Gm.SetActive(false);
        CGameManager Mgr = Gm.AddComponent<CGameManager>();
        Mgr.m_Locale = Locale;
        Mgr.m_StoreType = Store;
        Mgr.m_Addr = ServerAddr;
        Gm.AddComponent<CFPS>();
        Gm.AddComponent<CMiniDump>();
        Gm.AddComponent<CNetTextureManager>();
        Object.DontDestroyOnLoad(Gm);

        foreach (string Root in new[] { "UI/WindowRoot", "UI/PopUpRoot", "UI/NameCardRoot" })
        {
            GameObject Obj = (GameObject)Object.Instantiate(Resources.Load(Root));
            Obj.name = Path.GetFileName(Root);
            Object.DontDestroyOnLoad(Obj);
        }

        GameObject Sound = new GameObject("Sound");
        Sound.AddComponent<CSoundAction>();
        Object.DontDestroyOnLoad(Sound);

        s_PatchLocale = null;
        if (!bPatch)
        {
            Gm.SetActive(true);
            return Mgr;
        }

        // A patched build loads its assets from the bundle cache (a build setting in GlobalValue).
        GlobalValue.ResurceLoadType = ERESOURCE_LOAD_TYPE.ASSET_BUNDLE_CACHE;
        s_PatchLocale = Locale;
        PatchSystem(Locale);
        Gm.SetActive(true);
        Global.SceneMgr.CreateLoginWindow();
        return Mgr;
    }

    static ELOCAL? s_PatchLocale;

    /// <summary>The login scene's patch system (CPatch with its inspector values); back at the login with the data loaded, it goes again.</summary>
    static void PatchSystem(ELOCAL Locale)
    {
        GameObject Patch = new GameObject("PatchSystem");
        Patch.SetActive(false);
        CPatch Patcher = Patch.AddComponent<CPatch>();
        Patcher.m_Patch = true;
        Patcher.m_ConnectPatchServerType = (ECONNECT_PATCH_SERVER_TYPE)System.Enum.Parse(typeof(ECONNECT_PATCH_SERVER_TYPE), Locale.ToString());
        Patcher.m_AppVersion = 1.0f;
        Patch.SetActive(true);
    }

    // The fishing and mining spots of each field: layer, centre and size of the box.
    static readonly (ushort Field, ELayerName Layer, Vector3 Pos, Vector3 Size)[] s_Spots =
    {
        (1000, ELayerName.Fishing, new Vector3(20f, 0f, 10f), new Vector3(6f, 2f, 6f)),
        (1000, ELayerName.Mine, new Vector3(10f, 0f, 20f), new Vector3(4f, 2f, 4f)),
    };

    /// <summary>
    /// A field scene (Field_id) as a build holds it (and the login scene's patch system when the login
    /// loads again), made when it becomes the active scene, before
    /// the game hears of the load: the main camera that follows the hero (Global.CurrentCamera,
    /// the menus' camera staging, its image effects), the minimap with its camera (Global.MiniMap),
    /// the terrain, found by name, with its detail levels near to far and the ground collider, and
    /// the fishing and mining spots (box triggers on their layers).
    /// </summary>
    static void BuildField(UnityEngine.SceneManagement.Scene Old, UnityEngine.SceneManagement.Scene New)
    {
        if (New.name == CSceneManager.LOGIN_SCENE && s_PatchLocale.HasValue)     // the login scene loaded again (log out, lost connection)
            PatchSystem(s_PatchLocale.Value);
        if (!New.name.StartsWith(CSceneManager.FIELD_SCENE))
            return;
        ushort Field = ushort.Parse(New.name.Substring(CSceneManager.FIELD_SCENE.Length));

        GameObject Cam = new GameObject("Main Camera");
        Cam.tag = "MainCamera";
        Cam.AddComponent<Camera>();
        Cam.AddComponent<CCameraControl>();
        Cam.AddComponent<CCameraAction>();
        Cam.AddComponent<CFastBloom>();
        Cam.AddComponent<ColorSuite>();
        Cam.AddComponent<UnityEngine.PostProcessing.PostProcessingBehaviour>();

        GameObject MiniMap = new GameObject("MiniMap");
        MiniMap.SetActive(false);
        Camera MiniCam = new GameObject("MiniMapCamera").AddComponent<Camera>();
        MiniCam.transform.parent = MiniMap.transform;
        MiniCam.transform.localPosition = new Vector3(0f, 100f, 0f);
        MiniCam.transform.localRotation = Quaternion.Euler(90f, 0f, 0f);
        MiniCam.orthographic = true;
        MiniCam.orthographicSize = 20f;
        MiniCam.depth = 1f;
        MiniMap.AddComponent<CMiniMap>().m_Camera = MiniCam;
        MiniMap.SetActive(true);

        GameObject Terrain = new GameObject("Terrain");
        Terrain.layer = LayerMask.NameToLayer(ELayerName.Terrain.ToString());
        BoxCollider Ground = Terrain.AddComponent<BoxCollider>();
        Ground.center = new Vector3(0f, -0.5f, 0f);
        Ground.size = new Vector3(1000f, 1f, 1000f);
        foreach (string Level in new[] { "Near", "Middle", "Far" })
            new GameObject(Level).transform.parent = Terrain.transform;

        foreach (var Spot in s_Spots)
        {
            if (Spot.Field != Field)
                continue;
            GameObject Go = new GameObject(Spot.Layer.ToString());
            Go.layer = LayerMask.NameToLayer(Spot.Layer.ToString());
            Go.transform.position = Spot.Pos;
            BoxCollider Box = Go.AddComponent<BoxCollider>();
            Box.size = Spot.Size;
            Box.isTrigger = true;
        }
    }
}
