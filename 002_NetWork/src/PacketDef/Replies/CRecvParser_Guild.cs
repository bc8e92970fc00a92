using System;
using System.Runtime.InteropServices;
using PacketDataDef;

// Replies and pushes of the guild commands, read by CRecvParser_Guild. Trailing records follow
// each struct in the order its summary gives (each block only as many as its count says).
// Guilds are known by their GuildIdx, characters by their CharacterIdx; Position is a
// SGuildPermit key, skill ids SGuildSkill keys, boss ids SGuildBoss (monster) keys.
namespace PacketDef
{
  //==================================================================================
  // the hero's guild
  //==================================================================================
  /// <summary>ANS_CREATEGUILD: the hero founded GuildInfo and holds Position in it; then PointNum POINT_INFO (the price paid).</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct ANS_CREATEGUILD
  {
    public USERPACKET_HEADER Header;
    public GUILD_INFO GuildInfo;
    public UInt16 Position;
    public UInt16 PointNum;
  }

  /// <summary>ANS_QUITGUILD: the hero left the guild.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct ANS_QUITGUILD
  {
    public USERPACKET_HEADER Header;
  }

  /// <summary>SYN_QUITGUILD: the member CharacterIdx left the guild (bKick 1: was expelled; the hero too).</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct SYN_QUITGUILD
  {
    public USERPACKET_HEADER Header;
    public UInt64 CharacterIdx;
    public Byte bKick;
  }

  /// <summary>
  /// ANS_GUILDINFO: the hero's guild (GuildInfo.GuildIdx 0: the hero has none) and the hero's
  /// Position; then MemberNum GUILDMEMBER_INFO, SkillNum GUILDSKILL_INFO.
  /// </summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct ANS_GUILDINFO
  {
    public USERPACKET_HEADER Header;
    public GUILD_INFO GuildInfo;
    public UInt16 Position;
    public UInt32 Ranking;
    public UInt16 MemberNum;
    public Byte SkillNum;
  }

  /// <summary>ANS_DELETEGUILD: the master dissolved the hero's guild.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct ANS_DELETEGUILD
  {
    public USERPACKET_HEADER Header;
  }

  //==================================================================================
  // finding and joining a guild
  //==================================================================================
  /// <summary>ANS_GUILDLIST: page Page of the guilds to join: then GuildNum GUILDLIST_INFO.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct ANS_GUILDLIST
  {
    public USERPACKET_HEADER Header;
    public UInt16 Page;
    public UInt16 GuildNum;
  }

  /// <summary>ANS_JOINWAITGUILDINFO: the guilds the hero asked to join and waits for: then GuildNum GUILDLIST_INFO.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct ANS_JOINWAITGUILDINFO
  {
    public USERPACKET_HEADER Header;
    public Byte GuildNum;
  }

  /// <summary>ANS_JOINGUILD: the hero joined GuildInfo at once (a guild that takes everyone) with Position.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct ANS_JOINGUILD
  {
    public USERPACKET_HEADER Header;
    public GUILD_INFO GuildInfo;
    public UInt16 Position;
  }

  /// <summary>ANS_JOINWAITGUILD: the hero's request to join GuildIdx waits for the guild's answer.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct ANS_JOINWAITGUILD
  {
    public USERPACKET_HEADER Header;
    public UInt64 GuildIdx;
  }

  /// <summary>ANS_CANCELJOINGUILD: the hero withdrew the request to join GuildIdx.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct ANS_CANCELJOINGUILD
  {
    public USERPACKET_HEADER Header;
    public UInt64 GuildIdx;
  }

  /// <summary>
  /// SYN_JOINGUILD: MemberInfo joined the guild GuildIdx (accepted or invited). When it is the
  /// hero, the hero now belongs to GuildIdx with MemberInfo.Position.
  /// </summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct SYN_JOINGUILD
  {
    public USERPACKET_HEADER Header;
    public UInt64 GuildIdx;
    public GUILDMEMBER_INFO MemberInfo;
  }

  /// <summary>SYN_JOINWAITGUILD: WaitInfo asked to join the hero's guild (sent to the members who may accept).</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct SYN_JOINWAITGUILD
  {
    public USERPACKET_HEADER Header;
    public GUILDWAIT_INFO WaitInfo;
  }

