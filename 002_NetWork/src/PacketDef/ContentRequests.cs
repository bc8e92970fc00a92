using System;
using System.Runtime.InteropServices;
using PacketDataDef;

// Quest, dungeon, arena, guild and party packets that the network manager sends, and the
// invitations the server forwards which first-commit code keeps in its notice alarms.
namespace PacketDef
{
  //==================================================================================
  // quests
  //==================================================================================
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct REQ_ADDQUEST
  {
    public USERPACKET_HEADER Header;
    public UInt16 QuestId;
  }

  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct REQ_QUESTREWARD
  {
    public USERPACKET_HEADER Header;
    public UInt16 QuestId;
  }

  /// <summary>The hero reached the quest position (or object) Id of a running quest.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct REQ_QUESTPROCESS
  {
    public USERPACKET_HEADER Header;
    public UInt16 Id;
  }
  //==================================================================================
  // dungeons and matching
  //==================================================================================
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct REQ_INDUNENTER
  {
    public USERPACKET_HEADER Header;
    public UInt16 IndunId;
  }

  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct REQ_EXITINDUN
  {
    public USERPACKET_HEADER Header;
  }

  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct REQ_CANCELMATCHINGINDUN
  {
    public USERPACKET_HEADER Header;
  }

  /// <summary>
  /// Server to client: the matching found a group and asks whether the hero is ready. Client to
  /// server: the hero is ready.
  /// </summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct REQ_READYMATCHINGINDUN
  {
    public USERPACKET_HEADER Header;
    public UInt16 FieldId;
    public Byte bReady;
  }

  /// <summary>The character UserIdx (szName) invites the hero into the dungeon FieldId.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
  public struct ANS_INVITEMATCHINGINDUN
  {
    public USERPACKET_HEADER Header;
    public UInt64 UserIdx;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = Def.CHARACTER_NAME_SIZE)]
    public string szName;
    public UInt16 FieldId;
  }

  /// <summary>Join the dungeon group of the character UserIdx in FieldId (accepting ANS_INVITEMATCHINGINDUN).</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct REQ_JOINMATCHINGINDUN
  {
    public USERPACKET_HEADER Header;
    public UInt64 UserIdx;
    public UInt16 FieldId;
  }

  /// <summary>REQ_INITINDUNCOUNT: reset the dungeon entry counts with the item in Pos.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct REQ_INITINDUNCOUNT
  {
    public USERPACKET_HEADER Header;
    public UInt64 Pos;
  }

  /// <summary>
  /// A request about one event dungeon IndunId: REQ_INDUNEVENTRANKING, REQ_ARENAEVENTSCORE,
  /// REQ_ARENAEVENTMATCHING, the *EVENTMATCHINGSTATE requests and REQ_SIEGEWAREVENTGUILD.
  /// </summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct REQ_EVENTINDUN
  {
    public USERPACKET_HEADER Header;
    public UInt16 IndunId;
  }

  /// <summary>Page (from 1) of the arena ranking of ArenaId.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct REQ_ARENAEVENTRANKING
  {
    public USERPACKET_HEADER Header;
    public UInt16 ArenaId;
    public UInt16 Page;
  }

  /// <summary>The opponent Idx (one of those ANS_ARENAEVENTMATCHING offered) the hero fights in ArenaId.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct REQ_SELECTARENACHARACTER
  {
    public USERPACKET_HEADER Header;
    public UInt16 ArenaId;
    public UInt64 Idx;
  }
  //==================================================================================
  // guild
  //==================================================================================
  /// <summary>
  /// Client to server: invite the character CharacterIdx into the hero's guild. Server to client:
  /// the character CharacterIdx (szName) invites the hero into the guild GuildIdx (szGuildName).
  /// </summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
  public struct REQ_INVITEGUILD
  {
    public USERPACKET_HEADER Header;
    public UInt64 CharacterIdx;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = Def.CHARACTER_NAME_SIZE)]
    public string szName;
    public UInt64 GuildIdx;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = Def.GUILD_NAME_SIZE_MAX + 1)]
    public string szGuildName;
  }

  /// <summary>
  /// Client to server: the answer (bAccept 1 yes) to the invitation of CharacterIdx into GuildIdx.
  /// Server to client: the result of the hero's own invitation.
  /// </summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct ANS_INVITEGUILD
  {
    public USERPACKET_HEADER Header;
    public UInt64 CharacterIdx;
    public UInt64 GuildIdx;
    public Byte bAccept;
  }

  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct REQ_RECALLGUILDBOSS
  {
    public USERPACKET_HEADER Header;
    public UInt16 MonsterId;
  }
  //==================================================================================
  // party
  //==================================================================================
  /// <summary>
  /// Client to server: invite the character CharacterIdx into a party. Server to client: MemberInfo
  /// asks the hero to join (answered with ANS_JOINPARTY).
  /// </summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct REQ_JOINPARTY
  {
    public USERPACKET_HEADER Header;
    public UInt64 CharacterIdx;
    public PARTYMEMBER_INFO MemberInfo;
  }

  /// <summary>
  /// Client to server: the answer (bAccept 1 yes) to the party request of MemberInfo. Server to
  /// client: the result of the hero's own request.
  /// </summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct ANS_JOINPARTY
  {
    public USERPACKET_HEADER Header;
    public PARTYMEMBER_INFO MemberInfo;
    public Byte bAccept;
  }

  /// <summary>Leave the party (CharacterIdx the hero) or, as leader, expel CharacterIdx.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct REQ_QUITPARTY
  {
    public USERPACKET_HEADER Header;
    public UInt64 CharacterIdx;
  }
  //==================================================================================
}
