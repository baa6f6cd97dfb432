// Stand-in for the Facebook sign-in SDK (Facebook.Unity, Facebook.MiniJSON). Init succeeds; login answers with the
// Player's --facebook id and e-mail (StandIn.FacebookAccount) or as cancelled; "/me?fields=email" answers that e-mail;
// pictures answer an error; sharing and invites answer cancelled. Callbacks run on the main thread in the next frame.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using StandIn;
using UnityEngine;

namespace StandIn
{
    /// <summary>The account that sign-in answers with; the Player sets it from --facebook ID,EMAIL. Null: login is cancelled.</summary>
    public static class FacebookAccount
    {
        public static string StandInUserId, StandInEmail;
    }
}

namespace Facebook.Unity
{
    public enum HttpMethod { GET }

    public interface IResult
    {
        string Error { get; }
        bool Cancelled { get; }
        string RawResult { get; }
        IDictionary<string, object> ResultDictionary { get; }
    }
    public interface ILoginResult : IResult { }
    public interface IShareResult : IResult { }
    public interface IGraphResult : IResult { Texture2D Texture { get; } }
    public interface IAppLinkResult : IResult
    {
        string Url { get; }
        string TargetUrl { get; }
        string Ref { get; }
        IDictionary<string, object> Extras { get; }
    }

    public class AccessToken
    {
        public static AccessToken CurrentAccessToken { get; internal set; }
        public string UserId { get; internal set; }
        public IEnumerable<string> Permissions { get; internal set; }
    }

    public static class FB
    {
        class Result : ILoginResult, IShareResult, IGraphResult
        {
            public string Error { get; set; }
            public bool Cancelled { get; set; }
            public string RawResult { get; set; }
            public IDictionary<string, object> ResultDictionary { get; set; }
            public Texture2D Texture => null;
            public static Result Of(Dictionary<string, object> d) => new Result { RawResult = JsonConvert.SerializeObject(d), ResultDictionary = d };
        }
        static Result CancelledResult() => new Result { Cancelled = true, RawResult = "{\"cancelled\":true}", ResultDictionary = new Dictionary<string, object> { ["cancelled"] = true } };

        public static bool IsInitialized { get; private set; }
        public static bool IsLoggedIn => AccessToken.CurrentAccessToken != null;

        /// <summary>
        /// onHideUnity is never called here, whereas the SDK calls it when it shows and hides its
        /// own dialogs over the game.
        /// </summary>
        public static void Init(Action onInitComplete, Action<bool> onHideUnity = null) =>
            MainThread.Post(() => { IsInitialized = true; onInitComplete?.Invoke(); });

        /// <summary>
        /// Empty here, while the SDK logs an app activation event for the app.
        /// </summary>
        public static void ActivateApp() { }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions, Action<ILoginResult> callback)
        {
            string id = FacebookAccount.StandInUserId;
            var perms = permissions.ToList();
            MainThread.Post(() =>
            {
                if (string.IsNullOrEmpty(id)) { Debug.Log("[facebook] login cancelled"); callback?.Invoke(CancelledResult()); return; }
                Debug.Log("[facebook] logged in as " + id);
                AccessToken.CurrentAccessToken = new AccessToken { UserId = id, Permissions = perms };
                callback?.Invoke(Result.Of(new Dictionary<string, object> { ["user_id"] = id, ["granted_permissions"] = perms }));
            });
        }

        public static void LogOut() => AccessToken.CurrentAccessToken = null;

        public static void API(string query, HttpMethod method, Action<IGraphResult> callback)
        {
            var token = AccessToken.CurrentAccessToken;
            string email = FacebookAccount.StandInEmail;
            Result result;
            if (query.Contains("/picture")) result = new Result { Error = "no picture" };
            else if (query != "/me?fields=email" || token == null || string.IsNullOrEmpty(email)) result = new Result { Error = "no answer for " + query };
            else result = Result.Of(new Dictionary<string, object> { ["email"] = email, ["id"] = token.UserId });
            MainThread.Post(() => callback?.Invoke(result));
        }

        static void Cancel(string what, Action<IShareResult> callback)
        {
            Debug.Log("[facebook] " + what + " cancelled");
            MainThread.Post(() => callback?.Invoke(CancelledResult()));
        }

        /// <summary>
        /// No dialog opens: both shares always answer cancelled, where the SDK shows a share dialog
        /// and reports what the user chose.
        /// </summary>
        public static void FeedShare(string toId, Uri link, string linkName, string linkCaption, string linkDescription,
            Uri picture, string mediaSource, Action<IShareResult> callback) => Cancel("feed share " + link, callback);

        public static void ShareLink(Uri contentURL, string contentTitle, string contentDescription, Uri photoURL,
            Action<IShareResult> callback) => Cancel("share " + contentURL, callback);

        public static class Mobile
        {
            public static void AppInvite(Uri appLinkUrl, Uri previewImageUrl, Action<IResult> callback) => Cancel("app invite " + appLinkUrl, callback);
        }
    }
}

// src/ names this namespace in a using directive and uses nothing from it; a namespace exists for another assembly only
// when a type is in it.
namespace Facebook.MiniJSON { internal static class Placeholder { } }
