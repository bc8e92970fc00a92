using System.Collections.Generic;

// Item, inventory, tooltip, hero-menu and cash-shop enums and the small item structs.

/// <summary>
/// One flat slot array (CItemManager.m_Items): equip slots first (EITEM_EQUIP), then the
/// inventory, then the pet inventory.
/// </summary>
public enum EITEM_SLOT_POS : ushort
{
    SLOT_INVEN_POS = 32,                            // first inventory slot, after slots 0..31 (equip, tool), which CHero.EquipItems walks
    SLOT_TOTAL_INVEN = SLOT_INVEN_POS + 184,        // end of the inventory range (184 slots)
    SLOT_PET_POS = SLOT_TOTAL_INVEN,                // first pet inventory slot
    SLOT_TOTAL_PET = SLOT_PET_POS + 30,             // end of the pet range
    SLOT_TOTAL_CNT = SLOT_TOTAL_PET,                // 246: a slot at or past it is "all slots" (SetLockItem) or no slot (market items)
}

public enum EWAREHOUSE_INDEX : ushort
{
    WAREHOUSE_CNT = 100,
}

/// <summary>
/// Equip slots (ITEM_INFO.Pos below EQUIP_SLOT_END, SItemLimit.Equip) and the hero's
/// CEquipItemInfo index. A costume slot is its base slot + 16 (16..21: CHero, CRecvParser_Character).
/// </summary>
public enum EITEM_EQUIP : ushort
{
    EQUIP_SLOT_HEAD = 0,
    EQUIP_SLOT_BODY,
    EQUIP_SLOT_LEG,
    EQUIP_SLOT_HAND,
    EQUIP_SLOT_RWEAPON,
    EQUIP_SLOT_LWEAPON,
    EQUIP_SLOT_PET = 12,
    EQUIP_SLOT_VIP,
    EQUIP_SLOT_COS_HEAD = 16,
    EQUIP_SLOT_COS_BODY,
    EQUIP_SLOT_COS_LEG,
    EQUIP_SLOT_COS_HAND,
    EQUIP_SLOT_COS_RWEAPON,
    EQUIP_SLOT_COS_LWEAPON,
    EQUIP_SLOT_END,                 // 22: first non-equip slot
    MAX_EQUIP = EQUIP_SLOT_LIVING_CONTENTS + 1, // size of CEquipItemInfo.ItemInfo: the equip slots and the tool slot (CHero.EquipItems wears what it holds)

    EQUIP_SLOT_LIVING_CONTENTS = 23, // the living-contents tool (fishing rod, pick), held, not worn
}

/// <summary>
/// SItemDEF.Type. Text id 120000 + type names it.
/// </summary>
public enum EITEM_TYPE : ushort
{
    ITEM_TYPE_NONE = 0,
    ITEM_TYPE_WEAPON = 1,
    ITEM_TYPE_ARMOR,
    ITEM_TYPE_SHIELD,
    ITEM_TYPE_GLOVE,
    ITEM_TYPE_ACC,
    ITEM_TYPE_EQUIP = ITEM_TYPE_ARMOR,  // the item manager's name for worn gear (ARMOR)
    ITEM_TYPE_WEAPON_COSTUME = 7,
    ITEM_TYPE_EQUIP_COSTUME,
    ITEM_TYPE_AVATAR,
    ITEM_TYPE_PET,
    ITEM_TYPE_PET_COSTUME,
    ITEM_TYPE_PET_BADGE,
    ITEM_TYPE_POTION,
    ITEM_TYPE_QICKUSE,              // boxes and quick-use items
    ITEM_TYPE_ITEM_BAG,
    ITEM_TYPE_SPECIAL,
    ITEM_TYPE_TOGGLE,
    ITEM_TYPE_CHARACTER_CHANGE,
    ITEM_TYPE_SKILLBOOK,
    ITEM_TYPE_RUNE,                 // polishing stones
    ITEM_TYPE_COLLECT,
    ITEM_TYPE_3D_PROPS,
    ITEM_TYPE_VEHICLE,
}

