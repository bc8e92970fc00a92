using UnityEngine;
using System;
using System.Collections.Generic;
using NetWork.Tcp;
using PacketDef;
using PacketDataDef;

/// <summary>
/// Receive handlers of the NPC commands: NPCs entering, standing and leaving (Global.ObjectMgr),
/// the talk (the NPC window), friendship with an NPC (gifts, rewards; kept in Global.ObjectMgr)
/// and the goods of a fixed NPC shop (the NPC store window).
/// </summary>
public class CRecvParser_Npc
{
	CRecvParser m_Parser;

	public CRecvParser_Npc() { }

	public void Initialize(CRecvParser Parser)
	{
		m_Parser = Parser;
	}

	/// <summary>
	/// Applies reward records (totals) and shows what was gained in a reward box titled Text:
	/// the gain of an item is its new amount minus what its slot held, of a currency the new
	/// balance minus the old, of booty the new amount minus the old.
	/// </summary>
	public static void ApplyReward(string Text, ITEM_INFO[] Items, POINT_INFO[] Points, BOOTY_INFO[] Booty)
	{
		CMsgItemBoxDataMake Box = new CMsgItemBoxDataMake();
		if (Items != null)
		{
			for (int i = 0; i < Items.Length; ++i)
			{
				CItem Old = Global.ItemMgr.FindItem(Items[i].Pos);
				long Had = Old != null && Old.m_IDX == Items[i].Idx ? Old.GetItemCount() : 0;
				if (Items[i].Amount > Had)
					Box.Insert(EMSGITEMBOX_TYPE.EMSGITEMBOX_TYPE_ITEM, Items[i].ItemId, Items[i].Amount - Had, Items[i].Lev);
			}
			CRecvParser_Item.ApplyItemInfo(Items);
		}
		if (Points != null && Global.HERO != null)
		{
			for (int i = 0; i < Points.Length; ++i)
			{
				long Gain = Points[i].Balance - Global.HERO.Money.GetCurrency((EPOINT_TYPE)Points[i].Type);
				if (Gain > 0)
					Box.Insert(EMSGITEMBOX_TYPE.EMSGITEMBOX_TYPE_POINT, Points[i].Type, Gain);
			}
			CRecvParser_Item.ApplyPointInfo(Points);
		}
		if (Booty != null)
		{
			for (int i = 0; i < Booty.Length; ++i)
			{
				CBooty Old = Global.BootyMgr.GetBooty(Booty[i].BootyId);
				int Gain = Booty[i].Amount - (Old != null ? Old.GetAmount() : 0);
				if (Gain > 0)
					Box.Insert(EMSGITEMBOX_TYPE.EMSGITEMBOX_TYPE_BOOTY, Booty[i].BootyId, Gain);
			}
			CRecvParser_Item.ApplyBootyInfo(Booty);
		}
		if (Box.Get().Count > 0)
			Global.WindowMgr.CreateMsgItemBox(Text, null, Box.Get());
	}

	/// <summary>An NPC entered view and is created where it stands (with its quest mark).</summary>
	public bool SynNpcIn(CBuffer PacketBuff)
	{
		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		SYN_SPAWNNPC Syn = reader.Read<SYN_SPAWNNPC>();

		Vector3 Pos = new Vector3(Syn.PosX, 0f, Syn.PosY);
		Vector3 Dir = new Vector3(Syn.DirX, 0f, Syn.DirY);
		Global.ObjectMgr.Net_CreateNpc(Syn.Id, Syn.NpcId, Pos, Dir);
		return true;
	}

	/// <summary>An NPC was put somewhere else: it stands there at once, facing its new way.</summary>
	public bool SynMoveNpc(CBuffer PacketBuff)
	{
		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		SYN_SPAWNNPCPOSITION Syn = reader.Read<SYN_SPAWNNPCPOSITION>();

		CNpc Npc = Global.ObjectMgr.GetObject(EOBJECT_TYPE.OBJECT_NPC, Syn.Id) as CNpc;
		if (Npc == null || Npc.Unit == null)
			return true;
		Npc.Unit.SetPosition(new Vector3(Syn.PosX, 0f, Syn.PosY));
		Npc.Unit.LookAt(new Vector3(Syn.DirX, 0f, Syn.DirY));
		return true;
	}

	/// <summary>An NPC left view: the hero lets go of it as a target and its talk window closes.</summary>
	public bool SynNpcOut(CBuffer PacketBuff)
	{
		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		SYN_DESTROYNPC Syn = reader.Read<SYN_DESTROYNPC>();

		CNpc Npc = Global.ObjectMgr.GetObject(EOBJECT_TYPE.OBJECT_NPC, Syn.Id) as CNpc;
		if (Npc == null)
			return true;
		if (Global.HERO != null)
			Global.HERO.CheckTarget(Syn.Id);

		CNpcWindow Talk = Global.WindowMgr.GetActiveWindow<CNpcWindow>(EWINDOW_ID.WINDOW_NPC);
		if (Talk != null && Talk.IsActive() && Npc.m_NpcDef.HasValue && Talk.NpcId == Npc.m_NpcDef.Value.Id && Talk.NpcWinType == ENPC_WIN_TYPE.NORMAL_TRADEMARK)
			Talk.Close();

		Global.ObjectMgr.DeleteObject(EOBJECT_TYPE.OBJECT_NPC, Syn.Id);
		return true;
	}

