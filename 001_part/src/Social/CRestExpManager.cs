using UnityEngine;

/// <summary>
/// Rest exp: exp the character saved while offline (with the rate it is paid at), told by the
/// character info at login. While some is saved it waits to be received: the rest-exp popup offers
/// it, receiving asks the server (ANS_CHARACTERRESTEXP), and the popup then shows what was gained.
/// </summary>
public class CRestExpManager
{
    ulong m_RestExp = 0;
    uint m_RestExpRate = 0;

    public void SetRestExp(ulong RestExp, uint RestExpRate)
    {
        m_RestExp = RestExp;
        m_RestExpRate = RestExpRate;
    }

    public ulong GetRestExp() { return m_RestExp; }
    public uint GetRestExpRate() { return m_RestExpRate; }

    /// <summary>True while saved rest exp waits to be received.</summary>
    public bool IsWillRecv()
    {
        return m_RestExp > 0;
    }

    /// <summary>
    /// Opens the rest-exp popup: RECV offers the saved exp, RESTEXP shows the exp just received
    /// (the saved exp is then used up).
    /// </summary>
    public void ShowRestExpUI(ERESTEXP_UI_STATE State, ulong Exp, uint Rate)
    {
        if (State == ERESTEXP_UI_STATE.RESTEXP_UI_STATE_RESTEXP)
        {
            m_RestExp = 0;
            m_RestExpRate = 0;
        }

        CRestExpWindow win = CRestExpWindow.Open();
        if (win != null)
            win.SetRestExp(State, Exp, Rate);
    }

    public void HideRestExpUI()
    {
        CRestExpWindow win = Global.WindowMgr.GetActiveWindow<CRestExpWindow>(EWINDOW_ID.WINDOW_RESTEXP);
        if (win != null)
            win.Close();
    }

    /// <summary>Asks the server for the saved rest exp (the popup's receive button).</summary>
    public void ReqRecvRestExp()
    {
        if (m_RestExp == 0 || Global.NetworkMgr.IsNetLock(ENET_LOCK.ITEM))
            return;
        Global.WindowMgr.WaitingWindow.Play(true);
        Global.NetworkMgr.ReqCharacterRestExp();
    }
}
