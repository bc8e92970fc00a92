using System;
using System.Runtime.InteropServices;
using PacketDataDef;

// Answers of the cheat (GM) commands, read by CRecvParser_Cheat: each carries what the cheat
// changed, which the client applies like the normal packets that change the same things.
namespace PacketDef
{
  //==================================================================================
  /// <summary>ANS_CHEATMOVEMAP: the hero was moved to FieldId at (PosX, PosY).</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct ANS_CHEATMOVEMAP
  {
    public USERPACKET_HEADER Header;
    public UInt16 FieldId;
    public Single PosX;
    public Single PosY;
  }

  /// <summary>ANS_CHEATADDPOINT: the currency's new balance.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct ANS_CHEATADDPOINT
  {
    public USERPACKET_HEADER Header;
    public POINT_INFO PointInfo;
  }

  /// <summary>ANS_CHEATADDITEM: then ItemNum ITEM_INFO (the slots that got the item).</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct ANS_CHEATADDITEM
  {
    public USERPACKET_HEADER Header;
    public UInt16 ItemNum;
  }

  /// <summary>ANS_CHEATADDBOOTY: then BootyNum BOOTY_INFO (totals).</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct ANS_CHEATADDBOOTY
  {
    public USERPACKET_HEADER Header;
    public UInt16 BootyNum;
  }

  /// <summary>ANS_CHEATRECALLMONSTER: Count monsters MonsterId were summoned (they enter by SYN_MONSTERIN).</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct ANS_CHEATRECALLMONSTER
  {
    public USERPACKET_HEADER Header;
    public UInt16 MonsterId;
    public UInt16 Count;
  }

  /// <summary>ANS_CHEATLEVEUP: the hero is now Lev with Exp of MaxExp.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct ANS_CHEATLEVEUP
  {
    public USERPACKET_HEADER Header;
    public UInt16 Lev;
    public Int64 Exp;
    public Int64 MaxExp;
  }

  /// <summary>ANS_CHEATADDEXP: Exp was added; CurExp is the hero's exp now.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct ANS_CHEATADDEXP
  {
    public USERPACKET_HEADER Header;
    public Int64 Exp;
    public Int64 CurExp;
  }

  /// <summary>ANS_CHEATSETRESTEXP: the hero's rest exp and its rate.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct ANS_CHEATSETRESTEXP
  {
    public USERPACKET_HEADER Header;
    public UInt64 RestExp;
    public UInt32 RestExpRate;
  }

  /// <summary>ANS_CHEATDAMAGEMONSTERHP: the monster Id has CurHp of MaxHp.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct ANS_CHEATDAMAGEMONSTERHP
  {
    public USERPACKET_HEADER Header;
    public UInt32 Id;
    public Int32 CurHp;
    public Int32 MaxHp;
  }

  /// <summary>ANS_CHEATKILLMONSTER: KillCount monsters around the hero were killed (they leave by SYN_MONSTEROUT).</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct ANS_CHEATKILLMONSTER
  {
    public USERPACKET_HEADER Header;
    public UInt16 KillCount;
  }

  /// <summary>ANS_CHEATENHANCEITEM: the item after the enhancement.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct ANS_CHEATENHANCEITEM
  {
    public USERPACKET_HEADER Header;
    public ITEM_INFO ItemInfo;
  }

  /// <summary>ANS_CHEATREFORGEITEM: the item with its new options.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct ANS_CHEATREFORGEITEM
  {
    public USERPACKET_HEADER Header;
    public ITEM_INFO ItemInfo;
  }

  /// <summary>ANS_CHEATCLEARINVEN: every inventory slot was emptied (worn items stay).</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct ANS_CHEATCLEARINVEN
  {
    public USERPACKET_HEADER Header;
  }

  /// <summary>ANS_CHEATINITACHIEVE: the achievements were reset; then AchieveNum ACHIEVE_INFO (what is left).</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct ANS_CHEATINITACHIEVE
  {
    public USERPACKET_HEADER Header;
    public UInt16 AchieveNum;
  }

  /// <summary>ANS_CHEATCLEARQUEST: the quest QuestId was taken off the hero's quest list.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct ANS_CHEATCLEARQUEST
  {
    public USERPACKET_HEADER Header;
    public UInt16 QuestId;
  }

