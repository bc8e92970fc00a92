/*
 * Wraps the IGAWorks Unity Android plugin for session tracking, Adbrix first-time, retention and
 * purchase events, and a deferred-link listener. Init must run first, because every tracking
 * method returns silently until it has. Purchases are reported in two steps: SetPrice stores the
 * transaction id, SKU, price and currency code in fields, and Buy sends them with the purchase
 * log's Adbrix name, then clears most of them.
 */
using System;
using System.Xml.Serialization;
using IgaworksUnityAOS;
using UnityEngine;

public class CIgaworksManager
{
    /// <summary>
    /// Starts true, so the first StartApp call sends the retention event; the FirstLoginInGame
    /// setter can re-arm or suppress it.
    /// </summary>
    private bool m_bFirstLoginInGame = true;
    private bool m_bIgaworksInit;
    private bool m_bStartInit;
    private string m_transactionId;
    private string m_iapSku;
    private double m_price;
    private string m_priceCode;

    public CIgaworksManager()
    {

    }

    public bool FirstLoginInGame
    {
        set
        {
            m_bFirstLoginInGame = value;
        }
    }

    public void Init()
    {
        // Repeated calls are no-ops, so the plugin is initialised only once per instance.
        if (m_bIgaworksInit)
            return;
        IgaworksUnityPluginAOS.InitPlugin();
        m_bIgaworksInit = true;
    }

    public void InitStart()
    {
        if (m_bStartInit)
            return;
        IgaworksUnityPluginAOS.Common.setDeferredLinkListener();
        IgaworksUnityPluginAOS.OnReceiveDeferredLink = mOnReceiveDeferredLink;
        m_bStartInit = true;
    }

    // Call this when application is started.
    public void StartSession()
    {
        // Calls made before Init are dropped, not queued.
        if (!m_bIgaworksInit)
            return;
        IgaworksUnityPluginAOS.Common.startSession();
    }

    // Call this when application is ended.
    public void EndSession()
    {
        if (!m_bIgaworksInit)
            return;
        IgaworksUnityPluginAOS.Common.endSession();
    }

    // Call this when login completed
    public void LoginComplete()
    {
        if (!m_bIgaworksInit)
            return;
        IgaworksUnityPluginAOS.Adbrix.firstTimeExperience("login_complete");
    }

    // Call this when character created completed
    public void CharacterComplete()
    {
        if (!m_bIgaworksInit)
            return;
        IgaworksUnityPluginAOS.Adbrix.firstTimeExperience("char_complete");
    }

    // Call this when app is started.
    public void StartApp()
    {
        if (!m_bIgaworksInit)
            return;
        if (m_bFirstLoginInGame)
        {
            // Cleared before sending, so later StartApp calls send nothing until the flag is set
            // true again.
            m_bFirstLoginInGame = false;
            IgaworksUnityPluginAOS.Adbrix.retention("StartApp");
        }
    }

    // Call this when Buy item
    public void Buy(SCashPurchaseLogName? PurchaslogData)
    {
        if (!m_bIgaworksInit)
            return;
        if (!PurchaslogData.HasValue)
            return;
        // Quantity is fixed at 1. Without a prior SetPrice, the id, SKU and price are whatever was
        // last stored, or the values cleared by the previous Buy.
        IgaworksUnityPluginAOS.Adbrix.purchase(m_transactionId, m_iapSku, PurchaslogData.Value.AdbrixAndroidName, m_price, 1, m_priceCode, "Buying 분석");

        // Reset so a second Buy without a new SetPrice does not resend the same transaction;
        // m_priceCode is kept.
        m_transactionId = string.Empty;
        m_iapSku = string.Empty;
        m_price = 0 ;
    }

    private void mOnReceiveDeferredLink(string deeplink)
    {
        if (!m_bIgaworksInit)
            return;
        Debug.Log(String.Format("mOnReceiveDeferredLink deeplink: {0}", deeplink));
    }

    public void SetPrice(string transactionid, string iapsku, double price, string priceCode)
    {
        if (!m_bIgaworksInit)
            return;
        m_transactionId = transactionid;
        m_price = price;
        m_iapSku = iapsku;

        // A null or empty code falls back to a currency chosen from the selected language.
        if( string.IsNullOrEmpty(priceCode))
        {
            m_priceCode = GetCurrency();
        }
        else
        {
            m_priceCode = priceCode;
        }

    }

    

    private string GetCurrency()
    {
        ELOCAL local = GlobalValue.Loacle;
        // Outside the two SouthEastAsia locales the result is null, so m_priceCode becomes null.
        if(ELOCAL.SouthEastAsia_Test != local && ELOCAL.SouthEastAsia != local)
        {
            Debug.Log("Why? Check System");
            return null;
        }

        switch (GlobalLocal.SelectLanguage)
        {
            // Korean and English both map to USD, as does any language not listed here.
            case ELANGUAGE_TYPE.kor:
            case ELANGUAGE_TYPE.eng:
                return IgaworksUnityPluginAOS.Adbrix.Currency.US_USD;
            case ELANGUAGE_TYPE.chn:
                return IgaworksUnityPluginAOS.Adbrix.Currency.CH_CNY;
            case ELANGUAGE_TYPE.idn:
                return IgaworksUnityPluginAOS.Adbrix.Currency.ID_IDR;
            case ELANGUAGE_TYPE.tha:
                return IgaworksUnityPluginAOS.Adbrix.Currency.TH_THB;
            case ELANGUAGE_TYPE.vnm:
                return IgaworksUnityPluginAOS.Adbrix.Currency.VN_VND;
            default:
                Debug.Log("Why? Check System");
                return IgaworksUnityPluginAOS.Adbrix.Currency.US_USD;
            }
    }
} 
