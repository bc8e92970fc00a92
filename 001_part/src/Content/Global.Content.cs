/// <summary>
/// The content area's managers: achievements, events, quests, attendance, guild and contents
/// limits. Each is a plain manager, created on first access.
/// </summary>
public partial class Global
{
    /// <summary>
    /// Each field stays null until its property is first read; the property then creates the
    /// manager and keeps it, so every later read returns that same instance for the rest of the
    /// run.
    /// </summary>
    static CAchieveManager g_AchieveManager = null;
    static CEventManager g_EventManager = null;
    static CQuestManager g_QuestManager = null;
    static CAttendanceManager g_AttendanceManager = null;
    static CGuildManager g_GuildManager = null;
    static CContentsManager g_ContentsManager = null;

    /// <summary>
    /// All six properties follow one pattern: check the field for null, create the manager on the
    /// first read, return the stored one; nothing in this class resets or replaces a manager once
    /// it exists.
    /// </summary>
    public static CAchieveManager AchieveMgr
    {
        get
        {
            // A null check instead of creation at start-up means a manager is built only when some
            // code first asks for it.
            if (g_AchieveManager == null)
                g_AchieveManager = new CAchieveManager();
            return g_AchieveManager;
        }
    }

    public static CEventManager EventMgr
    {
        get
        {
            if (g_EventManager == null)
                g_EventManager = new CEventManager();
            return g_EventManager;
        }
    }

    public static CQuestManager QuestMgr
    {
        get
        {
            if (g_QuestManager == null)
                g_QuestManager = new CQuestManager();
            return g_QuestManager;
        }
    }

    public static CAttendanceManager AttendanceMgr
    {
        get
        {
            if (g_AttendanceManager == null)
                g_AttendanceManager = new CAttendanceManager();
            return g_AttendanceManager;
        }
    }

    public static CGuildManager GuildMgr
    {
        get
        {
            if (g_GuildManager == null)
                g_GuildManager = new CGuildManager();
            return g_GuildManager;
        }
    }

    public static CContentsManager ContentsMgr
    {
        get
        {
            if (g_ContentsManager == null)
                g_ContentsManager = new CContentsManager();
            return g_ContentsManager;
        }
    }
}
