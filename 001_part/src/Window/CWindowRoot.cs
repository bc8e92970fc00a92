using UnityEngine;
using System;
using System.Collections;

/// <summary>Panel depths of the layers above the windows.</summary>
public enum EWindowDepth
{
    WINDOW = 0,
    POPUP = 100,
    MESSAGEBOX = 200,       // CWindowManager.IncPopupCount counts up from here
    WAITING = 300,          // the waiting window covers every box
}

/// <summary>
/// The scene object that holds the three window roots (main, base HUD, system), the icon
/// prefabs CWindowManager clones, the loading window and the UI camera. Registers itself as
/// Global.WindowMgr.Win_Root when it wakes.
/// </summary>
public class CWindowRoot : MonoBehaviour
{
    public GameObject m_MainUIRoot;
    public GameObject m_BaseUIRoot;
    public GameObject m_SystemUIRoot;

    public GameObject m_Icon2D_Prefab;
    public GameObject m_IconEx2D_Prefab;
    public GameObject m_ItemIcon2D_Prefab;
    public GameObject m_BuffIcon2D_Prefab;

    /// <summary>The loading window while it is open (CWindowManager.OpenLoadingWindow).</summary>
    [NonSerialized] public GameObject m_LoadingWindow;

    public UICamera m_UICamera;

    void Awake()
    {
        Global.WindowMgr.Win_Root = this;
    }

    void OnDestroy()
    {
        if (Global.WindowMgr.Win_Root == this)
            Global.WindowMgr.Win_Root = null;
    }
}

/// <summary>
/// The popup root: the parent of message boxes and popups, the waiting window, the message box
/// prefabs and the input blocker. Registers itself as Global.WindowMgr.PopUp_Root when it wakes.
/// </summary>
public class CPopUpRoot : MonoBehaviour
{
    public GameObject m_PopUpUI;
    public Camera m_PopupCamera;
    public CWaitingWindow m_WaitingWindow;

    public GameObject m_MsgBox_Prefab;
    public GameObject m_MsgBoxCustom_Prefab;
    public GameObject m_MsgBoxCheckBox_Prefab;
    public GameObject m_MsgBoxTime_Prefab;
    public GameObject m_MsgBox3Btn_Prefab;
    public GameObject m_MsgBoxPoint_Prefab;
    public GameObject m_MsgBoxEdit_Prefab;

    /// <summary>A full-screen collider that swallows touches while shown (SetInputStop).</summary>
    public GameObject m_InputStop;

    void Awake()
    {
        Global.WindowMgr.PopUp_Root = this;
        if (m_InputStop != null)
            m_InputStop.SetActive(false);
        if (m_WaitingWindow != null)
            m_WaitingWindow.gameObject.SetActive(false);
    }

    void OnDestroy()
    {
        if (Global.WindowMgr.PopUp_Root == this)
            Global.WindowMgr.PopUp_Root = null;
    }
}

/// <summary>
/// The root of the HUD entries that follow objects on screen (name cards, damage numbers). Each
/// child is one entry. Registers itself as Global.WindowMgr.NameCard_Root when it wakes.
/// </summary>
public class CNameCardRoot : MonoBehaviour
{
    void Awake()
    {
        Global.WindowMgr.NameCard_Root = this;
    }

    void OnDestroy()
    {
        if (Global.WindowMgr.NameCard_Root == this)
            Global.WindowMgr.NameCard_Root = null;
    }

    /// <summary>
    /// Removes every entry (a level is being left): name cards go back to the render object pool
    /// they came from (CResourceManager.LoadNameCard), other entries are destroyed.
    /// </summary>
    public void RemoveHUDEntryAll()
    {
        for (int i = transform.childCount - 1; i >= 0; i--)
        {
            GameObject entry = transform.GetChild(i).gameObject;
            if (IGlobal.PoolMgr != null)
                IGlobal.PoolMgr.Despawn(entry);
            else
                Destroy(entry);
        }
    }
}

