using UnityEngine;
using System;
using System.Collections.Generic;
using NetWork.Tcp;
using PacketDef;
using PacketDataDef;

/// <summary>
/// Receive handlers of the quest commands: the quest list at entry, quests received, the
/// server's progress pushes, the progress the hero reported, rewards and the daily reset. The
/// quests live in Global.QuestMgr (which also refreshes the NPC markers); the handlers then
/// re-place the quest spots and redraw the quest windows.
/// </summary>
public class CRecvParser_Quest
{
	CRecvParser m_Parser;

	public CRecvParser_Quest() { }

	public void Initialize(CRecvParser Parser)
	{
		m_Parser = Parser;
	}

	/// <summary>The quest spots follow the quests; the left quest list, the NPC talk, the quest and mission screens are redrawn, and the guide takes the quests again.</summary>
	static void RedrawQuest()
	{
		Global.QuestMgr.CheckQuestPos();

		CNpcWindow Talk = Global.WindowMgr.GetActiveWindow<CNpcWindow>(EWINDOW_ID.WINDOW_NPC);
		if (Talk != null && Talk.IsActive())
			Talk.UpdateQuest();

		CLeftQuestWindow LeftQuest = Global.WindowMgr.GetActiveWindow<CLeftQuestWindow>(EWINDOW_ID.WINDOW_LEFT_QUEST);
		if (LeftQuest != null && LeftQuest.IsActive())
			LeftQuest.UpdateLeftQuest();

		CQuestWindow QuestWin = Global.WindowMgr.GetActiveWindow<CQuestWindow>(EWINDOW_ID.QUEST);
		if (QuestWin != null && QuestWin.IsActive())
			QuestWin.UpdateUI();

		CMissionWindow Mission = Global.WindowMgr.GetActiveWindow<CMissionWindow>(EWINDOW_ID.MISSION);
		if (Mission != null && Mission.IsActive())
			Mission.UpdateUI();

		// The guide's arrow follows the main quest it has cached: it is refreshed with every change.
		CGuideWindow Guide = GuideWindow();
		if (Guide != null)
			Guide.UpdateState();
	}

	/// <summary>
	/// Reads the reward records that follow a reward answer (item, point and booty totals), puts
	/// them into the inventory, the hero's purse and the booty list, and returns what was gained
	/// for the reward box. (Experience comes by SYN_CHARACTEREXP, which shows its own notice.)
	/// </summary>
	public static CMsgItemBoxDataMake ReadReward(CPacketReader Reader, int ItemNum, int PointNum, int BootyNum)
	{
		CMsgItemBoxDataMake Data = new CMsgItemBoxDataMake();

		ITEM_INFO[] Items = CRecvParser_Item.ReadArray<ITEM_INFO>(Reader, ItemNum);
		if (Items != null)
		{
			for (int i = 0; i < Items.Length; ++i)
			{
				// Totals: the gain is the new amount minus what the slot held of the same item.
				CItem Before = Global.ItemMgr.FindItem(Items[i].Pos);
				long Had = (Before != null && Before.m_ItemDefID == Items[i].ItemId) ? (long)Before.GetItemCount() : 0;
				long Gain = (long)Items[i].Amount - Had;
				CRecvParser_Item.ApplyItemInfo(Items[i]);
				if (Gain <= 0)
					continue;
				SItemDEF? Def = IGlobal.DataMgr.GetItemDef(Items[i].ItemId);
				if (Def.HasValue == false)
					continue;
				Global.NoticeMgr.AddMsgNotice_Item(Def, (ushort)Gain, Items[i].Pos, i == Items.Length - 1);
				Data.Insert(EMSGITEMBOX_TYPE.EMSGITEMBOX_TYPE_ITEM, Items[i].ItemId, Gain, Items[i].Lev);
			}
			Global.ItemMgr.UIReset(false, true);
		}

		POINT_INFO[] Points = CRecvParser_Item.ReadArray<POINT_INFO>(Reader, PointNum);
		if (Points != null && Global.HERO != null)
		{
			for (int i = 0; i < Points.Length; ++i)
			{
				long Gain = Points[i].Balance - Global.HERO.Money.GetCurrency((EPOINT_TYPE)Points[i].Type);
				Global.HERO.Money.SetCurrency((EPOINT_TYPE)Points[i].Type, Points[i].Balance);
				if (Gain > 0)
				{
					Data.Insert(EMSGITEMBOX_TYPE.EMSGITEMBOX_TYPE_POINT, Points[i].Type, Gain);
					Global.NoticeMgr.AddMsgNotice_Point((EPOINT_TYPE)Points[i].Type, Gain);
				}
			}
		}

		BOOTY_INFO[] Booty = CRecvParser_Item.ReadArray<BOOTY_INFO>(Reader, BootyNum);
		if (Booty != null)
		{
			for (int i = 0; i < Booty.Length; ++i)
			{
				CBooty Had = Global.BootyMgr.GetBooty(Booty[i].BootyId);
				int Gain = Booty[i].Amount - (Had != null ? Had.GetAmount() : 0);
				CRecvParser_Item.ApplyBootyInfo(Booty[i]);
				if (Gain > 0)
				{
					Data.Insert(EMSGITEMBOX_TYPE.EMSGITEMBOX_TYPE_BOOTY, Booty[i].BootyId, Gain);
					Global.NoticeMgr.AddMsgNotice_BootyCollect(Booty[i].BootyId, (ushort)Gain);
				}
			}
		}
		return Data;
	}

