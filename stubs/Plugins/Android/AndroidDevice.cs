// Stand-in for the Android device side of the game's Java plug-ins: the methods the game calls on
// the Unity activity through AndroidJavaObject.Call (Google billing, Google sign-in, Play Games,
// ONE store billing, GCM push)
// are registered with the engine stand-in's AndroidJavaBridge when this assembly loads. Their
// answers go back the way the Java side sends them, by UnitySendMessage to a named GameObject, at
// the start of the next frame.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Text.Json;
using UnityEngine;

namespace Plugins
{
    internal static class AndroidDevice
    {
        /// <summary>
        /// Registers every device-side method with AndroidJavaBridge. The engine stand-in runs
        /// this when the first Java call is made (it loads this assembly and its module
        /// initializer).
        /// </summary>
#pragma warning disable CA2255 // a module initializer is how this library plugs into the engine
        [ModuleInitializer]
#pragma warning restore CA2255
        internal static void Register()
        {
            GoogleBillingDevice.Register();
            GoogleSignInDevice.Register();
            PlayGamesDevice.Register();
            OneStoreBillingDevice.Register();
            GcmDevice.Register();
        }

        internal static string Arg(object[] args, int index)
        {
            if (args == null || index >= args.Length || args[index] == null)
                return string.Empty;
            return Convert.ToString(args[index], System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// A JSON object with the members in the given order.
        /// </summary>
        internal static string Json(params object[] keysAndValues)
        {
            Dictionary<string, object> members = new Dictionary<string, object>();
            for (int i = 0; i + 1 < keysAndValues.Length; i += 2)
                members[(string)keysAndValues[i]] = keysAndValues[i + 1];
            return JsonSerializer.Serialize(members);
        }
    }
}
