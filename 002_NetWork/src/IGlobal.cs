/*
 * Gives the client global static access to its shared managers. DataMgr, ResMgr and LoadCounter
 * create themselves on first read, so reading them never returns null. PoolMgr, AssetBundleMgr and
 * SoundAction are only stored, and they stay null until some caller assigns them.
 */
using UnityEngine;

public class IGlobal {

    private static PoolManager          g_PoolManager = null;                // RenderObject Pool 매니져는 여기서 끌어가자
    private static CAssetBundleManager  g_AssetBundleMgr = null;
    private static CLoadCounter         g_LoadCounter = null;
    private static CDataManager         g_DataManager = null;
    private static CResourceManager     g_ResourceManager = null;
    private static CSoundAction g_SoundAction = null;

    public static PoolManager PoolMgr
    {
        set { g_PoolManager = value; }
        get { return g_PoolManager; }
    }

    public static CAssetBundleManager AssetBundleMgr
    {
        set { g_AssetBundleMgr = value; }
        get { return g_AssetBundleMgr; }
    }

    public static CLoadCounter LoadCounter
    {
        get
        {
            if(g_LoadCounter == null )
            {
                g_LoadCounter = new CLoadCounter();
            }

            return g_LoadCounter;
        }
    }

    /// <summary>
    /// Drops the counter, so the next LoadCounter read creates a fresh one with none of the old
    /// state.
    /// </summary>
    public static void DestroyLoadCounter()
    {
        g_LoadCounter = null;
    }

    public static CDataManager DataMgr
    {
        get
        {
            if (g_DataManager == null)
            {
                g_DataManager = new CDataManager();
            }

            return g_DataManager;
        }
    }

    public static CResourceManager ResMgr
    {
        get
        {
            if(g_ResourceManager == null)
            {
                g_ResourceManager = new CResourceManager();
                // Init runs once, right after creation and before the manager is handed out, and
                // later reads skip it.
                g_ResourceManager.Init();
            }

            return g_ResourceManager;
        }
    }

    public static CSoundAction SoundAction
    {
        get { return g_SoundAction; }
        set { g_SoundAction = value; }
    }

}
