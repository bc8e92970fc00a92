/*
 * Drives Android in-app billing by calling methods on the current Unity activity through JNI and
 * receiving the results as strings on public Callback methods. Init keeps its callback in
 * m_IAPCallback, while buy, consume and restore share m_Callback, so only one of those three can
 * be pending; a new request overwrites it after logging a warning. Each Callback method takes the
 * pending callback, clears it and then invokes it. SPurchase parses a purchase JSON object with
 * keys such as Sku, Token and Price into read-only fields.
 */
using System;
using UnityEngine;
using SimpleJSON;


/// <summary>
/// Immutable view of a purchase record; the constructor reads each field once from its named JSON
/// key, Response and Price as numbers and the rest as strings.
/// </summary>
public struct SPurchase
{
    public SPurchase(string json)
    {
        JSONNode jsonObject = JSON.Parse(json);

        m_Response = jsonObject["Response"].AsInt;
        m_Sku = jsonObject["Sku"].Value;
        m_Payload = jsonObject["Payload"].Value;
        m_OrderId = jsonObject["OrderId"].Value;
        m_Token = jsonObject["Token"].Value;
        m_Price = jsonObject["Price"].AsDouble;
        m_PriceCode = jsonObject["PriceCode"].Value;
    }

    int m_Response;

    string m_Sku;
    string m_Payload;
    string m_OrderId;
    string m_Token;
    double m_Price;
    string m_PriceCode;

    public int Response
    {
        get { return m_Response; }
    }

    public string Sku
    {
        get { return m_Sku; }
    }

    public string Payload
    {
        get { return m_Payload; }
    }

    public string OrderId
    {
        get { return m_OrderId; }
    }

    public string Token
    {
        get { return m_Token; }
    }

    public double Price
    {
        get { return m_Price; }
    }

    public string PriceCode
    {
        get { return m_PriceCode; }
    }
}


public class GoogleIAP : MonoBehaviour
{
    private System.Action<string> m_IAPCallback;
    private System.Action<string> m_Callback;

    /// <summary>
    /// Java class whose static currentActivity field gives the activity that every request calls
    /// into.
    /// </summary>
    private readonly string NAME_CLASS = "com.unity3d.player.UnityPlayer";

    private void Awake()
    {
        DontDestroyOnLoad(this);

        // The editor has no Android runtime, so JNI setup is skipped there.
        if (Application.isEditor)
        {
            return;
        }

        // Only checks that the activity exists and logs if it does not; the JNI handles are
        // disposed and nothing is kept.
        using (AndroidJavaClass ajc = new AndroidJavaClass(NAME_CLASS))
        using (AndroidJavaObject unityActivity = ajc.GetStatic<AndroidJavaObject>("currentActivity"))
        {
            if (unityActivity == null)
            {
                Debug.LogWarning("unityActivity == null");
                return;
            }
        }
    }

    public void RequestlAPInit(ELOCAL loacle, EPAYMENT_STORE storeType, int idx, string key, System.Action<string> callback)
    {
        if (m_IAPCallback != null)
            Debug.LogError("RequestlAPInit check system");

        m_IAPCallback = callback;

        // A null callback is stored but stops the request, since nothing could receive the result.
        if (m_IAPCallback == null)
        {
            Debug.LogWarning("RequestlAPInit m_Callback == null");
            return;
        }

        using (AndroidJavaClass ajc = new AndroidJavaClass(NAME_CLASS))
        using (AndroidJavaObject unityActivity = ajc.GetStatic<AndroidJavaObject>("currentActivity"))
        {
            // idx picks which of g1 to g5 supplies the IAPInit argument; any idx outside 0 to 4
            // makes no call, leaving the callback pending until the next init replaces it.
            switch (idx)
            {
                case 0: unityActivity.Call("IAPInit", Raptor.D(SRAV.g1(loacle, storeType, 0), true, key)); break;
                case 1: unityActivity.Call("IAPInit", Raptor.D(SRAV.g2(loacle, storeType, 0), true, key)); break;
                case 2: unityActivity.Call("IAPInit", Raptor.D(SRAV.g3(loacle, storeType, 0), true, key)); break;
                case 3: unityActivity.Call("IAPInit", Raptor.D(SRAV.g4(loacle, storeType, 0), true, key)); break;
                case 4: unityActivity.Call("IAPInit", Raptor.D(SRAV.g5(loacle, storeType, 0), true, key)); break;
            }
        }
    }

