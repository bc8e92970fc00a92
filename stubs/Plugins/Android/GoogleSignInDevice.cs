// Stand-in for the Google Sign-In side of the game's Java plug-in (activity methods
// GoogleSignInInit, GoogleSignOut, GoogleChangeAccount, GoogleRevokeAccess). It signs in the
// local user named by GAME_SIGNIN_USER ("id[:name[:email]]"); without it sign-in is cancelled.
// Answers go to the GameObject "GoogleOAuth" (the AccountObject singleton's object):
// CallbackGoogleSignIn with {"resultcode","id","name","email"}, CallbackGoogleSignOut and
// CallbackGoogleRevokeAccess with "0".
using UnityEngine;

namespace Plugins
{
    internal static class GoogleSignInDevice
    {
        const string TARGET = "GoogleOAuth";

        // Codes GoogleOAuth.GoogleParser knows: 0 is success, 13 CANCELED.
        const int RESULT_SUCCESS = 0;
        const int RESULT_CANCELED = 13;

        static string s_SignedInId = null;

        internal static void Register()
        {
            AndroidJavaBridge.Register("GoogleSignInInit", args => { SignIn(); return null; });
            AndroidJavaBridge.Register("GoogleSignOut", args => { SignOut("CallbackGoogleSignOut"); return null; });
            AndroidJavaBridge.Register("GoogleChangeAccount", args => { ChangeAccount(); return null; });
            AndroidJavaBridge.Register("GoogleRevokeAccess", args => { SignOut("CallbackGoogleRevokeAccess"); return null; });
        }

        internal static void ResetState()
        {
            s_SignedInId = null;
        }

        static void SignIn()
        {
            string id, name, email;
            string json;
            if (SignInUser.TryGet(out id, out name, out email))
            {
                s_SignedInId = id;
                json = AndroidDevice.Json("resultcode", RESULT_SUCCESS, "id", id, "name", name, "email", email);
                Debug.Log("[GoogleSignIn] signed in as " + id);
            }
            else
            {
                s_SignedInId = null;
                json = AndroidDevice.Json("resultcode", RESULT_CANCELED);
                Debug.Log("[GoogleSignIn] sign-in cancelled: " + SignInUser.Variable + " is not set");
            }
            AndroidJavaBridge.UnitySendMessage(TARGET, "CallbackGoogleSignIn", json);
        }

        static void SignOut(string callback)
        {
            Debug.Log("[GoogleSignIn] " + (s_SignedInId != null ? "signed out " + s_SignedInId : "sign-out with nobody signed in"));
            s_SignedInId = null;
            AndroidJavaBridge.UnitySendMessage(TARGET, callback, "0");
        }

        /// <summary>
        /// Signs out and shows the account picker again; the only account on this device is the
        /// local user, so the answer is a new sign-in result.
        /// </summary>
        static void ChangeAccount()
        {
            s_SignedInId = null;
            SignIn();
        }
    }
}
