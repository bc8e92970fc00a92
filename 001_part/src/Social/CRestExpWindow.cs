using UnityEngine;

/// <summary>
/// The rest-exp popup (Windows/WINDOW_RESTEXP). Its id is above the loadable ranges, so it loads
/// itself under the popup root and registers with the window manager; it sits on the display
/// stack, so the back key closes it.
/// </summary>
public class CRestExpWindow : CWindow
{
    public UILabel m_ExpLabel;
    public UILabel m_RateLabel;
    public GameObject m_RecvBtn;
    public GameObject m_OkBtn;

    ERESTEXP_UI_STATE m_State;

    /// <summary>The open popup, loaded and registered on first use.</summary>
    public static CRestExpWindow Open()
    {
        CRestExpWindow win = Global.WindowMgr.GetActiveWindow<CRestExpWindow>(EWINDOW_ID.WINDOW_RESTEXP);
        if (win == null)
        {
            if (Global.WindowMgr.PopUp_Root == null)
                return null;
            GameObject obj = IGlobal.ResMgr.LoadWindow(EWINDOW_ID.WINDOW_RESTEXP, Global.WindowMgr.PopUp_Root.m_PopUpUI) as GameObject;
            if (obj == null)
                return null;
            win = obj.GetComponent<CRestExpWindow>();
            if (win == null)
                return null;
            Global.WindowMgr.AddWindows(EWINDOW_ID.WINDOW_RESTEXP, win);
        }

        if (win.IsActive() == false)
        {
            win.SetActiveWindow(true);
            Global.WindowMgr.AddDisplayPopup(EWINDOW_ID.WINDOW_RESTEXP, win);
        }
        return win;
    }

    public void SetRestExp(ERESTEXP_UI_STATE State, ulong Exp, uint Rate)
    {
        m_State = State;
        m_ExpLabel.text = string.Format("{0:N0}", Exp);
        m_RateLabel.text = State == ERESTEXP_UI_STATE.RECV ? string.Format("{0}%", Rate) : string.Empty;
        GlobalUtill.GameObjectActive(m_RecvBtn, State == ERESTEXP_UI_STATE.RECV);
        GlobalUtill.GameObjectActive(m_OkBtn, State != ERESTEXP_UI_STATE.RECV);
    }

    public void OnRecvBtn()
    {
        if (m_State == ERESTEXP_UI_STATE.RECV)
            Global.RestExpMgr.ReqRecvRestExp();
    }

    public void OnOkBtn()
    {
        Close();
    }

    public override bool AndroidBackBtn()
    {
        Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.WINDOW_RESTEXP);
        return true;
    }

    public void Close()
    {
        Global.WindowMgr.PopDisplayStack(false, EWINDOW_ID.WINDOW_RESTEXP);
        Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.WINDOW_RESTEXP);
    }
}
