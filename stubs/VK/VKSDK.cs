// Stand-in for the VK SDK (VK.Unity): not rebuilt. Login signs in the local user VKSDK.LocalUser,
// whose token is "token:" + its id; the API methods the game calls answer at once, in VK's JSON
// shape, from VKSDK.LocalFriends: apps.getFriendsList (ids, or with extended=1 objects with id,
// first_name, last_name, photo_200; paged by offset/count), users.get (photo_200), apps.sendRequest,
// wall.post and groups.join (these succeed). A call while logged out gets error 5, an unknown
// method error 3. Each call logs one line. Init and login are cleared on Engine.Reset.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using UnityEngine;

namespace VK.Unity
{
    public enum Scope
    {
        FRIENDS,
        OFFLINE,
        MESSAGES,
        WALL
    }

    public class VKAccessToken
    {
        public VKAccessToken(string tokenString)
        {
            TokenString = tokenString;
        }

        public string TokenString { get; }
    }

    public class VKError
    {
        /// <summary>0 when the call succeeded.</summary>
        public int errorCode;
    }

    public class AuthResponse
    {
    }

    public class APICallResponse
    {
        public VKError error = new VKError();
        public string responseJsonString;
    }

    public static class VKSDK
    {
        /// <summary>Host/test hook: the user that login signs in.</summary>
        public static (string Id, string Name, string PictureUrl) LocalUser = ("vk-local-1", "Local Player", "");

        /// <summary>Host/test hook: the local user's friends; a name's first space splits first_name from last_name.</summary>
        public static readonly List<(string Id, string Name, string PictureUrl)> LocalFriends =
            new List<(string Id, string Name, string PictureUrl)>();

        private static int _nextId;

        static VKSDK()
        {
            Engine.Resetting += () =>
            {
                IsInitialized = false;
                AccessToken = null;
                UserId = null;
            };
        }

        public static bool IsInitialized { get; private set; }

        public static bool IsLoggedIn
        {
            get { return AccessToken != null; }
        }

        /// <summary>Null until a login succeeds.</summary>
        public static VKAccessToken AccessToken { get; private set; }

        public static string UserId { get; private set; }

        public static void Init(Action onInitialized)
        {
            Debug.Log("[VK] init");
            IsInitialized = true;
            if (onInitialized != null) onInitialized();
        }

        public static void Login(List<Scope> scope, Action<AuthResponse> callback)
        {
            Debug.Log("[VK] login " + LocalUser.Id + " (" + string.Join(", ", scope) + ")");
            AccessToken = new VKAccessToken("token:" + LocalUser.Id);
            UserId = LocalUser.Id;
            if (callback != null) callback(new AuthResponse());
        }

        public static void Logout()
        {
            Debug.Log("[VK] logout");
            AccessToken = null;
            UserId = null;
        }

        public static void API(string method, Dictionary<string, string> parameters, Action<APICallResponse> callback)
        {
            Debug.Log("[VK] API " + method + " " + string.Join("&", parameters.Select(p => p.Key + "=" + p.Value)));
            var response = new APICallResponse();
            var answer = IsLoggedIn
                ? Answer(method, parameters)
                : new VKError {errorCode = 5};
            if (answer is VKError)
            {
                response.error = (VKError) answer;
            }
            else
            {
                response.responseJsonString = JsonSerializer.Serialize(new Dictionary<string, object> {{"response", answer}});
            }
            if (callback != null) callback(response);
        }

        private static object Answer(string method, Dictionary<string, string> parameters)
        {
            switch (method)
            {
                case "apps.getFriendsList":
                    var offset = parameters.ContainsKey("offset") ? int.Parse(parameters["offset"]) : 0;
                    var count = parameters.ContainsKey("count") ? int.Parse(parameters["count"]) : 20;
                    var page = LocalFriends.Skip(offset).Take(count);
                    var items = parameters.ContainsKey("extended") && parameters["extended"] == "1"
                        ? page.Select(User).ToList()
                        : page.Select(f => (object) f.Id).ToList();
                    return new Dictionary<string, object> {{"count", LocalFriends.Count}, {"items", items}};
                case "users.get":
                    var id = parameters["user_ids"];
                    var user = id == LocalUser.Id ? LocalUser : LocalFriends.FirstOrDefault(f => f.Id == id);
                    return user.Id == null
                        ? new VKError {errorCode = 113}
                        : (object) new List<object> {User(user)};
                case "apps.sendRequest":
                    return ++_nextId;
                case "wall.post":
                    return new Dictionary<string, object> {{"post_id", ++_nextId}};
                case "groups.join":
                    return 1;
            }
            return new VKError {errorCode = 3};
        }

        private static object User((string Id, string Name, string PictureUrl) user)
        {
            var space = user.Name.IndexOf(' ');
            return new Dictionary<string, object>
            {
                {"id", user.Id},
                {"first_name", space < 0 ? user.Name : user.Name.Substring(0, space)},
                {"last_name", space < 0 ? "" : user.Name.Substring(space + 1)},
                {"photo_200", user.PictureUrl}
            };
        }
    }
}
