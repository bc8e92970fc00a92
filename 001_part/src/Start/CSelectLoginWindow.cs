using System;
using UnityEngine;

/// <summary>
/// The account choice of the login screen: guest, Google or Facebook. The caller gives the
/// callback (SetSignInCallBack) that gets the result and the account type; a saved account type
/// signs in again through SignInProcess without showing the buttons. StartSignOut signs the
/// previous account out before the new sign-in (account change).
/// </summary>
public class CSelectLoginWindow : CWindow
{
    public GameObject m_UI;
    public UIButton m_GuestBtn;
    public UIButton m_GoogleBtn;
    public UIButton m_FacebookBtn;
    public UIButton m_CloseBtn;

    Action<bool, EACCOUNT_TYPE> m_SignInCallBack = null;
    bool m_bSignIn = false;

    public bool StartSignOut { get; set; }

    protected override void InitWindow()
    {
        base.InitWindow();
        EventDelegate.Add(m_GuestBtn.onClick, OnGuestBtn);
        EventDelegate.Add(m_GoogleBtn.onClick, OnGoogleBtn);
        EventDelegate.Add(m_FacebookBtn.onClick, OnFacebookBtn);
        EventDelegate.Add(m_CloseBtn.onClick, OnCloseBtn);
    }

    public void SetSignInCallBack(Action<bool, EACCOUNT_TYPE> CallBack)
    {
        m_SignInCallBack = CallBack;
    }

    /// <summary>Shows or hides the account buttons (hidden while a saved account signs in).</summary>
    public void SetActiveUI(bool bActive)
    {
        CheckInitWindow();
        m_UI.SetActive(bActive);
    }

    /// <summary>Shows the guest button; an account change from a guest hides it.</summary>
    public void SetLoginBtn(bool bActive)
    {
        CheckInitWindow();
        m_GuestBtn.gameObject.SetActive(bActive);
    }

    public void OnGuestBtn() { SignInProcess(EACCOUNT_TYPE.GUEST); }
    public void OnGoogleBtn() { SignInProcess(EACCOUNT_TYPE.GOOGLE); }
    public void OnFacebookBtn() { SignInProcess(EACCOUNT_TYPE.FACEBOOK); }

    public void OnCloseBtn()
    {
        AndroidBackBtn();
    }

    public void SignInProcess(EACCOUNT_TYPE Type)
    {
        if (m_bSignIn)
            return;
        m_bSignIn = true;

        if (StartSignOut)
        {
            Global.AccountManager.Init(Global.GameMgr.m_Option.AccountType);
            Global.AccountManager.SignOut();
            StartSignOut = false;
        }

        SetActiveUI(false);
        Global.WindowMgr.WaitingWindow.Play(true, true);
        Global.AccountManager.Init(Type);
        Global.AccountManager.SignIn((bool bSignIn) =>
        {
            m_bSignIn = false;
            Global.WindowMgr.WaitingWindow.Stop(0f);
            Finish(bSignIn, Type);
        });
    }

    /// <summary>Back key: the choice is cancelled, the caller gets a failed sign-in.</summary>
    public override bool AndroidBackBtn()
    {
        if (m_bSignIn)
            return false;

        Finish(false, EACCOUNT_TYPE.NONE);
        return true;
    }

    void Finish(bool bSignIn, EACCOUNT_TYPE Type)
    {
        Action<bool, EACCOUNT_TYPE> CallBack = m_SignInCallBack;
        m_SignInCallBack = null;

        Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.ID_SELECTLOGIN_WINDOW);

        if (CallBack != null)
            CallBack(bSignIn, Type);
    }
}
