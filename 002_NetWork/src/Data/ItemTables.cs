using System.Collections.Generic;
using System.Runtime.InteropServices;

/// <summary>
/// Item abilities: one value per float of SItemAbility, in its field order. BEGIN is the first
/// (max HP); ITEM_ABILITY_TYPE_MAX is the count, so 0..MAX-1 are all keys of an ability table.
/// </summary>
public enum EITEMABILITY_TYPE
{
    ITEMABILITY_TYPE_BEGIN = 0,             // max HP
    ITEMABILITY_TYPE_MAXHPRATE,
    ITEMABILITY_TYPE_MAXMP,
    ITEMABILITY_TYPE_MAXMPRATE,
    ITEMABILITY_TYPE_PHYATT,
    ITEMABILITY_TYPE_PHYATTRATE,
    ITEMABILITY_TYPE_PHYDEF,
    ITEMABILITY_TYPE_PHYDEFRATE,
    ITEMABILITY_TYPE_MAGATT,
    ITEMABILITY_TYPE_MAGATTRATE,
    ITEMABILITY_TYPE_MAGDEF,
    ITEMABILITY_TYPE_MAGDEFRATE,
    ITEMABILITY_TYPE_HIT,
    ITEMABILITY_TYPE_DODGE,
    ITEMABILITY_TYPE_CRITICAL,
    ITEMABILITY_TYPE_CRITICALATTACK,
    ITEMABILITY_TYPE_CRITICALBLOCK,
    ITEMABILITY_TYPE_MOVESPEED,
    ITEMABILITY_TYPE_ATTACKSPEED,
    ITEMABILITY_TYPE_ABSORBHP,
    ITEMABILITY_TYPE_ABSORBMP,
    ITEMABILITY_TYPE_PENETRATERATE,
    ITEMABILITY_TYPE_NEGLECTRATE,
    ITEMABILITY_TYPE_ATTACK,
    ITEMABILITY_TYPE_ATTACKRATE,
    ITEMABILITY_TYPE_DEFENSE,
    ITEMABILITY_TYPE_DEFENSERATE,
    ITEMABILITY_TYPE_PHYATTBLOCK,
    ITEMABILITY_TYPE_MAGATTBLOCK,
    ITEMABILITY_TYPE_SKILLCOOLTIME,
    ITEMABILITY_TYPE_OBJECTDAMAGE,
    ITEMABILITY_TYPE_OBJECTDAMAGEBLOCK,
    ITEMABILITY_TYPE_BLOCKDISORDER,
    ITEMABILITY_TYPE_HPATTACK,
    ITEMABILITY_TYPE_MPATTACK,
    ITEMABILITY_TYPE_TRUEDAMAGE,

    ITEM_ABILITY_TYPE_MAX,
}

/// <summary>
/// Equality comparer for ability keys that compares and hashes the plain value.
/// </summary>
public sealed class ItemAbilityComparer : IEqualityComparer<EITEMABILITY_TYPE>
{
    public static readonly ItemAbilityComparer Instance = new ItemAbilityComparer();

    ItemAbilityComparer()
    {
    }

    public bool Equals(EITEMABILITY_TYPE x, EITEMABILITY_TYPE y)
    {
        return x == y;
    }

    public int GetHashCode(EITEMABILITY_TYPE obj)
    {
        return (int)obj;
    }
}

/// <summary>
/// Currencies and points (PointDef Type column).
/// </summary>
public enum EPOINT_TYPE : ushort
{
    GOLD = 0,                       // also the monster collection's level-up price (PriceType 0)
    CASH = 1,                       // real money: a price paid through the store, no balance
    DIAMOND = 5,                    // the achievement point, the same point as POINT_DAILYACHIEVEPOINT
    CRISTAL = 2,                    // the premium currency: the hero menu's counter, the cash shop's price
    ACTION_POINT = 3,
    TIME_POINT = 4,
    SKILL_POINT = 6,
    ARENA_POINT,
    GUILD_POINT,
    MILEAGE_POINT,
    IAN_POINT,
    CHAOS_DUNGEON_POINT,
    POINT_DAILYACHIEVEPOINT = 5,    // = DIAMOND: the daily achievements' points, exchanged for CRISTAL
}

/// <summary>
/// Paid actions (PointUse Type column).
/// </summary>
public enum EPOINTUSE_TYPE : ushort
{
    EPOINTUSE_TYPE_CHANNEL = 1,     // change channel
    PET_REVIVE,
}

