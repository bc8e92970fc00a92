using System;
using System.Runtime.InteropServices;
using PacketDataDef;

// Replies and pushes of the instance dungeon commands, read by CRecvParser_InDun: matching and
// the ready check, entering (the hop to the dungeon server: ServerInfo, Token and FieldId are what
// the hero logs in with), the dungeon's state, progress, scores and missions, the reward, entry
// counts, and the event modes (arena, PvP, guild war, siege war, battle field). Trailing records
// follow each struct in the order its summary gives.
namespace PacketDef
{
  /// <summary>ANS_MATCHINGINDUN: the matching for the dungeon IndunId started (the hero waits for a group).</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct ANS_MATCHINGINDUN
  {
    public USERPACKET_HEADER Header;
    public UInt16 IndunId;
  }

  /// <summary>
  /// The dungeon is ready: log in to the dungeon server ServerInfo with Token and enter FieldId.
  /// Used by SYN_MATCHINGINDUN (State EINDUN_MATCHING_STATE.COMPLETE), ANS_INDUNENTER and
  /// ANS_SELECTARENACHARACTER.
  /// </summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
  public struct INDUNSERVER_INFO
  {
    public SERVER_INFO ServerInfo;
    public UInt32 Token;
    public UInt16 FieldId;
  }

  /// <summary>SYN_MATCHINGINDUN: the matching of IndunId is State (EINDUN_MATCHING_STATE); on COMPLETE, Server is where it runs.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
  public struct SYN_MATCHINGINDUN
  {
    public USERPACKET_HEADER Header;
    public UInt16 IndunId;
    public Byte State;
    public INDUNSERVER_INFO Server;
  }

  /// <summary>ANS_CANCELMATCHINGINDUN: the hero left the matching.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct ANS_CANCELMATCHINGINDUN
  {
    public USERPACKET_HEADER Header;
  }

  /// <summary>ANS_READYMATCHINGINDUN: ReadyUserNum of the MaxUserNum members of the group are ready.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct ANS_READYMATCHINGINDUN
  {
    public USERPACKET_HEADER Header;
    public UInt16 ReadyUserNum;
    public UInt16 MaxUserNum;
  }

  /// <summary>ANS_JOINMATCHINGINDUN: the hero joined the group (and its matching) of the dungeon IndunId.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct ANS_JOINMATCHINGINDUN
  {
    public USERPACKET_HEADER Header;
    public UInt16 IndunId;
  }

  /// <summary>SYN_INDUNSTATE: the dungeon IndunId is in State (EINDUN_STATE); Time is the seconds that state lasts.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct SYN_INDUNSTATE
  {
    public USERPACKET_HEADER Header;
    public UInt16 IndunId;
    public Byte State;
    public Single Time;
  }

  /// <summary>SYN_INDUNSTATUS: the progress of the dungeon: Progress of MaxProgress (monsters, waves), LeftTime seconds left.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct SYN_INDUNSTATUS
  {
    public USERPACKET_HEADER Header;
    public UInt16 IndunId;
    public UInt32 Progress;
    public UInt32 MaxProgress;
    public Single LeftTime;
  }

  /// <summary>SYN_INDUNSCENE: the dungeon moved on to its scene (stage) SceneId.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct SYN_INDUNSCENE
  {
    public USERPACKET_HEADER Header;
    public UInt16 IndunId;
    public UInt16 SceneId;
  }

  /// <summary>
  /// SYN_INDUNCLEAR: the dungeon IndunId ended, cleared (bClear 1) or failed, after TimeOut
  /// seconds with Score. Then RewardNum INDUNREWARD_INFO (claimed with REQ_INDUNREWARD).
  /// </summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct SYN_INDUNCLEAR
  {
    public USERPACKET_HEADER Header;
    public UInt16 IndunId;
    public Byte bClear;
    public Single TimeOut;
    public UInt32 Score;
    public Byte RewardNum;
  }

  /// <summary>ANS_INDUNREWARD: the reward of IndunId was received: then ItemNum ITEM_INFO, PointNum POINT_INFO, BootyNum BOOTY_INFO.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct ANS_INDUNREWARD
  {
    public USERPACKET_HEADER Header;
    public UInt16 IndunId;
    public UInt16 ItemNum;
    public UInt16 PointNum;
    public UInt16 BootyNum;
  }

  /// <summary>ANS_INDUNLIST: the hero's entry counts: then IndunNum INDUN_INFO.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct ANS_INDUNLIST
  {
    public USERPACKET_HEADER Header;
    public UInt16 IndunNum;
  }

