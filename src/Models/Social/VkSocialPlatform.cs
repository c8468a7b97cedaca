/*
 * Implements the base social platform contract with the VK Unity SDK: status properties read
 * VKSDK, and the data and social actions each send one VK API method with a string parameter
 * dictionary and pass a result to the delegate. Fetch operations share one pattern: a nonzero
 * error code, or an exception while reading the JSON reply, yields an empty list or null instead
 * of partial data, and exceptions are logged. Single-user invites, wall posts and group joins
 * report only whether the error code was zero. The app invite shows the game's own dialog through
 * DialogsManager instead of calling VK.
 */
using System;
using System.Collections.Generic;
using Fillwords.Controllers.Dialogs;
using Fillwords.Utils;
using SimpleJSON;
using UnityEngine;
using VK.Unity;

namespace Fillwords.Models.Social
{
    public class VkSocialPlatform : BaseSocialPlatform
    {
        public override SocialPlatform SocialPlatform
        {
            get { return SocialPlatform.Vk; }
        }

        public override bool IsInitialized
        {
            get { return VKSDK.IsInitialized; }
        }

        public override bool IsLoggedIn
        {
            get { return VKSDK.IsLoggedIn; }
        }

        public override string AccessToken
        {
            get { return VKSDK.AccessToken.TokenString; }
        }

        public override string UserId
        {
            get { return VKSDK.UserId.ToString(); }
        }

        public override void Init(InitDelegate initDelegate = null)
        {
            // VKSDK.Init always gets a callback, which forwards only when a delegate was given.
            VKSDK.Init(() =>
                {
                    if (initDelegate != null) initDelegate();
                }
            );
        }

        public override void ActivateApp()
        {
        }

        public override void GetFriendsUsingApp(FriendsUsingAppDelegate friendsUsingAppDelegate)
        {
            // Unlike the Facebook lookup, the cap is applied by VK through count, so no trimming
            // happens on the client.
            var method = "apps.getFriendsList";
            var parameters = new Dictionary<string, string>();
            parameters.Add("count", SocialSettings.ScoreListRequestMaxFriendsCount.ToString());
            parameters.Add("type", "request");

            VKSDK.API(method, parameters, result =>
                {
                    var apiError = result.error;
                    // Any nonzero error code reports an empty list rather than null, so callers
                    // can iterate the result directly.
                    if (apiError.errorCode != 0)
                    {
                        if (friendsUsingAppDelegate != null)
                        {
                            friendsUsingAppDelegate(new List<string>());
                        }

                        return;
                    }

                    try
                    {
                        var json = JSON.Parse(result.responseJsonString);
                        var ids = new List<string>();
                        // Without extended, each item is a bare id, so its Value is taken as the
                        // id string.
                        foreach (JSONNode item in json["response"]["items"].AsArray)
                        {
                            ids.Add(item.Value);
                        }

                        if (friendsUsingAppDelegate != null)
                        {
                            friendsUsingAppDelegate(ids);
                        }
                    }
                    catch (Exception e)
                    {
                        // Any exception while reading the reply also reports an empty list, then
                        // logs the method name and exception.
                        if (friendsUsingAppDelegate != null)
                        {
                            friendsUsingAppDelegate(new List<string>());
                        }

                        Debug.Log("VK " + method + ": FAIL. Exception during request. " + e);
                    }
                }
            );
        }

        public override void LogIn(LogInDelegate logInDelegate)
        {
            // The requested scopes cover the API calls made here, including friends for the friend
            // lists and wall for wall.post.
            var scope = new List<Scope>
            {
                Scope.FRIENDS,
                Scope.OFFLINE,
                Scope.MESSAGES,
                Scope.WALL
            };

            // The delegate runs on any login response, successful or not; IsLoggedIn tells the
            // outcome.
            VKSDK.Login(scope, response => { if (logInDelegate != null) logInDelegate(); });
        }

        public override void LogOut()
        {
            VKSDK.Logout();
        }

        public override void AppInvite(AppInviteDelegate inviteDelegate)
        {
            // No VK API call: the game's own invite dialog is shown and its result is passed
            // straight to the delegate.
            Singleton<DialogsManager>.Instance.ShowAppInviteDialog(result =>
            {
                if (inviteDelegate != null)
                {
                    inviteDelegate(result);
                }
            });
        }

