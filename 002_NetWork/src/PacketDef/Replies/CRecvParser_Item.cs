using System;
using System.Runtime.InteropServices;
using PacketDataDef;

// Replies and pushes of the item, wing, booty, territory, gift and market commands, read by
// CRecvParser_Item. Trailing records follow each struct in the order its summary gives (each
// block only as many as its count says). Item, point and booty records carry totals: an item
// record with Amount 0 is the item gone from its slot, a point record the new balance.
namespace PacketDef
{
  //==================================================================================
  // items
  //==================================================================================
  /// <summary>ANS_EQUIP_ITEM: the items in SrcPos and DestPos swapped (equip or take off).</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct ANS_EQUIPITEM
  {
    public USERPACKET_HEADER Header;
    public UInt16 SrcPos;
    public UInt16 DestPos;
  }

  /// <summary>SYN_EQUIP_ITEM: the character Id put on EquipInfo (ItemId 0: its slot Pos is now empty).</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct SYN_EQUIPITEM
  {
    public USERPACKET_HEADER Header;
    public UInt32 Id;
    public EQUIPITEM_INFO EquipInfo;
  }

  /// <summary>
  /// ANS_MOVE_ITEM between inventory and warehouse (Type as requested): then ItemNum inventory
  /// ITEM_INFO, then WarehouseItemNum warehouse ITEM_INFO (Amount 0: left the warehouse).
  /// </summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct ANS_MOVEITEM
  {
    public USERPACKET_HEADER Header;
    public Byte Type;
    public UInt16 ItemNum;
    public UInt16 WarehouseItemNum;
  }

  /// <summary>ANS_BUY_ITEM (NPC shop): then ItemNum ITEM_INFO, PointNum POINT_INFO (the price paid).</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct ANS_BUYITEM
  {
    public USERPACKET_HEADER Header;
    public UInt16 ItemNum;
    public UInt16 PointNum;
  }

  /// <summary>ANS_BUY_GUILDSHOP_ITEM (guild shop): then ItemNum ITEM_INFO, PointNum POINT_INFO.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct ANS_BUYGUILDSHOPITEM
  {
    public USERPACKET_HEADER Header;
    public UInt16 ItemNum;
    public UInt16 PointNum;
  }

  /// <summary>ANS_SELL_ITEM (to an NPC): then ItemNum ITEM_INFO (what is left), PointNum POINT_INFO (the pay).</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct ANS_SELLITEM
  {
    public USERPACKET_HEADER Header;
    public UInt16 ItemNum;
    public UInt16 PointNum;
  }

  /// <summary>SYN_SPAWN_DROPITEMLIST: the monster MonsterId (0: none) dropped DropItemNum DROPITEM_INFO.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct SYN_SPAWNDROPITEMLIST
  {
    public USERPACKET_HEADER Header;
    public UInt32 MonsterId;
    public UInt16 DropItemNum;
  }

  /// <summary>ANS_PICK_ITEM: the drop Id was picked up: then ItemNum ITEM_INFO, PointNum POINT_INFO, BootyNum BOOTY_INFO.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct ANS_PICKITEM
  {
    public USERPACKET_HEADER Header;
    public UInt32 Id;
    public UInt16 ItemNum;
    public UInt16 PointNum;
    public UInt16 BootyNum;
  }

  /// <summary>SYN_INSERT_ITEM: items the server gave (rewards, mail): then ItemNum ITEM_INFO.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct SYN_INSERTITEM
  {
    public USERPACKET_HEADER Header;
    public UInt16 ItemNum;
  }

  /// <summary>
  /// ANS_USE_ITEM: ItemInfo is the used item's slot after use (Amount 0: used up); then what the
  /// use gave: ItemNum ITEM_INFO, PointNum POINT_INFO, BootyNum BOOTY_INFO.
  /// </summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct ANS_USEITEM
  {
    public USERPACKET_HEADER Header;
    public ITEM_INFO ItemInfo;
    public UInt16 ItemNum;
    public UInt16 PointNum;
    public UInt16 BootyNum;
  }

