using UnityEngine;

/// <summary>
/// Push registration (Google Cloud Messaging) on the object "GCM" that CGameManager creates. It
/// asks the device plug-in for a token on start; the plug-in answers through UnitySendMessage to
/// this object (OnGCMRegistered with the token, or OnGCMError). ANS_LOGIN sends a changed token
/// to the server.
/// </summary>
public class CGCM : MonoBehaviour
{
    public string GCMToken { get; private set; }

    void Awake()
    {
        if (Global.GCM == null)
            Global.GCM = this;
        GCMToken = string.Empty;
    }

    void OnDestroy()
    {
        if (Global.GCM == this)
            Global.GCM = null;
    }

    void Start()
    {
        using (AndroidJavaClass Player = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            AndroidJavaObject Activity = Player.GetStatic<AndroidJavaObject>("currentActivity");
            if (Activity != null)
                Activity.Call("GCMRegister", gameObject.name);
        }
    }

    public void OnGCMRegistered(string Token)
    {
        GCMToken = Token ?? string.Empty;
    }

    public void OnGCMError(string Error)
    {
        Debug.LogWarning("GCM registration: " + Error);
    }
}
