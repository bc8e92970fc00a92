using UnityEngine;
using System;
using System.Collections.Generic;
using NetWork.Tcp;
using PacketDef;
using PacketDataDef;

/// <summary>
/// Receive handlers of the guild commands: founding, joining (at once, by request, by
/// invitation), leaving and dissolving; the guild record, its members and their presence,
/// positions and contributions; history, contribution state, level and rank; guild skills, shop,
/// recruiting, notice and chat; the guild bosses. Everything is kept by Global.GuildMgr (the
/// guild screens read it from there); the hero's own guild id also goes on the hero, a waiting
/// join request lights the guild badge, invitations and requests wait as guild alarms.
/// </summary>
public class CRecvParser_Guild
{
	// Interface texts of the guild messages ({0}: a character's name, {1}: a guild's or monster's name).
	const uint TEXT_GUILD_INVITE = 3062;            // "{0} invites you to the guild {1}."
	const uint TEXT_GUILD_APPLICANT = 3063;         // "{0} asks to join the guild."
	const uint TEXT_GUILD_JOINED = 3064;            // "You joined the guild {1}."
	const uint TEXT_GUILD_INVITE_REFUSED = 3065;    // "{0} declined the guild invitation."
	const uint TEXT_GUILD_KICKED = 3066;            // "You were expelled from the guild."
	const uint TEXT_GUILD_LEVELUP = 3067;           // "The guild reached level {0}."
	const uint TEXT_GUILD_DELETED = 3068;           // "The guild was dissolved."
	const uint TEXT_GUILD_BOSS_RECALL = 3069;       // "{0} recalled {1}."
	const uint TEXT_GUILD_BOSS_REWARD = 3070;       // "Guild boss reward"
	const uint TEXT_GUILD_MEMBER_JOIN = 3071;       // "{0} joined the guild."
	const uint TEXT_GUILD_MEMBER_QUIT = 3072;       // "{0} left the guild."

	CRecvParser m_Parser;

	public CRecvParser_Guild() { }

	public void Initialize(CRecvParser Parser)
	{
		m_Parser = Parser;
	}

	//==================================================================================
	// shared
	//==================================================================================
	static bool IsHero(ulong CharacterIdx)
	{
		return Global.HERO != null && Global.HERO.ObjectIdentity.m_Idx == CharacterIdx;
	}

	/// <summary>A character's name from the guild list, the waiting list, the friends or the characters in view.</summary>
	static string CharacterName(ulong CharacterIdx)
	{
		CGuildMember Member = Global.GuildMgr.GetGuildMember(CharacterIdx);
		if (Member != null)
			return Member.Name;
		int Wait = Global.GuildMgr.WaitList.FindIndex(w => w.Idx == CharacterIdx);
		if (Wait >= 0)
			return Global.GuildMgr.WaitList[Wait].szName;
		int Friend = Global.FriendMgr.FriendList.FindIndex(f => f.Idx == CharacterIdx);
		if (Friend >= 0)
			return Global.FriendMgr.FriendList[Friend].szName;
		CCharacter Character = Global.ObjectMgr.GetObjectByCharacterIdx(CharacterIdx);
		return Character != null ? Character.ObjectIdentity.m_Name : string.Empty;
	}

	/// <summary>A line in the guild chat tab.</summary>
	static void GuildChatNotice(string Msg)
	{
		Global.ChatMgr.AddChat(EChatTab.EChatTab_Guild, string.Empty, Msg);
	}

	/// <summary>The hero's guild badge follows the waiting join requests.</summary>
	static void SetNewWait(bool bWait)
	{
		Global.GuildMgr.NewWait = bWait;
		Global.ContentsMgr.SetNoticContents(ECONTENTS_NOTICE_TYPE.GUILD, bWait);
	}

	/// <summary>The guild screen and the guild boss list, when open, show the guild manager again.</summary>
	static void RedrawGuild()
	{
		CGuildWindow Guild = Global.WindowMgr.GetActiveWindow<CGuildWindow>(EWINDOW_ID.GUILD_WIN);
		if (Guild != null && Guild.IsActive())
			Guild.UpdateUI();
		CGuildBossWindow Boss = Global.WindowMgr.GetActiveWindow<CGuildBossWindow>(EWINDOW_ID.EWINDOW_32);
		if (Boss != null && Boss.IsActive())
			Boss.UpdateBossList();
	}