  /// <summary>ANS_CHEATRESETQUEST: the quest QuestInfo was reset to its start.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct ANS_CHEATRESETQUEST
  {
    public USERPACKET_HEADER Header;
    public QUEST_INFO QuestInfo;
  }

  /// <summary>ANS_CHEATCLEARALLQUEST: the quests up to the cheat's one were completed: then QuestNum CHEATQUEST_INFO.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct ANS_CHEATCLEARALLQUEST
  {
    public USERPACKET_HEADER Header;
    public UInt16 QuestNum;
  }

  /// <summary>ANS_CHEATWINGGROWUP: the hero's wing after growing.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct ANS_CHEATWINGGROWUP
  {
    public USERPACKET_HEADER Header;
    public WING_INFO WingInfo;
  }

  /// <summary>ANS_CHEATTERRITORYREDUCETIME: then TerritoryNum CHARACTER_TERRITORY (with the shortened times).</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct ANS_CHEATTERRITORYREDUCETIME
  {
    public USERPACKET_HEADER Header;
    public UInt16 TerritoryNum;
  }

  /// <summary>ANS_CHEATADDINFLUECE: the influence put on the hero.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct ANS_CHEATADDINFLUECE
  {
    public USERPACKET_HEADER Header;
    public INFLUENCE_INFO InfluenceInfo;
  }

  /// <summary>ANS_CHEATCLEARINFLUECE: every influence on the hero was removed.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct ANS_CHEATCLEARINFLUECE
  {
    public USERPACKET_HEADER Header;
  }

  /// <summary>ANS_CHEATCHARGETP: the hero's transform points.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct ANS_CHEATCHARGETP
  {
    public USERPACKET_HEADER Header;
    public Int32 CurTp;
    public Int32 MaxTp;
  }

  /// <summary>ANS_CHEATTRANSFORM: the hero transformed into TransformId/TransformLev for TransformTime (0 id: back).</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct ANS_CHEATTRANSFORM
  {
    public USERPACKET_HEADER Header;
    public UInt16 TransformId;
    public UInt16 TransformLev;
    public Single TransformTime;
    public Int32 CurTp;
    public Int32 MaxTp;
  }

  /// <summary>ANS_CHEATINITINDUN: then IndunNum CHEATINDUN_INFO (the dungeons whose entry counts were reset).</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct ANS_CHEATINITINDUN
  {
    public USERPACKET_HEADER Header;
    public UInt16 IndunNum;
  }

  /// <summary>ANS_CHEATEXPANDINVEN: the new inventory and warehouse sizes.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct ANS_CHEATEXPANDINVEN
  {
    public USERPACKET_HEADER Header;
    public UInt16 InvenMaxSize;
    public UInt16 WareHouseMaxSize;
  }

  /// <summary>ANS_CHEATADDGUILDEXP: the hero's guild is now GuildLev with GuildExp.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct ANS_CHEATADDGUILDEXP
  {
    public USERPACKET_HEADER Header;
    public UInt16 GuildLev;
    public UInt64 GuildExp;
  }

  /// <summary>ANS_CHEATADDGUILDMEMBERCONTRIB: the member CharacterIdx has Contribution.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct ANS_CHEATADDGUILDMEMBERCONTRIB
  {
    public USERPACKET_HEADER Header;
    public UInt64 CharacterIdx;
    public UInt32 Contribution;
  }

  /// <summary>ANS_CHEATCHANGEGULDMASTER: the guild master changed from OldMasterIdx (now OldPosition) to NewMasterIdx (now NewPosition).</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct ANS_CHEATCHANGEGULDMASTER
  {
    public USERPACKET_HEADER Header;
    public UInt64 OldMasterIdx;
    public UInt16 OldPosition;
    public UInt64 NewMasterIdx;
    public UInt16 NewPosition;
  }
}

namespace PacketDataDef
{
  /// <summary>A quest the cheat completed.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct CHEATQUEST_INFO
  {
    public UInt16 QuestId;
  }

  /// <summary>A dungeon whose entry count the cheat set (EnterCount).</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct CHEATINDUN_INFO
  {
    public UInt16 IndunId;
    public UInt32 EnterCount;
  }
}
