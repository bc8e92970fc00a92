// Stand-in for the push (Google Cloud Messaging) side of the game's Java plug-in (activity method
// GCMRegister). Push is not available here: registration answers the error "not available" to
// the GameObject the game names, by UnitySendMessage(name, "OnGCMError", ...), and no token is
// ever issued.
using UnityEngine;

namespace Plugins
{
    internal static class GcmDevice
    {
        internal static void Register()
        {
            AndroidJavaBridge.Register("GCMRegister", args =>
            {
                string target = AndroidDevice.Arg(args, 0);
                Debug.Log("[GCM] GCMRegister for '" + target + "': push is not available");
                AndroidJavaBridge.UnitySendMessage(target, "OnGCMError", "not available");
                return null;
            });
        }
    }
}
