// Stand-in for the Facebook SDK for Unity (Facebook.Unity) and its MiniJSON (Facebook.MiniJSON):
// a sign-in stand-in. The account that logs in is named by the environment variable FB_USER;
// unset, the login is cancelled. A login is kept in PlayerPrefs until LogOut, and API("/me...")
// answers with that account's id and name as JSON. Replies come on a later frame.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isUnityShown);
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public interface IResult
    {
        string Error { get; }
        string RawResult { get; }
    }

    public interface ILoginResult : IResult { }

    public interface IGraphResult : IResult { }

    class Result : ILoginResult, IGraphResult
    {
        public string Error { get; set; }
        public string RawResult { get; set; }
    }

    public enum HttpMethod { GET, POST, DELETE }

    public class AccessToken
    {
        public string UserId { get; private set; }

        public static AccessToken CurrentAccessToken
        {
            get { return FB.IsLoggedIn ? new AccessToken { UserId = PlayerPrefs.GetString(FB.UserIdKey) } : null; }
        }
    }

    public static class FB
    {
        internal const string UserIdKey = "FB.UserId", UserNameKey = "FB.UserName";

        public static bool IsInitialized { get; internal set; }

        public static bool IsLoggedIn { get { return PlayerPrefs.HasKey(UserIdKey); } }

        public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity = null)
        {
            hideUnity = onHideUnity;
            Engine.Later(() =>
            {
                IsInitialized = true;
                if (onInitComplete != null)
                    onInitComplete();
            });
        }

        static HideUnityDelegate hideUnity;

        /// <summary>
        /// Does nothing here, while the SDK's ActivateApp logs an app activation event to Facebook.
        /// </summary>
        public static void ActivateApp() { }

        /// <summary>The game is hidden while the dialog asks, and shown again before the reply.</summary>
        public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            if (hideUnity != null)
                hideUnity(false);
            Engine.Later(() =>
            {
                string user = Environment.GetEnvironmentVariable("FB_USER");
                if (!string.IsNullOrEmpty(user))
                {
                    // Each login draws a new random id for the account, and the permissions
                    // argument is never read; with the SDK a given account keeps one user id, and
                    // the dialog asks for the listed permissions.
                    PlayerPrefs.SetString(UserIdKey, new System.Random().Next(100000000, 999999999).ToString());
                    PlayerPrefs.SetString(UserNameKey, user);
                }
                if (hideUnity != null)
                    hideUnity(true);
                callback(new Result { RawResult = IsLoggedIn ? "{\"access_token\":\"" + PlayerPrefs.GetString(UserIdKey) + "\"}" : "{\"cancelled\":true}" });
            });
        }

        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback, IDictionary<string, string> formData = null)
        {
            Engine.Later(() =>
            {
                // The method and formData are ignored, and any query starting with /me gives only
                // id and name, whatever fields it asks for; the Graph API runs the request as
                // given.
                if (!IsLoggedIn || !query.StartsWith("/me"))
                    callback(new Result { Error = "Not found", RawResult = "{}" });
                else
                    callback(new Result { RawResult = JsonSerializer.Serialize(new Dictionary<string, string> {
                        { "id", PlayerPrefs.GetString(UserIdKey) }, { "name", PlayerPrefs.GetString(UserNameKey) } }) });
            });
        }

        public static void LogOut()
        {
            PlayerPrefs.DeleteKey(UserIdKey);
            PlayerPrefs.DeleteKey(UserNameKey);
        }
    }
}

namespace Facebook.MiniJSON
{
    public static class Json
    {
        /// <summary>Objects become Dictionary&lt;string, object&gt;, arrays List&lt;object&gt;,
        /// whole numbers long and others double.</summary>
        public static object Deserialize(string json)
        {
            try
            {
                using (JsonDocument doc = JsonDocument.Parse(json))
                    return Convert(doc.RootElement);
            }
            catch (JsonException)
            {
                return null;
            }
        }

        static object Convert(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object: return e.EnumerateObject().ToDictionary(p => p.Name, p => Convert(p.Value));
                case JsonValueKind.Array: return e.EnumerateArray().Select(Convert).ToList();
                case JsonValueKind.String: return e.GetString();
                case JsonValueKind.Number: return e.TryGetInt64(out long l) ? (object)l : e.GetDouble();
                case JsonValueKind.True: return true;
                case JsonValueKind.False: return false;
                default: return null;
            }
        }
    }
}
