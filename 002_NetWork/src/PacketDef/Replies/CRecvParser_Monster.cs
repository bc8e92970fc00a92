using System;
using System.Runtime.InteropServices;
using PacketDataDef;

// Pushes and replies of the monster commands, read by CRecvParser_Monster. Positions are field
// coordinates (x, z of the world as PosX, PosY); speeds and sizes as the monster's stats.
namespace PacketDef
{
  /// <summary>
  /// SYN_SPAWN_MONSTER: the monster Id (definition MonsterId) entered view. LifeTime is the
  /// seconds a summon still lives (0: no limit); Parent is its owner. Then InfluenceNum
  /// INFLUENCE_INFO (its buffs and debuffs).
  /// </summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct SYN_SPAWNMONSTER
  {
    public USERPACKET_HEADER Header;
    public UInt32 Id;
    public UInt16 MonsterId;
    public Single PosX;
    public Single PosY;
    public Single DirX;
    public Single DirY;
    public Int32 CurHp;
    public Int32 MaxHp;
    public Single MoveSpeed;
    public Single AttackSpeed;
    public Single Size;
    public UInt32 Restrict;
    public PARENT_INFO ParentInfo;
    public Single LifeTime;
    public Byte InfluenceNum;
  }

  /// <summary>ANS_MOVE_MONSTER: a move of the monster Id was refused; it stands at (PosX, PosY).</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct ANS_MOVEMONSTER
  {
    public USERPACKET_HEADER Header;
    public UInt32 Id;
    public Single PosX;
    public Single PosY;
  }

  /// <summary>SYN_MOVE_MONSTER: the monster Id walks from (PosX, PosY) to (DestPosX, DestPosY).</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct SYN_MOVEMONSTER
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

  /// <summary>SYN_DESTROY_MONSTER: the monster Id left view (or its body vanished).</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct SYN_DESTROYMONSTER
  {
    public USERPACKET_HEADER Header;
    public UInt32 Id;
  }

  /// <summary>SYN_UPDATE_MONSTER_LEV: the monster Id is now level Lev.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct SYN_UPDATEMONSTERLEV
  {
    public USERPACKET_HEADER Header;
    public UInt32 Id;
    public UInt16 Lev;
  }

  /// <summary>SYN_UPDATE_MONSTER_HP: the HP of the monster Id (a heal or a new maximum).</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct SYN_UPDATEMONSTERHP
  {
    public USERPACKET_HEADER Header;
    public UInt32 Id;
    public Int32 CurHp;
    public Int32 MaxHp;
  }

  /// <summary>SYN_UPDATE_MONSTER_PUSHPULL: the monster Id is pushed or pulled (InfluenceType 24: dashes) to (PosX, PosY).</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct SYN_UPDATEMONSTERPUSHPULL
  {
    public USERPACKET_HEADER Header;
    public UInt32 Id;
    public UInt16 InfluenceType;
    public Single PosX;
    public Single PosY;
  }

  /// <summary>SYN_UPDATE_MONSTER_MOVESPEED and SYN_UPDATE_MONSTER_ATTACKSPEED: the new speed of the monster Id.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct SYN_UPDATEMONSTERSPEED
  {
    public USERPACKET_HEADER Header;
    public UInt32 Id;
    public Single Speed;
  }

  /// <summary>SYN_UPDATE_MONSTER_SIZE: the new size (radius) of the monster Id.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct SYN_UPDATEMONSTERSIZE
  {
    public USERPACKET_HEADER Header;
    public UInt32 Id;
    public Single Size;
  }

  /// <summary>SYN_UPDATE_MONSTER_RESTRIC: the restriction bits (stun, bind, silence ...) of the monster Id.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct SYN_UPDATEMONSTERRESTRIC
  {
    public USERPACKET_HEADER Header;
    public UInt32 Id;
    public UInt32 Restrict;
  }

  /// <summary>
  /// SYN_UPDATE_MONSTER_DAMAGE: the monster Id took Damage (DamageType: normal, critical, ...) from
  /// the object AttackerId of AttackerType with SkillId; CurHp is what it has left.
  /// </summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct SYN_UPDATEMONSTERDAMAGE
  {
    public USERPACKET_HEADER Header;
    public UInt32 Id;
    public Byte AttackerType;
    public UInt32 AttackerId;
    public UInt16 SkillId;
    public Int32 Damage;
    public Byte DamageType;
    public Int32 CurHp;
  }

  /// <summary>SYN_UPDATE_MONSTER_PARENTINFO: the owner of the monster Id changed (ParentInfo.Idx 0: none).</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct SYN_UPDATEMONSTERPARENTINFO
  {
    public USERPACKET_HEADER Header;
    public UInt32 Id;
    public PARENT_INFO ParentInfo;
  }
}
