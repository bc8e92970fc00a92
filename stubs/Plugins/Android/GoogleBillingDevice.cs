// Stand-in for the Google Play billing side of the game's Java plug-in (activity methods IAPInit,
// IAPBuy, IAPConsume, IAPRestore). Google Play is not reachable here, so billing answers unpaid:
// a purchase completes as cancelled unless a test has called SetPaidForTest for that sku. Answers
// go to the GameObject "GoogleIAP" (CallbackIAPInit, CallbackIAPBuy, CallbackIAPConsume,
// CallbackIAPRestore) as the JSON that SPurchase reads.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using UnityEngine;

namespace Plugins
{
    public static class GoogleBillingDevice
    {
        const string TARGET = "GoogleIAP";

        // Google Play billing response codes and the IabHelper's own.
        const int BILLING_RESPONSE_RESULT_OK = 0;
        const int BILLING_RESPONSE_RESULT_ITEM_ALREADY_OWNED = 7;
        const int BILLING_RESPONSE_RESULT_ITEM_NOT_OWNED = 8;
        const int IABHELPER_USER_CANCELLED = -1005;

        class Purchase
        {
            public string Sku;
            public string Payload;
            public string OrderId;
            public string Token;
        }

        static readonly object s_Lock = new object();
        static readonly Dictionary<string, int> s_PaidForTest = new Dictionary<string, int>();
        // Paid purchases not consumed yet, oldest first.
        static readonly List<Purchase> s_Owned = new List<Purchase>();
        static int s_OrderCount = 0;

        internal static void Register()
        {
            AndroidJavaBridge.Register("IAPInit", args => { Init(AndroidDevice.Arg(args, 0)); return null; });
            AndroidJavaBridge.Register("IAPBuy", args => { Buy(AndroidDevice.Arg(args, 0), AndroidDevice.Arg(args, 1)); return null; });
            AndroidJavaBridge.Register("IAPConsume", args => { Consume(); return null; });
            AndroidJavaBridge.Register("IAPRestore", args => { Restore(); return null; });
        }

        internal static void ResetState()
        {
            lock (s_Lock)
            {
                s_PaidForTest.Clear();
                s_Owned.Clear();
                s_OrderCount = 0;
            }
        }

        /// <summary>
        /// Test hook: the next purchase of this sku is paid. Each call pays for one purchase.
        /// </summary>
        public static void SetPaidForTest(string sku)
        {
            lock (s_Lock)
            {
                int count;
                s_PaidForTest.TryGetValue(sku, out count);
                s_PaidForTest[sku] = count + 1;
            }
        }

        /// <summary>
        /// Sets up billing with the app's public key (base64 X.509 RSA key). An empty or malformed
        /// key fails: the answer is "0" for success and "1" for failure.
        /// </summary>
        static void Init(string base64PublicKey)
        {
            bool ok = IsPublicKey(base64PublicKey);
            Debug.Log(ok ? "[GoogleBilling] IAPInit: billing set up" : "[GoogleBilling] IAPInit: invalid or empty public key");
            AndroidJavaBridge.UnitySendMessage(TARGET, "CallbackIAPInit", ok ? "0" : "1");
        }

        static bool IsPublicKey(string base64PublicKey)
        {
            if (string.IsNullOrEmpty(base64PublicKey))
                return false;
            try
            {
                using (RSA rsa = RSA.Create())
                {
                    rsa.ImportSubjectPublicKeyInfo(Convert.FromBase64String(base64PublicKey), out _);
                }
                return true;
            }
            catch (FormatException)
            {
                return false;
            }
            catch (CryptographicException)
            {
                return false;
            }
        }

        static void Buy(string sku, string payload)
        {
            string json;
            lock (s_Lock)
            {
                if (s_Owned.Exists(p => p.Sku == sku))
                {
                    json = AndroidDevice.Json("Response", BILLING_RESPONSE_RESULT_ITEM_ALREADY_OWNED, "Sku", sku, "Payload", payload);
                }
                else if (TakePaidForTest(sku))
                {
                    s_OrderCount++;
                    Purchase purchase = new Purchase();
                    purchase.Sku = sku;
                    purchase.Payload = payload;
                    purchase.OrderId = string.Format("GPA.0000-0000-0000-{0:D5}", s_OrderCount);
                    purchase.Token = Convert.ToHexString(RandomNumberGenerator.GetBytes(16)).ToLowerInvariant();
                    s_Owned.Add(purchase);
                    json = ToJson(BILLING_RESPONSE_RESULT_OK, purchase);
                }
                else
                {
                    json = AndroidDevice.Json("Response", IABHELPER_USER_CANCELLED, "Sku", sku, "Payload", payload);
                }
            }
            Debug.Log("[GoogleBilling] IAPBuy " + sku + ": " + json);
            AndroidJavaBridge.UnitySendMessage(TARGET, "CallbackIAPBuy", json);
        }

        static bool TakePaidForTest(string sku)
        {
            int count;
            if (!s_PaidForTest.TryGetValue(sku, out count) || count <= 0)
                return false;
            if (count == 1)
                s_PaidForTest.Remove(sku);
            else
                s_PaidForTest[sku] = count - 1;
            return true;
        }

        /// <summary>
        /// Consumes the oldest owned purchase; with none the answer is ITEM_NOT_OWNED.
        /// </summary>
        static void Consume()
        {
            string json;
            lock (s_Lock)
            {
                if (s_Owned.Count > 0)
                {
                    Purchase purchase = s_Owned[0];
                    s_Owned.RemoveAt(0);
                    json = ToJson(BILLING_RESPONSE_RESULT_OK, purchase);
                }
                else
                {
                    json = AndroidDevice.Json("Response", BILLING_RESPONSE_RESULT_ITEM_NOT_OWNED);
                }
            }
            Debug.Log("[GoogleBilling] IAPConsume: " + json);
            AndroidJavaBridge.UnitySendMessage(TARGET, "CallbackIAPConsume", json);
        }

        /// <summary>
        /// Answers the oldest owned (paid, not consumed) purchase, or an empty string when there is
        /// none.
        /// </summary>
        static void Restore()
        {
            string json;
            lock (s_Lock)
            {
                json = s_Owned.Count > 0 ? ToJson(BILLING_RESPONSE_RESULT_OK, s_Owned[0]) : string.Empty;
            }
            Debug.Log("[GoogleBilling] IAPRestore: " + (json.Length > 0 ? json : "nothing to restore"));
            AndroidJavaBridge.UnitySendMessage(TARGET, "CallbackIAPRestore", json);
        }

        static string ToJson(int response, Purchase purchase)
        {
            // The price is not known without the store; an empty price code lets the game take
            // the currency of its locale.
            return AndroidDevice.Json(
                "Response", response,
                "Sku", purchase.Sku,
                "Payload", purchase.Payload,
                "OrderId", purchase.OrderId,
                "Token", purchase.Token,
                "Price", 0.0,
                "PriceCode", string.Empty);
        }
    }
}