/// <summary>
/// The "please wait" cover shown while a request is answered: a spinner, a text and a collider
/// that blocks input. Play shows it; Stop hides it now or after a delay. With a time-out it hides
/// itself after m_TimeOut seconds and calls back with false.
/// </summary>
public class CWaitingWindow : CWindow
{
    public GameObject m_Spinner;
    public GameObject m_InputBlock;
    public UILabel m_Label;
    public float m_TimeOut = 10f;

    int m_DefaultDepth = (int)EWindowDepth.WAITING;
    bool m_bDefaultDepthRead = false;
    Action<bool> m_CallBack;

    protected override void InitWindow()
    {
        base.InitWindow();
        ReadDefaultDepth();
    }

    void ReadDefaultDepth()
    {
        if (m_bDefaultDepthRead)
            return;
        m_bDefaultDepthRead = true;
        if (WindowPanel != null && WindowPanel.depth != 0)
            m_DefaultDepth = WindowPanel.depth;
    }

    /// <summary>
    /// Shows the cover. bShowIcon shows the spinner, bInputStop blocks touches, bTimeOut hides it
    /// after m_TimeOut seconds and then calls TimeOutCallBack(false).
    /// </summary>
    public void Play(bool bShowIcon = true, bool bInputStop = true, bool bTimeOut = false, Action<bool> TimeOutCallBack = null)
    {
        StartWait(bShowIcon, bInputStop, null);
        m_CallBack = TimeOutCallBack;
        if (bTimeOut)
            StartCoroutine(Co_Wait(0f, m_TimeOut, false));
    }

    /// <summary>
    /// Shows the cover with Text from ShowDelay seconds on; after WaitTime seconds it hides and
    /// calls CallBack(true).
    /// </summary>
    public void PlayWaitTime(Action<bool> CallBack, bool bShowIcon, bool bInputStop, string Text, float ShowDelay, float WaitTime)
    {
        StartWait(bShowIcon, bInputStop, null);
        m_CallBack = CallBack;
        StartCoroutine(Co_Wait(ShowDelay, WaitTime, true, Text));
    }

    void StartWait(bool bShowIcon, bool bInputStop, string Text)
    {
        StopAllCoroutines();
        m_CallBack = null;
        SetActiveWindow(true);
        if (m_Spinner != null)
            m_Spinner.SetActive(bShowIcon);
        if (m_InputBlock != null)
            m_InputBlock.SetActive(bInputStop);
        if (m_Label != null)
            m_Label.text = Text ?? string.Empty;
    }

    IEnumerator Co_Wait(float ShowDelay, float WaitTime, bool bResult, string Text = null)
    {
        if (ShowDelay > 0f)
            yield return new WaitForSeconds(ShowDelay);
        if (Text != null && m_Label != null)
            m_Label.text = Text;
        float left = WaitTime - ShowDelay;
        if (left > 0f)
            yield return new WaitForSeconds(left);

        Action<bool> callBack = m_CallBack;
        m_CallBack = null;
        SetActiveWindow(false);
        if (callBack != null)
            callBack(bResult);
    }

    /// <summary>Hides the cover, after Delay seconds when given.</summary>
    public void Stop(float Delay = 0f)
    {
        if (gameObject.activeSelf == false)
            return;
        StopAllCoroutines();
        m_CallBack = null;
        if (Delay > 0f)
            StartCoroutine(Co_Stop(Delay));
        else
            SetActiveWindow(false);
    }

    IEnumerator Co_Stop(float Delay)
    {
        yield return new WaitForSeconds(Delay);
        SetActiveWindow(false);
    }

    public override void SetDepth(int Depth)
    {
        ReadDefaultDepth();
        base.SetDepth(Depth);
    }

    /// <summary>Back to the depth the prefab gave (above every box).</summary>
    public void SetDeflutDepth()
    {
        ReadDefaultDepth();
        base.SetDepth(m_DefaultDepth);
    }

    /// <summary>The back key does not close the waiting cover.</summary>
    public override bool AndroidBackBtn()
    {
        return false;
    }
}
