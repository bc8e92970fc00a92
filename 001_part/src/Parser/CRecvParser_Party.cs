using UnityEngine;
using System;
using System.Collections.Generic;
using NetWork.Tcp;
using PacketDef;
using PacketDataDef;

/// <summary>
/// Receive handlers of the party commands: an invitation forwarded to the hero, the answer to the
/// hero's invitation, members leaving, the member list and member rows, and the hero's team in a
/// PvP dungeon. The party lives in Global.PartyMgr; after a change the left party window is
/// redrawn and the characters in view get (or lose) the party mark on their name card.
/// </summary>
public class CRecvParser_Party
{
	// Interface texts: "{0} invites you to a party." and "{0} declined the party invitation."
	const uint TEXT_PARTY_INVITED = 3060;
	const uint TEXT_PARTY_REFUSED = 3061;

	CRecvParser m_Parser;

	public CRecvParser_Party() { }

	public void Initialize(CRecvParser Parser)
	{
		m_Parser = Parser;
	}

	/// <summary>The party marks of the characters in view follow the member list (PvP shows team marks instead).</summary>
	static void RedrawParty()
	{
		if (Global.InDungeonMgr.Pvp.IsPvp == false)
		{
			foreach (CBaseObject Obj in Global.ObjectMgr.GetObjects(EOBJECT_TYPE.OBJECT_TYPE_CHARACTER))
				Global.PartyMgr.SetPartyIcon(Obj as CCharacter, Global.PartyMgr.IsParty);
		}
		Global.PartyMgr.UIReset();
	}

	/// <summary>
	/// Another character invites the hero (MemberInfo is the inviter): a blocked character is
	/// turned down at once, otherwise the invitation waits as a party alarm whose box answers it.
	/// </summary>
	public bool ReqJoinParty(CBuffer PacketBuff)
	{
		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		REQ_JOINPARTY Req = reader.Read<REQ_JOINPARTY>();
		if (CRecvParser_Item.IsError(Req.Header))
			return true;

		if (Global.FriendMgr.IsBlockUser(Req.MemberInfo.Idx))
		{
			Global.NetworkMgr.AnsJoinParty(Req.MemberInfo, 0);
			return true;
		}

		string Text = string.Format(IGlobal.DataMgr.GetInterFaceText(TEXT_PARTY_INVITED), Req.MemberInfo.szName);
		Global.NoticeMgr.AddNoticeAlarm(ENoticeAlarmType.PARTY, ENoticeAlarmSubType.PARTY_INVITED, Text, Req.MemberInfo, 0f, true, true);
		return true;
	}

	/// <summary>
	/// The answer to a party invitation: a refusal is shown; an acceptance adds the member (the
	/// whole list follows in SYN_PARTYMEMBER).
	/// </summary>
	public bool AnsJoinParty(CBuffer PacketBuff)
	{
		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_JOINPARTY Ans = reader.Read<ANS_JOINPARTY>();
		if (CRecvParser_Item.IsError(Ans.Header))
			return true;

		if (Ans.bAccept == 0)
		{
			Global.NoticeMgr.AddPopUpNotice(string.Format(IGlobal.DataMgr.GetInterFaceText(TEXT_PARTY_REFUSED), Ans.MemberInfo.szName));
			return true;
		}

		Global.PartyMgr.InsertParty(Ans.MemberInfo);
		if (Ans.MemberInfo.bLeader != 0)
			Global.PartyMgr.SetPartyOwner(Ans.MemberInfo.Idx);
		RedrawParty();
		return true;
	}

	/// <summary>A member left or was removed (the hero: the party is over for the hero).</summary>
	public bool AnsQuitParty(CBuffer PacketBuff)
	{
		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_QUITPARTY Ans = reader.Read<ANS_QUITPARTY>();
		if (CRecvParser_Item.IsError(Ans.Header))
			return true;

		// Marks come off before the member leaves the list, the hero's own party included.
		CCharacter Character = Global.ObjectMgr.GetObjectByCharacterIdx(Ans.CharacterIdx);
		if (Character != null && Global.InDungeonMgr.Pvp.IsPvp == false)
			Global.PartyMgr.SetPartyIcon(Character, false);

		Global.PartyMgr.DeleteParty(Ans.CharacterIdx);
		RedrawParty();
		return true;
	}

	/// <summary>The whole party: the list is replaced and its leader set (no members: the party is over).</summary>
	public bool SynPartyMember(CBuffer PacketBuff)
	{
		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		SYN_PARTYMEMBER Syn = reader.Read<SYN_PARTYMEMBER>();
		if (CRecvParser_Item.IsError(Syn.Header))
			return true;

		PARTYMEMBER_INFO[] Members = CRecvParser_Item.ReadArray<PARTYMEMBER_INFO>(reader, Syn.MemberNum);
		Global.PartyMgr.ClearParty();
		if (Members != null)
		{
			for (int i = 0; i < Members.Length; ++i)
				Global.PartyMgr.InsertParty(Members[i]);
			Global.PartyMgr.SetPartyOwner(Syn.OwnerIdx);
		}
		RedrawParty();
		return true;
	}

	/// <summary>A member's row changed (hp, level, field, connection); a row with the leader flag makes its member the leader.</summary>
	public bool SynPartyMemberInfo(CBuffer PacketBuff)
	{
		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		SYN_PARTYMEMBERINFO Syn = reader.Read<SYN_PARTYMEMBERINFO>();
		if (CRecvParser_Item.IsError(Syn.Header))
			return true;

		if (Global.PartyMgr.GetParty(Syn.MemberInfo.Idx) == null)
			return true;

		Global.PartyMgr.UpdateParty(Syn.MemberInfo);
		if (Syn.MemberInfo.bLeader != 0)
			Global.PartyMgr.SetPartyOwner(Syn.MemberInfo.Idx);
		Global.PartyMgr.UIReset();
		return true;
	}

	/// <summary>The hero's team in the PvP dungeon: the members are stored and the team marks redrawn.</summary>
	public bool SynPvpTeamMember(CBuffer PacketBuff)
	{
		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		SYN_PVPTEAMMEMBER Syn = reader.Read<SYN_PVPTEAMMEMBER>();
		if (CRecvParser_Item.IsError(Syn.Header))
			return true;

		PVPTEAMMEMBER_INFO[] Members = CRecvParser_Item.ReadArray<PVPTEAMMEMBER_INFO>(reader, Syn.MemberNum);
		if (Members != null)
		{
			for (int i = 0; i < Members.Length; ++i)
				Global.InDungeonMgr.Pvp.UpdateTeamMember(Members[i]);
		}
		Global.InDungeonMgr.Pvp.UIReset();
		return true;
	}
}
