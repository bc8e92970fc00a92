using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// A window that shows textures collected from asset bundles; CWindowManager forwards the
/// bundle manager's mark-collect callback to every window implementing it.
/// </summary>
public interface IMark
{
    void MarkCollect();
}

/// <summary>Answer of a yes/no (or ok/cancel) message box: true for yes/ok.</summary>
public delegate void MsgBoxEvent(bool bResult);
/// <summary>Answer of a message box with a check box: the button pressed and the check state.</summary>
public delegate void MsgBoxCheckBoxEvent(bool bResult, bool bCheck);
/// <summary>Answer of a number box: ok pressed, the count entered, and the object the caller gave.</summary>
public delegate void NumberBoxEvent(bool bResult, UInt16 Count, object ReturnObject);
/// <summary>Answer of a booty number box: ok pressed and the count entered.</summary>
public delegate void NumberBoxBootyEvent(bool bResult, UInt16 BootyId, UInt16 Count);
/// <summary>Asked by a number box for the total price of a count, when the price is not linear.</summary>
public delegate long NumberBoxGetPrice(UInt16 Count);

/// <summary>The button layouts of CMsgBox.</summary>
public enum EMSG_BOX_STYLE
{
    EMSG_BOX_STYLE_OK = 0,          // one OK button (and the close button)
    EMSG_BOX_STYLE_YESNO,           // yes and no buttons
    EMSG_BOX_STYLE_OKCANCEL,        // yes and no buttons labelled OK and Cancel
    ONE_BUTTON_NO_X,                // one OK button, no close button
    TWO_BUTTON_NO_X,                // yes and no buttons, no close button
}

/// <summary>The button pressed in a CMsgBox3Btn (close gives the result SetClose names, none without it).</summary>
public enum EMsgBox3Btn_Result
{
    LEFT = 0,
    SECOND,
    RIGHT,
}

/// <summary>
/// The base of every window. A window is a MonoBehaviour on the root of a prefab loaded by
/// CWindowManager under one of the UI roots. InitWindow runs once, before the first activation;
/// SetActiveWindow shows or hides the object and calls OnActive; message boxes opened for a window
/// (AddBox) close with it.
/// </summary>
public class CWindow : MonoBehaviour
{
    /// <summary>Set by CWindowManager.DestroyDynamicWindow so a window is torn down only once.</summary>
    [NonSerialized] public bool bDestroy = false;

    bool m_bInitWindow = false;
    UIPanel m_BasePanel = null;
    readonly List<CWindow> m_BoxList = new List<CWindow>();
    CWindow m_BoxParent = null;

    protected virtual void Awake()
    {
        CheckInitWindow();
    }

    protected virtual void Start()
    {
        CheckInitWindow();
    }

    /// <summary>The UIPanel on the window's object (its depth is the window's depth), or null.</summary>
    protected UIPanel WindowPanel
    {
        get
        {
            if (m_BasePanel == null)
                m_BasePanel = GetComponent<UIPanel>();
            return m_BasePanel;
        }
    }

    /// <summary>Runs InitWindow once.</summary>
    protected void CheckInitWindow()
    {
        if (m_bInitWindow)
            return;
        m_bInitWindow = true;
        if (m_BasePanel == null)
            m_BasePanel = GetComponent<UIPanel>();
        InitWindow();
    }

    /// <summary>
    /// Sets the window up before use when it was not loaded by CWindowManager (a tooltip or page
    /// inside another window's prefab, a message box): runs InitWindow once.
    /// </summary>
    public virtual void Initialization()
    {
        CheckInitWindow();
    }

    /// <summary>One-time set-up of the window's controls. The base finds the window's panel.</summary>
    protected virtual void InitWindow()
    {
        if (m_BasePanel == null)
            m_BasePanel = GetComponent<UIPanel>();
    }

    /// <summary>Shows or hides the window, then tells it through OnActive.</summary>
    public virtual void SetActiveWindow(bool bActive)
    {
        CheckInitWindow();
        if (gameObject.activeSelf != bActive)
            gameObject.SetActive(bActive);
        OnActive(bActive);
    }

    /// <summary>Called when the window is shown or hidden. Hiding closes its open message boxes.</summary>
    public virtual void OnActive(bool bActive)
    {
        CheckInitWindow();
        if (bActive == false)
            CloseBoxAll();
    }

    public virtual bool IsActive()
    {
        return this != null && gameObject.activeSelf && bDestroy == false;
    }

    /// <summary>
    /// The back key reached this window (CWindowManager.PopDisplayStack). The default closes it;
    /// returns true when the window closed, false when it refuses (e.g. an inner page went back).
    /// </summary>
    public virtual bool AndroidBackBtn()
    {
        SetActiveWindow(false);
        return true;
    }

    /// <summary>An icon made by CWindowManager.CreateIcon2D with this window as its event target was clicked.</summary>
    public virtual void OnIconClick(CBaseIcon Icon)
    {
        Debug.LogWarning(GetType().Name + " has no handler for the icon " + (Icon != null ? Icon.name : "null"));
    }

    /// <summary>
    /// The hero menu went back while this window was its page (BeforType: the page before). A
    /// page with inner steps overrides this to restore them; the default closes the page and the
    /// menu shows its main view.
    /// </summary>
    public virtual void OnHeroMenuBack(CHeroMenuWindow Menu, EHEROMENUWIN_TYPE BeforType)
    {
        SetActiveWindow(false);
        if (Menu != null)
            Menu.OnShowMain();
    }

    /// <summary>A message box opened for this window: it is closed when the window is hidden.</summary>
    public void AddBox(CWindow Box)
    {
        if (Box == null || Box == this || m_BoxList.Contains(Box))
            return;
        if (Box.m_BoxParent != null)
            Box.m_BoxParent.m_BoxList.Remove(Box);
        Box.m_BoxParent = this;
        m_BoxList.Add(Box);
    }

    public void RemoveBox(CWindow Box)
    {
        if (Box == null)
            return;
        m_BoxList.Remove(Box);
        if (Box.m_BoxParent == this)
            Box.m_BoxParent = null;
    }

    /// <summary>Closes every message box opened for this window.</summary>
    public void CloseBoxAll()
    {
        CWindow[] boxes = m_BoxList.ToArray();
        m_BoxList.Clear();
        foreach (CWindow box in boxes)
        {
            if (box == null || box.bDestroy)
                continue;
            box.m_BoxParent = null;
            box.CloseBox();
        }
    }

    /// <summary>Closes this window as a box: hides it and destroys its object.</summary>
    public virtual void CloseBox()
    {
        if (bDestroy)
            return;
        bDestroy = true;
        OnActive(false);
        if (m_BoxParent != null)
            m_BoxParent.RemoveBox(this);
        Destroy(gameObject);
    }

    /// <summary>The depth of the window's panel (0 without a panel).</summary>
    public virtual int GetDepth()
    {
        if (m_BasePanel == null)
            m_BasePanel = GetComponent<UIPanel>();
        return m_BasePanel != null ? m_BasePanel.depth : 0;
    }

    public virtual void SetDepth(int Depth)
    {
        if (m_BasePanel == null)
            m_BasePanel = GetComponent<UIPanel>();
        if (m_BasePanel != null)
            m_BasePanel.depth = Depth;
    }

    protected virtual void OnDestroy()
    {
        bDestroy = true;
        if (m_BoxParent != null)
            m_BoxParent.RemoveBox(this);
    }
}
