using System;
using System.Runtime.InteropServices;
using PacketDataDef;

// Requests of the item, booty, gift, market and NPC areas. Their replies are read by the item
// and NPC packet handlers. Pos is an item slot (CItem.m_SlotPos).
namespace PacketDef
{
  //==================================================================================
  // items
  //==================================================================================
  /// <summary>REQ_EQUIP_ITEM: move the item in SrcPos to DestPos (equip, or take off into an empty slot).</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct REQ_EQUIPITEM
  {
    public USERPACKET_HEADER Header;
    public UInt16 SrcPos;
    public UInt16 DestPos;
  }

  /// <summary>
  /// REQ_MOVE_ITEM between inventory and the warehouse of the NPC NpcId: Type 1 stores the item in
  /// the inventory slot Idx, Type 0 takes back the warehouse item whose index is Idx.
  /// </summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct REQ_MOVEITEM
  {
    public USERPACKET_HEADER Header;
    public UInt32 NpcId;
    public UInt64 Idx;
    public Byte Type;
  }

  /// <summary>REQ_PICK_ITEM: pick up the dropped item object Id.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct REQ_PICKITEM
  {
    public USERPACKET_HEADER Header;
    public UInt32 Id;
  }

  /// <summary>REQ_USE_ITEM: use Amount of the item in Pos (0: the item's own use).</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct REQ_USEITEM
  {
    public USERPACKET_HEADER Header;
    public UInt16 Pos;
    public UInt32 Amount;
  }

  /// <summary>REQ_USEBOX_ITEM: open Amount boxes of the item in Pos.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct REQ_USEBOXITEM
  {
    public USERPACKET_HEADER Header;
    public UInt16 Pos;
    public UInt32 Amount;
  }

  /// <summary>REQ_REMOVE_ITEM: throw away the item in Pos.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct REQ_REMOVEITEM
  {
    public USERPACKET_HEADER Header;
    public UInt16 Pos;
  }

  /// <summary>REQ_EXTRACTING_ITEM: extract the options of the item in Pos.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct REQ_EXTRACTINGITEM
  {
    public USERPACKET_HEADER Header;
    public UInt16 Pos;
  }

  /// <summary>REQ_DECOMPOSE_ITEM: break the item in Pos down into what its SItemDecompose rows give.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct REQ_DECOMPOSEITEM
  {
    public USERPACKET_HEADER Header;
    public UInt16 Pos;
  }

  /// <summary>REQ_ALCHEMY_ITEM: exchange the stack in Pos by its SItemAlchemy row (Amount of it for one ItemIdEx).</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct REQ_ALCHEMYITEM
  {
    public USERPACKET_HEADER Header;
    public UInt16 Pos;
  }

  /// <summary>REQ_ENHANCE_ITEM: enhance the item in Pos one level by its SItemEnhance row (the next level's materials).</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct REQ_ENHANCEITEM
  {
    public USERPACKET_HEADER Header;
    public UInt16 Pos;
  }

  /// <summary>REQ_REFORGE_ITEM: feed the item in Pos one reforge material (SItemReforgeExp of its ReforgeId) for reforge exp.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct REQ_REFORGEITEM
  {
    public USERPACKET_HEADER Header;
    public UInt16 Pos;
  }

  /// <summary>REQ_CRAFT_ITEM: set the bag material in MaterialPos (the one SItemCraftPrice of its CraftId names for the next socket) into the item in Pos.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct REQ_CRAFTITEM
  {
    public USERPACKET_HEADER Header;
    public UInt16 Pos;
    public UInt16 MaterialPos;
  }

  /// <summary>REQ_POLISHING_ITEM: polish the item in Pos (a new ability from the SItemPolishing rows of its PolishingId).</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct REQ_POLISHINGITEM
  {
    public USERPACKET_HEADER Header;
    public UInt16 Pos;
  }

  /// <summary>REQ_DESCENT_ITEM: the item in Pos devours the bag item of its kind in MaterialPos and takes its level up one.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct REQ_DESCENTITEM
  {
    public USERPACKET_HEADER Header;
    public UInt16 Pos;
    public UInt16 MaterialPos;
  }

  /// <summary>REQ_MAKING_ITEM: make Count times the recipe MakingId.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct REQ_MAKINGITEM
  {
    public USERPACKET_HEADER Header;
    public UInt16 MakingId;
    public UInt16 Count;
  }

