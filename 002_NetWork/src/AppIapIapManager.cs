/*
 * Bridges iOS StoreKit purchases through PaymentManager for an object that persists across scene
 * loads. On Awake it registers every non-empty iOS product name from the cash purchase table and
 * subscribes to the store events. RequestlAPInit then loads the store, and RequestlAPBuy starts a
 * purchase. Each request keeps one pending callback, which the matching event handler takes,
 * clears and then invokes, so a second request made before the event replaces the first callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SA.IOSNative.StoreKit;
using SA.Common.Models;

public class AppIapIapManager : MonoBehaviour
{
    /// <summary>
    /// Pending init callback; it receives "0" when StoreKit loads and "1" when loading fails.
    /// </summary>
    private System.Action<string> m_Callback;
    private System.Action<PurchaseResult> m_IAPCallback;

    private void Awake ()
    {
        DontDestroyOnLoad(this);

        Dictionary<ushort, SCashPurchaseLogName> PurchaselogNameDic = IGlobal.DataMgr.GetCashPurchaselogNameDic();
        Dictionary<ushort, SCashPurchaseLogName>.Enumerator enumerator = PurchaselogNameDic.GetEnumerator();
        while (enumerator.MoveNext())
        {
            KeyValuePair<ushort, SCashPurchaseLogName> purchaselogNameVlaue = enumerator.Current;
            SCashPurchaseLogName PurchaseData = purchaselogNameVlaue.Value;
            // Entries without an iOS product name are skipped rather than registered as empty ids.
            if (string.IsNullOrEmpty(PurchaseData.iOSPurchseProductName))
                continue;
            
            PaymentManager.Instance.AddProductId(enumerator.Current.Value.iOSPurchseProductName);
        }

        PaymentManager.OnStoreKitInitComplete += OnStoreKitInitComplete;
        PaymentManager.OnTransactionComplete += OnTransactionComplete;
    }

    public void RequestlAPInit(System.Action<string> callback)
    {
        m_Callback = callback;

        PaymentManager.Instance.LoadStore(false);
    }

    private void OnStoreKitInitComplete (Result result) 
    {

        if (result.IsSucceeded)
        {
            if (m_Callback != null)
            {
                // The field is cleared before invoking, so the callback can start a new init
                // request without its new callback being wiped afterwards.
                System.Action<string> callback = m_Callback;
                m_Callback = null;
                callback("0");
            }
        }
        else
        {
            IOSNativePopUpManager.showMessage("StoreKit Init Failed", "Error code: " + result.Error.Code + "\nError description:" + result.Error.Message);
        
            if (m_Callback != null)
            {
                System.Action<string> callback = m_Callback;
                m_Callback = null;
                callback("1");
            }
        }
    }

    public void RequestlAPBuy(string purchaseId, System.Action<PurchaseResult> callback)
    {
        // In the editor the purchase is dropped without calling back, so callers get no result
        // there.
        if (Application.isEditor)
            return;

        if (m_IAPCallback != null)
            Debug.LogWarning("RequestlAPBuy check system");
        
        m_IAPCallback = callback;
        if (m_IAPCallback == null)
        {
            Debug.LogWarning("RequestlAPBuy m_Callback == null");
            return;
        }

        PaymentManager.Instance.BuyProduct(purchaseId);
    }

    private void OnTransactionComplete(PurchaseResult result)
    {
        if (m_IAPCallback != null)
        {
            System.Action<PurchaseResult> callback = m_IAPCallback;
            m_IAPCallback = null;
            callback(result);
        }
    }
}
