using UnityEngine;
using System;
using System.Collections.Generic;
using NetWork.Tcp;
using PacketDef;
using PacketDataDef;

/// <summary>
/// Receive handlers of the instance dungeons (Global.InDungeonMgr): matching, the ready check and
/// invitations, entering (the hop to the dungeon server), the running dungeon's state, progress,
/// scene, waves, objects and scores, the clear and its reward, missions and entry counts, the
/// event dungeon ranking, the arena (CArena), the matching of PvP, guild war, siege war and the
/// battle field, the siege's owner and tax, and the event dungeons' start and end pushes.
/// </summary>
public class CRecvParser_InDun
{
	CRecvParser m_Parser;

	public CRecvParser_InDun() { }

	public void Initialize(CRecvParser Parser)
	{
		m_Parser = Parser;
	}

	const float INVITE_TIME = 60f;     // seconds a dungeon invitation stays in the alarms

	static CInDungeonManager InDun { get { return Global.InDungeonMgr; } }

	static string IndunName(ushort IndunId)
	{
		SIndunDEF? Def = IGlobal.DataMgr.GetIndunDef(IndunId);
		return Def.HasValue ? IGlobal.DataMgr.GetNameText(Def.Value.NameId) : string.Empty;
	}

	static void StopWaiting()
	{
		if (Global.WindowMgr.WaitingWindow != null)
			Global.WindowMgr.WaitingWindow.Stop();
	}

	static void SetEventIndun(ushort IndunId, ushort State, uint LeftTime, uint ClearCount, uint MaxClearCount)
	{
		InDun.AddEventDungeon(IndunId, State, LeftTime);
		CRightTopWIndow Wnd = Global.WindowMgr.GetActiveWindow<CRightTopWIndow>(EWINDOW_ID.WINDOW_ID_RIGHTTOPMENU);
		if (Wnd != null)
		{
			Wnd.AddEventIndun(IndunId, State, LeftTime, ClearCount, MaxClearCount);
			Wnd.UIReset();
		}
	}

	static void SetEnterCounts(INDUN_INFO[] Infos)
	{
		if (Infos == null)
			return;
		for (int i = 0; i < Infos.Length; ++i)
			InDun.SetEnterCount(Infos[i].IndunId, Infos[i].EnterCount);
	}

	//==================================================================================
	// matching
	//==================================================================================
	/// <summary>The matching for a dungeon started: the hero waits for a group (the HUD's matching button shows).</summary>
	public bool AnsMatchingIndun(CBuffer PacketBuff)
	{
		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_MATCHINGINDUN Ans = reader.Read<ANS_MATCHINGINDUN>();
		if (CRecvParser_Item.IsError(Ans.Header))
			return true;
		InDun.SetMatching(Ans.IndunId, true);
		return true;
	}