	/// <summary>The hero may talk to the NPC: it turns to the hero and the talk window opens.</summary>
	public bool AnsNpcTalk(CBuffer PacketBuff)
	{
		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_NPCTALK Ans = reader.Read<ANS_NPCTALK>();
		if (CRecvParser_Item.IsError(Ans.Header))
			return true;

		CNpc Npc = Global.ObjectMgr.GetObject(EOBJECT_TYPE.OBJECT_NPC, Ans.Id) as CNpc;
		if (Npc == null || !Npc.m_NpcDef.HasValue)
			return true;

		if (Global.HERO != null)
		{
			Global.HERO.MoveStop();
			if (Npc.Unit != null && Global.HERO.Unit != null)
				Npc.Unit.LookAt(Global.HERO.Unit.GetPathFinderPos() - Npc.Unit.GetPathFinderPos());
		}

		CNpcWindow Talk = CNpcWindow.Open();
		if (Talk != null)
			Talk.SetNpc(Npc.m_NpcDef.Value.Id, ENPC_WIN_TYPE.NORMAL_TRADEMARK);
		return true;
	}

	/// <summary>A gift was given to an NPC: the friendship grows and the given items are used up.</summary>
	public bool AnsNpcFriendship(CBuffer PacketBuff)
	{
		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_NPCFRIENDSHIP Ans = reader.Read<ANS_NPCFRIENDSHIP>();
		ITEM_INFO[] Items = CRecvParser_Item.ReadArray<ITEM_INFO>(reader, Ans.ItemNum);
		Global.ItemMgr.SetLockItem((ushort)EITEM_SLOT_POS.SLOT_TOTAL_CNT, false);
		if (CRecvParser_Item.IsError(Ans.Header))
			return true;

		NPCFRIENDSHIP_INFO? Before = Global.ObjectMgr.GetNpcFriendship(Ans.Friendship.NpcId);
		Global.ObjectMgr.SetNpcFriendship(Ans.Friendship);
		CRecvParser_Item.ApplyItemInfo(Items);

		// A new friendship level makes its reward claimable: the NPC's mark shows it.
		if (Before.HasValue && Before.Value.Lev < Ans.Friendship.Lev)
			Global.ObjectMgr.UpdateNpcQuestMark();
		return true;
	}

	/// <summary>The reward of a friendship level was received: items, currencies and booty are added and shown.</summary>
	public bool AnsNpcFriendshipGift(CBuffer PacketBuff)
	{
		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_NPCFRIENDSHIPGIFT Ans = reader.Read<ANS_NPCFRIENDSHIPGIFT>();
		ITEM_INFO[] Items = CRecvParser_Item.ReadArray<ITEM_INFO>(reader, Ans.ItemNum);
		POINT_INFO[] Points = CRecvParser_Item.ReadArray<POINT_INFO>(reader, Ans.PointNum);
		BOOTY_INFO[] Booty = CRecvParser_Item.ReadArray<BOOTY_INFO>(reader, Ans.BootyNum);
		if (CRecvParser_Item.IsError(Ans.Header))
			return true;

		Global.ObjectMgr.SetNpcFriendship(Ans.Friendship);
		SNpcDEF? Def = IGlobal.DataMgr.GetNpcDef(Ans.Friendship.NpcId);
		ApplyReward(Def.HasValue ? IGlobal.DataMgr.GetNameText(Def.Value.NameId) : string.Empty, Items, Points, Booty);
		Global.ObjectMgr.UpdateNpcQuestMark();
		return true;
	}

	/// <summary>The hero's friendship with every NPC (level, points, rewards received).</summary>
	public bool AnsNpcFriendshipReward(CBuffer PacketBuff)
	{
		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_NPCFRIENDSHIPREWARD Ans = reader.Read<ANS_NPCFRIENDSHIPREWARD>();
		NPCFRIENDSHIP_INFO[] Infos = CRecvParser_Item.ReadArray<NPCFRIENDSHIP_INFO>(reader, Ans.FriendshipNum);
		if (CRecvParser_Item.IsError(Ans.Header))
			return true;

		if (Infos != null)
		{
			for (int i = 0; i < Infos.Length; ++i)
				Global.ObjectMgr.SetNpcFriendship(Infos[i]);
		}
		Global.ObjectMgr.UpdateNpcQuestMark();
		return true;
	}

	/// <summary>The goods of a fixed NPC shop (a guild shop sells for contribution): the hero menu opens the store window with them, beside the bag.</summary>
	public bool AnsNpcShopItemList(CBuffer PacketBuff)
	{
		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_NPCSHOPITEMLIST Ans = reader.Read<ANS_NPCSHOPITEMLIST>();
		NPCSHOPITEM_INFO[] Goods = CRecvParser_Item.ReadArray<NPCSHOPITEM_INFO>(reader, Ans.ItemNum);
		if (CRecvParser_Item.IsError(Ans.Header))
			return true;

		// the hero menu lays the store out beside the bag (OnShowStore), whose items the store buys
		CHeroMenuWindow Menu = CNpcWindow.HeroMenu();
		if (Menu == null)
			return true;
		Menu.OnShowStore((ENPCSTORE_TYPE)Ans.StoreType);
		CNpcStoreWindow Store = Global.WindowMgr.GetActiveWindow<CNpcStoreWindow>(EWINDOW_ID.EWID_NPC_STORE);
		if (Store != null)
			Store.SetShopItems(Ans.NpcId, Ans.ShopId, Goods);
		return true;
	}
}