        public override void GetUserProfilePictureUrl(string userId,
            GetUserProfilePictureUrlDelegate getUserProfilePictureUrlDelegate)
        {
            var method = "users.get";
            var parameters = new Dictionary<string, string>();
            // A single id is requested, so only the first element of the response array is read,
            // taking its photo_200 field.
            parameters.Add("user_ids", userId);
            parameters.Add("fields", "photo_200");

            VKSDK.API(method, parameters, result =>
                {
                    var apiError = result.error;
                    // Errors and parse failures both report null instead of a URL.
                    if (apiError.errorCode != 0)
                    {
                        if (getUserProfilePictureUrlDelegate != null)
                        {
                            getUserProfilePictureUrlDelegate(null);
                        }

                        return;
                    }

                    try
                    {
                        var json = JSON.Parse(result.responseJsonString);
                        var url = json["response"].AsArray[0]["photo_200"].Value;

                        if (getUserProfilePictureUrlDelegate != null)
                        {
                            getUserProfilePictureUrlDelegate(url);
                        }
                    }
                    catch (Exception e)
                    {
                        if (getUserProfilePictureUrlDelegate != null)
                        {
                            getUserProfilePictureUrlDelegate(null);
                        }

                        Debug.Log("VK " + method + ": FAIL. Exception during request. " + e);
                    }
                }
            );
        }

        public override void GetFriendsToInvite(int maxCount, int offset,
            GetFriendsToInviteDelegate getFriendsToInviteDelegate)
        {
            var method = "apps.getFriendsList";
            var parameters = new Dictionary<string, string>();
            // extended=1 makes each item an object with id, first_name, last_name and photo_200
            // fields rather than a bare id.
            parameters.Add("extended", "1");
            parameters.Add("count", maxCount.ToString());
            // count and offset page through the list, e.g. maxCount 20 with offset 40 asks for the
            // third page of 20.
            parameters.Add("offset", offset.ToString());
            parameters.Add("fields", "photo_200");

            VKSDK.API(method, parameters, result =>
                {
                    var apiError = result.error;
                    if (apiError.errorCode != 0)
                    {
                        if (getFriendsToInviteDelegate != null)
                        {
                            getFriendsToInviteDelegate(new List<SocialUserInfo>());
                        }

                        return;
                    }

                    try
                    {
                        var json = JSON.Parse(result.responseJsonString);
                        var friends = new List<SocialUserInfo>();
                        foreach (JSONNode item in json["response"]["items"].AsArray)
                        {
                            // The display name spans two lines, first name then last name joined
                            // by a newline, e.g. "First\nLast".
                            friends.Add(new SocialUserInfo((string) item["id"],
                                (string) item["first_name"] + "\n" + (string) item["last_name"],
                                (string) item["photo_200"]));
                        }

                        if (getFriendsToInviteDelegate != null)
                        {
                            getFriendsToInviteDelegate(friends);
                        }
                    }
                    catch (Exception e)
                    {
                        // An exception anywhere in the loop discards friends already parsed and
                        // reports an empty list.
                        if (getFriendsToInviteDelegate != null)
                        {
                            getFriendsToInviteDelegate(new List<SocialUserInfo>());
                        }

                        Debug.Log("VK " + method + ": FAIL. Exception during request. " + e);
                    }
                }
            );
        }

        public override void InviteUser(string userId, string inviteText,
            InviteUserDelegate inviteUserDelegate)
        {
            var method = "apps.sendRequest";
            var parameters = new Dictionary<string, string>();
            parameters.Add("user_id", userId);
            parameters.Add("text", inviteText);
            // Only the error code decides the outcome; the reply body is not read.
            parameters.Add("type", "invite");

            VKSDK.API(method, parameters, result =>
                {
                    var apiError = result.error;
                    if (inviteUserDelegate != null)
                    {
                        inviteUserDelegate(apiError.errorCode == 0);
                    }
                }
            );
        }

        public override void PostMessage(string attachments, string message,
            PostMessageDelegate postMessageDelegate)
        {
            var method = "wall.post";
            var parameters = new Dictionary<string, string>();
            parameters.Add("message", message);
            // guid gets a new random value on every call so VK treats each post as new rather than
            // a repeat of an earlier one.
            parameters.Add("guid", UnityEngine.Random.Range(0f, 1f).ToString());
            parameters.Add("attachments", attachments);

            VKSDK.API(method, parameters, result =>
                {
                    var apiError = result.error;
                    if (postMessageDelegate != null)
                    {
                        postMessageDelegate(apiError.errorCode == 0);
                    }
                }
            );
        }

        public override void JoinGroup(string groupId, JoinGroupDelegate joinGroupDelegate)
        {
            var method = "groups.join";
            var parameters = new Dictionary<string, string>();
            parameters.Add("group_id", groupId);

            // Success is a zero error code, as with invites and posts.
            VKSDK.API(method, parameters, result =>
                {
                    var apiError = result.error;
                    if (joinGroupDelegate != null)
                    {
                        joinGroupDelegate(apiError.errorCode == 0);
                    }
                }
            );
        }
    }
}
