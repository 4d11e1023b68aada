// Stand-in for the Prime31 Facebook plugin (Facebook sign-in and the Graph API). A local user signs
// in: the machine user (Environment.UserName) is the Facebook user, and a login makes the session
// valid with an access token derived from it (the same on every run). Friends, posts, scores and graph
// requests answer at once, all but scores from an in-memory store: GET on a path gives {"data": [what
// POSTs stored there]}, DELETE removes an entry; everything before a login answers with an error string.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Prime31
{
    public enum HTTPVerb { GET, POST, DELETE = 3 }

    public enum FacebookSessionLoginBehavior { FallbackToWebViewOnly = 3 }

    public class P31Error
    {
        public string message;
        public override string ToString() => message;
    }

    public class FacebookFriend { public string id; }
    public class FacebookFriendsResult { public List<FacebookFriend> data = new List<FacebookFriend>(); }
    public class FacebookMeResult { public string id; public string name; public string email; public string locale; }

    public static class FacebookManager
    {
        private static bool _failNextLogin;

        public static event Action sessionOpenedEvent;
        public static event Action<P31Error> loginFailedEvent;

        /// <summary>The stand-in's test hook: the next login raises loginFailedEvent instead of opening a session.</summary>
        public static void FailNextLogin() => _failNextLogin = true;

        internal static void SignIn()
        {
            if (_failNextLogin)
            {
                // As from the plugin's dialog, the failure comes later (next frame), after the caller's own code.
                _failNextLogin = false;
                Action failed = null;
                failed = () =>
                {
                    UnityEngine.UnityHost.BeforeFrame -= failed;
                    loginFailedEvent?.Invoke(new P31Error { message = "Facebook login failed" });
                };
                UnityEngine.UnityHost.BeforeFrame += failed;
                return;
            }
            Facebook.instance.accessToken = "EAAP31" + Facebook.Hash("token:" + Facebook.UserId).ToString("x16");
            sessionOpenedEvent?.Invoke();
        }
    }

    public static class FacebookAndroid
    {
        /// <summary>Nothing to set up.</summary>
        public static void init(bool printKeyHash = true) { }
        public static bool isSessionValid() => !string.IsNullOrEmpty(Facebook.instance.accessToken);
        public static string getAccessToken() => Facebook.instance.accessToken ?? "";
        /// <summary>Signs in at once (sessionOpenedEvent), or fails after FacebookManager.FailNextLogin.</summary>
        public static void loginWithPublishPermissions(string[] permissions) => FacebookManager.SignIn();
        public static void logout() => Facebook.instance.accessToken = null;
        /// <summary>There is no login dialog, so this changes nothing.</summary>
        public static void setSessionLoginBehavior(FacebookSessionLoginBehavior loginBehavior) { }
    }

    public class Facebook
    {
        private const string NotSignedIn = "Facebook session is not valid: log in first";
        private static Facebook _instance;
        private readonly Dictionary<string, List<object>> _graph = new Dictionary<string, List<object>>();
        private int _nextId;

        public string accessToken;

        public static Facebook instance => _instance ??= new Facebook();

        internal static string UserName => string.IsNullOrEmpty(Environment.UserName) ? "player" : Environment.UserName;

        /// <summary>A numeric id, the same for the same machine user.</summary>
        internal static string UserId => "10" + (Hash(UserName) % 10000000000000UL).ToString("D13");

        private bool SignedIn => !string.IsNullOrEmpty(accessToken);

        public void getMe(Action<string, FacebookMeResult> completionHandler)
        {
            string locale = CultureInfo.CurrentCulture.Name.Replace('-', '_');
            completionHandler(SignedIn ? null : NotSignedIn, !SignedIn ? null : new FacebookMeResult
                { id = UserId, name = UserName, email = UserName + "@localhost", locale = locale.Length > 0 ? locale : "en_US" });
        }

        /// <summary>The friends are the entries (their ids) POSTed to "me/friends".</summary>
        public void getFriends(Action<string, FacebookFriendsResult> completionHandler)
        {
            if (!SignedIn)
            {
                completionHandler(NotSignedIn, null);
                return;
            }
            var result = new FacebookFriendsResult();
            if (_graph.TryGetValue("me/friends", out var stored))
                result.data.AddRange(stored.OfType<IDictionary<string, object>>()
                    .Select(e => new FacebookFriend { id = Text(e, "id") }));
            completionHandler(null, result);
        }

        public void graphRequest(string path, HTTPVerb verb, Action<string, object> completionHandler) =>
            graphRequest(path, verb, null, completionHandler);

        /// <summary>
        /// GET answers {"data": [...]}. POST adds the parameters with a new "id" to the path and answers
        /// {"id": ...}; a POST with method=delete is a DELETE. DELETE removes the entry with that id
        /// ({"success": true}), and answers an error when there is none.
        /// </summary>
        public void graphRequest(string path, HTTPVerb verb, Dictionary<string, object> parameters, Action<string, object> completionHandler)
        {
            completionHandler ??= delegate { };
            if (!SignedIn)
            {
                completionHandler(NotSignedIn, null);
                return;
            }
            string key = (path ?? "").Trim('/');
            if (verb == HTTPVerb.POST && parameters != null && parameters.TryGetValue("method", out var method)
                && "delete".Equals(method as string, StringComparison.OrdinalIgnoreCase))
                verb = HTTPVerb.DELETE;

            if (verb == HTTPVerb.GET)
            {
                _graph.TryGetValue(key, out var stored);
                completionHandler(null, new Dictionary<string, object> { { "data", new List<object>(stored ?? new List<object>()) } });
            }
            else if (verb == HTTPVerb.DELETE)
            {
                bool removed = false;
                foreach (var list in _graph.Values)
                    removed |= list.RemoveAll(e => e is IDictionary<string, object> d && Text(d, "id") == key) > 0;
                if (removed) completionHandler(null, new Dictionary<string, object> { { "success", true } });
                else completionHandler("(#803) Unknown path or object: " + path, null);
            }
            else
            {
                var entry = parameters == null ? new Dictionary<string, object>() : new Dictionary<string, object>(parameters);
                entry["id"] = UserId + "_" + ++_nextId;
                if (!_graph.TryGetValue(key, out var stored))
                    _graph[key] = stored = new List<object>();
                stored.Add(entry);
                completionHandler(null, new Dictionary<string, object> { { "id", entry["id"] } });
            }
        }

        /// <summary>A POST to "me/feed".</summary>
        public void postMessageWithLink(string message, string link, string linkName, Action<string, object> completionHandler) =>
            graphRequest("me/feed", HTTPVerb.POST,
                new Dictionary<string, object> { { "message", message }, { "link", link }, { "name", linkName } }, completionHandler);

        /// <summary>Answers true, or false before a login.</summary>
        public void postScore(int score, Action<bool> completionHandler)
        {
            completionHandler?.Invoke(SignedIn);
        }

        private static string Text(IDictionary<string, object> entry, string key) =>
            entry.TryGetValue(key, out var value) ? value?.ToString() : null;

        internal static ulong Hash(string text) =>
            text.Aggregate(14695981039346656037UL, (hash, c) => (hash ^ c) * 1099511628211UL);
    }

    public static class Utils
    {
        /// <summary>Logs the object's text; dictionaries and lists are written as JSON.</summary>
        public static void logObject(object obj) =>
            UnityEngine.Debug.Log(obj == null ? "null" : obj is IDictionary || obj is IList ? MiniJSON.Json.Serialize(obj) : obj.ToString());
    }
}
