using UnityEngine;

/// <summary>
/// The game's hub of managers. Global derives from IGlobal, so the data, resource and sound
/// managers of 002_NetWork are reached as Global.DataMgr and so on. Each area adds the members of
/// its own managers in a partial file; this core file holds the game manager, the window system
/// and the notice managers. Plain managers are created on first access; MonoBehaviour managers
/// register themselves (CGameManager.Awake sets GameMgr, CHero.Awake sets HERO).
/// </summary>
public partial class Global : IGlobal
{
    static CGameManager g_GameManager = null;
    static CWindowManager g_WindowManager = null;
    static CNoticeManager g_NoticeManager = null;
    static CSystemNoticePopupManager g_NoticePopupManager = null;
    static CAutoQuality g_AutoQuality = null;

    /// <summary>The scene's CGameManager; set by its Awake, cleared when it is destroyed.</summary>
    public static CGameManager GameMgr
    {
        get { return g_GameManager; }
        set { g_GameManager = value; }
    }

    /// <summary>The player's own character; set by CHero on creation, cleared on destroy.</summary>
    public static CHero HERO { get; set; }

    public static CWindowManager WindowMgr
    {
        get
        {
            if (g_WindowManager == null)
                g_WindowManager = new CWindowManager();
            return g_WindowManager;
        }
    }

    public static CNoticeManager NoticeMgr
    {
        get
        {
            if (g_NoticeManager == null)
                g_NoticeManager = new CNoticeManager();
            return g_NoticeManager;
        }
    }

    public static CSystemNoticePopupManager NoticePopupMgr
    {
        get
        {
            if (g_NoticePopupManager == null)
                g_NoticePopupManager = new CSystemNoticePopupManager();
            return g_NoticePopupManager;
        }
    }

    /// <summary>
    /// The automatic graphic quality controller. It lives on its own persistent object, made on
    /// first access and paused until the option turns it on.
    /// </summary>
    public static CAutoQuality autoQuality
    {
        get
        {
            if (g_AutoQuality == null)
            {
                GameObject go = new GameObject("AutoQuality");
                Object.DontDestroyOnLoad(go);
                g_AutoQuality = go.AddComponent<CAutoQuality>();
                g_AutoQuality.enabled = false;
            }
            return g_AutoQuality;
        }
        set { g_AutoQuality = value; }
    }

    /// <summary>True while the loading window covers the screen (a level is being loaded).</summary>
    public static bool IsLoading
    {
        get
        {
            if (g_WindowManager == null || g_WindowManager.Win_Root == null)
                return false;
            GameObject loading = g_WindowManager.Win_Root.m_LoadingWindow;
            return loading != null && loading.activeSelf;
        }
    }
}
