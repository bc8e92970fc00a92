/// <summary>
/// Asset names of the data bundles; ToString() is the asset name. 0..106 are the binary tables of
/// DataBundleName in the order LoadAssetDataBinary handles them; LoadAsset starts a load for each
/// of them (107, with the 5 common tables the 112 completions). regendata (107) is binary too but
/// comes from the dynamic bundle. The text lists after it are loaded per language as
/// "&lt;name&gt;_&lt;lang&gt;" from DynamicDataBundleName.
/// </summary>
public enum EDATA_IN_ASSET_NAME
{
    // items
    influencedef = 0,
    itemability,
    itemdef,
    itemenhance,
    itemenhancematerial,
    itemenhanceeffect,
    itemreforge,
    itemreforgeexp,
    itemcraft,
    itemcraftprice,
    itempolishing,
    itempolishingprice,
    itemmaking,
    itemmakingrecipe,
    itemmakinggroup,
    itemdecompose,
    itemalchemy,
    itemdescent,
    itemlimit,
    itembox,
    itemgacha,
    itemmarket,

    // points and booty
    pointdef,
    pointuse,
    maxpointlist,
    bootydef,
    bootyexptable,
    bootyexppricetable,

    // characters and npcs
    characterdef,
    characterdefault,
    characterlivingcontents,
    characterlivingcontentsbaitlist,
    monsterdef,
    npcdef,
    npcfunclist,
    npcfriendship,
    npcfriendshipInfo,
    npcfriendshipgift,
    npcfriendshipgiftamount,
    npcfriendshipreward,
    npcportal,
    fieldportaldef,

    // quests and achievements
    questdef,
    questprocess,
    questreward,
    achievedef,
    achieveprocess,
    achievereward,

    // skills and fields
    skilldef,
    skillaction,
    skilllearn,
    linkskilllist,
    fielddef,
    fieldmodeldef,
    regendef,

    // dungeons
    indundef,
    indunreward,
    indunrewardprice,
    indunclearcountreward,
    indunlevreward,
    indunclearreward,
    indunlevclearreward,
    indunregen,
    indunmission,

    // transform and guild
    transformdef,
    transformExdef,
    transformskilldef,
    guildlev,
    guildpermit,
    createguild,
    guildevent,
    guildcontrib,
    guildcontribreward,
    guildskill,
    guildboss,

    // level tables per race and class
    beastlevdef,
    elflevdef,
    humanlevdef,
    fighterlevdef,
    magicianlevdef,
    rangerlevdef,

    // wing, territory, guide, attendance
    wingdef,
    wingability,
    territorydef,
    territorymateriallist,
    territoryrewardlist,
    guidedef,
    guideobjlist,
    cutscenedef,
    attenddef,
    attendrewardlist,
    invenexpanddef,
    arenaevent,
    arenaeventrankingreward,

    // cash shop and the rest
    cashshopdef,
    cashshopcategoryevent,
    cashproduct,
    cashproductitemlist,
    cashpurchaselogname,
    contentslimitdef,
    filterworddef,
    characterevent,
    charactereventrewardlist,
    characterexpprice,
    countrydef,
    vehicledef,                 // 105
    purchasingguidance,         // 106

    // dynamic bundle
    regendata,                  // 107
    nametextlist,
    gametextlist,
    interfacetextlist,
    errortextlist,
    loadinginfolist,
}

/// <summary>
/// Text tables of g_CommonDataBundleName; ToString() is the asset name. LoadAsset loads 0..4.
/// </summary>
public enum EDATA_IN_COMMON_ASSET_NAME
{
    animationdef = 0,
    atlasfilelist,
    filelist,
    modelfilelist,
    modellist,
}

/// <summary>
/// Resource folders of CResourceManager, also the PathType column of FileList. 39 is fixed: the
/// effect code treats PathType 39 as the dynamic effect pool.
/// </summary>
public enum ERESOURCE_PATH : ushort
{
    ERESOURCE_PATH_SPECIFIED_PATH = 0,      // FileName is the full path

    ERESOURCE_PATH_PREFABS = 1,             // Prefabs/
    ERESOURCE_PATH_WINDOWS = 2,             // Windows/
    ERESOURCE_PATH_ALTAS = 3,               // Altas/

    ERESOURCE_PATH_SOUNDS = 10,             // Sounds/
    ERESOURCE_PATH_SOUNDS_BGM = 11,         // Sounds/BGM/
    ERESOURCE_PATH_SOUNDS_SFX = 12,         // Sounds/SFX/

    ERESOURCE_PATH_PREFABS_EFFECT = 38,     // effect bundle
    ERESOURCE_PATH_PREFABS_EFFECT_POOL = 39, // effect from the dynamic pool
}

/// <summary>
/// Where resources come from (inspector value of the game manager).
/// </summary>
public enum ERESOURCE_LOAD_TYPE
{
    RESOURCE_LOAD = 0,          // Resources.Load
    ASSET_BUNDLE_LOAD,          // bundles from the local build
    ASSET_BUNDLE_CACHE,         // bundles from the patch server, cached
}

/// <summary>
/// AtlasFileList Type column.
/// </summary>
public enum EATLAS_TYPE : byte
{
    EATLAS_TYPE_NGUI = 0,               // sprite of an NGUI atlas under Altas/
    EATLAS_TYPE_NGUI_SPRITE2D = 1,      // texture bundle "<SpriteName>.unity3d"
}

/// <summary>
/// Unity layer names; only ToString() is used (LayerMask.NameToLayer).
/// </summary>
public enum ELayerName
{
    Hero,
    Character,
    Monster,
    Npc,
    Unit,
    Terrain,
    DropBox,
    QuestPlace,
    Fishing,
    Mine,
}