  /// <summary>
  /// ANS_USEBOX_ITEM: then ItemNum ITEM_INFO (the box's own slot with what is left, and the
  /// contents), PointNum POINT_INFO, BootyNum BOOTY_INFO.
  /// </summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct ANS_USEBOXITEM
  {
    public USERPACKET_HEADER Header;
    public UInt16 ItemNum;
    public UInt16 PointNum;
    public UInt16 BootyNum;
  }

  /// <summary>ANS_GACHA_ITEM: like ANS_USEBOX_ITEM: ItemNum ITEM_INFO, PointNum POINT_INFO, BootyNum BOOTY_INFO.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct ANS_GACHAITEM
  {
    public USERPACKET_HEADER Header;
    public UInt16 ItemNum;
    public UInt16 PointNum;
    public UInt16 BootyNum;
  }

  /// <summary>ANS_REMOVE_ITEM: the item Idx in Pos was thrown away.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct ANS_REMOVEITEM
  {
    public USERPACKET_HEADER Header;
    public Int64 Idx;
    public UInt16 Pos;
  }

  /// <summary>SYN_REMOVE_ITEM: the server took the item Idx out of Pos (expired, used elsewhere).</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct SYN_REMOVEITEM
  {
    public USERPACKET_HEADER Header;
    public Int64 Idx;
    public UInt16 Pos;
  }

  /// <summary>
  /// ANS_ENHANCE_ITEM: bSuccess, ItemInfo the item after the try; then the materials spent:
  /// ItemNum ITEM_INFO, PointNum POINT_INFO.
  /// </summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct ANS_ENHANCEITEM
  {
    public USERPACKET_HEADER Header;
    public Byte bSuccess;
    public ITEM_INFO ItemInfo;
    public UInt16 ItemNum;
    public UInt16 PointNum;
  }

  /// <summary>SYN_ENHANCE_ITEM: the character Id enhanced its worn item in Pos to Enhanced.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct SYN_ENHANCEITEM
  {
    public USERPACKET_HEADER Header;
    public UInt32 Id;
    public UInt16 ItemId;
    public UInt16 Pos;
    public Byte Enhanced;
  }

  /// <summary>ANS_REFORGE_ITEM: ItemInfo with its new reforge level and exp; then ItemNum ITEM_INFO, PointNum POINT_INFO spent.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct ANS_REFORGEITEM
  {
    public USERPACKET_HEADER Header;
    public ITEM_INFO ItemInfo;
    public UInt16 ItemNum;
    public UInt16 PointNum;
  }

  /// <summary>ANS_CRAFT_ITEM: then ItemNum ITEM_INFO (the crafted item first, then the materials spent), PointNum POINT_INFO, BootyNum BOOTY_INFO.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct ANS_CRAFTITEM
  {
    public USERPACKET_HEADER Header;
    public UInt16 ItemNum;
    public UInt16 PointNum;
    public UInt16 BootyNum;
  }

  /// <summary>ANS_POLISHING_ITEM: ItemInfo with its new polishing; then ItemNum ITEM_INFO, PointNum POINT_INFO spent.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct ANS_POLISHINGITEM
  {
    public USERPACKET_HEADER Header;
    public ITEM_INFO ItemInfo;
    public UInt16 ItemNum;
    public UInt16 PointNum;
  }

  /// <summary>ANS_EXTRACTING_ITEM: then ItemNum ITEM_INFO (the extracted item gone, the result), PointNum POINT_INFO.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct ANS_EXTRACTINGITEM
  {
    public USERPACKET_HEADER Header;
    public UInt16 ItemNum;
    public UInt16 PointNum;
  }