  /// <summary>REQ_UPDATE_ITEM_LIFETIME: the life time of the item in Pos (a pet) ran out.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct REQ_UPDATEITEMLIFETIME
  {
    public USERPACKET_HEADER Header;
    public UInt16 Pos;
  }
  //==================================================================================
  // booty and gifts
  //==================================================================================
  /// <summary>Level up the booty BootyId paying with the currency PriceType.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct REQ_LEVELUPBOOTY
  {
    public USERPACKET_HEADER Header;
    public UInt16 BootyId;
    public Byte PriceType;
  }

  /// <summary>REQ_TERRITORY (start), REQ_TERRITORYREWARD and REQ_UPGRADETERRITORY: the territory Type they act on.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct REQ_TERRITORY
  {
    public USERPACKET_HEADER Header;
    public UInt16 Type;
  }

  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct REQ_GIFTLIST
  {
    public USERPACKET_HEADER Header;
  }
  //==================================================================================
  // item market
  //==================================================================================
  /// <summary>The hero's own listings and the market state.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct REQ_ITEMMARKET
  {
    public USERPACKET_HEADER Header;
  }

  /// <summary>REQ_ITEMLIST_INMARKET: the listings of ItemId (0: all) at reforge Lev and Enhanced, after the listing Idx.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct REQ_ITEMLISTINMARKET
  {
    public USERPACKET_HEADER Header;
    public UInt16 ItemId;
    public Byte Lev;
    public Byte Enhanced;
    public UInt64 Idx;
  }

  /// <summary>REQ_SELLITEM_INMARKET: list the item in Pos for Price.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct REQ_SELLITEMINMARKET
  {
    public USERPACKET_HEADER Header;
    public UInt16 Pos;
    public Int64 Price;
  }

  /// <summary>REQ_BUYITEM_INMARKET: buy the listing Idx.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct REQ_BUYITEMINMARKET
  {
    public USERPACKET_HEADER Header;
    public UInt64 Idx;
  }

  /// <summary>REQ_RECVITEM_INMARKET: take back the unsold listing, or collect the money of the sold one, Idx.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct REQ_RECVITEMINMARKET
  {
    public USERPACKET_HEADER Header;
    public UInt64 Idx;
  }

  /// <summary>REQ_ITEMLOGLIST_INMARKET: the hero's trade log after the entry Idx.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct REQ_ITEMLOGLISTINMARKET
  {
    public USERPACKET_HEADER Header;
    public UInt64 Idx;
  }
  //==================================================================================
  // skills
  //==================================================================================
  /// <summary>REQ_USE_SKILL: use SkillId on the object TargetId of TargetType (none: at the point PosX, PosY).</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct REQ_USESKILL
  {
    public USERPACKET_HEADER Header;
    public UInt16 SkillId;
    public Byte TargetType; // EOBJECT_TYPE
    public UInt32 TargetId;
    public Single PosX;
    public Single PosY;
  }

  /// <summary>REQ_LEARN_SKILL: learn SkillId, a skill of the hero's class, or raise it a level (ANS_LEARN_SKILL).</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct REQ_LEARNSKILL
  {
    public USERPACKET_HEADER Header;
    public UInt16 SkillId;
  }
  //==================================================================================
  // NPC
  //==================================================================================
  /// <summary>REQ_NPC_TALK: talk to the NPC object Id.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct REQ_NPCTALK
  {
    public USERPACKET_HEADER Header;
    public UInt32 Id;
  }

  /// <summary>REQ_NPC_SHOP_ITEMLIST: the goods of the shop ShopId of the NPC NpcId (0: a shop opened from the menu).</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct REQ_NPCSHOPITEMLIST
  {
    public USERPACKET_HEADER Header;
    public UInt32 NpcId;
    public UInt16 ShopId;
  }

  /// <summary>REQ_SELL_ITEM: sell the whole stack in the bag slot Pos to the open NPC store.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct REQ_SELLITEM
  {
    public USERPACKET_HEADER Header;
    public UInt16 Pos;
  }

  /// <summary>REQ_BUY_ITEM: buy Count times the good ItemId of the shop ShopId of the NPC NpcId (as its list named them).</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct REQ_BUYITEM
  {
    public USERPACKET_HEADER Header;
    public UInt32 NpcId;
    public UInt16 ShopId;
    public UInt16 ItemId;
    public UInt16 Count;
  }
  //==================================================================================
}
