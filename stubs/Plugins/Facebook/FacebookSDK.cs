// Stand-in for the Facebook Unity SDK (namespace Facebook.Unity): FB, AccessToken and the result
// types. Facebook is not reachable here. Sign-in succeeds only for the local user named by the
// GAME_SIGNIN_USER setting ("id[:name[:email]]"), else it is cancelled; that user's Facebook
// friends are those the GAME_SIGNIN_FRIENDS setting names ("id:name[:plays],...": the ones marked
// plays play the game, the others can be invited); an app request made while signed in is
// delivered to the ids it names. Callbacks arrive on the next frame, as the SDK's do.
using System;
using System.Collections.Generic;
using System.Text.Json;
using Plugins;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void FacebookDelegate<T>(T result) where T : IResult;
    public enum HttpMethod { GET, POST, DELETE }

    public interface IResult
    {
        string Error { get; }
        bool Cancelled { get; }
        string RawResult { get; }
        IDictionary<string, object> ResultDictionary { get; }
    }

    public interface ILoginResult : IResult { AccessToken AccessToken { get; } }
    public interface IGraphResult : IResult { }
    public interface IAppRequestResult : IResult
    {
        string RequestID { get; }
        IEnumerable<string> To { get; }
    }

    /// <summary>The signed-in user's token.</summary>
    public class AccessToken
    {
        internal AccessToken(string userId, IEnumerable<string> permissions)
        {
            UserId = userId;
            Permissions = new List<string>(permissions ?? new string[0]);
            TokenString = "standin-" + userId;
            ExpirationTime = DateTime.UtcNow.AddDays(60);
        }

        public static AccessToken CurrentAccessToken { get; internal set; }
        public string UserId { get; private set; }
        public string TokenString { get; private set; }
        public IEnumerable<string> Permissions { get; private set; }
        public DateTime ExpirationTime { get; private set; }
    }

    /// <summary>One answer: its raw JSON text and the decoded dictionary (objects as
    /// Dictionary&lt;string, object&gt;, arrays as List&lt;object&gt;, as the SDK's MiniJSON gives them).</summary>
    class Result : ILoginResult, IGraphResult, IAppRequestResult
    {
        public string Error { get; set; }
        public bool Cancelled { get; set; }
        public string RawResult { get; set; }
        public IDictionary<string, object> ResultDictionary { get; set; }
        public AccessToken AccessToken { get; set; }
        public string RequestID { get; set; }
        public IEnumerable<string> To { get; set; }

        public static Result Json(string raw)
        {
            return new Result { RawResult = raw, ResultDictionary = Decode(JsonDocument.Parse(raw).RootElement) as Dictionary<string, object> };
        }

        public static Result Failed(string error)
        {
            return new Result { Error = error, RawResult = "{\"error\":" + JsonSerializer.Serialize(error) + "}" };
        }

        public static Result Cancel()
        {
            return new Result { Cancelled = true, RawResult = "{\"cancelled\":true}", ResultDictionary = new Dictionary<string, object> { { "cancelled", true } } };
        }

        static object Decode(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    Dictionary<string, object> d = new Dictionary<string, object>();
                    foreach (JsonProperty p in e.EnumerateObject()) d[p.Name] = Decode(p.Value);
                    return d;
                case JsonValueKind.Array:
                    List<object> l = new List<object>();
                    foreach (JsonElement x in e.EnumerateArray()) l.Add(Decode(x));
                    return l;
                case JsonValueKind.String: return e.GetString();
                case JsonValueKind.Number: return e.TryGetInt64(out long n) ? (object)n : e.GetDouble();
                case JsonValueKind.True: return true;
                case JsonValueKind.False: return false;
                default: return null;
            }
        }
    }

    public static class FB
    {
        static string s_UserName = string.Empty;
        static long s_RequestCount = 0;

        public static bool IsInitialized { get; private set; }
        public static bool IsLoggedIn { get { return AccessToken.CurrentAccessToken != null; } }

        public static void Init(InitDelegate onInitComplete)
        {
            IsInitialized = true;
            Debug.Log("[Facebook] initialized (stand-in: only " + SignInUser.Variable + " can sign in)");
            if (onInitComplete != null) EngineHost.Post(() => onInitComplete());
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            Result result;
            string id, name, email;
            if (!IsInitialized)
            {
                result = Result.Failed("FB.Init has not been called");
            }
            else if (SignInUser.TryGet(out id, out name, out email))
            {
                AccessToken.CurrentAccessToken = new AccessToken(id, permissions);
                s_UserName = name;
                result = Result.Json(JsonSerializer.Serialize(new Dictionary<string, object> { { "user_id", id }, { "access_token", AccessToken.CurrentAccessToken.TokenString } }));
                result.AccessToken = AccessToken.CurrentAccessToken;
                Debug.Log("[Facebook] signed in as " + id);
            }
            else
            {
                result = Result.Cancel();
                Debug.Log("[Facebook] sign-in cancelled: " + SignInUser.Variable + " is not set");
            }
            Answer(callback, result);
        }

        public static void LogOut()
        {
            Debug.Log("[Facebook] " + (IsLoggedIn ? "signed out " + AccessToken.CurrentAccessToken.UserId : "sign-out with nobody signed in"));
            AccessToken.CurrentAccessToken = null;
            s_UserName = string.Empty;
        }

        public const string FriendsVariable = "GAME_SIGNIN_FRIENDS";

        /// <summary>The friends GAME_SIGNIN_FRIENDS names that play the game (bPlays) or not, as Graph API rows {id, name}.</summary>
        static List<Dictionary<string, object>> Friends(bool bPlays)
        {
            List<Dictionary<string, object>> rows = new List<Dictionary<string, object>>();
            foreach (string entry in (Environment.GetEnvironmentVariable(FriendsVariable) ?? string.Empty).Split(','))
            {
                string[] parts = entry.Split(':');
                string id = parts[0].Trim();
                if (id.Length == 0 || (parts.Length > 2 && parts[2].Trim() == "plays") != bPlays)
                    continue;
                rows.Add(new Dictionary<string, object> { { "id", id }, { "name", parts.Length > 1 && parts[1].Trim().Length > 0 ? parts[1].Trim() : id } });
            }
            return rows;
        }

        /// <summary>Graph API: "/me" answers the signed-in user; "/me/friends" the friends who play and
        /// "/me/invitable_friends" the others (GAME_SIGNIN_FRIENDS); anything else is an error.</summary>
        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback)
        {
            Result result;
            string path = (query ?? string.Empty).Split('?')[0].TrimEnd('/');
            if (!IsLoggedIn)
                result = Result.Failed("not signed in to Facebook");
            else if (method == HttpMethod.GET && (path == "/me/friends" || path == "/me/invitable_friends"))
                result = Result.Json(JsonSerializer.Serialize(new Dictionary<string, object> { { "data", Friends(path == "/me/friends") } }));
            else if (method == HttpMethod.GET && path == "/me")
                result = Result.Json(JsonSerializer.Serialize(new Dictionary<string, object> { { "id", AccessToken.CurrentAccessToken.UserId }, { "name", s_UserName } }));
            else
                result = Result.Failed("Graph API " + method + " " + path + " is not available");
            Debug.Log("[Facebook] API " + method + " " + query + ": " + result.RawResult);
            Answer(callback, result);
        }

        /// <summary>Sends an app request (an invite) to the given ids: signed in, it is delivered and answered
        /// with a request id and the recipients; signed out, or naming nobody, the dialog is cancelled.</summary>
        public static void AppRequest(string message, IEnumerable<string> to, IEnumerable<object> filters, IEnumerable<string> excludeIds,
            int? maxRecipients, string data, string title, FacebookDelegate<IAppRequestResult> callback)
        {
            Result result;
            List<string> ids = new List<string>(to ?? new string[0]);
            if (!IsLoggedIn || ids.Count == 0)
            {
                result = Result.Cancel();
            }
            else
            {
                string requestId = (++s_RequestCount).ToString("D10");
                result = Result.Json(JsonSerializer.Serialize(new Dictionary<string, object> { { "request", requestId }, { "to", ids } }));
                result.RequestID = requestId;
                result.To = ids;
            }
            Debug.Log("[Facebook] AppRequest \"" + title + "\": " + result.RawResult);
            Answer(callback, result);
        }

        static void Answer<T>(FacebookDelegate<T> callback, Result result) where T : IResult
        {
            if (callback != null) EngineHost.Post(() => callback((T)(IResult)result));
        }

        /// <summary>Forgets the signed-in user and the initialization (test isolation).</summary>
        internal static void ResetState()
        {
            IsInitialized = false;
            AccessToken.CurrentAccessToken = null;
            s_UserName = string.Empty;
        }
    }
}