  /// <summary>ANS_GUILDWAITLIST: the characters waiting to join the hero's guild: then WaitNum GUILDWAIT_INFO.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct ANS_GUILDWAITLIST
  {
    public USERPACKET_HEADER Header;
    public UInt16 WaitNum;
  }

  /// <summary>ANS_ACCEPTJOINGUILD: the waiting CharacterIdx was accepted (SYN_JOINGUILD follows).</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct ANS_ACCEPTJOINGUILD
  {
    public USERPACKET_HEADER Header;
    public UInt64 CharacterIdx;
  }

  /// <summary>ANS_REJECTGUILDMEMBER: the waiting CharacterIdx was turned down.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct ANS_REJECTGUILDMEMBER
  {
    public USERPACKET_HEADER Header;
    public UInt64 CharacterIdx;
  }

  //==================================================================================
  // members
  //==================================================================================
  /// <summary>SYN_GUILDMEMBERINFO: a member's row changed (level, class, position, connection).</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct SYN_GUILDMEMBERINFO
  {
    public USERPACKET_HEADER Header;
    public GUILDMEMBER_INFO MemberInfo;
  }

  /// <summary>SYN_GUILDIN: the member CharacterIdx came on line.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct SYN_GUILDIN
  {
    public USERPACKET_HEADER Header;
    public UInt64 CharacterIdx;
  }

  /// <summary>SYN_GUILDOUT: the member CharacterIdx went off line.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct SYN_GUILDOUT
  {
    public USERPACKET_HEADER Header;
    public UInt64 CharacterIdx;
  }

  /// <summary>SYN_CHANGEGUILDMASTER: OldMasterIdx handed the guild to NewMasterIdx; both get their new positions.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct SYN_CHANGEGUILDMASTER
  {
    public USERPACKET_HEADER Header;
    public UInt64 OldMasterIdx;
    public UInt16 OldPosition;
    public UInt64 NewMasterIdx;
    public UInt16 NewPosition;
  }

  /// <summary>SYN_CHANGEGUILDPOSITION: the member CharacterIdx now holds Position.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct SYN_CHANGEGUILDPOSITION
  {
    public USERPACKET_HEADER Header;
    public UInt64 CharacterIdx;
    public UInt16 Position;
  }

  /// <summary>SYN_GUILDERROR: a guild action of the hero failed after it was accepted (Header.Rtn is the error).</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct SYN_GUILDERROR
  {
    public USERPACKET_HEADER Header;
  }

  //==================================================================================
  // history, contribution, level, ranking
  //==================================================================================
  /// <summary>ANS_GUILDHISTORYLIST: the guild's history, newest first: then HistoryNum GUILDHISTORY_INFO.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct ANS_GUILDHISTORYLIST
  {
    public USERPACKET_HEADER Header;
    public UInt16 HistoryNum;
  }

  /// <summary>ANS_GUILDCONTRIBSTATE: how often the hero contributed today, per kind: then ContribNum GUILDCONTRIB_INFO.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct ANS_GUILDCONTRIBSTATE
  {
    public USERPACKET_HEADER Header;
    public Byte ContribNum;
  }

  /// <summary>
  /// ANS_GUILDCONTRIB: the hero contributed (kind ContribType, Count times today); the hero's
  /// contribution is now Contribution and the guild GuildLev with GuildExp; then PointNum
  /// POINT_INFO (the price paid and the guild points got).
  /// </summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct ANS_GUILDCONTRIB
  {
    public USERPACKET_HEADER Header;
    public UInt16 ContribType;
    public Byte Count;
    public UInt32 Contribution;
    public UInt16 GuildLev;
    public UInt64 GuildExp;
    public UInt16 PointNum;
  }

  /// <summary>SYN_GUILDMEMBERCONTRIB: the member CharacterIdx has Contribution.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct SYN_GUILDMEMBERCONTRIB
  {
    public USERPACKET_HEADER Header;
    public UInt64 CharacterIdx;
    public UInt32 Contribution;
  }

  /// <summary>SYN_GUILDEXP: the guild is now Lev with Exp.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct SYN_GUILDEXP
  {
    public USERPACKET_HEADER Header;
    public UInt16 Lev;
    public UInt64 Exp;
  }

