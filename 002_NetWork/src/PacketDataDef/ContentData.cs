using System;
using System.Runtime.InteropServices;
using PacketDef;

// Records of the item market, territory, gift, dungeon, arena, attendance, achievement and
// cash shop packets.
namespace PacketDataDef
{
  //==================================================================================
  /// <summary>A date and time as the server sends it (RegDt of a market listing).</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct DATETIME_INFO
  {
    public UInt16 Year;
    public Byte Month;
    public Byte Day;
    public Byte Hour;
    public Byte Min;
    public Byte Sec;
  }

  /// <summary>
  /// A listing of the item market: Idx is the listing, CharacterIdx its seller, Price in the
  /// currency PriceId; the item's enhancement, reforge (Lev, Exp), polishing Ability and option count;
  /// LeftTime the seconds its sale has left (below 0: its time is over, the seller takes it back).
  /// </summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct MARKETITEM_INFO
  {
    public UInt64 Idx;
    public UInt64 CharacterIdx;
    public UInt16 ItemId;
    public UInt32 Amount;
    public Byte Enhanced;
    public Byte Lev;
    public UInt32 Exp;
    public UInt16 Ability;
    public Byte OptionCount;
    public Byte PriceId;
    public Int32 Price;
    public DATETIME_INFO RegDt;
    public Int32 LeftTime;
  }

  /// <summary>A past sale or purchase of the hero in the market; State tells which and whether it was collected.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct MARKETITEMLOG_INFO
  {
    public UInt64 Idx;
    public UInt64 CharacterIdx;
    public UInt16 ItemId;
    public UInt32 Amount;
    public Byte Enhanced;
    public Byte Lev;
    public UInt32 Exp;
    public UInt16 Ability;
    public Byte OptionCount;
    public Byte PriceId;
    public Int32 Price;
    public DATETIME_INFO RegDt;
    public Byte State;
  }

  /// <summary>The progress of a territory type: its Grade, State (0 idle, 1 building, 2 done), time left and count.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct CHARACTER_TERRITORY
  {
    public UInt16 Type;
    public UInt16 Grade;
    public Byte State;
    public Single LeftTime;
    public UInt16 Count;
  }

  /// <summary>A gift event of the hero: Type is its kind, bRecv how far it was claimed.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct GIFT_INFO
  {
    public UInt32 Idx;
    public UInt16 Type;
    public Byte bRecv;
    public UInt32 LeftTime;
  }

  /// <summary>The cash-buy gift: bRecv of its GIFT_INFO counts through ECASHSETTING.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct GIFT_CASHBUY
  {
    public enum ECASHSETTING
    {
      E_CASH_None_TYPE = 0,
      E_CASH_Buy_TYPE = 1,
      E_CASH_Get_TYPE = 2
    }

    public UInt32 Idx;
    public Byte State; // ECASHSETTING
  }

  /// <summary>A reward of a cleared dungeon: an item (Type 0), currency (1) or booty (2) and its amount.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct INDUNREWARD_INFO
  {
    public Byte Type;
    public UInt16 Id;
    public Int64 Amount;
  }

  /// <summary>An arena opponent offered by the matching.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
  public struct ARENAEVENTCHARACTER_INFO
  {
    public UInt64 Idx;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = Def.CHARACTER_NAME_SIZE)]
    public string szName;
    public UInt32 Race;
    public UInt32 Class;
    public Byte Gender;
    public Byte Country;
    public UInt16 Lev;
    public UInt32 GearScore;
    public UInt32 Score;
  }

  /// <summary>A line of the arena ranking.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
  public struct ARENAEVENTRANK_INFO
  {
    public UInt32 Rank;
    public UInt64 Idx;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = Def.CHARACTER_NAME_SIZE)]
    public string szName;
    public UInt32 Race;
    public UInt32 Class;
    public Byte Gender;
    public Byte Country;
    public UInt16 Lev;
    public UInt32 GearScore;
    public UInt32 Score;
  }

  /// <summary>A running quest: State is EQUEST_STATE (1 doing, 2 agent, 3 complete: reward claimable).</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct QUEST_INFO
  {
    public UInt16 QuestId;
    public Byte State;
    public UInt32 Progress;
  }

  /// <summary>An attendance board: Attend days checked so far, Recv 0 nothing to claim, 1 claimable, 2 new.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct ATTEND_INFO
  {
    public UInt16 Id;
    public UInt16 Attend;
    public Byte Recv;
  }

  /// <summary>An achievement: its current process step and progress.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct ACHIEVE_INFO
  {
    public UInt16 AchieveId;
    public UInt16 ProcessId;
    public UInt32 Progress;
  }

  /// <summary>An achievement event: Process is the index of the step reached (-1 none).</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct ACHIEVEEVENT_INFO
  {
    public UInt32 EventIdx;
    public UInt16 EventId;
    public UInt16 ProcessId;
    public Int16 Process;
    public Int16 Banner;
    public UInt32 LeftTime;
  }

  /// <summary>The progress of one achievement inside the event EventIdx.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct ACHIEVEEVENTPROCESS_INFO
  {
    public UInt32 EventIdx;
    public UInt16 AchieveId;
    public UInt16 ProcessId;
    public UInt32 Progress;
  }

  /// <summary>A product of a cash shop category, with how often it was bought and its time left.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct CASHSHOPITEM
  {
    public UInt16 Category;
    public UInt16 ProductId;
    public UInt16 BuyCount;
    public UInt32 LeftTime;
  }

  /// <summary>The event purchases of a cash shop category: Count of MaxCount used.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct CASHSHOPITEMEVENT
  {
    public UInt16 Category;
    public UInt16 Count;
    public UInt16 MaxCount;
  }

  /// <summary>A store payment of the account by the character CharIdx (State: EWITHDRAW_STATE).</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
  public struct PAYMENTLOG
  {
    public UInt64 Idx;
    public UInt64 CharIdx;
    public UInt16 ProductId;
    public Byte State;
    public DATETIME_INFO RegDt;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = Def.PAYMENT_PURCHASECODE_LEN)]
    public string szOrderId;
  }
  //==================================================================================
}
