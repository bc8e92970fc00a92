using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Signs the user in with the chosen account type and sends the account to the servers. A guest is
/// the device's own id (CGameManager.GetUserId) and needs no SDK; Google and Google Play Games go
/// through the Google sign-in bridge (GoogleOAuth), Game Center through CGameCenterforiOS and
/// Facebook through the Facebook manager. The signed-in id becomes GlobalValue.AccountID.
/// </summary>
public class CAccountManager
{
    const uint TEXT_FACEBOOK_CANCELLED = 3180;     // "Facebook sign-in was cancelled."

    EACCOUNT_TYPE m_AccountType = EACCOUNT_TYPE.NONE;
    IAccountObject m_Account = null;
    /// <summary>A step of the account flow (sign-in results, server answers) for the log.</summary>
    public void AccLog(string Text)
    {
        Debug.Log("[Account] " + Text);
    }

    /// <summary>
    /// Chooses the sign-in bridge of Type; SignIn and SignOut act on it.
    /// </summary>
    public void Init(EACCOUNT_TYPE Type)
    {
        m_AccountType = Type;
        switch (Type)
        {
            case EACCOUNT_TYPE.GOOGLE:
            case EACCOUNT_TYPE.GOOGLE_PLAY_GAMES:
                m_Account = GoogleOAuth.Instance;
                break;
            case EACCOUNT_TYPE.GAMECENTER:
                m_Account = CGameCenterforiOS.Instance;
                break;
            default:
                m_Account = null;
                break;
        }

        if (m_Account != null)
            m_Account.Initprocess();
    }

    /// <summary>
    /// Signs in with the type given to Init; the callback gets true once GlobalValue.AccountID
    /// holds the account's id.
    /// </summary>
    public void SignIn(Action<bool> CallBack)
    {
        AccLog("SignIn - " + m_AccountType);
        switch (m_AccountType)
        {
            case EACCOUNT_TYPE.GUEST:
                GlobalValue.AccountID = Global.GameMgr.GetUserId();
                GlobalValue.EMail = string.Empty;
                SignInResult(true, null, CallBack);
                break;

            case EACCOUNT_TYPE.FACEBOOK:
                Global.FacebookMgr.LoginFacebook((bool bLogin) =>
                {
                    if (bLogin)
                    {
                        GlobalValue.AccountID = Global.FacebookMgr.GetUserID;
                        GlobalValue.EMail = string.Empty;
                    }
                    bool bSignIn = bLogin && !string.IsNullOrEmpty(GlobalValue.AccountID);
                    SignInResult(bSignIn, bSignIn ? null : IGlobal.DataMgr.GetInterFaceText(TEXT_FACEBOOK_CANCELLED), CallBack);
                });
                break;

            default:
                if (m_Account == null)
                {
                    SignInResult(false, "No sign-in for " + m_AccountType, CallBack);
                    return;
                }

                m_Account.SignInProcess((bool bSignIn, string Err) =>
                {
                    UserInfo? Info = bSignIn ? m_Account.GetUserInfo() : null;
                    if (Info != null && !string.IsNullOrEmpty(Info.Value.ID))
                    {
                        GlobalValue.AccountID = Info.Value.ID;
                        GlobalValue.EMail = Info.Value.EMail ?? string.Empty;
                        SignInResult(true, null, CallBack);
                    }
                    else
                    {
                        SignInResult(false, Err, CallBack);
                    }
                });
                break;
        }
    }

    void SignInResult(bool bSignIn, string Err, Action<bool> CallBack)
    {
        AccLog("SignIn result - " + bSignIn + (string.IsNullOrEmpty(Err) ? string.Empty : " : " + Err));
        if (!bSignIn && !string.IsNullOrEmpty(Err))
            Global.WindowMgr.CreateMsgBox(Err, EMSG_BOX_STYLE.EMSG_BOX_STYLE_OK);
        if (CallBack != null)
            CallBack(bSignIn);
    }

    /// <summary>
    /// Signs the account chosen by Init out of its SDK; a guest has nothing to sign out of.
    /// </summary>
    public void SignOut()
    {
        AccLog("SignOut - " + m_AccountType);
        switch (m_AccountType)
        {
            case EACCOUNT_TYPE.FACEBOOK:
                Global.FacebookMgr.RequestLogout();
                break;
            default:
                if (m_Account != null)
                    m_Account.SignOutProcess();
                break;
        }
        GlobalValue.AccountID = string.Empty;
        GlobalValue.EMail = string.Empty;
    }

    /// <summary>
    /// Connected to the entry server: asks it for the server list and this account's characters
    /// (ANS_SERVERINFO).
    /// </summary>
    public void Net_SynConnect_Entry()
    {
        AccLog("Entry connected - " + m_AccountType + " " + GlobalValue.AccountID);
        Global.WindowMgr.WaitingWindow.Play(true, true);
        Global.NetworkMgr.ReqServerInfo(m_AccountType, GlobalValue.AccountID);
    }

    /// <summary>
    /// Connected to a session server (after the server select, or a server hop): logs in with the
    /// token the entry server gave (ANS_LOGIN).
    /// </summary>
    public void Net_SynConnect_Session()
    {
        AccLog("Session connected");
        Global.WindowMgr.WaitingWindow.Play(true, true);
        Global.NetworkMgr.ReqLogin(GlobalValue.AccountID, Global.GameMgr.m_Token);
    }
}