/// <summary>
/// SItemDEF.SubType: type * 100 + n. NONE (0) also means "every subtype" in filters.
/// </summary>
public enum EITEM_SUBTYPE : ushort
{
    ITEM_SUBTYPE_NONE = 0,
    ITEM_SUBTYPE_WEAPON_SWORD = 101,
    ITEM_SUBTYPE_WEAPON_BOW,
    ITEM_SUBTYPE_WEAPON_STAFF,
    ITEM_SUBTYPE_WEAPON_ARTIFACT,
    EMON_RING = 501,
    EMON_LEVITATIONSTONE,
    ITEM_SUBTYPE_COSTUME_WEAPON_SWORD = 701,
    ITEM_SUBTYPE_COSTUME_WEAPON_BOW,
    ITEM_SUBTYPE_COSTUME_WEAPON_STAFF,
    EMOD = 901,                     // avatar subtypes
    EMON,
    EDROP,
    ITEM_SUBTYPE_RECOVERY = 1301,
    ITEM_SUBTYPE_AUTOATTACK = 1401,
    ITEM_SUBTYPE_AUTOSKILL,
    ITEM_SUBTYPE_TRANSFORM,
    ITEM_SUBTYPE_ENHANCE_EVO,
    ITEM_SUBTYPE_UNABLED,
    ITEM_SUBTYPE_SHOT_TIME,
    ITEM_SUBTYPE_PRECISION_POTION,
    ITEM_SUBTYPE_PRECISION_MAGICCHIP,
    ITEM_SUBTYPE_ANCIENT_COIN = 1601,
    ITEM_SUBTYPE_TIME_CHARACTER = 1801,
    ITEM_SUBTYPE_SKILLBOOK_BATTLE = 1901,
}

/// <summary>
/// Compares item subtypes without boxing (dictionary keys of the market category tree).
/// </summary>
public sealed class ItemSubTypeComparer : IEqualityComparer<EITEM_SUBTYPE>
{
    public static readonly ItemSubTypeComparer Instance = new ItemSubTypeComparer();

    public bool Equals(EITEM_SUBTYPE x, EITEM_SUBTYPE y) { return x == y; }
    public int GetHashCode(EITEM_SUBTYPE obj) { return (int)obj; }
}

/// <summary>
/// SItemDEF.Grade; interface text 480 + grade names it.
/// </summary>
public enum EITEM_GRADE : ushort
{
    ITEM_GRADE_COMMON = 0,
    ITEM_GRADE_RARE,
    ITEM_GRADE_UNIQUE,
    ITEM_GRADE_SUPREMACY,
}

/// <summary>
/// SItemDEF.Attrib bit flags.
/// </summary>
public enum EITEM_ATTRIB : uint
{
    ITEM_ATTRIB_MAG_CREATE = 0x01,      // shown with the "made" effect in the reward box
    EITEM_ATTRB_DISASSEMBLE = 0x02,     // can be decomposed
    ITEM_ATTRIB_EXTRACT = 0x04,         // can be extracted
}

/// <summary>
/// SItemDEF.SpanType: how the item wears out.
/// </summary>
public enum EITEM_SPAN_TYPE : byte
{
    SPAN_TYPE_NONE = 0,
    SPAN_TYPE_COUNT,                    // used up by count
    SPAN_TYPE_ENDURANCE,                // wears by durability
    SPAN_TYPE_TIME,                     // expires (LifeTime)
}

/// <summary>
/// Class bits of a weapon that a character can hold (SItemLimit.Class, character option).
/// </summary>
public enum EITEM_CLASS_ATTRIB
{
    ITEM_CLASS_ATTRIB_SWORD = 0x01,
    ITEM_CLASS_ATTRIB_STAFF = 0x02,
    ITEM_CLASS_ATTRIB_BOW = 0x04,
    ITEM_CLASS_ATTRIB_ALL = 0x07,
}