  /// <summary>ANS_MAKING_ITEM: Count times the recipe MakingId; then ItemNum ITEM_INFO, PointNum POINT_INFO, BootyNum BOOTY_INFO.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct ANS_MAKINGITEM
  {
    public USERPACKET_HEADER Header;
    public UInt16 MakingId;
    public UInt16 Count;
    public UInt16 ItemNum;
    public UInt16 PointNum;
    public UInt16 BootyNum;
  }

  /// <summary>ANS_DECOMPOSE_ITEM: then ItemNum ITEM_INFO (decomposed gone, results), PointNum POINT_INFO, BootyNum BOOTY_INFO.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct ANS_DECOMPOSEITEM
  {
    public USERPACKET_HEADER Header;
    public UInt16 ItemNum;
    public UInt16 PointNum;
    public UInt16 BootyNum;
  }

  /// <summary>ANS_ALCHEMY_ITEM (material exchange): then ItemNum ITEM_INFO, PointNum POINT_INFO, BootyNum BOOTY_INFO.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct ANS_ALCHEMYITEM
  {
    public USERPACKET_HEADER Header;
    public UInt16 ItemNum;
    public UInt16 PointNum;
    public UInt16 BootyNum;
  }

  /// <summary>ANS_DESCENT_ITEM: ItemInfo the item the material's level passed on to; then ItemNum ITEM_INFO, PointNum POINT_INFO spent.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct ANS_DESCENTITEM
  {
    public USERPACKET_HEADER Header;
    public ITEM_INFO ItemInfo;
    public UInt16 ItemNum;
    public UInt16 PointNum;
  }

  /// <summary>ANS_UPDATE_ITEM_LIFETIME: ItemInfo with its renewed life time; then PointNum POINT_INFO (the price).</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct ANS_UPDATEITEMLIFETIME
  {
    public USERPACKET_HEADER Header;
    public ITEM_INFO ItemInfo;
    public UInt16 PointNum;
  }

  /// <summary>SYN_UPDATE_ITEM_LIFETIME: the item Idx in Pos has LifeTime (seconds) left.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct SYN_UPDATEITEMLIFETIME
  {
    public USERPACKET_HEADER Header;
    public Int64 Idx;
    public UInt16 Pos;
    public UInt32 LifeTime;
  }

  /// <summary>SYN_UPDATE_ITEM_DURABILITY: the item Idx in Pos has Durability left.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct SYN_UPDATEITEMDURABILITY
  {
    public USERPACKET_HEADER Header;
    public Int64 Idx;
    public UInt16 Pos;
    public UInt16 Durability;
  }

  //==================================================================================
  // wings
  //==================================================================================
  /// <summary>ANS_ADD_WING: the hero's new wing; then ItemNum ITEM_INFO, PointNum POINT_INFO, BootyNum BOOTY_INFO spent.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct ANS_ADDWING
  {
    public USERPACKET_HEADER Header;
    public WING_INFO WingInfo;
    public UInt16 ItemNum;
    public UInt16 PointNum;
    public UInt16 BootyNum;
  }

  /// <summary>ANS_GROWINGUP_WING: the wing after growing; then ItemNum ITEM_INFO, PointNum POINT_INFO, BootyNum BOOTY_INFO spent.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct ANS_GROWINGUPWING
  {
    public USERPACKET_HEADER Header;
    public WING_INFO WingInfo;
    public UInt16 ItemNum;
    public UInt16 PointNum;
    public UInt16 BootyNum;
  }

  /// <summary>ANS_EQUIP_WING: the wing put on or taken off (WingInfo.bEquip).</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct ANS_EQUIPWING
  {
    public USERPACKET_HEADER Header;
    public WING_INFO WingInfo;
  }

  /// <summary>ANS_CHANGE_WINGCOSTUME: the wing now shows the costume CostumeId (0: none).</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct ANS_CHANGEWINGCOSTUME
  {
    public USERPACKET_HEADER Header;
    public UInt16 CostumeId;
  }

