using UnityEngine;
using System;
using System.Collections.Generic;
using NetWork.Tcp;
using PacketDef;
using PacketDataDef;

/// <summary>
/// Receive handlers of the mail (post) commands. The mail box lives in Global.MailMgr, which the
/// mail box page of the hero menu shows; attachments taken from a mail come into the inventory,
/// the currencies and the booty like any other gain.
/// </summary>
public class CRecvParser_Mail
{
	CRecvParser m_Parser;

	public CRecvParser_Mail() { }

	public void Initialize(CRecvParser Parser)
	{
		m_Parser = Parser;
	}

	/// <summary>The whole mail box.</summary>
	public bool AnsPostList(CBuffer PacketBuff)
	{
		Global.WindowMgr.WaitingWindow.Stop();

		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_POSTLIST Ans = reader.Read<ANS_POSTLIST>();
		if (CRecvParser_Item.IsError(Ans.Header))
			return true;

		POST_INFO[] Posts = CRecvParser_Item.ReadArray<POST_INFO>(reader, Ans.PostNum);
		Global.MailMgr.SetMailList(Posts);
		return true;
	}

	/// <summary>An opened mail: its text and attachments; it counts as read now.</summary>
	public bool AnsPostInfo(CBuffer PacketBuff)
	{
		Global.WindowMgr.WaitingWindow.Stop();

		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_POSTINFO Ans = reader.Read<ANS_POSTINFO>();
		if (CRecvParser_Item.IsError(Ans.Header))
			return true;

		ITEM_INFO[] Items = CRecvParser_Item.ReadArray<ITEM_INFO>(reader, Ans.ItemNum);
		POINT_INFO[] Points = CRecvParser_Item.ReadArray<POINT_INFO>(reader, Ans.PointNum);
		BOOTY_INFO[] Booty = CRecvParser_Item.ReadArray<BOOTY_INFO>(reader, Ans.BootyNum);

		Global.MailMgr.SetMailInfo(Ans.PostInfo, Ans.szContents, Items, Points, Booty);
		return true;
	}

	/// <summary>The attachments of a mail were taken: they come in and the mail is emptied.</summary>
	public bool AnsGetPostItem(CBuffer PacketBuff)
	{
		Global.WindowMgr.WaitingWindow.Stop();

		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_GETPOSTITEM Ans = reader.Read<ANS_GETPOSTITEM>();
		if (CRecvParser_Item.IsError(Ans.Header))
			return true;

		ITEM_INFO[] Items = CRecvParser_Item.ReadArray<ITEM_INFO>(reader, Ans.ItemNum);
		POINT_INFO[] Points = CRecvParser_Item.ReadArray<POINT_INFO>(reader, Ans.PointNum);
		BOOTY_INFO[] Booty = CRecvParser_Item.ReadArray<BOOTY_INFO>(reader, Ans.BootyNum);

		Global.ItemMgr.Net_GetBoxItem(Items, Points, Booty, true, true, false);
		Global.MailMgr.RecvMailItem(Ans.Idx);
		return true;
	}

	/// <summary>A mail was deleted.</summary>
	public bool AnsDeletePost(CBuffer PacketBuff)
	{
		Global.WindowMgr.WaitingWindow.Stop();

		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_DELETEPOST Ans = reader.Read<ANS_DELETEPOST>();
		if (CRecvParser_Item.IsError(Ans.Header))
			return true;

		Global.MailMgr.DeleteMail(Ans.Idx);
		return true;
	}

	/// <summary>The mail box was emptied of read mails: what is left replaces the list.</summary>
	public bool AnsClearPostList(CBuffer PacketBuff)
	{
		Global.WindowMgr.WaitingWindow.Stop();

		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_CLEARPOSTLIST Ans = reader.Read<ANS_CLEARPOSTLIST>();
		if (CRecvParser_Item.IsError(Ans.Header))
			return true;

		POST_INFO[] Posts = CRecvParser_Item.ReadArray<POST_INFO>(reader, Ans.PostNum);
		Global.MailMgr.SetMailList(Posts);
		return true;
	}

	/// <summary>A new mail arrived: it goes on top of the box, the mail badge lights and a mail alarm (it opens the mail box) waits.</summary>
	public bool AnsAddPost(CBuffer PacketBuff)
	{
		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_ADDPOST Ans = reader.Read<ANS_ADDPOST>();
		if (CRecvParser_Item.IsError(Ans.Header))
			return true;

		Global.MailMgr.AddMail(Ans.PostInfo);
		Global.NoticeMgr.AddNoticeAlarm(ENoticeAlarmType.MAIL, ENoticeAlarmSubType.MAIL_MAIL, string.Format("{0}: {1}", Ans.PostInfo.szSender, Ans.PostInfo.szTitle), null);
		return true;
	}

	/// <summary>How many mails wait unread: the mail badge follows.</summary>
	public bool AnsPostCount(CBuffer PacketBuff)
	{
		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_POSTCOUNT Ans = reader.Read<ANS_POSTCOUNT>();
		if (CRecvParser_Item.IsError(Ans.Header))
			return true;

		Global.MailMgr.SetNewCount(Ans.NewPostCount);
		return true;
	}
}
