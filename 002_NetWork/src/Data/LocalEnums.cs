/// <summary>
/// Service region of the build (inspector value of the game manager, kept in GlobalLocal and
/// GlobalValue). Each region has a test build and, for the two live regions, iOS builds.
/// </summary>
public enum ELOCAL
{
    Korea_Test = 0,
    Korea_ENP,
    Korea_ENP_ios_Test,
    Korea_ENP_ios,

    SouthEastAsia_Test,
    SouthEastAsia,
    SouthEastAsia_ios_Test,
    SouthEastAsia_ios,

    Oversea_Test,
    Oversea,

    // builds whose in-game notice page is the local one (CGameManager.URLFromLocal)
    CHINA_S,
    CHINA_T,
    HONGKONG,
    JAPAN,

    // European builds: partner logo, local notice and download pages, no first-start TOS window
    SPAIN,
    FRENCH,
    GERMAN,
    ITALY,

    // Korean builds that bill through Google like Korea_ENP: the open (launch) build and the QA build
    KOREA_OPEN,
    KOREA_QA,

    // Taiwan and Japan builds and their iOS builds (patch host and folders: CPatch.InitData)
    LANGID_TW,
    LANGID_JP,
    LANGID_TW_IOS,
    LANGID_JP_IOS,
}

/// <summary>
/// Text language. ToString() is the suffix of the text assets ("gametextlist_kor"); the saved
/// option is the number, and 0 (def) means no language chosen.
/// </summary>
public enum ELANGUAGE_TYPE
{
    def = 0,
    kor,
    eng,
    deu,
    fra,
    jpn,
    chn,
    idn,
    tha,
    vnm,
    twn,
}

/// <summary>
/// Logos the login window shows before the game starts.
/// </summary>
public enum ELOGO_TYPE
{
    NONE = 0,           // no logo, start at once
    GoogleLogo,         // publisher and company logos (Google Play build)
    CompanyOnly,        // company logo only
}

/// <summary>
/// Billing store of the build (inspector value of the game manager).
/// </summary>
public enum EPAYMENT_STORE
{
    EPAYMENT_STORE_GOOGLE = 0,
    EPAYMENT_STORE_ONESTORE,
    EPAYMENT_STORE_APPLE,
    EPAYMENT_STORE_CULTURELAND,
    NATIONAL_SKT_SINGAPORE,         // national builds tracked through IGAWorks
    NATIONAL_ASIAINNOAPPSTORE,
    ANDROID,                        // plain Android build (payment option text 12072)
    ANDROID_TSTORE,                 // T store (payment option text 12148)
    NSTORE,                         // N store: the update page is AppURL[0], as for Google
}

/// <summary>
/// Patch server of the build; ToString() is the folder on the patch server.
/// </summary>
public enum ECONNECT_PATCH_SERVER_TYPE
{
    SouthEastAsia_Test = 1,
    SouthEastAsia,
    SouthEastAsiaIPhone_Test,
    SouthEastAsiaIPhone1,
    SouthEastAsiaIPhone2,
}

/// <summary>
/// Cash shop categories, the Category column of CashShopDef.
/// </summary>
public enum ECASHSHOP_CATEGORY_TYPE : ushort
{
    ECSCT_NONE = 0,

    NORMAL,
    ITEM_MALL,
    ECASHSHOP_CATEGORY_TYPE_GOODS,      // goods bought with points
    AVATAR_ITEM = 5,

    ECSCT_FEATURED_ITEMS,
    ECSCT_DAILY_TOP_DEALS,
    ECSCT_WEEKLY_TOP_DEALS,
    ECSCT_ALL_OCCASION_BUNDLE,
    ECSCT_SPECIALPACK_TAB,
    GIFT_ALL = ECSCT_SPECIALPACK_TAB,   // the gift event's goods (its Buy in the events window): a pack page the shop lists
    ECSCT_SPECIALPACK_TAB_FIXED_DATE_YEAR,
    ECSCT_ENCHANT,
    ECSCT_EVOLUTION,
    ECSCT_GROWTH_CASH_ACHIEVE,
    ECSCT_TELTALIO,
}