  /// <summary>ANS_BUY_WINGCOSTUME: the costume CostumeId was bought; then PointNum POINT_INFO (price), BootyNum BOOTY_INFO (the costume).</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct ANS_BUYWINGCOSTUME
  {
    public USERPACKET_HEADER Header;
    public UInt16 CostumeId;
    public UInt16 PointNum;
    public UInt16 BootyNum;
  }

  /// <summary>SYN_EQUIP_WING: the character Id's wing changed (bEquip 0: taken off).</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct SYN_EQUIPWING
  {
    public USERPACKET_HEADER Header;
    public UInt32 Id;
    public WING_INFO WingInfo;
  }

  //==================================================================================
  // booty and territory
  //==================================================================================
  /// <summary>SYN_UPDATEBOOTY: then BootyNum BOOTY_INFO (totals; Amount 0 and Lev 0: gone).</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct SYN_UPDATEBOOTY
  {
    public USERPACKET_HEADER Header;
    public UInt16 BootyNum;
  }

  /// <summary>ANS_TERRITORYLIST: then TerritoryNum CHARACTER_TERRITORY.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct ANS_TERRITORYLIST
  {
    public USERPACKET_HEADER Header;
    public UInt16 TerritoryNum;
  }

  /// <summary>SYN_INITTERRITORYLIST: the daily territory counts were reset.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct SYN_INITTERRITORYLIST
  {
    public USERPACKET_HEADER Header;
  }

  /// <summary>
  /// ANS_TERRITORY: the territory Type started, LeftTime seconds to go, or (bSkip) was finished at
  /// once for a price (it counts towards the day's skips); then PointNum POINT_INFO (the cost).
  /// </summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct ANS_TERRITORY
  {
    public USERPACKET_HEADER Header;
    public UInt16 Type;
    public Byte bSkip;
    public Single LeftTime;
    public UInt16 PointNum;
  }

  /// <summary>ANS_TERRITROYREWARD: the reward of territory Type; then ItemNum ITEM_INFO, PointNum POINT_INFO, BootyNum BOOTY_INFO.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct ANS_TERRITROYREWARD
  {
    public USERPACKET_HEADER Header;
    public UInt16 Type;
    public UInt16 ItemNum;
    public UInt16 PointNum;
    public UInt16 BootyNum;
  }

  /// <summary>SYN_NOTICETERRITORY: the territory Type finished and waits for its reward.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct SYN_NOTICETERRITORY
  {
    public USERPACKET_HEADER Header;
    public UInt16 Type;
  }

  /// <summary>ANS_UPGRADETERRITORY: territory Type is now Grade; then ItemNum ITEM_INFO, PointNum POINT_INFO, BootyNum BOOTY_INFO spent.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct ANS_UPGRADETERRITORY
  {
    public USERPACKET_HEADER Header;
    public UInt16 Type;
    public UInt16 Grade;
    public UInt16 ItemNum;
    public UInt16 PointNum;
    public UInt16 BootyNum;
  }

  /// <summary>ANS_SELLBOOTY: BootyInfo what is left of the booty; then PointNum POINT_INFO (the pay).</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct ANS_SELLBOOTY
  {
    public USERPACKET_HEADER Header;
    public BOOTY_INFO BootyInfo;
    public UInt16 PointNum;
  }

  /// <summary>ANS_LEVELUPBOOTY: BootyInfo after the level up; then PointNum POINT_INFO (the price).</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct ANS_LEVELUPBOOTY
  {
    public USERPACKET_HEADER Header;
    public BOOTY_INFO BootyInfo;
    public UInt16 PointNum;
  }

  /// <summary>ANS_EXPANDINVEN: the new inventory and warehouse sizes; then PointNum POINT_INFO (the price).</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct ANS_EXPANDINVEN
  {
    public USERPACKET_HEADER Header;
    public UInt16 InvenMaxSize;
    public UInt16 WareHouseMaxSize;
    public UInt16 PointNum;
  }

