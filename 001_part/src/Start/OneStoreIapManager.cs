using UnityEngine;

/// <summary>
/// ONE store billing bridge, the counterpart of GoogleIAP for the ONE store build: it calls the
/// ONE store plug-in's activity methods (OneStoreIAPInit, OneStoreIAPBuy) and the plug-in answers
/// through UnitySendMessage to this object ("OneStoreIapManager"): CallbackIAPInit with "0" when
/// billing is ready, CallbackIAPBuy with the purchase JSON {"result":{"code","message","txid",
/// "receipt"}} ("0000" is paid).
/// </summary>
public class OneStoreIapManager : MonoBehaviour
{
    const string NAME_CLASS = "com.unity3d.player.UnityPlayer";

    System.Action<string> m_InitCallback;
    System.Action<string> m_BuyCallback;

    void Awake()
    {
        DontDestroyOnLoad(this);
    }

    void CallActivity(string Method, params object[] Args)
    {
        using (AndroidJavaClass ajc = new AndroidJavaClass(NAME_CLASS))
        using (AndroidJavaObject unityActivity = ajc.GetStatic<AndroidJavaObject>("currentActivity"))
        {
            if (unityActivity == null)
            {
                Debug.LogWarning("OneStoreIapManager: unityActivity == null");
                return;
            }
            unityActivity.Call(Method, Args);
        }
    }

    /// <summary>
    /// Sets up ONE store billing with the application key the server sent (ANS_SERVERINFO); idx
    /// names the key slot, as for Google.
    /// </summary>
    public void RequestlAPInit(ELOCAL loacle, EPAYMENT_STORE storeType, int idx, string key, System.Action<string> callback)
    {
        m_InitCallback = callback;
        CallActivity("OneStoreIAPInit", idx, key, storeType.ToString(), loacle.ToString());
    }

    public void CallbackIAPInit(string text)
    {
        System.Action<string> callback = m_InitCallback;
        m_InitCallback = null;
        if (callback != null)
            callback(text);
    }

    public void RequestlAPBuy(string productId, string payload, System.Action<string> callback)
    {
        if (m_BuyCallback != null)
            Debug.LogWarning("RequestlAPBuy check system");

        m_BuyCallback = callback;
        try
        {
            CallActivity("OneStoreIAPBuy", productId, payload);
        }
        catch (AndroidJavaException exception)
        {
            m_BuyCallback = null;
            Debug.LogException(exception);
            if (callback != null)
                callback(string.Empty);
        }
    }

    public void CallbackIAPBuy(string json)
    {
        System.Action<string> callback = m_BuyCallback;
        m_BuyCallback = null;
        if (callback != null)
            callback(json);
    }
}