	/// <summary>The server moved a quest on: its progress or state is stored.</summary>
	public bool SynQuestInfo(CBuffer PacketBuff)
	{
		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		SYN_QUESTINFO Syn = reader.Read<SYN_QUESTINFO>();
		if (CRecvParser_Item.IsError(Syn.Header))
			return true;

		Global.QuestMgr.SetQuestInfo(Syn.QuestInfo);
		RedrawQuest();
		return true;
	}

	/// <summary>The hero received a quest.</summary>
	public bool AnsAddQuest(CBuffer PacketBuff)
	{
		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_ADDQUEST Ans = reader.Read<ANS_ADDQUEST>();
		if (CRecvParser_Item.IsError(Ans.Header))
			return true;

		Global.QuestMgr.SetQuestInfo(Ans.QuestInfo);
		RedrawQuest();

		// A guide that starts with this quest begins now.
		CGuideWindow Guide = GuideWindow();
		if (Guide != null)
			Guide.CheckStartGuide(Ans.QuestInfo.QuestId);
		return true;
	}

	/// <summary>The tutorial guide window while the character has a guide to run (null: none).</summary>
	static CGuideWindow GuideWindow()
	{
		if (Global.GameMgr.m_GuideData == null)
			return null;
		return Global.WindowMgr.GetActiveWindow<CGuideWindow>(EWINDOW_ID.EWINDOW_ID_GUIDE_SYSTEM);
	}

	/// <summary>
	/// The quest was rewarded: it becomes a finished quest, the reward goes into the inventory and
	/// purse and is shown in a reward box; quests that start by themselves are asked for next.
	/// </summary>
	public bool AnsQuestReward(CBuffer PacketBuff)
	{
		Global.NetworkMgr.NetUnLock(ENET_LOCK.QUEST);
		Global.WindowMgr.WaitingWindow.Stop();

		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_QUESTREWARD Ans = reader.Read<ANS_QUESTREWARD>();
		if (CRecvParser_Item.IsError(Ans.Header))
			return true;

		Global.QuestMgr.SetCompleteQuest(Ans.QuestId);
		CMsgItemBoxDataMake Reward = ReadReward(reader, Ans.ItemNum, Ans.PointNum, Ans.BootyNum);

		List<SMsgItemBoxData> RewardList = Reward.Get();
		SQuestDEF? Def = IGlobal.DataMgr.GetQuestDef(Ans.QuestId);
		if (RewardList != null && RewardList.Count > 0 && Def.HasValue)
			Global.WindowMgr.CreateMsgItemBox(IGlobal.DataMgr.GetGameText(Def.Value.NameId), null, RewardList);

		RedrawQuest();

		// A guide that starts when this quest ends begins now (and the level limits are checked).
		CGuideWindow Guide = GuideWindow();
		if (Guide != null)
			Guide.CheckEndGuide(Ans.QuestId);
		Global.QuestMgr.AutoQuestReq();
		return true;
	}

	/// <summary>Every quest of the hero (at entry): received quests with their state, then the rewarded ones.</summary>
	public bool AnsQuestList(CBuffer PacketBuff)
	{
		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_QUESTLIST Ans = reader.Read<ANS_QUESTLIST>();
		if (CRecvParser_Item.IsError(Ans.Header))
			return true;

		Global.QuestMgr.Init();
		QUEST_INFO[] Quests = CRecvParser_Item.ReadArray<QUEST_INFO>(reader, Ans.QuestNum);
		if (Quests != null)
		{
			for (int i = 0; i < Quests.Length; ++i)
				Global.QuestMgr.SetQuestInfo(Quests[i]);
		}
		COMPLETEQUEST_INFO[] Completes = CRecvParser_Item.ReadArray<COMPLETEQUEST_INFO>(reader, Ans.CompleteQuestNum);
		if (Completes != null)
		{
			for (int i = 0; i < Completes.Length; ++i)
				Global.QuestMgr.SetCompleteQuest(Completes[i].QuestId);
		}

		RedrawQuest();
		Global.QuestMgr.AutoQuestReq();
		return true;
	}

	/// <summary>The daily quests were reset: each listed quest is dropped (received or rewarded) and may be received again.</summary>
	public bool AnsClearDailyQuest(CBuffer PacketBuff)
	{
		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_CLEARDAILYQUEST Ans = reader.Read<ANS_CLEARDAILYQUEST>();
		if (CRecvParser_Item.IsError(Ans.Header))
			return true;

		COMPLETEQUEST_INFO[] Quests = CRecvParser_Item.ReadArray<COMPLETEQUEST_INFO>(reader, Ans.QuestNum);
		if (Quests != null)
		{
			for (int i = 0; i < Quests.Length; ++i)
			{
				Global.QuestMgr.RemoveQuest(Quests[i].QuestId);
				Global.QuestMgr.RemoveCompleteQuest(Quests[i].QuestId);
			}
		}

		RedrawQuest();
		Global.QuestMgr.AutoQuestReq();
		return true;
	}

	/// <summary>The progress the hero reported (a quest spot reached) counted; the spot may be gone now.</summary>
	public bool AnsQuestProcess(CBuffer PacketBuff)
	{
		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_QUESTPROCESS Ans = reader.Read<ANS_QUESTPROCESS>();
		if (CRecvParser_Item.IsError(Ans.Header))
		{
			// The spot may be reported again.
			RedrawQuest();
			return true;
		}

		Global.QuestMgr.SetQuestInfo(Ans.QuestInfo);
		RedrawQuest();
		return true;
	}
}
