/*
 * Drives Google Play purchases through a GoogleIAP component created on its own GameObject, and
 * turns each JSON reply from it into server requests and message boxes. Init creates or reuses the
 * component and asks it to initialise with the locale, store type, index and key.
 * AnsPaymentPayload starts a buy for a server-issued payload and, on a good response, forwards the
 * token and order id to the server. AnsPaymentPurchaseProduct then consumes the purchase and
 * reports the outcome, while PaymentRestore resends any purchase the component still reports.
 * Every method works on the single m_Google reference, and AnsPaymentPayload uses it without a
 * null check, so Init must run first.
 */
using UnityEngine;
using System;

/// <summary>
/// CIAPHandler Android Version
/// </summary>
public class CIAPGoogle
{
    //monobehaviour 상속 하는 google 안드로이드 플러그인 GoogleIAP
    private GoogleIAP m_Google = null;

    public CIAPGoogle() { }
    //초기화 - Index 와 Google IAP 결제용 키를 서버에 보내서 비교후 bool 값으로 전달 해줌.
    //Ans_PaymentInit_Google 에서 받음  콜백으로 전달   (true - IsInit , false - IsNotInit)
    public void Init(int idx, string val, System.Action<string> callback)
    {
        // The component is created only once; repeated Init calls reuse it and only send the
        // initialisation request again.
        if (m_Google == null)
            m_Google = new GameObject("GoogleIAP").AddComponent<GoogleIAP>();

        m_Google.RequestlAPInit(GlobalValue.Loacle, Global.GameMgr.m_StoreType, idx, val, callback);
    }

    //destory Monobehaviour GoogleIAP
    public void Destory()
    {
        if (m_Google != null)
        {
            GameObject.Destroy(m_Google);
            // Clearing the reference lets a later Init build a fresh component instead of reusing
            // the destroyed one.
            m_Google = null;
        }
    }

    public void AnsPaymentPayload(string sku, string payload)
    {
        string _payload = payload;
        string _sku = sku;
        // The buy result arrives through this callback as a JSON string. Every failure branch
        // below first calls ReqCancelPaymentPurchase with the same payload, so the server-side
        // payload is released before the user sees a message box.
        m_Google.RequestlAPBuy(_sku, _payload, (string json) =>
        {
            if (string.IsNullOrEmpty(json))
            {
                Global.NetworkMgr.ReqCancelPaymentPurchase(_payload);
                Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(12081),
                    EMSG_BOX_STYLE.EMSG_BOX_STYLE_OK);
                return;
            }
            // The literal string "error" is handled apart from an empty reply and gets its own
            // message text.
            if (json == "error")
            {
                Global.NetworkMgr.ReqCancelPaymentPurchase(_payload);
                Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(12145),
                  EMSG_BOX_STYLE.EMSG_BOX_STYLE_OK);
                return;
            }
            SPurchase purchase = new SPurchase(json);
            // Response is cast to EIABHELPER_ERROR. Only BILLING_RESPONSE_RESULT_OK breaks out of
            // the switch and reaches the server request after it; every other value returns early.
            switch ((EIABHELPER_ERROR)purchase.Response)
            {
                case EIABHELPER_ERROR.BILLING_RESPONSE_RESULT_OK:
                    break;

                //이미 구매한 항목이면 프리미엄 이용권 구매페이지로
                case EIABHELPER_ERROR.IABHELPER_ITEM_ALREADY_OWNED:
                    Global.NetworkMgr.ReqCancelPaymentPurchase(_payload);
                    Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(12068),
                        EMSG_BOX_STYLE.EMSG_BOX_STYLE_OKCANCEL,
                        null,
                        (bool bResult) =>
                        {
                            // The restore option opens only if the user confirms and the hero menu
                            // window is currently active; otherwise nothing more happens.
                            if (bResult)
                            {
                                CHeroMenuWindow pWindow = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.WINDOW_HERO_MENU);
                                if (pWindow != null)
                                    pWindow.ShowGameOption(EWINDOW_SELECT.GameOptionRestore);
                            }
                        });
                    return;

