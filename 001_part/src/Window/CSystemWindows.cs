using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;

/// <summary>
/// The web page window (notices, patch notes, help, payment pages). There is no embedded browser:
/// Init fetches the page and shows its text; the address stays on the window. Closing the
/// pre-login notice (PATCH_INFO) lets the login screen go on.
/// </summary>
public class CWebNoticeWindow : CWindow
{
    public UILabel m_TitleLabel;
    public UILabel m_TextLabel;
    public UILabel m_UrlLabel;
    public GameObject m_WebView;
    public GameObject m_CloseBtn;

    EWEB_TYPE m_WebType = EWEB_TYPE.NOTICE;
    string m_Url = string.Empty;
    bool m_bPushed = false;
    bool m_bFinished = true;

    public EWEB_TYPE WebType
    {
        get { return m_WebType; }
    }

    public string Url
    {
        get { return m_Url; }
    }

    public void Init(EWEB_TYPE Type, string Title, string Url)
    {
        m_WebType = Type;
        m_Url = Url ?? string.Empty;
        m_bFinished = false;
        if (m_TitleLabel != null)
            m_TitleLabel.text = Title ?? string.Empty;
        if (m_UrlLabel != null)
            m_UrlLabel.text = m_Url;
        if (m_TextLabel != null)
            m_TextLabel.text = string.Empty;
        // The patch page runs during the download and has no close button.
        GlobalUtill.GameObjectActive(m_CloseBtn, Type != EWEB_TYPE.PATCH_UPDATE);

        SetActiveWindow(true);
        ShowWebView();
        if (m_bPushed == false && Type != EWEB_TYPE.PATCH_UPDATE)
        {
            m_bPushed = true;
            Global.WindowMgr.AddDisplayPopup(EWINDOW_ID.ID_NOTICE_WINDOW, this);
        }
        StopAllCoroutines();
        if (m_Url.Length > 0)
            StartCoroutine(Co_Load(m_Url));
    }

    IEnumerator Co_Load(string Url)
    {
        UnityEngine.Networking.UnityWebRequest req = UnityEngine.Networking.UnityWebRequest.Get(Url);
        yield return req.SendWebRequest();
        if (m_TextLabel == null)
            yield break;
        if (req.isNetworkError || req.isHttpError)
            m_TextLabel.text = req.error ?? string.Empty;
        else
            m_TextLabel.text = PageText(req.downloadHandler.text);
    }

    /// <summary>The readable text of an HTML page: tags dropped, entities and white space tidied.</summary>
    public static string PageText(string Html)
    {
        if (string.IsNullOrEmpty(Html))
            return string.Empty;
        string text = Regex.Replace(Html, @"<(script|style)[^>]*>.*?</\1>", " ", RegexOptions.Singleline | RegexOptions.IgnoreCase);
        text = Regex.Replace(text, @"<br\s*/?>|</p>|</div>|</li>|</h\d>", "\n", RegexOptions.IgnoreCase);
        text = Regex.Replace(text, "<[^>]+>", string.Empty);
        text = System.Net.WebUtility.HtmlDecode(text);
        text = Regex.Replace(text, @"[ \t\r]+", " ");
        text = Regex.Replace(text, @"\n\s*\n+", "\n");
        return text.Trim();
    }

    /// <summary>Shows the page part again (after a box covered it).</summary>
    public void ShowWebView()
    {
        SetVisibility(true);
    }

    public void SetVisibility(bool bVisible)
    {
        GlobalUtill.GameObjectActive(m_WebView, bVisible);
    }

    /// <summary>
    /// Closes the page. bClose also hides the window and ends the page (a pre-login notice then
    /// lets the login go on); without it the window stays for ShowWebView.
    /// </summary>
    public void CloseWebView(bool bClose = true)
    {
        StopAllCoroutines();
        SetVisibility(false);
        if (m_bPushed)
        {
            m_bPushed = false;
            Global.WindowMgr.PopDisplayStack(false, EWINDOW_ID.ID_NOTICE_WINDOW);
        }
        if (bClose == false)
            return;
        SetActiveWindow(false);
        FinishPage();
    }

    /// <summary>The page was closed for good: the pre-login notice hands over to the login screen.</summary>
    void FinishPage()
    {
        if (m_bFinished)
            return;
        m_bFinished = true;
        if (m_WebType == EWEB_TYPE.PATCH_INFO && Global.WindowMgr.LoginWindow != null)
            Global.WindowMgr.LoginWindow.EnableLoginGUI();
    }

    public override void OnActive(bool bActive)
    {
        base.OnActive(bActive);
        // The back key destroys the window through the display stack: that ends the page too.
        if (bActive == false && bDestroy)
        {
            m_bPushed = false;
            FinishPage();
        }
    }

    public void OnCloseBtn()
    {
        CloseWebView(true);
    }

