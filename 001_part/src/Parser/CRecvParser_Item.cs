using UnityEngine;
using System;
using System.Collections.Generic;
using NetWork.Tcp;
using PacketDef;
using PacketDataDef;

/// <summary>
/// Receive handlers of the item commands: equipping, moving, shops, drops, use, enhancement and
/// the other workshop results, life time and durability, wings, booty and territory, gifts and the
/// item market. Each reads its reply and its trailing records in wire order, frees the net lock
/// its request was sent under, and applies the data to CItemManager (items in slots), the hero's
/// currencies, CBootyManager, CTerritoryManager, the event manager (gifts), CItemMarketManager and
/// the window that shows the result. Item records are totals: Amount 0 empties the slot.
/// </summary>
public class CRecvParser_Item
{
	CRecvParser m_Parser;

	public CRecvParser_Item() { }

	public void Initialize(CRecvParser Parser)
	{
		m_Parser = Parser;
	}

	//==================================================================================
	// shared by the item, mail and cheat handlers
	//==================================================================================
	/// <summary>Count records of T off the reader, in order; null when Count is 0.</summary>
	public static T[] ReadArray<T>(CPacketReader Reader, int Count) where T : struct
	{
		if (Count <= 0)
			return null;
		T[] Array = new T[Count];
		for (int i = 0; i < Count; ++i)
			Array[i] = Reader.Read<T>();
		return Array;
	}

