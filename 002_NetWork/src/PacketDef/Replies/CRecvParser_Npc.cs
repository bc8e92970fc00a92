using System;
using System.Runtime.InteropServices;
using PacketDataDef;

// Pushes and replies of the NPC commands, read by CRecvParser_Npc: NPCs entering and leaving
// view, talk, friendship (gifts to an NPC and its rewards) and the fixed NPC shops.
namespace PacketDef
{
  /// <summary>SYN_SPAWN_NPC: the NPC Id (definition NpcId) entered view at (PosX, PosY) facing (DirX, DirY).</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct SYN_SPAWNNPC
  {
    public USERPACKET_HEADER Header;
    public UInt32 Id;
    public UInt16 NpcId;
    public Single PosX;
    public Single PosY;
    public Single DirX;
    public Single DirY;
  }

  /// <summary>SYN_SPAWN_NPCPOSITION: the NPC Id now stands at (PosX, PosY) facing (DirX, DirY).</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct SYN_SPAWNNPCPOSITION
  {
    public USERPACKET_HEADER Header;
    public UInt32 Id;
    public Single PosX;
    public Single PosY;
    public Single DirX;
    public Single DirY;
  }

  /// <summary>SYN_DESTROY_NPC: the NPC Id left view.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct SYN_DESTROYNPC
  {
    public USERPACKET_HEADER Header;
    public UInt32 Id;
  }

  /// <summary>ANS_NPC_TALK: the hero may talk to the NPC Id (REQ_NPC_TALK).</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct ANS_NPCTALK
  {
    public USERPACKET_HEADER Header;
    public UInt32 Id;
  }

  /// <summary>
  /// ANS_NPC_FRIENDSHIP: a gift was given to an NPC; Friendship is its friendship now. Then
  /// ItemNum ITEM_INFO (what is left of the given items).
  /// </summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct ANS_NPCFRIENDSHIP
  {
    public USERPACKET_HEADER Header;
    public NPCFRIENDSHIP_INFO Friendship;
    public UInt16 ItemNum;
  }

  /// <summary>
  /// ANS_NPC_FRIENDSHIP_GIFT: the reward of a friendship level was received. Then ItemNum
  /// ITEM_INFO, PointNum POINT_INFO, BootyNum BOOTY_INFO (the new totals).
  /// </summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct ANS_NPCFRIENDSHIPGIFT
  {
    public USERPACKET_HEADER Header;
    public NPCFRIENDSHIP_INFO Friendship;
    public UInt16 ItemNum;
    public UInt16 PointNum;
    public UInt16 BootyNum;
  }

  /// <summary>ANS_NPC_FRIENDSHIP_REWARD: the friendship of the NPCs: then FriendshipNum NPCFRIENDSHIP_INFO.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct ANS_NPCFRIENDSHIPREWARD
  {
    public USERPACKET_HEADER Header;
    public UInt16 FriendshipNum;
  }

  /// <summary>
  /// ANS_NPC_SHOP_ITEMLIST: the goods of the shop ShopId of the NPC NpcId (0: opened from the
  /// menu); StoreType is ENPCSTORE_TYPE. Then ItemNum NPCSHOPITEM_INFO.
  /// </summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct ANS_NPCSHOPITEMLIST
  {
    public USERPACKET_HEADER Header;
    public UInt32 NpcId;
    public UInt16 ShopId;
    public Byte StoreType;
    public UInt16 ItemNum;
  }
}

namespace PacketDataDef
{
  /// <summary>The friendship of the hero with the NPC NpcId: its level, points, and the highest level whose reward was received.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct NPCFRIENDSHIP_INFO
  {
    public UInt16 NpcId;
    public Byte Lev;
    public UInt32 Point;
    public Byte RewardLev;
  }

  /// <summary>A good of an NPC shop: the item, how many are left (-1: no limit) and its price in PriceType (EPOINT_TYPE).</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct NPCSHOPITEM_INFO
  {
    public UInt16 ItemId;
    public Int32 Amount;
    public UInt16 PriceType;
    public Int64 Price;
  }
}