	/// <summary>The matching moved on: broken up (waiting again or over), still waiting, or complete: the hop into the dungeon.</summary>
	public bool SynMatchingIndun(CBuffer PacketBuff)
	{
		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		SYN_MATCHINGINDUN Syn = reader.Read<SYN_MATCHINGINDUN>();
		switch ((EINDUN_MATCHING_STATE)Syn.State)
		{
			case EINDUN_MATCHING_STATE.CANCEL:
				InDun.SetMatching(Syn.IndunId, false);
				break;
			case EINDUN_MATCHING_STATE.WAIT:
				// Someone was not ready: the ready check closes and the hero waits in the queue again.
				Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.LOGINDUNGEON);
				InDun.SetMatching(Syn.IndunId, true);
				break;
			case EINDUN_MATCHING_STATE.COMPLETE:
				InDun.EnterDungeon(Syn.IndunId, Syn.Server);
				break;
		}
		return true;
	}

	public bool AnsCancelMatchingIndun(CBuffer PacketBuff)
	{
		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_CANCELMATCHINGINDUN Ans = reader.Read<ANS_CANCELMATCHINGINDUN>();
		if (CRecvParser_Item.IsError(Ans.Header))
			return true;
		InDun.SetMatching(0, false);
		return true;
	}

	/// <summary>The server found a group and asks whether the hero is ready: the ready window counts down.</summary>
	public bool ReqReadyMatchingIndun(CBuffer PacketBuff)
	{
		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		REQ_READYMATCHINGINDUN Req = reader.Read<REQ_READYMATCHINGINDUN>();

		SIndunDEF? Def = IGlobal.DataMgr.GetIndunDef(Req.FieldId);
		if (!Def.HasValue)
			return true;
		InDun.m_MatchingInDunId = Req.FieldId;

		CDungeonReadyWindow Ready = Global.WindowMgr.GetDynamicWindow<CDungeonReadyWindow>(EWINDOW_ID.LOGINDUNGEON);
		if (Ready == null)
			return true;
		// The group is the hero's party as listed; ANS_READYMATCHINGINDUN brings the exact count.
		int Members = Global.PartyMgr.IsParty ? Global.PartyMgr.PartyList.Count : 1;
		Ready.SetShowInfo((byte)(Global.PartyMgr.IsParty ? 1 : 0), Def.Value.NameId);
		Ready.SetReadyMaxCount((ushort)Members);
		if (!Ready.IsActive())
			Ready.SetActiveWindow(true);
		Ready.SetCloseTime(InDun.ReadyWaitTime);
		return true;
	}

	/// <summary>How many of the group are ready.</summary>
	public bool AnsReadyMatchingIndun(CBuffer PacketBuff)
	{
		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_READYMATCHINGINDUN Ans = reader.Read<ANS_READYMATCHINGINDUN>();
		if (CRecvParser_Item.IsError(Ans.Header))
		{
			InDun.SetMatching(0, false);
			return true;
		}
		CDungeonReadyWindow Ready = Global.WindowMgr.GetActiveWindow<CDungeonReadyWindow>(EWINDOW_ID.LOGINDUNGEON);
		if (Ready != null)
		{
			Ready.SetReadyMaxCount(Ans.MaxUserNum);
			Ready.SetReadyUpdateCount(Ans.ReadyUserNum);
		}
		return true;
	}

	/// <summary>Someone invites the hero into a dungeon: an invitation alarm (answered in CNoticeManager.ActionInviteDungeon).</summary>
	public bool AnsInviteMatchingIndun(CBuffer PacketBuff)
	{
		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_INVITEMATCHINGINDUN Ans = reader.Read<ANS_INVITEMATCHINGINDUN>();
		if (CRecvParser_Item.IsError(Ans.Header))
			return true;
		if (Global.FriendMgr.IsBlockUser(Ans.UserIdx))
			return true;
		string Msg = string.Format("{0} : {1}", Ans.szName, IndunName(Ans.FieldId));
		Global.NoticeMgr.AddNoticeAlarm(ENoticeAlarmType.INVITE, ENoticeAlarmSubType.dungeon, Msg, Ans, INVITE_TIME);
		return true;
	}

	/// <summary>The hero joined the inviter's group: it waits in that group's matching.</summary>
	public bool AnsJoinMatchingIndun(CBuffer PacketBuff)
	{
		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_JOINMATCHINGINDUN Ans = reader.Read<ANS_JOINMATCHINGINDUN>();
		InDun.InviteTime = 0f;
		if (CRecvParser_Item.IsError(Ans.Header))
			return true;
		InDun.SetMatching(Ans.IndunId, true);
		return true;
	}

	//==================================================================================
	// the running dungeon
	//==================================================================================
	/// <summary>
	/// The dungeon's state: gathering (the special part of its type starts), the count-down, the
	/// fight with its time, the end, and the close (back to the session server). The arena plays
	/// each state through CArena.
	/// </summary>
	public bool SynIndunState(CBuffer PacketBuff)
	{
		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		SYN_INDUNSTATE Syn = reader.Read<SYN_INDUNSTATE>();

		EINDUN_STATE State = (EINDUN_STATE)Syn.State;
		if (InDun.CurIndunId != Syn.IndunId || State == EINDUN_STATE.WAIT)
			InDun.SetDungeonType(Syn.IndunId);
		InDun.IndunState = State;
		InDun.StateTime = Syn.Time;
		bool bArena = InDun.IsArenaDungeon(Syn.IndunId);

		switch (State)
		{
			case EINDUN_STATE.WAIT:
				if (bArena && Global.HERO != null)
					InDun.Arena.WaitState();
				if (InDun.Pvp.IsPvp)
					InDun.Pvp.UIReset();
				break;
			case EINDUN_STATE.BEGIN:
				if (bArena)
					InDun.Arena.BeginState();
				break;
			case EINDUN_STATE.RUN:
				if (bArena && Global.HERO != null)
					InDun.Arena.RunState(Syn.Time);
				else
				{
					CTimerWindow Timer = Global.WindowMgr.GetDynamicWindow<CTimerWindow>(EWINDOW_ID.TIMER);
					if (Timer != null)
						Timer.SetTime(ETIMERWIN_TYPE.IDUN_REMAIN_TIME, Syn.Time);
					// The "auto dungeon" option starts hunting as the fight starts.
					if (Global.HERO != null && Global.HERO.AutoManager != null && Global.HERO.AutoManager.AutoDungeon)
						Global.HERO.AutoManager.AutoHunting();
				}
				break;
			case EINDUN_STATE.END:
			{
				CTimerWindow Timer = Global.WindowMgr.GetActiveWindow<CTimerWindow>(EWINDOW_ID.TIMER);
				if (Timer != null)
					Timer.StopTime();
				if (Global.HERO != null && Global.HERO.AutoManager != null)
					Global.HERO.AutoManager.StopAutoHunting();
				break;
			}
			case EINDUN_STATE.CLOSE:
				if (bArena)
					InDun.Arena.DestroyState();
				InDun.ExitDungeon();
				break;
		}
		return true;
	}

	/// <summary>The dungeon's progress (monsters, waves) and the time it has left.</summary>
	public bool SynIndunStatus(CBuffer PacketBuff)
	{
		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		SYN_INDUNSTATUS Syn = reader.Read<SYN_INDUNSTATUS>();
		InDun.CurIndunId = Syn.IndunId;
		InDun.Progress = Syn.Progress;
		InDun.MaxProgress = Syn.MaxProgress;
		InDun.LeftTime = Syn.LeftTime;

		CTimerWindow Timer = Global.WindowMgr.GetActiveWindow<CTimerWindow>(EWINDOW_ID.TIMER);
		if (Timer != null && Timer.IsActive() && Syn.LeftTime > 0f)
			Timer.SetTime(ETIMERWIN_TYPE.IDUN_REMAIN_TIME, Syn.LeftTime);
		return true;
	}

	/// <summary>The dungeon moved on to its next stage: a hunting hero looks for its targets there at once.</summary>
	public bool SynIndunScene(CBuffer PacketBuff)
	{
		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		SYN_INDUNSCENE Syn = reader.Read<SYN_INDUNSCENE>();
		InDun.CurIndunId = Syn.IndunId;
		InDun.SceneId = Syn.SceneId;
		if (Global.HERO != null && Global.HERO.AutoManager != null && Global.HERO.AutoManager.IsAutoHunting())
			Global.HERO.AutoManager.AutoHunting();
		return true;
	}

	/// <summary>
	/// The dungeon ended: the arena shows its result window; other dungeons keep the result and
	/// rewards (claimed with REQ_INDUNREWARD) and show the dungeon window's result.
	/// </summary>
	public bool SynIndunClear(CBuffer PacketBuff)
	{
		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		SYN_INDUNCLEAR Syn = reader.Read<SYN_INDUNCLEAR>();
		INDUNREWARD_INFO[] Rewards = CRecvParser_Item.ReadArray<INDUNREWARD_INFO>(reader, Syn.RewardNum);

		InDun.CurIndunId = Syn.IndunId;
		InDun.IndunState = EINDUN_STATE.END;
		InDun.SetEndResult(Syn.bClear != 0, Syn.Score, Rewards);

		if (InDun.IsArenaDungeon(Syn.IndunId) && Global.HERO != null)
		{
			InDun.Arena.EndState(Syn.bClear != 0, Syn.TimeOut, Rewards, Syn.Score);
			return true;
		}

		CTimerWindow Timer = Global.WindowMgr.GetActiveWindow<CTimerWindow>(EWINDOW_ID.TIMER);
		if (Timer != null)
			Timer.StopTime();
		if (Global.HERO != null && Global.HERO.AutoManager != null)
			Global.HERO.AutoManager.StopAutoHunting();

		CDungeonWindow Dungeon = Global.WindowMgr.GetDynamicWindow<CDungeonWindow>(EWINDOW_ID.DungeonWindow);
		if (Dungeon != null)
		{
			if (!Dungeon.IsActive())
				Dungeon.SetActiveWindow(true);
			Dungeon.ShowResult(true);
		}
		return true;
	}

	/// <summary>The dungeon's reward was received: items, currencies and booty are added and shown.</summary>
	public bool AnsIndunReward(CBuffer PacketBuff)
	{
		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_INDUNREWARD Ans = reader.Read<ANS_INDUNREWARD>();
		ITEM_INFO[] Items = CRecvParser_Item.ReadArray<ITEM_INFO>(reader, Ans.ItemNum);
		POINT_INFO[] Points = CRecvParser_Item.ReadArray<POINT_INFO>(reader, Ans.PointNum);
		BOOTY_INFO[] Booty = CRecvParser_Item.ReadArray<BOOTY_INFO>(reader, Ans.BootyNum);
		if (CRecvParser_Item.IsError(Ans.Header))
			return true;

		InDun.LastReward = null;
		CRecvParser_Npc.ApplyReward(IndunName(Ans.IndunId), Items, Points, Booty);
		return true;
	}

	/// <summary>The hero's entry counts of every dungeon.</summary>
	public bool AnsIndunList(CBuffer PacketBuff)
	{
		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_INDUNLIST Ans = reader.Read<ANS_INDUNLIST>();
		INDUN_INFO[] Infos = CRecvParser_Item.ReadArray<INDUN_INFO>(reader, Ans.IndunNum);
		if (CRecvParser_Item.IsError(Ans.Header))
			return true;
		SetEnterCounts(Infos);
		InDun.IsReqIndunInfo = true;
		return true;
	}

	/// <summary>
	/// The entry to a dungeon was granted (the price paid): with a matching the hero waits for the
	/// ready check, otherwise it hops into the dungeon now.
	/// </summary>
	public bool AnsIndunEnter(CBuffer PacketBuff)
	{
		Global.NetworkMgr.NetUnLock(ENET_LOCK.INDUNGEON);

		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_INDUNENTER Ans = reader.Read<ANS_INDUNENTER>();
		POINT_INFO[] Points = CRecvParser_Item.ReadArray<POINT_INFO>(reader, Ans.PointNum);
		StopWaiting();
		if (CRecvParser_Item.IsError(Ans.Header))
			return true;

		CRecvParser_Item.ApplyPointInfo(Points);
		InDun.SetEnterCount(Ans.IndunId, Ans.EnterCount);
		if (Ans.bMatching != 0)
			InDun.SetMatching(Ans.IndunId, true);
		else
			InDun.EnterDungeon(Ans.IndunId, Ans.Server);
		return true;
	}

	/// <summary>The missions of the dungeon.</summary>
	public bool AnsIndunMission(CBuffer PacketBuff)
	{
		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_INDUNMISSION Ans = reader.Read<ANS_INDUNMISSION>();
		INDUNMISSION_INFO[] Missions = CRecvParser_Item.ReadArray<INDUNMISSION_INFO>(reader, Ans.MissionNum);
		if (CRecvParser_Item.IsError(Ans.Header))
			return true;
		InDun.ClearMission();
		if (Missions != null)
		{
			for (int i = 0; i < Missions.Length; ++i)
				InDun.SetMission(Missions[i]);
		}
		return true;
	}

	public bool AnsConfirmIndunMission(CBuffer PacketBuff)
	{
		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_CONFIRMINDUNMISSION Ans = reader.Read<ANS_CONFIRMINDUNMISSION>();
		if (CRecvParser_Item.IsError(Ans.Header))
			return true;
		InDun.SetMission(Ans.Mission);
		return true;
	}

	/// <summary>A mission was completed: its reward is added and shown.</summary>
	public bool AnsClearIndunMission(CBuffer PacketBuff)
	{
		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_CLEARINDUNMISSION Ans = reader.Read<ANS_CLEARINDUNMISSION>();
		ITEM_INFO[] Items = CRecvParser_Item.ReadArray<ITEM_INFO>(reader, Ans.ItemNum);
		POINT_INFO[] Points = CRecvParser_Item.ReadArray<POINT_INFO>(reader, Ans.PointNum);
		BOOTY_INFO[] Booty = CRecvParser_Item.ReadArray<BOOTY_INFO>(reader, Ans.BootyNum);
		if (CRecvParser_Item.IsError(Ans.Header))
			return true;
		InDun.SetMission(Ans.Mission);
		CRecvParser_Item.ApplyItemInfo(Items);
		CRecvParser_Item.ApplyPointInfo(Points);
		CRecvParser_Item.ApplyBootyInfo(Booty);
		return true;
	}

	/// <summary>The entry counts were reset with an item: the item is used, the counts are new.</summary>
	public bool AnsInitIndunCount(CBuffer PacketBuff)
	{
		Global.NetworkMgr.NetUnLock(ENET_LOCK.ITEM);

		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_INITINDUNCOUNT Ans = reader.Read<ANS_INITINDUNCOUNT>();
		INDUN_INFO[] Infos = CRecvParser_Item.ReadArray<INDUN_INFO>(reader, Ans.IndunNum);
		Global.ItemMgr.SetLockItem((ushort)EITEM_SLOT_POS.SLOT_TOTAL_CNT, false);
		if (CRecvParser_Item.IsError(Ans.Header))
			return true;

		CRecvParser_Item.ApplyItemInfo(new ITEM_INFO[] { Ans.ItemInfo });
		SetEnterCounts(Infos);
		return true;
	}

	/// <summary>The ranking of an event dungeon: kept in the manager and shown in the boss ranking window.</summary>
	public bool AnsIndunEventRanking(CBuffer PacketBuff)
	{
		Global.NetworkMgr.NetUnLock(ENET_LOCK.INDUNGEON);

		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_INDUNEVENTRANKING Ans = reader.Read<ANS_INDUNEVENTRANKING>();
		INDUNEVENTRANK_INFO[] Ranks = CRecvParser_Item.ReadArray<INDUNEVENTRANK_INFO>(reader, Ans.RankNum);
		StopWaiting();
		if (CRecvParser_Item.IsError(Ans.Header))
			return true;

		List<INDUNEVENTRANK_INFO> List = Ranks != null ? new List<INDUNEVENTRANK_INFO>(Ranks) : new List<INDUNEVENTRANK_INFO>();
		INDUNEVENTRANK_INFO? Hero = Ans.bHeroRank != 0 ? Ans.HeroRank : (INDUNEVENTRANK_INFO?)null;
		InDun.SetDungeonRanking(Ans.IndunId, List, Hero);

		CBossRankingWindow Ranking = Global.WindowMgr.GetActiveWindow<CBossRankingWindow>(EWINDOW_ID.BOSSRANKING);
		if (Ranking == null || Ranking.IndunId != Ans.IndunId)
			return true;
		if (Hero.HasValue)
			Ranking.HeroRecord(Hero.Value.Rank, Hero.Value.Score);
		for (int i = 0; i < List.Count; ++i)
			Ranking.AddRanking(List[i].Rank, List[i].szName, List[i].Score);
		Ranking.UpdateUI();
		return true;
	}

	//==================================================================================
	// arena
	//==================================================================================
	static void SetArenaScore(ANS_ARENAEVENTSCORE Score)
	{
		InDun.Arena.SetHeroInfo(Score.Rank, Score.RankRate, Score.Score, Score.Win, Score.Total);
		InDun.Arena.RankUIReset(true);
	}

	/// <summary>The hero's arena record; the ranking is read from its first page again.</summary>
	public bool AnsArenaEventScore(CBuffer PacketBuff)
	{
		Global.NetworkMgr.NetUnLock(ENET_LOCK.INDUNGEON);

		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_ARENAEVENTSCORE Ans = reader.Read<ANS_ARENAEVENTSCORE>();
		StopWaiting();
		if (CRecvParser_Item.IsError(Ans.Header))
			return true;

		SetArenaScore(Ans);
		InDun.Arena.CurPage = 0;
		InDun.Arena.IsMaxPage = false;
		if (Global.NetworkMgr.ReqArenaEventRanking(Ans.ArenaId, 1))
			Global.WindowMgr.WaitingWindow.Play(true, true, false, null);
		return true;
	}

	/// <summary>The hero's arena record after a fight.</summary>
	public bool SynArenaEventScore(CBuffer PacketBuff)
	{
		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_ARENAEVENTSCORE Syn = reader.Read<ANS_ARENAEVENTSCORE>();
		SetArenaScore(Syn);
		return true;
	}

	/// <summary>A page of the arena ranking, added to the arena window.</summary>
	public bool AnsArenaEventRanking(CBuffer PacketBuff)
	{
		Global.NetworkMgr.NetUnLock(ENET_LOCK.INDUNGEON);

		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_ARENAEVENTRANKING Ans = reader.Read<ANS_ARENAEVENTRANKING>();
		ARENAEVENTRANK_INFO[] Ranks = CRecvParser_Item.ReadArray<ARENAEVENTRANK_INFO>(reader, Ans.RankNum);
		StopWaiting();
		if (CRecvParser_Item.IsError(Ans.Header))
			return true;

		InDun.Arena.CurPage = Ans.Page;
		InDun.Arena.IsMaxPage = Ans.bMaxPage != 0;
		if (Ranks != null)
		{
			for (int i = 0; i < Ranks.Length; ++i)
				InDun.Arena.AddRanking(Ranks[i]);
		}
		InDun.Arena.RankUIReset(false);
		return true;
	}

	/// <summary>The opponents the arena offers: kept in CArena and shown in the arena window.</summary>
	public bool AnsArenaEventMatching(CBuffer PacketBuff)
	{
		Global.NetworkMgr.NetUnLock(ENET_LOCK.INDUNGEON);

		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_ARENAEVENTMATCHING Ans = reader.Read<ANS_ARENAEVENTMATCHING>();
		ARENAEVENTCHARACTER_INFO[] List = CRecvParser_Item.ReadArray<ARENAEVENTCHARACTER_INFO>(reader, Ans.CharacterNum);
		StopWaiting();
		if (CRecvParser_Item.IsError(Ans.Header))
			return true;

		InDun.Arena.RemoveAllMatchingList();
		if (List != null)
		{
			for (int i = 0; i < List.Length; ++i)
				InDun.Arena.AddMatchingList(List[i]);
		}
		InDun.Arena.MatchingUIReset();
		return true;
	}

	/// <summary>The fight against the chosen opponent is set up: the offered list is spent and the hero hops into the arena.</summary>
	public bool AnsSelectArenaCharacter(CBuffer PacketBuff)
	{
		Global.NetworkMgr.NetUnLock(ENET_LOCK.INDUNGEON);

		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_SELECTARENACHARACTER Ans = reader.Read<ANS_SELECTARENACHARACTER>();
		StopWaiting();
		if (CRecvParser_Item.IsError(Ans.Header))
			return true;

		InDun.Arena.ArenaId = Ans.ArenaId;
		InDun.Arena.RemoveAllMatchingList();
		InDun.EnterDungeon(Ans.ArenaId, Ans.Server);
		return true;
	}

	//==================================================================================
	// PvP, guild war, siege war and battle matching
	//==================================================================================
	/// <summary>The hero joined (or left) the queue of an event mode.</summary>
	static void SetEventMatching(ANS_EVENTMATCHING Ans, bool bPvp)
	{
		bool bMatching = Ans.bMatching != 0;
		InDun.SetMatching(Ans.IndunId, bMatching);
		if (bPvp)
			InDun.Pvp.IsPvpRequest = bMatching;
	}

	static bool ReadEventMatching(CBuffer PacketBuff, bool bPvp, bool bUnLock)
	{
		if (bUnLock)
			Global.NetworkMgr.NetUnLock(ENET_LOCK.INDUNGEON);
		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_EVENTMATCHING Ans = reader.Read<ANS_EVENTMATCHING>();
		if (bUnLock)
			StopWaiting();
		if (CRecvParser_Item.IsError(Ans.Header))
		{
			if (bPvp)
				InDun.Pvp.IsPvpRequest = false;
			return true;
		}
		SetEventMatching(Ans, bPvp);
		return true;
	}

	public bool AnsPvpEventMatching(CBuffer PacketBuff) { return ReadEventMatching(PacketBuff, true, false); }
	public bool AnsCancelPvpEventMatching(CBuffer PacketBuff) { return ReadEventMatching(PacketBuff, true, false); }
	public bool AnsPvpEventMatchingState(CBuffer PacketBuff) { return ReadEventMatching(PacketBuff, true, true); }

	public bool AnsGuildWarEventMatching(CBuffer PacketBuff) { return ReadEventMatching(PacketBuff, false, false); }
	public bool AnsCancelGuildWarEventMatching(CBuffer PacketBuff) { return ReadEventMatching(PacketBuff, false, false); }
	public bool AnsGuildWarEventMatchingState(CBuffer PacketBuff) { return ReadEventMatching(PacketBuff, false, true); }

	public bool AnsSiegeWarEventMatching(CBuffer PacketBuff) { return ReadEventMatching(PacketBuff, false, false); }
	public bool AnsSiegeWarEventMatchingState(CBuffer PacketBuff) { return ReadEventMatching(PacketBuff, false, true); }
	public bool SynSiegeWarEventMatchingState(CBuffer PacketBuff) { return ReadEventMatching(PacketBuff, false, false); }

	public bool AnsBattleEventMatching(CBuffer PacketBuff) { return ReadEventMatching(PacketBuff, false, false); }
	public bool AnsCancelBattleEventMatching(CBuffer PacketBuff) { return ReadEventMatching(PacketBuff, false, false); }
	public bool AnsBattleEventMatchingState(CBuffer PacketBuff) { return ReadEventMatching(PacketBuff, false, true); }

	//==================================================================================
	// siege: tax and owner
	//==================================================================================
	static void SetTaxRate(ANS_UPDATESIEGEWAREVENTTAX Tax)
	{
		InDun.SiegeWar.AddTaxRate(Tax.IndunId, Tax.TaxRate);
		CSiegeWindow Siege = Global.WindowMgr.GetActiveWindow<CSiegeWindow>(EWINDOW_ID.SIEGE);
		if (Siege != null && Siege.IsActive())
			Siege.SetSiegeInfo(Tax.IndunId);
	}

	/// <summary>The owner guild set a new tax rate for its siege.</summary>
	public bool AnsUpdateSiegeWarEventTax(CBuffer PacketBuff)
	{
		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_UPDATESIEGEWAREVENTTAX Ans = reader.Read<ANS_UPDATESIEGEWAREVENTTAX>();
		if (CRecvParser_Item.IsError(Ans.Header))
			return true;
		SetTaxRate(Ans);
		return true;
	}

	/// <summary>The collected tax was paid out: the hero's balances are new.</summary>
	public bool AnsDistribSiegeWarEventTax(CBuffer PacketBuff)
	{
		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_DISTRIBSIEGEWAREVENTTAX Ans = reader.Read<ANS_DISTRIBSIEGEWAREVENTTAX>();
		POINT_INFO[] Points = CRecvParser_Item.ReadArray<POINT_INFO>(reader, Ans.PointNum);
		if (CRecvParser_Item.IsError(Ans.Header))
			return true;
		CRecvParser_Npc.ApplyReward(IndunName(Ans.IndunId), null, Points, null);
		return true;
	}

	public bool SynUpdateSiegeWarEventTax(CBuffer PacketBuff)
	{
		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_UPDATESIEGEWAREVENTTAX Syn = reader.Read<ANS_UPDATESIEGEWAREVENTTAX>();
		SetTaxRate(Syn);
		return true;
	}

	/// <summary>The guild owning a siege (asked when the event list names another owner).</summary>
	public bool AnsSiegeWarEventGuild(CBuffer PacketBuff)
	{
		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_SIEGEWAREVENTGUILD Ans = reader.Read<ANS_SIEGEWAREVENTGUILD>();
		if (CRecvParser_Item.IsError(Ans.Header))
			return true;
		InDun.SiegeWar.SetOwnerGuildId(Ans.IndunId, Ans.GuildIdx);
		InDun.SiegeWar.SetOwnerGuildName(Ans.IndunId, Ans.szGuildName);
		CSiegeWindow Siege = Global.WindowMgr.GetActiveWindow<CSiegeWindow>(EWINDOW_ID.SIEGE);
		if (Siege != null && Siege.IsActive())
			Siege.SetSiegeInfo(Ans.IndunId);
		return true;
	}

	//==================================================================================
	// scores, members, objects, waves
	//==================================================================================
	public bool SynIndunScore(CBuffer PacketBuff)
	{
		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		SYN_INDUNSCORE Syn = reader.Read<SYN_INDUNSCORE>();
		INDUNTEAMSCORE_INFO[] Scores = CRecvParser_Item.ReadArray<INDUNTEAMSCORE_INFO>(reader, Syn.TeamNum);
		if (Scores == null)
			return true;
		for (int i = 0; i < Scores.Length; ++i)
			InDun.SetTeamScore(Scores[i].Team, Scores[i].Score);
		return true;
	}

	public bool SynIndunMemberScore(CBuffer PacketBuff)
	{
		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		SYN_INDUNMEMBERSCORE Syn = reader.Read<SYN_INDUNMEMBERSCORE>();
		InDun.SetMemberScore(Syn.MemberScore);
		return true;
	}

	/// <summary>A member joined or left the hero's team: the team marks on the name cards follow.</summary>
	public bool SynIndunMemberState(CBuffer PacketBuff)
	{
		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		SYN_INDUNMEMBERSTATE Syn = reader.Read<SYN_INDUNMEMBERSTATE>();
		bool bRemove = Syn.bRemove != 0;
		CCharacter Character = Global.ObjectMgr.GetObject(EOBJECT_TYPE.OBJECT_TYPE_CHARACTER, Syn.Member.Id) as CCharacter;

		if (InDun.GuildWar.IsGuildWar)
		{
			InDun.GuildWar.UpdateGuildWarIndunMemberState(Character, bRemove);
			return true;
		}

		if (bRemove)
			InDun.Pvp.RemoveTeamMember(Syn.Member.Idx);
		else
			InDun.Pvp.UpdateTeamMember(Syn.Member);
		if (Character != null)
		{
			if (!bRemove)
				Global.ObjectMgr.AddPvpTeamMember(Character);
			InDun.Pvp.SetPvpTeamIcon(Character, InDun.Pvp.IsPvp);
		}
		return true;
	}

	/// <summary>A dungeon object (gate, totem, crystal) changed state; a destroyed one breaks.</summary>
	public bool SynIndunObject(CBuffer PacketBuff)
	{
		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		SYN_INDUNOBJECT Syn = reader.Read<SYN_INDUNOBJECT>();
		InDun.SetObjectState(Syn.Id, Syn.State);

		CBaseObject Obj = Global.ObjectMgr.GetObject(EOBJECT_TYPE.OBJECT_MONSTER, Syn.Id);
		if (Obj == null)
			return true;
		if (Syn.State == 0)
		{
			if (Global.HERO != null)
				Global.HERO.CheckTarget(Syn.Id);
			if (!Obj.ObjectState.IsDie)
				Obj.Die();
		}
		else
		{
			Obj.SetNameEnable(Syn.State == 1, true);
		}
		return true;
	}

	/// <summary>The next wave of monsters comes in NextTime seconds.</summary>
	public bool SynIndunRegen(CBuffer PacketBuff)
	{
		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		SYN_INDUNREGEN Syn = reader.Read<SYN_INDUNREGEN>();
		InDun.CurIndunId = Syn.IndunId;
		InDun.Wave = Syn.Wave;
		InDun.MaxWave = Syn.MaxWave;
		return true;
	}

	//==================================================================================
	// event dungeons (one record each, as a section of SYN_EVENTLIST)
	//==================================================================================
	public bool SynIndunEventUpdate(CBuffer PacketBuff)
	{
		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		SYN_EVENTINDUN Syn = reader.Read<SYN_EVENTINDUN>();
		INDUNEVENT_INFO Info = Syn.EventInfo;
		SetEventIndun(Info.IndunId, Info.State, Info.LeftTime, Info.ClearCount, Info.MaxClearCount);
		return true;
	}

	/// <summary>The arena event: a running one (State not 0) is the active arena, with its time left.</summary>
	public bool SynArenaEventUpdate(CBuffer PacketBuff)
	{
		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		SYN_EVENTARENA Syn = reader.Read<SYN_EVENTARENA>();
		ARENAEVENT_INFO Info = Syn.EventInfo;
		InDun.Arena.ArenaId = Info.State != 0 ? Info.IndunId : (ushort)0;
		InDun.Arena.IsActiveArena = Info.State != 0;
		InDun.Arena.ArenaLifeTime = Info.LeftTime;
		SetEventIndun(Info.IndunId, Info.State, Info.LeftTime, 0, 0);
		return true;
	}

	public bool SynPvpEventUpdate(CBuffer PacketBuff)
	{
		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		SYN_EVENTPVP Syn = reader.Read<SYN_EVENTPVP>();
		PVPEVENT_INFO Info = Syn.EventInfo;
		if (Info.State == 0 && InDun.Pvp.IsPvpRequest && InDun.m_MatchingInDunId == Info.IndunId)
			InDun.SetMatching(0, false);
		SetEventIndun(Info.IndunId, Info.State, Info.LeftTime, 0, 0);
		return true;
	}

	public bool SynGuildWarEventUpdate(CBuffer PacketBuff)
	{
		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		SYN_EVENTGUILDWAR Syn = reader.Read<SYN_EVENTGUILDWAR>();
		GUILDWAREVENT_INFO Info = Syn.EventInfo;
		if (Info.State == 0 && InDun.IsMatching && InDun.m_MatchingInDunId == Info.IndunId)
			InDun.SetMatching(0, false);
		SetEventIndun(Info.IndunId, Info.State, Info.LeftTime, 0, 0);
		return true;
	}

	/// <summary>The siege event: its tax rate, and its owner asked again when another guild holds it now.</summary>
	public bool SynSiegeWarEventUpdate(CBuffer PacketBuff)
	{
		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		SYN_EVENTSIEGEWAR Syn = reader.Read<SYN_EVENTSIEGEWAR>();
		SIEGEWAREVENT_INFO Info = Syn.EventInfo;
		if (InDun.SiegeWar.GetOwnerGuildId(Info.IndunId) != Info.GuildIdx)
			Global.NetworkMgr.ReqSiegeWarEventGuild(Info.IndunId);
		InDun.SiegeWar.AddTaxRate(Info.IndunId, Info.TaxRate);
		if (Info.State == 0 && InDun.IsMatching && InDun.m_MatchingInDunId == Info.IndunId)
			InDun.SetMatching(0, false);
		SetEventIndun(Info.IndunId, Info.State, Info.LeftTime, 0, 0);
		return true;
	}

	public bool SynBattleEventUpdate(CBuffer PacketBuff)
	{
		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		SYN_EVENTBATTLE Syn = reader.Read<SYN_EVENTBATTLE>();
		BATTLEEVENT_INFO Info = Syn.EventInfo;
		if (Info.State == 0 && InDun.IsMatching && InDun.m_MatchingInDunId == Info.IndunId)
			InDun.SetMatching(0, false);
		SetEventIndun(Info.IndunId, Info.State, Info.LeftTime, 0, 0);
		return true;
	}
}