public enum EITEM_REFORGE_TYPE : byte
{
    ITEM_REFORGE_TYPE_NONE = 0,
    ITEM_REFORGE_TYPE_ITEM,             // reforge scales base plus enchant
    ITEM_REFORGE_TYPE_POLISHING,        // reforge scales the polishing abilities
}

/// <summary>
/// How CItemInfoWindow shows an item (ITEM_TIP_*) and which buttons CItemToolTip offers
/// (ETT_*). An equippable inventory item is shown compared, another item basic.
/// </summary>
public enum EITEM_TOOL_TIP_TYPE
{
    ITEM_TIP_BASIC = 0,
    ITEM_TIP_COMPARE,
    ITEM_TIP_DETAIL,
    ITEM_TIP_MAINQUEST,
    ITEM_TIP_CRAFTING_REVIEW,
    ITEM_TIP_DECOMPOSE_REVIEW,
    ITEM_TOOL_TIP_POLISHING,
    ITEM_TIP_MAIL,
    ITEM_TIP_DB_VIEW,
    ITEM_TIP_DESCENT,
    ITEM_TIP_REFORGE,
    ITEM_TOOL_TIP_ITEM_COLLECT,
    ETT_SOLD,
    ETT_CRAFT_COSTUME,
    ETT_CRAFT,
    ETT_CRAFT_KIT,
    ETT_CRAFT_COSKIT,
    ETT_EQUIP_UNLECK,
    ETT_MASONRY_WEAPON,
    ETT_MASONRY_ARMOR,
    ETT_EQUIP_MON_RING,
}

public enum ETOOLTIP_BTN
{
    EBTN_1 = 0,
    EBTN_2,
    EBTN_3,
    EBTN_4,
    EBTN_MAX,
}

/// <summary>
/// What a tooltip button does (stored in its m_TempData).
/// </summary>
public enum EBUTTON_FUNC
{
    EBUTTON_FUNC_NONE = 0,
    EBUTTON_FUNC_USE,
    EBUTTON_FUNC_USE_COUNT,
    EBUTTON_FUNC_SELL_ORDER,
    EBUTTON_FUNC_EXIT_SHORTCUT,
    EBUTTON_FUNC_CRAFT_ATTACH,
    EBUTTON_FUNC_CRAFT_DETACH,
    EBUTTON_FUNC_COSKIT_ATTACH,
    EBUTTON_FUNC_COSKIT_DETACH,
    EBUTTON_FUNC_DESCENT_MATERIAL_ATTACH,
    EBUTTON_FUNC_DESCENT_DEVOURVE_ATTACH,
    EBUTTON_FUNC_MASONRY_WEAPON_ATTACH,
    EBUTTON_FUNC_MASONRY_ARMOR_ATTACH,
    EBUTTON_FUNC_ON_EQUIP_CRAFT,
    EBUTTON_FUNC_ON_EQUIP_POLISHING,
    EBUTTON_FUNC_ON_EQUIP_PAIRING,
    EBUTTON_FUNC_ON_EQUIP_MON_RING_REFORGE,
    EBUTTON_FUNC_ON_EQUIP_MON_RING_SMELTING,
    EBUTTON_FUNC_ON_USE_EQUIP_LEVELUP,
    EBUTTON_FUNC_ON_USE_EQUIP_ENHANCED,
    EBUTTON_FUNC_ON_USE_EQUIP_DECOMPOSE,
    EBUTTON_FUNC_ON_USE_PET_DECOMPOSE,
    EBUTTON_FUNC_ON_USE_PET_GIFT,
    EBUTTON_FUNC_ON_USE_PET_TROUS,
    EBUTTON_FUNC_ON_USE_AVATAR_ALCHEMY,
    EBUTTON_FUNC_ON_USE_AVATAR_CRAFT,
    EBUTTON_FUNC_ON_USE_COSTUME_OPIONSELECT,
    EBUTTON_FUNC_ON_USE_NATIONALITY_CHANGE,
    EBUTTON_FUNC_ON_USE_INDUN_INIT,
    EBUTTON_FUNC_REGIST_PET_QUICK,
    EBUTTON_FUNC_PET_QUICK_CANCEL,
    EBUTTON_FUNC_REGIST_SHOTITEM_QUICK,
    EBUTTON_FUNC_SHOTITEM_QUICK_CANCEL,
}

