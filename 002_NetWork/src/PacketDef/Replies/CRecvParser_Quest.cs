using System;
using System.Runtime.InteropServices;
using PacketDataDef;

// Replies and pushes of the quest commands, read by CRecvParser_Quest. Trailing records follow
// each struct in the order its summary gives.
namespace PacketDef
{
  /// <summary>SYN_QUESTINFO: the server moved a received quest on (progress or state).</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct SYN_QUESTINFO
  {
    public USERPACKET_HEADER Header;
    public QUEST_INFO QuestInfo;
  }

  /// <summary>ANS_ADDQUEST: the hero received the quest QuestInfo.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct ANS_ADDQUEST
  {
    public USERPACKET_HEADER Header;
    public QUEST_INFO QuestInfo;
  }

  /// <summary>
  /// ANS_QUESTREWARD: the quest QuestId was rewarded: then ItemNum ITEM_INFO, PointNum
  /// POINT_INFO, BootyNum BOOTY_INFO (totals).
  /// </summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct ANS_QUESTREWARD
  {
    public USERPACKET_HEADER Header;
    public UInt16 QuestId;
    public UInt16 ItemNum;
    public UInt16 PointNum;
    public UInt16 BootyNum;
  }

  /// <summary>ANS_QUESTLIST: every quest of the hero: then QuestNum QUEST_INFO (received), CompleteQuestNum COMPLETEQUEST_INFO (rewarded).</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct ANS_QUESTLIST
  {
    public USERPACKET_HEADER Header;
    public UInt16 QuestNum;
    public UInt16 CompleteQuestNum;
  }

  /// <summary>ANS_CLEAR_DAILYQUEST: the daily quests were reset: then QuestNum COMPLETEQUEST_INFO (each may be received again).</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct ANS_CLEARDAILYQUEST
  {
    public USERPACKET_HEADER Header;
    public UInt16 QuestNum;
  }

  /// <summary>ANS_QUESTPROCESS: the progress the hero reported (REQ_QUESTPROCESS, a quest spot reached) counted: QuestInfo is the quest now.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct ANS_QUESTPROCESS
  {
    public USERPACKET_HEADER Header;
    public QUEST_INFO QuestInfo;
  }
}

namespace PacketDataDef
{
  /// <summary>A quest id in a list (rewarded quests, reset daily quests).</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct COMPLETEQUEST_INFO
  {
    public UInt16 QuestId;
  }
}
