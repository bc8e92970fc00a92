/// <summary>
/// Window ids. The range of an id decides the root CWindowManager.GetDynamicWindow loads it
/// under (the bounds are exclusive), and a window's prefab is Windows/&lt;id.ToString()&gt;.
/// EWINDOW_n are the numbered ids CWindowManager names; a named id has the value of the EWINDOW_n
/// that is the same window, otherwise a free number of its range. A value with several names
/// loads the prefab of the name ToString gives, and which one that is can change whenever a
/// member is added, so a window given to a free EWINDOW_n keeps that name.
/// </summary>
public enum EWINDOW_ID
{
    ID_NONE = 0,                            // no window (PopDisplayStack without a target)

    // 2..5: main UI root
    EWINDOW_1 = 1,
    EWINDOW_2 = 2,
    ID_NOTICE_WINDOW = 2,                   // CWebNoticeWindow
    ID_SERVERSELECT_WINDOW = 3,
    ID_SELECTLOGIN_WINDOW = 4,
    EWINDOW_5 = 5,
    ID_DEBUG_WINDOW = 5,                    // CDebugWindow
    EWINDOW_6 = 6,

    // 8..23: base UI root (the field HUD)
    EWINDOW_7 = 7,
    EWINDOW_8 = 8,
    WINDOW_ID_RIGHTTOPMENU = 8,             // CRightTopWIndow
    EWINDOW_9 = 9,
    WINDOW_BOTTOM = 9,                      // CBottomWindow, the default parent of message boxes
    EWINDOW_10 = 10,
    NOTICE = 10,                            // CNoticeWindow, cached hidden with the base windows
    EWINDOW_11 = 11,
    WINDOW_LEFT_QUEST = 11,                 // CLeftQuestWindow (hidden in quick-battle mode)
    EWINDOW_12 = 12,
    ID_MAP_WINDOW = 12,                     // CMapWindow
    WINDOW_HERO_STATE = 13,
    EWINDOW_14 = 14,                        // CLoadingWindow, loaded by itself
    EWINDOW_15 = 15,
    WINDOW_LEFTPARTY = 15,                  // CLeftPartyWindow (hidden in quick-battle mode)
    EWINDOW_16 = 16,                        // CFilterWindow, the low-HP screen filter
    TARGET = 17,
    EWINDOW_18 = 18,
    const_eWindow_Chat = 18,                // CChatWindow
    DungeonWindow = 19,
    TIMER = 20,
    SIEGE = 21,
    GAMEEVENT = 22,
    BOSSRANKING = 23,
    EWINDOW_24 = 24,

    // 26..29: popup root
    EWINDOW_25 = 25,
    EWINDOW_26 = 26,
    POPUP_NOTICE = 26,                      // CPopUpNoticeWindow, the toasts shown with the base windows
    EWINDOW_27 = 27,
    NOTICELIST = 27,                        // CNoticeListWindow, shown with the base windows
    EWINDOW_28 = 28,                        // CPlayerViewWindow, the spectator view of a dead hero
    RevivalWindow = 29,
    EWINDOW_30 = 30,

