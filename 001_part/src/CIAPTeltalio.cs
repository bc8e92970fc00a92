/*
 * Opens the notice web window on a Teltalio payment page whose query carries the current hero's
 * index and name.
 */
using UnityEngine;

public class CIAPTeltalio
{
    public CIAPTeltalio() { }

    public void Open()
    {
        // Without a hero there is no index or name to send, so nothing opens.
        if (Global.HERO == null)
            return;

        CWebNoticeWindow pWindow = Global.WindowMgr.GetDynamicWindow<CWebNoticeWindow>(EWINDOW_ID.ID_NOTICE_WINDOW);
        string url = string.Format("https://www.teltalio.mobi/payment/irism/server_.php?cidx={0}&nickname={1}",
                                    Global.HERO.ObjectIdentity.m_Idx,
                                    Global.HERO.ObjectIdentity.m_Name);

        if (pWindow != null)
            pWindow.Init(EWEB_TYPE.CULTURE, "Teltalio", url);
    }
}
