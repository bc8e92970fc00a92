// Stand-in for the ONE store billing side of the game's Java plug-in (activity methods
// OneStoreIAPInit, OneStoreIAPBuy). ONE store is not reachable here, so billing answers unpaid: a
// purchase is cancelled unless a test has called SetPaidForTest for that product. Answers go to
// the GameObject "OneStoreIapManager": CallbackIAPInit with "0" (ready, the key is non-empty) or
// "1", and CallbackIAPBuy with {"result":{"code","message"[,"txid","receipt"]}}; code "0000" is a
// payment, "9100" the user's cancel.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using UnityEngine;

namespace Plugins
{
    public static class OneStoreBillingDevice
    {
        const string TARGET = "OneStoreIapManager";

        static readonly object s_Lock = new object();
        static readonly Dictionary<string, int> s_PaidForTest = new Dictionary<string, int>();
        static int s_TxCount = 0;

        internal static void Register()
        {
            AndroidJavaBridge.Register("OneStoreIAPInit", args => { Init(AndroidDevice.Arg(args, 1)); return null; });
            AndroidJavaBridge.Register("OneStoreIAPBuy", args => { Buy(AndroidDevice.Arg(args, 0), AndroidDevice.Arg(args, 1)); return null; });
        }

        internal static void ResetState()
        {
            lock (s_Lock)
            {
                s_PaidForTest.Clear();
                s_TxCount = 0;
            }
        }

        /// <summary>
        /// Lets the next purchase of the product be paid (a test's own call; nothing else pays).
        /// </summary>
        public static void SetPaidForTest(string productId)
        {
            lock (s_Lock)
            {
                int count;
                s_PaidForTest.TryGetValue(productId, out count);
                s_PaidForTest[productId] = count + 1;
            }
        }

        static void Init(string key)
        {
            string answer = string.IsNullOrEmpty(key) ? "1" : "0";
            Debug.Log("[OneStoreBilling] OneStoreIAPInit: " + (answer == "0" ? "ready" : "no key"));
            AndroidJavaBridge.UnitySendMessage(TARGET, "CallbackIAPInit", answer);
        }

        static void Buy(string productId, string payload)
        {
            Dictionary<string, object> result;
            lock (s_Lock)
            {
                int count;
                if (s_PaidForTest.TryGetValue(productId, out count) && count > 0)
                {
                    if (count == 1) s_PaidForTest.Remove(productId);
                    else s_PaidForTest[productId] = count - 1;
                    s_TxCount++;
                    string txid = string.Format("TSTORE{0:D10}", s_TxCount);
                    string receipt = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(
                        AndroidDevice.Json("txid", txid, "product", productId, "payload", payload, "nonce", Convert.ToHexString(RandomNumberGenerator.GetBytes(8)))));
                    result = new Dictionary<string, object> { { "code", "0000" }, { "message", "" }, { "txid", txid }, { "receipt", receipt } };
                }
                else
                {
                    result = new Dictionary<string, object> { { "code", "9100" }, { "message", "cancelled" } };
                }
            }
            string json = AndroidDevice.Json("result", result);
            Debug.Log("[OneStoreBilling] OneStoreIAPBuy " + productId + ": " + json);
            AndroidJavaBridge.UnitySendMessage(TARGET, "CallbackIAPBuy", json);
        }
    }
}