/// <summary>
/// Quick slots: 0..7 skills, then the HP/SP potion slots, pet, shot item, artifact and the
/// auto-use grid slot.
/// </summary>
public enum EQUICK_SLOT
{
    QUICK_HP = 8,
    QUICK_SP,
    EQUICK_SLOT_PET,
    EQUICK_SLOT_SHOTITEM,
    ARTIFACT,
    GRID_16 = 16,
    QUICK_SLOT_MAX,
}

public enum EINVENTORY_TAB
{
    EINVENTORY_TAB_ALL = 0,
    EINVENTORY_TAB_EQUIP,
    EINVENTORY_TAB_USE,
    EINVENTORY_TAB_WING,
}

/// <summary>
/// What the inventory window lists and what a click on an item does.
/// </summary>
public enum EINVENTORY_MODE
{
    ALL = 0,
    POTION,             // the warehouse (OnShowWarehouse): items to store; the NPC store opens the bag in ALL
    PART_ALCHEMY,       // alchemy ingredients
    ITEM_MARKET,        // market: items to list for sale
}

/// <summary>
/// Equipment positions of a viewed character (VIEWCHARACTER_INFO items), in equip-slot order.
/// </summary>
public enum EITEMPOS : ushort
{
    ARMOR = 0,          // head (EITEM_EQUIP.EQUIP_SLOT_HEAD)
    COAT,
    PANTS,
    GLOVE,
    WEAPON,
    SHOES,
    PET = 14,           // after the normal slots the character info walks (0..13)
    COSTUME_ARMOR = 16, // a costume slot is its base slot + 16, as the equip slots have it
    COSTUME_COAT,
    COSTUME_PANTS,
    COSTUME_GLOVE,
    COSTUME_WEAPON,
    COSTUME_SHIELD,
    COSTUME_SHOES,
    COUNT,
}

public enum ECHARACTERINFOTAB
{
    NORMAL = 0,
    COSTUME,
    NONE,
}

/// <summary>
/// The hero menu's current page (its sub-window).
/// </summary>
public enum EHEROMENUWIN_TYPE
{
    NULL = 0,
    MAIN,
    BAG,
    SKILL,
    QUEST,
    RANK,
    GUILD,
    GUILD_STORE,
    POST,
    ACHIEVE,
    ARENA,
    DUNGEON_ENTER,
    NPC_STORE,
    WAREHOUSE,
    TRANSFORM,
    WING,
    ASTRA,
    PET,
    TERRITORY,
    MAKING,
    ALCHEMY,
    MISSION,
    ATTENDENCE,
    GAMEOPTION,
    MESSENGER,
    CASHSHOP,
    ITEM_MARKET,
    ENHANCED,
    DECOMPOSE,
    CRAFT,
    CRAFT_COSTUME,
    POLISHING,
    DESCENT,
    REFORGE,
    EXTRACT,
}

public enum ENPCSTORE_TYPE
{
    NORMAL = 0,
    GUILD,
}

/// <summary>
/// Cash shop pages (the shop's tab groups).
/// </summary>
public enum ECASHSHOP_TYPE : ushort
{
    SALE = 0,
    EVENT,
    AVATAR,
    ECST_FEATURED_ITEMS,
    ECST_ALL_OCCASION_BUNDLE,
}

public enum ECASHSHOP_CELL_TYPE
{
    CST_CASH = 0,               // a product group
    CST_CASH_EVENT,             // an event product
    CST_CASH_EVENT_COUNT,       // an event product with a purchase count
}

public enum EWING_STATE : byte
{
    NONE = 0,
    NORMAL,
    OPEN,
    CLOSE,
    Wing_Exist,
}