    public override bool AndroidBackBtn()
    {
        if (m_WebType == EWEB_TYPE.PATCH_UPDATE)
            return false;
        CloseWebView(true);
        return true;
    }
}

/// <summary>
/// The system menu of the field (back key with nothing open): options, quick battle mode, screen
/// shot mode, back to character select, quit.
/// </summary>
public class CSystemMenuWindow : CWindow
{
    /// <summary>Quick battle mode: the left quest and party panels are hidden.</summary>
    public static bool s_bQuickBattleMode = false;

    public GameObject m_QuickBattleOn;

    /// <summary>Turns quick battle mode on or off and shows or hides the left panels with it.</summary>
    public static void SetOnOffQuickBattleUIMode()
    {
        s_bQuickBattleMode = !s_bQuickBattleMode;
        if (s_bQuickBattleMode)
        {
            Global.WindowMgr.HideWindow(EWINDOW_ID.WINDOW_LEFT_QUEST);
            Global.WindowMgr.HideWindow(EWINDOW_ID.WINDOW_LEFTPARTY);
        }
        else
        {
            Global.WindowMgr.ShowWindow(EWINDOW_ID.WINDOW_LEFT_QUEST, true);
            Global.WindowMgr.ShowWindow(EWINDOW_ID.WINDOW_LEFTPARTY, true);
        }
        CSystemMenuWindow win = Global.WindowMgr.GetActiveWindow<CSystemMenuWindow>(EWINDOW_ID.ID_SYSTEMMENU_WINDOW);
        if (win != null)
            GlobalUtill.GameObjectActive(win.m_QuickBattleOn, s_bQuickBattleMode);
    }

    public override void OnActive(bool bActive)
    {
        base.OnActive(bActive);
        if (bActive)
        {
            GlobalUtill.GameObjectActive(m_QuickBattleOn, s_bQuickBattleMode);
            Global.WindowMgr.AddDisplayWindow(EWINDOW_ID.ID_SYSTEMMENU_WINDOW, this);
        }
    }

    void Close()
    {
        Global.WindowMgr.PopDisplayStack(false, EWINDOW_ID.ID_SYSTEMMENU_WINDOW);
        Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.ID_SYSTEMMENU_WINDOW);
    }

    public void OnCloseBtn()
    {
        Close();
    }

    public void OnGameOptionBtn()
    {
        Close();
        CHeroMenuWindow menu = Global.WindowMgr.GetDynamicWindow<CHeroMenuWindow>(EWINDOW_ID.WINDOW_HERO_MENU);
        if (menu != null)
            menu.ShowGameOption(EWINDOW_SELECT.None);
    }

    public void OnQuickBattleBtn()
    {
        Close();
        SetOnOffQuickBattleUIMode();
    }

    /// <summary>Screen shot mode: the HUD goes away until the back key brings it back.</summary>
    public void OnScreenShotBtn()
    {
        Close();
        Global.WindowMgr.SetScreenShotMode(1);
        Global.WindowMgr.HideBaseWindow();
    }

    public void OnCharacterSelectBtn()
    {
        Close();
        Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(9101), EMSG_BOX_STYLE.EMSG_BOX_STYLE_YESNO, null, (bool b) =>
        {
            if (b)
                Global.GameMgr.ExitSelect();
        });
    }

    public void OnExitBtn()
    {
        Close();
        Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(103), EMSG_BOX_STYLE.EMSG_BOX_STYLE_YESNO, null, (bool b) =>
        {
            if (b)
                Global.GameMgr.AppliactionQuit();
        });
    }

    public override bool AndroidBackBtn()
    {
        Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.ID_SYSTEMMENU_WINDOW);
        return true;
    }
}

/// <summary>
/// The headline bar of system messages: each message is shown for m_ShowTime seconds in turn,
/// then the bar hides.
/// </summary>
public class CSystemMsgWindow : CWindow
{
    public UILabel m_MsgLabel;
    public float m_ShowTime = 4f;
    public int m_MaxQueue = 10;

    readonly Queue<string> m_Queue = new Queue<string>();
    bool m_bShowing = false;

    public void AddMsgHeadLine(string Msg)
    {
        if (string.IsNullOrEmpty(Msg))
            return;
        if (m_Queue.Count >= m_MaxQueue)
            m_Queue.Dequeue();
        m_Queue.Enqueue(Msg);
        if (m_bShowing == false && gameObject.activeInHierarchy)
            StartCoroutine(Co_Show());
    }

    IEnumerator Co_Show()
    {
        m_bShowing = true;
        while (m_Queue.Count > 0)
        {
            if (m_MsgLabel != null)
                m_MsgLabel.text = m_Queue.Dequeue();
            yield return new WaitForSeconds(m_ShowTime);
        }
        m_bShowing = false;
        if (m_MsgLabel != null)
            m_MsgLabel.text = string.Empty;
        SetActiveWindow(false);
    }

