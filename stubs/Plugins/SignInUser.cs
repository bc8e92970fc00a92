// Part of the platform sign-in stand-ins (Google Sign-In, Game Center): the local user a sign-in
// succeeds with. The environment variable GAME_SIGNIN_USER names it as "id[:name[:email]]";
// without it every sign-in is cancelled or fails.
using System;

namespace Plugins
{
    internal static class SignInUser
    {
        public const string Variable = "GAME_SIGNIN_USER";

        /// <summary>
        /// Reads the user named by GAME_SIGNIN_USER. A missing name is the id; a missing e-mail is
        /// empty. False when the variable is unset or has no id.
        /// </summary>
        public static bool TryGet(out string id, out string name, out string email)
        {
            id = string.Empty;
            name = string.Empty;
            email = string.Empty;

            string setting = Environment.GetEnvironmentVariable(Variable);
            if (string.IsNullOrWhiteSpace(setting))
                return false;

            string[] parts = setting.Split(':');
            id = parts[0].Trim();
            if (id.Length == 0)
                return false;
            name = parts.Length > 1 && parts[1].Trim().Length > 0 ? parts[1].Trim() : id;
            email = parts.Length > 2 ? parts[2].Trim() : string.Empty;
            return true;
        }
    }
}
