using System;
using System.Runtime.InteropServices;
using PacketDataDef;

// Replies and pushes of the skill and influence commands, read by CRecvParser_Skill. Cool times
// and influence times are in milliseconds, as SKILL_INFO and INFLUENCE_INFO carry them.
namespace PacketDef
{
  /// <summary>ANS_USE_SKILL: the hero's SkillId was used (or refused: Rtn &lt; 0); CoolTime (ms) until it is ready again.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct ANS_USESKILL
  {
    public USERPACKET_HEADER Header;
    public UInt16 SkillId;
    public Single CoolTime;
  }

  /// <summary>ANS_INIT_SKILL: the hero's skills were reset: then SkillNum SKILL_INFO (what is left learnt), PointNum POINT_INFO (the price paid).</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct ANS_INITSKILL
  {
    public USERPACKET_HEADER Header;
    public Byte SkillNum;
    public UInt16 PointNum;
  }

  /// <summary>SYN_UPDATE_SKILLCOOLTIME: new cool times of the hero's skills: then SkillNum SKILL_INFO.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct SYN_UPDATESKILLCOOLTIME
  {
    public USERPACKET_HEADER Header;
    public Byte SkillNum;
  }

  /// <summary>ANS_LEARN_SKILL: the hero learnt SkillInfo (or raised its level): then PointNum POINT_INFO (the price paid).</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct ANS_LEARNSKILL
  {
    public USERPACKET_HEADER Header;
    public SKILL_INFO SkillInfo;
    public UInt16 PointNum;
  }

  /// <summary>
  /// SYN_CHARACTER_USE_SKILL, SYN_USE_SKILL_TRANSFORM and SYN_MONSTER_USE_SKILL: the object Id (a
  /// character, or a monster) uses SkillId on the object TargetId of TargetType (EOBJECT_TYPE;
  /// 0: none) or at (PosX, PosY).
  /// </summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct SYN_USESKILL
  {
    public USERPACKET_HEADER Header;
    public UInt32 Id;
    public UInt16 SkillId;
    public Byte TargetType;
    public UInt32 TargetId;
    public Single PosX;
    public Single PosY;
  }

  /// <summary>SYN_CHARACTER_USE_SKILL_ASTRA: the character Id uses the skill SkillId of its astra AstraId, as SYN_USESKILL.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct SYN_CHARACTERUSESKILLASTRA
  {
    public USERPACKET_HEADER Header;
    public UInt32 Id;
    public UInt16 AstraId;
    public UInt16 SkillId;
    public Byte TargetType;
    public UInt32 TargetId;
    public Single PosX;
    public Single PosY;
  }

  /// <summary>SYN_INSERT_CHARACTERINFLUENCE and SYN_INSERT_MONSTERINFLUENCE: the object Id got InfluenceInfo.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct SYN_INSERTINFLUENCE
  {
    public USERPACKET_HEADER Header;
    public UInt32 Id;
    public INFLUENCE_INFO InfluenceInfo;
  }

  /// <summary>SYN_UPDATE_CHARACTERINFLUENCE and SYN_UPDATE_MONSTERINFLUENCE: InfluenceId on the object Id has LeftTime (ms) and Value now.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct SYN_UPDATEINFLUENCE
  {
    public USERPACKET_HEADER Header;
    public UInt32 Id;
    public UInt16 InfluenceId;
    public Single LeftTime;
    public Int32 Value;
  }

  /// <summary>SYN_DELETE_CHARACTERINFLUENCE and SYN_DELETE_MONSTERINFLUENCE: InfluenceId on the object Id ended.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct SYN_DELETEINFLUENCE
  {
    public USERPACKET_HEADER Header;
    public UInt32 Id;
    public UInt16 InfluenceId;
  }

  /// <summary>SYN_CHARACTERINFLUENCE_FAIL: InfluenceId cast by the character Id on the object TargetId of TargetType did not take (resisted).</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct SYN_CHARACTERINFLUENCEFAIL
  {
    public USERPACKET_HEADER Header;
    public UInt32 Id;
    public UInt16 InfluenceId;
    public Byte TargetType;
    public UInt32 TargetId;
  }
}