    // 32..74: system UI root (menus and full screens)
    EWINDOW_31 = 31,
    EWINDOW_32 = 32,                        // CGuildBossWindow, the guild window's boss tab
    AchieveWindow = 33,
    EWID_ALCHEMY = 34,
    EWINDOW_35 = 35,
    EWINDOW_36 = 36,
    ARENA = 37,
    EWINDOW_38 = 38,
    WINDOW_HERO_MENU = 38,                  // CHeroMenuWindow: a display window that may refuse back
    WINDOW_ASTRA = 39,
    CreateWindow = 40,
    EWINDOW_41 = 41,
    WINDOW_DUNGEON_ENTER = 42,
    EquipmentWindow = 43,
    EVENT = 44,
    GameOptionWindow = 45,
    EWINDOW_46 = 46,
    LOGINDUNGEON = 46,                      // CDungeonReadyWindow
    EWINDOW_47 = 47,
    EWINDOW_ID_GUIDE_SYSTEM = 48,           // CGuideWindow
    GUILD_WIN = 49,
    HeroStatusWindow = 50,
    EWINDOW_51 = 51,
    EWID_INVENTORY = 52,
    ITEM_MARKET = 53,
    WINDOW_ITEM_WORK_SHOP = 54,
    eWINDOW_ID_LIVING_CONTENTS = 55,
    MAILBOX = 56,
    MAKING = 57,
    MessengerWindow = 58,
    MISSION = 59,
    WINDOW_MONSTER_COLLECT = 60,
    EWID_NPC_STORE = 61,
    PET_INVENTORY = 62,
    QUEST = 63,
    RankWindow = 64,
    ID_SELECT_WINDOW = 65,
    SHOP = 66,
    WINDOW_SKILL_LEARN = 67,
    ID_SYSTEMMENU_WINDOW = 68,
    TOS = 69,
    TerritoryWindow = 70,
    EWINDOW_71 = 71,
    TransformWindow = 72,
    EWID_WAREHOUSE = 73,
    WINDOW_WING = 74,
    EWINDOW_75 = 75,

    // 77..98: popup root
    EWINDOW_76 = 76,
    EWINDOW_77 = 77,
    EWINDOW_78 = 78,
    WINDOW_ITEM_INFO = 79,
    CharacterInfoWindow = 80,
    EWINDOW_81 = 81,
    EWID_ITEM_WORKSHOP_MENU = 82,
    EWINDOW_83 = 83,
    EWID_COUNTRY_SELECT = 84,
    EWINDOW_85 = 85,
    eWINDOW_ID_ITEM_SELECT = 85,            // popups pushed without a window, destroyed on back
    EWINDOW_86 = 86,
    Window_Language = 86,
    EWID_RACE_CHG = 87,
    EWINDOW_88 = 88,
    GAME_TOOLTIP = 88,                      // CGameToolTip (D), the short text tooltip
    EWINDOW_89 = 89,
    AchieveNotifyWindow = 90,               // CAchieveNotifyWindow, the achievement-complete popup
    ID_SYSTEMMSG_WINDOW = 91,
    EWINDOW_92 = 92,
    EWINDOW_93 = 93,
    POPUP_POPUPMENU = 93,
    DIRECTOR = 94,
    EWINDOW_95 = 95,
    EWINDOW_ID_changechannel_BASE = 95,
    ARENARESULT = 96,
    ID_EVENTACHIEVE_WINDOW = 97,
    ID_PURCHASINGGUIDANCE_WINDOW = 98,
    EWINDOW_99 = 99,

    // above 100: windows the manager does not load (registered by AddWindows) and display
    // stack entries; 102..113 get the window's own back handler
    EWINDOW_100 = 100,
    EWINDOW_101 = 101,
    EWINDOW_102 = 102,
    EWINDOW_103 = 103,
    EWINDOW_104 = 104,
    EWINDOW_105 = 105,
    EWINDOW_106 = 106,
    EWINDOW_107 = 107,
    SIEGE_POPUP = 107,                      // back-key history entry of CSiegeWindow (SIEGE)
    WINDOW_NPC = 108,
    BATTLE = 109,
    const_eWindow_PopupNotice = 110,        // open notice of CNoticeListWindow
    EWINDOW_ID_MONSTERCOLLECTPOPUP = 111,   // level-up panel of CMonsterCollectWindow
    ID_EXITDUNGEON_WINDOW = 112,
    WINDOW_RESTEXP = 113,
    EWINDOW_114 = 114,
    DIALOG = 115,
    USERLIST = 116,
    TERRITORY_SKILL = 117,
    PIECE_OPEN = 118,
    EWINDOW_119 = 119,
    EWI_MINIMAP = 120,
    RECALL_REQ = 121,
    RECALL_ACK = 122,
    WINDOW_SYSTEM_NOTICE_POPUP = 123,
    WINDOW_UPDATE_POPUP = 124,
}
