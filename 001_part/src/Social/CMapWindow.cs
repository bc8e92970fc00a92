using UnityEngine;

/// <summary>
/// The map window of the HUD (ID_MAP_WINDOW): the name of the current field and the enlarged
/// minimap view, opened from the minimap and closed by the back key (while it is open the
/// right-top menu ignores its home button).
/// </summary>
public class CMapWindow : CWindow
{
    public UILabel m_FieldNameLabel;
    public GameObject m_MiniMapView;

    public override void OnActive(bool bActive)
    {
        base.OnActive(bActive);
        if (bActive)
            UpdateFieldName();
    }

    public void UpdateFieldName()
    {
        if (m_FieldNameLabel == null)
            return;
        SFieldDEF? def = Global.SceneMgr.CurrentDef;
        m_FieldNameLabel.text = def.HasValue ? IGlobal.DataMgr.GetNameText(def.Value.NameId) : string.Empty;
    }

    /// <summary>True while the enlarged minimap is open.</summary>
    public bool IsActiveMiniMap()
    {
        return IsActive() && m_MiniMapView != null && m_MiniMapView.activeSelf;
    }

    /// <summary>Opens the enlarged map (its button, or the revive in a war field); the back key closes it.</summary>
    public void OnBtnOpenMap()
    {
        if (IsActiveMiniMap())
            return;
        GlobalUtill.GameObjectActive(m_MiniMapView, true);
        Global.WindowMgr.AddDisplayWindow(EWINDOW_ID.ID_MAP_WINDOW, this);
    }

    /// <summary>Closes the enlarged minimap; bDestroy also removes the window (the game is cleared).</summary>
    public void Close(bool bDestroy)
    {
        if (IsActiveMiniMap())
        {
            GlobalUtill.GameObjectActive(m_MiniMapView, false);
            Global.WindowMgr.PopDisplayStack(false, EWINDOW_ID.ID_MAP_WINDOW);
        }
        if (bDestroy)
            Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.ID_MAP_WINDOW);
    }

    public override bool AndroidBackBtn()
    {
        GlobalUtill.GameObjectActive(m_MiniMapView, false);
        return true;
    }
}
