/*
 * Implements the base social platform contract on the Facebook Unity SDK: status properties read
 * FB and its current access token, and the implemented actions issue SDK or Graph API calls and
 * report back through the delegate passed in. The friend lookup chains two Graph requests, first
 * resolving the app's context id and then listing friends who use the app, capped by
 * SocialSettings. Init must finish before other SDK calls work, so its callback marks when the
 * rest can be used.
 */
using System.Collections;
using System.Collections.Generic;
using Facebook.Unity;
using Fillwords.Utils.Localization;
using SimpleJSON;

namespace Fillwords.Models.Social
{
    public class FacebookSocialPlatform : BaseSocialPlatform
    {
        public override SocialPlatform SocialPlatform
        {
            get { return SocialPlatform.Facebook; }
        }

        public override bool IsInitialized
        {
            get { return FB.IsInitialized; }
        }

        public override bool IsLoggedIn
        {
            get { return FB.IsLoggedIn; }
        }

        public override string AccessToken
        {
            get { return Facebook.Unity.AccessToken.CurrentAccessToken.TokenString; }
        }

        public override string UserId
        {
            get { return Facebook.Unity.AccessToken.CurrentAccessToken.UserId; }
        }

        /// <summary>
        /// A null delegate is allowed; FB.Init always gets a callback, which forwards only when a
        /// delegate was given.
        /// </summary>
        public override void Init(InitDelegate initDelegate = null)
        {
            FB.Init(() =>
                {
                    if (initDelegate != null) initDelegate();
                }
            );
        }

        public override void ActivateApp()
        {
            FB.ActivateApp();
        }

        public override void GetFriendsUsingApp(FriendsUsingAppDelegate friendsUsingAppDelegate)
        {
            // The first request asks only for the app's context field; if it reports an error, the
            // delegate is not called at all.
            FB.API("/" + FB.AppId, HttpMethod.GET, result =>
            {
                if (string.IsNullOrEmpty(result.Error))
                {
                    // The context id from the first reply scopes the second request, which lists
                    // friends who also use the app.
                    var context = (string) ((IDictionary<string, object>) result.ResultDictionary["context"])["id"];

                    FB.API("/" + context + "/friends_using_app", HttpMethod.GET, graphResult =>
                    {
                        var friends = (List<object>) graphResult.ResultDictionary["data"];
                        var ids = new List<string>();
                        foreach (var friend in friends)
                        {
                            var id = (string) ((IDictionary<string, object>) friend)["id"];
                            ids.Add(id);
                            // Stops collecting at the cap, e.g. with 25 friends returned and a cap
                            // of 20, only the first 20 ids are passed on.
                            if (ids.Count >= SocialSettings.ScoreListRequestMaxFriendsCount)
                            {
                                break;
                            }
                        }

                        if (friendsUsingAppDelegate != null)
                        {
                            friendsUsingAppDelegate(ids);
                        }
                    }, null);
                }
            }, new Dictionary<string, string>() {{"fields", "context"}});
        }

        public override void LogIn(LogInDelegate logInDelegate)
        {
            var wantedPermissions = new List<string>() {"public_profile", "email", "user_friends"};
            // The delegate runs whatever the login result, even on cancel, so callers read
            // IsLoggedIn afterwards to learn the outcome.
            FB.LogInWithReadPermissions(wantedPermissions, result =>
            {
                if (logInDelegate != null)
                {
                    logInDelegate();
                }
            });
        }

        public override void LogOut()
        {
            FB.LogOut();
        }

        public override void AppInvite(AppInviteDelegate inviteDelegate)
        {
            // The preview image URL comes from the Share.ImageUrl localized string; System.Uri
            // throws if that string is not a valid absolute URI.
            FB.Mobile.AppInvite(new System.Uri("https://fb.me/APP_LINK_ID"),
                new System.Uri(LocalizedStringHelper.Instance.LocalizedString("Share.ImageUrl")), result =>
                {
                    if (inviteDelegate != null)
                    {
                        // Success means the dialog was neither cancelled nor returned an error.
                        inviteDelegate(!result.Cancelled && string.IsNullOrEmpty(result.Error));
                    }
                });
        }

        public override void GetUserProfilePictureUrl(string userId,
            GetUserProfilePictureUrlDelegate getUserProfilePictureUrlDelegate)
        {
            // redirect=0 makes the Graph API answer with JSON holding the picture URL instead of
            // the image itself, at 140 by 140.
            FB.API("/" + userId + "/picture?redirect=0&width=140&height=140", HttpMethod.GET, result =>
            {
                try
                {
                    if (string.IsNullOrEmpty(result.Error) && !result.Cancelled)
                    {
                        var data = result.ResultDictionary["data"] as IDictionary;
                        var url = data["url"] as string;

                        if (getUserProfilePictureUrlDelegate != null)
                        {
                            getUserProfilePictureUrlDelegate(url);
                        }
                    }
                    else if (getUserProfilePictureUrlDelegate != null)
                    {
                        getUserProfilePictureUrlDelegate(null);
                    }
                }
                catch (System.Exception)
                {
                    // The delegate call sits inside the try, so an exception thrown by the
                    // delegate itself also lands here and leads to a second call with null.
                    if (getUserProfilePictureUrlDelegate != null)
                    {
                        getUserProfilePictureUrlDelegate(null);
                    }
                }
            });
        }

        public override void GetFriendsToInvite(int maxCount, int offset, GetFriendsToInviteDelegate getFriendsToInviteDelegate)
        {
        }

        public override void InviteUser(string userId, string inviteText, InviteUserDelegate inviteUserDelegate)
        {
        }

        public override void PostMessage(string attachments, string message,
            PostMessageDelegate postMessageDelegate)
        {
        }

        public override void JoinGroup(string groupId, JoinGroupDelegate joinGroupDelegate)
        {
        }
    }
}
