using System;
using System.Runtime.InteropServices;
using PacketDataDef;

// Replies and pushes of the party commands, read by CRecvParser_Party (REQ_JOINPARTY and
// ANS_JOINPARTY travel both ways and are B's). Trailing records follow each struct in the order
// its summary gives.
namespace PacketDef
{
  /// <summary>ANS_QUITPARTY: CharacterIdx left the party or was removed by the leader (the hero: the party is over for the hero).</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct ANS_QUITPARTY
  {
    public USERPACKET_HEADER Header;
    public UInt64 CharacterIdx;
  }

  /// <summary>SYN_PARTYMEMBER: the whole party, led by OwnerIdx: then MemberNum PARTYMEMBER_INFO (MemberNum 0: the party is over).</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct SYN_PARTYMEMBER
  {
    public USERPACKET_HEADER Header;
    public UInt64 OwnerIdx;
    public Byte MemberNum;
  }

  /// <summary>SYN_PARTYMEMBERINFO: one member's row changed (hp, level, field, connection, leader).</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct SYN_PARTYMEMBERINFO
  {
    public USERPACKET_HEADER Header;
    public PARTYMEMBER_INFO MemberInfo;
  }

  /// <summary>SYN_PVPTEAM_MEMBER: the hero's team in a PvP dungeon: then MemberNum PVPTEAMMEMBER_INFO.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct SYN_PVPTEAMMEMBER
  {
    public USERPACKET_HEADER Header;
    public Byte MemberNum;
  }
}
