using System.Collections.Generic;

/// <summary>
/// The chat of the session: the received lines per tab (the whole log is the All tab) and the
/// bookmark list of characters the hero whispered to, offered again by the chat window.
/// </summary>
public class CChatManager
{
    public struct SChatLine
    {
        public EChatTab Tab;
        public string Name;
        public string Message;
    }

    /// <summary>Lines kept per session; older lines are dropped first.</summary>
    public const int MaxChatLine = 100;
    /// <summary>Names kept in the whisper bookmark list.</summary>
    public const int MaxBookmarkUser = 10;

    List<SChatLine> m_ChatList = new List<SChatLine>();
    List<string> m_BookmarkUserList = new List<string>();

    /// <summary>Starts a new session: the chat log is emptied.</summary>
    public void Init()
    {
        m_ChatList.Clear();
    }

    /// <summary>Adds a received line and refreshes the chat window.</summary>
    public void AddChat(EChatTab Tab, string Name, string Message)
    {
        SChatLine line;
        line.Tab = Tab;
        line.Name = Name;
        line.Message = Message;
        m_ChatList.Add(line);
        if (m_ChatList.Count > MaxChatLine)
            m_ChatList.RemoveAt(0);

        CChatWindow win = Global.WindowMgr.GetActiveWindow<CChatWindow>(EWINDOW_ID.const_eWindow_Chat);
        if (win != null)
            win.UpdateChat();
    }

    /// <summary>The lines of a tab, oldest first; the All tab has every line.</summary>
    public List<SChatLine> GetChatList(EChatTab Tab)
    {
        if (Tab == EChatTab.EChatTab_All)
            return new List<SChatLine>(m_ChatList);
        return m_ChatList.FindAll(l => l.Tab == Tab);
    }

    /// <summary>Puts a whisper target at the head of the bookmark list.</summary>
    public void AddBookmarkUser(string Name)
    {
        if (string.IsNullOrEmpty(Name))
            return;
        m_BookmarkUserList.Remove(Name);
        m_BookmarkUserList.Insert(0, Name);
        if (m_BookmarkUserList.Count > MaxBookmarkUser)
            m_BookmarkUserList.RemoveAt(m_BookmarkUserList.Count - 1);
    }

    public void DeleteBookmarkUserList()
    {
        m_BookmarkUserList.Clear();
    }
}
