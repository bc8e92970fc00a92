using System;
using System.Collections.Generic;
using Facebook.Unity;
using UnityEngine;

/// <summary>
/// The game's side of the Facebook SDK: sign-in and sign-out, the user id the server links the
/// account to, the friend lists of the messenger (friends who play and friends who can be invited)
/// and app invites.
/// </summary>
public class CFacebookManager
{
    static readonly string[] ReadPermissions = { "public_profile", "user_friends" };
    const string FriendsQuery = "/me/friends?fields=id,name,picture";
    const string InvitableQuery = "/me/invitable_friends?fields=id,name,picture";

    Action<SFacebookFriendInfo> m_FriendCallBack = null;
    Action<SFacebookInviteFriendInfo> m_InviteCallBack = null;
    Action<bool> m_EndCallBack = null;
    /// <summary>Counts ReqFriends calls, so answers of a dropped request are ignored.</summary>
    int m_FriendReqSerial = 0;

    public bool IsLogin { get { return FB.IsInitialized && FB.IsLoggedIn; } }

    /// <summary>The signed-in user's Facebook id, empty when nobody is signed in.</summary>
    public string GetUserID
    {
        get
        {
            if (IsLogin && AccessToken.CurrentAccessToken != null && AccessToken.CurrentAccessToken.UserId != null)
                return AccessToken.CurrentAccessToken.UserId;
            return string.Empty;
        }
    }

    /// <summary>Readies the SDK and drops the callbacks of the last session's friend request.</summary>
    public void InitFaceBook()
    {
        ReqFriendCallBackReset();
        if (FB.IsInitialized == false)
            FB.Init(OnInitComplete);
    }

    void OnInitComplete()
    {
        Debug.Log("Facebook initialized, logged in: " + FB.IsLoggedIn);
    }

    /// <summary>Signs in (initialising the SDK first if needed); CallBack gets true when signed in.</summary>
    public void LoginFacebook(Action<bool> CallBack)
    {
        if (FB.IsInitialized == false)
        {
            FB.Init(() => Login(CallBack));
            return;
        }
        Login(CallBack);
    }

    void Login(Action<bool> CallBack)
    {
        if (FB.IsLoggedIn)
        {
            if (CallBack != null)
                CallBack(true);
            return;
        }

        FB.LogInWithReadPermissions(ReadPermissions, (ILoginResult result) =>
        {
            bool ok = result != null && result.Cancelled == false && string.IsNullOrEmpty(result.Error) && FB.IsLoggedIn;
            if (!ok && result != null && !string.IsNullOrEmpty(result.Error))
                Debug.LogWarning("Facebook login: " + result.Error);
            if (CallBack != null)
                CallBack(ok);
        });
    }

    public void RequestLogout()
    {
        ReqFriendCallBackReset();
        if (FB.IsInitialized && FB.IsLoggedIn)
            FB.LogOut();
    }

    /// <summary>
    /// Reads the friends who play (Friend per row) and then the invitable friends (Invite per
    /// row); End(true) follows the last row, End(false) a failed query.
    /// </summary>
    public void ReqFriends(Action<SFacebookFriendInfo> Friend, Action<SFacebookInviteFriendInfo> Invite, Action<bool> End)
    {
        m_FriendCallBack = Friend;
        m_InviteCallBack = Invite;
        m_EndCallBack = End;
        int serial = ++m_FriendReqSerial;

        if (IsLogin == false)
        {
            FinishFriends(serial, false);
            return;
        }

        FB.API(FriendsQuery, HttpMethod.GET, (IGraphResult friends) =>
        {
            if (serial != m_FriendReqSerial)
                return;
            if (IsFailed(friends))
            {
                FinishFriends(serial, false);
                return;
            }

            foreach (Dictionary<string, object> row in ReadRows(friends))
            {
                SFacebookFriendInfo info;
                info.Id = ReadString(row, "id");
                info.Name = ReadString(row, "name");
                info.PicUrl = ReadPictureUrl(row);
                if (m_FriendCallBack != null)
                    m_FriendCallBack(info);
            }

            FB.API(InvitableQuery, HttpMethod.GET, (IGraphResult invitable) =>
            {
                if (serial != m_FriendReqSerial)
                    return;
                if (IsFailed(invitable))
                {
                    FinishFriends(serial, false);
                    return;
                }

                foreach (Dictionary<string, object> row in ReadRows(invitable))
                {
                    SFacebookInviteFriendInfo info;
                    info.InviteId = ReadString(row, "id");
                    info.Name = ReadString(row, "name");
                    info.PicUrl = ReadPictureUrl(row);
                    if (m_InviteCallBack != null)
                        m_InviteCallBack(info);
                }

                FinishFriends(serial, true);
            });
        });
    }

    void FinishFriends(int serial, bool bRtn)
    {
        if (serial != m_FriendReqSerial)
            return;
        Action<bool> end = m_EndCallBack;
        m_FriendCallBack = null;
        m_InviteCallBack = null;
        m_EndCallBack = null;
        if (end != null)
            end(bRtn);
    }

    /// <summary>Drops the callbacks of the running ReqFriends; its later answers are ignored.</summary>
    public void ReqFriendCallBackReset()
    {
        ++m_FriendReqSerial;
        m_FriendCallBack = null;
        m_InviteCallBack = null;
        m_EndCallBack = null;
    }

    /// <summary>
    /// Sends an app invite to one invitable friend; CallBack gets true and the id of the user the
    /// request went to, or false when it was cancelled or failed.
    /// </summary>
    public void AppRequest(string Message, string Title, string InviteId, Action<bool, string> CallBack)
    {
        if (IsLogin == false || string.IsNullOrEmpty(InviteId))
        {
            if (CallBack != null)
                CallBack(false, null);
            return;
        }

        FB.AppRequest(Message, new string[] { InviteId }, null, null, null, string.Empty, Title, (IAppRequestResult result) =>
        {
            bool ok = result != null && result.Cancelled == false && string.IsNullOrEmpty(result.Error) && string.IsNullOrEmpty(result.RequestID) == false;
            string sendUserId = null;
            if (ok && result.To != null)
            {
                foreach (string to in result.To)
                {
                    sendUserId = to;
                    break;
                }
            }
            if (sendUserId == null)
                ok = false;
            if (CallBack != null)
                CallBack(ok, sendUserId);
        });
    }

    static bool IsFailed(IResult result)
    {
        return result == null || result.Cancelled || !string.IsNullOrEmpty(result.Error) || result.ResultDictionary == null;
    }

    static IEnumerable<Dictionary<string, object>> ReadRows(IResult result)
    {
        object data;
        if (result.ResultDictionary.TryGetValue("data", out data) && data is IEnumerable<object>)
        {
            foreach (object row in (IEnumerable<object>)data)
            {
                Dictionary<string, object> dic = row as Dictionary<string, object>;
                if (dic != null)
                    yield return dic;
            }
        }
    }

    static string ReadString(Dictionary<string, object> row, string key)
    {
        object value;
        if (row.TryGetValue(key, out value) && value != null)
            return value.ToString();
        return string.Empty;
    }

    /// <summary>The url in {"picture":{"data":{"url":...}}}.</summary>
    static string ReadPictureUrl(Dictionary<string, object> row)
    {
        object picture;
        if (row.TryGetValue("picture", out picture))
        {
            Dictionary<string, object> pic = picture as Dictionary<string, object>;
            object data;
            if (pic != null && pic.TryGetValue("data", out data))
            {
                Dictionary<string, object> picData = data as Dictionary<string, object>;
                if (picData != null)
                    return ReadString(picData, "url");
            }
        }
        return string.Empty;
    }
}
