/// <summary>
/// The item area's managers on Global, each created on first access.
/// </summary>
public partial class Global
{
    /// <summary>
    /// Every manager here, including the view model, is created the first time its property is read
    /// and then kept; the fields stay null before that.
    /// </summary>
    static CItemManager g_ItemManager = null;
    static CItemMarketManager g_ItemMarketManager = null;
    static CSlotManager g_SlotManager = null;
    static CBootyManager g_BootyManager = null;
    static CCashShopManager g_CashShopManager = null;
    static CViewModel g_ViewCharacter = null;
    static CMailManager g_MailManager = null;

    /// <summary>
    /// Same pattern for each property: a null field means not yet built, so the getter creates the
    /// manager, stores it and returns it; later reads return the stored instance.
    /// </summary>
    public static CItemManager ItemMgr
    {
        get
        {
            if (g_ItemManager == null)
                g_ItemManager = new CItemManager();
            return g_ItemManager;
        }
    }

    public static CItemMarketManager ItemMarketMgr
    {
        get
        {
            if (g_ItemMarketManager == null)
                g_ItemMarketManager = new CItemMarketManager();
            return g_ItemMarketManager;
        }
    }

    public static CSlotManager SlotMgr
    {
        get
        {
            if (g_SlotManager == null)
                g_SlotManager = new CSlotManager();
            return g_SlotManager;
        }
    }

    public static CBootyManager BootyMgr
    {
        get
        {
            if (g_BootyManager == null)
                g_BootyManager = new CBootyManager();
            return g_BootyManager;
        }
    }

    public static CCashShopManager CashShopMgr
    {
        get
        {
            if (g_CashShopManager == null)
                g_CashShopManager = new CCashShopManager();
            return g_CashShopManager;
        }
    }

    /// <summary>The model the hero menu, making and character-info windows show.</summary>
    public static CViewModel ViewCharacter
    {
        get
        {
            // The view model is a single shared instance: every window that reads ViewCharacter
            // gets this same object, so a change made through one reader is seen by the others.
            if (g_ViewCharacter == null)
                g_ViewCharacter = new CViewModel();
            return g_ViewCharacter;
        }
    }

    /// <summary>The hero's mail box (the mail packets fill it, the mail box page shows it).</summary>
    public static CMailManager MailMgr
    {
        get
        {
            // No code in this class sets these fields back to null, so the first instance created
            // is the one returned from then on.
            if (g_MailManager == null)
                g_MailManager = new CMailManager();
            return g_MailManager;
        }
    }
}
