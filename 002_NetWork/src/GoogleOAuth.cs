/*
 * Google sign-in account object that calls GoogleSignInInit, GoogleSignOut, GoogleChangeAccount
 * and GoogleRevokeAccess on the Android activity and receives their string results on public
 * Callback methods. All four requests share m_Callback, so any incoming result reaches the
 * callback of the latest request. SignInProcess chains the sign-in request into GoogleParser,
 * which turns the JSON reply into either an error message or the ID, Name and EMail of m_UserInfo.
 */
using System;
using UnityEngine;
using SimpleJSON;

public class GoogleOAuth : AccountObject<GoogleOAuth>, IAccountObject
{
    protected UserInfo m_UserInfo;

    /// <summary>
    /// Captured once in Awake and left null in the editor, since Awake returns before reaching the
    /// capture there.
    /// </summary>
    private AndroidJavaObject unityActivity;
    private AndroidJavaClass javaClass;

    private System.Action<string> m_Callback;

    void Awake()
    {
        if (Application.isEditor)
        {
            return;
        }

        using (var actClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            javaClass = actClass;
            unityActivity = actClass.GetStatic<AndroidJavaObject>("currentActivity");
        }

        if (unityActivity == null)
        {
            Debug.Log("GoogleOAuth unityActivity == null");
            return;
        }
    }

    /// <summary>
    /// Stores the callback before the JNI call so CallbackGoogleSignIn can find it; a null callback
    /// skips the call entirely.
    /// </summary>
    public void RequestGoogleSignInInit(System.Action<string> callback)
    {
        m_Callback = callback;
        if(m_Callback == null)
        {
            Debug.LogError("callback == null");
            return;
        }

        unityActivity.Call("GoogleSignInInit");
    }

    public void CallbackGoogleSignIn(string jsondata)
    {
        if (m_Callback != null)
        {
            m_Callback(jsondata);
            m_Callback = null;
        }
    }

    public void RequestLogOut(System.Action<string> callback)
    {
        m_Callback = callback;
        if (m_Callback == null)
        {
            Debug.LogError("callback == null");
            return;
        }

        unityActivity.Call("GoogleSignOut");
    }

    public void RequestChangeAccount(System.Action<string> callback)
    {
        m_Callback = callback;
        if (m_Callback == null)
        {
            Debug.LogError("callback == null");
            return;
        }

        unityActivity.Call("GoogleChangeAccount");
    }

    public void CallbackGoogleSignOut(string text)
    {
        if (m_Callback != null)
        {
            m_Callback(text);
            m_Callback = null;
        }
    }

    public void RequestGoogleRevokeAccess(System.Action<string> callback)
    {
        // A still-pending callback is logged and dropped, so its caller never gets a result.
        if (m_Callback != null)
        {
            Debug.LogError("err");
            m_Callback = null;
        }

        m_Callback = callback;
        if (m_Callback == null)
        {
            Debug.LogError("callback == null");
            return;
        }

        unityActivity.Call("GoogleRevokeAccess");
    }

    public void CallbackGoogleRevokeAccess(string text)
    {
        if (m_Callback != null)
        {
            m_Callback(text);
            m_Callback = null;
        }
    }

    public void Initprocess()
    {

    }
    
    public void SignInProcess(Action<bool, string> SignInCall)
    {
        RequestGoogleSignInInit((string jsonData) =>
        {

            string Err;
            // Err is null on success and holds a message otherwise; the bool from GoogleParser
            // decides what SignInCall reports.
            bool bRes = GoogleParser(jsonData, out Err);
            

            if (null != SignInCall)
            {
                SignInCall(bRes, Err);
                SignInCall = null;
            }

            return;
        });
    }
    
    public void SignOutProcess()
    {
        // The sign-out result is received and discarded; m_UserInfo is not cleared here.
        RequestLogOut((string text) => {
            return;
        });
    }
    
    public UserInfo? GetUserInfo()
    {
        return m_UserInfo;
    }

    public void DestroyProcess()
    {
        // Destroys the whole host GameObject, not only this component.
        if(this != null)
            Destroy(this.gameObject);
    }

    public bool GoogleParser(string JsonData, out string Err)
    {
        var jsonObject = JSON.Parse(JsonData);

        // resultcode 0 means success; any other value returns false with Err set, leaving
        // m_UserInfo untouched.
        int resultcode = jsonObject["resultcode"].AsInt;

        if(resultcode != 0)
        {
            string PopupError = string.Empty;

            switch (resultcode)
            {
                case -1: PopupError = "UNKNOWN"; break;
                case 1: PopupError = "SERVICE_MISSING"; break;
                case 2: PopupError = "SERVICE_VERSION_UPDATE_REQUIRED"; break;
                case 3: PopupError = "SERVICE_DISABLED"; break;
                case 4: PopupError = "SIGN_IN_REQUIRED"; break;
                case 5: PopupError = "INVALID_ACCOUNT"; break;
                case 6: PopupError = "RESOLUTION_REQUIRED"; break;
                // Code 7 prefers interface text 12160. If that text is non-empty it becomes Err as
                // is and the method returns at once; only when it is empty does the generic
                // NETWORK_ERROR format apply.
                case 7: Err = IGlobal.DataMgr.GetInterFaceText(12160); if (string.IsNullOrEmpty(Err)) PopupError = "NETWORK_ERROR"; else return false;  break;
                case 8: PopupError = "INTERNAL_ERROR"; break;
                case 9: PopupError = "SERVICE_INVALID"; break;
                case 10: PopupError = "DEVELOPER_ERROR"; break;
                case 11: PopupError = "LICENSE_CHECK_FAILED"; break;
                case 13: PopupError = "CANCELED"; break;
                case 14: PopupError = "TIMEOUT"; break;
                case 15: PopupError = "INTERRUPTED"; break;
                case 16: PopupError = "API_UNAVAILABLE"; break;
                case 17: PopupError = "SIGN_IN_FAILED"; break;
                case 18: PopupError = "SERVICE_UPDATING"; break;
                case 19: PopupError = "SERVICE_MISSING_PERMISSION"; break;
                case 20: PopupError = "RESTRICTED_PROFILE"; break;
                case 21: PopupError = "API_VERSION_UPDATE_REQUIRED"; break;
                case 99: PopupError = "UNFINISHED"; break;
                case 1500: PopupError = "DRIVE_EXTERNAL_STORAGE_REQUIRED"; break;
                // Codes missing from this table, such as 12, fall to UNKNOWN_ERROR_CODE.
                default: PopupError = "UNKNOWN_ERROR_CODE"; break;
            }

            // Example: resultcode 13 yields "Error... Google Login ErrorCode:13 Msg:CANCELED".
            Err = string.Format("Error... Google Login ErrorCode:{0} Msg:{1}", resultcode, PopupError);

            return false;
        }


        Err = null;
        m_UserInfo.ID = jsonObject["id"];

        // An empty name is stored as "unknown", while an empty email is stored as string.Empty.
        if (string.IsNullOrEmpty(jsonObject["name"]))
            m_UserInfo.Name = "unknown";
        else
            m_UserInfo.Name = jsonObject["name"];

        if (string.IsNullOrEmpty(jsonObject["email"]))
            m_UserInfo.EMail = string.Empty;
        else
            m_UserInfo.EMail = jsonObject["email"];

        return true;
    }
}