  /// <summary>
  /// ANS_INDUNENTER: the entry to IndunId was granted, EnterCount entries used. bMatching 1: a
  /// matching started (the ready check follows); 0: Server is the dungeon to hop to now. Then
  /// PointNum POINT_INFO (the entry price paid).
  /// </summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
  public struct ANS_INDUNENTER
  {
    public USERPACKET_HEADER Header;
    public UInt16 IndunId;
    public UInt32 EnterCount;
    public Byte bMatching;
    public INDUNSERVER_INFO Server;
    public UInt16 PointNum;
  }

  /// <summary>ANS_INDUNMISSION: the missions of the dungeon IndunId: then MissionNum INDUNMISSION_INFO.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct ANS_INDUNMISSION
  {
    public USERPACKET_HEADER Header;
    public UInt16 IndunId;
    public Byte MissionNum;
  }

  /// <summary>ANS_CONFIRMINDUNMISSION: the mission record now reads Mission (the hero saw it).</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct ANS_CONFIRMINDUNMISSION
  {
    public USERPACKET_HEADER Header;
    public INDUNMISSION_INFO Mission;
  }

  /// <summary>ANS_CLEARINDUNMISSION: Mission was completed and rewarded: then ItemNum ITEM_INFO, PointNum POINT_INFO, BootyNum BOOTY_INFO.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct ANS_CLEARINDUNMISSION
  {
    public USERPACKET_HEADER Header;
    public INDUNMISSION_INFO Mission;
    public UInt16 ItemNum;
    public UInt16 PointNum;
    public UInt16 BootyNum;
  }

  /// <summary>ANS_INITINDUNCOUNT: the entry counts were reset with an item: ItemInfo is what is left of it; then IndunNum INDUN_INFO.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct ANS_INITINDUNCOUNT
  {
    public USERPACKET_HEADER Header;
    public ITEM_INFO ItemInfo;
    public UInt16 IndunNum;
  }

  /// <summary>
  /// ANS_INDUNEVENTRANKING: the ranking of the event dungeon IndunId; bHeroRank 1: HeroRank is
  /// the hero's own line. Then RankNum INDUNEVENTRANK_INFO.
  /// </summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
  public struct ANS_INDUNEVENTRANKING
  {
    public USERPACKET_HEADER Header;
    public UInt16 IndunId;
    public Byte bHeroRank;
    public INDUNEVENTRANK_INFO HeroRank;
    public UInt16 RankNum;
  }

  /// <summary>ANS_ARENAEVENTSCORE and SYN_ARENAEVENTSCORE: the hero's arena record in ArenaId.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct ANS_ARENAEVENTSCORE
  {
    public USERPACKET_HEADER Header;
    public UInt16 ArenaId;
    public UInt32 Rank;
    public UInt32 RankRate;
    public UInt32 Score;
    public UInt32 Win;
    public UInt32 Total;
  }

  /// <summary>ANS_ARENAEVENTRANKING: Page of the ranking of ArenaId (bMaxPage 1: the last): then RankNum ARENAEVENTRANK_INFO.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct ANS_ARENAEVENTRANKING
  {
    public USERPACKET_HEADER Header;
    public UInt16 ArenaId;
    public UInt16 Page;
    public Byte bMaxPage;
    public UInt16 RankNum;
  }

  /// <summary>ANS_ARENAEVENTMATCHING: the opponents offered in ArenaId: then CharacterNum ARENAEVENTCHARACTER_INFO.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct ANS_ARENAEVENTMATCHING
  {
    public USERPACKET_HEADER Header;
    public UInt16 ArenaId;
    public Byte CharacterNum;
  }

  /// <summary>ANS_SELECTARENACHARACTER: the fight against the character Idx is set up in Server.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
  public struct ANS_SELECTARENACHARACTER
  {
    public USERPACKET_HEADER Header;
    public UInt16 ArenaId;
    public UInt64 Idx;
    public INDUNSERVER_INFO Server;
  }

  /// <summary>
  /// The matching answers of the event modes, for the event dungeon IndunId: ANS_*EVENTMATCHING
  /// (the hero joined the queue), ANS_CANCEL*EVENTMATCHING (left it) and ANS/SYN_*EVENTMATCHINGSTATE
  /// (bMatching 1: the hero is queued, WaitCount others wait) of PvP, guild war, siege war and battle.
  /// </summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct ANS_EVENTMATCHING
  {
    public USERPACKET_HEADER Header;
    public UInt16 IndunId;
    public Byte bMatching;
    public UInt16 WaitCount;
  }

  /// <summary>ANS_UPDATESIEGEWAREVENTTAX and SYN_UPDATESIEGEWAREVENTTAX: the tax of the siege IndunId is TaxRate percent.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct ANS_UPDATESIEGEWAREVENTTAX
  {
    public USERPACKET_HEADER Header;
    public UInt16 IndunId;
    public Byte TaxRate;
  }