    public void CallbackIAPInit(string text)
    {
        if (m_IAPCallback != null)
        {
            System.Action<string> callback = m_IAPCallback;
            m_IAPCallback = null;
            callback(text);
        }
        else
        {
            Debug.LogWarning(string.Format("CallbackIAPInit... m_IAPCallback == null : text:{0}", text));
        }
    }

    public void RequestlAPBuy(string sku, string payload, System.Action<string> callback)
    {
        if (Application.isEditor)
            return;

        if (m_Callback != null)
            Debug.LogWarning("RequestlAPBuy check system");
        
        m_Callback = callback;
        if (m_Callback == null)
        {
            Debug.LogWarning("RequestlAPBuy m_Callback == null");
            return;
        }

        using(AndroidJavaClass ajc = new AndroidJavaClass(NAME_CLASS))
        using(AndroidJavaObject unityActivity = ajc.GetStatic<AndroidJavaObject>("currentActivity"))
        {
            try
            {
                unityActivity.Call("IAPBuy", sku, payload);
            }
            catch(AndroidJavaException exception)
            {
                // A JNI failure reports "error" to the caller at once and clears the callback, so
                // no later CallbackIAPBuy result reaches it.
                m_Callback("error");
                m_Callback = null;
                Debug.LogException(exception);
            }

        }
    }
    
    public void CallbackIAPBuy(string json)
    {
        // Results arriving in the editor are ignored, and the pending callback stays set.
        if (Application.isEditor)
            return;
        
        if(m_Callback != null)
        {
            System.Action<string> callback = m_Callback;
            m_Callback = null;
            callback(json);
        }
    }

    /// <summary>
    /// Shares m_Callback with buy and restore, so starting a consume while a purchase is pending
    /// replaces the purchase callback, and the purchase's later result then goes to this one.
    /// </summary>
    public void RequestlAPConsume(System.Action<string> callback)
    {
        if (m_Callback != null)
            Debug.LogWarning("RequestlAPRestore check system");
        
        m_Callback = callback;
        if (m_Callback == null)
        {
            Debug.LogWarning("RequestlAPRestore m_Callback == null");
            return;
        }
        
        using (AndroidJavaClass ajc = new AndroidJavaClass(NAME_CLASS))
        using (AndroidJavaObject unityActivity = ajc.GetStatic<AndroidJavaObject>("currentActivity"))
        {
            unityActivity.Call("IAPConsume");
        }
    }
    
    public void CallbackIAPConsume(string json)
    {
        if (m_Callback != null)
        {
            System.Action<string> callback = m_Callback;
            m_Callback = null;
            callback(json);
        }
    }

    public void RequestlAPRestore(System.Action<string> callback)
    {
        if (Application.isEditor)
            return;

        if (m_Callback != null)
            Debug.LogWarning("RequestlAPRestore check system");

        m_Callback = callback;
        if (m_Callback == null)
        {
            Debug.LogWarning("RequestlAPRestore m_Callback == null");
            return;
        }

        using(AndroidJavaClass ajc = new AndroidJavaClass(NAME_CLASS))
        using(AndroidJavaObject unityActivity = ajc.GetStatic<AndroidJavaObject>("currentActivity"))
        {
            unityActivity.Call("IAPRestore");
        }
    }
       
    public void CallbackIAPRestore(string text)
    {
        // Uses the same take-clear-invoke order as the others, so the restore callback can start
        // another request without its new callback being cleared.
        if (m_Callback != null)
        {
            System.Action<string> callback = m_Callback;
            m_Callback = null;
            callback(text);
        }
    }
}