    public override void OnActive(bool bActive)
    {
        base.OnActive(bActive);
        if (bActive && m_bShowing == false && m_Queue.Count > 0)
            StartCoroutine(Co_Show());
        if (bActive == false)
            m_bShowing = false;
    }

    /// <summary>Drops every waiting message (leaving the game).</summary>
    public void Clear()
    {
        m_Queue.Clear();
        StopAllCoroutines();
        m_bShowing = false;
        if (m_MsgLabel != null)
            m_MsgLabel.text = string.Empty;
    }
}

/// <summary>The kinds of point notices besides the points of EPOINT_TYPE.</summary>
public enum EPointNoticType
{
    r_EXP = 0,      // experience got
}

/// <summary>
/// The right-side notices of the field: items, booties, points and experience got, and short
/// messages with an icon. Each line stays m_LifeTime seconds; at most m_MaxLine are shown.
/// Items and booties are pushed first and shown by Pop (several pushes, one pop).
/// </summary>
public class CNoticeWindow : CWindow
{
    public UILabel m_NoticeLabel;
    public int m_MaxLine = 5;
    public float m_LifeTime = 3f;

    struct SLine
    {
        public string Text;
        public float EndTime;
    }

    readonly List<SLine> m_Lines = new List<SLine>();
    readonly List<string> m_ItemQueue = new List<string>();
    readonly List<string> m_BootyQueue = new List<string>();

    void AddLine(string Text)
    {
        if (string.IsNullOrEmpty(Text))
            return;
        SLine line;
        line.Text = Text;
        line.EndTime = Time.time + m_LifeTime;
        m_Lines.Add(line);
        while (m_Lines.Count > m_MaxLine)
            m_Lines.RemoveAt(0);
        Refresh();
    }

    void Refresh()
    {
        if (m_NoticeLabel == null)
            return;
        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < m_Lines.Count; i++)
        {
            if (i > 0)
                sb.Append('\n');
            sb.Append(m_Lines[i].Text);
        }
        m_NoticeLabel.text = sb.ToString();
    }

    void Update()
    {
        bool bChanged = false;
        for (int i = m_Lines.Count - 1; i >= 0; i--)
        {
            if (m_Lines[i].EndTime <= Time.time)
            {
                m_Lines.RemoveAt(i);
                bChanged = true;
            }
        }
        if (bChanged)
            Refresh();
    }

    public void PushItem(SItemDEF? Def, ushort Count, ushort SlotPos)
    {
        if (Def != null)
            m_ItemQueue.Add(CPopupBox.ItemName(Def.Value.Id) + " x" + Count);
    }

    public void PopItem()
    {
        foreach (string s in m_ItemQueue)
            AddLine(s);
        m_ItemQueue.Clear();
    }

    public void PushBooty(SBootyDEF? Def, ushort Count)
    {
        if (Def != null)
            m_BootyQueue.Add(CPopupBox.BootyName(Def.Value.Id) + " x" + Count);
    }

    public void PopBooty()
    {
        foreach (string s in m_BootyQueue)
            AddLine(s);
        m_BootyQueue.Clear();
    }

    public void AddRightNotic(ushort Id, uint SpriteId, string Notic)
    {
        AddLine(Notic);
    }

    public void AddRightNotic_Quest(uint SpriteId, ushort Id, string Notic)
    {
        AddLine(Notic);
    }

    public void AddPointNotice(EPOINT_TYPE Type, long Point)
    {
        AddLine(CPopupBox.PointName(Type) + (Point >= 0 ? " +" : " ") + Point.ToString("N0"));
    }

    public void AddPointNotice(EPointNoticType Type, long Point)
    {
        AddLine("EXP +" + Point.ToString("N0"));
    }
}

/// <summary>The developer overlay (CGameManager.m_DebugWindow): frame rate and the counts of objects.</summary>
public class CDebugWindow : CWindow
{
    public UILabel m_InfoLabel;

    float m_Elapsed = 0f;
    int m_Frames = 0;

    void Update()
    {
        m_Elapsed += Time.unscaledDeltaTime;
        m_Frames++;
        if (m_Elapsed < 1f)
            return;
        float fps = m_Frames / m_Elapsed;
        m_Elapsed = 0f;
        m_Frames = 0;
        if (m_InfoLabel != null)
            m_InfoLabel.text = string.Format("FPS {0:0.0}  popups {1}", fps, Global.WindowMgr.GetPopupCount());
    }
}

/// <summary>
/// The battle field window: while its result panel shows (bShowResult), notice alarms are held
/// back (CNoticeManager.IsShowNoticeAlarms).
/// </summary>
public class CBattleWindow : CWindow
{
    public GameObject m_ResultPanel;
    public UILabel m_ResultLabel;

    public bool bShowResult { get; private set; }

    public void ShowResult(string Text)
    {
        bShowResult = true;
        GlobalUtill.GameObjectActive(m_ResultPanel, true);
        if (m_ResultLabel != null)
            m_ResultLabel.text = Text ?? string.Empty;
    }
}
