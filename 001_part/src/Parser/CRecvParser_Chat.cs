using UnityEngine;
using System;
using System.Collections.Generic;
using NetWork.Tcp;
using PacketDef;
using PacketDataDef;

/// <summary>
/// Receive handlers of chat lines and system messages. Chat lines go to Global.ChatMgr under the
/// tab of their kind (lines of blocked characters are dropped; a received whisper also waits as a
/// whisper alarm that opens the whisper input). System messages are game texts with parameters:
/// they run as headline and are kept in the chat log (the All tab; guild messages in the guild tab).
/// </summary>
public class CRecvParser_Chat
{
	const uint TEXT_WHISPER_TO = 3275;      // "To {0}": the name a whisper the hero sent shows

	CRecvParser m_Parser;

	public CRecvParser_Chat() { }

	public void Initialize(CRecvParser Parser)
	{
		m_Parser = Parser;
	}

	static EChatTab ChatTab(byte Type)
	{
		switch ((ECHAT_TYPE)Type)
		{
			case ECHAT_TYPE.PARTY: return EChatTab.EChatTab_Party;
			case ECHAT_TYPE.GUILD: return EChatTab.EChatTab_Guild;
			case ECHAT_TYPE.WHISPER: return EChatTab.EChatTab_Whisper;
			default: return EChatTab.EChatTab_Normal;
		}
	}

	/// <summary>The game text TextId with its parameters filled in (a text without a row shows the parameters).</summary>
	static string FormatText(uint TextId, params object[] Params)
	{
		string Format = IGlobal.DataMgr.GetGameText(TextId);
		if (string.IsNullOrEmpty(Format))
			return string.Join(" ", Array.ConvertAll(Params, p => Convert.ToString(p)));
		try
		{
			return string.Format(Format, Params);
		}
		catch (FormatException)
		{
			return Format;
		}
	}

	/// <summary>A system message: headline on the field and a line in the chat log.</summary>
	static void ShowSystemMsg(EChatTab Tab, string Msg)
	{
		if (string.IsNullOrEmpty(Msg))
			return;
		Global.NoticeMgr.AddMsgHeadLine(Msg);
		Global.ChatMgr.AddChat(Tab, string.Empty, Msg);
	}

	/// <summary>
	/// A chat line (or the error of the hero's own line, e.g. a whisper to a character off line).
	/// The echo of a whisper the hero sent (bSend) names its receiver, and shows as sent to it.
	/// </summary>
	public bool AnsChattingMsg(CBuffer PacketBuff)
	{
		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_CHATTINGMSG Ans = reader.Read<ANS_CHATTINGMSG>();
		if (CRecvParser_Item.IsError(Ans.Header))
			return true;

		bool bMine = Ans.bSend != 0 || (Global.HERO != null && Global.HERO.ObjectIdentity.m_Idx == Ans.CharacterIdx);
		if (bMine == false && Global.FriendMgr.IsBlockUser(Ans.CharacterIdx))
			return true;

		EChatTab Tab = ChatTab(Ans.Type);
		Global.ChatMgr.AddChat(Tab, Ans.bSend != 0 ? string.Format(IGlobal.DataMgr.GetInterFaceText(TEXT_WHISPER_TO), Ans.szName) : Ans.szName, Ans.szMsg);

		if (Tab == EChatTab.EChatTab_Whisper && bMine == false)
		{
			Global.ChatMgr.AddBookmarkUser(Ans.szName);

			// The whisper alarm is for a hero who is not reading the whisper tab already.
			CChatWindow ChatWin = Global.WindowMgr.GetActiveWindow<CChatWindow>(EWINDOW_ID.const_eWindow_Chat);
			bool bReading = ChatWin != null && ChatWin.IsActive() && ChatWin.WinType == CChatWindow.ECAHTWIN_SIZE_TYPE.eCHATWIN_SIZE_BIG && ChatWin.CurTab == EChatTab.EChatTab_Whisper;
			if (bReading == false)
				Global.NoticeMgr.AddNoticeAlarm(ENoticeAlarmType.WHISPER, ENoticeAlarmSubType.WHISPER_MSG, string.Format("{0} : {1}", Ans.szName, Ans.szMsg), Ans.szName, 0f, true, true);
		}
		return true;
	}

	/// <summary>A system message about a character and an item (a rare item found or crafted).</summary>
	public bool SynSystemNotice(CBuffer PacketBuff)
	{
		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		SYN_SYSTEMNOTICE Syn = reader.Read<SYN_SYSTEMNOTICE>();
		if (CRecvParser_Item.IsError(Syn.Header))
			return true;

		string ItemName = string.Empty;
		SItemDEF? Def = IGlobal.DataMgr.GetItemDef(Syn.ItemId);
		if (Def.HasValue)
		{
			ItemName = IGlobal.DataMgr.GetNameText(Def.Value.NameId);
			if (Syn.Enhanced > 0)
				ItemName = string.Format("+{0} {1}", Syn.Enhanced, ItemName);
		}
		ShowSystemMsg(EChatTab.EChatTab_All, FormatText(Syn.TextId, Syn.szName, ItemName, Syn.Enhanced));
		return true;
	}

	/// <summary>A system message with free parameters.</summary>
	public bool SynSystemNoticeEx(CBuffer PacketBuff)
	{
		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		SYN_SYSTEMNOTICEEX Syn = reader.Read<SYN_SYSTEMNOTICEEX>();
		if (CRecvParser_Item.IsError(Syn.Header))
			return true;

		NOTICEPARAM_INFO[] Params = CRecvParser_Item.ReadArray<NOTICEPARAM_INFO>(reader, Syn.ParamNum);
		object[] Values = new object[Params != null ? Params.Length : 0];
		for (int i = 0; i < Values.Length; ++i)
			Values[i] = Params[i].szParam;
		ShowSystemMsg(EChatTab.EChatTab_All, FormatText(Syn.TextId, Values));
		return true;
	}

	/// <summary>A message to the hero's guild (a member did something: joined, contributed, recalled a boss...).</summary>
	public bool SynSystemGuildNotice(CBuffer PacketBuff)
	{
		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		SYN_SYSTEMGUILDNOTICE Syn = reader.Read<SYN_SYSTEMGUILDNOTICE>();
		if (CRecvParser_Item.IsError(Syn.Header))
			return true;

		if (Global.GuildMgr.IsGuild == false)
			return true;
		ShowSystemMsg(EChatTab.EChatTab_Guild, FormatText(Syn.TextId, Syn.szName, Syn.Value));
		return true;
	}

	/// <summary>An announcement of the operators, shown as written.</summary>
	public bool SynSystemNoticeMsg(CBuffer PacketBuff)
	{
		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		SYN_SYSTEMNOTICEMSG Syn = reader.Read<SYN_SYSTEMNOTICEMSG>();
		if (CRecvParser_Item.IsError(Syn.Header))
			return true;

		ShowSystemMsg(EChatTab.EChatTab_All, Syn.szMsg);
		return true;
	}
}