                //메일주소 없어서 코드 오류로. 이경우는 테스트 계정이나. 잘못된 PurchaseInfo 전달된경우.
                //구글에서 정상 결제 된 유저에게만 PurchaseInfo가 전달됨 무조건 발생하면 안되는 코드. - 6008
                case EIABHELPER_ERROR.IABHELPER_UNKNOWN_PURCHASE_RESPONSE:
                    Global.NetworkMgr.ReqCancelPaymentPurchase(_payload);
                    Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(12062),
                                             EMSG_BOX_STYLE.EMSG_BOX_STYLE_OK);
                    return;

                //취소한 항목
                case EIABHELPER_ERROR.IABHELPER_USER_CANCELLED:
                    Global.NetworkMgr.ReqCancelPaymentPurchase(_payload);
                    Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(12061),
                                             EMSG_BOX_STYLE.EMSG_BOX_STYLE_OK);
                    return;

                //일반적 오류메시지 - 6018 , WebView - Support Message 호출 및 Browser OPEN - 테스트나 일반적이지 않은 결제에서 발생.
                default:
                    // The raw response code is formatted into the text, so an unlisted code such
                    // as 7 is shown to the user by its number.
                    string message = string.Format(IGlobal.DataMgr.GetInterFaceText(12063), purchase.Response);
                    Global.NetworkMgr.ReqCancelPaymentPurchase(_payload);
                    Global.WindowMgr.CreateMsgBox(message,
                             EMSG_BOX_STYLE.EMSG_BOX_STYLE_OKCANCEL,
                             null,
                             (bool bResult) =>
                             {
                                 if (bResult)
                                 {
                                     CWebNoticeWindow pWindow = Global.WindowMgr.GetDynamicWindow<CWebNoticeWindow>(EWINDOW_ID.ID_NOTICE_WINDOW);
                                     if (pWindow != null)
                                         pWindow.Init(EWEB_TYPE.URL, IGlobal.DataMgr.GetInterFaceText(791), IGlobal.DataMgr.GetInterFaceText(13200));
                                 }
                             });
                    return;
            }

            //purchaseinfo 에선 orderid 옴. 서버에 전달.
            Global.IgawMgr.SetPrice(purchase.OrderId, purchase.Sku, purchase.Price, purchase.PriceCode);
            // The waiting window started here is stopped by AnsPaymentPurchaseProduct, which ends
            // it on every path.
            Global.WindowMgr.WaitingWindow.Play(true, true, false, null);
            // A null or empty order id is sent as string.Empty. For example, a reply with a token
            // but no order id still reaches the server, with "" in the order id slot.
            if (string.IsNullOrEmpty(purchase.OrderId))
                Global.NetworkMgr.ReqPaymentPurchaseProduct(_sku, purchase.Token, string.Empty, purchase.Payload);
            else
                Global.NetworkMgr.ReqPaymentPurchaseProduct(_sku, purchase.Token, purchase.OrderId, purchase.Payload);
            });
        // This runs right after the buy request is issued, before the callback. The waiting window
        // is therefore down while the buy is pending, and the callback plays it again only on
        // success.
        Global.WindowMgr.WaitingWindow.Stop(0f);
    }

    public void AnsPaymentPurchaseProduct(EERROR_CODE errorCode)
    {
        // Only OK, USER_CANCELLED and BAD_RESPONSE go on to the consume step. Any other code shows
        // the error text looked up by the code's absolute value, so -12 reads entry 12, and then
        // ends the wait.
        if (errorCode != EERROR_CODE.BILLING_RESPONSE_RESULT_OK
            && errorCode != EERROR_CODE.IABHELPER_USER_CANCELLED
            && errorCode != EERROR_CODE.IABHELPER_BAD_RESPONSE)
        {
                Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetErrorText(System.Math.Abs((short)errorCode)),
                EMSG_BOX_STYLE.EMSG_BOX_STYLE_OK);

            Global.WindowMgr.WaitingWindow.Stop(0f);
            return;
        }

        Global.WindowMgr.WaitingWindow.Play(true, true, false, null);
        // Consume is requested in all three accepted cases, including USER_CANCELLED and
        // BAD_RESPONSE. The message shown afterwards depends on both the consume result and the
        // server code.
        m_Google.RequestlAPConsume( (string json) =>
        {

            // A Response of 0 means the consume succeeded, and each accepted server code then gets
            // its own message.
            if (new SPurchase(json).Response == 0)
            {
                if (errorCode == EERROR_CODE.BILLING_RESPONSE_RESULT_OK)
                {
                    Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(12060),
                        EMSG_BOX_STYLE.EMSG_BOX_STYLE_OK);
                }
                else if (errorCode == EERROR_CODE.IABHELPER_USER_CANCELLED)
                {
                    Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(12067),
                        EMSG_BOX_STYLE.EMSG_BOX_STYLE_OK);
                }
                else if (errorCode == EERROR_CODE.IABHELPER_BAD_RESPONSE)
                {
                    Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetErrorText(System.Math.Abs((short)errorCode)),
                             EMSG_BOX_STYLE.EMSG_BOX_STYLE_OK);     
                }
            }
            else
            {
                //딜레이 후 error
                if (errorCode == EERROR_CODE.IABHELPER_BAD_RESPONSE)
                {
                    // When the consume fails, only BAD_RESPONSE produces a message; OK and
                    // USER_CANCELLED end without one.
                    Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetErrorText(System.Math.Abs((short)errorCode)),
                            EMSG_BOX_STYLE.EMSG_BOX_STYLE_OK);
                }
            }
            // Reached on every consume reply, so the wait started before RequestlAPConsume always
            // ends here.
            Global.WindowMgr.WaitingWindow.Stop(0f);
        });
    }

    //requestRestoreTransactions
    public void PaymentRestore()
    {
        // Without a component there is nothing to query, so restore is refused with only a log
        // warning.
        if (m_Google == null)
        {
            Debug.LogWarning("IAP == null");
            return;
        }

        // While the CASH lock is held, restore does nothing, not even show a message.
        if (Global.NetworkMgr.IsNetLock(ENET_LOCK.CASH))
            return;

        //Google IAP Check Restore - 결과를 서버에 보내준다.
        m_Google.RequestlAPRestore( (string json) =>
        {
            //일치하는 정보가 없을때..
            if (string.IsNullOrEmpty(json))
            {
                Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(12067), EMSG_BOX_STYLE.EMSG_BOX_STYLE_OK);
                return;
            }
            //있을시 서버에 전달
            SPurchase moPurchase = new SPurchase(json);
            // Restored purchases go through the same ReqPaymentPurchaseProduct call as a new buy.
            // SetPrice is called only when an order id exists, whereas the buy path always calls
            // it.
            if (string.IsNullOrEmpty(moPurchase.OrderId))
                Global.NetworkMgr.ReqPaymentPurchaseProduct(moPurchase.Sku, moPurchase.Token, string.Empty, moPurchase.Payload);
            else { 
                Global.IgawMgr.SetPrice(moPurchase.OrderId, moPurchase.Sku, moPurchase.Price, moPurchase.PriceCode);
                Global.NetworkMgr.ReqPaymentPurchaseProduct(moPurchase.Sku, moPurchase.Token, moPurchase.OrderId, moPurchase.Payload);
            }
        });
    }
}
