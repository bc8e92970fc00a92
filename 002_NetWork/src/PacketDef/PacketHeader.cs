using System;
using System.Runtime.InteropServices;

namespace PacketDef
{
  //==================================================================================
  /// <summary>
  /// The first bytes of every packet body (after the TCP frame is unpacked): the command. The parser
  /// reads only this to pick the handler.
  /// </summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct PACKET_HEADER
  {
    public UInt16 Cmd;
  }
  //==================================================================================
  /// <summary>
  /// The header every packet struct starts with: PACKET_HEADER's Cmd, then Rtn, the result code of
  /// a reply (negative is an error whose text is GetErrorText(|Rtn|)). Requests send Rtn 0. The
  /// ECA_ONCONNECT pseudo-command carries the connect result in Rtn (1 connected, 0 failed).
  /// </summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct USERPACKET_HEADER
  {
    public UInt16 Cmd;
    public Int16  Rtn;

    public USERPACKET_HEADER(EPAKCETCMD Command)
    {
      Cmd = (UInt16)Command;
      Rtn = 0;
    }
  }
  //==================================================================================
}

// Net lock groups and server kinds are named without the PacketDef namespace by most files.
//==================================================================================
/// <summary>
/// Request groups that wait for their answer: while a group is locked, a request of that group is
/// refused, and the answer's handler unlocks it (CNetworkManager.NetLock / NetUnLock).
/// </summary>
public enum ENET_LOCK
{
  LOGIN = 0,
  ITEM,
  EXCHANGE,
  TRANSFORM,
  STATE,
  PKMODE,
  VIEW,
  SKILL,
  CASH,
  ACHIEVE,
  TERRITORY,
  INDUNGEON,
  QUEST,
  MAX
}
//==================================================================================
/// <summary>
/// The kind of server that answered SYN_CONNECT: the entry server hands out the server list, the
/// session server runs the game.
/// </summary>
public enum ESERVER_TYPE : byte
{
  NONE = 0,
  ENTRYSERVER = 1,
  SESSIONSERVER = 2
}
//==================================================================================
/// <summary>The dungeon rankings of ANS_CHARACTERINDUNRANKINGLIST: by clear time or by battle score.</summary>
public enum EINDUNRANKING_TYPE : byte
{
  EINDUNRANKING_TYPE_INDUNCLEAR = 0,
  EINDUNRANKING_TYPE_BATTLESCORE = 1
}
//==================================================================================

namespace PACKET
{
  /// <summary>
  /// Price kinds of a dungeon entry (SIndunDEF.PriceType, a byte, the EPOINT_TYPE the entry is
  /// paid in): TYPE_TIME, paid in time points, is a timed challenge.
  /// </summary>
  public static class PRICE_TYPE
  {
    public const byte TYPE_TIME = (byte)EPOINT_TYPE.TIME_POINT;
  }
}