public enum EWING_TAB_KIND
{
    WING_NORMAL = 0,
    WING_COSTUME,
}

/// <summary>
/// Who looks at a tooltip: class and level decide the red "cannot use" text.
/// </summary>
public struct SItemOwner
{
    public ECHARACTER_CLASS Class;
    public ushort Level;

    public SItemOwner(ECHARACTER_CLASS _Class, ushort _Level)
    {
        Class = _Class;
        Level = _Level;
    }
}

/// <summary>
/// Ground loot: the drop id, its effect object, what it holds.
/// </summary>
public struct SDropItem
{
    public uint Id;
    public CEffect ItemObject;  // the drop effect on the ground
    public ushort Type;         // EPROPERTY_TYPE
    public ushort ItemId;
    public int Amount;
}

/// <summary>
/// A cooldown shared by every item of one group.
/// </summary>
public struct SGroupCoolTime
{
    public ushort GroupId;
    public ushort ItemDefId;        // the item that started it
    public float StartCoolTime;
    public float EndCoolTime;
}

/// <summary>
/// Interface text ids the item manager formats (interface text list). The ability texts are
/// bases: one id per EITEMABILITY_TYPE follows each.
/// </summary>
public enum EInterface : uint
{
    iText_Item_Limit_Class = 11,
    iText_Item_Limit_Level = 200,
    iText_Item_Grade_Common = 480,
    iText_Item_Grade_Rare = 481,
    iText_Item_Grade_Unique = 482,
    iText_Item_Grade_Supremacy = 483,
    iText_Item_Type = 499,
    iText_Mag_Item_Message = 1740,              // "{0} x {1} used": the item a making or craft spent
    iText_Mag_Item_Message_Nomal = 1741,        // "Items received"
    iText_Ability_Item_Base = 3300,             // "+{0}" per ability
    iText_Ability_Item_Reforge_Base = 3400,     // "({0}" base part
    iText_Ability_Item_Reforge_Enhanced = 3600, // "+{0})" added part
    iText_Ability_RatioView_Base = 3500,        // display scale per ability (a number)
}

/// <summary>Atlas sprite ids of the UI atlases (atlas list).</summary>
public enum EUI_ATLAS_LIST : uint
{
    Atlas_Icon_EnhanceGrade_Weapon_01 = 2101,
    Atlas_Icon_EnhanceGrade_Weapon_02,
    Atlas_Icon_EnhanceGrade_Weapon_03,
    Atlas_Icon_EnhanceGrade_Weapon_04,
    Atlas_Icon_EnhanceGrade_Weapon_05,
}

/// <summary>SIndunDEF.Attrib bits.</summary>
public enum EINDUN_ATTRIB : uint
{
    INDUN_ATTRIB_NOT_USE_CHARACTER_CHANGE_ITEM = 0x01,   // no monster-transform items inside
}

/// <summary>
/// Result codes of item requests (packet Header.Rtn, negative on failure); the error text of a
/// code is the error text list entry of its absolute value.
/// </summary>
public enum EResultCode : short
{
    RESULT_OK = 0,
    RESULT_ERROR_NOT_ENOUGH_INVENTORY = -101,       // the inventory is full
    RESULT_ERROR_NOT_USE_ITEM_BY_LEVEL = -102,
    RESULT_ERROR_NOT_USE_ITEM_IN_DUN = -103,
    RESULT_WARNING_ITEM_DONT_USEITEM = -104,        // items are blocked now
    RESULT_WARNING_ITEM_DONT_USEITEM_COOLING = -105,
    RESULT_WARNING_ITEM_EQUIP = -106,               // wrong class or slot for this item
    RESULT_ERROR_ALREADY_REGISTERED_ITEM = -107,    // already in that quick slot
    RESULT_ERROR_ITEMMARKET_MAXMARKETCOUNT = -108,  // no more market listings allowed
    RESULT_ERROR_MAKE_COUNT_ZERO = -109,            // nothing to craft
}
