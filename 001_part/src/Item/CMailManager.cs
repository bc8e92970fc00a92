using System.Collections.Generic;
using PacketDataDef;

/// <summary>
/// One mail of the hero's mail box: the header of the list (POST_INFO) and, once the mail was
/// opened, its text and the attachments it carries. It is a row of the mail box's grid.
/// </summary>
public class CMailData : IReuseCellData
{
    public int Index { get; set; }
    public POST_INFO Info;
    public string Contents;                 // null until the mail was opened (ANS_POSTINFO)
    public ITEM_INFO[] Items;
    public POINT_INFO[] Points;
    public BOOTY_INFO[] Booty;

    public ulong Idx { get { return Info.Idx; } }
    public bool IsRead { get { return Info.bRead != 0; } }
    public bool HasItem { get { return Info.bItem != 0; } }
}

/// <summary>
/// The hero's mail box (Global.MailMgr): the mails by index in the order the server lists them,
/// and the unread count that lights the mail badge (ECONTENTS_NOTICE_TYPE.POST).
/// </summary>
public class CMailManager
{
    List<CMailData> m_Mails = new List<CMailData>();
    int m_NewCount;

    public int NewCount { get { return m_NewCount; } }
    public int Count { get { return m_Mails.Count; } }
    public List<CMailData> GetMailList() { return m_Mails; }

    public void Init()
    {
        m_Mails.Clear();
        SetNewCount(0);
    }

    /// <summary>The whole mail box from the server.</summary>
    public void SetMailList(POST_INFO[] Infos)
    {
        m_Mails.Clear();
        if (Infos != null)
        {
            for (int i = 0; i < Infos.Length; ++i)
                m_Mails.Add(new CMailData { Info = Infos[i] });
        }
        UpdateNewCount();
    }

    /// <summary>A mail that just arrived goes on top.</summary>
    public void AddMail(POST_INFO Info)
    {
        int Index = m_Mails.FindIndex(x => x.Idx == Info.Idx);
        if (Index >= 0)
            m_Mails.RemoveAt(Index);
        m_Mails.Insert(0, new CMailData { Info = Info });
        UpdateNewCount();
    }

    public CMailData GetMail(ulong Idx)
    {
        return m_Mails.Find(x => x.Idx == Idx);
    }

    /// <summary>The opened mail: now read, with its text and attachments.</summary>
    public CMailData SetMailInfo(POST_INFO Info, string Contents, ITEM_INFO[] Items, POINT_INFO[] Points, BOOTY_INFO[] Booty)
    {
        CMailData Mail = GetMail(Info.Idx);
        if (Mail == null)
        {
            Mail = new CMailData();
            m_Mails.Add(Mail);
        }
        Info.bRead = 1;
        Mail.Info = Info;
        Mail.Contents = Contents;
        Mail.Items = Items;
        Mail.Points = Points;
        Mail.Booty = Booty;
        UpdateNewCount();
        return Mail;
    }

    /// <summary>The attachments of the mail were taken: it is read and carries nothing now.</summary>
    public void RecvMailItem(ulong Idx)
    {
        CMailData Mail = GetMail(Idx);
        if (Mail == null)
            return;
        Mail.Info.bRead = 1;
        Mail.Info.bItem = 0;
        Mail.Items = null;
        Mail.Points = null;
        Mail.Booty = null;
        UpdateNewCount();
    }

    public void DeleteMail(ulong Idx)
    {
        m_Mails.RemoveAll(x => x.Idx == Idx);
        UpdateNewCount();
    }

    /// <summary>The unread count the server reports (the list may not have been asked for yet).</summary>
    public void SetNewCount(int Count)
    {
        m_NewCount = Count;
        Global.ContentsMgr.SetNoticContents(ECONTENTS_NOTICE_TYPE.POST, m_NewCount > 0);
    }

    /// <summary>Recounts the mails to read (unread, or still carrying attachments) and redraws the open mail box.</summary>
    void UpdateNewCount()
    {
        int Count = 0;
        for (int i = 0; i < m_Mails.Count; ++i)
        {
            if (m_Mails[i].IsRead == false || m_Mails[i].HasItem)
                ++Count;
        }
        SetNewCount(Count);

        CMailBoxWindow Window = Global.WindowMgr.GetActiveWindow<CMailBoxWindow>(EWINDOW_ID.MAILBOX);
        if (Window != null && Window.IsActive())
            Window.UpdateMailList();
    }
}