/// <summary>
/// Booty (collected monsters and materials) kinds, BootyDef Type column.
/// </summary>
public enum EBOOTY_TYPE : ushort
{
    EBOOTY_TYPE_MONSTER_COLLECT = 1,
}

public enum EBOOTY_SUBTYPE : ushort
{
    EBOOTY_SUBTYPE_NONE = 0,
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct SItemDEF
{
    public ushort Id;
    public uint NameId;
    public uint ToolTipId;
    public uint SubToolTipId;
    public ushort Type;
    public ushort SubType;
    public ushort Grade;
    public uint Attrib;
    public uint IconId;
    public ushort ModelId;
    public uint DropObjId;
    public ushort Amount;           // stack size
    public uint Price;
    public uint Value;
    public ushort Durability;
    public byte SpanType;
    public ushort GroupId;          // cool time group
    public ushort LimitId;
    public ushort AbilityId;
    public ushort EnhanceId;
    public ushort ReforgeId;
    public ushort PolishingId;
    public ushort DecomposeId;
    public ushort CraftId;
    public float CoolTime;          // seconds between two uses (0: none)
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct SItemAbility
{
    public ushort Id;
    public float MaxHp;
    public float MaxHpRate;
    public float MaxMp;
    public float MaxMpRate;
    public float PhyAttack;
    public float PhyAttackRate;
    public float PhyDefense;
    public float PhyDefenseRate;
    public float MagAttack;
    public float MagAttackRate;
    public float MagDefense;
    public float MagDefenseRate;
    public float Hit;
    public float Dodge;
    public float Critical;
    public float CriticalAttack;
    public float CriticalBlock;
    public float MoveSpeed;
    public float AttackSpeed;
    public float AbsorbHp;
    public float AbsorbMp;
    public float PenetrateRate;
    public float NeglectRate;
    public float Attack;
    public float AttackRate;
    public float Defense;
    public float DefenseRate;
    public float PhyAttackBlock;
    public float MagAttackBlock;
    public float SkillCoolTime;
    public float ObjectDamage;
    public float ObjectDamageBlock;
    public float BlockDisorder;
    public float HpAttack;
    public float MpAttack;
    public float TrueDamage;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct SItemLimit
{
    public ushort Id;
    public ushort Class;
    public byte Equip;              // equip slot (EITEM_EQUIP); 255, past EQUIP_SLOT_END: worn nowhere
    public ushort MinLev;
    public ushort MaxLev;
}

// ItemEnhance: rows of one Id in Enhance order 0..n.
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct SItemEnhance
{
    public ushort Id;
    public ushort Enhance;
    public ushort MaterialListId;
    public ushort AbilityId;        // SItemAbility of this enhance level (flat adds and % ratios)
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct SItemEnhanceMaterial
{
    public ushort Id;
    public byte Type;
    public uint Amount;
}

// ItemEnhanceEffect: effect file per enhance level and weapon (sword, staff, bow).
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct SItemEnhanceEffect
{
    public ushort Enhance;
    public uint Weapon1;
    public uint Weapon2;
    public uint Weapon3;
}

// ItemReforge: rows of one Id in Lev order 0..n.
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct SItemReforge
{
    public ushort Id;
    public byte Lev;
    public uint Exp;                // exp to reach the next level
    public byte Type;               // EITEM_REFORGE_TYPE
    public ushort AbilityId;        // SItemAbility of this level
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct SItemReforgeExp
{
    public ushort Id;               // SItemDEF.ReforgeId: one row per material it is fed
    public ushort ItemId;           // the material, one taken a feed
    public uint Exp;                // the reforge exp it gives
    public byte PriceType;          // EPOINT_TYPE
    public uint Price;
}

// ItemCraft: rows of one Id in Grade order 0..n.
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct SItemCraft
{
    public ushort Id;
    public ushort Grade;
    public ushort ItemId;
}

// ItemCraftPrice: rows of one Id in Pos order 0..n.
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct SItemCraftPrice
{
    public ushort Id;
    public ushort Pos;              // the socket (ITEM_INFO Option0..3)
    public ushort ItemId;           // the material set into it
    public ushort Amount;           // how many of it are taken
    public byte PriceType;          // EPOINT_TYPE
    public uint Price;
}

// ItemPolishing: rows of one Id in AbilityId order 0..n.
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct SItemPolishing
{
    public ushort Id;
    public byte AbilityId;
    public ushort Ability;          // the SItemAbility a polishing may give (ITEM_INFO.Ability)
}

// ItemPolishingPrice: rows of one Id in Count order 0..n.
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct SItemPolishingPrice
{
    public ushort Id;
    public ushort Count;            // polished so far
    public byte PriceType;          // EPOINT_TYPE
    public uint Price;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct SItemMaking
{
    public ushort Id;
    public byte Type;
    public ushort ItemId;
    public byte PriceType;
    public uint Price;
    public ushort RecipeId;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct SItemMakingRecipe
{
    public ushort Id;
    public byte Type;
    public ushort ItemId;
    public ushort Amount;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct SItemMakingGroup
{
    public ushort Group;
    public ushort SubGroup;
    public ushort ItemMakingId;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct SItemDecompose
{
    public ushort Id;               // SItemDEF.DecomposeId; one row per thing the item gives
    public byte RewardType;         // EPROPERTY_TYPE
    public ushort RewardId;
    public uint MinAmount;
    public uint MaxAmount;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct SItemAlchemy
{
    public ushort ItemId;
    public ushort ItemIdEx;
    public uint Amount;
}

// ItemDescent: rows of one EnhanceId in enhance order 0..n.
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct SItemDescent
{
    public ushort EnhanceId;
    public ushort Enhance;          // the level passed on; the item goes one above it
    public byte PriceType;          // EPOINT_TYPE
    public uint Price;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct SItemBox
{
    public ushort BoxId;
    public byte Type;
    public ushort GroupId;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct SItemGacha
{
    public ushort Id;
    public ushort GroupId;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct SItemMarket
{
    public ushort ItemId;
    public byte PriceId;            // EPOINT_TYPE
    public uint MinBuyPrice;
    public uint MaxBuyPrice;
    public ushort BuyFreeRate;      // percent
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct SPointDEF
{
    public ushort Type;
    public uint NameId;
    public uint IconId;
    public uint DropObjId;
    public uint MaxPoint;
    public uint ExchangeMinPoint;
    public uint ExchangeRate;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct SPointUse
{
    public ushort Type;
    public byte PointType;
    public uint PointBalance;
}

// MaxPointList: rows of one Type in level order.
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct SMaxPoint
{
    public ushort Type;
    public uint MaxPoint;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct SBootyDEF
{
    public ushort Id;
    public uint NameId;
    public uint ToolTipId;
    public ushort Type;
    public ushort SubType;
    public ushort GroupId;
    public ushort ModelId;
    public uint DropObjId;
    public ushort LinkId;           // field id
    public ushort ExpTableId;
}

// BootyExpTable: rows of one Id in Lev order.
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct SBootyExp
{
    public ushort Id;
    public byte Lev;
    public uint Exp;
    public float Rate;
    public uint Value;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct SBootyExpPrice
{
    public ushort Id;
    public byte Lev;
    public byte PriceType;
    public uint Price;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct SCashShopDef
{
    public ushort Id;
    public ushort Category;
    public uint Attrib;
    public uint ToolTipId;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct SCashShopCategoryEvent
{
    public ushort Category;
    public ushort CharacterEventId;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct SCashProduct
{
    public ushort Id;
    public uint NameId;
    public byte Type;
    public uint Attrib;
    public ushort GroupId;
    public ushort LimitCount;
    public ushort Category;         // ECASHSHOP_CATEGORY_TYPE the product is sold in
    public byte PriceType;          // EPROPERTY_TYPE of the price; NONE: real money through the store
    public ushort PriceId;          // with POINT: the EPOINT_TYPE
    public int Price;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct SCashProductitemList
{
    public ushort ProductId;
    public byte Type;
    public ushort Id;
    public uint Amount;
}

// CashPurchaseLogName: store product names of a product for the iOS store and Adbrix.
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct SCashPurchaseLogName
{
    public ushort ProductId;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = PacketDef.Def.PAYMENT_PRODUCTCODE_LEN)]
    public string iOSPurchseProductName;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = PacketDef.Def.PAYMENT_PRODUCTCODE_LEN)]
    public string AdbrixAndroidName;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct SPurchasingGuidance
{
    public ushort Id;
    public ushort OpenLevel;
    public uint GroupNameID;
    public uint IconID;
    public ushort CashProductID;
    public ushort ShopCatergoryID;
}