  /// <summary>ANS_DISTRIBSIEGEWAREVENTTAX: the collected tax of the siege IndunId was paid out: then PointNum POINT_INFO (the hero's balances).</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct ANS_DISTRIBSIEGEWAREVENTTAX
  {
    public USERPACKET_HEADER Header;
    public UInt16 IndunId;
    public UInt16 PointNum;
  }

  /// <summary>ANS_SIEGEWAREVENTGUILD: the siege IndunId is owned by the guild GuildIdx (szGuildName; 0: nobody).</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
  public struct ANS_SIEGEWAREVENTGUILD
  {
    public USERPACKET_HEADER Header;
    public UInt16 IndunId;
    public UInt64 GuildIdx;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = Def.GUILD_NAME_SIZE_MAX)]
    public string szGuildName;
  }

  /// <summary>SYN_INDUNSCORE: the team scores of the dungeon (PvP, guild war, battle): then TeamNum INDUNTEAMSCORE_INFO.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct SYN_INDUNSCORE
  {
    public USERPACKET_HEADER Header;
    public UInt16 IndunId;
    public Byte TeamNum;
  }

  /// <summary>SYN_INDUNMEMBERSCORE: the score of a member of the dungeon.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct SYN_INDUNMEMBERSCORE
  {
    public USERPACKET_HEADER Header;
    public INDUNMEMBERSCORE_INFO MemberScore;
  }

  /// <summary>SYN_INDUNMEMBERSTATE: Member joined (bRemove 0) or left (1) the hero's team in the dungeon.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
  public struct SYN_INDUNMEMBERSTATE
  {
    public USERPACKET_HEADER Header;
    public Byte bRemove;
    public PVPTEAMMEMBER_INFO Member;
  }

  /// <summary>SYN_INDUNOBJECT: the dungeon object (a monster-like gate, totem or crystal) Id is in State (0: destroyed, 1: active, 2: inactive).</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct SYN_INDUNOBJECT
  {
    public USERPACKET_HEADER Header;
    public UInt32 Id;
    public Byte State;
  }

  /// <summary>SYN_INDUNREGEN: the wave Wave of MaxWave appears in NextTime seconds.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct SYN_INDUNREGEN
  {
    public USERPACKET_HEADER Header;
    public UInt16 IndunId;
    public UInt16 Wave;
    public UInt16 MaxWave;
    public Single NextTime;
  }

  /// <summary>SYN_EVENT_INDUN: the event dungeon EventInfo started, changed or ended.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct SYN_EVENTINDUN { public USERPACKET_HEADER Header; public INDUNEVENT_INFO EventInfo; }

  /// <summary>SYN_EVENT_ARENA: the arena EventInfo started, changed or ended.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct SYN_EVENTARENA { public USERPACKET_HEADER Header; public ARENAEVENT_INFO EventInfo; }

  /// <summary>SYN_EVENT_PVP: the PvP event EventInfo started, changed or ended.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct SYN_EVENTPVP { public USERPACKET_HEADER Header; public PVPEVENT_INFO EventInfo; }

  /// <summary>SYN_EVENT_GUILDWAR: the guild war event EventInfo started, changed or ended.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct SYN_EVENTGUILDWAR { public USERPACKET_HEADER Header; public GUILDWAREVENT_INFO EventInfo; }

  /// <summary>SYN_EVENT_SIEGEWAR: the siege war event EventInfo started, changed or ended.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct SYN_EVENTSIEGEWAR { public USERPACKET_HEADER Header; public SIEGEWAREVENT_INFO EventInfo; }

  /// <summary>SYN_EVENT_BATTLE: the battle field event EventInfo started, changed or ended.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct SYN_EVENTBATTLE { public USERPACKET_HEADER Header; public BATTLEEVENT_INFO EventInfo; }
}

namespace PacketDataDef
{
  /// <summary>The hero's entries in the dungeon IndunId today.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct INDUN_INFO
  {
    public UInt16 IndunId;
    public UInt32 EnterCount;
  }

  /// <summary>A mission of a dungeon: State (EINDUN_MISSION_STATE), Progress of its goal.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct INDUNMISSION_INFO
  {
    public UInt16 MissionId;
    public Byte State;
    public UInt32 Progress;
  }

  /// <summary>The score of the team Team in the dungeon.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct INDUNTEAMSCORE_INFO
  {
    public Byte Team;
    public UInt32 Score;
  }

  /// <summary>A member of the dungeon (character Idx, object Id, its Team) with its kills, deaths and score.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct INDUNMEMBERSCORE_INFO
  {
    public UInt64 Idx;
    public UInt32 Id;
    public Byte Team;
    public UInt32 Kill;
    public UInt32 Death;
    public UInt32 Score;
  }
}
