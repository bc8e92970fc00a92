/*
 * Turns character-related server packets into client state: the character select list, creation
 * and deletion, entering and leaving maps, movement, stats, appearance options, currencies,
 * revival, transformation, friends, rankings and gathering activities. Each handler builds a
 * CPacketReader over the buffer, reads one fixed struct and then, in most cases, trailing entries
 * whose counts come from fields of that struct, so the order of Read calls must follow the packet
 * layout exactly. Handlers named Ans mostly release a net lock or the waiting window, treat a
 * negative Header.Rtn as failure, show an error text and stop. Handlers named Syn look up a
 * character by the packet's Id and quietly skip unknown ids. All state lives in the Global and
 * IGlobal singletons, and every handler returns true on every path.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using NetWork.Tcp;
using PacketDataDef;
using PacketDef;
using UnityEngine;

public class CRecvParser_Character
{
	/// <summary>
	/// Assigned only through Initialize.
	/// </summary>
	CRecvParser m_Parser = null;

	/// <summary>Keeps the parser that dispatches to these handlers (CRecvParser_Init).</summary>
	public void Initialize(CRecvParser Parser)
	{
		m_Parser = Parser;
	}

	/// <summary>
	/// Because of the Conditional attribute, calls to this method are kept only in builds that
	/// define UNITY_EDITOR, and the body is empty.
	/// </summary>
	[Conditional("UNITY_EDITOR")]
	private void DisplayPacket(string MethodName, string Value)
	{
	}

	/// <summary>
	/// The create window's net lock is released before the result is checked, so the window can be
	/// used again even after a failure. A failure shows interface text 101 followed by the raw
	/// return code, for example "text (-5)", and leaves the create window open. A success closes
	/// the window. For a first character, only the OneStore and Google store types report to
	/// IgawMgr. It then asks for the character list again, and that answer is handled by
	/// AnsCharacterList.
	/// </summary>
	public bool AnsCreateCharacter(CBuffer PacketBuff)
	{
		CPacketReader packetReader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_INSERTCHARACTER anS_INSERTCHARACTER = packetReader.Read<ANS_INSERTCHARACTER>();
		CCreateWindow activeWindow = Global.WindowMgr.GetActiveWindow<CCreateWindow>(EWINDOW_ID.CreateWindow);
		if (activeWindow != null)
		{
			activeWindow.SetNetLock(false);
		}
		if (anS_INSERTCHARACTER.Header.Rtn < 0)
		{
			string text = string.Format("{0} ({1})", IGlobal.DataMgr.GetInterFaceText(101u), anS_INSERTCHARACTER.Header.Rtn);
			Global.WindowMgr.CreateMsgBox(text, EMSG_BOX_STYLE.EMSG_BOX_STYLE_OK, null, null);
			return true;
		}
		Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.CreateWindow);
		if (anS_INSERTCHARACTER.bFirst == 1)
		{
			switch (Global.GameMgr.m_StoreType)
			{
			case EPAYMENT_STORE.EPAYMENT_STORE_ONESTORE:
			case EPAYMENT_STORE.EPAYMENT_STORE_GOOGLE:
				Global.IgawMgr.CharacterComplete();
				break;
			}
		}
		Global.NetworkMgr.ReqCharacterList(1);
		return true;
	}

	/// <summary>
	/// Result of a delete-character request: the waiting cover ends either way. On success it
	/// wipes every per-character manager so nothing from the deleted character carries over.
	/// </summary>
	public bool AnsDeleteCharacter(CBuffer PacketBuff)
	{
		Global.WindowMgr.WaitingWindow.Stop(0f);
		CPacketReader packetReader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_DELETECHARACTER anS_DELETECHARACTER = packetReader.Read<ANS_DELETECHARACTER>();
		if (anS_DELETECHARACTER.Header.Rtn < 0)
		{
			string text = string.Format("{0} ({1})", IGlobal.DataMgr.GetInterFaceText(102u), IGlobal.DataMgr.GetErrorText(anS_DELETECHARACTER.Header.Rtn));
			Global.WindowMgr.CreateMsgBox(text, EMSG_BOX_STYLE.EMSG_BOX_STYLE_OK, null, null);
			// On failure the selection is rolled back to the character the delete was asked for
			// (CSelectWindow.OnDeleteBtnClick), because the UI may already have moved the selection.
			Global.SelectMgr.RevertSelectCharacterIdx();
			return true;
		}
		// The select window drops the deleted entry and is hidden only if it is already active.
		// The following list request rebuilds it.
		CSelectWindow activeWindow = Global.WindowMgr.GetActiveWindow<CSelectWindow>(EWINDOW_ID.ID_SELECT_WINDOW);
		if (activeWindow != null && activeWindow.IsActive())
		{
			activeWindow.DeleteCharacter();
			activeWindow.SetActiveWindow(false);
		}
		// The preview model and, if one exists, the in-world hero object are destroyed, so the
		// next list answer starts from nothing.
		Global.SelectMgr.DeleteModel();
		if (Global.HERO != null)
		{
			Global.ObjectMgr.DeleteObject(Global.HERO.GetObjectType(), Global.HERO.GetId());
		}
		Global.NetworkMgr.ReqCharacterList(1);
		Global.QuestMgr.Init();
		Global.FriendMgr.Clear();
		Global.FriendMgr.DeleteBlockList();
		Global.AttendanceMgr.Init();
		Global.GameMgr.GuideReset();
		Global.GameMgr.AdviceReset();
		Global.GameMgr.AdviceReset();
		Global.AchieveMgr.Init();
		Global.TerritoryMgr.Init();
		Global.InDungeonMgr.IsReqIndunInfo = false;
		Global.ContentsMgr.Clear();
		Global.PartyMgr.ClearParty();
		Global.PartyMgr.UIReset();
		Global.NoticeMgr.AlarmDelete();
		Global.NoticePopupMgr.Init();
		return true;
	}

	/// <summary>
	/// Rebuilds the character-select screen from the list answer. During a session or dungeon
	/// transfer, it goes on to request character info instead. On success it stores the characters,
	/// their item lists and their wing entries in SelectMgr and picks which character to show.
	/// </summary>
	public bool AnsCharacterList(CBuffer PacketBuff)
	{
		Global.WindowMgr.WaitingWindow.Stop(0f);
		CPacketReader packetReader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_SELECTCHARACTERLIST anS_SELECTCHARACTERLIST = packetReader.Read<ANS_SELECTCHARACTERLIST>();
		if (anS_SELECTCHARACTERLIST.Header.Rtn < 0)
		{
			// Return code -1204 is not shown to the player. The list is requested again with the
			// same argument, so this repeats for as long as the server keeps answering -1204.
			if (anS_SELECTCHARACTERLIST.Header.Rtn == -1204)
			{
				Global.NetworkMgr.ReqCharacterList(1);
				return true;
			}
			// If the list fails while any of the three loading transitions is running, the client
			// goes back to login instead of showing a message box.
			if (Global.ChannelMgr.SessionToInDunLoding || Global.ChannelMgr.InDunToSessionLoding || Global.ChannelMgr.SessionToSessionLoding)
			{
				Global.ChannelMgr.BackToLogin();
				return true;
			}
			Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetErrorText(anS_SELECTCHARACTERLIST.Header.Rtn), EMSG_BOX_STYLE.EMSG_BOX_STYLE_OK, null, null);
			return true;
		}
		else
		{
			// During a transition, the list entries are never read. A ChannelMoveHeroIdx of 0
			// means there is no character to continue with, so the client goes back to login.
			// Otherwise that character's info is requested, and the answer arrives in
			// AnsCharacterInfo.
			if (Global.ChannelMgr.SessionToInDunLoding || Global.ChannelMgr.InDunToSessionLoding || Global.ChannelMgr.SessionToSessionLoding)
			{
				if (Global.ChannelMgr.ChannelMoveHeroIdx == 0uL)
				{
					Global.ChannelMgr.BackToLogin();
				}
				else
				{
					Global.NetworkMgr.ReqCharacterInfo(Global.ChannelMgr.ChannelMoveHeroIdx);
				}
				return true;
			}
			// num ends up as the index in the list of the character to show, and key as that
			// character's Idx.
			int num = 0;
			// The selection is rolled back first, so key starts from the rolled-back value and not
			// from a selection the UI may have moved.
			Global.SelectMgr.RevertSelectCharacterIdx();
			ulong key = Global.SelectMgr.GetSelectCharacterIdx();
			ulong num2 = 0uL;
			if (Global.GameMgr.m_GameConfig != null)
			{
				num2 = Global.GameMgr.m_GameConfig.m_GameInfo.GetLastCharacterIdx(Global.GameMgr.m_GameConfig.m_GameInfo.m_LastServer);
			}
			// The saved last character for the last server wins whenever it is non-zero. The
			// current selection is used only when nothing is saved. Examples: selected 5, saved 7
			// gives 7; selected 5, saved 0 gives 5; selected 0, saved 0 gives 0.
			if (key == 0uL)
			{
				key = num2;
			}
			else if (num2 != 0uL && key != num2)
			{
				key = num2;
			}
			bool flag = false;
			CHARACTERLIST_INFO[] array = null;
			List<CHARACTERITEMLIST_INFO>[] array2 = null;
			// Entries are read in packet order, and each character gets an empty item list. If key
			// appears more than once, the loop keeps overwriting num, so the last match wins.
			if (anS_SELECTCHARACTERLIST.CharacterNum != 0)
			{
				array = new CHARACTERLIST_INFO[(int)anS_SELECTCHARACTERLIST.CharacterNum];
				array2 = new List<CHARACTERITEMLIST_INFO>[(int)anS_SELECTCHARACTERLIST.CharacterNum];
				for (int i = 0; i < (int)anS_SELECTCHARACTERLIST.CharacterNum; i++)
				{
					array2[i] = new List<CHARACTERITEMLIST_INFO>();
					CHARACTERLIST_INFO cHARACTERLIST_INFO = packetReader.Read<CHARACTERLIST_INFO>();
					array[i] = cHARACTERLIST_INFO;
					if (key == cHARACTERLIST_INFO.Idx)
					{
						num = i;
						flag = true;
					}
				}
			}
			// If key was not in the list, the last character is chosen. Example: entries with Idx
			// 3, 8 and 11 and a key of 7 give num 2 and key 11. An empty list forces key to 0 and
			// leaves num at 0.
			if (!flag)
			{
				if (anS_SELECTCHARACTERLIST.CharacterNum != 0)
				{
					num = (int)(anS_SELECTCHARACTERLIST.CharacterNum - 1);
					if (array != null)
					{
						key = array[num].Idx;
					}
				}
				else if (key != 0uL)
				{
					key = 0uL;
				}
			}
			// The selection is committed before the item and wing entries are read. Those entries
			// do not affect which character is chosen.
			Global.SelectMgr.SelectCharacterIdx(key);
			// Item entries follow all the character entries. Each one is attached to the character
			// with the same Idx, and an entry that matches no character is read and dropped, which
			// keeps the reader in step.
			for (int j = 0; j < (int)anS_SELECTCHARACTERLIST.CharacterItemNum; j++)
			{
				CHARACTERITEMLIST_INFO item = packetReader.Read<CHARACTERITEMLIST_INFO>();
				for (int k = 0; k < array.Length; k++)
				{
					if (array[k].Idx == item.Idx)
					{
						array2[k].Add(item);
						break;
					}
				}
			}
			// Wing entries are the last part of the packet. array3 stays null when the count is 0,
			// and SetCharacters receives that null.
			CHARACTERWING_INFO[] array3 = null;
			if (anS_SELECTCHARACTERLIST.CharacterWingInfo > 0)
			{
				array3 = new CHARACTERWING_INFO[(int)anS_SELECTCHARACTERLIST.CharacterWingInfo];
				for (int l = 0; l < (int)anS_SELECTCHARACTERLIST.CharacterWingInfo; l++)
				{
					array3[l] = packetReader.Read<CHARACTERWING_INFO>();
				}
			}
			// An empty list always leaves key at 0, so this block runs only after at least one
			// character was read, and array2 is then non-null.
			if (key > 0uL)
			{
				for (int m = 0; m < array2.Length; m++)
				{
					// Items whose Pos lies in 16 to 21 sort ahead of all others, and two items in
					// the same group compare as equal. Example: Pos 3 against Pos 18 puts 18
					// first. List.Sort is not a stable sort, so the order inside each group may
					// change.
					array2[m].Sort(delegate(CHARACTERITEMLIST_INFO s1, CHARACTERITEMLIST_INFO s2)
					{
						int num3 = 0;
						if (s1.Pos >= 16 && s1.Pos < 22)
						{
							num3 = 1;
						}
						int num4 = 0;
						if (s2.Pos >= 16 && s2.Pos < 22)
						{
							num4 = 1;
						}
						if (num3 > num4)
						{
							return -1;
						}
						if (num3 < num4)
						{
							return 1;
						}
						return 0;
					});
				}
				// The characters are stored before CreateModel(num) runs, so the model is built
				// from the character at index num of the stored list.
				Global.InDungeonMgr.IsReqIndunInfo = false;
				Global.SelectMgr.SetCharacters(array, array2, array3);
				Global.SelectMgr.CreateModel(num);
				CSelectWindow dynamicWindow = Global.WindowMgr.GetDynamicWindow<CSelectWindow>(EWINDOW_ID.ID_SELECT_WINDOW);
				if (dynamicWindow != null)
				{
					dynamicWindow.SetCharacters(array);
				}
			}
			// With no characters, the create-window lookup result is not kept. The handler returns
			// before the select window header is filled or territory data is reset.
			if (anS_SELECTCHARACTERLIST.CharacterNum == 0)
			{
				Global.WindowMgr.GetDynamicWindow<CCreateWindow>(EWINDOW_ID.CreateWindow);
				return true;
			}
			// The select window is shown if hidden, and its header is filled from the entry at
			// num. num is always a valid index here, because CharacterNum is non-zero.
			CSelectWindow dynamicWindow2 = Global.WindowMgr.GetDynamicWindow<CSelectWindow>(EWINDOW_ID.ID_SELECT_WINDOW);
			if (dynamicWindow2 != null)
			{
				if (!dynamicWindow2.IsActive())
				{
					dynamicWindow2.SetActiveWindow(true);
				}
				dynamicWindow2.SetHeorInFo(array[num].Race, array[num].Class, array[num].szName, array[num].Lev);
			}
			Global.TerritoryMgr.Init();
			return true;
		}
	}

	/// <summary>
	/// Loads the full data of the chosen character. The start button is re-enabled first, so the
	/// player can press it again after a failure. A failure shows the error as a popup and goes
	/// back to login. On success, the trailing entries are read in a fixed order: items, cooltimes,
	/// points, point charges, booty, skills, influences, quick slots, events, wings, guild info,
	/// and finally character monsters. Any array whose count is 0 is passed to Net_CreateHero as
	/// null.
	/// </summary>
	public bool AnsCharacterInfo(CBuffer PacketBuff)
	{
		Global.WindowMgr.WaitingWindow.Stop(0f);
		CPacketReader packetReader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_CHARACTERINFO anS_CHARACTERINFO = packetReader.Read<ANS_CHARACTERINFO>();
		CSelectWindow activeWindow = Global.WindowMgr.GetActiveWindow<CSelectWindow>(EWINDOW_ID.ID_SELECT_WINDOW);
		if (activeWindow != null)
		{
			activeWindow.m_StartBtn.SetEnabled(true, true);
		}
		if (anS_CHARACTERINFO.Header.Rtn < 0)
		{
			Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText(anS_CHARACTERINFO.Header.Rtn));
			Global.ChannelMgr.BackToLogin();
			return true;
		}
		// The character's Idx is passed to IronSourceMgr.InitStart as decimal text.
		Global.IronSourceMgr.InitStart(anS_CHARACTERINFO.CharacterInfo.Idx.ToString());
		// Once a character is loaded, the select-screen list kept in SelectMgr is cleared.
		Global.SelectMgr.ClearCharacters();
		ITEM_INFO[] array = null;
		if (anS_CHARACTERINFO.ItemNum > 0)
		{
			array = new ITEM_INFO[(int)anS_CHARACTERINFO.ItemNum];
			for (int i = 0; i < (int)anS_CHARACTERINFO.ItemNum; i++)
			{
				array[i] = packetReader.Read<ITEM_INFO>();
			}
		}
		ITEM_COOLTIME_INFO[] array2 = null;
		if (anS_CHARACTERINFO.ItemCoolTimeNum > 0)
		{
			array2 = new ITEM_COOLTIME_INFO[(int)anS_CHARACTERINFO.ItemCoolTimeNum];
			for (int j = 0; j < (int)anS_CHARACTERINFO.ItemCoolTimeNum; j++)
			{
				array2[j] = packetReader.Read<ITEM_COOLTIME_INFO>();
			}
		}
		POINT_INFO[] array3 = null;
		if (anS_CHARACTERINFO.PointNum > 0)
		{
			array3 = new POINT_INFO[(int)anS_CHARACTERINFO.PointNum];
			for (int k = 0; k < (int)anS_CHARACTERINFO.PointNum; k++)
			{
				array3[k] = packetReader.Read<POINT_INFO>();
			}
		}
		POINT_CHARGE_INFO[] array4 = null;
		if (anS_CHARACTERINFO.PointChargeNum > 0)
		{
			array4 = new POINT_CHARGE_INFO[(int)anS_CHARACTERINFO.PointChargeNum];
			for (int l = 0; l < (int)anS_CHARACTERINFO.PointChargeNum; l++)
			{
				array4[l] = packetReader.Read<POINT_CHARGE_INFO>();
			}
		}
		BOOTY_INFO[] array5 = null;
		if (anS_CHARACTERINFO.BootyNum > 0)
		{
			array5 = new BOOTY_INFO[(int)anS_CHARACTERINFO.BootyNum];
			for (int m = 0; m < (int)anS_CHARACTERINFO.BootyNum; m++)
			{
				array5[m] = packetReader.Read<BOOTY_INFO>();
			}
		}
		SKILL_INFO[] array6 = null;
		if (anS_CHARACTERINFO.SkillNum > 0)
		{
			array6 = new SKILL_INFO[(int)anS_CHARACTERINFO.SkillNum];
			for (int n = 0; n < (int)anS_CHARACTERINFO.SkillNum; n++)
			{
				array6[n] = packetReader.Read<SKILL_INFO>();
			}
		}
		INFLUENCE_INFO[] array7 = null;
		if (anS_CHARACTERINFO.InfluenceNum > 0)
		{
			array7 = new INFLUENCE_INFO[(int)anS_CHARACTERINFO.InfluenceNum];
			for (int num = 0; num < (int)anS_CHARACTERINFO.InfluenceNum; num++)
			{
				array7[num] = packetReader.Read<INFLUENCE_INFO>();
			}
		}
		QUICKSLOT_INFO[] array8 = null;
		if (anS_CHARACTERINFO.QuickSlotNum > 0)
		{
			array8 = new QUICKSLOT_INFO[(int)anS_CHARACTERINFO.QuickSlotNum];
			for (int num2 = 0; num2 < (int)anS_CHARACTERINFO.QuickSlotNum; num2++)
			{
				array8[num2] = packetReader.Read<QUICKSLOT_INFO>();
			}
		}
		// EventMgr.Init runs before the event entries are read, so only this character's events
		// remain afterwards.
		Global.EventMgr.Init();
		CHARACTEREVENT_INFO[] array9 = null;
		if (anS_CHARACTERINFO.EventNum > 0)
		{
			array9 = new CHARACTEREVENT_INFO[(int)anS_CHARACTERINFO.EventNum];
			for (int num3 = 0; num3 < (int)anS_CHARACTERINFO.EventNum; num3++)
			{
				array9[num3] = packetReader.Read<CHARACTEREVENT_INFO>();
				Global.EventMgr.AddCharacterEvent(array9[num3].EventId, array9[num3].InitTime);
			}
		}
		WING_INFO[] array10 = null;
		if (anS_CHARACTERINFO.bWingInfo > 0)
		{
			array10 = new WING_INFO[(int)anS_CHARACTERINFO.bWingInfo];
			for (int num4 = 0; num4 < (int)anS_CHARACTERINFO.bWingInfo; num4++)
			{
				array10[num4] = packetReader.Read<WING_INFO>();
			}
		}
		CHARACTER_GUILDINFO[] array11 = null;
		if (anS_CHARACTERINFO.bGuildInfo > 0)
		{
			array11 = new CHARACTER_GUILDINFO[(int)anS_CHARACTERINFO.bGuildInfo];
			for (int num5 = 0; num5 < (int)anS_CHARACTERINFO.bGuildInfo; num5++)
			{
				array11[num5] = packetReader.Read<CHARACTER_GUILDINFO>();
			}
		}
		// Everything below, including reading the monster entries, happens only when
		// Net_CreateHero reports success. On failure the monster entries are left unread and
		// nothing else changes.
		if (Global.ObjectMgr.Net_CreateHero(anS_CHARACTERINFO.CharacterInfo, array, array2, array3, array4, array5, array6, array7, array8, array10, array11))
		{
			Global.ItemMgr.InvenMaxSize = anS_CHARACTERINFO.InvenMaxSize;
			Global.ItemMgr.WarehouseMaxSize = anS_CHARACTERINFO.WareHouseMaxSize;
			// Existing character monsters are removed before the new ones are added, so repeated
			// info answers do not pile up entries.
			Global.ObjectMgr.RemoveCharacterMonsterAll();
			if (anS_CHARACTERINFO.MonsterNum > 0)
			{
				for (int num6 = 0; num6 < (int)anS_CHARACTERINFO.MonsterNum; num6++)
				{
					CHARACTER_MONSTERINFO monsterInfo = packetReader.Read<CHARACTER_MONSTERINFO>();
					Global.ObjectMgr.AddCharacterMonster(monsterInfo);
				}
			}
			// An open revival window is hidden, because a freshly loaded hero starts without it.
			CRevivalWindow activeWindow2 = Global.WindowMgr.GetActiveWindow<CRevivalWindow>(EWINDOW_ID.RevivalWindow);
			if (activeWindow2 && activeWindow2.IsActive())
			{
				activeWindow2.SetActiveWindow(false);
			}
			// When ChannelMgr.LoadScene returns true, the handler returns at once. ContentsMgr is
			// initialised only when the transfer is from a session into a dungeon, and the
			// select-window, skill alarm and rest-exp updates below are skipped.
			if (Global.ChannelMgr.LoadScene())
			{
				if (Global.ChannelMgr.SessionToInDunLoding)
				{
					Global.ContentsMgr.Init();
				}
				return true;
			}
			// Otherwise the select window is told the character's field id as the next map and
			// rechecks its selection, and then contents, skill alarms and rest exp are set up.
			if (activeWindow != null)
			{
				ushort usMapName = anS_CHARACTERINFO.CharacterInfo.FieldId;
				activeWindow.SetNextMap(usMapName);
				activeWindow.CheckSelectInfo();
			}
			Global.ContentsMgr.Init();
			Global.SkillMgr.UpdateSkillNoticeAlarm(false);
			Global.RestExpMgr.SetRestExp(anS_CHARACTERINFO.RestExp, anS_CHARACTERINFO.RestExpRate);
		}
		return true;
	}

	/// <summary>
	/// Finishes a map entry by placing the hero, resetting per-map state and closing the loading
	/// screens. The network lock is cleared before the result is checked, so it is released on both
	/// paths.
	/// </summary>
	public bool AnsEnterMap(CBuffer PacketBuff)
	{
		CPacketReader packetReader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_ENTERMAP anS_ENTERMAP = packetReader.Read<ANS_ENTERMAP>();
		Global.NetworkMgr.ClearNetLock(false);
		if (anS_ENTERMAP.Header.Rtn < 0)
		{
			Global.WindowMgr.WaitingWindow.Stop(0f);
			Global.WindowMgr.OpenLoadingWindow(false);
			// Inside a dungeon, the saved dungeon info is overwritten with zero values,
			// DateTime.MinValue and an empty name, and saved, so a failed entry is not retried
			// from stale data.
			if (Global.InDungeonMgr.IsInDun && Global.GameMgr.m_GameConfig != null)
			{
				Global.GameMgr.m_GameConfig.m_IndunInfo.Set(0uL, DateTime.MinValue, 0u, 0, 0, string.Empty);
				Global.GameMgr.m_GameConfig.m_IndunInfo.Save();
			}
			Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText(anS_ENTERMAP.Header.Rtn));
			Global.GameMgr.BackToLogin(false);
			return true;
		}
		// Automatic quality adjustment restarts on each map entry when the option is on.
		if (Global.GameMgr.m_Option.autoQuality)
		{
			Global.autoQuality.SetStart();
		}
		if (Global.HERO != null)
		{
			Global.HERO.CheckChangeScene();
			Global.HERO.SetPathFinder();
			// The packet's two-dimensional coordinates map onto the ground plane: PosX becomes x,
			// PosY becomes z, and the height is 0. Every position update in this class uses the
			// same mapping.
			Global.HERO.Unit.SetPosition(new Vector3(anS_ENTERMAP.PosX, 0f, anS_ENTERMAP.PosY));
			// The hero faces the point built from DirX and DirY in the same plane.
			Global.HERO.Unit.LookAt(new Vector3(anS_ENTERMAP.DirX, 0f, anS_ENTERMAP.DirY));
			// Pathfinder updates are resumed, and the idle animation loops, before the map-change
			// flag is cleared.
			Global.HERO.Unit.PathFinderUpdatePause(false);
			Global.HERO.Unit.m_AniContorl.CrossFade(Global.HERO.Unit.m_AniContorl[EAnimationType.Idle], WrapMode.Loop);
			Global.HERO.ObjectState.IsMapchange = false;
			if (Global.MiniMap)
			{
				Global.MiniMap.m_Target = Global.HERO.Unit.UnitTransform;
			}
			Global.HERO.DelTeleportEff();
		}
		// The minimap is retargeted to the hero first, and then all of its other units are
		// removed.
		if (Global.MiniMap != null)
		{
			Global.MiniMap.RemoveAllUnit();
		}
		Global.QuestMgr.CheckQuestPos();
		Global.ItemMgr.ClearDropItem();
		Global.WindowMgr.AnsEnterMap();
		// Inside a dungeon, the hero is stopped after the per-map resets instead of continuing a
		// move.
		if (Global.InDungeonMgr.IsInDun && Global.HERO != null)
		{
			Global.HERO.MoveStop();
		}
		// The auto manager refreshes its data and applies automatic item use once per map entry.
		if (Global.HERO.AutoManager != null)
		{
			Global.HERO.AutoManager.AutoUpdateData();
			Global.HERO.AutoManager.AutoUseItem();
		}
		Global.NoticePopupMgr.ShowSystemNoticePopup();
		if (Global.GameMgr.m_GuideData != null && Global.HERO != null)
		{
			// A finished guide is dropped. An unfinished one is created, shown and started (later
			// entries refresh its quests) only when the hero is not being moved automatically, so
			// it does not appear over a scripted move.
			if (Global.GameMgr.m_GuideData.CheckEndActiveGuide())
			{
				Global.GameMgr.m_GuideData = null;
			}
			else if (!Global.HERO.AutoManager.QuestMapMove && !Global.HERO.ObjectState.IsAutoMove)
			{
				Global.WindowMgr.ActiveWindow(EWINDOW_ID.EWINDOW_ID_GUIDE_SYSTEM, true);
				Global.WindowMgr.GetDynamicWindow<CGuideWindow>(EWINDOW_ID.EWINDOW_ID_GUIDE_SYSTEM).UpdateState();
			}
		}
		// EndLoadScene runs before the waiting and loading windows close, so the last loading step
		// ends while they are still shown.
		Global.ChannelMgr.EndLoadScene();
		Global.WindowMgr.WaitingWindow.Stop(0f);
		Global.WindowMgr.OpenLoadingWindow(false);
		return true;
	}

	/// <summary>
	/// Leaves the map for character selection. The waiting window stops on both paths, but
	/// ClearNetLock and ExitSelect run only after a successful answer. A failure shows the error
	/// and keeps the current state.
	/// </summary>
	public bool AnsExitMap(CBuffer PacketBuff)
	{
		CPacketReader packetReader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_EXITMAP anS_EXITMAP = packetReader.Read<ANS_EXITMAP>();
		Global.WindowMgr.WaitingWindow.Stop(0f);
		if (anS_EXITMAP.Header.Rtn < 0)
		{
			Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText(anS_EXITMAP.Header.Rtn));
			return true;
		}
		Global.NetworkMgr.ClearNetLock(false);
		Global.GameMgr.ExitSelect();
		return true;
	}

	/// <summary>
	/// Spawns a character that came into view. Guild, equipment, influence and wing entries are
	/// read in that order, and each is null when its count is 0.
	/// </summary>
	public bool SynCharacterIn(CBuffer PacketBuff)
	{
		CPacketReader packetReader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		SYN_CHARACTERIN sYN_CHARACTERIN = packetReader.Read<SYN_CHARACTERIN>();
		CHARACTER_GUILDINFO[] array = null;
		if (sYN_CHARACTERIN.bGuildInfo > 0)
		{
			array = new CHARACTER_GUILDINFO[(int)sYN_CHARACTERIN.bGuildInfo];
			for (int i = 0; i < (int)sYN_CHARACTERIN.bGuildInfo; i++)
			{
				array[i] = packetReader.Read<CHARACTER_GUILDINFO>();
			}
		}
		EQUIPITEM_INFO[] array2 = null;
		if (sYN_CHARACTERIN.EquipItemNum > 0)
		{
			array2 = new EQUIPITEM_INFO[(int)sYN_CHARACTERIN.EquipItemNum];
			for (int j = 0; j < (int)sYN_CHARACTERIN.EquipItemNum; j++)
			{
				array2[j] = packetReader.Read<EQUIPITEM_INFO>();
			}
		}
		INFLUENCE_INFO[] array3 = null;
		if (sYN_CHARACTERIN.InfluenceNum > 0)
		{
			array3 = new INFLUENCE_INFO[(int)sYN_CHARACTERIN.InfluenceNum];
			for (int k = 0; k < (int)sYN_CHARACTERIN.InfluenceNum; k++)
			{
				array3[k] = packetReader.Read<INFLUENCE_INFO>();
			}
		}
		WING_INFO[] array4 = null;
		if (sYN_CHARACTERIN.bWingInfo > 0)
		{
			array4 = new WING_INFO[(int)sYN_CHARACTERIN.bWingInfo];
			for (int l = 0; l < (int)sYN_CHARACTERIN.bWingInfo; l++)
			{
				array4[l] = packetReader.Read<WING_INFO>();
			}
		}
		// Equipment whose item limit definition has an Equip value from 16 to 21 is sorted first.
		// An item without a limit definition counts as outside that range. Array.Sort is not
		// stable, so the order inside each group is not kept. The sort runs before
		// Net_CreateCharacter receives the array.
		if (sYN_CHARACTERIN.EquipItemNum > 0)
		{
			Array.Sort<EQUIPITEM_INFO>(array2, delegate(EQUIPITEM_INFO s1, EQUIPITEM_INFO s2)
			{
				SItemLimit? itemLimitFromDef = IGlobal.DataMgr.GetItemLimitFromDef(s1.ItemId);
				int num = 0;
				if (itemLimitFromDef != null && itemLimitFromDef.Value.Equip >= 16 && itemLimitFromDef.Value.Equip < 22)
				{
					num = 1;
				}
				SItemLimit? itemLimitFromDef2 = IGlobal.DataMgr.GetItemLimitFromDef(s2.ItemId);
				int num2 = 0;
				if (itemLimitFromDef2 != null && itemLimitFromDef2.Value.Equip >= 16 && itemLimitFromDef2.Value.Equip < 22)
				{
					num2 = 1;
				}
				if (num > num2)
				{
					return -1;
				}
				if (num < num2)
				{
					return 1;
				}
				return 0;
			});
		}
		Global.ObjectMgr.Net_CreateCharacter(sYN_CHARACTERIN.CharacterInfo, array, array2, array3, array4);
		return true;
	}

	/// <summary>
	/// In PvP or guild war, the minimap shows characters, so the leaving character's minimap unit
	/// is removed there only.
	/// </summary>
	public bool SynCharacterOut(CBuffer PacketBuff)
	{
		CPacketReader packetReader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		SYN_CHARACTEROUT sYN_CHARACTEROUT = packetReader.Read<SYN_CHARACTEROUT>();
		if (Global.InDungeonMgr.Pvp.IsPvp || Global.InDungeonMgr.GuildWar.IsGuildWar)
		{
			if (Global.MiniMap != null)
			{
				Global.MiniMap.RemoveUnit(EOBJECT_TYPE.OBJECT_TYPE_CHARACTER, sYN_CHARACTEROUT.Id);
			}
		}
		// The hero's target check runs before DeleteObject, while the object is still registered.
		if (Global.HERO != null)
		{
			Global.HERO.CheckTarget(sYN_CHARACTEROUT.Id);
		}
		Global.ObjectMgr.DeleteObject(EOBJECT_TYPE.OBJECT_TYPE_CHARACTER, sYN_CHARACTEROUT.Id);
		return true;
	}

	/// <summary>
	/// A positive bInsert adds the monster info. Zero removes the entry with the matching monster
	/// Id.
	/// </summary>
	public bool SynCharacterMonster(CBuffer PacketBuff)
	{
		CPacketReader packetReader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		SYN_CHARACTERMONSTER sYN_CHARACTERMONSTER = packetReader.Read<SYN_CHARACTERMONSTER>();
		if (sYN_CHARACTERMONSTER.MonsterInfo.bInsert > 0)
		{
			Global.ObjectMgr.AddCharacterMonster(sYN_CHARACTERMONSTER.MonsterInfo);
		}
		else
		{
			Global.ObjectMgr.RemoveCharacterMonster(sYN_CHARACTERMONSTER.MonsterInfo.Id);
		}
		return true;
	}

	/// <summary>
	/// The move speed from the answer is applied on success and on failure. On failure an automatic
	/// quest is cancelled, and the hero is re-routed from its current pathfinder position to the
	/// position the server reports. The completion callback detached from the old path is handed to
	/// the new move, so it is not lost.
	/// </summary>
	public bool AnsMoveCharacter(CBuffer PacketBuff)
	{
		CPacketReader packetReader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_MOVECHARACTER anS_MOVECHARACTER = packetReader.Read<ANS_MOVECHARACTER>();
		Global.HERO.SetMoveSpeed(anS_MOVECHARACTER.MoveSpeed);
		if (anS_MOVECHARACTER.Header.Rtn < 0)
		{
			if (Global.HERO.AutoManager.IsAutoQuest())
			{
				Global.HERO.AutoManager.ClearAutoQuest();
			}
			Vector3 pathFinderPos = Global.HERO.Unit.GetPathFinderPos();
			Vector3 destPos;
			destPos.x = anS_MOVECHARACTER.PosX;
			destPos.y = 0f;
			destPos.z = anS_MOVECHARACTER.PosY;
			Action<bool> ansMoveCharacterAction = Global.HERO.Unit.DetachPathFinderMoveCallBack();
			Global.HERO.MoveToPositionEx(pathFinderPos, destPos, null, null, ansMoveCharacterAction);
			return true;
		}
		return true;
	}

	/// <summary>
	/// Moves a character in view from the packet's source to its destination. The packet is ignored
	/// unless IsCell accepts the destination cell index. Before moving, an attack is cancelled and
	/// its pathfinder resumed, and a running gathering activity ends with no result.
	/// </summary>
	public bool SynMoveCharacter(CBuffer PacketBuff)
	{
		CPacketReader packetReader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		SYN_MOVECHARACTER sYN_MOVECHARACTER = packetReader.Read<SYN_MOVECHARACTER>();
		CCharacter cCharacter = Global.ObjectMgr.GetObject(EOBJECT_TYPE.OBJECT_TYPE_CHARACTER, sYN_MOVECHARACTER.Id) as CCharacter;
		if (cCharacter != null && cCharacter.Unit != null)
		{
			Vector3 srcPos;
			srcPos.x = sYN_MOVECHARACTER.PosX;
			srcPos.y = 0f;
			srcPos.z = sYN_MOVECHARACTER.PosY;
			Vector3 destPos;
			destPos.x = sYN_MOVECHARACTER.DestPosX;
			destPos.y = 0f;
			destPos.z = sYN_MOVECHARACTER.DestPosY;
			if (cCharacter.IsCell(sYN_MOVECHARACTER.DestCellIdx))
			{
				if (cCharacter.ObjectState.IsAttack)
				{
					cCharacter.ObjectState.IsAttack = false;
					cCharacter.Unit.PathFinderUpdatePause(false);
				}
				if (cCharacter.ObjectState.IsLivingContents)
				{
					cCharacter.LivingContentsMgr.EndLivingContents(CLivingContentsManager.EResult.None, false, null);
				}
				cCharacter.MoveToPositionEx(srcPos, destPos, sYN_MOVECHARACTER.CellIdx, sYN_MOVECHARACTER.DestCellIdx, null);
			}
		}
		return true;
	}

	/// <summary>
	/// A failure shows the error, clears the map-change flag and cancels an automatic quest. On
	/// success, death and attack states are cleared and the hero returns to idle before the field
	/// is compared.
	/// </summary>
	public bool AnsMoveMap(CBuffer PacketBuff)
	{
		Global.WindowMgr.WaitingWindow.Stop(0f);
		CPacketReader packetReader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_MOVEMAP anS_MOVEMAP = packetReader.Read<ANS_MOVEMAP>();
		if (anS_MOVEMAP.Header.Rtn < 0)
		{
			Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText(anS_MOVEMAP.Header.Rtn));
			Global.HERO.ObjectState.IsMapchange = false;
			if (Global.HERO.AutoManager.IsAutoQuest())
			{
				Global.HERO.AutoManager.ClearAutoQuest();
			}
			return true;
		}
		Global.HERO.ObjectState.IsDie = false;
		Global.HERO.ObjectState.IsAttack = false;
		if (Global.HERO.Unit.m_AniContorl != null)
		{
			Global.HERO.Unit.m_AniContorl.CrossFade(Global.HERO.Unit.m_AniContorl[EAnimationType.Idle], WrapMode.Loop);
		}
		// The same field means a jump inside the current map. The hero is placed at once, and a
		// pending FixedAuto flag restarts auto hunting once, because the flag is cleared first.
		if (Global.HERO.ObjectInfo.m_FieldId == anS_MOVEMAP.FieldId)
		{
			Global.HERO.ObjectState.IsMapchange = false;
			if (Global.HERO != null && Global.HERO.Unit != null)
			{
				Global.HERO.Unit.SetPosition(new Vector3(anS_MOVEMAP.PosX, 0f, anS_MOVEMAP.PosY));
			}
			if (Global.HERO.FixedAuto)
			{
				Global.HERO.FixedAuto = false;
				Global.HERO.AutoManager.AutoHunting();
			}
		}
		else
		{
			// A different field means a scene load. The hero is stopped, its pathfinder paused and
			// an open map window closed. The field id is stored before LoadLevel_Scene is called.
			if (Global.HERO.Unit != null)
			{
				Global.HERO.Unit.MoveStop();
				Global.HERO.Unit.PathFinderUpdatePause(true);
			}
			CMapWindow activeWindow = Global.WindowMgr.GetActiveWindow<CMapWindow>(EWINDOW_ID.ID_MAP_WINDOW);
			if (activeWindow != null && activeWindow.IsActive())
			{
				activeWindow.Close(true);
			}
			Global.HERO.ObjectInfo.m_FieldId = anS_MOVEMAP.FieldId;
			Global.SceneMgr.LoadLevel_Scene(anS_MOVEMAP.FieldId, false);
		}
		return true;
	}

	/// <summary>
	/// Applies another character's map teleport in two packets. A positive bMoving marks arrival:
	/// states are cleared, the character is placed and the teleport effect is removed. Zero marks
	/// departure: gathering ends, movement stops and the teleport effect starts.
	/// </summary>
	public bool SynMoveMap(CBuffer PacketBuff)
	{
		CPacketReader packetReader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		SYN_MOVEMAP sYN_MOVEMAP = packetReader.Read<SYN_MOVEMAP>();
		CCharacter cCharacter = Global.ObjectMgr.GetObject(EOBJECT_TYPE.OBJECT_TYPE_CHARACTER, sYN_MOVEMAP.Id) as CCharacter;
		if (cCharacter != null && cCharacter.Unit != null)
		{
			if (sYN_MOVEMAP.bMoving > 0)
			{
				cCharacter.ObjectState.IsDie = false;
				cCharacter.ObjectState.IsAttack = false;
				cCharacter.Unit.PathFinderUpdatePause(false);
				if (cCharacter.Unit.m_AniContorl)
				{
					cCharacter.Unit.m_AniContorl.CrossFade(cCharacter.Unit.m_AniContorl[EAnimationType.Idle], WrapMode.Loop);
				}
				cCharacter.Unit.SetPosition(new Vector3(sYN_MOVEMAP.PosX, 0f, sYN_MOVEMAP.PosY));
				cCharacter.DelTeleportEff();
			}
			else
			{
				if (cCharacter.ObjectState.IsLivingContents)
				{
					cCharacter.LivingContentsMgr.EndLivingContents(CLivingContentsManager.EResult.None, false, null);
				}
				cCharacter.ObjectState.IsAttack = false;
				cCharacter.Unit.PathFinderUpdatePause(false);
				if (cCharacter.Unit.m_AniContorl)
				{
					cCharacter.Unit.m_AniContorl.CrossFade(cCharacter.Unit.m_AniContorl[EAnimationType.Idle], WrapMode.Loop);
				}
				cCharacter.Unit.MoveStop();
				cCharacter.TeleportEff();
			}
		}
		return true;
	}

	/// <summary>
	/// Only packets for the hero's own Id are applied, and packets for anyone else are ignored. The
	/// 22 stat values are copied one to one into ObjectStatusEx, and the status window refreshes
	/// only if it is open.
	/// </summary>
	public bool SynCharacterStat(CBuffer PacketBuff)
	{
		CPacketReader packetReader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		SYN_CHARACTERSTAT sYN_CHARACTERSTAT = packetReader.Read<SYN_CHARACTERSTAT>();
		if (Global.HERO == null || Global.HERO.GetId() != sYN_CHARACTERSTAT.Id)
		{
			return true;
		}
		Global.HERO.ObjectStatusEx.SetStatus(ESTATUS_TYPE.PHY_ATTACK, sYN_CHARACTERSTAT.PhyAttack);
		Global.HERO.ObjectStatusEx.SetStatus(ESTATUS_TYPE.PHY_DEFENSE, sYN_CHARACTERSTAT.PhyDefense);
		Global.HERO.ObjectStatusEx.SetStatus(ESTATUS_TYPE.MAG_ATTACK, sYN_CHARACTERSTAT.MagAttack);
		Global.HERO.ObjectStatusEx.SetStatus(ESTATUS_TYPE.MAG_DEFENSE, sYN_CHARACTERSTAT.MagDefense);
		Global.HERO.ObjectStatusEx.SetStatus(ESTATUS_TYPE.CRITICAL, sYN_CHARACTERSTAT.Critical);
		Global.HERO.ObjectStatusEx.SetStatus(ESTATUS_TYPE.CRITICAL_ATTACK, sYN_CHARACTERSTAT.CriticalAttack);
		Global.HERO.ObjectStatusEx.SetStatus(ESTATUS_TYPE.CRITICAL_BLOCK, sYN_CHARACTERSTAT.CriticalBlock);
		Global.HERO.ObjectStatusEx.SetStatus(ESTATUS_TYPE.PHY_ATTACK_BLOCK, sYN_CHARACTERSTAT.PhyAttackBlock);
		Global.HERO.ObjectStatusEx.SetStatus(ESTATUS_TYPE.MAG_ATTACK_BLOCK, sYN_CHARACTERSTAT.MagAttackBlock);
		Global.HERO.ObjectStatusEx.SetStatus(ESTATUS_TYPE.HIT, sYN_CHARACTERSTAT.Hit);
		Global.HERO.ObjectStatusEx.SetStatus(ESTATUS_TYPE.DODGE, sYN_CHARACTERSTAT.Dodge);
		Global.HERO.ObjectStatusEx.SetStatus(ESTATUS_TYPE.ABSORB_HP, sYN_CHARACTERSTAT.AbsorbHp);
		Global.HERO.ObjectStatusEx.SetStatus(ESTATUS_TYPE.ABSORB_MP, sYN_CHARACTERSTAT.AbsorbMp);
		Global.HERO.ObjectStatusEx.SetStatus(ESTATUS_TYPE.PENETRATE_RATE, sYN_CHARACTERSTAT.PenetrateRate);
		Global.HERO.ObjectStatusEx.SetStatus(ESTATUS_TYPE.NEGLECT_RATE, sYN_CHARACTERSTAT.NeglectRate);
		Global.HERO.ObjectStatusEx.SetStatus(ESTATUS_TYPE.SKILLCOOLTIME, sYN_CHARACTERSTAT.SkillCoolTime);
		Global.HERO.ObjectStatusEx.SetStatus(ESTATUS_TYPE.OBJECT_DAMAGE, sYN_CHARACTERSTAT.ObjectDamage);
		Global.HERO.ObjectStatusEx.SetStatus(ESTATUS_TYPE.OBJECT_DAMAGEBLOCK, sYN_CHARACTERSTAT.ObjectDamageBlock);
		Global.HERO.ObjectStatusEx.SetStatus(ESTATUS_TYPE.BLOCK_DISORDER, sYN_CHARACTERSTAT.BlockDisorder);
		Global.HERO.ObjectStatusEx.SetStatus(ESTATUS_TYPE.HP_ATTACK, sYN_CHARACTERSTAT.HpAttack);
		Global.HERO.ObjectStatusEx.SetStatus(ESTATUS_TYPE.MP_ATTACK, sYN_CHARACTERSTAT.MpAttack);
		Global.HERO.ObjectStatusEx.SetStatus(ESTATUS_TYPE.TRUEDAMAGE, sYN_CHARACTERSTAT.TrueDamage);
		CHeroStatusWindow activeWindow = Global.WindowMgr.GetActiveWindow<CHeroStatusWindow>(EWINDOW_ID.HeroStatusWindow);
		if (activeWindow != null && activeWindow.IsActive())
		{
			activeWindow.SetStatus();
		}
		return true;
	}

	/// <summary>
	/// Only packets for the hero's own Id are applied. The five gear scores are copied. The state
	/// window is updated whenever it exists, but the hero menu only when it is active.
	/// </summary>
	public bool SynCharacterGearscore(CBuffer PacketBuff)
	{
		CPacketReader packetReader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		SYN_CHARACTERGEARSCORE sYN_CHARACTERGEARSCORE = packetReader.Read<SYN_CHARACTERGEARSCORE>();
		if (Global.HERO == null || Global.HERO.GetId() != sYN_CHARACTERGEARSCORE.Id)
		{
			return true;
		}
		Global.HERO.ObjectStatus.LevScore = sYN_CHARACTERGEARSCORE.LevScore;
		Global.HERO.ObjectStatus.SkillScore = sYN_CHARACTERGEARSCORE.SkillScore;
		Global.HERO.ObjectStatus.AstraScore = sYN_CHARACTERGEARSCORE.AstraScore;
		Global.HERO.ObjectStatus.ItemScore = sYN_CHARACTERGEARSCORE.ItemScore;
		Global.HERO.ObjectStatus.WingScore = sYN_CHARACTERGEARSCORE.WingScore;
		CHeroStateWindow activeWindow = Global.WindowMgr.GetActiveWindow<CHeroStateWindow>(EWINDOW_ID.WINDOW_HERO_STATE);
		if (activeWindow != null)
		{
			activeWindow.UpdateGearScore();
		}
		CHeroMenuWindow activeWindow2 = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.WINDOW_HERO_MENU);
		if (activeWindow2 != null && activeWindow2.IsActive())
		{
			activeWindow2.UpdateGearScore();
		}
		return true;
	}

	/// <summary>
	/// CheckChaOption is called on the stored options before SetCharacterOption replaces them. Its
	/// result is what the switch below treats as the single option that changed. The same options
	/// are also applied to ViewCharacter.
	/// </summary>
	public bool AnsUpdateCharacterOption(CBuffer PacketBuff)
	{
		Global.WindowMgr.WaitingWindow.Stop(0f);
		CPacketReader packetReader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_UPDATECHARACTEROPTION anS_UPDATECHARACTEROPTION = packetReader.Read<ANS_UPDATECHARACTEROPTION>();
		if (anS_UPDATECHARACTEROPTION.Header.Rtn < 0)
		{
			Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText(anS_UPDATECHARACTEROPTION.Header.Rtn));
			return true;
		}
		ECHARACTER_OPTION changedOption = Global.HERO.ObjectState.CheckChaOption((ECHARACTER_OPTION)anS_UPDATECHARACTEROPTION.Options);
		ECHARACTER_OPTION eCHARACTER_OPTION = (ECHARACTER_OPTION)anS_UPDATECHARACTEROPTION.Options;
		Global.HERO.ObjectState.SetCharacterOption(eCHARACTER_OPTION);
		Global.ViewCharacter.SetCharacterOption(eCHARACTER_OPTION);
		CPetWindow activeWindow = Global.WindowMgr.GetActiveWindow<CPetWindow>(EWINDOW_ID.PET_INVENTORY);
		if (activeWindow != null && activeWindow.IsActive())
		{
			activeWindow.SetOption();
		}
		CEquipmentWindow activeWindow2 = Global.WindowMgr.GetActiveWindow<CEquipmentWindow>(EWINDOW_ID.EquipmentWindow);
		if (activeWindow2 != null && activeWindow2.IsActive())
		{
			activeWindow2.UpdateVisibleCharacterOption();
		}
		CHeroMenuWindow activeWindow3 = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.WINDOW_HERO_MENU);
		if (activeWindow3 != null)
		{
			// The hero menu window only needs to exist, not be active. For the hair-only flag, the
			// helmet model is hidden when the flag is now set and shown when it is cleared. The
			// rear-weapon option updates the costume model only while the hair-only flag is clear.
			// Any option value not listed leaves the menu as it is.
			switch (changedOption)
			{
			case ECHARACTER_OPTION.CHARACTER_OPTION_OFF_ONLY_COSTUME_HAIR:
				if (Global.HERO.ObjectState.IsCharacterOptionFlag(ECHARACTER_OPTION.CHARACTER_OPTION_OFF_ONLY_COSTUME_HAIR))
				{
					activeWindow3.UpdateEquipmentHelmetModel(false);
				}
				else
				{
					activeWindow3.UpdateEquipmentHelmetModel(true);
				}
				break;
			case ECHARACTER_OPTION.CHARACTER_OPTION_OFF_COSTUME_REAR_WEAPON:
				if (!Global.HERO.ObjectState.IsCharacterOptionFlag(ECHARACTER_OPTION.CHARACTER_OPTION_OFF_ONLY_COSTUME_HAIR))
				{
					activeWindow3.UpdateCostumeEquipmentModel(changedOption);
				}
				break;
			case ECHARACTER_OPTION.CHARACTER_OPTION_OFF_COSTUME_SHIELD:
			case ECHARACTER_OPTION.CHARACTER_OPTION_OFF_COSTUME_HAND:
			case ECHARACTER_OPTION.CHARACTER_OPTION_OFF_COSTUME_SHOES:
			case ECHARACTER_OPTION.CHARACTER_OPTION_OFF_COSTUME_HAIR:
				activeWindow3.UpdateCostumeEquipmentModel(changedOption);
				break;
			}
		}
		return true;
	}

	/// <summary>
	/// Reapplies costume visibility on a character in view after its option flags change. As with
	/// the hero, the changed option is computed before the new flags are stored.
	/// </summary>
	public bool SynUpdateCharacterOption(CBuffer PacketBuff)
	{
		CPacketReader packetReader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		SYN_UPDATECHARACTEROPTION sYN_UPDATECHARACTEROPTION = packetReader.Read<SYN_UPDATECHARACTEROPTION>();
		CCharacter cCharacter = Global.ObjectMgr.GetObject(EOBJECT_TYPE.OBJECT_TYPE_CHARACTER, sYN_UPDATECHARACTEROPTION.Id) as CCharacter;
		if (cCharacter != null)
		{
			ECHARACTER_OPTION eCHARACTER_OPTION = cCharacter.ObjectState.CheckChaOption((ECHARACTER_OPTION)sYN_UPDATECHARACTEROPTION.Options);
			cCharacter.ObjectState.SetCharacterOption((ECHARACTER_OPTION)sYN_UPDATECHARACTEROPTION.Options);
			// The hair-only option has its own rear-weapon handling, because while it is set the
			// rear-weapon option is ignored.
			if (eCHARACTER_OPTION == ECHARACTER_OPTION.CHARACTER_OPTION_OFF_ONLY_COSTUME_HAIR)
			{
				// The hair-only flag was just cleared. If the rear-weapon option is set, any
				// costume rear-weapon model is removed and the plain rear weapon is loaded from
				// element 0 of ItemInfo. Otherwise element 16 is tried first, with the costume
				// rear-weapon slot, and then element 0, with the plain slot.
				if (!cCharacter.ObjectState.IsCharacterOptionFlag(ECHARACTER_OPTION.CHARACTER_OPTION_OFF_ONLY_COSTUME_HAIR))
				{
					if (cCharacter.ObjectState.IsCharacterOptionFlag(ECHARACTER_OPTION.CHARACTER_OPTION_OFF_COSTUME_REAR_WEAPON))
					{
						if (cCharacter.EquipItemInfo.IsLoadModel(EITEM_EQUIP.EQUIP_SLOT_COS_RWEAPON))
						{
							cCharacter.ItemRemoveEquipModel(EITEM_EQUIP.EQUIP_SLOT_COS_RWEAPON);
						}
						if (cCharacter.EquipItemInfo.ItemInfo[0] != null)
						{
							// When PartsInfo is already present, the old model is removed before
							// it is loaded again. Otherwise the model is simply loaded.
							if (cCharacter.EquipItemInfo.ItemInfo[0].PartsInfo != null)
							{
								cCharacter.ItemRemoveEquipModel(EITEM_EQUIP.EQUIP_SLOT_RWEAPON);
								cCharacter.ItemEquipLoadModel(EITEM_EQUIP.EQUIP_SLOT_RWEAPON);
							}
							else
							{
								cCharacter.ItemEquipLoadModel(EITEM_EQUIP.EQUIP_SLOT_RWEAPON);
							}
						}
					}
					else if (cCharacter.EquipItemInfo.ItemInfo[16] != null)
					{
						if (cCharacter.EquipItemInfo.ItemInfo[16].PartsInfo != null)
						{
							cCharacter.ItemRemoveEquipModel(EITEM_EQUIP.EQUIP_SLOT_COS_RWEAPON);
							cCharacter.ItemEquipLoadModel(EITEM_EQUIP.EQUIP_SLOT_COS_RWEAPON);
						}
						else
						{
							cCharacter.ItemEquipLoadModel(EITEM_EQUIP.EQUIP_SLOT_COS_RWEAPON);
						}
					}
					else if (cCharacter.EquipItemInfo.ItemInfo[0] != null)
					{
						if (cCharacter.EquipItemInfo.ItemInfo[0].PartsInfo != null)
						{
							cCharacter.ItemRemoveEquipModel(EITEM_EQUIP.EQUIP_SLOT_RWEAPON);
							cCharacter.ItemEquipLoadModel(EITEM_EQUIP.EQUIP_SLOT_RWEAPON);
						}
						else
						{
							cCharacter.ItemEquipLoadModel(EITEM_EQUIP.EQUIP_SLOT_RWEAPON);
						}
					}
				}
				else
				{
					// The hair-only flag was just set, so both rear-weapon models are removed if
					// they are loaded.
					if (cCharacter.EquipItemInfo.IsLoadModel(EITEM_EQUIP.EQUIP_SLOT_COS_RWEAPON))
					{
						cCharacter.ItemRemoveEquipModel(EITEM_EQUIP.EQUIP_SLOT_COS_RWEAPON);
					}
					if (cCharacter.EquipItemInfo.IsLoadModel(EITEM_EQUIP.EQUIP_SLOT_RWEAPON))
					{
						cCharacter.ItemRemoveEquipModel(EITEM_EQUIP.EQUIP_SLOT_RWEAPON);
					}
				}
			}
			else
			{
				EITEM_EQUIP costumeSlot;
				EITEM_EQUIP equipSlot;
				// Each remaining option maps to a costume slot and its plain equipment slot. The
				// rear-weapon option does nothing while the hair-only flag is set. Any other value
				// logs a warning and stops.
				switch (eCHARACTER_OPTION)
				{
				case ECHARACTER_OPTION.CHARACTER_OPTION_OFF_COSTUME_REAR_WEAPON:
					if (cCharacter.ObjectState.IsCharacterOptionFlag(ECHARACTER_OPTION.CHARACTER_OPTION_OFF_ONLY_COSTUME_HAIR))
					{
						return true;
					}
					costumeSlot = EITEM_EQUIP.EQUIP_SLOT_COS_RWEAPON;
					equipSlot = EITEM_EQUIP.EQUIP_SLOT_RWEAPON;
					break;
				case ECHARACTER_OPTION.CHARACTER_OPTION_OFF_COSTUME_SHIELD:
					costumeSlot = EITEM_EQUIP.EQUIP_SLOT_COS_LWEAPON;
					equipSlot = EITEM_EQUIP.EQUIP_SLOT_LWEAPON;
					break;
				case ECHARACTER_OPTION.CHARACTER_OPTION_OFF_COSTUME_HAND:
					costumeSlot = EITEM_EQUIP.EQUIP_SLOT_COS_HAND;
					equipSlot = EITEM_EQUIP.EQUIP_SLOT_HAND;
					break;
				case ECHARACTER_OPTION.CHARACTER_OPTION_OFF_COSTUME_SHOES:
					costumeSlot = EITEM_EQUIP.EQUIP_SLOT_COS_LEG;
					equipSlot = EITEM_EQUIP.EQUIP_SLOT_LEG;
					break;
				case ECHARACTER_OPTION.CHARACTER_OPTION_OFF_COSTUME_HAIR:
					costumeSlot = EITEM_EQUIP.EQUIP_SLOT_COS_HEAD;
					equipSlot = EITEM_EQUIP.EQUIP_SLOT_HEAD;
					break;
				default:
					UnityEngine.Debug.LogWarning("Out of Range");
					return true;
				}
				// flag is true when the option's bit is now clear. In that case an equipped
				// costume replaces the plain model. Example: clearing the hand option with a
				// costume glove equipped removes the hand model and loads the costume hand.
				bool flag = !cCharacter.ObjectState.IsCharacterOptionFlag(eCHARACTER_OPTION);
				if (flag)
				{
					if (cCharacter.EquipItemInfo.IsEquipment(costumeSlot))
					{
						if (cCharacter.EquipItemInfo.IsLoadModel(equipSlot))
						{
							cCharacter.ItemRemoveEquipModel(equipSlot);
						}
						cCharacter.ItemEquipLoadModel(costumeSlot);
					}
				}
				else if (cCharacter.ObjectState.IsCharacterOptionFlag(ECHARACTER_OPTION.CHARACTER_OPTION_OFF_ONLY_COSTUME_HAIR))
				{
					if (cCharacter.EquipItemInfo.IsLoadModel(costumeSlot))
					{
						cCharacter.ItemRemoveEquipModel(costumeSlot);
					}
				}
				else
				{
					// With the option bit set, the costume model is removed, and the plain item's
					// model is loaded if that slot has equipment.
					if (cCharacter.EquipItemInfo.IsLoadModel(costumeSlot))
					{
						cCharacter.ItemRemoveEquipModel(costumeSlot);
					}
					if (cCharacter.EquipItemInfo.IsEquipment(equipSlot))
					{
						cCharacter.ItemEquipLoadModel(equipSlot);
					}
				}
			}
		}
		return true;
	}

	/// <summary>
	/// Answers a status-change item use, such as a rename or an appearance change. The item net
	/// lock is released before parsing. On failure, the item with id 246 is unlocked, the hero menu
	/// model is rebuilt, and the error is shown.
	/// </summary>
	public bool AnsUpdateCharacterStatus(CBuffer PacketBuff)
	{
		Global.WindowMgr.WaitingWindow.Stop(0f);
		CPacketReader packetReader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_UPDATECHARACTERSTATUS anS_UPDATECHARACTERSTATUS = packetReader.Read<ANS_UPDATECHARACTERSTATUS>();
		Global.NetworkMgr.NetUnLock(ENET_LOCK.ITEM);
		if (anS_UPDATECHARACTERSTATUS.Header.Rtn < 0)
		{
			Global.ItemMgr.SetLockItem(246, false);
			if (Global.WindowMgr.IsActiveWindow(EWINDOW_ID.WINDOW_HERO_MENU))
			{
				CHeroMenuWindow activeWindow = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.WINDOW_HERO_MENU);
				if (activeWindow != null)
				{
					activeWindow.SetModel();
					activeWindow.UpdateEquipment(true);
					activeWindow.UpdateShowModel(true);
				}
			}
			Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText(anS_UPDATECHARACTERSTATUS.Header.Rtn));
			return true;
		}
		// The item used is found by the position given in the packet. A notice naming it is shown
		// unless its definition id matches the HP or SP quick slot item.
		CItem cItem = Global.ItemMgr.FindItem(anS_UPDATECHARACTERSTATUS.ItemInfo.Pos);
		if (cItem != null)
		{
			if (cItem.m_ItemDefID != Global.SlotMgr.GetQuitSlotItemID(EQUICK_SLOT.QUICK_HP) && cItem.m_ItemDefID != Global.SlotMgr.GetQuitSlotItemID(EQUICK_SLOT.QUICK_SP))
			{
				Global.NoticeMgr.AddPopUpNotice(string.Format(IGlobal.DataMgr.GetInterFaceText(427u), IGlobal.DataMgr.GetNameText(cItem.ItemDef.Value.NameId)));
			}
			cItem.SetLock(false, true);
			// A count that differs from the server amount means the item was consumed, so the
			// cooldown starts for the item and for its group. Example: 5 held and 4 reported gives
			// a cooldown and a count of 4. If 0 is reported and the definition id matches, the
			// item is deleted.
			if ((int)cItem.GetItemCount() != anS_UPDATECHARACTERSTATUS.ItemInfo.Amount)
			{
				cItem.SetCoolTime();
				Global.SlotMgr.SetQuitSlotPostionCoolTime(cItem.m_ItemDefID);
				Global.SlotMgr.SetQuitSlotPostionCoolTimeGroup(cItem.ItemDef.Value.GroupId);
			}
			if (cItem.m_ItemDefID == anS_UPDATECHARACTERSTATUS.ItemInfo.ItemId)
			{
				if (anS_UPDATECHARACTERSTATUS.ItemInfo.Amount != 0)
				{
					cItem.SetItemCount((uint)anS_UPDATECHARACTERSTATUS.ItemInfo.Amount);
				}
				else
				{
					Global.ItemMgr.DeletItem(anS_UPDATECHARACTERSTATUS.ItemInfo.Idx, anS_UPDATECHARACTERSTATUS.ItemInfo.Pos);
				}
			}
		}
		Global.ItemMgr.UIReset(false, true);
		if (Global.HERO != null)
		{
			if (!Global.HERO.ObjectIdentity.m_Name.Equals(anS_UPDATECHARACTERSTATUS.szName))
			{
				Global.HERO.SetName(anS_UPDATECHARACTERSTATUS.szName);
			}
			if (Global.HERO.ObjectInfo.m_Country != anS_UPDATECHARACTERSTATUS.Country)
			{
				Global.HERO.ObjectInfo.m_Country = anS_UPDATECHARACTERSTATUS.Country;
			}
			// A change of race, hair or gender reloads the character definition when one exists.
			// It also rebuilds the default body parts, and only then reapplies the equipment, so
			// the equipment goes back on the rebuilt parts. m_Face and m_Class are kept as they
			// are.
			if (Global.HERO.ObjectInfo.m_Race != anS_UPDATECHARACTERSTATUS.Race || Global.HERO.ObjectInfo.m_Hair != anS_UPDATECHARACTERSTATUS.Hair || Global.HERO.ObjectInfo.m_Gender != anS_UPDATECHARACTERSTATUS.Gender)
			{
				Global.HERO.ObjectInfo.m_Race = anS_UPDATECHARACTERSTATUS.Race;
				Global.HERO.ObjectInfo.m_Hair = anS_UPDATECHARACTERSTATUS.Hair;
				Global.HERO.ObjectInfo.m_Gender = anS_UPDATECHARACTERSTATUS.Gender;
				SCharacterDEF? characterDef = IGlobal.DataMgr.GetCharacterDef(Global.HERO.ObjectInfo.m_Race, Global.HERO.ObjectInfo.m_Class);
				if (characterDef != null)
				{
					Global.HERO.m_CharacterDef = characterDef;
				}
				if (Global.HERO.Unit != null)
				{
					CCharacterModelControl cCharacterModelControl = Global.HERO.Unit as CCharacterModelControl;
					cCharacterModelControl.SetDefaultParts((ECHARACTER_RACE)Global.HERO.ObjectInfo.m_Race, (ECHARACTER_CLASS)Global.HERO.ObjectInfo.m_Class, (ECHARACTER_GENDER)Global.HERO.ObjectInfo.m_Gender, Global.HERO.ObjectInfo.m_Face, Global.HERO.ObjectInfo.m_Hair);
					Global.HERO.EquipItems(true);
				}
				if (Global.WindowMgr.IsActiveWindow(EWINDOW_ID.WINDOW_HERO_MENU))
				{
					CHeroMenuWindow activeWindow2 = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.WINDOW_HERO_MENU);
					if (activeWindow2 != null)
					{
						activeWindow2.SetModel();
						activeWindow2.UpdateEquipment(true);
						activeWindow2.UpdateShowModel(true);
					}
				}
			}
			CHeroStateWindow activeWindow3 = Global.WindowMgr.GetActiveWindow<CHeroStateWindow>(EWINDOW_ID.WINDOW_HERO_STATE);
			if (activeWindow3 != null && activeWindow3.IsActive())
			{
				activeWindow3.SetHeroFace();
			}
			CHeroStatusWindow activeWindow4 = Global.WindowMgr.GetActiveWindow<CHeroStatusWindow>(EWINDOW_ID.HeroStatusWindow);
			if (activeWindow4 != null && activeWindow4.IsActive())
			{
				activeWindow4.SetStatus();
			}
			CEquipmentWindow activeWindow5 = Global.WindowMgr.GetActiveWindow<CEquipmentWindow>(EWINDOW_ID.EquipmentWindow);
			if (activeWindow5 != null && activeWindow5.IsActive())
			{
				activeWindow5.SetHeroName();
			}
			// PARTYMEMBER_INFO is a struct, because it is used as Nullable, so Value yields a
			// copy. The edits take effect only once the copy is handed to UpdateParty. The PvP
			// entry below follows the same pattern.
			PARTYMEMBER_INFO? party = Global.PartyMgr.GetParty(Global.HERO.ObjectIdentity.m_Idx);
			if (party != null)
			{
				PARTYMEMBER_INFO value = party.Value;
				value.szName = anS_UPDATECHARACTERSTATUS.szName;
				value.Race = anS_UPDATECHARACTERSTATUS.Race;
				value.Country = anS_UPDATECHARACTERSTATUS.Country;
				Global.PartyMgr.UpdateParty(value);
				Global.PartyMgr.UIReset();
			}
			// The guild member entry for the hero's Idx always receives the new name and race,
			// whether or not a party or PvP entry exists.
			Global.GuildMgr.ChangeGuildMember(Global.HERO.ObjectIdentity.m_Idx, anS_UPDATECHARACTERSTATUS.szName, anS_UPDATECHARACTERSTATUS.Race);
			if (Global.InDungeonMgr.Pvp.IsPvp)
			{
				PVPTEAMMEMBER_INFO? pvpMember = Global.InDungeonMgr.Pvp.GetPvpMember(Global.HERO.ObjectIdentity.m_Idx);
				if (pvpMember != null)
				{
					PVPTEAMMEMBER_INFO value2 = pvpMember.Value;
					value2.szName = anS_UPDATECHARACTERSTATUS.szName;
					value2.Race = anS_UPDATECHARACTERSTATUS.Race;
					Global.InDungeonMgr.Pvp.UpdateTeamMember(value2);
					Global.InDungeonMgr.Pvp.UIReset();
				}
			}
		}
		return true;
	}

	/// <summary>
	/// Applies another character's rename or appearance change. The in-view model is updated only
	/// when the character is present and has a Unit. The party, guild and PvP records are updated
	/// by Idx in any case, so they stay current even for characters out of view.
	/// </summary>
	public bool SynUpdateCharacterStatus(CBuffer PacketBuff)
	{
		CPacketReader packetReader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		SYN_UPDATECHARACTERSTATUS sYN_UPDATECHARACTERSTATUS = packetReader.Read<SYN_UPDATECHARACTERSTATUS>();
		CCharacter cCharacter = Global.ObjectMgr.GetObject(EOBJECT_TYPE.OBJECT_TYPE_CHARACTER, sYN_UPDATECHARACTERSTATUS.Id) as CCharacter;
		if (cCharacter != null && cCharacter.Unit != null)
		{
			if (cCharacter.ObjectInfo.m_Race != sYN_UPDATECHARACTERSTATUS.Race || cCharacter.ObjectInfo.m_Hair != sYN_UPDATECHARACTERSTATUS.Hair || cCharacter.ObjectInfo.m_Gender != sYN_UPDATECHARACTERSTATUS.Gender)
			{
				cCharacter.ObjectInfo.m_Race = sYN_UPDATECHARACTERSTATUS.Race;
				cCharacter.ObjectInfo.m_Hair = sYN_UPDATECHARACTERSTATUS.Hair;
				cCharacter.ObjectInfo.m_Gender = sYN_UPDATECHARACTERSTATUS.Gender;
				SCharacterDEF? characterDef = IGlobal.DataMgr.GetCharacterDef(cCharacter.ObjectInfo.m_Race, cCharacter.ObjectInfo.m_Class);
				if (characterDef != null)
				{
					cCharacter.m_CharacterDef = characterDef;
				}
				if (cCharacter.Unit != null)
				{
					CCharacterModelControl cCharacterModelControl = cCharacter.Unit as CCharacterModelControl;
					cCharacterModelControl.SetDefaultParts((ECHARACTER_RACE)cCharacter.ObjectInfo.m_Race, (ECHARACTER_CLASS)cCharacter.ObjectInfo.m_Class, (ECHARACTER_GENDER)cCharacter.ObjectInfo.m_Gender, cCharacter.ObjectInfo.m_Face, cCharacter.ObjectInfo.m_Hair);
					cCharacter.EquipItems(true);
				}
			}
			if (!cCharacter.ObjectIdentity.m_Name.Equals(sYN_UPDATECHARACTERSTATUS.szName))
			{
				cCharacter.SetName(sYN_UPDATECHARACTERSTATUS.szName);
			}
		}
		PARTYMEMBER_INFO? party = Global.PartyMgr.GetParty(sYN_UPDATECHARACTERSTATUS.Idx);
		if (party != null)
		{
			PARTYMEMBER_INFO value = party.Value;
			value.szName = sYN_UPDATECHARACTERSTATUS.szName;
			value.Race = sYN_UPDATECHARACTERSTATUS.Race;
			value.Country = sYN_UPDATECHARACTERSTATUS.Country;
			Global.PartyMgr.UpdateParty(value);
			Global.PartyMgr.UIReset();
		}
		Global.GuildMgr.ChangeGuildMember(sYN_UPDATECHARACTERSTATUS.Idx, sYN_UPDATECHARACTERSTATUS.szName, sYN_UPDATECHARACTERSTATUS.Race);
		if (Global.InDungeonMgr.Pvp.IsPvp)
		{
			PVPTEAMMEMBER_INFO? pvpMember = Global.InDungeonMgr.Pvp.GetPvpMember(sYN_UPDATECHARACTERSTATUS.Idx);
			if (pvpMember != null)
			{
				PVPTEAMMEMBER_INFO value2 = pvpMember.Value;
				value2.szName = sYN_UPDATECHARACTERSTATUS.szName;
				value2.Race = sYN_UPDATECHARACTERSTATUS.Race;
				Global.InDungeonMgr.Pvp.UpdateTeamMember(value2);
				Global.InDungeonMgr.Pvp.UIReset();
			}
		}
		return true;
	}

	/// <summary>
	/// The HP update is passed on unchanged to SkillMgr, which owns applying it.
	/// </summary>
	public bool SynCharacterHp(CBuffer PacketBuff)
	{
		CPacketReader packetReader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		SYN_CHARACTERHP sYN_CHARACTERHP = packetReader.Read<SYN_CHARACTERHP>();
		Global.SkillMgr.Net_SynCharacterHp(sYN_CHARACTERHP);
		return true;
	}

	/// <summary>
	/// The MP update is passed on unchanged to SkillMgr, like the HP update.
	/// </summary>
	public bool SynCharacterMp(CBuffer PacketBuff)
	{
		CPacketReader packetReader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		SYN_CHARACTERMP sYN_CHARACTERMP = packetReader.Read<SYN_CHARACTERMP>();
		Global.SkillMgr.Net_SynCharacterMp(sYN_CHARACTERMP);
		return true;
	}

	public bool SynCharacterTp(CBuffer PacketBuff)
	{
		CPacketReader packetReader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		SYN_CHARACTERTP sYN_CHARACTERTP = packetReader.Read<SYN_CHARACTERTP>();
		// TP (transform points) of the hero (its transform gauge) or of a character in view.
		CBaseObject @object = CRecvParser_Skill.FindCharacter(sYN_CHARACTERTP.Id);
		// Both the current and the maximum value are taken from the packet. An unknown id is
		// ignored.
		if (@object != null)
		{
			@object.ObjectStatus.m_TP = sYN_CHARACTERTP.CurTp;
			@object.ObjectStatus.m_MaxTP = sYN_CHARACTERTP.MaxTp;
		}
		return true;
	}

	/// <summary>
	/// The target point is on the ground plane at PosX and PosY. Influence type 24 makes the unit
	/// dash to it, and any other type pushes or pulls it there.
	/// </summary>
	public bool SynCharacterPushPull(CBuffer PacketBuff)
	{
		CPacketReader packetReader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		SYN_CHARACTERPUSHPULL sYN_CHARACTERPUSHPULL = packetReader.Read<SYN_CHARACTERPUSHPULL>();
		CBaseObject @object = Global.ObjectMgr.GetObject(EOBJECT_TYPE.OBJECT_TYPE_CHARACTER, sYN_CHARACTERPUSHPULL.Id);
		if (@object != null && @object.Unit != null)
		{
			Vector3 vector = new Vector3(sYN_CHARACTERPUSHPULL.PosX, 0f, sYN_CHARACTERPUSHPULL.PosY);
			if ((int)sYN_CHARACTERPUSHPULL.InfluenceType == 24)
			{
				@object.Unit.SetDash(vector);
			}
			else
			{
				@object.Unit.PushPull(vector, true);
			}
		}
		return true;
	}

	/// <summary>
	/// Any character's move speed is updated. The hero status window refreshes whenever it is open,
	/// even when the packet is for another character.
	/// </summary>
	public bool SynCharacterMoveSpeed(CBuffer PacketBuff)
	{
		CPacketReader packetReader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		SYN_CHARACTERSPEED sYN_CHARACTERSPEED = packetReader.Read<SYN_CHARACTERSPEED>();
		CBaseObject @object = Global.ObjectMgr.GetObject(EOBJECT_TYPE.OBJECT_TYPE_CHARACTER, sYN_CHARACTERSPEED.Id);
		if (@object != null)
		{
			@object.SetMoveSpeed(sYN_CHARACTERSPEED.Speed);
			CHeroStatusWindow activeWindow = Global.WindowMgr.GetActiveWindow<CHeroStatusWindow>(EWINDOW_ID.HeroStatusWindow);
			if (activeWindow != null && activeWindow.IsActive())
			{
				activeWindow.SetStatus();
			}
		}
		return true;
	}

	/// <summary>
	/// Same as the move speed handler, but for attack speed.
	/// </summary>
	public bool SynCharacterAttackSpeed(CBuffer PacketBuff)
	{
		CPacketReader packetReader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		SYN_CHARACTERSPEED sYN_CHARACTERSPEED = packetReader.Read<SYN_CHARACTERSPEED>();
		CBaseObject @object = Global.ObjectMgr.GetObject(EOBJECT_TYPE.OBJECT_TYPE_CHARACTER, sYN_CHARACTERSPEED.Id);
		if (@object != null)
		{
			@object.SetAttackSpeed(sYN_CHARACTERSPEED.Speed);
			CHeroStatusWindow activeWindow = Global.WindowMgr.GetActiveWindow<CHeroStatusWindow>(EWINDOW_ID.HeroStatusWindow);
			if (activeWindow != null && activeWindow.IsActive())
			{
				activeWindow.SetStatus();
			}
		}
		return true;
	}

	/// <summary>
	/// The size value becomes the object's radius, with no check on who the object is.
	/// </summary>
	public bool SynCharacterSize(CBuffer PacketBuff)
	{
		CPacketReader packetReader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		SYN_CHARACTERSIZE sYN_CHARACTERSIZE = packetReader.Read<SYN_CHARACTERSIZE>();
		CBaseObject @object = Global.ObjectMgr.GetObject(EOBJECT_TYPE.OBJECT_TYPE_CHARACTER, sYN_CHARACTERSIZE.Id);
		if (@object != null)
		{
			@object.SetObjectRadius(sYN_CHARACTERSIZE.Size);
		}
		return true;
	}

	/// <summary>
	/// The stun state is compared before and after SetRestric. The animation changes only when stun
	/// starts (true) or ends (false), and stays as it is when stun is unchanged. Item UI is
	/// refreshed only for the hero, while the restriction effect is reapplied for every character
	/// with a Unit.
	/// </summary>
	public bool SynCharacterRestrict(CBuffer PacketBuff)
	{
		CPacketReader packetReader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		SYN_CHARACTERRESTRIC sYN_CHARACTERRESTRIC = packetReader.Read<SYN_CHARACTERRESTRIC>();
		CCharacter cCharacter = Global.ObjectMgr.GetObject(EOBJECT_TYPE.OBJECT_TYPE_CHARACTER, sYN_CHARACTERRESTRIC.Id) as CCharacter;
		if (cCharacter != null)
		{
			bool isStun = cCharacter.ObjectState.IsStun;
			cCharacter.SetRestric(sYN_CHARACTERRESTRIC.Restrict);
			if (cCharacter.Unit != null)
			{
				if (isStun)
				{
					if (!cCharacter.ObjectState.IsStun)
					{
						cCharacter.UpdateAniAccordingToRestrictStun(false);
					}
				}
				else if (cCharacter.ObjectState.IsStun)
				{
					cCharacter.UpdateAniAccordingToRestrictStun(true);
				}
				if (Global.HERO != null && cCharacter.ObjectIdentity.m_Id == Global.HERO.ObjectIdentity.m_Id)
				{
					Global.ItemMgr.UpdateUIAccordingToRestric();
				}
				cCharacter.SynRestricEff();
			}
		}
		return true;
	}

	/// <summary>
	/// Damage is passed on unchanged to SkillMgr.
	/// </summary>
	public bool SynCharacterDamage(CBuffer PacketBuff)
	{
		CPacketReader packetReader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		SYN_CHARACTERDAMAGE sYN_CHARACTERDAMAGE = packetReader.Read<SYN_CHARACTERDAMAGE>();
		Global.SkillMgr.Net_SynCharacterDamage(sYN_CHARACTERDAMAGE);
		return true;
	}

	/// <summary>
	/// Only the hero's own packets are applied. m_Exp is replaced by the absolute CurExp, and the
	/// notice shows the gain. Example: Exp 120 and BonusExp 30 give a notice of 150, while a total
	/// of 0 or less shows no notice.
	/// </summary>
	public bool SynCharacterExp(CBuffer PacketBuff)
	{
		CPacketReader packetReader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		SYN_CHARACTEREXP sYN_CHARACTEREXP = packetReader.Read<SYN_CHARACTEREXP>();
		if (Global.HERO != null && Global.HERO.GetId() == sYN_CHARACTEREXP.Id)
		{
			long num = sYN_CHARACTEREXP.Exp + sYN_CHARACTEREXP.BonusExp;
			Global.HERO.ObjectInfo.m_Exp = (ulong)sYN_CHARACTEREXP.CurExp;
			CHeroStatusWindow activeWindow = Global.WindowMgr.GetActiveWindow<CHeroStatusWindow>(EWINDOW_ID.HeroStatusWindow);
			if (activeWindow != null && activeWindow.IsActive())
			{
				activeWindow.SetStatus();
			}
			if (num > 0L)
			{
				Global.NoticeMgr.AddMsgNotice_Exp(num);
			}
		}
		return true;
	}

	/// <summary>
	/// The level and both exp values are applied to the hero or to a character in view. The
	/// remaining steps run only for the hero: the effect and sound, if the effect option is on,
	/// followed by UI refreshes, content limits, guide, quest, skill and territory checks.
	/// </summary>
	public bool SynCharacterLevelUp(CBuffer PacketBuff)
	{
		CPacketReader packetReader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		SYN_CHARACTERLEVELUP sYN_CHARACTERLEVELUP = packetReader.Read<SYN_CHARACTERLEVELUP>();
		CBaseObject @object = CRecvParser_Skill.FindCharacter(sYN_CHARACTERLEVELUP.Id);
		if (@object != null)
		{
			@object.ObjectInfo.m_Lev = sYN_CHARACTERLEVELUP.Lev;
			@object.ObjectInfo.m_Exp = (ulong)sYN_CHARACTERLEVELUP.Exp;
			@object.ObjectInfo.m_MaxExp = (ulong)sYN_CHARACTERLEVELUP.MaxExp;
			if (sYN_CHARACTERLEVELUP.Id == Global.HERO.GetId())
			{
				if (Global.GameMgr.m_Option.Effect)
				{
					Global.HERO.SetAttachEffect(52u);
					IGlobal.SoundAction.PlaySFX(9012u, true);
				}
				CHeroStatusWindow activeWindow = Global.WindowMgr.GetActiveWindow<CHeroStatusWindow>(EWINDOW_ID.HeroStatusWindow);
				if (activeWindow != null && activeWindow.IsActive())
				{
					activeWindow.SetStatus();
				}
				CTerritoryWindow activeWindow2 = Global.WindowMgr.GetActiveWindow<CTerritoryWindow>(EWINDOW_ID.TerritoryWindow);
				if (activeWindow2 != null && activeWindow2.IsActive())
				{
					activeWindow2.UpdateLevelUp();
				}
				CLeftQuestWindow activeWindow3 = Global.WindowMgr.GetActiveWindow<CLeftQuestWindow>(EWINDOW_ID.WINDOW_LEFT_QUEST);
				if (null != activeWindow3 && activeWindow3.IsActive())
				{
					activeWindow3.UpdateLeftQuest();
				}
				CHeroStateWindow activeWindow4 = Global.WindowMgr.GetActiveWindow<CHeroStateWindow>(EWINDOW_ID.WINDOW_HERO_STATE);
				if (null != activeWindow4 && activeWindow4.IsActive())
				{
					activeWindow4.UpdateExpBooster();
				}
				Global.ContentsMgr.CheckContentsLimit(true);
				CHeroMenuWindow activeWindow5 = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.WINDOW_HERO_MENU);
				if (activeWindow5 != null && activeWindow5.IsActive())
				{
					activeWindow5.UpdateContentsLimit();
				}
				if (Global.GameMgr.m_GuideData != null)
				{
					CGuideWindow activeWindow6 = Global.WindowMgr.GetActiveWindow<CGuideWindow>(EWINDOW_ID.EWINDOW_ID_GUIDE_SYSTEM);
					if (activeWindow6 != null)
					{
						activeWindow6.CheckEndGuideLevel();
					}
				}
				Global.QuestMgr.AutoQuestReq();
				Global.SkillMgr.UpdateSkillNoticeAlarm(true);
				Global.TerritoryMgr.CheckNew();
				Global.TerritoryMgr.CheckUpgradeNew(false);
				Global.NoticePopupMgr.CheckChallangeDungoenNotice();
				// The achievement check runs at levels 10, 20, 30, 40 and 50 only. For example, 60
				// is a multiple of 10 but not below 60.
				if (sYN_CHARACTERLEVELUP.Lev % 10 == 0 && sYN_CHARACTERLEVELUP.Lev < 60)
				{
					Global.GPG.AchievementCharacterLevelCheck(sYN_CHARACTERLEVELUP.Lev);
				}
			}
		}
		return true;
	}

	/// <summary>
	/// The waiting window stops after the header is read. A failure hides the rest-exp UI, while a
	/// success shows it with the granted exp.
	/// </summary>
	public bool AnsCharacterRestExp(CBuffer PacketBuff)
	{
		CPacketReader packetReader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_CHARACTERRESTEXP anS_CHARACTERRESTEXP = packetReader.Read<ANS_CHARACTERRESTEXP>();
		Global.WindowMgr.WaitingWindow.Stop(0f);
		if (anS_CHARACTERRESTEXP.Header.Rtn < 0)
		{
			Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText(anS_CHARACTERRESTEXP.Header.Rtn));
			Global.RestExpMgr.HideRestExpUI();
			return true;
		}
		Global.RestExpMgr.ShowRestExpUI(ERESTEXP_UI_STATE.RESTEXP_UI_STATE_RESTEXP, anS_CHARACTERRESTEXP.Exp, 0);
		POINT_INFO[] array = null;
		// A single point entry is built from the header only when PointBalance is non-zero.
		// Otherwise null is passed to Net_GetItem.
		if (anS_CHARACTERRESTEXP.PointBalance != 0L)
		{
			array = new POINT_INFO[1];
			array[0].Type = anS_CHARACTERRESTEXP.PointType;
			array[0].Balance = anS_CHARACTERRESTEXP.PointBalance;
		}
		ITEM_INFO[] array2 = null;
		if (anS_CHARACTERRESTEXP.ItemNum > 0)
		{
			array2 = new ITEM_INFO[(int)anS_CHARACTERRESTEXP.ItemNum];
			for (int i = 0; i < (int)anS_CHARACTERRESTEXP.ItemNum; i++)
			{
				array2[i] = packetReader.Read<ITEM_INFO>();
			}
		}
		// A positive return code adds error text -1603 on a second line under interface text 464.
		// A return code of 0 shows interface text 464 alone.
		if (anS_CHARACTERRESTEXP.Header.Rtn > 0)
		{
			Global.ItemMgr.Net_GetItem(array2, array, false, true, string.Format("{0}\n{1}", IGlobal.DataMgr.GetInterFaceText(464u), IGlobal.DataMgr.GetErrorText(-1603)));
		}
		else
		{
			Global.ItemMgr.Net_GetItem(array2, array, false, true, IGlobal.DataMgr.GetInterFaceText(464u));
		}
		return true;
	}

	/// <summary>
	/// The gain is the new balance minus the stored one. Example: 300 stored and 500 reported give
	/// a notice of 200, while a drop gives no notice. The balance is stored either way.
	/// </summary>
	public bool SynUpdatePoint(CBuffer PacketBuff)
	{
		CPacketReader packetReader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		SYN_UPDATEPOINT sYN_UPDATEPOINT = packetReader.Read<SYN_UPDATEPOINT>();
		if (Global.HERO == null)
		{
			return true;
		}
		long num = sYN_UPDATEPOINT.Balance - Global.HERO.Money.GetCurrency((EPOINT_TYPE)sYN_UPDATEPOINT.Type);
		Global.HERO.Money.SetCurrency((EPOINT_TYPE)sYN_UPDATEPOINT.Type, sYN_UPDATEPOINT.Balance, 0f);
		if (num > 0L)
		{
			Global.NoticeMgr.AddMsgNotice_Point((EPOINT_TYPE)sYN_UPDATEPOINT.Type, num);
		}
		// For log values 14, 15 and 41, an item box also reports the change, attached to the hero
		// menu window. Its count is the same difference, so it can be negative.
		if (sYN_UPDATEPOINT.Log == 15u || sYN_UPDATEPOINT.Log == 14u || sYN_UPDATEPOINT.Log == 41u)
		{
			SMsgItemBoxData sMsgItemBoxData;
			sMsgItemBoxData.Type = EMSGITEMBOX_TYPE.EMSGITEMBOX_TYPE_POINT;
			sMsgItemBoxData.Id = sYN_UPDATEPOINT.Type;
			sMsgItemBoxData.Count = num;
			sMsgItemBoxData.RefogeLev = 0;
			CWindow activeWindow = Global.WindowMgr.GetActiveWindow<CWindow>(EWINDOW_ID.WINDOW_HERO_MENU);
			Global.WindowMgr.CreateMsgItemBox(IGlobal.DataMgr.GetInterFaceText(468u), activeWindow, sMsgItemBoxData);
		}
		return true;
	}

	/// <summary>
	/// Same as SynUpdatePoint, but the packet's InitTime is stored with the balance, and there is
	/// no item box.
	/// </summary>
	public bool SynUpdatePointCharge(CBuffer PacketBuff)
	{
		CPacketReader packetReader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		SYN_UPDATEPOINTCHARGE sYN_UPDATEPOINTCHARGE = packetReader.Read<SYN_UPDATEPOINTCHARGE>();
		if (Global.HERO != null)
		{
			long num = sYN_UPDATEPOINTCHARGE.Balance - Global.HERO.Money.GetCurrency((EPOINT_TYPE)sYN_UPDATEPOINTCHARGE.Type);
			Global.HERO.Money.SetCurrency((EPOINT_TYPE)sYN_UPDATEPOINTCHARGE.Type, sYN_UPDATEPOINTCHARGE.Balance, sYN_UPDATEPOINTCHARGE.InitTime);
			if (num > 0L)
			{
				Global.NoticeMgr.AddMsgNotice_Point((EPOINT_TYPE)sYN_UPDATEPOINTCHARGE.Type, num);
			}
		}
		return true;
	}

	/// <summary>
	/// On success the balance for the price type is replaced with the one from the answer.
	/// </summary>
	public bool AnsChargePoint(CBuffer PacketBuff)
	{
		CPacketReader packetReader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_CHARGEPOINT anS_CHARGEPOINT = packetReader.Read<ANS_CHARGEPOINT>();
		if (anS_CHARGEPOINT.Header.Rtn < 0)
		{
			Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText(anS_CHARGEPOINT.Header.Rtn));
			return true;
		}
		if (Global.HERO != null)
		{
			Global.HERO.Money.SetCurrency((EPOINT_TYPE)anS_CHARGEPOINT.PriceType, anS_CHARGEPOINT.PriceBalance, 0f);
		}
		return true;
	}

	/// <summary>
	/// The exchange lock is released before parsing. Both balances are overwritten from the answer,
	/// and for type 5 the achievement window also refreshes if it is open.
	/// </summary>
	public bool AnsExchangePoint(CBuffer PacketBuff)
	{
		Global.NetworkMgr.NetUnLock(ENET_LOCK.EXCHANGE);
		CPacketReader packetReader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_EXCHANGEPOINT anS_EXCHANGEPOINT = packetReader.Read<ANS_EXCHANGEPOINT>();
		if (anS_EXCHANGEPOINT.Header.Rtn < 0)
		{
			Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText(anS_EXCHANGEPOINT.Header.Rtn));
			return true;
		}
		if (Global.HERO != null)
		{
			Global.HERO.Money.SetCurrency((EPOINT_TYPE)anS_EXCHANGEPOINT.Type, anS_EXCHANGEPOINT.Balance, 0f);
			Global.HERO.Money.SetCurrency((EPOINT_TYPE)anS_EXCHANGEPOINT.ExchangeType, anS_EXCHANGEPOINT.ExchangeBalance, 0f);
		}
		if (anS_EXCHANGEPOINT.Type == 5)
		{
			CAchieveWindow activeWindow = Global.WindowMgr.GetActiveWindow<CAchieveWindow>(EWINDOW_ID.AchieveWindow);
			if (null != activeWindow && activeWindow.IsActive())
			{
				activeWindow.UpdateWindow();
			}
		}
		return true;
	}

	/// <summary>
	/// Shares the exchange lock with AnsExchangePoint and overwrites one balance on success.
	/// </summary>
	public bool AnsUsePoint(CBuffer PacketBuff)
	{
		Global.NetworkMgr.NetUnLock(ENET_LOCK.EXCHANGE);
		CPacketReader packetReader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_USEPOINT anS_USEPOINT = packetReader.Read<ANS_USEPOINT>();
		if (anS_USEPOINT.Header.Rtn < 0)
		{
			Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText(anS_USEPOINT.Header.Rtn));
			return true;
		}
		if (Global.HERO != null)
		{
			Global.HERO.Money.SetCurrency((EPOINT_TYPE)anS_USEPOINT.Type, anS_USEPOINT.Balance, 0f);
		}
		return true;
	}

	/// <summary>
	/// Revives the hero. Inside a dungeon, the death notice is cleared and the dungeon info saved,
	/// and the exit-dungeon option is offered except in PvP, guild war and siege war.
	/// </summary>
	public bool AnsRevive(CBuffer PacketBuff)
	{
		CPacketReader packetReader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_REVIVE anS_REVIVE = packetReader.Read<ANS_REVIVE>();
		if (anS_REVIVE.Header.Rtn < 0)
		{
			Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText(anS_REVIVE.Header.Rtn));
			return true;
		}
		if (Global.InDungeonMgr.IsInDun)
		{
			Global.InDungeonMgr.IsDieNotice = false;
			Global.InDungeonMgr.SaveInfo(false);
			if (!Global.InDungeonMgr.Pvp.IsPvp && !Global.InDungeonMgr.GuildWar.IsGuildWar && !Global.InDungeonMgr.SiegeWar.IsSiegeWar)
			{
				CDungeonWindow dynamicWindow = Global.WindowMgr.GetDynamicWindow<CDungeonWindow>(EWINDOW_ID.DungeonWindow);
				if (dynamicWindow != null)
				{
					dynamicWindow.ShowExitDungeon();
				}
			}
		}
		Global.HERO.ObjectState.IsDie = false;
		Global.HERO.ObjectState.IsAttack = false;
		// ReviveTime records Time.time at the moment of revival.
		Global.HERO.ReviveTime = Time.time;
		if (Global.HERO.Unit != null)
		{
			Global.HERO.Unit.PathFinderUpdatePause(false);
		}
		if (Global.HERO.Unit.m_AniContorl)
		{
			Global.HERO.Unit.m_AniContorl.CrossFade(Global.HERO.Unit.m_AniContorl[EAnimationType.Idle], WrapMode.Loop);
		}
		Global.HERO.ObjectStatus.m_HP = anS_REVIVE.CurHp;
		Global.HERO.ObjectStatus.m_MP = anS_REVIVE.CurMp;
		// The window reference is kept after hiding, because its IsAutoHero flag is read below.
		CRevivalWindow activeWindow = Global.WindowMgr.GetActiveWindow<CRevivalWindow>(EWINDOW_ID.RevivalWindow);
		if (activeWindow != null && activeWindow.IsActive())
		{
			activeWindow.SetActiveWindow(false);
		}
		// On the same field the hero is placed at once. Auto hunting resumes once if the revival
		// window asked for it, and in PvP-type modes the map window reopens. A different field
		// stores the new field id and loads its scene.
		if (Global.HERO.ObjectInfo.m_FieldId == anS_REVIVE.FieldId)
		{
			Global.HERO.Unit.SetPosition(new Vector3(anS_REVIVE.PosX, 0f, anS_REVIVE.PosY));
			if (activeWindow != null && activeWindow.IsAutoHero)
			{
				activeWindow.IsAutoHero = false;
				Global.HERO.AutoManager.AutoHunting();
			}
			if (Global.InDungeonMgr.Pvp.IsPvp || Global.InDungeonMgr.GuildWar.IsGuildWar || Global.InDungeonMgr.SiegeWar.IsSiegeWar)
			{
				CMapWindow activeWindow2 = Global.WindowMgr.GetActiveWindow<CMapWindow>(EWINDOW_ID.ID_MAP_WINDOW);
				if (activeWindow2 != null)
				{
					activeWindow2.OnBtnOpenMap();
				}
			}
		}
		else
		{
			Global.HERO.ObjectInfo.m_FieldId = anS_REVIVE.FieldId;
			Global.SceneMgr.LoadLevel_Scene(anS_REVIVE.FieldId, false);
		}
		return true;
	}

	/// <summary>
	/// Revives another character in view: states are cleared, HP and MP are set and the character
	/// is placed at the revival point.
	/// </summary>
	public bool SynRevive(CBuffer PacketBuff)
	{
		CPacketReader packetReader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		SYN_REVIVE sYN_REVIVE = packetReader.Read<SYN_REVIVE>();
		CBaseObject @object = Global.ObjectMgr.GetObject(EOBJECT_TYPE.OBJECT_TYPE_CHARACTER, sYN_REVIVE.Id);
		if (@object != null && @object.Unit != null)
		{
			@object.ObjectState.IsDie = false;
			@object.ObjectState.IsAttack = false;
			@object.Unit.PathFinderUpdatePause(false);
			if (@object.Unit.m_AniContorl)
			{
				@object.Unit.m_AniContorl.CrossFade(@object.Unit.m_AniContorl[EAnimationType.Idle], WrapMode.Loop);
			}
			@object.ObjectStatus.m_HP = sYN_REVIVE.CurHp;
			@object.ObjectStatus.m_MP = sYN_REVIVE.CurMp;
			@object.Unit.SetPosition(new Vector3(sYN_REVIVE.PosX, 0f, sYN_REVIVE.PosY));
		}
		return true;
	}

	/// <summary>
	/// The transform lock is released before parsing. A non-zero TransformId transforms the hero
	/// with the answer's duration. If no definition is found, Transform still runs on whatever
	/// definition TransformMgr already holds. A TransformId of 0 reverts the hero.
	/// </summary>
	public bool AnsTransform(CBuffer PacketBuff)
	{
		Global.NetworkMgr.NetUnLock(ENET_LOCK.TRANSFORM);
		CPacketReader packetReader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_TRANSFORM anS_TRANSFORM = packetReader.Read<ANS_TRANSFORM>();
		if (anS_TRANSFORM.Header.Rtn < 0)
		{
			Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText(anS_TRANSFORM.Header.Rtn));
			return true;
		}
		if (anS_TRANSFORM.TransformId != 0)
		{
			STransformDEF? transformDef = IGlobal.DataMgr.GetTransformDef(anS_TRANSFORM.TransformId, (byte)anS_TRANSFORM.TransformLev);
			if (transformDef != null)
			{
				Global.HERO.TransformMgr.SetTransform(transformDef);
			}
			Global.HERO.TransformMgr.Transform(true, anS_TRANSFORM.TransformTime);
		}
		else
		{
			Global.HERO.TransformMgr.UnTransform();
		}
		// the bottom bar: the form's skills and its countdown, or the TP gauge again
		CBottomWindow bottom = Global.WindowMgr.GetActiveWindow<CBottomWindow>(EWINDOW_ID.WINDOW_BOTTOM);
		STransformDEF? def = Global.HERO.TransformMgr.TransformDef;
		if (bottom != null)
			bottom.SetTransform(def, def.HasValue ? IGlobal.DataMgr.GetTransformExDef(def.Value.Id, Global.HERO.ObjectInfo.m_Race, Global.HERO.ObjectInfo.m_Class) : null, def.HasValue ? def.Value.LifeTime : 0u);
		// TP is updated after the bottom bar, on both the transform path and the revert path.
		Global.HERO.ObjectStatus.m_TP = anS_TRANSFORM.CurTp;
		Global.HERO.ObjectStatus.m_MaxTP = anS_TRANSFORM.MaxTp;
		return true;
	}

	/// <summary>
	/// Another character transforms only if the definition exists, and with a duration of 0. A
	/// TransformId of 0 reverts it.
	/// </summary>
	public bool SynTransform(CBuffer PacketBuff)
	{
		CPacketReader packetReader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		SYN_TRANSFORM sYN_TRANSFORM = packetReader.Read<SYN_TRANSFORM>();
		CCharacter cCharacter = Global.ObjectMgr.GetObject(EOBJECT_TYPE.OBJECT_TYPE_CHARACTER, sYN_TRANSFORM.Id) as CCharacter;
		if (cCharacter != null)
		{
			if (sYN_TRANSFORM.TransformId != 0)
			{
				STransformDEF? transformDef = IGlobal.DataMgr.GetTransformDef(sYN_TRANSFORM.TransformId, (byte)sYN_TRANSFORM.TransformLev);
				if (transformDef != null)
				{
					cCharacter.TransformMgr.SetTransform(transformDef);
					cCharacter.TransformMgr.Transform(true, 0u);
				}
			}
			else
			{
				cCharacter.TransformMgr.UnTransform();
			}
		}
		return true;
	}

	/// <summary>
	/// A failure shows interface text 931 instead of the server's error text. On success, the booty
	/// entry for TransformId provides the id and level, and these are recorded on the hero and
	/// shown in a notice. The transform window resets in both cases.
	/// </summary>
	public bool AnsRegisterTransform(CBuffer PacketBuff)
	{
		Global.NetworkMgr.NetUnLock(ENET_LOCK.TRANSFORM);
		CPacketReader packetReader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_REGISTERTRANSFORM anS_REGISTERTRANSFORM = packetReader.Read<ANS_REGISTERTRANSFORM>();
		if (anS_REGISTERTRANSFORM.Header.Rtn < 0)
		{
			Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetInterFaceText(931u));
			return true;
		}
		CBooty booty = Global.BootyMgr.GetBooty(anS_REGISTERTRANSFORM.TransformId);
		if (booty != null)
		{
			STransformDEF? transformDef = IGlobal.DataMgr.GetTransformDef(booty.Def.Value.Id, booty.GetLevel());
			if (transformDef != null)
			{
				Global.HERO.ObjectInfo.m_TransformId = booty.Def.Value.Id;
				Global.HERO.ObjectInfo.m_TransformLev = booty.GetLevel();
				Global.HERO.TransformMgr.SetTransform(transformDef);
				string s = string.Format(IGlobal.DataMgr.GetInterFaceText(905u), IGlobal.DataMgr.GetNameText(booty.Def.Value.NameId));
				Global.NoticeMgr.AddPopUpNotice(s);
			}
		}
		CTransformWindow activeWindow = Global.WindowMgr.GetActiveWindow<CTransformWindow>(EWINDOW_ID.TransformWindow);
		if (activeWindow != null && activeWindow.IsActive())
		{
			activeWindow.UIReset();
		}
		return true;
	}

	/// <summary>
	/// State 0 ends riding if the hero is mounted, and state 20 starts riding if the hero is not.
	/// Other states change nothing, and both checks keep repeated packets from toggling twice.
	/// </summary>
	public bool AnsChangeState(CBuffer PacketBuff)
	{
		Global.NetworkMgr.NetUnLock(ENET_LOCK.STATE);
		CPacketReader packetReader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_CHANGESTATE anS_CHANGESTATE = packetReader.Read<ANS_CHANGESTATE>();
		if (anS_CHANGESTATE.Header.Rtn < 0)
		{
			Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText(anS_CHANGESTATE.Header.Rtn));
			return true;
		}
		if (Global.HERO != null && Global.HERO.Unit != null)
		{
			switch (anS_CHANGESTATE.State)
			{
			case 0u:
				if (Global.HERO.Vehicle.IsVehicle)
				{
					Global.HERO.Vehicle.VehicleEnd();
				}
				break;
			case 20u:
				if (!Global.HERO.Vehicle.IsVehicle)
				{
					Global.HERO.Vehicle.VehicleStart();
				}
				break;
			}
		}
		return true;
	}

	/// <summary>
	/// Same state handling as AnsChangeState, applied to a character in view.
	/// </summary>
	public bool SynChangeState(CBuffer PacketBuff)
	{
		CPacketReader packetReader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		SYN_CHANGESTATE sYN_CHANGESTATE = packetReader.Read<SYN_CHANGESTATE>();
		CCharacter cCharacter = (CCharacter)Global.ObjectMgr.GetObject(EOBJECT_TYPE.OBJECT_TYPE_CHARACTER, sYN_CHANGESTATE.Id);
		if (cCharacter != null && cCharacter.Unit != null)
		{
			switch (sYN_CHANGESTATE.State)
			{
			case 0u:
				if (cCharacter.Vehicle.IsVehicle)
				{
					cCharacter.Vehicle.VehicleEnd();
				}
				break;
			case 20u:
				if (!cCharacter.Vehicle.IsVehicle)
				{
					cCharacter.Vehicle.VehicleStart();
				}
				break;
			}
		}
		return true;
	}

	/// <summary>
	/// Stores the new PvP state, refreshes the PK mode display, and then calls ResetCharacterName
	/// on ObjectMgr.
	/// </summary>
	public bool AnsChangePvpState(CBuffer PacketBuff)
	{
		Global.NetworkMgr.NetUnLock(ENET_LOCK.PKMODE);
		CPacketReader packetReader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_CHANGEPVPSTATE anS_CHANGEPVPSTATE = packetReader.Read<ANS_CHANGEPVPSTATE>();
		if (anS_CHANGEPVPSTATE.Header.Rtn < 0)
		{
			Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText(anS_CHANGEPVPSTATE.Header.Rtn));
			return true;
		}
		Global.HERO.ObjectState.PVPState = (EOBJECT_PVPSTATE)anS_CHANGEPVPSTATE.PvpState;
		CHeroStateWindow activeWindow = Global.WindowMgr.GetActiveWindow<CHeroStateWindow>(EWINDOW_ID.WINDOW_HERO_STATE);
		if (activeWindow != null)
		{
			activeWindow.UpdatePkMode();
		}
		Global.ObjectMgr.ResetCharacterName();
		return true;
	}

	public bool SynChangePvpState(CBuffer PacketBuff)
	{
		CPacketReader packetReader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		SYN_CHANGEPVPSTATE sYN_CHANGEPVPSTATE = packetReader.Read<SYN_CHANGEPVPSTATE>();
		CBaseObject @object = Global.ObjectMgr.GetObject(EOBJECT_TYPE.OBJECT_TYPE_CHARACTER, sYN_CHANGEPVPSTATE.Id);
		if (@object != null && @object.Unit != null)
		{
			// SetName is called with the character's own unchanged name, which reapplies it after
			// the state change.
			@object.ObjectState.PVPState = (EOBJECT_PVPSTATE)sYN_CHANGEPVPSTATE.PvpState;
			@object.SetName(@object.ObjectIdentity.m_Name);
		}
		return true;
	}

	/// <summary>
	/// Registering quick slots only reports errors. Slot contents arrive through
	/// AnsUpdateQuickSlot.
	/// </summary>
	public bool AnsRegisterQuickSlot(CBuffer PacketBuff)
	{
		CPacketReader packetReader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_REGISTERQUICKSLOT anS_REGISTERQUICKSLOT = packetReader.Read<ANS_REGISTERQUICKSLOT>();
		if (anS_REGISTERQUICKSLOT.Header.Rtn < 0)
		{
			Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText(anS_REGISTERQUICKSLOT.Header.Rtn));
			return true;
		}
		return true;
	}

	public bool AnsRegisterQuickSlotList(CBuffer PacketBuff)
	{
		CPacketReader packetReader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_REGISTERQUICKSLOTLIST anS_REGISTERQUICKSLOTLIST = packetReader.Read<ANS_REGISTERQUICKSLOTLIST>();
		if (anS_REGISTERQUICKSLOTLIST.Header.Rtn < 0)
		{
			Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText(anS_REGISTERQUICKSLOTLIST.Header.Rtn));
			return true;
		}
		return true;
	}

	/// <summary>
	/// Applied without checking the return code, and the skill UI refreshes after every update.
	/// </summary>
	public bool AnsUpdateQuickSlot(CBuffer PacketBuff)
	{
		CPacketReader packetReader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_UPDATEQUICKSLOT anS_UPDATEQUICKSLOT = packetReader.Read<ANS_UPDATEQUICKSLOT>();
		Global.SlotMgr.UpdateQuickSlot(anS_UPDATEQUICKSLOT.QuickSlotInfo);
		Global.SlotMgr.UpdateSkillUI();
		return true;
	}

	/// <summary>
	/// The view lock is released first. While the game option window is waiting on a withdrawal
	/// check, the answer goes only to that window. A failure passes bCharacter only when it is 0. A
	/// success passes the found character's name when bCharacter is positive, and otherwise the
	/// count.
	/// </summary>
	public bool AnsViewCharacterInfo(CBuffer PacketBuff)
	{
		Global.NetworkMgr.NetUnLock(ENET_LOCK.VIEW);
		CPacketReader packetReader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_VIEWCHARACTERINFO anS_VIEWCHARACTERINFO = packetReader.Read<ANS_VIEWCHARACTERINFO>();
		CGameOptionWindow activeWindow = Global.WindowMgr.GetActiveWindow<CGameOptionWindow>(EWINDOW_ID.GameOptionWindow);
		if (anS_VIEWCHARACTERINFO.Header.Rtn < 0)
		{
			if (null != activeWindow && activeWindow.IsActive() && activeWindow.bReqWithdrawState && anS_VIEWCHARACTERINFO.bCharacter == 0)
			{
				activeWindow.SetWithdrawErrMsg(anS_VIEWCHARACTERINFO.bCharacter);
				return true;
			}
			Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText(anS_VIEWCHARACTERINFO.Header.Rtn));
			return true;
		}
		else
		{
			if (null != activeWindow && activeWindow.IsActive() && activeWindow.bReqWithdrawState)
			{
				if (anS_VIEWCHARACTERINFO.bCharacter > 0)
				{
					VIEWCHARACTER_INFO vIEWCHARACTER_INFO = packetReader.Read<VIEWCHARACTER_INFO>();
					activeWindow.SetWithdrawErrMsg(vIEWCHARACTER_INFO.szName);
				}
				else
				{
					activeWindow.SetWithdrawErrMsg(anS_VIEWCHARACTERINFO.bCharacter);
				}
				return true;
			}
			// Otherwise the character info window is fetched. If it is null, the handler returns
			// without reading the trailing entries. The entries are read in this order: view info,
			// equipped items, then one wing entry.
			CCharacterInfoWindow dynamicWindow = Global.WindowMgr.GetDynamicWindow<CCharacterInfoWindow>(EWINDOW_ID.CharacterInfoWindow, false);
			if (dynamicWindow == null)
			{
				return true;
			}
			if (anS_VIEWCHARACTERINFO.bCharacter > 0)
			{
				VIEWCHARACTER_INFO? info = new VIEWCHARACTER_INFO?(packetReader.Read<VIEWCHARACTER_INFO>());
				dynamicWindow.AddViewInfo(info);
			}
			for (int i = 0; i < (int)anS_VIEWCHARACTERINFO.EquipItemNum; i++)
			{
				ITEM_INFO item = packetReader.Read<ITEM_INFO>();
				dynamicWindow.AddItem(item);
			}
			if (anS_VIEWCHARACTERINFO.bWingInfo > 0)
			{
				WING_INFO? info2 = new WING_INFO?(packetReader.Read<WING_INFO>());
				dynamicWindow.AddWing(info2);
			}
			dynamicWindow.SetActiveWindow(true);
			return true;
		}
	}

	/// <summary>
	/// Each friend entry is inserted as it is read, and the messenger list reloads if it is open.
	/// </summary>
	public bool AnsFriendList(CBuffer PacketBuff)
	{
		CPacketReader packetReader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_FRIENDLIST anS_FRIENDLIST = packetReader.Read<ANS_FRIENDLIST>();
		if (anS_FRIENDLIST.Header.Rtn < 0)
		{
			Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText(anS_FRIENDLIST.Header.Rtn));
			return true;
		}
		for (int i = 0; i < (int)anS_FRIENDLIST.FriendInfoNum; i++)
		{
			FRIEND_INFO fInfo = packetReader.Read<FRIEND_INFO>();
			Global.FriendMgr.InsertFriend(fInfo);
		}
		CMessengerWindow activeWindow = Global.WindowMgr.GetActiveWindow<CMessengerWindow>(EWINDOW_ID.MessengerWindow);
		if (null != activeWindow && activeWindow.IsActive())
		{
			activeWindow.LoadList();
		}
		return true;
	}

	/// <summary>
	/// FriendMgr applies the friend update, and the messenger list reloads if it is open.
	/// </summary>
	public bool SynFriendInfo(CBuffer PacketBuff)
	{
		CPacketReader packetReader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		SYN_FRIENDINFO sYN_FRIENDINFO = packetReader.Read<SYN_FRIENDINFO>();
		Global.FriendMgr.SynFriendInfo(sYN_FRIENDINFO);
		CMessengerWindow activeWindow = Global.WindowMgr.GetActiveWindow<CMessengerWindow>(EWINDOW_ID.MessengerWindow);
		if (null != activeWindow && activeWindow.IsActive())
		{
			activeWindow.LoadList();
		}
		return true;
	}

	/// <summary>
	/// An incoming friend invitation becomes a community alarm whose text includes the sender's
	/// name. The whole request struct is attached to the alarm.
	/// </summary>
	public bool ReqInsertFriend(CBuffer PacketBuff)
	{
		CPacketReader packetReader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		REQ_INSERTFRIEND req_INSERTFRIEND = packetReader.Read<REQ_INSERTFRIEND>();
		string text = string.Format(IGlobal.DataMgr.GetInterFaceText(3032u), req_INSERTFRIEND.FriendInfo.szName);
		Global.NoticeMgr.AddNoticeAlarm(ENoticeAlarmType.COMMUNITY, ENoticeAlarmSubType.COMMUNITY_INVITE, text, req_INSERTFRIEND, 0f, true, true);
		return true;
	}

	/// <summary>
	/// On success the friend is added, a notice with the friend's name is shown and the messenger
	/// list reloads.
	/// </summary>
	public bool AnsInsertFriend(CBuffer PacketBuff)
	{
		CPacketReader packetReader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_INSERTFRIEND anS_INSERTFRIEND = packetReader.Read<ANS_INSERTFRIEND>();
		if (anS_INSERTFRIEND.Header.Rtn < 0)
		{
			Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText(anS_INSERTFRIEND.Header.Rtn));
			return true;
		}
		Global.FriendMgr.InsertFriend(anS_INSERTFRIEND.FriendInfo);
		string text = string.Format(IGlobal.DataMgr.GetInterFaceText(687u), anS_INSERTFRIEND.FriendInfo.szName);
		Global.NoticeMgr.AddPopUpNotice(text);
		CMessengerWindow activeWindow = Global.WindowMgr.GetActiveWindow<CMessengerWindow>(EWINDOW_ID.MessengerWindow);
		if (null != activeWindow && activeWindow.IsActive())
		{
			activeWindow.LoadList();
		}
		return true;
	}

	/// <summary>
	/// On success the friend with FriendIdx is removed and the messenger list reloads.
	/// </summary>
	public bool AnsDeleteFriend(CBuffer PacketBuff)
	{
		CPacketReader packetReader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_DELETEFRIEND anS_DELETEFRIEND = packetReader.Read<ANS_DELETEFRIEND>();
		if (anS_DELETEFRIEND.Header.Rtn < 0)
		{
			Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText(anS_DELETEFRIEND.Header.Rtn));
			return true;
		}
		Global.FriendMgr.DeleteFriend(anS_DELETEFRIEND.FriendIdx);
		CMessengerWindow activeWindow = Global.WindowMgr.GetActiveWindow<CMessengerWindow>(EWINDOW_ID.MessengerWindow);
		if (null != activeWindow && activeWindow.IsActive())
		{
			activeWindow.LoadList();
		}
		return true;
	}

	/// <summary>
	/// The item lock is released first. On success, the event id is recorded with its init time.
	/// </summary>
	public bool AnsCharacterEvent(CBuffer PacketBuff)
	{
		Global.NetworkMgr.NetUnLock(ENET_LOCK.ITEM);
		CPacketReader packetReader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_CHARACTEREVENT anS_CHARACTEREVENT = packetReader.Read<ANS_CHARACTEREVENT>();
		if (anS_CHARACTEREVENT.Header.Rtn < 0)
		{
			Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText(anS_CHARACTEREVENT.Header.Rtn));
			return true;
		}
		Global.EventMgr.AddCharacterEvent(anS_CHARACTEREVENT.EventId, anS_CHARACTEREVENT.InitTime);
		return true;
	}

	/// <summary>
	/// The page number and page size are stored on the rank window, and page 0 also sets the
	/// player's own rank. Entries are appended to the window. An empty page marks the end of the
	/// list instead of refreshing it.
	/// </summary>
	public bool AnsCharacterRankingList(CBuffer PacketBuff)
	{
		Global.WindowMgr.WaitingWindow.Stop(0f);
		CPacketReader packetReader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_CHARACTERRANKINGLIST anS_CHARACTERRANKINGLIST = packetReader.Read<ANS_CHARACTERRANKINGLIST>();
		if (anS_CHARACTERRANKINGLIST.Header.Rtn < 0)
		{
			Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText(anS_CHARACTERRANKINGLIST.Header.Rtn));
			return true;
		}
		CRankWindow activeWindow = Global.WindowMgr.GetActiveWindow<CRankWindow>(EWINDOW_ID.RankWindow);
		if (activeWindow != null)
		{
			activeWindow.CurPage = anS_CHARACTERRANKINGLIST.Page;
			activeWindow.PageSize = anS_CHARACTERRANKINGLIST.PageSize;
			if (anS_CHARACTERRANKINGLIST.Page == 0u)
			{
				activeWindow.SetMyRank(anS_CHARACTERRANKINGLIST.Rank);
			}
		}
		if (anS_CHARACTERRANKINGLIST.RankingNum != 0u)
		{
			for (int i = 0; i < (int)anS_CHARACTERRANKINGLIST.RankingNum; i++)
			{
				CHARACTERRANKING rankInfo = packetReader.Read<CHARACTERRANKING>();
				if (activeWindow != null)
				{
					activeWindow.AddRank(rankInfo);
				}
			}
			if (activeWindow != null)
			{
				activeWindow.UpdateRankUI();
			}
		}
		else if (activeWindow != null)
		{
			activeWindow.IsEndPage = true;
		}
		return true;
	}

	public bool AnsCharacterIndunRankingList(CBuffer PacketBuff)
	{
		Global.WindowMgr.WaitingWindow.Stop(0f);
		CPacketReader packetReader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_CHARACTERINDUNRANKINGLIST anS_CHARACTERINDUNRANKINGLIST = packetReader.Read<ANS_CHARACTERINDUNRANKINGLIST>();
		if (anS_CHARACTERINDUNRANKINGLIST.Header.Rtn < 0)
		{
			Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText(anS_CHARACTERINDUNRANKINGLIST.Header.Rtn));
			return true;
		}
		CRankWindow activeWindow = Global.WindowMgr.GetActiveWindow<CRankWindow>(EWINDOW_ID.RankWindow);
		if (activeWindow != null)
		{
			activeWindow.CurPage = anS_CHARACTERINDUNRANKINGLIST.Page;
			activeWindow.PageSize = anS_CHARACTERINDUNRANKINGLIST.PageSize;
			if (anS_CHARACTERINDUNRANKINGLIST.Page == 0u)
			{
				activeWindow.SetMyRank(anS_CHARACTERINDUNRANKINGLIST.Rank);
			}
		}
		if (anS_CHARACTERINDUNRANKINGLIST.RankingNum != 0u)
		{
			// Indun clear entries and battle score entries have different layouts, so the type
			// decides which struct is read. For any other type, no entries are read, but the UI
			// still refreshes.
			EINDUNRANKING_TYPE rankingType = (EINDUNRANKING_TYPE)anS_CHARACTERINDUNRANKINGLIST.RankingType;
			if (rankingType != EINDUNRANKING_TYPE.EINDUNRANKING_TYPE_INDUNCLEAR)
			{
				if (rankingType == EINDUNRANKING_TYPE.EINDUNRANKING_TYPE_BATTLESCORE)
				{
					for (int i = 0; i < (int)anS_CHARACTERINDUNRANKINGLIST.RankingNum; i++)
					{
						CHARACTERBATTLESCORERANKING rankInfo = packetReader.Read<CHARACTERBATTLESCORERANKING>();
						if (activeWindow != null)
						{
							activeWindow.AddRankByBattle(rankInfo);
						}
					}
				}
			}
			else
			{
				for (int j = 0; j < (int)anS_CHARACTERINDUNRANKINGLIST.RankingNum; j++)
				{
					CHARACTERINDUNCLEARRANKING rankInfo2 = packetReader.Read<CHARACTERINDUNCLEARRANKING>();
					if (activeWindow != null)
					{
						activeWindow.AddRankByIndun(rankInfo2);
					}
				}
			}
			if (activeWindow != null)
			{
				activeWindow.UpdateRankUI();
			}
		}
		else if (activeWindow != null)
		{
			activeWindow.IsEndPage = true;
		}
		return true;
	}

	/// <summary>
	/// Nothing is read; the reset packet is accepted as it is.
	/// </summary>
	public bool SynResetCharacterRanking(CBuffer PacketBuff)
	{
		return true;
	}

	/// <summary>
	/// The waiting window and the skill lock are released first. A failure ends the hero's activity
	/// with no result. On success, the granted items and booty are added, and then the activity
	/// starts.
	/// </summary>
	public bool AnsStartCharacterLivingContents(CBuffer PacketBuff)
	{
		Global.WindowMgr.WaitingWindow.Stop(0f);
		Global.NetworkMgr.NetUnLock(ENET_LOCK.SKILL);
		CPacketReader packetReader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_STARTCHARACTERLIVINGCONTENTS anS_STARTCHARACTERLIVINGCONTENTS = packetReader.Read<ANS_STARTCHARACTERLIVINGCONTENTS>();
		if (anS_STARTCHARACTERLIVINGCONTENTS.Header.Rtn < 0)
		{
			Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText(anS_STARTCHARACTERLIVINGCONTENTS.Header.Rtn));
			Global.HERO.LivingContentsMgr.EndLivingContents(CLivingContentsManager.EResult.None, false, null);
			return true;
		}
		ITEM_INFO[] array = null;
		if (anS_STARTCHARACTERLIVINGCONTENTS.ItemNum > 0)
		{
			array = new ITEM_INFO[(int)anS_STARTCHARACTERLIVINGCONTENTS.ItemNum];
			for (int i = 0; i < (int)anS_STARTCHARACTERLIVINGCONTENTS.ItemNum; i++)
			{
				array[i] = packetReader.Read<ITEM_INFO>();
			}
		}
		BOOTY_INFO[] array2 = null;
		if (anS_STARTCHARACTERLIVINGCONTENTS.BootyNum > 0)
		{
			array2 = new BOOTY_INFO[(int)anS_STARTCHARACTERLIVINGCONTENTS.BootyNum];
			for (int j = 0; j < (int)anS_STARTCHARACTERLIVINGCONTENTS.BootyNum; j++)
			{
				array2[j] = packetReader.Read<BOOTY_INFO>();
			}
		}
		Global.ItemMgr.Net_GetBoxItem(array, null, array2, false, false, false);
		if (Global.HERO != null)
		{
			Global.HERO.LivingContentsMgr.StartLivingContents();
		}
		return true;
	}

	/// <summary>
	/// The item must have both an item definition and an activity definition. Activity state 10
	/// starts fishing and 11 starts mining, at the packet's position with the item's model. Any
	/// other state does nothing.
	/// </summary>
	public bool SynStartCharacterLivingContents(CBuffer PacketBuff)
	{
		CPacketReader packetReader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		SYN_STARTCHARACTERLIVINGCONTENTS sYN_STARTCHARACTERLIVINGCONTENTS = packetReader.Read<SYN_STARTCHARACTERLIVINGCONTENTS>();
		CCharacter cCharacter = Global.ObjectMgr.GetObject(EOBJECT_TYPE.OBJECT_TYPE_CHARACTER, sYN_STARTCHARACTERLIVINGCONTENTS.Id) as CCharacter;
		if (cCharacter != null)
		{
			Vector3 vector = new Vector3(sYN_STARTCHARACTERLIVINGCONTENTS.PosX, 0f, sYN_STARTCHARACTERLIVINGCONTENTS.PosY);
			SItemDEF? itemDef = IGlobal.DataMgr.GetItemDef(sYN_STARTCHARACTERLIVINGCONTENTS.ItemId);
			if (itemDef != null)
			{
				SCharacterLivingContents? characterLivingContents = IGlobal.DataMgr.GetCharacterLivingContents(sYN_STARTCHARACTERLIVINGCONTENTS.ItemId);
				if (characterLivingContents != null)
				{
					switch (characterLivingContents.Value.State)
					{
					case 10u:
						cCharacter.LivingContentsMgr.StartLivingContents(vector, CLivingContentsManager.EType.Fishing, (uint)itemDef.Value.ModelId);
						break;
					case 11u:
						cCharacter.LivingContentsMgr.StartLivingContents(vector, CLivingContentsManager.EType.Mine, (uint)itemDef.Value.ModelId);
						break;
					}
				}
			}
		}
		return true;
	}

	/// <summary>
	/// Rewards are read and added before the result is checked, so they are applied whatever the
	/// return code. A code of 0 or more ends with success and shows the reward box data. -1231 ends
	/// with failure, and any other code ends with no result.
	/// </summary>
	public bool AnsEndCharacterLivingContents(CBuffer PacketBuff)
	{
		CPacketReader packetReader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_ENDCHARACTERLIVINGCONTENTS anS_ENDCHARACTERLIVINGCONTENTS = packetReader.Read<ANS_ENDCHARACTERLIVINGCONTENTS>();
		ITEM_INFO[] array = null;
		if (anS_ENDCHARACTERLIVINGCONTENTS.ItemNum > 0)
		{
			array = new ITEM_INFO[(int)anS_ENDCHARACTERLIVINGCONTENTS.ItemNum];
			for (int i = 0; i < (int)anS_ENDCHARACTERLIVINGCONTENTS.ItemNum; i++)
			{
				array[i] = packetReader.Read<ITEM_INFO>();
			}
		}
		POINT_INFO[] array2 = null;
		if (anS_ENDCHARACTERLIVINGCONTENTS.PointNum > 0)
		{
			array2 = new POINT_INFO[(int)anS_ENDCHARACTERLIVINGCONTENTS.PointNum];
			for (int j = 0; j < (int)anS_ENDCHARACTERLIVINGCONTENTS.PointNum; j++)
			{
				array2[j] = packetReader.Read<POINT_INFO>();
			}
		}
		BOOTY_INFO[] array3 = null;
		if (anS_ENDCHARACTERLIVINGCONTENTS.BootyNum > 0)
		{
			array3 = new BOOTY_INFO[(int)anS_ENDCHARACTERLIVINGCONTENTS.BootyNum];
			for (int k = 0; k < (int)anS_ENDCHARACTERLIVINGCONTENTS.BootyNum; k++)
			{
				array3[k] = packetReader.Read<BOOTY_INFO>();
			}
		}
		CMsgItemBoxDataMake cMsgItemBoxDataMake = Global.ItemMgr.Net_GetBoxItem(array, array2, array3, false, false, false);
		if (Global.HERO != null)
		{
			if (anS_ENDCHARACTERLIVINGCONTENTS.Header.Rtn >= 0)
			{
				Global.HERO.LivingContentsMgr.EndLivingContents(CLivingContentsManager.EResult.Success, true, cMsgItemBoxDataMake);
			}
			else if (anS_ENDCHARACTERLIVINGCONTENTS.Header.Rtn == -1231)
			{
				Global.HERO.LivingContentsMgr.EndLivingContents(CLivingContentsManager.EResult.Failure, true, null);
			}
			else
			{
				Global.HERO.LivingContentsMgr.EndLivingContents(CLivingContentsManager.EResult.None, false, null);
			}
		}
		return true;
	}

	/// <summary>
	/// Same result mapping as the hero's answer, applied to a character in view, without a reward
	/// box.
	/// </summary>
	public bool SynEndCharacterLivingContents(CBuffer PacketBuff)
	{
		CPacketReader packetReader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		SYN_ENDCHARACTERLIVINGCONTENTS sYN_ENDCHARACTERLIVINGCONTENTS = packetReader.Read<SYN_ENDCHARACTERLIVINGCONTENTS>();
		CCharacter cCharacter = Global.ObjectMgr.GetObject(EOBJECT_TYPE.OBJECT_TYPE_CHARACTER, sYN_ENDCHARACTERLIVINGCONTENTS.Id) as CCharacter;
		if (cCharacter != null)
		{
			if (sYN_ENDCHARACTERLIVINGCONTENTS.Rtn >= 0)
			{
				cCharacter.LivingContentsMgr.EndLivingContents(CLivingContentsManager.EResult.Success, false, null);
			}
			else if (sYN_ENDCHARACTERLIVINGCONTENTS.Rtn == -1231)
			{
				cCharacter.LivingContentsMgr.EndLivingContents(CLivingContentsManager.EResult.Failure, false, null);
			}
			else
			{
				cCharacter.LivingContentsMgr.EndLivingContents(CLivingContentsManager.EResult.None, false, null);
			}
		}
		return true;
	}
}
