// Stand-in for the Google Play Games side of the game's Java plug-in (activity methods
// GPGAchievementUnlock, GPGAchievement, GPGLoadAchievements, GPGSubmitScore, GPGLeaderboard).
// Play Games is not available here: every call is logged, and the one call with an answer,
// GPGLoadAchievements, answers an empty achievement list to the GameObject "GooglePG".
using UnityEngine;

namespace Plugins
{
    internal static class PlayGamesDevice
    {
        const string TARGET = "GooglePG";

        internal static void Register()
        {
            AndroidJavaBridge.Register("GPGAchievementUnlock", args => { Log("GPGAchievementUnlock " + AndroidDevice.Arg(args, 0)); return null; });
            AndroidJavaBridge.Register("GPGAchievement", args => { Log("GPGAchievement"); return null; });
            AndroidJavaBridge.Register("GPGSubmitScore", args => { Log("GPGSubmitScore " + AndroidDevice.Arg(args, 0) + " " + AndroidDevice.Arg(args, 1)); return null; });
            AndroidJavaBridge.Register("GPGLeaderboard", args => { Log("GPGLeaderboard " + AndroidDevice.Arg(args, 0)); return null; });
            AndroidJavaBridge.Register("GPGLoadAchievements", args =>
            {
                Log("GPGLoadAchievements");
                AndroidJavaBridge.UnitySendMessage(TARGET, "CallbackGPGLoadAchievements", string.Empty);
                return null;
            });
        }

        static void Log(string call)
        {
            Debug.Log("[PlayGames] " + call + " (Play Games not available)");
        }
    }
}
