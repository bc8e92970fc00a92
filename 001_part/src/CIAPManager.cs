/*
 * Routes payment calls to a store-specific handler chosen by Global.GameMgr.m_StoreType; only the
 * Google store is wired to a handler object here. Create builds or reuses a CIAPGoogle.
 * ReqPaymentPayload remembers the sku and asks the server for a payload, and AnsPaymentPayload
 * hands that payload plus the remembered sku to the handler. AnsPaymentPurchaseProduct and
 * PaymentRestore forward server results and restore requests. IsInit is only read in this class,
 * so whatever sets it decides whether payment requests are allowed.
 */
using UnityEngine;

/// <summary>
/// Android googlePlay iOS AppStore One
/// </summary>
public class CIAPManager
{
    private CIAPGoogle m_Google;
    private CIAPTeltalio m_Teltalio;
    /// <summary>
    /// Holds the sku between ReqPaymentPayload and AnsPaymentPayload, because the payload answer
    /// receives only the server product id. ReSetSku empties it.
    /// </summary>
    private string m_szSku = string.Empty;

    public CIAPManager(){}

    /// <summary>
    /// Read by Create and the RequestPayment methods; this class never assigns it.
    /// </summary>
    public bool IsInit { get; set; }
 
    public void Create(int idx, string val, System.Action<string> callback)
    {
        // An empty key aborts before any store handler exists, and the callback is never invoked.
        if (string.IsNullOrEmpty(val))
        {
            Debug.LogError("val is null or empty");
            return;
        }

        switch (Global.GameMgr.m_StoreType)
        {
            case EPAYMENT_STORE.EPAYMENT_STORE_GOOGLE:
                if (m_Google != null)
                {
                    // With an existing handler that is already initialised, the callback gets "0"
                    // at once and the plugin is not asked again; an uninitialised handler is
                    // simply initialised again.
                    if (IsInit)
                    {
                        if (callback != null)
                            callback("0");
                    }
                    else
                        m_Google.Init(idx, val, callback);

                    return;
                }

                m_Google = new CIAPGoogle();
                m_Google.Init(idx, val, callback);
                break;

            // The other stores accept Create without building a handler or calling the callback.
            case EPAYMENT_STORE.EPAYMENT_STORE_ONESTORE:
                break;

            case EPAYMENT_STORE.EPAYMENT_STORE_CULTURELAND:
                break;

            case EPAYMENT_STORE.EPAYMENT_STORE_APPLE:
                break;

            default:
                Debug.LogError("Out of Range create iap");
                return;
        }
        return;
    }

    //iap instance destory
    public void Destory()
    {
        if (m_Google != null) { m_Google.Destory(); m_Google = null; }
    }

    public void ReqPaymentPayload(string sku, ushort SeverProductID)
    {
        // A held CASH lock drops the request without touching the stored sku or the waiting
        // window.
        if (Global.NetworkMgr.IsNetLock(ENET_LOCK.CASH))
            return;

        // Stored for every store type, though only the Google path reads it later, in
        // AnsPaymentPayload.
        m_szSku = sku;

        switch (Global.GameMgr.m_StoreType)
        {
            case EPAYMENT_STORE.EPAYMENT_STORE_GOOGLE:
                RequestPaymentGoogle(SeverProductID);
                break;

            case EPAYMENT_STORE.EPAYMENT_STORE_ONESTORE:
                RequestPaymentOne(SeverProductID);
                break;

            case EPAYMENT_STORE.EPAYMENT_STORE_CULTURELAND:
                RequestPaymentCulture(SeverProductID);
                break;

            case EPAYMENT_STORE.EPAYMENT_STORE_APPLE:
                RequestPaymentApple(SeverProductID);
                break;

            default:
                return;
        }
    }

    private void RequestPaymentGoogle(ushort SeverProductID)
    {
        // An uninitialised store ends the wait and shows a store-specific message instead of
        // asking the server for a payload.
        if (!IsInit)
        {
            //실패시 에러처리
            Global.WindowMgr.WaitingWindow.Stop(0f);

            Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(12145),
                EMSG_BOX_STYLE.EMSG_BOX_STYLE_OK);
            return;
        }

