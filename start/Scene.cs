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

        if (!bPatch)
        {
            Gm.SetActive(true);
            return Mgr;
        }

        // A patched build loads its assets from the bundle cache (a build setting in GlobalValue).
        GlobalValue.ResurceLoadType = ERESOURCE_LOAD_TYPE.ASSET_BUNDLE_CACHE;
        GameObject Patch = new GameObject("PatchSystem");
        Patch.SetActive(false);
        CPatch Patcher = Patch.AddComponent<CPatch>();
        Patcher.m_Patch = true;
        Patcher.m_ConnectPatchServerType = (ECONNECT_PATCH_SERVER_TYPE)System.Enum.Parse(typeof(ECONNECT_PATCH_SERVER_TYPE), Locale.ToString());
        Patcher.m_AppVersion = 1.0f;

        Patch.SetActive(true);
        Gm.SetActive(true);
        Global.SceneMgr.CreateLoginWindow();
        return Mgr;
    }
}