	/// <summary>A negative result shows its error text; true means the handler stops there.</summary>
	public static bool IsError(USERPACKET_HEADER Header)
	{
		if (Header.Rtn >= 0)
			return false;
		Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText(Header.Rtn));
		return true;
	}

	/// <summary>
	/// Puts a whole item record into its slot: Amount 0 empties the slot, another item in the slot
	/// is replaced, the same item gets every field of the record. A worn item is put on the hero
	/// again so its model and enhancement effect follow. Returns the item in the slot.
	/// </summary>
	public static CItem ApplyItemInfo(ITEM_INFO Info)
	{
		CItem Item = Global.ItemMgr.FindItem(Info.Pos);
		if (Info.Amount == 0)
		{
			if (Item != null)
			{
				Global.ItemMgr.DeletItem(Item.m_IDX, Info.Pos);
				Global.ItemMgr.HideToolTip();
			}
			return null;
		}

		if (Item == null || Item.m_IDX != Info.Idx || Item.m_ItemDefID != Info.ItemId)
		{
			if (Item != null)
				Global.ItemMgr.DeletItem(Item.m_IDX, Info.Pos);
			return Global.ItemMgr.CreatItem(Info);
		}

		Item.SetItemCount(Info.Amount);
		Item.SetEnhanced(Info.Enhanced);
		Item.SetLifeTime(Info.LifeTime);
		Item.SetReforge(Info.Lev, Info.Exp);
		Item.SetOptionItem(Info);
		Item.SetPolishing(Info);
		Item.SetDurability(Info.Durability);

		if (Info.Pos < (ushort)EITEM_EQUIP.EQUIP_SLOT_END && Global.HERO != null && Item.ItemDef.HasValue)
			Global.ItemMgr.EquipItem(Global.HERO, Item.GetEnhanced(), Item.ItemDef, true, true, true, false);
		return Item;
	}

	/// <summary>Every record of the array into its slot, then the item windows are redrawn.</summary>
	public static void ApplyItemInfo(ITEM_INFO[] Infos)
	{
		if (Infos == null)
			return;
		for (int i = 0; i < Infos.Length; ++i)
			ApplyItemInfo(Infos[i]);
		Global.ItemMgr.UIReset(false, true);
	}

	/// <summary>New currency balances (a price paid or a pay received).</summary>
	public static void ApplyPointInfo(POINT_INFO[] Points)
	{
		if (Points == null || Global.HERO == null)
			return;
		for (int i = 0; i < Points.Length; ++i)
			Global.HERO.Money.SetCurrency((EPOINT_TYPE)Points[i].Type, Points[i].Balance);
	}

	/// <summary>Booty totals: a record with nothing left (no amount, no level) is gone.</summary>
	public static void ApplyBootyInfo(BOOTY_INFO[] Booty)
	{
		if (Booty == null)
			return;
		for (int i = 0; i < Booty.Length; ++i)
			ApplyBootyInfo(Booty[i]);
	}

	public static void ApplyBootyInfo(BOOTY_INFO Booty)
	{
		if (Booty.Amount <= 0 && Booty.Lev == 0)
			Global.BootyMgr.DeleteBooty(Booty.BootyId);
		else
			Global.BootyMgr.UpdateBooty(Booty);
	}

	/// <summary>The wing record on a character: the old wing part comes off, the new one is hung.</summary>
	public static void ApplyWingInfo(CBaseObject Obj, WING_INFO Info)
	{
		if (Obj == null)
			return;
		Obj.CreateWing();
		if (Obj.Wing == null)
			return;
		Obj.WingRemoveEquip(false, true);
		Obj.Wing.SetWing(Info);
		Obj.Wing.SetEquip();
	}

	/// <summary>After a worn slot changed: the hero wears what is there now or takes the old item off.</summary>
	static void RefreshEquipSlot(ushort Pos, CItem Before)
	{
		if (Pos >= (ushort)EITEM_EQUIP.EQUIP_SLOT_END || Global.HERO == null)
			return;

		CItem Now = Global.ItemMgr.FindItem(Pos);
		if (Now != null && Now.ItemDef.HasValue)
			Global.ItemMgr.EquipItem(Global.HERO, Now.GetEnhanced(), Now.ItemDef, true, true, true, false);
		else if (Before != null && Before.ItemDef.HasValue)
			Global.ItemMgr.UnEquipItem(Global.HERO, Before.ItemDef, true);

		if (Pos == (ushort)EITEM_EQUIP.EQUIP_SLOT_VIP)
		{
			if (Now != null)
				Global.VipMgr.SetVipType(Now);
			else
				Global.VipMgr.Init();
		}
	}

	/// <summary>The items the request locked are free again.</summary>
	static void UnLockItems()
	{
		Global.ItemMgr.SetLockItem((ushort)EITEM_SLOT_POS.SLOT_TOTAL_CNT, false);
	}

	static void RedrawWorkshop(CItem Item)
	{
		CItemWorkshopWindow Workshop = Global.WindowMgr.GetActiveWindow<CItemWorkshopWindow>(EWINDOW_ID.WINDOW_ITEM_WORK_SHOP);
		if (Workshop != null && Workshop.IsActive() && Item != null)
			Workshop.SetItem(Item);
	}

	static void RedrawMonsterCollect()
	{
		CMonsterCollectWindow Collect = Global.WindowMgr.GetActiveWindow<CMonsterCollectWindow>(EWINDOW_ID.WINDOW_MONSTER_COLLECT);
		if (Collect != null && Collect.IsActive())
			Collect.UIReset();
	}

	static void RedrawTerritory()
	{
		CTerritoryWindow Territory = Global.WindowMgr.GetActiveWindow<CTerritoryWindow>(EWINDOW_ID.TerritoryWindow);
		if (Territory != null && Territory.IsActive())
			Territory.UpdateLevelUp();
		else
			Global.TerritoryMgr.CheckUpgradeNew(false);
	}

	//==================================================================================
	// items
	//==================================================================================
	/// <summary>
	/// The items of SrcPos and DestPos swapped: one of them is a worn slot, so the hero puts on
	/// what is there now (or takes the old item off).
	/// </summary>
	public bool AnsEquipItem(CBuffer PacketBuff)
	{
		Global.NetworkMgr.NetUnLock(ENET_LOCK.ITEM);

		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_EQUIPITEM Ans = reader.Read<ANS_EQUIPITEM>();

		UnLockItems();
		if (IsError(Ans.Header))
			return true;

		CItem Src = Global.ItemMgr.FindItem(Ans.SrcPos);
		CItem Dest = Global.ItemMgr.FindItem(Ans.DestPos);
		Global.ItemMgr.SwapItem(Ans.SrcPos, Ans.DestPos);

		RefreshEquipSlot(Ans.SrcPos, Src);
		RefreshEquipSlot(Ans.DestPos, Dest);

		Global.ItemMgr.HideToolTip();
		Global.ItemMgr.UIReset(true, true);
		return true;
	}

	/// <summary>Another character put on (or took off) an item: its model follows.</summary>
	public bool SynEquipItem(CBuffer PacketBuff)
	{
		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		SYN_EQUIPITEM Syn = reader.Read<SYN_EQUIPITEM>();

		CBaseObject Obj = Global.ObjectMgr.GetObject(EOBJECT_TYPE.OBJECT_TYPE_CHARACTER, Syn.Id);
		if (Obj == null || (Global.HERO != null && Obj == Global.HERO))
			return true;

		EITEM_EQUIP Pos = (EITEM_EQUIP)Syn.EquipInfo.Pos;
		SItemDEF? Def = (Syn.EquipInfo.ItemId != 0) ? IGlobal.DataMgr.GetItemDef(Syn.EquipInfo.ItemId) : null;
		if (Def.HasValue)
		{
			bool Active = IGlobal.DataMgr.GetModelBasePartsActive((uint)Def.Value.ModelId, (ECHARACTER_GENDER)Obj.ObjectInfo.m_Gender);
			Obj.ItemEquip(Pos, Active, true, true, Syn.EquipInfo.Enhanced, Def, false);
		}
		else
		{
			Obj.ItemRemoveEquip(Pos, true);
		}
		return true;
	}

	/// <summary>Items moved between the inventory and the warehouse.</summary>
	public bool AnsMoveItem(CBuffer PacketBuff)
	{
		Global.NetworkMgr.NetUnLock(ENET_LOCK.ITEM);

		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_MOVEITEM Ans = reader.Read<ANS_MOVEITEM>();

		UnLockItems();
		if (IsError(Ans.Header))
			return true;

		ITEM_INFO[] Items = ReadArray<ITEM_INFO>(reader, Ans.ItemNum);
		ITEM_INFO[] Warehouse = ReadArray<ITEM_INFO>(reader, Ans.WarehouseItemNum);

		if (Items != null)
		{
			for (int i = 0; i < Items.Length; ++i)
				ApplyItemInfo(Items[i]);
		}

		if (Warehouse != null)
		{
			for (int i = 0; i < Warehouse.Length; ++i)
			{
				if (Warehouse[i].Amount == 0)
					Global.ItemMgr.DeleteWarehouseItem(Warehouse[i].Idx);
				else
					Global.ItemMgr.CreatWarehouseItem(Warehouse[i]);
			}
		}

		Global.ItemMgr.HideToolTip();
		Global.ItemMgr.UIReset(false, true);
		return true;
	}

	/// <summary>Bought from an NPC shop: the items come into the inventory, the price is paid.</summary>
	public bool AnsBuyItem(CBuffer PacketBuff)
	{
		Global.WindowMgr.WaitingWindow.Stop();

		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_BUYITEM Ans = reader.Read<ANS_BUYITEM>();
		if (IsError(Ans.Header))
			return true;

		ITEM_INFO[] Items = ReadArray<ITEM_INFO>(reader, Ans.ItemNum);
		POINT_INFO[] Points = ReadArray<POINT_INFO>(reader, Ans.PointNum);

		Global.ItemMgr.Net_GetItem(Items, null, true, false, string.Empty);
		ApplyPointInfo(Points);
		return true;
	}

	/// <summary>Bought in the guild shop: the items come in, the guild currency is paid.</summary>
	public bool AnsBuyGuildShopItem(CBuffer PacketBuff)
	{
		Global.WindowMgr.WaitingWindow.Stop();

		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_BUYGUILDSHOPITEM Ans = reader.Read<ANS_BUYGUILDSHOPITEM>();
		if (IsError(Ans.Header))
			return true;

		ITEM_INFO[] Items = ReadArray<ITEM_INFO>(reader, Ans.ItemNum);
		POINT_INFO[] Points = ReadArray<POINT_INFO>(reader, Ans.PointNum);

		Global.ItemMgr.Net_GetItem(Items, null, true, false, string.Empty);
		ApplyPointInfo(Points);
		return true;
	}

	/// <summary>Sold to an NPC: what is left of the stacks stays, the pay comes in.</summary>
	public bool AnsSellItem(CBuffer PacketBuff)
	{
		Global.WindowMgr.WaitingWindow.Stop();

		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_SELLITEM Ans = reader.Read<ANS_SELLITEM>();

		UnLockItems();
		if (IsError(Ans.Header))
			return true;

		ITEM_INFO[] Items = ReadArray<ITEM_INFO>(reader, Ans.ItemNum);
		POINT_INFO[] Points = ReadArray<POINT_INFO>(reader, Ans.PointNum);

		Global.ItemMgr.HideToolTip();
		ApplyItemInfo(Items);
		Global.ItemMgr.Net_GetItem(null, Points, false, false, string.Empty);
		return true;
	}

	/// <summary>Drops fell on the ground, out of the monster MonsterId when it is in view.</summary>
	public bool SynDropItemList(CBuffer PacketBuff)
	{
		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		SYN_SPAWNDROPITEMLIST Syn = reader.Read<SYN_SPAWNDROPITEMLIST>();

		DROPITEM_INFO[] Drops = ReadArray<DROPITEM_INFO>(reader, Syn.DropItemNum);
		if (Drops == null)
			return true;

		CMonster Monster = (Syn.MonsterId != 0) ? Global.ObjectMgr.GetObject(EOBJECT_TYPE.OBJECT_MONSTER, Syn.MonsterId) as CMonster : null;
		for (int i = 0; i < Drops.Length; ++i)
		{
			Vector3 Pos = new Vector3(Drops[i].PosX, 0f, Drops[i].PosY);
			if (Monster != null)
				Global.ItemMgr.AddDropItem(Monster, Drops[i].Id, Drops[i].Type, Drops[i].ItemId, Drops[i].Amount, Pos, Drops[i].LifeTime);
			else
				Global.ItemMgr.AddDropItem(Drops[i].Id, Drops[i].Type, Drops[i].ItemId, Drops[i].Amount, Pos, Pos, 1.0f, Drops[i].LifeTime);
		}
		return true;
	}

	/// <summary>A drop was picked up: it leaves the ground and what it held comes in.</summary>
	public bool AnsPickItem(CBuffer PacketBuff)
	{
		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_PICKITEM Ans = reader.Read<ANS_PICKITEM>();
		if (IsError(Ans.Header))
			return true;

		ITEM_INFO[] Items = ReadArray<ITEM_INFO>(reader, Ans.ItemNum);
		POINT_INFO[] Points = ReadArray<POINT_INFO>(reader, Ans.PointNum);
		BOOTY_INFO[] Booty = ReadArray<BOOTY_INFO>(reader, Ans.BootyNum);

		Global.ItemMgr.DeleteDropItem(Ans.Id);
		Global.ItemMgr.Net_GetBoxItem(Items, Points, Booty, false, true, false);
		return true;
	}

	/// <summary>The server put items into the inventory (rewards and the like).</summary>
	public bool SynAddItem(CBuffer PacketBuff)
	{
		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		SYN_INSERTITEM Syn = reader.Read<SYN_INSERTITEM>();

		ITEM_INFO[] Items = ReadArray<ITEM_INFO>(reader, Syn.ItemNum);
		Global.ItemMgr.Net_GetItem(Items, null, true, false, string.Empty);
		return true;
	}

	/// <summary>
	/// An item was used: its cool time starts (with its group and quick slots), what is left of
	/// it stays, and whatever the use gave comes in.
	/// </summary>
	public bool AnsUseItem(CBuffer PacketBuff)
	{
		Global.NetworkMgr.NetUnLock(ENET_LOCK.ITEM);

		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_USEITEM Ans = reader.Read<ANS_USEITEM>();

		UnLockItems();
		if (IsError(Ans.Header))
			return true;

		ITEM_INFO[] Items = ReadArray<ITEM_INFO>(reader, Ans.ItemNum);
		POINT_INFO[] Points = ReadArray<POINT_INFO>(reader, Ans.PointNum);
		BOOTY_INFO[] Booty = ReadArray<BOOTY_INFO>(reader, Ans.BootyNum);

		CItem Used = Global.ItemMgr.FindItem(Ans.ItemInfo.Pos);
		if (Used != null && Used.ItemDef.HasValue)
		{
			Used.SetCoolTime();
			Global.ItemMgr.SetItemCoolTimeGroup(Used.m_ItemDefID, Used.ItemDef.Value.GroupId, Used.ItemDef.Value.CoolTime);
			Global.SlotMgr.SetQuitSlotPostionCoolTime(Used.m_ItemDefID);
			Global.SlotMgr.SetQuitSlotPostionCoolTimeGroup(Used.ItemDef.Value.GroupId);
		}
		ApplyItemInfo(Ans.ItemInfo);
		Global.ItemMgr.HideToolTip();

		if (Items != null || Points != null || Booty != null)
			Global.ItemMgr.Net_GetBoxItem(Items, Points, Booty, false, true, false);
		else
			Global.ItemMgr.UIReset(false, true);
		return true;
	}

	/// <summary>Boxes were opened: the box stack shrinks and the contents are shown in the item box.</summary>
	public bool AnsUseBoxItem(CBuffer PacketBuff)
	{
		Global.NetworkMgr.NetUnLock(ENET_LOCK.ITEM);

		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_USEBOXITEM Ans = reader.Read<ANS_USEBOXITEM>();

		UnLockItems();
		if (IsError(Ans.Header))
			return true;

		ITEM_INFO[] Items = ReadArray<ITEM_INFO>(reader, Ans.ItemNum);
		POINT_INFO[] Points = ReadArray<POINT_INFO>(reader, Ans.PointNum);
		BOOTY_INFO[] Booty = ReadArray<BOOTY_INFO>(reader, Ans.BootyNum);

		Global.ItemMgr.HideToolTip();
		Global.ItemMgr.Net_GetBoxItem(Items, Points, Booty, true, true, true);
		return true;
	}

	/// <summary>A gacha item was drawn: like a box, with the box effect before the result.</summary>
	public bool AnsGachaItem(CBuffer PacketBuff)
	{
		Global.WindowMgr.WaitingWindow.Stop();

		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_GACHAITEM Ans = reader.Read<ANS_GACHAITEM>();

		UnLockItems();
		if (IsError(Ans.Header))
			return true;

		ITEM_INFO[] Items = ReadArray<ITEM_INFO>(reader, Ans.ItemNum);
		POINT_INFO[] Points = ReadArray<POINT_INFO>(reader, Ans.PointNum);
		BOOTY_INFO[] Booty = ReadArray<BOOTY_INFO>(reader, Ans.BootyNum);

		Global.ItemMgr.HideToolTip();
		Global.ItemMgr.Net_GetBoxItem(Items, Points, Booty, true, false, true);
		return true;
	}

	/// <summary>An item was thrown away.</summary>
	public bool AnsRemoveItem(CBuffer PacketBuff)
	{
		Global.NetworkMgr.NetUnLock(ENET_LOCK.ITEM);

		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_REMOVEITEM Ans = reader.Read<ANS_REMOVEITEM>();

		UnLockItems();
		if (IsError(Ans.Header))
			return true;

		CItem Before = Global.ItemMgr.FindItem(Ans.Pos);
		Global.ItemMgr.DeletItem(Ans.Idx, Ans.Pos);
		RefreshEquipSlot(Ans.Pos, Before);
		Global.ItemMgr.HideToolTip();
		Global.ItemMgr.UIReset(false, true);
		return true;
	}

	/// <summary>The server took an item away (its time ran out, or it was used up elsewhere).</summary>
	public bool SynRemoveItem(CBuffer PacketBuff)
	{
		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		SYN_REMOVEITEM Syn = reader.Read<SYN_REMOVEITEM>();

		CItem Before = Global.ItemMgr.FindItem(Syn.Pos);
		if (Before == null || Before.m_IDX != Syn.Idx)
			return true;

		Global.ItemMgr.DeletItem(Syn.Idx, Syn.Pos);
		RefreshEquipSlot(Syn.Pos, Before);
		Global.ItemMgr.HideToolTip();
		Global.ItemMgr.UIReset(Syn.Pos < (ushort)EITEM_EQUIP.EQUIP_SLOT_END, true);
		return true;
	}

	/// <summary>The enhancement result: the item as it is now, the materials spent.</summary>
	public bool AnsEnhanceItem(CBuffer PacketBuff)
	{
		Global.NetworkMgr.NetUnLock(ENET_LOCK.ITEM);
		Global.WindowMgr.WaitingWindow.Stop();

		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_ENHANCEITEM Ans = reader.Read<ANS_ENHANCEITEM>();

		UnLockItems();
		if (IsError(Ans.Header))
			return true;

		ITEM_INFO[] Items = ReadArray<ITEM_INFO>(reader, Ans.ItemNum);
		POINT_INFO[] Points = ReadArray<POINT_INFO>(reader, Ans.PointNum);

		CItem Item = ApplyItemInfo(Ans.ItemInfo);
		ApplyItemInfo(Items);
		ApplyPointInfo(Points);
		Global.ItemMgr.UIReset(Ans.ItemInfo.Pos < (ushort)EITEM_EQUIP.EQUIP_SLOT_END, true);
		RedrawWorkshop(Item);

		IGlobal.SoundAction.PlaySFX((uint)(Ans.bSuccess != 0 ? SOUND_EFFECT.OTHER_03 : SOUND_EFFECT.OTHER_04));
		return true;
	}

	/// <summary>Another character's worn item was enhanced: the enhancement effect follows.</summary>
	public bool SynEnhanceItem(CBuffer PacketBuff)
	{
		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		SYN_ENHANCEITEM Syn = reader.Read<SYN_ENHANCEITEM>();

		CBaseObject Obj = Global.ObjectMgr.GetObject(EOBJECT_TYPE.OBJECT_TYPE_CHARACTER, Syn.Id);
		if (Obj == null)
			return true;

		SItemDEF? Def = IGlobal.DataMgr.GetItemDef(Syn.ItemId);
		if (Def.HasValue)
			Global.ItemMgr.SetEnhanceItemEffect(Obj, (EITEM_EQUIP)Syn.Pos, Syn.Enhanced, Def);
		return true;
	}

	/// <summary>The item got new options (reforge); the materials are spent.</summary>
	public bool AnsReforgeItem(CBuffer PacketBuff)
	{
		Global.NetworkMgr.NetUnLock(ENET_LOCK.ITEM);
		Global.WindowMgr.WaitingWindow.Stop();

		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_REFORGEITEM Ans = reader.Read<ANS_REFORGEITEM>();

		UnLockItems();
		if (IsError(Ans.Header))
			return true;

		ITEM_INFO[] Items = ReadArray<ITEM_INFO>(reader, Ans.ItemNum);
		POINT_INFO[] Points = ReadArray<POINT_INFO>(reader, Ans.PointNum);

		CItem Item = ApplyItemInfo(Ans.ItemInfo);
		ApplyItemInfo(Items);
		ApplyPointInfo(Points);
		Global.ItemMgr.UIReset(false, true);
		RedrawWorkshop(Item);
		return true;
	}

	/// <summary>A craft finished: the crafted item (the first record) with its new socket, the spent materials and price.</summary>
	public bool AnsCraftItem(CBuffer PacketBuff)
	{
		Global.NetworkMgr.NetUnLock(ENET_LOCK.ITEM);
		Global.WindowMgr.WaitingWindow.Stop();

		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_CRAFTITEM Ans = reader.Read<ANS_CRAFTITEM>();

		UnLockItems();
		if (IsError(Ans.Header))
			return true;

		ITEM_INFO[] Items = ReadArray<ITEM_INFO>(reader, Ans.ItemNum);
		POINT_INFO[] Points = ReadArray<POINT_INFO>(reader, Ans.PointNum);
		BOOTY_INFO[] Booty = ReadArray<BOOTY_INFO>(reader, Ans.BootyNum);

		Global.ItemMgr.Net_GetBoxItem(Items, Points, Booty, true, true, false);
		// the box only counts: the whole records follow (the crafted item's sockets)
		ApplyItemInfo(Items);
		if (Items != null && Items.Length > 0)
			RedrawWorkshop(Global.ItemMgr.FindItem(Items[0].Pos));
		return true;
	}

	/// <summary>The item was polished (new polishing ability); the materials are spent.</summary>
	public bool AnsPolishingItem(CBuffer PacketBuff)
	{
		Global.NetworkMgr.NetUnLock(ENET_LOCK.ITEM);
		Global.WindowMgr.WaitingWindow.Stop();

		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_POLISHINGITEM Ans = reader.Read<ANS_POLISHINGITEM>();

		UnLockItems();
		if (IsError(Ans.Header))
			return true;

		ITEM_INFO[] Items = ReadArray<ITEM_INFO>(reader, Ans.ItemNum);
		POINT_INFO[] Points = ReadArray<POINT_INFO>(reader, Ans.PointNum);

		CItem Item = ApplyItemInfo(Ans.ItemInfo);
		ApplyItemInfo(Items);
		ApplyPointInfo(Points);
		Global.ItemMgr.UIReset(false, true);
		RedrawWorkshop(Item);
		return true;
	}

	/// <summary>Extraction finished: the items change, and the extract page shows its result.</summary>
	public bool AnsExtractingItem(CBuffer PacketBuff)
	{
		Global.NetworkMgr.NetUnLock(ENET_LOCK.ITEM);
		Global.WindowMgr.WaitingWindow.Stop();

		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_EXTRACTINGITEM Ans = reader.Read<ANS_EXTRACTINGITEM>();

		UnLockItems();
		if (IsError(Ans.Header))
			return true;

		ITEM_INFO[] Items = ReadArray<ITEM_INFO>(reader, Ans.ItemNum);
		POINT_INFO[] Points = ReadArray<POINT_INFO>(reader, Ans.PointNum);

		// a worn item extracted comes off the hero too
		CItem[] Before = Array.ConvertAll(Items, I => Global.ItemMgr.FindItem(I.Pos));
		Global.ItemMgr.Net_GetItem(Items, Points, true, false, string.Empty);
		for (int i = 0; i < Items.Length; ++i)
			RefreshEquipSlot(Items[i].Pos, Before[i]);

		CItemWorkshopWindow Workshop = Global.WindowMgr.GetActiveWindow<CItemWorkshopWindow>(EWINDOW_ID.WINDOW_ITEM_WORK_SHOP);
		if (Workshop != null && Workshop.Extract != null && Workshop.Extract.IsActive())
			Workshop.Extract.UpdateResult();
		return true;
	}

	/// <summary>Making finished: the made items in the item box, the making page recounts.</summary>
	public bool AnsMakingItem(CBuffer PacketBuff)
	{
		Global.NetworkMgr.NetUnLock(ENET_LOCK.ITEM);
		Global.WindowMgr.WaitingWindow.Stop();

		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_MAKINGITEM Ans = reader.Read<ANS_MAKINGITEM>();

		UnLockItems();
		if (IsError(Ans.Header))
			return true;

		ITEM_INFO[] Items = ReadArray<ITEM_INFO>(reader, Ans.ItemNum);
		POINT_INFO[] Points = ReadArray<POINT_INFO>(reader, Ans.PointNum);
		BOOTY_INFO[] Booty = ReadArray<BOOTY_INFO>(reader, Ans.BootyNum);

		Global.ItemMgr.Net_GetBoxItem(Items, Points, Booty, true, true, false);

		CMakingWindow Making = Global.WindowMgr.GetActiveWindow<CMakingWindow>(EWINDOW_ID.MAKING);
		if (Making != null && Making.IsActive())
			Making.UpdateResult();
		return true;
	}

	/// <summary>Items were decomposed: they are gone and what they gave is shown.</summary>
	public bool AnsDecomposeItem(CBuffer PacketBuff)
	{
		Global.NetworkMgr.NetUnLock(ENET_LOCK.ITEM);
		Global.WindowMgr.WaitingWindow.Stop();

		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_DECOMPOSEITEM Ans = reader.Read<ANS_DECOMPOSEITEM>();

		UnLockItems();
		if (IsError(Ans.Header))
			return true;

		ITEM_INFO[] Items = ReadArray<ITEM_INFO>(reader, Ans.ItemNum);
		POINT_INFO[] Points = ReadArray<POINT_INFO>(reader, Ans.PointNum);
		BOOTY_INFO[] Booty = ReadArray<BOOTY_INFO>(reader, Ans.BootyNum);

		Global.ItemMgr.HideToolTip();
		Global.ItemMgr.Net_GetBoxItem(Items, Points, Booty, true, true, false);
		return true;
	}

	/// <summary>Materials were exchanged (alchemy): the spent and the gained in the item box.</summary>
	public bool AnsAlchemyItem(CBuffer PacketBuff)
	{
		Global.NetworkMgr.NetUnLock(ENET_LOCK.ITEM);
		Global.WindowMgr.WaitingWindow.Stop();

		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_ALCHEMYITEM Ans = reader.Read<ANS_ALCHEMYITEM>();

		UnLockItems();
		if (IsError(Ans.Header))
			return true;

		ITEM_INFO[] Items = ReadArray<ITEM_INFO>(reader, Ans.ItemNum);
		POINT_INFO[] Points = ReadArray<POINT_INFO>(reader, Ans.PointNum);
		BOOTY_INFO[] Booty = ReadArray<BOOTY_INFO>(reader, Ans.BootyNum);

		Global.ItemMgr.Net_GetBoxItem(Items, Points, Booty, true, true, false);
		// the recipe rows show what is left for each
		CAlchemyWindow Alchemy = Global.WindowMgr.GetActiveWindow<CAlchemyWindow>(EWINDOW_ID.EWID_ALCHEMY);
		if (Alchemy != null && Alchemy.IsActive())
			Alchemy.SetItem(null, false);
		return true;
	}

	/// <summary>The descent finished: the item that received the grade, the spent materials.</summary>
	public bool AnsDescentItem(CBuffer PacketBuff)
	{
		Global.NetworkMgr.NetUnLock(ENET_LOCK.ITEM);
		Global.WindowMgr.WaitingWindow.Stop();

		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_DESCENTITEM Ans = reader.Read<ANS_DESCENTITEM>();

		UnLockItems();
		if (IsError(Ans.Header))
			return true;

		ITEM_INFO[] Items = ReadArray<ITEM_INFO>(reader, Ans.ItemNum);
		POINT_INFO[] Points = ReadArray<POINT_INFO>(reader, Ans.PointNum);

		CItem Item = ApplyItemInfo(Ans.ItemInfo);
		ApplyItemInfo(Items);
		ApplyPointInfo(Points);
		Global.ItemMgr.UIReset(Ans.ItemInfo.Pos < (ushort)EITEM_EQUIP.EQUIP_SLOT_END, true);
		RedrawWorkshop(Item);
		return true;
	}

	/// <summary>An item's life time was renewed (the pet's food): its new time, the price paid.</summary>
	public bool AnsUpdateItemLifeTime(CBuffer PacketBuff)
	{
		Global.NetworkMgr.NetUnLock(ENET_LOCK.ITEM);

		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_UPDATEITEMLIFETIME Ans = reader.Read<ANS_UPDATEITEMLIFETIME>();

		UnLockItems();
		if (IsError(Ans.Header))
			return true;

		POINT_INFO[] Points = ReadArray<POINT_INFO>(reader, Ans.PointNum);

		ApplyItemInfo(Ans.ItemInfo);
		ApplyPointInfo(Points);
		Global.ItemMgr.UIReset(false, true);
		return true;
	}

	/// <summary>The server set an item's life time.</summary>
	public bool SynUpdateItemLifeTime(CBuffer PacketBuff)
	{
		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		SYN_UPDATEITEMLIFETIME Syn = reader.Read<SYN_UPDATEITEMLIFETIME>();

		CItem Item = Global.ItemMgr.FindItem(Syn.Pos);
		if (Item == null || Item.m_IDX != Syn.Idx)
			return true;

		Item.SetLifeTime(Syn.LifeTime);
		Global.ItemMgr.UIReset(false, true);
		return true;
	}

	/// <summary>An item wore down (durability).</summary>
	public bool SynUpdateItemDurability(CBuffer PacketBuff)
	{
		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		SYN_UPDATEITEMDURABILITY Syn = reader.Read<SYN_UPDATEITEMDURABILITY>();

		CItem Item = Global.ItemMgr.FindItem(Syn.Pos);
		if (Item == null || Item.m_IDX != Syn.Idx)
			return true;

		Item.SetDurability(Syn.Durability);
		Global.ItemMgr.UIReset(false, true);
		return true;
	}

	//==================================================================================
	// wings
	//==================================================================================
	/// <summary>
	/// A wing answer's wing, then its trailing item, point and booty records (the materials
	/// spent), applied in that order.
	/// </summary>
	static void ApplyWingResult(CPacketReader reader, WING_INFO WingInfo, ushort ItemNum, ushort PointNum, ushort BootyNum)
	{
		ITEM_INFO[] Items = ReadArray<ITEM_INFO>(reader, ItemNum);
		POINT_INFO[] Points = ReadArray<POINT_INFO>(reader, PointNum);
		BOOTY_INFO[] Booty = ReadArray<BOOTY_INFO>(reader, BootyNum);

		ApplyWingInfo(Global.HERO, WingInfo);
		ApplyItemInfo(Items);
		ApplyPointInfo(Points);
		ApplyBootyInfo(Booty);
		Global.ItemMgr.UIReset(true, true);
	}

	/// <summary>The hero got a wing; the materials are spent.</summary>
	public bool AnsAddWing(CBuffer PacketBuff)
	{
		Global.WindowMgr.WaitingWindow.Stop();

		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_ADDWING Ans = reader.Read<ANS_ADDWING>();
		if (IsError(Ans.Header))
			return true;

		ApplyWingResult(reader, Ans.WingInfo, Ans.ItemNum, Ans.PointNum, Ans.BootyNum);
		return true;
	}

	/// <summary>The hero's wing grew (grade and exp); the materials are spent.</summary>
	public bool AnsGrowingUpWing(CBuffer PacketBuff)
	{
		Global.WindowMgr.WaitingWindow.Stop();

		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_GROWINGUPWING Ans = reader.Read<ANS_GROWINGUPWING>();
		if (IsError(Ans.Header))
			return true;

		ApplyWingResult(reader, Ans.WingInfo, Ans.ItemNum, Ans.PointNum, Ans.BootyNum);
		return true;
	}

	/// <summary>The hero put the wing on or took it off.</summary>
	public bool AnsEquipWing(CBuffer PacketBuff)
	{
		Global.WindowMgr.WaitingWindow.Stop();

		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_EQUIPWING Ans = reader.Read<ANS_EQUIPWING>();
		if (IsError(Ans.Header))
			return true;

		ApplyWingInfo(Global.HERO, Ans.WingInfo);
		Global.ItemMgr.UIReset(true, true);
		return true;
	}

	/// <summary>The hero's wing shows another costume (0: the wing itself).</summary>
	public bool AnsChangeWingCostume(CBuffer PacketBuff)
	{
		Global.WindowMgr.WaitingWindow.Stop();

		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_CHANGEWINGCOSTUME Ans = reader.Read<ANS_CHANGEWINGCOSTUME>();
		if (IsError(Ans.Header))
			return true;

		if (Global.HERO == null || Global.HERO.Wing == null)
			return true;

		Global.HERO.WingRemoveEquip(false, true);
		Global.HERO.Wing.CostumeID = Ans.CostumeId;
		Global.HERO.Wing.SetEquip();
		Global.ItemMgr.UIReset(true, true);
		return true;
	}

	/// <summary>A wing costume was bought: it is booty the hero holds now; the price is paid.</summary>
	public bool AnsBuyWingCostume(CBuffer PacketBuff)
	{
		Global.WindowMgr.WaitingWindow.Stop();

		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_BUYWINGCOSTUME Ans = reader.Read<ANS_BUYWINGCOSTUME>();
		if (IsError(Ans.Header))
			return true;

		POINT_INFO[] Points = ReadArray<POINT_INFO>(reader, Ans.PointNum);
		BOOTY_INFO[] Booty = ReadArray<BOOTY_INFO>(reader, Ans.BootyNum);

		ApplyPointInfo(Points);
		Global.ItemMgr.Net_GetBoxItem(null, null, Booty, true, true, false);
		Global.ItemMgr.UIReset(false, true);
		return true;
	}

	/// <summary>Another character's wing changed.</summary>
	public bool SynEquipWing(CBuffer PacketBuff)
	{
		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		SYN_EQUIPWING Syn = reader.Read<SYN_EQUIPWING>();

		CBaseObject Obj = Global.ObjectMgr.GetObject(EOBJECT_TYPE.OBJECT_TYPE_CHARACTER, Syn.Id);
		ApplyWingInfo(Obj, Syn.WingInfo);
		return true;
	}

	//==================================================================================
	// booty and territory
	//==================================================================================
	/// <summary>The hero's booty changed (collected, spent, levelled).</summary>
	public bool SynUpdateBooty(CBuffer PacketBuff)
	{
		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		SYN_UPDATEBOOTY Syn = reader.Read<SYN_UPDATEBOOTY>();

		BOOTY_INFO[] Booty = ReadArray<BOOTY_INFO>(reader, Syn.BootyNum);
		if (Booty == null)
			return true;

		for (int i = 0; i < Booty.Length; ++i)
		{
			int Gain = Global.BootyMgr.NoticBootyCount(Booty[i], false);
			ApplyBootyInfo(Booty[i]);
			if (Gain > 0)
				Global.NoticeMgr.AddMsgNotice_BootyCollect(Booty[i].BootyId, (ushort)Gain);
		}
		RedrawMonsterCollect();
		Global.TerritoryMgr.CheckUpgradeNew(false);
		return true;
	}

	/// <summary>The progress of every territory.</summary>
	public bool AnsTerritoryList(CBuffer PacketBuff)
	{
		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_TERRITORYLIST Ans = reader.Read<ANS_TERRITORYLIST>();
		if (IsError(Ans.Header))
			return true;

		CHARACTER_TERRITORY[] Territory = ReadArray<CHARACTER_TERRITORY>(reader, Ans.TerritoryNum);

		Global.TerritoryMgr.Init();
		if (Territory != null)
		{
			for (int i = 0; i < Territory.Length; ++i)
				Global.TerritoryMgr.Set(Territory[i]);
		}
		Global.TerritoryMgr.CheckNew();
		Global.TerritoryMgr.CheckUpgradeNew(true);
		RedrawTerritory();
		return true;
	}

	/// <summary>The day changed: the territory counts start again.</summary>
	public bool SynInitTerritoryList(CBuffer PacketBuff)
	{
		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		SYN_INITTERRITORYLIST Syn = reader.Read<SYN_INITTERRITORYLIST>();

		Global.TerritoryMgr.InitCount();
		RedrawTerritory();
		return true;
	}

	/// <summary>A territory started (or was skipped to its end); its cost is paid.</summary>
	public bool AnsTerritory(CBuffer PacketBuff)
	{
		Global.NetworkMgr.NetUnLock(ENET_LOCK.TERRITORY);
		Global.WindowMgr.WaitingWindow.Stop();

		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_TERRITORY Ans = reader.Read<ANS_TERRITORY>();
		if (IsError(Ans.Header))
			return true;

		POINT_INFO[] Points = ReadArray<POINT_INFO>(reader, Ans.PointNum);

		if (Ans.bSkip != 0)
		{
			Global.TerritoryMgr.End(Ans.Type);
			Global.TerritoryMgr.TerritoryCount(Ans.Type);
		}
		else
		{
			Global.TerritoryMgr.Start(Ans.Type, Ans.LeftTime);
		}
		ApplyPointInfo(Points);
		RedrawTerritory();
		return true;
	}

	/// <summary>A territory's reward was taken: the territory is idle again, the reward comes in.</summary>
	public bool AnsTerritoryReward(CBuffer PacketBuff)
	{
		Global.NetworkMgr.NetUnLock(ENET_LOCK.TERRITORY);
		Global.WindowMgr.WaitingWindow.Stop();

		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_TERRITROYREWARD Ans = reader.Read<ANS_TERRITROYREWARD>();
		if (IsError(Ans.Header))
			return true;

		ITEM_INFO[] Items = ReadArray<ITEM_INFO>(reader, Ans.ItemNum);
		POINT_INFO[] Points = ReadArray<POINT_INFO>(reader, Ans.PointNum);
		BOOTY_INFO[] Booty = ReadArray<BOOTY_INFO>(reader, Ans.BootyNum);

		Global.TerritoryMgr.TerritoryReward(Ans.Type);
		Global.ItemMgr.Net_GetBoxItem(Items, Points, Booty, true, true, false);
		RedrawTerritory();
		return true;
	}

	/// <summary>A territory finished and waits for its reward.</summary>
	public bool SynNoticeTerritory(CBuffer PacketBuff)
	{
		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		SYN_NOTICETERRITORY Syn = reader.Read<SYN_NOTICETERRITORY>();

		Global.TerritoryMgr.End(Syn.Type);
		Global.TerritoryMgr.NewTerritory = true;
		RedrawTerritory();
		return true;
	}

	/// <summary>A territory was upgraded; what it cost is spent.</summary>
	public bool AnsUpGradeTerritory(CBuffer PacketBuff)
	{
		Global.NetworkMgr.NetUnLock(ENET_LOCK.TERRITORY);
		Global.WindowMgr.WaitingWindow.Stop();

		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_UPGRADETERRITORY Ans = reader.Read<ANS_UPGRADETERRITORY>();
		if (IsError(Ans.Header))
			return true;

		ITEM_INFO[] Items = ReadArray<ITEM_INFO>(reader, Ans.ItemNum);
		POINT_INFO[] Points = ReadArray<POINT_INFO>(reader, Ans.PointNum);
		BOOTY_INFO[] Booty = ReadArray<BOOTY_INFO>(reader, Ans.BootyNum);

		Global.TerritoryMgr.LevelUp(Ans.Type, Ans.Grade);
		ApplyItemInfo(Items);
		ApplyPointInfo(Points);
		ApplyBootyInfo(Booty);
		RedrawTerritory();
		return true;
	}

	/// <summary>Booty was sold: what is left of it stays, the pay comes in.</summary>
	public bool AnsSellBooty(CBuffer PacketBuff)
	{
		Global.WindowMgr.WaitingWindow.Stop();

		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_SELLBOOTY Ans = reader.Read<ANS_SELLBOOTY>();
		if (IsError(Ans.Header))
			return true;

		POINT_INFO[] Points = ReadArray<POINT_INFO>(reader, Ans.PointNum);

		ApplyBootyInfo(Ans.BootyInfo);
		Global.ItemMgr.Net_GetItem(null, Points, false, false, string.Empty);
		RedrawMonsterCollect();
		return true;
	}

	/// <summary>A booty (monster collection) levelled up; its price is paid.</summary>
	public bool AnsLevelUpBooty(CBuffer PacketBuff)
	{
		Global.NetworkMgr.NetUnLock(ENET_LOCK.TERRITORY);
		Global.WindowMgr.WaitingWindow.Stop();

		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_LEVELUPBOOTY Ans = reader.Read<ANS_LEVELUPBOOTY>();
		if (IsError(Ans.Header))
			return true;

		POINT_INFO[] Points = ReadArray<POINT_INFO>(reader, Ans.PointNum);

		ApplyBootyInfo(Ans.BootyInfo);
		ApplyPointInfo(Points);
		RedrawMonsterCollect();
		Global.TerritoryMgr.CheckUpgradeNew(false);
		return true;
	}

	/// <summary>The inventory (and warehouse) grew; the price is paid.</summary>
	public bool AnsExpandInven(CBuffer PacketBuff)
	{
		Global.WindowMgr.WaitingWindow.Stop();

		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_EXPANDINVEN Ans = reader.Read<ANS_EXPANDINVEN>();
		if (IsError(Ans.Header))
			return true;

		POINT_INFO[] Points = ReadArray<POINT_INFO>(reader, Ans.PointNum);

		Global.ItemMgr.InvenMaxSize = Ans.InvenMaxSize;
		Global.ItemMgr.WarehouseMaxSize = Ans.WareHouseMaxSize;
		ApplyPointInfo(Points);
		Global.ItemMgr.UIReset(false, true);
		return true;
	}

	//==================================================================================
	// gifts
	//==================================================================================
	static void SetGiftList(CPacketReader Reader, int Count)
	{
		GIFT_INFO[] Gifts = ReadArray<GIFT_INFO>(Reader, Count);
		Global.EventMgr.RemoveEvenInfoAll();
		if (Gifts != null)
		{
			for (int i = 0; i < Gifts.Length; ++i)
				Global.EventMgr.AddGiftEvenInfo(Gifts[i]);
		}
	}

	/// <summary>The hero's gift events.</summary>
	public bool AnsGiftList(CBuffer PacketBuff)
	{
		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_GIFTLIST Ans = reader.Read<ANS_GIFTLIST>();
		if (IsError(Ans.Header))
			return true;

		SetGiftList(reader, Ans.GiftNum);
		return true;
	}

	/// <summary>The gift events changed (a cash purchase counted, a gift ended).</summary>
	public bool SynGiftList(CBuffer PacketBuff)
	{
		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		SYN_GIFTLIST Syn = reader.Read<SYN_GIFTLIST>();

		SetGiftList(reader, Syn.GiftNum);
		return true;
	}

	/// <summary>A gift was claimed: its state changes and the gift comes in.</summary>
	public bool AnsRecvGiftList(CBuffer PacketBuff)
	{
		Global.WindowMgr.WaitingWindow.Stop();

		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_RECVGIFTLIST Ans = reader.Read<ANS_RECVGIFTLIST>();
		if (IsError(Ans.Header))
			return true;

		ITEM_INFO[] Items = ReadArray<ITEM_INFO>(reader, Ans.ItemNum);
		POINT_INFO[] Points = ReadArray<POINT_INFO>(reader, Ans.PointNum);
		BOOTY_INFO[] Booty = ReadArray<BOOTY_INFO>(reader, Ans.BootyNum);

		Global.EventMgr.UpdateEvenInfo(Ans.GiftInfo.Type, Ans.GiftInfo.bRecv);
		Global.ItemMgr.Net_GetBoxItem(Items, Points, Booty, true, true, false);
		return true;
	}

	//==================================================================================
	// market
	//==================================================================================
	/// <summary>The hero's listings in the market: how many of how many, how many sold.</summary>
	public bool AnsItemMarket(CBuffer PacketBuff)
	{
		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_ITEMMARKET Ans = reader.Read<ANS_ITEMMARKET>();
		if (IsError(Ans.Header))
		{
			Global.WindowMgr.WaitingWindow.Stop();
			return true;
		}

		Global.ItemMarketMgr.ItemCount = Ans.ItemCount;
		Global.ItemMarketMgr.SoldCount = Ans.SoldCount;
		Global.ItemMarketMgr.MaxItemCount = Ans.MaxItemCount;
		Global.ItemMarketMgr.RegTime = Ans.RegTime;
		Global.ItemMarketMgr.AnsItemMarket();
		return true;
	}

	/// <summary>A page of listings (a search, or the hero's own listings).</summary>
	public bool AnsItemListInMarket(CBuffer PacketBuff)
	{
		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_ITEMLISTINMARKET Ans = reader.Read<ANS_ITEMLISTINMARKET>();
		if (IsError(Ans.Header))
		{
			Global.WindowMgr.WaitingWindow.Stop();
			Global.ItemMarketMgr.IsSellList = false;
			return true;
		}

		MARKETITEM_INFO[] Items = ReadArray<MARKETITEM_INFO>(reader, Ans.MarketItemNum);
		Global.ItemMarketMgr.AnsItemListInMarket(Items);
		return true;
	}

	/// <summary>An item was listed: it leaves the inventory and the market pages refresh.</summary>
	public bool AnsSellItemInMarket(CBuffer PacketBuff)
	{
		Global.NetworkMgr.NetUnLock(ENET_LOCK.ITEM);

		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_SELLITEMINMARKET Ans = reader.Read<ANS_SELLITEMINMARKET>();
		if (IsError(Ans.Header) == false)
		{
			ApplyItemInfo(Ans.ItemInfo);
			Global.ItemMgr.UIReset(false, true);
		}

		// Also on an error: the manager frees the item it locked for the listing.
		Global.ItemMarketMgr.AnsSellItemInMarket();
		return true;
	}

	/// <summary>A listing was bought: the item comes in, the price is paid, the listing goes.</summary>
	public bool AnsBuyItemInMarket(CBuffer PacketBuff)
	{
		Global.NetworkMgr.NetUnLock(ENET_LOCK.ITEM);

		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_BUYITEMINMARKET Ans = reader.Read<ANS_BUYITEMINMARKET>();
		if (IsError(Ans.Header))
		{
			Global.WindowMgr.WaitingWindow.Stop();
			return true;
		}

		ITEM_INFO[] Items = ReadArray<ITEM_INFO>(reader, Ans.ItemNum);
		POINT_INFO[] Points = ReadArray<POINT_INFO>(reader, Ans.PointNum);

		ApplyPointInfo(Points);
		Global.ItemMgr.Net_GetItem(Items, null, true, false, string.Empty);
		Global.ItemMarketMgr.AnsBuyItemInMarket(Ans.Idx);
		return true;
	}

	/// <summary>One of the hero's listings sold.</summary>
	public bool SynBuyItemInMarket(CBuffer PacketBuff)
	{
		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		SYN_BUYITEMINMARKET Syn = reader.Read<SYN_BUYITEMINMARKET>();

		Global.ItemMarketMgr.SoldCount++;
		Global.ItemMarketMgr.SynBuyItemInMarket(Syn.ItemId);
		return true;
	}

	/// <summary>A listing was collected: its proceeds (or the unsold item) come in.</summary>
	public bool AnsRecvItemInMarket(CBuffer PacketBuff)
	{
		Global.NetworkMgr.NetUnLock(ENET_LOCK.ITEM);

		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_RECVITEMINMARKET Ans = reader.Read<ANS_RECVITEMINMARKET>();
		if (IsError(Ans.Header))
		{
			Global.WindowMgr.WaitingWindow.Stop();
			return true;
		}

		ITEM_INFO[] Items = ReadArray<ITEM_INFO>(reader, Ans.ItemNum);
		POINT_INFO[] Points = ReadArray<POINT_INFO>(reader, Ans.PointNum);

		Global.ItemMgr.Net_GetItem(Items, Points, true, false, string.Empty);
		Global.ItemMarketMgr.AnsRecvItemInMarket();
		return true;
	}

	/// <summary>A page of the hero's market history.</summary>
	public bool AnsItemLogListInMarket(CBuffer PacketBuff)
	{
		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_ITEMLOGLISTINMARKET Ans = reader.Read<ANS_ITEMLOGLISTINMARKET>();
		if (IsError(Ans.Header))
		{
			Global.WindowMgr.WaitingWindow.Stop();
			return true;
		}

		MARKETITEMLOG_INFO[] Logs = ReadArray<MARKETITEMLOG_INFO>(reader, Ans.MarketItemLogNum);
		Global.ItemMarketMgr.AnsItemLogListInMarket(Logs);
		return true;
	}
}
