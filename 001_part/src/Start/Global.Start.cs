using UnityEngine;

/// <summary>
/// The start-up, login and billing managers of Global (area G). Plain managers are created on
/// first use; CGCM is a MonoBehaviour and registers itself when its object wakes.
/// </summary>
public partial class Global
{
    private static CSceneManager        g_SceneMgr = null;
    private static CAccountManager      g_AccountManager = null;
    private static CChannelManager      g_ChannelMgr = null;
    private static CSelectManager       g_SelectMgr = null;
    private static CObjectPartsLoader   g_ObjectParts = null;
    private static CFieldMoveManager    g_FieldMoveMgr = null;
    private static CIAPManager          g_IAPManager = null;
    private static CVipManager          g_VipMgr = null;
    private static CGCM                 g_GCM = null;
    private static CIgaworksManager     g_IgawMgr = null;
    private static CIronSourceManager   g_IronSourceMgr = null;
    private static GooglePG             g_GPG = null;

    public static CSceneManager SceneMgr
    {
        get { if (g_SceneMgr == null) g_SceneMgr = new CSceneManager(); return g_SceneMgr; }
    }

    public static CAccountManager AccountManager
    {
        get { if (g_AccountManager == null) g_AccountManager = new CAccountManager(); return g_AccountManager; }
    }

    public static CChannelManager ChannelMgr
    {
        get { if (g_ChannelMgr == null) g_ChannelMgr = new CChannelManager(); return g_ChannelMgr; }
    }

    public static CSelectManager SelectMgr
    {
        get { if (g_SelectMgr == null) g_SelectMgr = new CSelectManager(); return g_SelectMgr; }
    }

    public static CObjectPartsLoader ObjectParts
    {
        get { if (g_ObjectParts == null) g_ObjectParts = new CObjectPartsLoader(); return g_ObjectParts; }
    }

    public static CFieldMoveManager FieldMoveMgr
    {
        get { if (g_FieldMoveMgr == null) g_FieldMoveMgr = new CFieldMoveManager(); return g_FieldMoveMgr; }
    }

    public static CIAPManager IAPManager
    {
        get { if (g_IAPManager == null) g_IAPManager = new CIAPManager(); return g_IAPManager; }
    }

    public static CVipManager VipMgr
    {
        get { if (g_VipMgr == null) g_VipMgr = new CVipManager(); return g_VipMgr; }
    }

    /// <summary>The analytics bridge (IGAWorks).</summary>
    public static CIgaworksManager IgawMgr
    {
        get { if (g_IgawMgr == null) g_IgawMgr = new CIgaworksManager(); return g_IgawMgr; }
    }

    public static CIronSourceManager IronSourceMgr
    {
        get { if (g_IronSourceMgr == null) g_IronSourceMgr = new CIronSourceManager(); return g_IronSourceMgr; }
    }

    /// <summary>
    /// The Google Play Games bridge (achievements, leaderboards), on its own object "GooglePG"
    /// that the plug-in answers and that is kept across scene loads; made on first use.
    /// </summary>
    public static GooglePG GPG
    {
        get
        {
            if (g_GPG == null)
                g_GPG = new GameObject("GooglePG").AddComponent<GooglePG>();
            return g_GPG;
        }
    }

    /// <summary>
    /// The push registration object CGameManager creates under itself; null until it wakes.
    /// </summary>
    public static CGCM GCM
    {
        get { return g_GCM; }
        set { g_GCM = value; }
    }
}