  /// <summary>SYN_GUILDRANKING: the guild's rank is now Ranking (0: unranked).</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct SYN_GUILDRANKING
  {
    public USERPACKET_HEADER Header;
    public UInt32 Ranking;
  }

  //==================================================================================
  // skills, shop, recruiting, notice, chat
  //==================================================================================
  /// <summary>ANS_INSERTGUILDSKILL: the hero learned the guild skill SkillId at Lev; then PointNum POINT_INFO (the price).</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct ANS_INSERTGUILDSKILL
  {
    public USERPACKET_HEADER Header;
    public UInt16 SkillId;
    public UInt16 Lev;
    public UInt16 PointNum;
  }

  /// <summary>SYN_INSERTGUILDSKILL: the guild skill SkillId is being learned for the guild (at Lev) by szName.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
  public struct SYN_INSERTGUILDSKILL
  {
    public USERPACKET_HEADER Header;
    public UInt16 SkillId;
    public UInt16 Lev;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = Def.CHARACTER_NAME_SIZE)]
    public string szName;
  }

  /// <summary>ANS_GUILDSHOPITEMLIST: the guild shop: then ItemNum GUILDSHOPITEM_INFO.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct ANS_GUILDSHOPITEMLIST
  {
    public USERPACKET_HEADER Header;
    public UInt16 ItemNum;
  }

  /// <summary>ANS_GUILDRECRUITINFO: whether the guild recruits (bRecruit) and its recruiting message.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
  public struct ANS_GUILDRECRUITINFO
  {
    public USERPACKET_HEADER Header;
    public Byte bRecruit;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = Def.GUILD_RECRUIT_SIZE)]
    public string szRecruitMsg;
  }

  /// <summary>SYN_SETGUILDRECRUIT: recruiting was switched on (1) or off (0).</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct SYN_SETGUILDRECRUIT
  {
    public USERPACKET_HEADER Header;
    public Byte bRecruit;
  }

  /// <summary>SYN_SETGUILDRECRUITMSG: the recruiting message changed.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
  public struct SYN_SETGUILDRECRUITMSG
  {
    public USERPACKET_HEADER Header;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = Def.GUILD_RECRUIT_SIZE)]
    public string szRecruitMsg;
  }

  /// <summary>SYN_SETGUILDNOTICE: the guild notice changed.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
  public struct SYN_SETGUILDNOTICE
  {
    public USERPACKET_HEADER Header;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = Def.GUILD_NOTICE_SIZE)]
    public string szNotice;
  }

  /// <summary>ANS_GUILDCHATLIST: the guild chat kept by the server, oldest first: then ChatNum GUILDCHAT_INFO.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct ANS_GUILDCHATLIST
  {
    public USERPACKET_HEADER Header;
    public UInt16 ChatNum;
  }

  //==================================================================================
  // guild boss
  //==================================================================================
  /// <summary>ANS_GUILDBOSSLIST: the guild bosses of this period: then BossNum GUILDBOSS_INFO.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct ANS_GUILDBOSSLIST
  {
    public USERPACKET_HEADER Header;
    public Byte BossNum;
  }

  /// <summary>ANS_RECALLGUILDBOSS: the hero recalled the boss MonsterId; then PointNum POINT_INFO (the price).</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct ANS_RECALLGUILDBOSS
  {
    public USERPACKET_HEADER Header;
    public UInt16 MonsterId;
    public UInt16 PointNum;
  }

  /// <summary>SYN_RECALLGUILDBOSS: the member szName recalled the boss MonsterId (on field FieldId).</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
  public struct SYN_RECALLGUILDBOSS
  {
    public USERPACKET_HEADER Header;
    public UInt16 MonsterId;
    public UInt16 FieldId;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = Def.CHARACTER_NAME_SIZE)]
    public string szName;
  }

  /// <summary>SYN_GUILDBOSSRECALLEFFECT: the recall effect EffectId plays at (PosX, PosY) of the field.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct SYN_GUILDBOSSRECALLEFFECT
  {
    public USERPACKET_HEADER Header;
    public UInt16 EffectId;
    public Single PosX;
    public Single PosY;
  }

  /// <summary>
  /// SYN_GUILDBOSSREWARD: the boss MonsterId was beaten and its reward given: then ItemNum
  /// ITEM_INFO, PointNum POINT_INFO, BootyNum BOOTY_INFO (totals).
  /// </summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct SYN_GUILDBOSSREWARD
  {
    public USERPACKET_HEADER Header;
    public UInt16 MonsterId;
    public UInt16 ItemNum;
    public UInt16 PointNum;
    public UInt16 BootyNum;
  }
}

