// Stand-in for the IGAWorks (Adbrix) analytics plug-in for Android (namespace IgaworksUnityAOS).
// There is no analytics service here: every call is written to the log and nothing is sent.
// A deferred link never arrives.
using System;
using UnityEngine;

namespace IgaworksUnityAOS
{
    public static class IgaworksUnityPluginAOS
    {
        /// <summary>
        /// Called with a deferred deep link when the service delivers one; never called here.
        /// </summary>
        public static Action<string> OnReceiveDeferredLink;

        static void Log(string call)
        {
            Debug.Log("[IGAWorks] " + call + " (analytics not available)");
        }

        public static void InitPlugin()
        {
            Log("InitPlugin");
        }

        public static class Common
        {
            public static void setDeferredLinkListener()
            {
                Log("setDeferredLinkListener");
            }

            public static void startSession()
            {
                Log("startSession");
            }

            public static void endSession()
            {
                Log("endSession");
            }
        }

        public static class Adbrix
        {
            /// <summary>
            /// Currency codes a purchase is reported in (ISO 4217).
            /// </summary>
            public static class Currency
            {
                public const string US_USD = "USD";
                public const string CH_CNY = "CNY";
                public const string ID_IDR = "IDR";
                public const string TH_THB = "THB";
                public const string VN_VND = "VND";
            }

            public static void firstTimeExperience(string name)
            {
                Log("firstTimeExperience " + name);
            }

            public static void retention(string name)
            {
                Log("retention " + name);
            }

            public static void purchase(string orderId, string productId, string productName, double price, int quantity, string currency, string category)
            {
                Log(string.Format("purchase order={0} product={1} name={2} price={3} quantity={4} currency={5} category={6}",
                    orderId, productId, productName, price, quantity, currency, category));
            }
        }
    }
}