  //==================================================================================
  // gifts
  //==================================================================================
  /// <summary>ANS_GIFTLIST: then GiftNum GIFT_INFO (the whole list).</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct ANS_GIFTLIST
  {
    public USERPACKET_HEADER Header;
    public UInt16 GiftNum;
  }

  /// <summary>SYN_GIFTLIST: the gift list changed: then GiftNum GIFT_INFO (the whole list).</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct SYN_GIFTLIST
  {
    public USERPACKET_HEADER Header;
    public UInt16 GiftNum;
  }

  /// <summary>ANS_RECVGIFTLIST: the gift GiftInfo was claimed; then ItemNum ITEM_INFO, PointNum POINT_INFO, BootyNum BOOTY_INFO.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct ANS_RECVGIFTLIST
  {
    public USERPACKET_HEADER Header;
    public GIFT_INFO GiftInfo;
    public UInt16 ItemNum;
    public UInt16 PointNum;
    public UInt16 BootyNum;
  }

  //==================================================================================
  // market
  //==================================================================================
  /// <summary>ANS_ITEMMARKET: the hero's listings (ItemCount of MaxItemCount, SoldCount sold) and a listing's time in minutes.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct ANS_ITEMMARKET
  {
    public USERPACKET_HEADER Header;
    public UInt16 ItemCount;
    public UInt16 SoldCount;
    public UInt16 MaxItemCount;
    public UInt32 RegTime;
  }

  /// <summary>ANS_ITEMLIST_INMARKET: then MarketItemNum MARKETITEM_INFO (0: no more pages).</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct ANS_ITEMLISTINMARKET
  {
    public USERPACKET_HEADER Header;
    public UInt16 MarketItemNum;
  }

  /// <summary>ANS_SELLITEM_INMARKET: the listing Idx; ItemInfo the sold slot after listing (Amount 0: the whole stack).</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct ANS_SELLITEMINMARKET
  {
    public USERPACKET_HEADER Header;
    public UInt64 Idx;
    public ITEM_INFO ItemInfo;
  }

  /// <summary>ANS_BUYITEM_INMARKET: the listing Idx was bought; then ItemNum ITEM_INFO, PointNum POINT_INFO (the price).</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct ANS_BUYITEMINMARKET
  {
    public USERPACKET_HEADER Header;
    public UInt64 Idx;
    public UInt16 ItemNum;
    public UInt16 PointNum;
  }

  /// <summary>SYN_BUYITEM_INMARKET: the hero's listing Idx of ItemId sold.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct SYN_BUYITEMINMARKET
  {
    public USERPACKET_HEADER Header;
    public UInt64 Idx;
    public UInt16 ItemId;
  }

  /// <summary>ANS_RECVITEM_INMARKET: the listing Idx was collected; then ItemNum ITEM_INFO (unsold item back), PointNum POINT_INFO (proceeds).</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct ANS_RECVITEMINMARKET
  {
    public USERPACKET_HEADER Header;
    public UInt64 Idx;
    public UInt16 ItemNum;
    public UInt16 PointNum;
  }

  /// <summary>ANS_ITEMLOGLIST_INMARKET: then MarketItemLogNum MARKETITEMLOG_INFO (0: no more pages).</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct ANS_ITEMLOGLISTINMARKET
  {
    public USERPACKET_HEADER Header;
    public UInt16 MarketItemLogNum;
  }
}

namespace PacketDataDef
{
  /// <summary>A drop on the ground: object Id, what it is (Type an EPROPERTY_TYPE, ItemId, Amount), where, and its life time (CDropObject.m_LifeTime).</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct DROPITEM_INFO
  {
    public UInt32 Id;
    public UInt16 Type;
    public UInt16 ItemId;
    public Int32 Amount;
    public Single PosX;
    public Single PosY;
    public UInt32 LifeTime;
  }
}
