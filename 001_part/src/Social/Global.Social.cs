/// <summary>
/// The social and HUD managers of Global: friends and block list, Facebook, party, chat and
/// rest exp. Each is a plain manager created on first access.
/// </summary>
public partial class Global
{
    /// <summary>
    /// Each field stays null until its property below is first read; that read creates the manager,
    /// and every later read returns the same instance.
    /// </summary>
    static CFriendManager g_FriendManager = null;
    static CFacebookManager g_FacebookManager = null;
    static CPartyManager g_PartyManager = null;
    static CChatManager g_ChatManager = null;
    static CRestExpManager g_RestExpManager = null;

    public static CFriendManager FriendMgr
    {
        get
        {
            // The null check makes the first read the only one that constructs, so all callers
            // share one friend manager.
            if (g_FriendManager == null)
                g_FriendManager = new CFriendManager();
            return g_FriendManager;
        }
    }

    public static CFacebookManager FacebookMgr
    {
        get
        {
            if (g_FacebookManager == null)
                g_FacebookManager = new CFacebookManager();
            return g_FacebookManager;
        }
    }

    public static CPartyManager PartyMgr
    {
        get
        {
            // Because the instance is shared, the member list and leader that CPartyManager keeps
            // are the same for every caller.
            if (g_PartyManager == null)
                g_PartyManager = new CPartyManager();
            return g_PartyManager;
        }
    }

    public static CChatManager ChatMgr
    {
        get
        {
            if (g_ChatManager == null)
                g_ChatManager = new CChatManager();
            return g_ChatManager;
        }
    }

    public static CRestExpManager RestExpMgr
    {
        get
        {
            // For example, the popup's receive button and ShowRestExpUI both reach this one
            // manager, so clearing its saved exp shows everywhere.
            if (g_RestExpManager == null)
                g_RestExpManager = new CRestExpManager();
            return g_RestExpManager;
        }
    }
}
