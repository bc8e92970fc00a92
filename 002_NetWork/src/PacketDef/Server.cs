using System;
using System.Runtime.InteropServices;
using PacketDataDef;

// Connection, login, account and social packets (CRecvParser_Server and the account requests).
namespace PacketDef
{
  //==================================================================================
  // connection and clock
  //==================================================================================
  /// <summary>The server's keep-alive; the client echoes it unchanged.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct SYN_HEARTBEAT
  {
    public USERPACKET_HEADER Header;
    public UInt32 Tick;
  }

  /// <summary>First packet of a server after the TCP connect: which kind of server it is.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct SYN_CONNECT
  {
    public USERPACKET_HEADER Header;
    public Byte ServerType; // ESERVER_TYPE
  }

  /// <summary>The server's clock (ms); the client sets CSyncTimer and sends it back as ANS_SYNCTIME.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct REQ_SYNCTIME
  {
    public USERPACKET_HEADER Header;
    public UInt32 SystemTime;
  }

  /// <summary>
  /// Client to server: the echoed REQ_SYNCTIME. Server to client: SystemTime is the round trip of
  /// that exchange in ms, shown as the ping (CNetworkManager.SystemTime).
  /// </summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct ANS_SYNCTIME
  {
    public USERPACKET_HEADER Header;
    public UInt32 SystemTime;
  }

