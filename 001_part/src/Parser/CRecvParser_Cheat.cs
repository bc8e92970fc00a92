/*
 * Applies the server's answers to GM cheat commands on the client. Each public handler reads a
 * fixed header struct from the buffer with CPacketReader. Any records that follow are read from
 * the same reader, with their count taken from the header. A header that CRecvParser_Item.IsError
 * rejects ends the handler at once, and every path returns true. The results go into the global
 * managers and hero fields. Then the shared redraw helpers or the matching manager checks refresh
 * whatever depends on the changed data.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using NetWork.Tcp;
using PacketDef;
using PacketDataDef;

/// <summary>
/// Receive handlers of the cheat (GM) command answers. Each answer carries what the cheat changed
/// and applies it to the same managers as the normal packets that change those things: items to
/// CItemManager, currencies to the hero's money, booty to CBootyManager, level and exp to the
/// hero, quests to the quest manager, and so on. Objects the cheat creates or kills arrive by the
/// usual object packets.
/// </summary>
public class CRecvParser_Cheat
{
	CRecvParser m_Parser;

	public CRecvParser_Cheat() { }

	public void Initialize(CRecvParser Parser)
	{
		m_Parser = Parser;
	}

	/// <summary>
	/// Refreshes the status window only when it is both found and active; a closed window is left
	/// untouched.
	/// </summary>
	static void RedrawHeroStatus()
	{
		CHeroStatusWindow Status = Global.WindowMgr.GetActiveWindow<CHeroStatusWindow>(EWINDOW_ID.HeroStatusWindow);
		if (Status != null && Status.IsActive())
			Status.SetStatus();
	}

	/// <summary>
	/// Quest positions are recomputed first, then NPC quest marks, then the left quest panel, so
	/// the panel is drawn from the updated quest state.
	/// </summary>
	static void RedrawQuest()
	{
		Global.QuestMgr.CheckQuestPos();
		Global.ObjectMgr.UpdateNpcQuestMark();
		CLeftQuestWindow LeftQuest = Global.WindowMgr.GetActiveWindow<CLeftQuestWindow>(EWINDOW_ID.WINDOW_LEFT_QUEST);
		if (LeftQuest != null && LeftQuest.IsActive())
			LeftQuest.UpdateLeftQuest();
	}

	/// <summary>The hero was moved: on the same map it is placed, otherwise the new map loads.</summary>
	public bool AnsCheatMoveMap(CBuffer PacketBuff)
	{
		// Every handler starts this way: the header struct is read first, and its fields decide
		// how many trailing records follow in the same reader.
		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_CHEATMOVEMAP Ans = reader.Read<ANS_CHEATMOVEMAP>();
		// A rejected header or a missing hero drops the answer, yet true is still returned so the
		// packet counts as handled.
		if (CRecvParser_Item.IsError(Ans.Header) || Global.HERO == null)
			return true;

		// On the current field only the unit is placed. PosY becomes the Z axis with height 0, so
		// PosX 10 and PosY 20 give Vector3(10, 0, 20).
		if (Global.HERO.ObjectInfo.m_FieldId == Ans.FieldId)
		{
			if (Global.HERO.Unit != null)
				Global.HERO.Unit.SetPosition(new Vector3(Ans.PosX, 0f, Ans.PosY));
			return true;
		}

		// Before a field change the unit stops and its path finder pauses, so it does not keep
		// following a path from the old map while the scene loads.
		if (Global.HERO.Unit != null)
		{
			Global.HERO.Unit.MoveStop();
			Global.HERO.Unit.PathFinderUpdatePause(true);
		}
		// The map-change flag and the new field id are written before LoadLevel_Scene runs, so the
		// hero already carries the target field during the load.
		Global.HERO.ObjectState.IsMapchange = true;
		Global.HERO.ObjectInfo.m_FieldId = Ans.FieldId;
		Global.SceneMgr.LoadLevel_Scene(Ans.FieldId, false);
		return true;
	}

	/// <summary>A currency's new balance.</summary>
	public bool AnsCheatAddPoint(CBuffer PacketBuff)
	{
		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_CHEATADDPOINT Ans = reader.Read<ANS_CHEATADDPOINT>();
		if (CRecvParser_Item.IsError(Ans.Header))
			return true;

		// A currency balance goes through the same Net_GetItem path as items, with the item array
		// null and the point info in the second argument.
		Global.ItemMgr.Net_GetItem(null, Ans.PointInfo, true, false, string.Empty);
		return true;
	}

	/// <summary>Items were added to the inventory.</summary>
	public bool AnsCheatAddItem(CBuffer PacketBuff)
	{
		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_CHEATADDITEM Ans = reader.Read<ANS_CHEATADDITEM>();
		if (CRecvParser_Item.IsError(Ans.Header))
			return true;

		// ItemNum ITEM_INFO records follow the header, and they are handed over with no point
		// info.
		ITEM_INFO[] Items = CRecvParser_Item.ReadArray<ITEM_INFO>(reader, Ans.ItemNum);
		Global.ItemMgr.Net_GetItem(Items, null, true, false, string.Empty);
		return true;
	}

	/// <summary>Booty was added.</summary>
	public bool AnsCheatAddBooty(CBuffer PacketBuff)
	{
		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_CHEATADDBOOTY Ans = reader.Read<ANS_CHEATADDBOOTY>();
		if (CRecvParser_Item.IsError(Ans.Header))
			return true;

		// Only the booty slot of Net_GetBoxItem is filled; afterwards the territory upgrade marks
		// are checked again.
		BOOTY_INFO[] Booty = CRecvParser_Item.ReadArray<BOOTY_INFO>(reader, Ans.BootyNum);
		Global.ItemMgr.Net_GetBoxItem(null, null, Booty, false, true, false);
		Global.TerritoryMgr.CheckUpgradeNew(false);
		return true;
	}

	/// <summary>Monsters were summoned; they enter the view by the monster packets. The GM is told how many.</summary>
	public bool AnsCheatRecallMonster(CBuffer PacketBuff)
	{
		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_CHEATRECALLMONSTER Ans = reader.Read<ANS_CHEATRECALLMONSTER>();
		if (CRecvParser_Item.IsError(Ans.Header))
			return true;

		// Without a monster definition the raw id is shown, so MonsterId 1001 with Count 5 reads
		// "1001 x 5".
		SMonsterDEF? Def = IGlobal.DataMgr.GetMonsterDef(Ans.MonsterId);
		string Name = Def.HasValue ? IGlobal.DataMgr.GetNameText(Def.Value.NameId) : Ans.MonsterId.ToString();
		Global.NoticeMgr.AddPopUpNotice(string.Format("{0} x {1}", Name, Ans.Count));
		return true;
	}

	/// <summary>The hero's level and exp were set: everything that follows the level is refreshed.</summary>
	public bool AnsCheatLevelUp(CBuffer PacketBuff)
	{
		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_CHEATLEVEUP Ans = reader.Read<ANS_CHEATLEVEUP>();
		if (CRecvParser_Item.IsError(Ans.Header) || Global.HERO == null)
			return true;

		// Exp and MaxExp are widened to the ulong fields of ObjectInfo; level and both exp values
		// are replaced, not added.
		Global.HERO.ObjectInfo.m_Lev = Ans.Lev;
		Global.HERO.ObjectInfo.m_Exp = (ulong)Ans.Exp;
		Global.HERO.ObjectInfo.m_MaxExp = (ulong)Ans.MaxExp;

		// Everything that follows the level is refreshed in turn: status, an open territory
		// window, content limits, skill alarms, territory marks, and quests last.
		RedrawHeroStatus();
		CTerritoryWindow Territory = Global.WindowMgr.GetActiveWindow<CTerritoryWindow>(EWINDOW_ID.TerritoryWindow);
		if (Territory != null && Territory.IsActive())
			Territory.UpdateLevelUp();
		Global.ContentsMgr.CheckContentsLimit(true);
		Global.SkillMgr.UpdateSkillNoticeAlarm(true);
		Global.TerritoryMgr.CheckNew();
		Global.TerritoryMgr.CheckUpgradeNew(false);
		RedrawQuest();
		return true;
	}

	/// <summary>Exp was added to the hero.</summary>
	public bool AnsCheatAddExp(CBuffer PacketBuff)
	{
		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_CHEATADDEXP Ans = reader.Read<ANS_CHEATADDEXP>();
		if (CRecvParser_Item.IsError(Ans.Header) || Global.HERO == null)
			return true;

		// CurExp is the new total and replaces the stored value. Exp is only the gained amount,
		// and a notice appears only when it is above zero.
		Global.HERO.ObjectInfo.m_Exp = (ulong)Ans.CurExp;
		RedrawHeroStatus();
		if (Ans.Exp > 0)
			Global.NoticeMgr.AddMsgNotice_Exp(Ans.Exp);
		return true;
	}

	/// <summary>The hero's rest exp was set.</summary>
	public bool AnsCheatSetRestExp(CBuffer PacketBuff)
	{
		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_CHEATSETRESTEXP Ans = reader.Read<ANS_CHEATSETRESTEXP>();
		if (CRecvParser_Item.IsError(Ans.Header))
			return true;

		// Rest exp and its rate are handed to RestExpMgr together.
		Global.RestExpMgr.SetRestExp(Ans.RestExp, Ans.RestExpRate);
		return true;
	}

	/// <summary>A monster's HP was set: its HP bar follows.</summary>
	public bool AnsCheatDamageMonsterHp(CBuffer PacketBuff)
	{
		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_CHEATDAMAGEMONSTERHP Ans = reader.Read<ANS_CHEATDAMAGEMONSTERHP>();
		if (CRecvParser_Item.IsError(Ans.Header))
			return true;

		// A monster that is not in the object manager is ignored.
		CBaseObject Monster = Global.ObjectMgr.GetObject(EOBJECT_TYPE.OBJECT_MONSTER, Ans.Id);
		if (Monster == null)
			return true;

		// The maximum is written before UpdateHp, so the bar is drawn against the new maximum.
		Monster.ObjectStatus.m_MaxHP = Ans.MaxHp;
		Monster.UpdateHp(Ans.CurHp, 0);
		return true;
	}

	/// <summary>The monsters around the hero were killed; they leave by the monster packets. The GM is told how many.</summary>
	public bool AnsCheatKillMonster(CBuffer PacketBuff)
	{
		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_CHEATKILLMONSTER Ans = reader.Read<ANS_CHEATKILLMONSTER>();
		if (CRecvParser_Item.IsError(Ans.Header))
			return true;

		// Only the kill count is shown; the monsters themselves are removed by other packets.
		Global.NoticeMgr.AddPopUpNotice(string.Format("Kill monster x {0}", Ans.KillCount));
		return true;
	}

	/// <summary>An item's enhancement was set.</summary>
	public bool AnsCheatEnhanceItem(CBuffer PacketBuff)
	{
		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_CHEATENHANCEITEM Ans = reader.Read<ANS_CHEATENHANCEITEM>();
		if (CRecvParser_Item.IsError(Ans.Header))
			return true;

		// ApplyItemInfo stores the changed item. The first UIReset argument is true only when the
		// item's slot lies below EQUIP_SLOT_END, so a worn item also refreshes the equipment side.
		CRecvParser_Item.ApplyItemInfo(Ans.ItemInfo);
		Global.ItemMgr.UIReset(Ans.ItemInfo.Pos < (ushort)EITEM_EQUIP.EQUIP_SLOT_END, true);
		return true;
	}

	/// <summary>An item's options were set.</summary>
	public bool AnsCheatReforgeItem(CBuffer PacketBuff)
	{
		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_CHEATREFORGEITEM Ans = reader.Read<ANS_CHEATREFORGEITEM>();
		if (CRecvParser_Item.IsError(Ans.Header))
			return true;

		CRecvParser_Item.ApplyItemInfo(Ans.ItemInfo);
		// Unlike enhancement, the reforge refresh always passes false, whatever slot the item is
		// in.
		Global.ItemMgr.UIReset(false, true);
		return true;
	}

	/// <summary>The inventory was emptied (worn items stay).</summary>
	public bool AnsCheatClearInven(CBuffer PacketBuff)
	{
		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_CHEATCLEARINVEN Ans = reader.Read<ANS_CHEATCLEARINVEN>();
		if (CRecvParser_Item.IsError(Ans.Header))
			return true;

		// The loop covers SLOT_INVEN_POS up to but not including SLOT_TOTAL_INVEN. Empty slots are
		// skipped, and equipment slots outside that range keep their items.
		for (ushort Pos = (ushort)EITEM_SLOT_POS.SLOT_INVEN_POS; Pos < (ushort)EITEM_SLOT_POS.SLOT_TOTAL_INVEN; ++Pos)
		{
			CItem Item = Global.ItemMgr.FindItem(Pos);
			if (Item != null)
				Global.ItemMgr.DeletItem(Item.m_IDX, Pos);
		}
		// The tooltip is hidden so it cannot keep showing an item that was just deleted.
		Global.ItemMgr.HideToolTip();
		Global.ItemMgr.UIReset(false, true);
		return true;
	}

	/// <summary>The achievements were reset: the list starts again from what the server left.</summary>
	public bool AnsCheatInitAchieve(CBuffer PacketBuff)
	{
		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_CHEATINITACHIEVE Ans = reader.Read<ANS_CHEATINITACHIEVE>();
		if (CRecvParser_Item.IsError(Ans.Header))
			return true;

		// The records are read before Init empties the manager. Init always runs, so a null array
		// leaves the achievement list empty.
		ACHIEVE_INFO[] Achieves = CRecvParser_Item.ReadArray<ACHIEVE_INFO>(reader, Ans.AchieveNum);

		Global.AchieveMgr.Init();
		if (Achieves != null)
		{
			for (int i = 0; i < Achieves.Length; ++i)
				Global.AchieveMgr.AddAchieveInfo(Achieves[i]);
		}
		// Alarms and UI are updated only after all records are added, so they see the complete
		// list.
		Global.AchieveMgr.UpdateRecvStanbyProcessAlarm();
		Global.AchieveMgr.UpdateUI();
		return true;
	}

	/// <summary>A quest was taken off the hero's list.</summary>
	public bool AnsCheatClearQuest(CBuffer PacketBuff)
	{
		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_CHEATCLEARQUEST Ans = reader.Read<ANS_CHEATCLEARQUEST>();
		if (CRecvParser_Item.IsError(Ans.Header))
			return true;

		// The quest is removed before RedrawQuest, so NPC marks and the left panel no longer show
		// it.
		Global.QuestMgr.RemoveQuest(Ans.QuestId);
		RedrawQuest();
		return true;
	}

	/// <summary>A quest was reset to its start.</summary>
	public bool AnsCheatResetQuest(CBuffer PacketBuff)
	{
		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_CHEATRESETQUEST Ans = reader.Read<ANS_CHEATRESETQUEST>();
		if (CRecvParser_Item.IsError(Ans.Header))
			return true;

		// The server's quest record replaces the client's, putting the quest back at its start
		// state.
		Global.QuestMgr.SetQuestInfo(Ans.QuestInfo);
		RedrawQuest();
		return true;
	}

	/// <summary>Quests were completed by the cheat.</summary>
	public bool AnsCheatClearAllQuest(CBuffer PacketBuff)
	{
		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_CHEATCLEARALLQUEST Ans = reader.Read<ANS_CHEATCLEARALLQUEST>();
		if (CRecvParser_Item.IsError(Ans.Header))
			return true;

		// Only QuestId is taken from each record; each of those quests is marked complete, and
		// then the quest displays are redrawn once.
		CHEATQUEST_INFO[] Quests = CRecvParser_Item.ReadArray<CHEATQUEST_INFO>(reader, Ans.QuestNum);
		if (Quests != null)
		{
			for (int i = 0; i < Quests.Length; ++i)
				Global.QuestMgr.SetCompleteQuest(Quests[i].QuestId);
		}
		RedrawQuest();
		return true;
	}

	/// <summary>The hero's wing grew.</summary>
	public bool AnsCheatWingGrowUp(CBuffer PacketBuff)
	{
		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_CHEATWINGGROWUP Ans = reader.Read<ANS_CHEATWINGGROWUP>();
		if (CRecvParser_Item.IsError(Ans.Header))
			return true;

		// The wing info is applied to the hero, and UIReset is called with true as for an
		// equipment change.
		CRecvParser_Item.ApplyWingInfo(Global.HERO, Ans.WingInfo);
		Global.ItemMgr.UIReset(true, true);
		return true;
	}

	/// <summary>The territory times were shortened.</summary>
	public bool AnsCheatTerritoryReduceTime(CBuffer PacketBuff)
	{
		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_CHEATTERRITORYREDUCETIME Ans = reader.Read<ANS_CHEATTERRITORYREDUCETIME>();
		if (CRecvParser_Item.IsError(Ans.Header))
			return true;

		// Each territory record is passed to TerritoryMgr.Set, and the upgrade marks are checked
		// once afterwards.
		CHARACTER_TERRITORY[] Territory = CRecvParser_Item.ReadArray<CHARACTER_TERRITORY>(reader, Ans.TerritoryNum);
		if (Territory != null)
		{
			for (int i = 0; i < Territory.Length; ++i)
				Global.TerritoryMgr.Set(Territory[i]);
		}
		Global.TerritoryMgr.CheckUpgradeNew(false);
		return true;
	}

	/// <summary>An influence was put on the hero.</summary>
	public bool AnsCheatAddInfluece(CBuffer PacketBuff)
	{
		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_CHEATADDINFLUECE Ans = reader.Read<ANS_CHEATADDINFLUECE>();
		if (CRecvParser_Item.IsError(Ans.Header) || Global.HERO == null)
			return true;

		// The influence is added to the hero through InfluenceMgr, the same call path the normal
		// influence packets use.
		Global.InfluenceMgr.AddInfluence(Global.HERO, Ans.InfluenceInfo);
		return true;
	}

	/// <summary>Every influence on the hero was removed.</summary>
	public bool AnsCheatClearInfluece(CBuffer PacketBuff)
	{
		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_CHEATCLEARINFLUECE Ans = reader.Read<ANS_CHEATCLEARINFLUECE>();
		if (CRecvParser_Item.IsError(Ans.Header) || Global.HERO == null)
			return true;

		// ClearInfluence removes every influence from the hero in one call.
		Global.InfluenceMgr.ClearInfluence(Global.HERO);
		return true;
	}

	/// <summary>The hero's transform points were filled.</summary>
	public bool AnsCheatChargeTp(CBuffer PacketBuff)
	{
		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_CHEATCHARGETP Ans = reader.Read<ANS_CHEATCHARGETP>();
		if (CRecvParser_Item.IsError(Ans.Header) || Global.HERO == null)
			return true;

		// Current and maximum TP are both taken from the answer.
		Global.HERO.ObjectStatus.m_TP = Ans.CurTp;
		Global.HERO.ObjectStatus.m_MaxTP = Ans.MaxTp;
		return true;
	}

	/// <summary>The hero was transformed (or turned back with id 0).</summary>
	public bool AnsCheatTransform(CBuffer PacketBuff)
	{
		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_CHEATTRANSFORM Ans = reader.Read<ANS_CHEATTRANSFORM>();
		if (CRecvParser_Item.IsError(Ans.Header) || Global.HERO == null)
			return true;

		// TransformId 0 means turning back. Otherwise the definition is looked up by id and level,
		// the level being narrowed to byte.
		if (Ans.TransformId != 0)
		{
			STransformDEF? Def = IGlobal.DataMgr.GetTransformDef(Ans.TransformId, (byte)Ans.TransformLev);
			// SetTransform runs only when a definition exists, but Transform(true, TransformTime)
			// is called either way.
			if (Def.HasValue)
				Global.HERO.TransformMgr.SetTransform(Def);
			Global.HERO.TransformMgr.Transform(true, Ans.TransformTime);
		}
		else
		{
			Global.HERO.TransformMgr.UnTransform();
		}
		// TP is written after either branch, so a transform or an untransform both end with the
		// server's values.
		Global.HERO.ObjectStatus.m_TP = Ans.CurTp;
		Global.HERO.ObjectStatus.m_MaxTP = Ans.MaxTp;
		return true;
	}

	/// <summary>Dungeon entry counts were reset.</summary>
	public bool AnsCheatInitIndun(CBuffer PacketBuff)
	{
		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_CHEATINITINDUN Ans = reader.Read<ANS_CHEATINITINDUN>();
		if (CRecvParser_Item.IsError(Ans.Header))
			return true;

		// Each record sets the enter count of one dungeon; dungeons that are not listed keep their
		// count.
		CHEATINDUN_INFO[] Induns = CRecvParser_Item.ReadArray<CHEATINDUN_INFO>(reader, Ans.IndunNum);
		if (Induns != null)
		{
			for (int i = 0; i < Induns.Length; ++i)
				Global.InDungeonMgr.SetEnterCount(Induns[i].IndunId, Induns[i].EnterCount);
		}
		return true;
	}

	/// <summary>The inventory and warehouse sizes were set.</summary>
	public bool AnsCheatExpandInven(CBuffer PacketBuff)
	{
		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_CHEATEXPANDINVEN Ans = reader.Read<ANS_CHEATEXPANDINVEN>();
		if (CRecvParser_Item.IsError(Ans.Header))
			return true;

		// Both sizes are set before UIReset, so the inventory is redrawn with the new limits.
		Global.ItemMgr.InvenMaxSize = Ans.InvenMaxSize;
		Global.ItemMgr.WarehouseMaxSize = Ans.WareHouseMaxSize;
		Global.ItemMgr.UIReset(false, true);
		return true;
	}

	/// <summary>The hero's guild got exp (and maybe a level).</summary>
	public bool AnsCheatAddGuildExp(CBuffer PacketBuff)
	{
		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_CHEATADDGUILDEXP Ans = reader.Read<ANS_CHEATADDGUILDEXP>();
		if (CRecvParser_Item.IsError(Ans.Header))
			return true;

		// Guild level and exp are overwritten directly, with no level-up notice.
		Global.GuildMgr.Lev = Ans.GuildLev;
		Global.GuildMgr.Exp = Ans.GuildExp;
		return true;
	}

	/// <summary>A guild member's contribution was set.</summary>
	public bool AnsCheatAddGuildMemberContrib(CBuffer PacketBuff)
	{
		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_CHEATADDGUILDMEMBERCONTRIB Ans = reader.Read<ANS_CHEATADDGUILDMEMBERCONTRIB>();
		if (CRecvParser_Item.IsError(Ans.Header))
			return true;

		// A member missing from the guild list is ignored.
		CGuildMember Member = Global.GuildMgr.GetGuildMember(Ans.CharacterIdx);
		if (Member != null)
			Member.Contribution = Ans.Contribution;
		return true;
	}

	/// <summary>The guild master changed: both members get their new positions (the hero's own too).</summary>
	public bool AnsCheatChangeGuildMaster(CBuffer PacketBuff)
	{
		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_CHEATCHANGEGULDMASTER Ans = reader.Read<ANS_CHEATCHANGEGULDMASTER>();
		if (CRecvParser_Item.IsError(Ans.Header))
			return true;

		// The old master is updated first. If both ids are equal, the new position wins because it
		// is written last.
		SetGuildPosition(Ans.OldMasterIdx, Ans.OldPosition);
		SetGuildPosition(Ans.NewMasterIdx, Ans.NewPosition);
		return true;
	}

	/// <summary>
	/// The member row and the hero's own MyPosition are checked separately, so the hero's position
	/// is set even when no member row is found.
	/// </summary>
	static void SetGuildPosition(ulong Idx, ushort Position)
	{
		CGuildMember Member = Global.GuildMgr.GetGuildMember(Idx);
		if (Member != null)
			Member.Position = Position;
		if (Global.HERO != null && Global.HERO.GetIdx() == Idx)
			Global.GuildMgr.MyPosition = Position;
	}
}
