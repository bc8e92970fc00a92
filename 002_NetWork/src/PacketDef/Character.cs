using System;
using System.Runtime.InteropServices;
using PacketDataDef;

// Character packets: select screen, world entry, movement, status pushes, currency, friends,
// rankings and living contents (CRecvParser_Character). Id is the runtime object id of a
// character in the world, Idx its permanent index.
namespace PacketDef
{
  //==================================================================================
  // character select
  //==================================================================================
  [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
  public struct REQ_CREATECHARACTER
  {
    public USERPACKET_HEADER Header;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = Def.CHARACTER_NAME_SIZE)]
    public string szName;
    public UInt16 Race;
    public UInt16 Class;
    public Byte Gender;
    public Byte Hair;
  }

  /// <summary>Reply of ANS_CREATECHARACTER; bFirst 1 when it is the account's first character.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct ANS_INSERTCHARACTER
  {
    public USERPACKET_HEADER Header;
    public UInt64 Idx;
    public Byte bFirst;
  }

  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct REQ_DELETECHARACTER
  {
    public USERPACKET_HEADER Header;
    public UInt64 Idx;
  }

  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct ANS_DELETECHARACTER
  {
    public USERPACKET_HEADER Header;
    public UInt64 Idx;
  }

  /// <summary>The account's characters; bModel 1 also loads their models on the select screen.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct REQ_CHARACTERLIST
  {
    public USERPACKET_HEADER Header;
    public Byte bModel;
  }

  /// <summary>
  /// Reply of ANS_CHARACTERLIST, followed by CharacterNum CHARACTERLIST_INFO, CharacterItemNum
  /// CHARACTERITEMLIST_INFO and CharacterWingInfo CHARACTERWING_INFO.
  /// </summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct ANS_SELECTCHARACTERLIST
  {
    public USERPACKET_HEADER Header;
    public Byte CharacterNum;
    public UInt16 CharacterItemNum;
    public Byte CharacterWingInfo;
  }

  /// <summary>Load the character Idx into the world.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct REQ_CHARACTERINFO
  {
    public USERPACKET_HEADER Header;
    public UInt64 Idx;
  }

  /// <summary>
  /// The hero, followed in this order by ItemNum ITEM_INFO, ItemCoolTimeNum ITEM_COOLTIME_INFO,
  /// PointNum POINT_INFO, PointChargeNum POINT_CHARGE_INFO, BootyNum BOOTY_INFO, SkillNum SKILL_INFO,
  /// InfluenceNum INFLUENCE_INFO, QuickSlotNum QUICKSLOT_INFO, EventNum CHARACTEREVENT_INFO,
  /// bWingInfo WING_INFO, bGuildInfo CHARACTER_GUILDINFO and MonsterNum CHARACTER_MONSTERINFO.
  /// </summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct ANS_CHARACTERINFO
  {
    public USERPACKET_HEADER Header;
    public CHARACTER_INFO CharacterInfo;
    public UInt16 InvenMaxSize;
    public UInt16 WareHouseMaxSize;
    public UInt64 RestExp;
    public UInt32 RestExpRate;
    public UInt16 ItemNum;
    public Byte ItemCoolTimeNum;
    public Byte PointNum;
    public Byte PointChargeNum;
    public UInt16 BootyNum;
    public Byte SkillNum;
    public Byte InfluenceNum;
    public Byte QuickSlotNum;
    public Byte EventNum;
    public Byte bWingInfo;
    public Byte bGuildInfo;
    public UInt16 MonsterNum;
  }
  //==================================================================================
  // world entry and movement
  //==================================================================================
  /// <summary>Enter the loaded map; a dungeon gives its server token and field, else 0, 0.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct REQ_ENTERMAP
  {
    public USERPACKET_HEADER Header;
    public UInt64 Token;
    public UInt16 FieldId;
  }

  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct ANS_ENTERMAP
  {
    public USERPACKET_HEADER Header;
    public Single PosX;
    public Single PosY;
    public Single DirX;
    public Single DirY;
  }

  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct REQ_EXITMAP
  {
    public USERPACKET_HEADER Header;
  }

  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct ANS_EXITMAP
  {
    public USERPACKET_HEADER Header;
  }

  /// <summary>
  /// Another character came into view (SYN_ENTER_CHARACTER), followed by bGuildInfo
  /// CHARACTER_GUILDINFO, EquipItemNum EQUIPITEM_INFO, InfluenceNum INFLUENCE_INFO and bWingInfo
  /// WING_INFO.
  /// </summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct SYN_CHARACTERIN
  {
    public USERPACKET_HEADER Header;
    public CHARACTER_INFO CharacterInfo;
    public Byte bGuildInfo;
    public Byte EquipItemNum;
    public Byte InfluenceNum;
    public Byte bWingInfo;
  }

  /// <summary>SYN_EXIT_CHARACTER: the character Id left the view.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct SYN_CHARACTEROUT
  {
    public USERPACKET_HEADER Header;
    public UInt32 Id;
  }

  /// <summary>SYN_UPDATE_MONSTER: a monster the character sees came (MonsterInfo.bInsert 1) or went.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct SYN_CHARACTERMONSTER
  {
    public USERPACKET_HEADER Header;
    public CHARACTER_MONSTERINFO MonsterInfo;
  }

  /// <summary>REQ_MOVE_CHARACTER: a move from (PosX, PosY) to (DestPosX, DestPosY) over navigation cells.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct REQ_MOVECHARACTER
  {
    public USERPACKET_HEADER Header;
    public Single PosX;
    public Single PosY;
    public Single DestPosX;
    public Single DestPosY;
    public Int32 CellIdx;
    public Int32 DestCellIdx;
    public Single MoveSpeed;
  }

  /// <summary>ANS_MOVE_CHARACTER: the server's position and speed when it corrects the hero.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct ANS_MOVECHARACTER
  {
    public USERPACKET_HEADER Header;
    public Single PosX;
    public Single PosY;
    public Single MoveSpeed;
  }

  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct SYN_MOVECHARACTER
  {
    public USERPACKET_HEADER Header;
    public UInt32 Id;
    public Single PosX;
    public Single PosY;
    public Single DestPosX;
    public Single DestPosY;
    public Int32 CellIdx;
    public Int32 DestCellIdx;
  }

  /// <summary>REQ_MOVE_MAP: travel to the world-map field FieldId.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct REQ_MOVEMAP
  {
    public USERPACKET_HEADER Header;
    public UInt16 FieldId;
    public Byte UseType; // EPOINTUSE_TYPE of the move's price; 0: a walk, free
  }

  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct ANS_MOVEMAP
  {
    public USERPACKET_HEADER Header;
    public UInt16 FieldId;
    public Single PosX;
    public Single PosY;
  }

  /// <summary>Another character was moved inside the map; bMoving 1 when it keeps walking.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct SYN_MOVEMAP
  {
    public USERPACKET_HEADER Header;
    public UInt32 Id;
    public Single PosX;
    public Single PosY;
    public Byte bMoving;
  }
  //==================================================================================
  // status pushes
  //==================================================================================
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct SYN_CHARACTERSTAT
  {
    public USERPACKET_HEADER Header;
    public UInt32 Id;
    public Int32 PhyAttack;
    public Int32 PhyDefense;
    public Int32 MagAttack;
    public Int32 MagDefense;
    public Int32 CriticalAttack;
    public Int32 CriticalBlock;
    public Int32 PhyAttackBlock;
    public Int32 MagAttackBlock;
    public Int32 Hit;
    public Int32 Dodge;
    public Int32 Critical;
    public Int32 BlockDisorder;
    public Int32 PenetrateRate;
    public Int32 NeglectRate;
    public Int32 SkillCoolTime;
    public Int32 ObjectDamage;
    public Int32 ObjectDamageBlock;
    public Int32 AbsorbHp;
    public Int32 AbsorbMp;
    public Int32 HpAttack;
    public Int32 MpAttack;
    public Int32 TrueDamage;
  }

  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct SYN_CHARACTERGEARSCORE
  {
    public USERPACKET_HEADER Header;
    public UInt32 Id;
    public UInt32 LevScore;
    public UInt32 ItemScore;
    public UInt32 SkillScore;
    public UInt32 WingScore;
    public UInt32 AstraScore;
  }

  /// <summary>REQ_UPDATE_CHARACTER_OPTION: the ECHARACTER_OPTION bits of the hero.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct REQ_UPDATECHARACTEROPTION
  {
    public USERPACKET_HEADER Header;
    public UInt32 Options;
  }

  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct ANS_UPDATECHARACTEROPTION
  {
    public USERPACKET_HEADER Header;
    public UInt32 Options;
  }

  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct SYN_UPDATECHARACTEROPTION
  {
    public USERPACKET_HEADER Header;
    public UInt32 Id;
    public UInt32 Options;
  }

  /// <summary>
  /// REQ_UPDATE_CHARACTER_STATUS: use the item in slot Pos to change the name (szName), race and
  /// hair, gender or country; fields the item does not change carry the current value or 0.
  /// </summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
  public struct REQ_UPDATECHARACTERSTATUS
  {
    public USERPACKET_HEADER Header;
    public UInt64 Pos;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = Def.CHARACTER_NAME_SIZE)]
    public string szName;
    public Byte Race;
    public Byte Hair;
    public Byte Gender;
    public Byte Country;
  }

  /// <summary>The new status and the used item (ItemInfo, Amount 0 when used up).</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
  public struct ANS_UPDATECHARACTERSTATUS
  {
    public USERPACKET_HEADER Header;
    public ITEM_INFO ItemInfo;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = Def.CHARACTER_NAME_SIZE)]
    public string szName;
    public Byte Race;
    public Byte Hair;
    public Byte Gender;
    public Byte Country;
  }

  [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
  public struct SYN_UPDATECHARACTERSTATUS
  {
    public USERPACKET_HEADER Header;
    public UInt32 Id;
    public UInt64 Idx;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = Def.CHARACTER_NAME_SIZE)]
    public string szName;
    public Byte Race;
    public Byte Hair;
    public Byte Gender;
    public Byte Country;
  }

  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct SYN_CHARACTERHP
  {
    public USERPACKET_HEADER Header;
    public UInt32 Id;
    public Int32 CurHp;
    public Int32 MaxHp;
  }

  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct SYN_CHARACTERMP
  {
    public USERPACKET_HEADER Header;
    public UInt32 Id;
    public Int32 CurMp;
    public Int32 MaxMp;
  }

  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct SYN_CHARACTERTP
  {
    public USERPACKET_HEADER Header;
    public UInt32 Id;
    public Int32 CurTp;
    public Int32 MaxTp;
  }

  /// <summary>The character Id was pushed or pulled to (PosX, PosY) by the influence InfluenceType.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct SYN_CHARACTERPUSHPULL
  {
    public USERPACKET_HEADER Header;
    public UInt32 Id;
    public UInt16 InfluenceType;
    public Single PosX;
    public Single PosY;
  }

  /// <summary>Move speed (SYN_UPDATE_CHARACTER_MOVESPEED) or attack speed (..._ATTACKSPEED).</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct SYN_CHARACTERSPEED
  {
    public USERPACKET_HEADER Header;
    public UInt32 Id;
    public Single Speed;
  }

  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct SYN_CHARACTERSIZE
  {
    public USERPACKET_HEADER Header;
    public UInt32 Id;
    public Single Size;
  }

  /// <summary>SYN_UPDATE_CHARACTER_RESTRICT: the restriction bits (stun, silence, root, ...).</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct SYN_CHARACTERRESTRIC
  {
    public USERPACKET_HEADER Header;
    public UInt32 Id;
    public UInt32 Restrict;
  }

  /// <summary>Damage the character Id took from the object AttackerId.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct SYN_CHARACTERDAMAGE
  {
    public USERPACKET_HEADER Header;
    public UInt32 Id;
    public Byte AttackerType; // EOBJECT_TYPE
    public UInt32 AttackerId;
    public UInt16 SkillId;
    public Int32 Damage;
    public Byte DamageType;
    public Int32 CurHp;
  }

  /// <summary>Exp gained (Exp plus BonusExp) and the new total CurExp.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct SYN_CHARACTEREXP
  {
    public USERPACKET_HEADER Header;
    public UInt32 Id;
    public Int64 Exp;
    public Int64 BonusExp;
    public Int64 CurExp;
  }

  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct SYN_CHARACTERLEVELUP
  {
    public USERPACKET_HEADER Header;
    public UInt32 Id;
    public UInt16 Lev;
    public Int64 Exp;
    public Int64 MaxExp;
  }

  /// <summary>REQ_GET_CHARACTER_RESTEXP: claim the rest exp (Type: how it is paid).</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct REQ_CHARACTERRESTEXP
  {
    public USERPACKET_HEADER Header;
    public Byte Type;
  }

  /// <summary>Exp gained; PointType/PointBalance the paid currency; followed by ItemNum ITEM_INFO.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct ANS_CHARACTERRESTEXP
  {
    public USERPACKET_HEADER Header;
    public UInt64 Exp;
    public UInt16 PointType;
    public Int64 PointBalance;
    public UInt16 ItemNum;
  }
  //==================================================================================
  // currency
  //==================================================================================
  /// <summary>SYN_UPDATE_POINT: the new Balance of the currency Type; Log is why it changed.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct SYN_UPDATEPOINT
  {
    public USERPACKET_HEADER Header;
    public UInt16 Type;
    public Int64 Balance;
    public UInt32 Log;
  }

  /// <summary>SYN_UPDATE_POINTCHARGE: a recharging currency; InitTime is the next recharge in seconds.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct SYN_UPDATEPOINTCHARGE
  {
    public USERPACKET_HEADER Header;
    public UInt16 Type;
    public Int64 Balance;
    public Single InitTime;
  }

  /// <summary>Recharge the currency Type paying with PriceType.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct REQ_CHARGEPOINT
  {
    public USERPACKET_HEADER Header;
    public UInt16 Type;
  }

  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct ANS_CHARGEPOINT
  {
    public USERPACKET_HEADER Header;
    public UInt16 Type;
    public Int64 Balance;
    public UInt16 PriceType;
    public Int64 PriceBalance;
  }

  /// <summary>Exchange Amount of the currency Type into its exchange currency.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct REQ_EXCHANGEPOINT
  {
    public USERPACKET_HEADER Header;
    public UInt16 Type;
    public Int64 Amount;
  }

  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct ANS_EXCHANGEPOINT
  {
    public USERPACKET_HEADER Header;
    public UInt16 Type;
    public Int64 Balance;
    public UInt16 ExchangeType;
    public Int64 ExchangeBalance;
  }

  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct REQ_USEPOINT
  {
    public USERPACKET_HEADER Header;
    public UInt16 Type;
    public Int64 Amount;
    public Byte UseType; // EPOINTUSE_TYPE
  }

  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct ANS_USEPOINT
  {
    public USERPACKET_HEADER Header;
    public UInt16 Type;
    public Int64 Balance;
  }
  //==================================================================================
  // revive, transform, state
  //==================================================================================
  /// <summary>Revive in place (Type 1, paid) or at the village (Type 0).</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct REQ_REVIVE
  {
    public USERPACKET_HEADER Header;
    public Byte Type;
  }

  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct ANS_REVIVE
  {
    public USERPACKET_HEADER Header;
    public UInt16 FieldId;
    public Single PosX;
    public Single PosY;
    public Int32 CurHp;
    public Int32 CurMp;
  }

  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct SYN_REVIVE
  {
    public USERPACKET_HEADER Header;
    public UInt32 Id;
    public Single PosX;
    public Single PosY;
    public Int32 CurHp;
    public Int32 CurMp;
  }

  /// <summary>Transform into the registered transform (or back).</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct REQ_TRANSFORM
  {
    public USERPACKET_HEADER Header;
  }

  /// <summary>TransformId 0: back to normal; else the form, its level and duration (seconds).</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct ANS_TRANSFORM
  {
    public USERPACKET_HEADER Header;
    public UInt16 TransformId;
    public UInt16 TransformLev;
    public Single TransformTime;
    public Int32 CurTp;
    public Int32 MaxTp;
  }

  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct SYN_TRANSFORM
  {
    public USERPACKET_HEADER Header;
    public UInt32 Id;
    public UInt16 TransformId;
    public UInt16 TransformLev;
  }

  /// <summary>Register the transform booty TransformId for the transform button.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct REQ_REGISTERTRANSFORM
  {
    public USERPACKET_HEADER Header;
    public UInt16 TransformId;
  }

  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct ANS_REGISTERTRANSFORM
  {
    public USERPACKET_HEADER Header;
    public UInt16 TransformId;
  }

  /// <summary>REQ_CHANGE_STATE: the hero's EOBJECT_STATE (e.g. riding the vehicle).</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct REQ_CHANGESTATE
  {
    public USERPACKET_HEADER Header;
    public UInt32 State;
  }

  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct ANS_CHANGESTATE
  {
    public USERPACKET_HEADER Header;
    public UInt32 State;
  }

  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct SYN_CHANGESTATE
  {
    public USERPACKET_HEADER Header;
    public UInt32 Id;
    public UInt32 State;
  }

  /// <summary>REQ_CHANGE_PVPSTATE: the hero's EOBJECT_PVPSTATE.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct REQ_CHANGEPVPSTATE
  {
    public USERPACKET_HEADER Header;
    public Byte PvpState;
  }

  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct ANS_CHANGEPVPSTATE
  {
    public USERPACKET_HEADER Header;
    public Byte PvpState;
  }

  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct SYN_CHANGEPVPSTATE
  {
    public USERPACKET_HEADER Header;
    public UInt32 Id;
    public Byte PvpState;
  }
  //==================================================================================
  // quick slots
  //==================================================================================
  /// <summary>REQ_REGISTER_QUICKSLOT: put Id (item or skill def id, 0 clears) in the slot Slot.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct REQ_REGISTERQUICKSLOT
  {
    public USERPACKET_HEADER Header;
    public QUICKSLOT_INFO QuickSlotInfo;
  }

  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct ANS_REGISTERQUICKSLOT
  {
    public USERPACKET_HEADER Header;
    public QUICKSLOT_INFO QuickSlotInfo;
  }

  /// <summary>REQ_REGISTER_QUICKSLOT_LIST: followed by QuickSlotNum QUICKSLOT_INFO.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct REQ_REGISTERQUICKSLOTLIST
  {
    public USERPACKET_HEADER Header;
    public Byte QuickSlotNum;
  }

  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct ANS_REGISTERQUICKSLOTLIST
  {
    public USERPACKET_HEADER Header;
  }

  /// <summary>ANS_UPDATE_QUICKSLOT: the server changed one slot.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct ANS_UPDATEQUICKSLOT
  {
    public USERPACKET_HEADER Header;
    public QUICKSLOT_INFO QuickSlotInfo;
  }
  //==================================================================================
  // other players, friends
  //==================================================================================
  /// <summary>Look at the character CharacterIdx.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct REQ_VIEWCHARACTERINFO
  {
    public USERPACKET_HEADER Header;
    public UInt64 CharacterIdx;
  }

  /// <summary>bCharacter 1: followed by VIEWCHARACTER_INFO, EquipItemNum ITEM_INFO and bWingInfo WING_INFO.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct ANS_VIEWCHARACTERINFO
  {
    public USERPACKET_HEADER Header;
    public Byte bCharacter;
    public Byte EquipItemNum;
    public Byte bWingInfo;
  }

  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct REQ_FRIENDLIST
  {
    public USERPACKET_HEADER Header;
  }

  /// <summary>Followed by FriendInfoNum FRIEND_INFO.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct ANS_FRIENDLIST
  {
    public USERPACKET_HEADER Header;
    public UInt16 FriendInfoNum;
  }

  /// <summary>A friend changed (logged in or out, level, ...).</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct SYN_FRIENDINFO
  {
    public USERPACKET_HEADER Header;
    public FRIEND_INFO FriendInfo;
  }

  /// <summary>
  /// Client to server: ask FriendInfo.szName to be a friend. Server to client: FriendInfo asks to be
  /// this character's friend (answered with ANS_INSERTFRIEND).
  /// </summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct REQ_INSERTFRIEND
  {
    public USERPACKET_HEADER Header;
    public FRIEND_INFO FriendInfo;
  }

  /// <summary>
  /// Client to server: bAccept 1 accepts the request of FriendInfo, 0 refuses. Server to client:
  /// FriendInfo is the new friend.
  /// </summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct ANS_INSERTFRIEND
  {
    public USERPACKET_HEADER Header;
    public FRIEND_INFO FriendInfo;
    public Byte bAccept;
  }

  /// <summary>REQ_DELETEFRIEND: the friend named szName.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
  public struct REQ_DELETEFRIEND
  {
    public USERPACKET_HEADER Header;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = Def.CHARACTER_NAME_SIZE)]
    public string szName;
  }

  /// <summary>Reply of ANS_DELETEFIREND.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct ANS_DELETEFRIEND
  {
    public USERPACKET_HEADER Header;
    public UInt64 FriendIdx;
  }
  //==================================================================================
  // events and rankings
  //==================================================================================
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct REQ_CHARACTEREVENT
  {
    public USERPACKET_HEADER Header;
    public UInt16 EventId;
  }

  /// <summary>The character event EventId started; InitTime is when it ends (seconds from now).</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct ANS_CHARACTEREVENT
  {
    public USERPACKET_HEADER Header;
    public UInt16 EventId;
    public Int32 InitTime;
  }

  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct REQ_CHARACTERRANKINGLIST
  {
    public USERPACKET_HEADER Header;
    public Byte RankingType;
    public UInt32 Page;
  }

  /// <summary>Page of PageSize lines; Rank is the hero's own rank; followed by RankingNum CHARACTERRANKING.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct ANS_CHARACTERRANKINGLIST
  {
    public USERPACKET_HEADER Header;
    public Byte RankingType;
    public UInt32 Page;
    public UInt32 PageSize;
    public UInt32 Rank;
    public UInt32 RankingNum;
  }

  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct REQ_CHARACTERINDUNRANKINGLIST
  {
    public USERPACKET_HEADER Header;
    public Byte RankingType;
    public UInt16 IndunId;
    public UInt32 Page;
  }

  /// <summary>
  /// Followed by RankingNum CHARACTERINDUNCLEARRANKING (RankingType INDUNCLEAR) or
  /// CHARACTERBATTLESCORERANKING (BATTLESCORE).
  /// </summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct ANS_CHARACTERINDUNRANKINGLIST
  {
    public USERPACKET_HEADER Header;
    public Byte RankingType;
    public UInt32 Page;
    public UInt32 PageSize;
    public UInt32 Rank;
    public UInt32 RankingNum;
  }
  //==================================================================================
  // living contents (fishing, mining)
  //==================================================================================
  /// <summary>REQ_START_CHARACTERLIVINGCONTENTS: use the tool ItemId with the bait in slot BaitPos at (PosX, PosY).</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct REQ_STARTCHARACTERLIVINGCONTENTS
  {
    public USERPACKET_HEADER Header;
    public UInt16 ItemId;
    public UInt16 BaitPos;
    public Single PosX;
    public Single PosY;
  }

  /// <summary>Followed by ItemNum ITEM_INFO (the used bait) and BootyNum BOOTY_INFO.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct ANS_STARTCHARACTERLIVINGCONTENTS
  {
    public USERPACKET_HEADER Header;
    public UInt16 ItemNum;
    public UInt16 BootyNum;
  }

  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct SYN_STARTCHARACTERLIVINGCONTENTS
  {
    public USERPACKET_HEADER Header;
    public UInt32 Id;
    public UInt16 ItemId;
    public Single PosX;
    public Single PosY;
  }

  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct REQ_ENDCHARACTERLIVINGCONTENTS
  {
    public USERPACKET_HEADER Header;
  }

  /// <summary>The catch: followed by ItemNum ITEM_INFO, PointNum POINT_INFO and BootyNum BOOTY_INFO.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct ANS_ENDCHARACTERLIVINGCONTENTS
  {
    public USERPACKET_HEADER Header;
    public UInt16 ItemNum;
    public UInt16 PointNum;
    public UInt16 BootyNum;
  }

  /// <summary>Another character ended (Rtn &gt;= 0) or failed (-1231: nothing caught).</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct SYN_ENDCHARACTERLIVINGCONTENTS
  {
    public USERPACKET_HEADER Header;
    public UInt32 Id;
    public Int16 Rtn;
  }
  //==================================================================================
}
