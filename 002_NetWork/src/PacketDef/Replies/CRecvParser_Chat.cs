using System;
using System.Runtime.InteropServices;
using PacketDataDef;

// Chat lines and system messages, read by CRecvParser_Chat. TextId are game text rows
// (IGlobal.DataMgr.GetGameText) with {0}, {1}, ... for the parameters.
namespace PacketDef
{
  /// <summary>REQ_CHATTINGMSG: a line of Type (ECHAT_TYPE) the hero says; szName is the receiver of a whisper.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
  public struct REQ_CHATTINGMSG
  {
    public USERPACKET_HEADER Header;
    public Byte Type;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = Def.CHARACTER_NAME_SIZE)]
    public string szName;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = Def.CHAT_MSG_SIZE)]
    public string szMsg;
  }

  /// <summary>
  /// ANS_CHATTINGMSG: a chat line of Type (ECHAT_TYPE) from CharacterIdx/szName. For a whisper
  /// the hero sent, szName is the receiver (bSend 1).
  /// </summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
  public struct ANS_CHATTINGMSG
  {
    public USERPACKET_HEADER Header;
    public Byte Type;
    public Byte bSend;
    public UInt64 CharacterIdx;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = Def.CHARACTER_NAME_SIZE)]
    public string szName;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = Def.CHAT_MSG_SIZE)]
    public string szMsg;
  }

  /// <summary>
  /// SYN_SYSTEM_NOTICE: a system message: text TextId about the character szName and the item
  /// ItemId (+Enhanced) (e.g. a rare item crafted or found).
  /// </summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
  public struct SYN_SYSTEMNOTICE
  {
    public USERPACKET_HEADER Header;
    public UInt32 TextId;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = Def.CHARACTER_NAME_SIZE)]
    public string szName;
    public UInt16 ItemId;
    public Byte Enhanced;
  }

  /// <summary>SYN_SYSTEM_NOTICEEX: a system message of text TextId with free parameters: then ParamNum NOTICEPARAM_INFO ({0}, {1}, ...).</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct SYN_SYSTEMNOTICEEX
  {
    public USERPACKET_HEADER Header;
    public UInt32 TextId;
    public Byte ParamNum;
  }

  /// <summary>SYN_SYSTEM_GUILDNOTICE: a message to the hero's guild: text TextId about the member szName with Value.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
  public struct SYN_SYSTEMGUILDNOTICE
  {
    public USERPACKET_HEADER Header;
    public UInt32 TextId;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = Def.CHARACTER_NAME_SIZE)]
    public string szName;
    public Int64 Value;
  }

  /// <summary>SYN_SYSTEM_NOTICEMSG: an announcement of the operators to every player, as written.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
  public struct SYN_SYSTEMNOTICEMSG
  {
    public USERPACKET_HEADER Header;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = Def.CHAT_MSG_SIZE)]
    public string szMsg;
  }

  /// <summary>The kind of a chat line (ANS_CHATTINGMSG.Type).</summary>
  public enum ECHAT_TYPE : byte
  {
    NORMAL = 0,     // the characters around
    PARTY,
    GUILD,
    WHISPER,
  }
}

namespace PacketDataDef
{
  /// <summary>A parameter of a system message.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
  public struct NOTICEPARAM_INFO
  {
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = PacketDef.Def.CHAT_MSG_SIZE)]
    public string szParam;
  }
}