	/// <summary>The guild point counter of the hero menu shows only with a guild.</summary>
	static void RedrawGuildPoint()
	{
		CHeroMenuWindow HeroMenu = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.WINDOW_HERO_MENU);
		if (HeroMenu != null && HeroMenu.IsActive())
			HeroMenu.UpdatePoint(EPOINT_TYPE.GUILD_POINT);
	}

	/// <summary>
	/// The hero belongs to the guild Info with Position: the guild record is kept, the hero
	/// carries the guild id (skill targets, guild war) and the characters in view who are in the
	/// same guild are known as guild members again.
	/// </summary>
	static void JoinGuild(GUILD_INFO Info, ushort Position)
	{
		Global.GuildMgr.SetGuild((uint)Info.GuildIdx, Position);
		Global.GuildMgr.GuildInfo = Info;
		Global.GuildMgr.Lev = Info.Lev;
		Global.GuildMgr.Exp = Info.Exp;
		Global.GuildMgr.JoinWaitGuild.Clear();
		SetHeroGuild(Info.GuildIdx);
	}

	/// <summary>The hero's guild is gone (left, expelled, dissolved).</summary>
	static void LeaveGuild()
	{
		Global.GuildMgr.Clear();
		Global.NoticeMgr.DeleteNoticeAlarm(ENoticeAlarmType.GUILD, ENoticeAlarmSubType.GUILD_APPLICANT);
		SetNewWait(false);
		SetHeroGuild(0);
	}

	static void SetHeroGuild(ulong GuildIdx)
	{
		if (Global.HERO != null)
			Global.HERO.ObjectIdentity.m_GuildId = GuildIdx;
		Global.ObjectMgr.GuildMembers.Clear();
		if (GuildIdx != 0)
		{
			foreach (CBaseObject Obj in Global.ObjectMgr.GetObjects(EOBJECT_TYPE.OBJECT_TYPE_CHARACTER))
			{
				CCharacter Character = Obj as CCharacter;
				if (Character != null)
					Global.ObjectMgr.AddGuildMember(Character);
			}
		}
		RedrawGuildPoint();
		RedrawGuild();
	}

	/// <summary>A member's whole row into the member list (the hero's row also sets the hero's position).</summary>
	static void SetMember(GUILDMEMBER_INFO Info)
	{
		Global.GuildMgr.SetGuildMember(Info.Idx, Info.szName, Info.Race, Info.Position);
		CGuildMember Member = Global.GuildMgr.GetGuildMember(Info.Idx);
		Member.Class = Info.Class;
		Member.Lev = Info.Lev;
		Member.Contribution = Info.Contribution;
		Member.bConnect = Info.bConnect != 0;
		if (IsHero(Info.Idx))
			Global.GuildMgr.MyPosition = Info.Position;
	}

	static void SetMemberPosition(ulong CharacterIdx, ushort Position)
	{
		CGuildMember Member = Global.GuildMgr.GetGuildMember(CharacterIdx);
		if (Member != null)
			Member.Position = Position;
		if (IsHero(CharacterIdx))
			Global.GuildMgr.MyPosition = Position;
	}

	static void RemoveWait(ulong CharacterIdx)
	{
		Global.GuildMgr.WaitList.RemoveAll(w => w.Idx == CharacterIdx);
		if (Global.GuildMgr.WaitList.Count == 0)
		{
			Global.NoticeMgr.DeleteNoticeAlarm(ENoticeAlarmType.GUILD, ENoticeAlarmSubType.GUILD_APPLICANT);
			SetNewWait(false);
		}
	}

	/// <summary>Changes one field of the kept guild record (nothing without a record).</summary>
	static void EditGuildInfo(Func<GUILD_INFO, GUILD_INFO> Edit)
	{
		if (Global.GuildMgr.GuildInfo.HasValue)
			Global.GuildMgr.GuildInfo = Edit(Global.GuildMgr.GuildInfo.Value);
	}

	//==================================================================================
	// the hero's guild
	//==================================================================================
	/// <summary>The hero founded a guild and leads it; its price is paid.</summary>
	public bool AnsCreateGuild(CBuffer PacketBuff)
	{
		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_CREATEGUILD Ans = reader.Read<ANS_CREATEGUILD>();
		if (CRecvParser_Item.IsError(Ans.Header))
			return true;

		CRecvParser_Item.ApplyPointInfo(CRecvParser_Item.ReadArray<POINT_INFO>(reader, Ans.PointNum));
		JoinGuild(Ans.GuildInfo, Ans.Position);
		if (Global.HERO != null)
			Global.GuildMgr.SetGuildMember(Global.HERO.ObjectIdentity.m_Idx, Global.HERO.ObjectIdentity.m_Name, (byte)Global.HERO.ObjectInfo.m_Race, Ans.Position);
		return true;
	}

	/// <summary>The hero left the guild.</summary>
	public bool AnsQuitGuild(CBuffer PacketBuff)
	{
		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_QUITGUILD Ans = reader.Read<ANS_QUITGUILD>();
		if (CRecvParser_Item.IsError(Ans.Header))
			return true;

		LeaveGuild();
		return true;
	}

	/// <summary>A member left or was expelled; the hero expelled loses the guild.</summary>
	public bool SynQuitGuild(CBuffer PacketBuff)
	{
		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		SYN_QUITGUILD Syn = reader.Read<SYN_QUITGUILD>();
		if (CRecvParser_Item.IsError(Syn.Header))
			return true;

		if (IsHero(Syn.CharacterIdx))
		{
			LeaveGuild();
			if (Syn.bKick != 0)
				Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetInterFaceText(TEXT_GUILD_KICKED));
			return true;
		}

		string Name = CharacterName(Syn.CharacterIdx);
		Global.GuildMgr.RemoveGuildMember(Syn.CharacterIdx);
		EditGuildInfo(g => { if (g.MemberNum > 0) g.MemberNum--; return g; });
		CCharacter Character = Global.ObjectMgr.GetObjectByCharacterIdx(Syn.CharacterIdx);
		if (Character != null)
		{
			Character.ObjectIdentity.m_GuildId = 0;
			Global.ObjectMgr.GuildMembers.Remove(Character);
		}
		GuildChatNotice(string.Format(IGlobal.DataMgr.GetInterFaceText(TEXT_GUILD_MEMBER_QUIT), Name));
		return true;
	}

	/// <summary>The hero's guild with the hero's position, its members and skills (no guild: all cleared).</summary>
	public bool AnsGuildInfo(CBuffer PacketBuff)
	{
		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_GUILDINFO Ans = reader.Read<ANS_GUILDINFO>();
		if (CRecvParser_Item.IsError(Ans.Header))
			return true;

		GUILDMEMBER_INFO[] Members = CRecvParser_Item.ReadArray<GUILDMEMBER_INFO>(reader, Ans.MemberNum);
		GUILDSKILL_INFO[] Skills = CRecvParser_Item.ReadArray<GUILDSKILL_INFO>(reader, Ans.SkillNum);

		if (Ans.GuildInfo.GuildIdx == 0)
		{
			if (Global.GuildMgr.IsGuild)
				LeaveGuild();
			return true;
		}

		// A new record replaces the old member list (SetGuild empties it for another guild).
		foreach (CGuildMember Old in new List<CGuildMember>(Global.GuildMgr.MemberList))
			Global.GuildMgr.RemoveGuildMember(Old.Idx);
		JoinGuild(Ans.GuildInfo, Ans.Position);
		Global.GuildMgr.Ranking = Ans.Ranking;

		if (Members != null)
		{
			for (int i = 0; i < Members.Length; ++i)
				SetMember(Members[i]);
		}
		Global.GuildMgr.SkillList.Clear();
		if (Skills != null)
		{
			for (int i = 0; i < Skills.Length; ++i)
				Global.GuildMgr.SkillList[Skills[i].SkillId] = Skills[i].Lev;
		}
		RedrawGuild();
		return true;
	}

	/// <summary>The master dissolved the guild.</summary>
	public bool AnsDeleteGuild(CBuffer PacketBuff)
	{
		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_DELETEGUILD Ans = reader.Read<ANS_DELETEGUILD>();
		if (CRecvParser_Item.IsError(Ans.Header))
			return true;

		LeaveGuild();
		Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetInterFaceText(TEXT_GUILD_DELETED));
		return true;
	}

	//==================================================================================
	// finding and joining a guild
	//==================================================================================
	/// <summary>A page of the guilds to join (page 1 starts the list again).</summary>
	public bool AnsGuildList(CBuffer PacketBuff)
	{
		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_GUILDLIST Ans = reader.Read<ANS_GUILDLIST>();
		if (CRecvParser_Item.IsError(Ans.Header))
			return true;

		if (Ans.Page <= 1)
			Global.GuildMgr.GuildList.Clear();
		GUILDLIST_INFO[] Guilds = CRecvParser_Item.ReadArray<GUILDLIST_INFO>(reader, Ans.GuildNum);
		if (Guilds != null)
		{
			for (int i = 0; i < Guilds.Length; ++i)
			{
				ulong GuildIdx = Guilds[i].GuildIdx;
				Global.GuildMgr.GuildList.RemoveAll(g => g.GuildIdx == GuildIdx);
				Global.GuildMgr.GuildList.Add(Guilds[i]);
			}
		}
		return true;
	}

	/// <summary>The guilds the hero asked to join and waits for.</summary>
	public bool AnsJoinWaitGuildInfo(CBuffer PacketBuff)
	{
		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_JOINWAITGUILDINFO Ans = reader.Read<ANS_JOINWAITGUILDINFO>();
		if (CRecvParser_Item.IsError(Ans.Header))
			return true;

		Global.GuildMgr.JoinWaitGuild.Clear();
		GUILDLIST_INFO[] Guilds = CRecvParser_Item.ReadArray<GUILDLIST_INFO>(reader, Ans.GuildNum);
		if (Guilds != null)
		{
			for (int i = 0; i < Guilds.Length; ++i)
			{
				ulong GuildIdx = Guilds[i].GuildIdx;
				Global.GuildMgr.JoinWaitGuild.Add(GuildIdx);
				// The guilds waited for are shown in the join list too.
				if (Global.GuildMgr.GuildList.FindIndex(g => g.GuildIdx == GuildIdx) < 0)
					Global.GuildMgr.GuildList.Add(Guilds[i]);
			}
		}
		return true;
	}

	/// <summary>The hero joined a guild that takes everyone.</summary>
	public bool AnsJoinGuild(CBuffer PacketBuff)
	{
		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_JOINGUILD Ans = reader.Read<ANS_JOINGUILD>();
		if (CRecvParser_Item.IsError(Ans.Header))
			return true;

		JoinGuild(Ans.GuildInfo, Ans.Position);
		Global.NoticeMgr.AddPopUpNotice(string.Format(IGlobal.DataMgr.GetInterFaceText(TEXT_GUILD_JOINED), string.Empty, Ans.GuildInfo.szName));
		return true;
	}

	/// <summary>The hero's request to join waits for the guild's answer.</summary>
	public bool AnsJoinWaitGuild(CBuffer PacketBuff)
	{
		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_JOINWAITGUILD Ans = reader.Read<ANS_JOINWAITGUILD>();
		if (CRecvParser_Item.IsError(Ans.Header))
			return true;

		Global.GuildMgr.JoinWaitGuild.Add(Ans.GuildIdx);
		return true;
	}

	/// <summary>The hero withdrew a request to join.</summary>
	public bool AnsCancelJoinGuild(CBuffer PacketBuff)
	{
		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_CANCELJOINGUILD Ans = reader.Read<ANS_CANCELJOINGUILD>();
		if (CRecvParser_Item.IsError(Ans.Header))
			return true;

		Global.GuildMgr.JoinWaitGuild.Remove(Ans.GuildIdx);
		return true;
	}

	/// <summary>
	/// Someone joined the guild. The hero joining (request accepted, invitation answered) now
	/// belongs to it: the guild alarm opens the guild screen. Another member goes into the list.
	/// </summary>
	public bool SynJoinGuild(CBuffer PacketBuff)
	{
		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		SYN_JOINGUILD Syn = reader.Read<SYN_JOINGUILD>();
		if (CRecvParser_Item.IsError(Syn.Header))
			return true;

		if (IsHero(Syn.MemberInfo.Idx))
		{
			Global.GuildMgr.SetGuild((uint)Syn.GuildIdx, Syn.MemberInfo.Position);
			Global.GuildMgr.JoinWaitGuild.Clear();
			SetMember(Syn.MemberInfo);
			SetHeroGuild(Syn.GuildIdx);

			string GuildName = string.Empty;
			int Listed = Global.GuildMgr.GuildList.FindIndex(g => g.GuildIdx == Syn.GuildIdx);
			if (Listed >= 0)
				GuildName = Global.GuildMgr.GuildList[Listed].szName;
			else if (Global.GuildMgr.GuildInfo.HasValue && Global.GuildMgr.GuildInfo.Value.GuildIdx == Syn.GuildIdx)
				GuildName = Global.GuildMgr.GuildInfo.Value.szName;
			Global.NoticeMgr.AddNoticeAlarm(ENoticeAlarmType.GUILD, ENoticeAlarmSubType.GUILD_INVITED,
				string.Format(IGlobal.DataMgr.GetInterFaceText(TEXT_GUILD_JOINED), Syn.MemberInfo.szName, GuildName), Syn.GuildIdx, 0f, true, true);
			return true;
		}

		bool bNew = Global.GuildMgr.GetGuildMember(Syn.MemberInfo.Idx) == null;
		SetMember(Syn.MemberInfo);
		RemoveWait(Syn.MemberInfo.Idx);
		if (bNew)
			EditGuildInfo(g => { g.MemberNum++; return g; });

		CCharacter Character = Global.ObjectMgr.GetObjectByCharacterIdx(Syn.MemberInfo.Idx);
		if (Character != null)
		{
			Character.ObjectIdentity.m_GuildId = Syn.GuildIdx;
			Global.ObjectMgr.AddGuildMember(Character);
		}
		GuildChatNotice(string.Format(IGlobal.DataMgr.GetInterFaceText(TEXT_GUILD_MEMBER_JOIN), Syn.MemberInfo.szName));
		RedrawGuild();
		return true;
	}

	/// <summary>A character asks to join the hero's guild: it waits in the list, the guild badge and an alarm show it.</summary>
	public bool SynJoinWaitGuild(CBuffer PacketBuff)
	{
		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		SYN_JOINWAITGUILD Syn = reader.Read<SYN_JOINWAITGUILD>();
		if (CRecvParser_Item.IsError(Syn.Header))
			return true;

		ulong Idx = Syn.WaitInfo.Idx;
		Global.GuildMgr.WaitList.RemoveAll(w => w.Idx == Idx);
		Global.GuildMgr.WaitList.Add(Syn.WaitInfo);
		SetNewWait(true);
		Global.NoticeMgr.AddNoticeAlarm(ENoticeAlarmType.GUILD, ENoticeAlarmSubType.GUILD_APPLICANT,
			string.Format(IGlobal.DataMgr.GetInterFaceText(TEXT_GUILD_APPLICANT), Syn.WaitInfo.szName), Syn.WaitInfo.Idx, 0f, true, true);
		return true;
	}

	/// <summary>
	/// An invitation to a guild forwarded to the hero: a hero with a guild, or invited by a
	/// blocked character, turns it down at once; otherwise it waits as a guild alarm whose box
	/// answers it.
	/// </summary>
	public bool ReqInviteGuild(CBuffer PacketBuff)
	{
		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		REQ_INVITEGUILD Req = reader.Read<REQ_INVITEGUILD>();
		if (CRecvParser_Item.IsError(Req.Header))
			return true;

		if (Global.GuildMgr.IsGuild || Global.FriendMgr.IsBlockUser(Req.CharacterIdx))
		{
			Global.NetworkMgr.AnsInviteGuild(Req.CharacterIdx, 0, Req.GuildIdx);
			return true;
		}

		string Text = string.Format(IGlobal.DataMgr.GetInterFaceText(TEXT_GUILD_INVITE), Req.szName, Req.szGuildName);
		Global.NoticeMgr.AddNoticeAlarm(ENoticeAlarmType.GUILD, ENoticeAlarmSubType.GUILD_APPROVAL, Text, Req, 0f, true, true);
		return true;
	}

	/// <summary>The answer to the hero's invitation: a refusal is shown (an acceptance brings SYN_JOINGUILD).</summary>
	public bool AnsInviteGuild(CBuffer PacketBuff)
	{
		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_INVITEGUILD Ans = reader.Read<ANS_INVITEGUILD>();
		if (CRecvParser_Item.IsError(Ans.Header))
			return true;

		if (Ans.bAccept == 0)
			Global.NoticeMgr.AddPopUpNotice(string.Format(IGlobal.DataMgr.GetInterFaceText(TEXT_GUILD_INVITE_REFUSED), CharacterName(Ans.CharacterIdx)));
		return true;
	}

	/// <summary>A waiting character was turned down: it leaves the waiting list.</summary>
	public bool AnsRejectGuildMember(CBuffer PacketBuff)
	{
		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_REJECTGUILDMEMBER Ans = reader.Read<ANS_REJECTGUILDMEMBER>();
		if (CRecvParser_Item.IsError(Ans.Header))
			return true;

		RemoveWait(Ans.CharacterIdx);
		return true;
	}

	/// <summary>A waiting character was accepted: it leaves the waiting list (SYN_JOINGUILD adds the member).</summary>
	public bool AnsAcceptJoinGuild(CBuffer PacketBuff)
	{
		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_ACCEPTJOINGUILD Ans = reader.Read<ANS_ACCEPTJOINGUILD>();
		if (CRecvParser_Item.IsError(Ans.Header))
			return true;

		RemoveWait(Ans.CharacterIdx);
		return true;
	}

	/// <summary>The characters waiting to join the hero's guild; opening the list clears the badge.</summary>
	public bool AnsGuildWaitList(CBuffer PacketBuff)
	{
		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_GUILDWAITLIST Ans = reader.Read<ANS_GUILDWAITLIST>();
		if (CRecvParser_Item.IsError(Ans.Header))
			return true;

		Global.GuildMgr.WaitList.Clear();
		GUILDWAIT_INFO[] Waits = CRecvParser_Item.ReadArray<GUILDWAIT_INFO>(reader, Ans.WaitNum);
		if (Waits != null)
			Global.GuildMgr.WaitList.AddRange(Waits);
		Global.NoticeMgr.DeleteNoticeAlarm(ENoticeAlarmType.GUILD, ENoticeAlarmSubType.GUILD_APPLICANT);
		SetNewWait(false);
		return true;
	}

	//==================================================================================
	// members
	//==================================================================================
	/// <summary>A member's row changed.</summary>
	public bool SynGuildMemberInfo(CBuffer PacketBuff)
	{
		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		SYN_GUILDMEMBERINFO Syn = reader.Read<SYN_GUILDMEMBERINFO>();
		if (CRecvParser_Item.IsError(Syn.Header))
			return true;

		SetMember(Syn.MemberInfo);
		return true;
	}

	/// <summary>A member came on line.</summary>
	public bool SynGuildIn(CBuffer PacketBuff)
	{
		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		SYN_GUILDIN Syn = reader.Read<SYN_GUILDIN>();
		if (CRecvParser_Item.IsError(Syn.Header))
			return true;

		CGuildMember Member = Global.GuildMgr.GetGuildMember(Syn.CharacterIdx);
		if (Member != null)
			Member.bConnect = true;
		RedrawGuild();
		return true;
	}

	/// <summary>A member went off line.</summary>
	public bool SynGuildOut(CBuffer PacketBuff)
	{
		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		SYN_GUILDOUT Syn = reader.Read<SYN_GUILDOUT>();
		if (CRecvParser_Item.IsError(Syn.Header))
			return true;

		CGuildMember Member = Global.GuildMgr.GetGuildMember(Syn.CharacterIdx);
		if (Member != null)
			Member.bConnect = false;
		RedrawGuild();
		return true;
	}

	/// <summary>The master handed the guild over: both get their new positions, the record its new master.</summary>
	public bool SynChangeGuildMaster(CBuffer PacketBuff)
	{
		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		SYN_CHANGEGUILDMASTER Syn = reader.Read<SYN_CHANGEGUILDMASTER>();
		if (CRecvParser_Item.IsError(Syn.Header))
			return true;

		SetMemberPosition(Syn.OldMasterIdx, Syn.OldPosition);
		SetMemberPosition(Syn.NewMasterIdx, Syn.NewPosition);
		string MasterName = CharacterName(Syn.NewMasterIdx);
		EditGuildInfo(g => { g.MasterIdx = Syn.NewMasterIdx; g.szMasterName = MasterName; return g; });
		return true;
	}

	/// <summary>A member got another position.</summary>
	public bool SynChangeGuildPosition(CBuffer PacketBuff)
	{
		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		SYN_CHANGEGUILDPOSITION Syn = reader.Read<SYN_CHANGEGUILDPOSITION>();
		if (CRecvParser_Item.IsError(Syn.Header))
			return true;

		SetMemberPosition(Syn.CharacterIdx, Syn.Position);
		return true;
	}

	/// <summary>A guild action of the hero failed on the server: its error is shown.</summary>
	public bool SynGuildError(CBuffer PacketBuff)
	{
		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		SYN_GUILDERROR Syn = reader.Read<SYN_GUILDERROR>();
		if (Syn.Header.Rtn != 0)
			Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText(Syn.Header.Rtn));
		return true;
	}

	//==================================================================================
	// history, contribution, level, ranking
	//==================================================================================
	/// <summary>The guild's history.</summary>
	public bool AnsGuildHistoryList(CBuffer PacketBuff)
	{
		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_GUILDHISTORYLIST Ans = reader.Read<ANS_GUILDHISTORYLIST>();
		if (CRecvParser_Item.IsError(Ans.Header))
			return true;

		Global.GuildMgr.HistoryList.Clear();
		GUILDHISTORY_INFO[] History = CRecvParser_Item.ReadArray<GUILDHISTORY_INFO>(reader, Ans.HistoryNum);
		if (History != null)
			Global.GuildMgr.HistoryList.AddRange(History);
		return true;
	}

	/// <summary>How often the hero contributed today, per kind.</summary>
	public bool AnsGuildContribState(CBuffer PacketBuff)
	{
		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_GUILDCONTRIBSTATE Ans = reader.Read<ANS_GUILDCONTRIBSTATE>();
		if (CRecvParser_Item.IsError(Ans.Header))
			return true;

		Global.GuildMgr.ContribState.Clear();
		GUILDCONTRIB_INFO[] States = CRecvParser_Item.ReadArray<GUILDCONTRIB_INFO>(reader, Ans.ContribNum);
		if (States != null)
		{
			for (int i = 0; i < States.Length; ++i)
				Global.GuildMgr.ContribState[States[i].ContribType] = States[i].Count;
		}
		return true;
	}

	/// <summary>The hero contributed: the count of the kind, the hero's contribution, the guild's level and exp, the purse.</summary>
	public bool AnsGuildContrib(CBuffer PacketBuff)
	{
		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_GUILDCONTRIB Ans = reader.Read<ANS_GUILDCONTRIB>();
		if (CRecvParser_Item.IsError(Ans.Header))
			return true;

		Global.GuildMgr.ContribState[Ans.ContribType] = Ans.Count;
		if (Global.HERO != null)
		{
			CGuildMember Me = Global.GuildMgr.GetGuildMember(Global.HERO.ObjectIdentity.m_Idx);
			if (Me != null)
				Me.Contribution = Ans.Contribution;
		}
		SetGuildExp(Ans.GuildLev, Ans.GuildExp);

		POINT_INFO[] Points = CRecvParser_Item.ReadArray<POINT_INFO>(reader, Ans.PointNum);
		CRecvParser_Item.ApplyPointInfo(Points);
		if (Points != null)
		{
			for (int i = 0; i < Points.Length; ++i)
			{
				CHeroMenuWindow HeroMenu = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.WINDOW_HERO_MENU);
				if (HeroMenu != null && HeroMenu.IsActive())
					HeroMenu.UpdatePoint((EPOINT_TYPE)Points[i].Type);
			}
		}
		return true;
	}

	/// <summary>A member's contribution changed.</summary>
	public bool SynGuildMemberContrib(CBuffer PacketBuff)
	{
		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		SYN_GUILDMEMBERCONTRIB Syn = reader.Read<SYN_GUILDMEMBERCONTRIB>();
		if (CRecvParser_Item.IsError(Syn.Header))
			return true;

		CGuildMember Member = Global.GuildMgr.GetGuildMember(Syn.CharacterIdx);
		if (Member != null)
			Member.Contribution = Syn.Contribution;
		return true;
	}

	/// <summary>The guild's level and exp (a level up is announced in the guild chat and as headline).</summary>
	static void SetGuildExp(ushort Lev, ulong Exp)
	{
		bool bLevelUp = Global.GuildMgr.IsGuild && Lev > Global.GuildMgr.Lev && Global.GuildMgr.Lev != 0;
		Global.GuildMgr.Lev = Lev;
		Global.GuildMgr.Exp = Exp;
		EditGuildInfo(g => { g.Lev = Lev; g.Exp = Exp; return g; });
		if (bLevelUp)
		{
			string Msg = string.Format(IGlobal.DataMgr.GetInterFaceText(TEXT_GUILD_LEVELUP), Lev);
			Global.NoticeMgr.AddMsgHeadLine(Msg);
			GuildChatNotice(Msg);
		}
	}

	/// <summary>The guild's level and exp changed.</summary>
	public bool SynGuildExp(CBuffer PacketBuff)
	{
		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		SYN_GUILDEXP Syn = reader.Read<SYN_GUILDEXP>();
		if (CRecvParser_Item.IsError(Syn.Header))
			return true;

		SetGuildExp(Syn.Lev, Syn.Exp);
		return true;
	}

	/// <summary>The guild's rank changed.</summary>
	public bool SynGuildRanking(CBuffer PacketBuff)
	{
		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		SYN_GUILDRANKING Syn = reader.Read<SYN_GUILDRANKING>();
		if (CRecvParser_Item.IsError(Syn.Header))
			return true;

		Global.GuildMgr.Ranking = Syn.Ranking;
		return true;
	}

	//==================================================================================
	// skills, shop, recruiting, notice, chat
	//==================================================================================
	/// <summary>The hero learned a guild skill for the guild; its price is paid.</summary>
	public bool AnsInsertGuildSkill(CBuffer PacketBuff)
	{
		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_INSERTGUILDSKILL Ans = reader.Read<ANS_INSERTGUILDSKILL>();
		if (CRecvParser_Item.IsError(Ans.Header))
			return true;

		Global.GuildMgr.SkillList[Ans.SkillId] = Ans.Lev;
		CRecvParser_Item.ApplyPointInfo(CRecvParser_Item.ReadArray<POINT_INFO>(reader, Ans.PointNum));
		RedrawGuildPoint();
		return true;
	}

	/// <summary>A guild skill is learned for the guild by a member: the guild has it at its level.</summary>
	public bool SynInsertGuildSkill(CBuffer PacketBuff)
	{
		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		SYN_INSERTGUILDSKILL Syn = reader.Read<SYN_INSERTGUILDSKILL>();
		if (CRecvParser_Item.IsError(Syn.Header))
			return true;

		Global.GuildMgr.SkillList[Syn.SkillId] = Syn.Lev;
		return true;
	}

	/// <summary>The guild shop.</summary>
	public bool AnsGuildShopItemList(CBuffer PacketBuff)
	{
		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_GUILDSHOPITEMLIST Ans = reader.Read<ANS_GUILDSHOPITEMLIST>();
		if (CRecvParser_Item.IsError(Ans.Header))
			return true;

		Global.GuildMgr.ShopItemList.Clear();
		GUILDSHOPITEM_INFO[] Items = CRecvParser_Item.ReadArray<GUILDSHOPITEM_INFO>(reader, Ans.ItemNum);
		if (Items != null)
			Global.GuildMgr.ShopItemList.AddRange(Items);
		return true;
	}

	/// <summary>Whether the guild recruits and its recruiting message.</summary>
	public bool AnsGuildRecruitInfo(CBuffer PacketBuff)
	{
		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_GUILDRECRUITINFO Ans = reader.Read<ANS_GUILDRECRUITINFO>();
		if (CRecvParser_Item.IsError(Ans.Header))
			return true;

		EditGuildInfo(g => { g.bRecruit = Ans.bRecruit; g.szRecruitMsg = Ans.szRecruitMsg; return g; });
		return true;
	}

	/// <summary>Recruiting was switched on or off.</summary>
	public bool SynSetGuildRecruit(CBuffer PacketBuff)
	{
		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		SYN_SETGUILDRECRUIT Syn = reader.Read<SYN_SETGUILDRECRUIT>();
		if (CRecvParser_Item.IsError(Syn.Header))
			return true;

		EditGuildInfo(g => { g.bRecruit = Syn.bRecruit; return g; });
		return true;
	}

	/// <summary>The recruiting message changed.</summary>
	public bool SynSetGuildRecruitmsg(CBuffer PacketBuff)
	{
		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		SYN_SETGUILDRECRUITMSG Syn = reader.Read<SYN_SETGUILDRECRUITMSG>();
		if (CRecvParser_Item.IsError(Syn.Header))
			return true;

		EditGuildInfo(g => { g.szRecruitMsg = Syn.szRecruitMsg; return g; });
		return true;
	}

	/// <summary>The guild notice changed: it is kept and shown in the guild chat.</summary>
	public bool SynSetGuildNotice(CBuffer PacketBuff)
	{
		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		SYN_SETGUILDNOTICE Syn = reader.Read<SYN_SETGUILDNOTICE>();
		if (CRecvParser_Item.IsError(Syn.Header))
			return true;

		EditGuildInfo(g => { g.szNotice = Syn.szNotice; return g; });
		if (string.IsNullOrEmpty(Syn.szNotice) == false)
			GuildChatNotice(Syn.szNotice);
		return true;
	}

	/// <summary>The guild chat the server kept, into the guild tab of the chat.</summary>
	public bool AnsGuildChatList(CBuffer PacketBuff)
	{
		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_GUILDCHATLIST Ans = reader.Read<ANS_GUILDCHATLIST>();
		if (CRecvParser_Item.IsError(Ans.Header))
			return true;

		GUILDCHAT_INFO[] Lines = CRecvParser_Item.ReadArray<GUILDCHAT_INFO>(reader, Ans.ChatNum);
		if (Lines != null)
		{
			for (int i = 0; i < Lines.Length; ++i)
				Global.ChatMgr.AddChat(EChatTab.EChatTab_Guild, Lines[i].szName, Lines[i].szMsg);
		}
		return true;
	}

	//==================================================================================
	// guild boss
	//==================================================================================
	/// <summary>The guild bosses of this period and whose reward the guild got.</summary>
	public bool AnsGuildBossList(CBuffer PacketBuff)
	{
		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_GUILDBOSSLIST Ans = reader.Read<ANS_GUILDBOSSLIST>();
		if (CRecvParser_Item.IsError(Ans.Header))
			return true;

		Global.GuildMgr.BossRewardRecv.Clear();
		GUILDBOSS_INFO[] Bosses = CRecvParser_Item.ReadArray<GUILDBOSS_INFO>(reader, Ans.BossNum);
		if (Bosses != null)
		{
			for (int i = 0; i < Bosses.Length; ++i)
				Global.GuildMgr.BossRewardRecv[Bosses[i].MonsterId] = Bosses[i].bRewardRecv != 0;
		}
		RedrawGuild();
		return true;
	}

	/// <summary>The hero recalled a guild boss: its price is paid and the boss screen closes for the fight.</summary>
	public bool AnsRecallGuildBoss(CBuffer PacketBuff)
	{
		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_RECALLGUILDBOSS Ans = reader.Read<ANS_RECALLGUILDBOSS>();
		if (CRecvParser_Item.IsError(Ans.Header))
			return true;

		CRecvParser_Item.ApplyPointInfo(CRecvParser_Item.ReadArray<POINT_INFO>(reader, Ans.PointNum));
		RedrawGuildPoint();

		CHeroMenuWindow HeroMenu = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.WINDOW_HERO_MENU);
		if (HeroMenu != null && HeroMenu.IsActive())
			HeroMenu.SetActiveWindow(false);
		return true;
	}

	/// <summary>A member recalled a guild boss: announced as headline and in the guild chat.</summary>
	public bool SynRecallGuildBoss(CBuffer PacketBuff)
	{
		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		SYN_RECALLGUILDBOSS Syn = reader.Read<SYN_RECALLGUILDBOSS>();
		if (CRecvParser_Item.IsError(Syn.Header))
			return true;

		string BossName = string.Empty;
		SMonsterDEF? Def = IGlobal.DataMgr.GetMonsterDef(Syn.MonsterId);
		if (Def.HasValue)
			BossName = IGlobal.DataMgr.GetNameText(Def.Value.NameId);
		string Msg = string.Format(IGlobal.DataMgr.GetInterFaceText(TEXT_GUILD_BOSS_RECALL), Syn.szName, BossName);
		Global.NoticeMgr.AddMsgHeadLine(Msg);
		GuildChatNotice(Msg);
		return true;
	}

	/// <summary>The recall effect plays where the boss appears.</summary>
	public bool SynGuildBossRecallEffect(CBuffer PacketBuff)
	{
		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		SYN_GUILDBOSSRECALLEFFECT Syn = reader.Read<SYN_GUILDBOSSRECALLEFFECT>();
		if (CRecvParser_Item.IsError(Syn.Header))
			return true;

		Global.EffectMgr.CreateEffect(Syn.EffectId, new Vector3(Syn.PosX, 0f, Syn.PosY), null);
		return true;
	}

	/// <summary>A guild boss was beaten: its reward is marked received, put into inventory and purse and shown in a reward box.</summary>
	public bool SynGuildBossReward(CBuffer PacketBuff)
	{
		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		SYN_GUILDBOSSREWARD Syn = reader.Read<SYN_GUILDBOSSREWARD>();
		if (CRecvParser_Item.IsError(Syn.Header))
			return true;

		Global.GuildMgr.BossRewardRecv[Syn.MonsterId] = true;
		CMsgItemBoxDataMake Reward = CRecvParser_Quest.ReadReward(reader, Syn.ItemNum, Syn.PointNum, Syn.BootyNum);
		RedrawGuildPoint();
		RedrawGuild();

		List<SMsgItemBoxData> RewardList = Reward.Get();
		if (RewardList != null && RewardList.Count > 0)
			Global.WindowMgr.CreateMsgItemBox(IGlobal.DataMgr.GetInterFaceText(TEXT_GUILD_BOSS_REWARD), null, RewardList);
		return true;
	}
}
