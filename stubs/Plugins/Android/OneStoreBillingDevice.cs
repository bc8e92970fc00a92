// Stand-in for the ONE store billing side of the game's Java plug-in (activity methods
// OneStoreIAPInit, OneStoreIAPBuy). ONE store is not reachable here, so billing answers unpaid: every
// purchase is cancelled. Answers go to the GameObject "OneStoreIapManager": CallbackIAPInit with
// "0" (ready, the key is non-empty) or "1", and CallbackIAPBuy with {"result":{"code","message"}},
// code "9100" being the user's cancel.
using System.Collections.Generic;
using UnityEngine;

namespace Plugins
{
    public static class OneStoreBillingDevice
    {
        const string TARGET = "OneStoreIapManager";

        internal static void Register()
        {
            AndroidJavaBridge.Register("OneStoreIAPInit", args => { Init(AndroidDevice.Arg(args, 1)); return null; });
            AndroidJavaBridge.Register("OneStoreIAPBuy", args => { Buy(AndroidDevice.Arg(args, 0), AndroidDevice.Arg(args, 1)); return null; });
        }

        static void Init(string key)
        {
            string answer = string.IsNullOrEmpty(key) ? "1" : "0";
            Debug.Log("[OneStoreBilling] OneStoreIAPInit: " + (answer == "0" ? "ready" : "no key"));
            AndroidJavaBridge.UnitySendMessage(TARGET, "CallbackIAPInit", answer);
        }

        static void Buy(string productId, string payload)
        {
            string json = AndroidDevice.Json("result", new Dictionary<string, object> { { "code", "9100" }, { "message", "cancelled" } });
            Debug.Log("[OneStoreBilling] OneStoreIAPBuy " + productId + ": " + json);
            AndroidJavaBridge.UnitySendMessage(TARGET, "CallbackIAPBuy", json);
        }
    }
}
