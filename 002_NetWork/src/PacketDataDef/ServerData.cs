using System;
using System.Runtime.InteropServices;
using PacketDef;

// Records of the server, account, social and event packets.
namespace PacketDataDef
{
  //==================================================================================
  /// <summary>
  /// A server group of the entry server's list. szName arrives as Base64 of the UTF-16 name and
  /// the handler decodes it in place.
  /// </summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
  public struct SERVERGROUP_INFO
  {
    public UInt16 Idx;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = Def.SERVER_NAME_SIZE * 2)]
    public string szName;
    public Byte State;    // 0 normal, 1 busy, 2 full, 3 maintenance
    public Byte bNew;
    public Byte bRecommend;
  }

  /// <summary>A channel (one game server): its address for the reconnect.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
  public struct SERVER_INFO
  {
    public UInt16 Idx;
    public UInt16 GroupIdx;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = Def.SERVER_NAME_SIZE)]
    public string szName;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = Def.SERVER_ADDR_SIZE)]
    public string szIp;
    public UInt16 Port;
    public Byte State;
    public UInt16 UserNum;
    public UInt16 MaxUserNum;
  }

  /// <summary>How many characters the account has on the server group ServerIdx.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct USER_CHARACTERINFO
  {
    public UInt16 ServerIdx;
    public Byte CharacterNum;
    public UInt16 MaxLev;
  }

  /// <summary>The device's push registration (GCM token) and OS (0 Android, 1 iOS).</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Ansi)]
  public struct USER_PUSHINFO
  {
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = Def.USER_REGID_SIZE)]
    public string szRegId;
    public Byte OsType;
  }

  /// <summary>
  /// A social (Facebook) friend: SId is the site (EACCOUNT_TYPE), szUId the friend's id there;
  /// State 0 not invited, 1 invited, 2 reward received.
  /// </summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
  public struct USER_SOCIALFRIENDINFO
  {
    public Byte SId;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = Def.USER_UID_SIZE)]
    public string szUId;
    public Byte State;
  }
  //==================================================================================
  // event dungeons of SYN_EVENTLIST (State 0 closed, else open; LeftTime in seconds)
  //==================================================================================
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct INDUNEVENT_INFO
  {
    public UInt16 IndunId;
    public UInt16 State;
    public UInt32 LeftTime;
    public UInt32 ClearCount;
    public UInt32 MaxClearCount;
  }

  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct ARENAEVENT_INFO
  {
    public UInt16 IndunId;
    public UInt16 State;
    public UInt32 LeftTime;
  }

  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct PVPEVENT_INFO
  {
    public UInt16 IndunId;
    public UInt16 State;
    public UInt32 LeftTime;
  }

  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct GUILDWAREVENT_INFO
  {
    public UInt16 IndunId;
    public UInt16 State;
    public UInt32 LeftTime;
  }

  /// <summary>A siege: GuildIdx is the owner guild and TaxRate its tax in percent.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct SIEGEWAREVENT_INFO
  {
    public UInt16 IndunId;
    public UInt16 State;
    public UInt32 LeftTime;
    public UInt64 GuildIdx;
    public Byte TaxRate;
  }

  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct BATTLEEVENT_INFO
  {
    public UInt16 IndunId;
    public UInt16 State;
    public UInt32 LeftTime;
  }

  /// <summary>One line of an event dungeon's ranking.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
  public struct INDUNEVENTRANK_INFO
  {
    public UInt32 Rank;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = Def.CHARACTER_NAME_SIZE)]
    public string szName;
    public UInt32 Score;
  }

  /// <summary>
  /// A server-wide event: Type is ESERVEREVENT_TYPE, Bonus its rate, LeftTime the minutes it still
  /// runs.
  /// </summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct SERVEREVENT_INFO
  {
    public UInt32 Idx;
    public Byte Type;
    public Single Bonus;
    public UInt32 LeftTime;
  }
  //==================================================================================
}
