using System;
using System.Runtime.InteropServices;
using PacketDataDef;

// Achievement and attendance packets (CRecvParser_Achieve, CRecvParser_Attendance).
namespace PacketDef
{
  //==================================================================================
  /// <summary>Claim the reward of the achievement AchieveId at its step ProcessId.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct REQ_REWARDACHIEVE
  {
    public USERPACKET_HEADER Header;
    public UInt16 AchieveId;
    public UInt16 ProcessId;
  }

  /// <summary>The step now reached; followed by ItemNum ITEM_INFO, PointNum POINT_INFO and BootyNum BOOTY_INFO.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct ANS_REWARDACHIEVE
  {
    public USERPACKET_HEADER Header;
    public UInt16 AchieveId;
    public UInt16 ProcessId;
    public UInt16 ItemNum;
    public UInt16 PointNum;
    public UInt16 BootyNum;
  }

  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct REQ_ACHIEVELIST
  {
    public USERPACKET_HEADER Header;
  }

  /// <summary>
  /// Followed by AchieveNum ACHIEVE_INFO, AchieveEventNum ACHIEVEEVENT_INFO and
  /// AchieveEventProcessNum ACHIEVEEVENTPROCESS_INFO. InitTime is the daily reset time, InitWeekDay
  /// the weekly reset day.
  /// </summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct ANS_ACHIEVELIST
  {
    public USERPACKET_HEADER Header;
    public Int32 InitTime;
    public Int32 InitWeekDay;
    public UInt16 AchieveNum;
    public UInt16 AchieveEventNum;
    public UInt16 AchieveEventProcessNum;
  }

  /// <summary>An achievement progressed.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct SYN_ACHIEVEINFO
  {
    public USERPACKET_HEADER Header;
    public ACHIEVE_INFO AchieveInfo;
  }

  /// <summary>The daily (and, when InitWeekDay &gt;= 0, weekly) achievements were reset.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct SYN_ACHIEVEINIT
  {
    public USERPACKET_HEADER Header;
    public Int32 InitTime;
    public Int32 InitWeekDay;
  }

  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct REQ_ACHIEVEEVENTLIST
  {
    public USERPACKET_HEADER Header;
  }

  /// <summary>Followed by AchieveEventNum ACHIEVEEVENT_INFO and AchieveEventProcessNum ACHIEVEEVENTPROCESS_INFO.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct ANS_ACHIEVEEVENTLIST
  {
    public USERPACKET_HEADER Header;
    public UInt16 AchieveEventNum;
    public UInt16 AchieveEventProcessNum;
  }

  /// <summary>The achievement event EventIdx ended (0: the events restarted; ask the list again).</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct SYN_ACHIEVEEVENTLIST
  {
    public USERPACKET_HEADER Header;
    public UInt32 EventIdx;
  }
  //==================================================================================
  // attendance
  //==================================================================================
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct REQ_ATTEND
  {
    public USERPACKET_HEADER Header;
  }

  /// <summary>Reply of ANS_ATTEND: followed by AttendInfoNum ATTEND_INFO.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct ANS_ATTENDLIST
  {
    public USERPACKET_HEADER Header;
    public Byte AttendInfoNum;
  }

  /// <summary>Claim today's reward of the attendance board Id.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct REQ_ATTENDREWARD
  {
    public USERPACKET_HEADER Header;
    public UInt16 Id;
  }

  /// <summary>Rtn 1: the reward of the day Attend was given.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct ANS_ATTENDREWARD
  {
    public USERPACKET_HEADER Header;
    public UInt16 Id;
    public UInt16 Attend;
  }
  //==================================================================================
}
