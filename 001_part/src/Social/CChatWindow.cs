using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// The chat window of the HUD (const_eWindow_Chat). Small mode shows the last lines under the
/// HUD; big mode fills the side of the screen with one tab of the chat log and the whisper input.
/// The lines come from Global.ChatMgr.
/// </summary>
public class CChatWindow : CWindow
{
    public enum ECAHTWIN_SIZE_TYPE
    {
        eCHATWIN_SIZE_SMALL = 0,    // the last lines under the HUD
        eCHATWIN_SIZE_SELECTC,      // small, with the channel selection open
        eCHATWIN_SIZE_BIG,          // the full chat with tabs
    }

    /// <summary>Lines shown in small mode.</summary>
    const int SmallLineCount = 3;

    public GameObject m_Small;
    public UITweener m_SmallBackTween;
    public UILabel m_SmallChatLabel;
    public GameObject m_Big;
    public UILabel m_BigChatLabel;
    public UIToggle[] m_TabToggle;      // indexed by EChatTab
    public UILabel m_WhisperNameLabel;
    public UIInput m_ChatInput;

    ECAHTWIN_SIZE_TYPE m_WinType = ECAHTWIN_SIZE_TYPE.eCHATWIN_SIZE_SMALL;
    EChatTab m_CurTab = EChatTab.EChatTab_All;
    string m_WhisperName = string.Empty;
    StringBuilder SB = new StringBuilder();

    public ECAHTWIN_SIZE_TYPE WinType { get { return m_WinType; } }
    public EChatTab CurTab { get { return m_CurTab; } }

    protected override void InitWindow()
    {
        base.InitWindow();
        SetChatWin(ECAHTWIN_SIZE_TYPE.eCHATWIN_SIZE_SMALL);
    }

    public override void OnActive(bool bActive)
    {
        base.OnActive(bActive);
        if (bActive)
            UpdateChat();
        else
            Close();
    }

    /// <summary>
    /// Switches between the small and the big chat. The big chat is on the back-button history,
    /// so the back key closes it first (PopDisplayStack calls AndroidBackBtn for EWINDOW_18).
    /// </summary>
    public void SetChatWin(ECAHTWIN_SIZE_TYPE Type)
    {
        bool big = Type == ECAHTWIN_SIZE_TYPE.eCHATWIN_SIZE_BIG;
        if (big != (m_WinType == ECAHTWIN_SIZE_TYPE.eCHATWIN_SIZE_BIG))
        {
            if (big)
                Global.WindowMgr.AddDisplayPopup(EWINDOW_ID.const_eWindow_Chat, this);
            else
                Global.WindowMgr.RemoveDisplayPopup(this);
        }
        m_WinType = Type;
        GlobalUtill.GameObjectActive(m_Small, !big);
        GlobalUtill.GameObjectActive(m_Big, big);
        UpdateChat();
    }

    /// <summary>
    /// Opens the big chat on a tab. bWhisper keeps the whisper target so the next line goes to
    /// it; otherwise a tab change forgets the target.
    /// </summary>
    public void SetBigMode(EChatTab Tab, bool bWhisper = false)
    {
        if (m_WinType != ECAHTWIN_SIZE_TYPE.eCHATWIN_SIZE_BIG)
            SetChatWin(ECAHTWIN_SIZE_TYPE.eCHATWIN_SIZE_BIG);

        m_CurTab = Tab;
        if (bWhisper == false && Tab != EChatTab.EChatTab_Whisper)
            SetWhisperInput(string.Empty);

        if (m_TabToggle != null)
        {
            for (int i = 0; i < m_TabToggle.Length; ++i)
            {
                if (m_TabToggle[i] != null)
                    m_TabToggle[i].value = (i == (int)Tab);
            }
        }
        UpdateChat();
    }

    /// <summary>The small chat's switch: the big chat opens on the tab shown last.</summary>
    public void OnBigChat()
    {
        SetBigMode(m_CurTab, true);
    }

    /// <summary>A tab toggle switched on: the big chat shows that tab.</summary>
    public void OnTab()
    {
        if (UIToggle.current == null || UIToggle.current.value == false)
            return;
        int Tab = System.Array.IndexOf(m_TabToggle, UIToggle.current);
        if (Tab >= 0 && (EChatTab)Tab != m_CurTab)
            SetBigMode((EChatTab)Tab);
    }

    /// <summary>
    /// Sends the typed line (the input's submit and the send button): in big mode to the chat of
    /// the tab (a whisper to the whisper target), in small mode to the characters around.
    /// </summary>
    public void OnChatSubmit()
    {
        if (m_ChatInput == null || m_ChatInput.value.Trim().Length == 0)
            return;
        PacketDef.ECHAT_TYPE Type = PacketDef.ECHAT_TYPE.NORMAL;
        if (m_WinType == ECAHTWIN_SIZE_TYPE.eCHATWIN_SIZE_BIG)
        {
            switch (m_CurTab)
            {
                case EChatTab.EChatTab_Party: Type = PacketDef.ECHAT_TYPE.PARTY; break;
                case EChatTab.EChatTab_Guild: Type = PacketDef.ECHAT_TYPE.GUILD; break;
                case EChatTab.EChatTab_Whisper: Type = PacketDef.ECHAT_TYPE.WHISPER; break;
            }
        }
        Global.NetworkMgr.ReqChattingMsg((byte)Type, Type == PacketDef.ECHAT_TYPE.WHISPER ? m_WhisperName : string.Empty, m_ChatInput.value);
        m_ChatInput.value = string.Empty;
    }

    /// <summary>Sets the character the next line is whispered to, and bookmarks it.</summary>
    public void SetWhisperInput(string Name)
    {
        m_WhisperName = Name ?? string.Empty;
        if (m_WhisperNameLabel != null)
            m_WhisperNameLabel.text = m_WhisperName;
        if (m_WhisperName.Length > 0)
            Global.ChatMgr.AddBookmarkUser(m_WhisperName);
    }

    /// <summary>Back to the small chat (when the HUD hides or the system menus open).</summary>
    public void Close()
    {
        if (m_WinType != ECAHTWIN_SIZE_TYPE.eCHATWIN_SIZE_SMALL)
            SetChatWin(ECAHTWIN_SIZE_TYPE.eCHATWIN_SIZE_SMALL);
    }

    public override bool AndroidBackBtn()
    {
        if (m_WinType == ECAHTWIN_SIZE_TYPE.eCHATWIN_SIZE_BIG)
        {
            Close();
            return true;
        }
        return false;
    }

    /// <summary>Shows the chat log: the current tab in big mode, the last lines of all in small mode.</summary>
    public void UpdateChat()
    {
        bool big = m_WinType == ECAHTWIN_SIZE_TYPE.eCHATWIN_SIZE_BIG;
        List<CChatManager.SChatLine> lines = Global.ChatMgr.GetChatList(big ? m_CurTab : EChatTab.EChatTab_All);
        int first = big ? 0 : Mathf.Max(0, lines.Count - SmallLineCount);

        SB.Clear();
        for (int i = first; i < lines.Count; ++i)
        {
            if (SB.Length > 0)
                SB.Append('\n');
            if (string.IsNullOrEmpty(lines[i].Name))
                SB.Append(lines[i].Message);
            else
                SB.AppendFormat("[{0}] {1}", lines[i].Name, lines[i].Message);
        }

        UILabel label = big ? m_BigChatLabel : m_SmallChatLabel;
        if (label != null)
            label.text = SB.ToString();
    }
}
