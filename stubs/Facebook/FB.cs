// Stand-in for the Facebook SDK (Facebook.Unity): not rebuilt. Login signs in the local user
// FB.LocalUser, whose token is "token:" + its id; the Graph calls the game makes (app context,
// friends_using_app, pictures) answer from FB.LocalFriends; app invites succeed. Everything answers
// at once and logs one line. Init and login are cleared on Engine.Reset.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public enum HttpMethod
    {
        GET
    }

    public interface IResult
    {
        string Error { get; }
        bool Cancelled { get; }
        IDictionary<string, object> ResultDictionary { get; }
    }

    /// <summary>
    /// The real ILoginResult also carries the AccessToken; here it is read from
    /// AccessToken.CurrentAccessToken, which login sets.
    /// </summary>
    public interface ILoginResult : IResult
    {
    }

    public interface IGraphResult : IResult
    {
    }

    public interface IAppInviteResult : IResult
    {
    }

    public class AccessToken
    {
        public AccessToken(string tokenString, string userId)
        {
            TokenString = tokenString;
            UserId = userId;
        }

        /// <summary>Null until a login succeeds.</summary>
        public static AccessToken CurrentAccessToken { get; internal set; }

        public string TokenString { get; }
        public string UserId { get; }
    }

    public static class FB
    {
        /// <summary>Host/test hook: the user that login signs in.</summary>
        public static (string Id, string Name, string PictureUrl) LocalUser = ("fb-local-1", "Local Player", "");

        /// <summary>Host/test hook: the local user's friends (all of them use the app).</summary>
        public static readonly List<(string Id, string Name, string PictureUrl)> LocalFriends =
            new List<(string Id, string Name, string PictureUrl)>();

        static FB()
        {
            Engine.Resetting += () =>
            {
                IsInitialized = false;
                AccessToken.CurrentAccessToken = null;
            };
        }

        public static string AppId
        {
            // A fixed id; the real SDK takes the app id from the project's Facebook settings or
            // from Init.
            get { return "fb-local-app"; }
        }

        public static bool IsInitialized { get; private set; }

        public static bool IsLoggedIn
        {
            get { return AccessToken.CurrentAccessToken != null; }
        }

        public static void Init(InitDelegate onInitComplete)
        {
            Debug.Log("[Facebook] init");
            IsInitialized = true;
            if (onInitComplete != null) onInitComplete();
        }

        public static void ActivateApp()
        {
            Debug.Log("[Facebook] activate app");
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            // The permissions are only logged: no dialog is shown, and the login is never
            // cancelled or refused.
            Debug.Log("[Facebook] login " + LocalUser.Id + " (" + string.Join(", ", permissions) + ")");
            AccessToken.CurrentAccessToken = new AccessToken("token:" + LocalUser.Id, LocalUser.Id);
            if (callback != null)
            {
                callback(new Result(new Dictionary<string, object>
                {
                    {"user_id", LocalUser.Id}, {"access_token", AccessToken.CurrentAccessToken.TokenString}
                }));
            }
        }

        public static void LogOut()
        {
            Debug.Log("[Facebook] logout");
            AccessToken.CurrentAccessToken = null;
        }

        /// <summary>
        /// Answers "/{AppId}" (id and context.id), "/{context}/friends_using_app" (data: id, name) and
        /// "/{userId}/picture?..." (data.url); a user id not known, or any call while logged out, gets an Error.
        /// </summary>
        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null,
            IDictionary<string, string> formData = null)
        {
            Debug.Log("[Facebook] API " + method + " " + query +
                      (formData == null ? "" : " " + string.Join("&", formData.Select(p => p.Key + "=" + p.Value))));
            // Only the path is used; the query after '?' and the formData are dropped, so a
            // picture request gets the same 140x140 answer whatever size it asks for, where the
            // real Graph API honours those parameters.
            var result = Graph(query.Split('?')[0].Trim('/').Split('/'));
            if (callback != null) callback(result);
        }

        private static Result Graph(string[] path)
        {
            if (!IsLoggedIn)
            {
                return new Result(null, "An active access token must be used to query information about the current user.");
            }
            if (path.Length == 1 && path[0] == AppId)
            {
                return new Result(new Dictionary<string, object>
                {
                    {"id", AppId}, {"context", new Dictionary<string, object> {{"id", "context-" + AppId}}}
                });
            }
            if (path.Length == 2 && path[0] == "context-" + AppId && path[1] == "friends_using_app")
            {
                var data = LocalFriends
                    .Select(f => (object) new Dictionary<string, object> {{"id", f.Id}, {"name", f.Name}})
                    .ToList();
                return new Result(new Dictionary<string, object> {{"data", data}});
            }
            if (path.Length == 2 && path[1] == "picture")
            {
                var user = path[0] == LocalUser.Id ? LocalUser : LocalFriends.FirstOrDefault(f => f.Id == path[0]);
                if (user.Id != null)
                {
                    return new Result(new Dictionary<string, object>
                    {
                        {"data", new Dictionary<string, object> {{"url", user.PictureUrl}, {"width", 140}, {"height", 140}}}
                    });
                }
            }
            return new Result(null, "(#803) Some of the aliases you requested do not exist: " + string.Join("/", path));
        }

        public static class Mobile
        {
            public static void AppInvite(Uri appLinkUrl, Uri previewImageUrl, FacebookDelegate<IAppInviteResult> callback)
            {
                // No dialog is shown and neither link is checked; the real SDK reports what the
                // user did in the invite dialog.
                Debug.Log("[Facebook] app invite " + appLinkUrl + " preview " + previewImageUrl);
                if (callback != null) callback(new Result(new Dictionary<string, object> {{"did_complete", true}}));
            }
        }

        private class Result : ILoginResult, IGraphResult, IAppInviteResult
        {
            public Result(IDictionary<string, object> resultDictionary, string error = null)
            {
                ResultDictionary = resultDictionary;
                Error = error;
            }

            public string Error { get; }
            /// <summary>
            /// Always false, whereas the real result is true when the user backs out of a login or
            /// dialog.
            /// </summary>
            public bool Cancelled { get { return false; } }
            public IDictionary<string, object> ResultDictionary { get; }
        }
    }
}