namespace PacketDataDef
{
  /// <summary>A guild as its members see it.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
  public struct GUILD_INFO
  {
    public UInt64 GuildIdx;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = PacketDef.Def.GUILD_NAME_SIZE_MAX + 1)]
    public string szName;
    public UInt16 MarkId;
    public UInt16 Lev;
    public UInt64 Exp;
    public UInt64 MasterIdx;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = PacketDef.Def.CHARACTER_NAME_SIZE)]
    public string szMasterName;
    public UInt16 MemberNum;
    public UInt16 MaxMemberNum;
    public Byte bRecruit;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = PacketDef.Def.GUILD_RECRUIT_SIZE)]
    public string szRecruitMsg;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = PacketDef.Def.GUILD_NOTICE_SIZE)]
    public string szNotice;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = PacketDef.Def.GUILD_DATE_SIZE)]
    public string szCreateDate;
  }

  /// <summary>A member of the hero's guild.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
  public struct GUILDMEMBER_INFO
  {
    public UInt64 Idx;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = PacketDef.Def.CHARACTER_NAME_SIZE)]
    public string szName;
    public Byte Race;
    public Byte Class;
    public UInt16 Lev;
    public UInt16 Position;
    public UInt32 Contribution;
    public Byte bConnect;
  }

  /// <summary>A guild in the join list.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
  public struct GUILDLIST_INFO
  {
    public UInt64 GuildIdx;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = PacketDef.Def.GUILD_NAME_SIZE_MAX + 1)]
    public string szName;
    public UInt16 MarkId;
    public UInt16 Lev;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = PacketDef.Def.CHARACTER_NAME_SIZE)]
    public string szMasterName;
    public UInt16 MemberNum;
    public UInt16 MaxMemberNum;
    public UInt32 Ranking;
    public Byte bRecruit;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = PacketDef.Def.GUILD_RECRUIT_SIZE)]
    public string szRecruitMsg;
  }

  /// <summary>A line of the guild history: what (Type) happened to whom (szName), with a value, when.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
  public struct GUILDHISTORY_INFO
  {
    public Byte Type;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = PacketDef.Def.CHARACTER_NAME_SIZE)]
    public string szName;
    public UInt32 Value;
    public DATETIME_INFO RegDt;
  }

  /// <summary>A character waiting to join the guild.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
  public struct GUILDWAIT_INFO
  {
    public UInt64 Idx;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = PacketDef.Def.CHARACTER_NAME_SIZE)]
    public string szName;
    public Byte Race;
    public Byte Class;
    public UInt16 Lev;
    public UInt32 GearScore;
  }

  /// <summary>How often the hero made the contribution ContribType today.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct GUILDCONTRIB_INFO
  {
    public UInt16 ContribType;
    public Byte Count;
  }

  /// <summary>A guild skill the guild has, at Lev.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct GUILDSKILL_INFO
  {
    public UInt16 SkillId;
    public UInt16 Lev;
  }

  /// <summary>An item of the guild shop: Id is the row bought by ANS_BUY_GUILDSHOP_ITEM, BuyCount the hero's purchases of it.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct GUILDSHOPITEM_INFO
  {
    public UInt16 Id;
    public UInt16 ItemId;
    public UInt32 Amount;
    public UInt16 PointType;
    public Int64 Price;
    public UInt16 BuyCount;
    public UInt16 MaxBuyCount;
  }

  /// <summary>A line of the guild chat.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
  public struct GUILDCHAT_INFO
  {
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = PacketDef.Def.CHARACTER_NAME_SIZE)]
    public string szName;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = PacketDef.Def.CHAT_MSG_SIZE)]
    public string szMsg;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = PacketDef.Def.CHAT_DATE_SIZE)]
    public string szDate;
  }

  /// <summary>A guild boss of this period and whether the guild got its reward already.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct GUILDBOSS_INFO
  {
    public UInt16 MonsterId;
    public Byte bRewardRecv;
  }
}