        // Only the four Korea locales request a payload; any other locale logs an error and ends
        // the wait. The null check covers a handler cleared by Destory, since Destory leaves
        // IsInit unchanged.
        switch (GlobalValue.Loacle)
        {
            case ELOCAL.Korea_ENP:
            case ELOCAL.KOREA_OPEN:
            case ELOCAL.Korea_Test:
            case ELOCAL.KOREA_QA:

                if (m_Google == null) { Debug.LogWarning("m_Google == null"); Global.WindowMgr.WaitingWindow.Stop(0f); return; }
                Global.NetworkMgr.ReqPaymentPayload(SeverProductID);
                break;
            default:
                Debug.LogError("Out of Range... Locale");
                Global.WindowMgr.WaitingWindow.Stop(0f);
                break;
        }
    }

    private void RequestPaymentOne(ushort SeverProductID)
    {
        if (!IsInit)
        {
            Global.WindowMgr.WaitingWindow.Stop(0f);
            Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(12146),
                EMSG_BOX_STYLE.EMSG_BOX_STYLE_OK);
            return;
        }

        // For the two accepted locales this branch returns without sending any request; other
        // locales end the wait and log.
        switch (GlobalValue.Loacle)
        {
            case ELOCAL.Korea_ENP:
            case ELOCAL.KOREA_OPEN:
                break;
            default:
                Global.WindowMgr.WaitingWindow.Stop(0f);
                Debug.LogError("Out of Range... Locale");
                break;
        }
    }

    private void RequestPaymentCulture(ushort SeverProductID)
    {
        if (!IsInit)
        {
            Global.WindowMgr.WaitingWindow.Stop(0f);
            Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(12147),
                EMSG_BOX_STYLE.EMSG_BOX_STYLE_OK);
            return;
        }

        switch (GlobalValue.Loacle)
        {
            case ELOCAL.Korea_ENP:
            case ELOCAL.KOREA_OPEN:
                break;
            default:
                Global.WindowMgr.WaitingWindow.Stop(0f);
                Debug.LogError("Out of Range... Locale");
                break;
        }
    }

    private void RequestPaymentApple(ushort SeverProductID)
    {
        
    }

    public void AnsPaymentPayload(ushort ServerProductID, string payload)
    {
        // Under a CASH lock the payload answer is dropped and the wait ends, so no buy starts.
        if (Global.NetworkMgr.IsNetLock(ENET_LOCK.CASH))
        {
            Global.WindowMgr.WaitingWindow.Stop(0f);
            return;
        }

        // The sku comes from the last ReqPaymentPayload, and ServerProductID is not read. Store
        // types without a case here, such as Apple, are ignored silently.
        switch (Global.GameMgr.m_StoreType)
        {
            case EPAYMENT_STORE.EPAYMENT_STORE_GOOGLE:
                m_Google.AnsPaymentPayload(m_szSku, payload);
                break;
            case EPAYMENT_STORE.EPAYMENT_STORE_ONESTORE:
                break;
            case EPAYMENT_STORE.EPAYMENT_STORE_CULTURELAND:
                break;
        }
    }

    public void AnsPaymentPurchaseProduct(EERROR_CODE errorCode)
    {
        // Unlike AnsPaymentPayload, this method and PaymentRestore check for a missing Google
        // handler. The Apple store reaches the default branch and logs an error.
        switch (Global.GameMgr.m_StoreType)
        {
            case EPAYMENT_STORE.EPAYMENT_STORE_GOOGLE:
                if (m_Google == null) { Debug.LogWarning("Google == null"); return; }
                m_Google.AnsPaymentPurchaseProduct(errorCode);
                break;
            case EPAYMENT_STORE.EPAYMENT_STORE_ONESTORE:
                break;
            case EPAYMENT_STORE.EPAYMENT_STORE_CULTURELAND:
                break;
            default:
                {
                    Debug.LogError("Out of Range");
                    return;
                }
        }
    }

    public void PaymentRestore()
    {
        switch (Global.GameMgr.m_StoreType)
        {
            case EPAYMENT_STORE.EPAYMENT_STORE_GOOGLE:
                if (m_Google == null) { Debug.LogWarning("m_Google == null"); return; }
                m_Google.PaymentRestore();
                break;

            case EPAYMENT_STORE.EPAYMENT_STORE_ONESTORE:
                break;

            case EPAYMENT_STORE.EPAYMENT_STORE_CULTURELAND:
                break;
            default:
                {
                    Debug.LogError("Out of Range storetype");
                    return;
                }
        }
    }

    public void ReSetSku() { m_szSku = string.Empty; }

    public void OpenTeltalio()
    {
        // The Teltalio helper is created on first use and reused afterwards.
        if (m_Teltalio == null) m_Teltalio = new CIAPTeltalio();
        m_Teltalio.Open();
    }
}
