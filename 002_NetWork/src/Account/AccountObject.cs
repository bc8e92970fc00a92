using System;
using UnityEngine;


/// <summary>
/// The signed-in user an account object reports. Fields a platform does not provide are left
/// empty (Game Center has no e-mail).
/// </summary>
public struct UserInfo
{
    public string ID;
    public string Name;
    public string EMail;
}


/// <summary>
/// What the account manager drives on each platform sign-in bridge (GoogleOAuth,
/// CGameCenterforiOS).
/// </summary>
public interface IAccountObject
{
    void Initprocess();

    /// <summary>
    /// Signs in; the callback gets the result and, on failure, a message to show (null when there
    /// is none).
    /// </summary>
    void SignInProcess(Action<bool, string> SignInCall);

    void SignOutProcess();

    UserInfo? GetUserInfo();

    void DestroyProcess();
}


/// <summary>
/// Base of the account bridges: one instance per bridge type, created on first use on its own
/// GameObject, named after the type so that the platform plug-ins can send their results to it,
/// and kept across scene loads.
/// </summary>
public class AccountObject<T> : MonoBehaviour where T : AccountObject<T>
{
    private static T s_Instance;

    public static T Instance
    {
        get
        {
            // A destroyed instance compares equal to null, so DestroyProcess makes the next call
            // create a fresh object.
            if (s_Instance == null)
            {
                GameObject go = new GameObject(typeof(T).Name);
                DontDestroyOnLoad(go);
                s_Instance = go.AddComponent<T>();
            }
            return s_Instance;
        }
    }
}