  /// <summary>The application went to the background (State 1) or came back (State 0).</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct SYN_APPLICATIONSTATE
  {
    public USERPACKET_HEADER Header;
    public Byte State;
  }
  //==================================================================================
  // entry server: server list and queue
  //==================================================================================
  /// <summary>Entry server: the account asks for the server groups and its characters on them.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
  public struct REQ_SERVERINFO
  {
    public USERPACKET_HEADER Header;
    public Byte AccountType; // EACCOUNT_TYPE
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = Def.USER_UID_SIZE)]
    public string szUId;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = Def.USER_TOKEN_SIZEEX)]
    public string szToken;
    public Byte StoreType; // EPAYMENT_STORE
    public Byte Local;     // ELOCAL
  }

  /// <summary>
  /// Followed by ServerNum SERVERGROUP_INFO, then CharacterNum USER_CHARACTERINFO. KeyId/szKey set up
  /// the store billing; szToken is the session token for the login.
  /// </summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
  public struct ANS_SERVERINFO
  {
    public USERPACKET_HEADER Header;
    public Byte bInsert; // 1: the account was created by this request
    public Int32 KeyId;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = Def.USER_KEY_SIZE * 16)]
    public string szKey;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = Def.USER_TOKEN_SIZEEX)]
    public string szToken;
    public Byte ServerNum;
    public Byte CharacterNum;
  }

  /// <summary>The channels (servers) of the current server group.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct REQ_SERVERINFOLIST
  {
    public USERPACKET_HEADER Header;
  }

  /// <summary>Followed by ServerNum SERVER_INFO.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct ANS_SERVERINFOLIST
  {
    public USERPACKET_HEADER Header;
    public Byte ServerNum;
  }

  /// <summary>Entry server: enter the server group ServerIdx.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
  public struct REQ_ENTERSERVER
  {
    public USERPACKET_HEADER Header;
    public UInt16 ServerIdx;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = Def.USER_TOKEN_SIZEEX)]
    public string szToken;
  }

  /// <summary>
  /// Rtn &lt; 0 with WaitCount: the server is full and WaitCount users wait before this one. Success:
  /// ServerInfo is the session server to connect to (Idx 0: none).
  /// </summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct ANS_ENTERSERVER
  {
    public USERPACKET_HEADER Header;
    public UInt32 WaitCount;
    public SERVER_INFO ServerInfo;
  }

  /// <summary>The queue moved: WaitCount users still before this one.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct SYN_ENTERSERVER
  {
    public USERPACKET_HEADER Header;
    public UInt32 WaitCount;
  }

  /// <summary>A server changed (Rtn &gt;= 0) or went away (Rtn &lt; 0).</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct SYN_SERVERSTATE
  {
    public USERPACKET_HEADER Header;
    public Int16 Rtn;
    public SERVERGROUP_INFO ServerInfo;
  }
  //==================================================================================
  // session server: login and account
  //==================================================================================
  /// <summary>Session server: log in with the token the entry server gave.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
  public struct REQ_LOGIN
  {
    public USERPACKET_HEADER Header;
    public UInt64 UserIdx;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = Def.USER_UID_SIZE)]
    public string szUId;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = Def.USER_TOKEN_SIZEEX)]
    public string szToken;
    public Byte AccountType; // EACCOUNT_TYPE
    public Byte OsType;
  }

  /// <summary>Idx is the user index of the account.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct ANS_LOGIN
  {
    public USERPACKET_HEADER Header;
    public UInt64 Idx;
  }

  /// <summary>bExit 1: log out of the account; 0: leave the server only (server hop).</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct REQ_LOGOUT
  {
    public USERPACKET_HEADER Header;
    public Byte bExit;
  }

  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct ANS_LOGOUT
  {
    public USERPACKET_HEADER Header;
  }

  /// <summary>The server ends the session; Rtn &gt; 0 names the reason (text 25 + Rtn), e.g. a second login.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct SYN_LOGOUT
  {
    public USERPACKET_HEADER Header;
    public Int16 Rtn;
  }

  /// <summary>Move the account to another sign-in site (SId: EACCOUNT_TYPE) under the id szUId.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
  public struct REQ_CHANGEUSERSITE
  {
    public USERPACKET_HEADER Header;
    public Byte SId;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = Def.USER_UID_SIZE)]
    public string szUId;
  }

  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct ANS_CHANGEUSERSITE
  {
    public USERPACKET_HEADER Header;
    public Byte SId;
  }

  /// <summary>Delete the account szUId.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
  public struct REQ_DELETEUSER
  {
    public USERPACKET_HEADER Header;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = Def.USER_UID_SIZE)]
    public string szUId;
  }

  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct ANS_DELETEUSER
  {
    public USERPACKET_HEADER Header;
  }

  /// <summary>Push messages on (bUse 1) or off for the device PushInfo.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct REQ_UPDATEUSERPUSH
  {
    public USERPACKET_HEADER Header;
    public USER_PUSHINFO PushInfo;
    public Byte bUse;
  }

  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct ANS_UPDATEUSERPUSH
  {
    public USERPACKET_HEADER Header;
  }
  //==================================================================================
  // social (Facebook) friends
  //==================================================================================
  /// <summary>Link the account to the social site SId with the id szUId.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
  public struct REQ_UPDATESOCIALLINK
  {
    public USERPACKET_HEADER Header;
    public Byte SId;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = Def.USER_UID_SIZE)]
    public string szUId;
  }

  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct ANS_UPDATESOCIALLINK
  {
    public USERPACKET_HEADER Header;
  }

  /// <summary>Page (from 0) of PageSize social friends.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct REQ_SOCIALFRIENDLIST
  {
    public USERPACKET_HEADER Header;
    public UInt16 Page;
    public UInt16 PageSize;
  }

  /// <summary>Followed by FriendInfoNum USER_SOCIALFRIENDINFO; a full page means more may follow.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct ANS_SOCIALFRIENDLIST
  {
    public USERPACKET_HEADER Header;
    public UInt16 MaxFriendNum;
    public UInt16 Page;
    public UInt16 PageSize;
    public UInt16 FriendInfoNum;
  }

  /// <summary>Invite the social friend szUId of the site SId.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
  public struct REQ_INSERTSOCIALFRIEND
  {
    public USERPACKET_HEADER Header;
    public Byte SId;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = Def.USER_UID_SIZE)]
    public string szUId;
  }

  [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
  public struct ANS_INSERTSOCIALFRIEND
  {
    public USERPACKET_HEADER Header;
    public Byte SId;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = Def.USER_UID_SIZE)]
    public string szUId;
  }

  /// <summary>Claim the reward for the social friend szUId.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
  public struct REQ_RECVSOCIALFRIENDREWARD
  {
    public USERPACKET_HEADER Header;
    public Byte SId;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = Def.USER_UID_SIZE)]
    public string szUId;
  }

  [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
  public struct ANS_RECVSOCIALFRIENDREWARD
  {
    public USERPACKET_HEADER Header;
    public Byte SId;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = Def.USER_UID_SIZE)]
    public string szUId;
  }
  //==================================================================================
  // event dungeons and server events
  //==================================================================================
  /// <summary>The running event dungeon ended.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct SYN_EVENTCLEAR
  {
    public USERPACKET_HEADER Header;
    public UInt16 IndunId;
  }

  /// <summary>
  /// Followed, in this order, by IndunEventInfoNum INDUNEVENT_INFO, ArenaEventInfoNum ARENAEVENT_INFO,
  /// PvpEventInfoNum PVPEVENT_INFO, GuildWarEventInfoNum GUILDWAREVENT_INFO, SiegeWarEventInfoNum
  /// SIEGEWAREVENT_INFO and BattleEventInfoNum BATTLEEVENT_INFO.
  /// </summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct SYN_EVENTLIST
  {
    public USERPACKET_HEADER Header;
    public Byte IndunEventInfoNum;
    public Byte ArenaEventInfoNum;
    public Byte PvpEventInfoNum;
    public Byte GuildWarEventInfoNum;
    public Byte SiegeWarEventInfoNum;
    public Byte BattleEventInfoNum;
  }

  /// <summary>Followed by EventInfoNum SERVEREVENT_INFO.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct SYN_SERVEREVENTLIST
  {
    public USERPACKET_HEADER Header;
    public Byte EventInfoNum;
  }

  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct SYN_INSERTSERVEREVENT
  {
    public USERPACKET_HEADER Header;
    public SERVEREVENT_INFO EventInfo;
  }

  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct SYN_ERASESERVEREVENT
  {
    public USERPACKET_HEADER Header;
    public UInt32 EventIdx;
  }
  //==================================================================================
}
