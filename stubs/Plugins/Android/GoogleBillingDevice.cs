// Stand-in for the Google Play billing side of the game's Java plug-in (activity methods IAPInit,
// IAPBuy, IAPConsume, IAPRestore). Google Play is not reachable here, so billing answers unpaid:
// every purchase completes as cancelled and nothing is ever owned. Answers go to the GameObject
// "GoogleIAP" (CallbackIAPInit, CallbackIAPBuy, CallbackIAPConsume, CallbackIAPRestore) as the
// JSON that SPurchase reads.
using System;
using System.Security.Cryptography;
using UnityEngine;

namespace Plugins
{
    public static class GoogleBillingDevice
    {
        const string TARGET = "GoogleIAP";

        // Google Play billing response codes and the IabHelper's own.
        const int BILLING_RESPONSE_RESULT_ITEM_NOT_OWNED = 8;
        const int IABHELPER_USER_CANCELLED = -1005;

        internal static void Register()
        {
            AndroidJavaBridge.Register("IAPInit", args => { Init(AndroidDevice.Arg(args, 0)); return null; });
            AndroidJavaBridge.Register("IAPBuy", args => { Buy(AndroidDevice.Arg(args, 0), AndroidDevice.Arg(args, 1)); return null; });
            AndroidJavaBridge.Register("IAPConsume", args => { Consume(); return null; });
            AndroidJavaBridge.Register("IAPRestore", args => { Restore(); return null; });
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
            string json = AndroidDevice.Json("Response", IABHELPER_USER_CANCELLED, "Sku", sku, "Payload", payload);
            Debug.Log("[GoogleBilling] IAPBuy " + sku + ": " + json);
            AndroidJavaBridge.UnitySendMessage(TARGET, "CallbackIAPBuy", json);
        }

        /// <summary>
        /// Nothing is ever owned: the answer is ITEM_NOT_OWNED.
        /// </summary>
        static void Consume()
        {
            string json = AndroidDevice.Json("Response", BILLING_RESPONSE_RESULT_ITEM_NOT_OWNED);
            Debug.Log("[GoogleBilling] IAPConsume: " + json);
            AndroidJavaBridge.UnitySendMessage(TARGET, "CallbackIAPConsume", json);
        }

        /// <summary>
        /// Nothing paid is waiting: the answer is an empty string.
        /// </summary>
        static void Restore()
        {
            Debug.Log("[GoogleBilling] IAPRestore: nothing to restore");
            AndroidJavaBridge.UnitySendMessage(TARGET, "CallbackIAPRestore", string.Empty);
        }
    }
}
