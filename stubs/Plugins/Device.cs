// Part of the platform plug-in stand-ins: a reset of the state they keep (purchases, test
// payments, signed-in users) for test isolation.

namespace Plugins
{
    public static class Device
    {
        /// <summary>
        /// Forgets every purchase, test payment, loaded store and signed-in user the stand-ins
        /// hold. Answers already queued are dropped by EngineHost.Reset, not here.
        /// </summary>
        public static void Reset()
        {
            GoogleSignInDevice.ResetState();
            SA.IOSNative.StoreKit.PaymentManager.ResetState();
            GameCenterManager.ResetState();
            Facebook.Unity.FB.ResetState();
        }
    }
}
