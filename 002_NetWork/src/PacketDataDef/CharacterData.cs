using System;
using System.Runtime.InteropServices;
using PacketDef;

// Records of the character packets: the hero and other characters, their items, currencies,
// booty, skills, influences, quick slots, wings, guild, friends, party and rankings.
namespace PacketDataDef
{
  //==================================================================================
  /// <summary>
  /// A character in the world (the hero in ANS_CHARACTERINFO, another player in SYN_CHARACTERIN):
  /// Id is its runtime object id, Idx its permanent index.
  /// </summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
  public struct CHARACTER_INFO
  {
    public UInt32 Id;
    public UInt64 Idx;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = Def.CHARACTER_NAME_SIZE)]
    public string szName;
    public UInt16 Race;
    public UInt16 Class;
    public Byte Gender;
    public Byte Hair;
    public Byte Country;
    public UInt16 Lev;
    public Int64 Exp;
    public Int64 MaxExp;
    public UInt16 FieldId;
    public Single PosX;
    public Single PosY;
    public Single DirX;
    public Single DirY;
    public Int32 CurHp;
    public Int32 MaxHp;
    public Int32 CurMp;
    public Int32 MaxMp;
    public Int32 CurTp;
    public Int32 MaxTp;
    public Single MoveSpeed;
    public Single AttackSpeed;
    public Single Size;
    public UInt32 State;       // EOBJECT_STATE
    public Byte PvpState;      // EOBJECT_PVPSTATE
    public UInt32 Options;     // ECHARACTER_OPTION bits
    public UInt32 Restrict;
    public UInt16 TransformId;
    public UInt16 TransformLev;
    public UInt16 RegisterTransformId;
    public UInt32 GearScore;
  }

  /// <summary>A character of the account on the select screen.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
  public struct CHARACTERLIST_INFO
  {
    public UInt64 Idx;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = Def.CHARACTER_NAME_SIZE)]
    public string szName;
    public UInt16 Race;
    public UInt16 Class;
    public Byte Gender;
    public Byte Hair;
    public UInt16 Lev;
    public UInt16 FieldId;
    public UInt32 GearScore;
  }

  /// <summary>An equipped item of the select-screen character Idx (Pos is its equip slot).</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct CHARACTERITEMLIST_INFO
  {
    public UInt64 Idx;
    public UInt16 ItemId;
    public UInt16 Pos;
    public Byte Enhanced;
  }

  /// <summary>The wing the select-screen character Idx wears.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct CHARACTERWING_INFO
  {
    public UInt64 Idx;
    public UInt16 WingId;
    public UInt16 CostumeId;
    public Byte Lev;
  }

  /// <summary>
  /// An item of the hero: Idx is the item's unique index, Pos its slot (equip, inventory or
  /// warehouse), Option0..3 the item ids set into it, Ability the SItemAbility its polishing rolled
  /// and PolishingCount how often it was polished.
  /// </summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct ITEM_INFO
  {
    public Int64 Idx;
    public UInt16 ItemId;
    public UInt16 Pos;
    public UInt32 Amount;
    public Byte Enhanced;
    public Byte Lev;
    public UInt32 Exp;
    public UInt32 LifeTime;
    public UInt16 Durability;
    public UInt16 Option0;
    public UInt16 Option1;
    public UInt16 Option2;
    public UInt16 Option3;
    public UInt16 Ability;
    public Byte PolishingCount;
  }

  /// <summary>An item group still cooling down: LeftTime seconds of CoolTime.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct ITEM_COOLTIME_INFO
  {
    public UInt16 CoolTimeId;
    public Single CoolTime;
    public Single LeftTime;
  }

  /// <summary>The Balance of the currency Type (EPOINT_TYPE).</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct POINT_INFO
  {
    public UInt16 Type;
    public Int64 Balance;
  }

  /// <summary>A recharging currency: InitTime seconds until the next charge.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct POINT_CHARGE_INFO
  {
    public UInt16 Type;
    public Single InitTime;
  }

  /// <summary>A booty (collected monster card) and how many the hero has, with its level.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct BOOTY_INFO
  {
    public UInt16 BootyId;
    public Int16 Amount;
    public Byte Lev;
    public UInt32 Exp;
  }

  /// <summary>A learnt skill and the seconds left of its cool time.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct SKILL_INFO
  {
    public UInt16 SkillId;
    public Byte Lev;
    public Single CoolTime;
  }

  /// <summary>An influence (buff or debuff) on an object, cast by the object CasterId.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct INFLUENCE_INFO
  {
    public UInt16 InfluenceId;
    public Byte Lev;
    public Single LeftTime;
    public Byte CasterType; // EOBJECT_TYPE
    public UInt32 CasterId;
    public Int32 Value;
  }

  /// <summary>A quick slot: Pos (EQUICK_SLOT) holds Id (item or skill def id; 0 empty).</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct QUICKSLOT_INFO
  {
    public Byte Pos;
    public UInt16 Id;
  }

  /// <summary>A character event the hero takes part in; InitTime seconds until it ends.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct CHARACTEREVENT_INFO
  {
    public UInt16 EventId;
    public Int32 InitTime;
  }

  /// <summary>The wing of a character: its state (EWING_STATE), grade, level, growth exp and the costume shown.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct WING_INFO
  {
    public UInt16 WingId;
    public Byte State; // EWING_STATE
    public Byte Grade;
    public Byte Lev;
    public UInt32 Exp;
    public UInt16 CostumeId;
    public Byte bEquip;
  }

  /// <summary>The guild of a character.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
  public struct CHARACTER_GUILDINFO
  {
    public UInt64 GuildIdx;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = Def.GUILD_NAME_SIZE_MAX + 1)]
    public string szName;
    public Byte Position;
    public UInt16 MarkId;
    public UInt16 Lev;
  }

  /// <summary>A monster in the hero's view list (bInsert 1 added, 0 removed).</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct CHARACTER_MONSTERINFO
  {
    public UInt32 Id;
    public UInt16 MonsterId;
    public Byte bInsert;
  }

  /// <summary>An item another character wears.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct EQUIPITEM_INFO
  {
    public UInt16 ItemId;
    public UInt16 Pos;
    public Byte Enhanced;
  }

  /// <summary>A party member; bConnect 0 when logged out.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
  public struct PARTYMEMBER_INFO
  {
    public UInt64 Idx;
    public UInt32 Id;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = Def.CHARACTER_NAME_SIZE)]
    public string szName;
    public UInt32 Race;
    public UInt32 Class;
    public Byte Gender;
    public Byte Country;
    public UInt16 Lev;
    public UInt32 GearScore;
    public Int32 CurHp;
    public Int32 MaxHp;
    public UInt16 FieldId;
    public Byte bConnect;
    public Byte bLeader;
  }

  /// <summary>A member of a PvP team.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
  public struct PVPTEAMMEMBER_INFO
  {
    public UInt64 Idx;
    public UInt32 Id;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = Def.CHARACTER_NAME_SIZE)]
    public string szName;
    public UInt16 Race;
    public UInt16 Class;
    public UInt16 Lev;
    public Byte Team;
  }

  /// <summary>The looked-at character of ANS_VIEWCHARACTERINFO.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
  public struct VIEWCHARACTER_INFO
  {
    public UInt64 Idx;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = Def.CHARACTER_NAME_SIZE)]
    public string szName;
    public UInt16 Race;
    public UInt16 Class;
    public Byte Gender;
    public Byte Hair;
    public Byte Face;
    public Byte Country;
    public UInt16 Lev;
    public UInt32 GearScore;
    public UInt32 Options; // ECHARACTER_OPTION bits
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = Def.GUILD_NAME_SIZE_MAX + 1)]
    public string szGuildName;
  }

  /// <summary>A friend; bConnect 1 while logged in.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
  public struct FRIEND_INFO
  {
    public UInt64 Idx;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = Def.CHARACTER_NAME_SIZE)]
    public string szName;
    public Byte Race;
    public Byte Class;
    public Byte Gender;
    public UInt16 Lev;
    public UInt32 GearScore;
    public Byte bConnect;
  }

  /// <summary>A line of the character ranking.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
  public struct CHARACTERRANKING
  {
    public UInt32 Rank;
    public UInt64 Idx;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = Def.CHARACTER_NAME_SIZE)]
    public string szName;
    public UInt16 Race;
    public UInt16 Class;
    public UInt16 Lev;
    public UInt32 GearScore;
    public Int64 Value;
  }

  /// <summary>A line of a dungeon clear-time ranking (ClearTime in seconds).</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
  public struct CHARACTERINDUNCLEARRANKING
  {
    public UInt32 Rank;
    public UInt64 Idx;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = Def.CHARACTER_NAME_SIZE)]
    public string szName;
    public UInt16 Race;
    public UInt16 Class;
    public UInt16 Lev;
    public UInt32 ClearTime;
  }

  /// <summary>A line of the battle score ranking.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
  public struct CHARACTERBATTLESCORERANKING
  {
    public UInt32 Rank;
    public UInt64 Idx;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = Def.CHARACTER_NAME_SIZE)]
    public string szName;
    public UInt16 Race;
    public UInt16 Class;
    public UInt16 Lev;
    public UInt32 Score;
  }

  /// <summary>The owner of a summoned monster (a character's Idx; 0 none).</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct PARENT_INFO
  {
    public UInt64 Idx;
    public UInt32 Id;
  }
  //==================================================================================
}
