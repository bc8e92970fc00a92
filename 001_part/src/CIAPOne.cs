/*
 * Handles purchases through the OneStoreIapManager component and keeps a local record of pending
 * purchases in a CPayLoader backed by loader.txt. AnsPaymentPayload records the payload before
 * buying and saves the returned transaction id and receipt after a good reply, then sends them to
 * the server. AnsPaymentPurchaseProduct removes the record named by m_SelectPayload.
 * PaymentRestore resends a stored record that holds both values, and CheckRestoreIAP returns false
 * and offers the restore option when the record already holds the given product id. Init must run
 * first, because it creates both the component and the payloader that the other methods use
 * without null checks.
 */
using UnityEngine;


/// <summary>
/// CIAPHandler One Mobile Version
/// </summary>

public class CIAPOne
{
    private OneStoreIapManager m_One;
    private Util.CPayLoader    m_Payloader;
    private string             m_SelectPayload;

    public CIAPOne(){}

    //Initialize - 
    public void Init(int idx, string val, System.Action<string> callback)
    {
        if (m_One == null)
            m_One = new GameObject("OneStoreIapManager").AddComponent<OneStoreIapManager>();
        
        m_One.RequestlAPInit(GlobalValue.Loacle, Global.GameMgr.m_StoreType, idx, val, callback);

        // The payloader is created once, with its file name fixed, and Destory drops it together
        // with the component.
        if (m_Payloader == null) m_Payloader = new Util.CPayLoader("loader.txt");
    }
    //destory
    public void Destory()
    {
        if (m_One != null)
        {
            GameObject.Destroy(m_One);
            m_One = null;
            // The payloader reference is cleared only when a component existed, so a later Init
            // builds both again.
            m_Payloader = null;
        }
    }

    /// <summary>
    /// 기존 원스토어에서 key값이랑 productID 붙여서 프리미엄 버프코드로 만들어서 사용했을때는
    /// 프리미엄 버프 재구매를 먼저 시도하나. 원스토어는 구매내역을 검사함. 전체.
    /// 현재 파일에 있는 payload에는 ProductId만 있으면됨.
    /// 상품 관리이므로 원스토어 보의에선 상품번호가 프리미엄 버프의 ProductId이지만 구매시 payloader 를 활용해서
    /// 매칭확인하면될껏임.
    /// </summary>
    /// <param name="productId"></param>
    /// <returns></returns>
    public bool CheckRestoreIAP(string productId)
    {
        m_Payloader.Load();

        // True lets the purchase go ahead: nothing blocks it when there is no stored payload or
        // the stored one is for a different product. Only a matching product id returns false,
        // after offering the restore option.
        if (m_Payloader.IsPayload())
        {
            if (m_Payloader.IsProductId(productId))
            {
                Global.WindowMgr.WaitingWindow.Stop(0f);
                Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(12068),
                    EMSG_BOX_STYLE.EMSG_BOX_STYLE_OKCANCEL,
                    null,
                    (bool bResult) =>
                    {
                        if (bResult)
                        {
                            CHeroMenuWindow pWindow = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.WINDOW_HERO_MENU);
                            if (pWindow != null)
                                pWindow.ShowGameOption(EWINDOW_SELECT.GameOptionRestore);
                        }
                    });
                return  false;
            }
            return true;
        }
        return true;
    }

    /// <summary>
    /// 원스토어에서 구매하는 루틴만 작성하여야 되므로 Ans_P_Purcase_Goods 의 루틴을 여기로 옮겨야할듯함.
    /// 그리고 CheckBuyItem 루틴을 변경하여야됨.
    /// 기본적으로 RequestPurchase 를 일단호출하고 이후에 결제하는 과정에서
    /// Attach를 호출해서 이미 Client 는 결재완료 상태를 만들어 놓고
    /// 이후에 Ans_P_Purchase_Goods 가 들어올대  CheckBuyItem을 호출시키면됨.
    ///  payload + purchaseid 를 로컬에 저장후 Ans_Payment_Purchase_Goods 호출
    /// </summary>
    /// <param name="payload"></param>
    public void AnsPaymentPayload(string purchaseId, string payload)
    {
        // The payload and purchase id are written to the file before the buy starts, so a record
        // exists while the store call is pending. Each failure branch below removes it and saves
        // again.
        m_Payloader.CreatePayload(payload, purchaseId);
        m_Payloader.Save();
        // Remembered so that AnsPaymentPurchaseProduct removes this record once the server
        // answers.
        m_SelectPayload = payload;

        m_One.RequestlAPBuy(purchaseId, payload, (string json) =>
        {
            // An empty reply only logs; the saved record, the server payload and the waiting
            // window are all left as they are.
            if (string.IsNullOrEmpty(json))
            {
                Debug.Log("RequestlAPBuy json == null");
                return;
            }

            SimpleJSON.JSONNode jsonObj = null;
            SimpleJSON.JSONNode data = SimpleJSON.JSON.Parse(json);
            if (data != null)
            {
                jsonObj = data["result"];
                if(jsonObj != null)
                {
                    string code = jsonObj["code"].Value;
                    string msg = jsonObj["message"].Value;

                    // Any code other than "0000" is a failure. The text is "ErrorCode:" plus code
                    // and message, so code "1234" with message "fail" gives "ErrorCode:1234 fail",
                    // while code "9100" shows the message alone.
                    if (code != "0000")
                    {
                        string msgText = string.Format("ErrorCode:{0} {1}", code, msg);
                        if(code == "9100")
                        {
                            msgText = msg;
                        }
                        // Each failure path removes the record, saves the file, plays the waiting
                        // window and cancels the payload on the server before showing its box.
                        m_Payloader.Remove(payload);
                        m_Payloader.Save();
                        Global.WindowMgr.WaitingWindow.Play(true, true, false, null);
                        Global.NetworkMgr.ReqCancelPaymentPurchase(payload);
                        Global.WindowMgr.CreateMsgBox(msgText, EMSG_BOX_STYLE.EMSG_BOX_STYLE_OK);
                        return;
                    }
                }
                else 
                {
                    m_Payloader.Remove(payload);
                    m_Payloader.Save();
                    Global.WindowMgr.WaitingWindow.Play(true, true, false, null);
                    Global.NetworkMgr.ReqCancelPaymentPurchase(payload);
                    Global.WindowMgr.CreateMsgBox("error result is null", EMSG_BOX_STYLE.EMSG_BOX_STYLE_OK);
                    return;
                }
            }
            else
            {
                m_Payloader.Remove(payload);
                m_Payloader.Save();
                Global.WindowMgr.WaitingWindow.Play(true, true, false, null);
                Global.NetworkMgr.ReqCancelPaymentPurchase(payload);
                Global.WindowMgr.CreateMsgBox("error JSON Parser", EMSG_BOX_STYLE.EMSG_BOX_STYLE_OK);
                return;
            }

            // Reached only when the result node exists with code "0000", so jsonObj is non-null
            // here because every other branch returned.
            string txId      = jsonObj["txid"].Value;
            string receipt   = jsonObj["receipt"].Value;
            // The transaction id and receipt are saved next to the payload so that PaymentRestore
            // can resend them later.
            m_Payloader.Add(payload, txId, receipt);
            m_Payloader.Save();
            Global.WindowMgr.WaitingWindow.Play(true, true, false, null);
            // The transaction id fills both the first slot and the order id slot, the same places
            // where the Google path passes the sku and the order id.
            Global.NetworkMgr.ReqPaymentPurchaseProduct(txId, receipt, txId, payload);
        });
    }

    public void AnsPaymentPurchaseProduct(EERROR_CODE errorCode)
    {
        // The selected record is removed before the code is inspected, so it is dropped on success
        // and on every error code alike.
        m_Payloader.Remove(m_SelectPayload);
        m_Payloader.Save();

        switch (errorCode)
        {
            case EERROR_CODE.BILLING_RESPONSE_RESULT_OK:
                Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(12060),
                                EMSG_BOX_STYLE.EMSG_BOX_STYLE_OK);
                break;

            case EERROR_CODE.IABHELPER_USER_CANCELLED:
                Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(12067),
                                EMSG_BOX_STYLE.EMSG_BOX_STYLE_OK);
                break;

            default:
                // Other codes look up error text by absolute value, so -30 reads entry 30.
                Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetErrorText(System.Math.Abs((short)errorCode)),
                                EMSG_BOX_STYLE.EMSG_BOX_STYLE_OK);
                break;
        }
        Global.WindowMgr.WaitingWindow.Stop(0f);
    }

    /// <summary>
    /// 원스토어 재구매 항목을 가져옴 - 프리미엄 버프를 UseBuff 서버에 보내준다. - 이경우 구매할때마다 IAP 를 확인함.
    /// </summary>
    public void PaymentRestore()
    {
        if (m_One == null)
        {
            Debug.LogWarning("IAP == null");
            return;
        }
        if (Global.NetworkMgr.IsNetLock(ENET_LOCK.CASH))
            return;

        m_Payloader.Load();

        if (m_Payloader.IsPayload())
        {
                // Only one payload, the one GetPayload returns, is handled per call.
                m_SelectPayload = m_Payloader.GetPayload();

                Util.SPayloadData? data = m_Payloader.GetData(m_SelectPayload);

                // A record missing the transaction id or the receipt cannot be sent, so it is
                // removed and saved with no message shown.
                if (string.IsNullOrEmpty(data.Value.txId) ||
                    string.IsNullOrEmpty(data.Value.receipt))
                {
                    m_Payloader.Remove(m_SelectPayload);
                    m_Payloader.Save();
                    return;
                }

                Global.WindowMgr.WaitingWindow.Play(true, true, false, null);
                // Resent exactly as in the buy path. Because m_SelectPayload was set above,
                // AnsPaymentPurchaseProduct removes this record afterwards.
                Global.NetworkMgr.ReqPaymentPurchaseProduct(data.Value.txId, data.Value.receipt, data.Value.txId, m_SelectPayload);
                return;
        }
        // Reached only when the file holds no payload.
        Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(12067), EMSG_BOX_STYLE.EMSG_BOX_STYLE_OK);
    }
}
