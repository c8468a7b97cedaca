/*
 * Abstract interface to a social network. It exposes state such as login status, access token and
 * user id, plus asynchronous operations that report back through the nested delegate types. Each
 * operation takes its callback as a parameter, so results arrive through that delegate.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Fillwords.Models.Social
{
	public abstract class BaseSocialPlatform
	{
		public delegate void InitDelegate();
		public delegate void LogInDelegate();
		public delegate void LogOutDelegate();
		public delegate void AppInviteDelegate(bool invited);
		public delegate void FriendsUsingAppDelegate(List<string> friendsUsingAppIds);
		public delegate void GetUserProfilePictureUrlDelegate(string userProfilePictureUrl);
		public delegate void GetFriendsToInviteDelegate(List<SocialUserInfo> userInfos);
		public delegate void InviteUserDelegate(bool result);
		public delegate void PostMessageDelegate(bool result);
		public delegate void JoinGroupDelegate(bool result);

		/// <summary>
		/// The server request classes put the StringValue of this kind of value into their paths,
		/// as in "oauth/&lt;platform&gt;".
		/// </summary>
		public abstract SocialPlatform SocialPlatform { get; }
		public abstract bool IsInitialized { get; }
		public abstract bool IsLoggedIn { get; }
		public abstract string AccessToken { get; }
		public abstract string UserId{ get; }

		/// <summary>
		/// The callback is optional and defaults to null.
		/// </summary>
		public abstract void Init(InitDelegate initDelegate = null);
		public abstract void ActivateApp();
		public abstract void GetFriendsUsingApp(FriendsUsingAppDelegate friendsUsingAppDelegate);
		public abstract void LogIn(LogInDelegate logInDelegate);
		public abstract void LogOut();
		public abstract void AppInvite(AppInviteDelegate inviteDelegate);
		public abstract void GetUserProfilePictureUrl(string userId, GetUserProfilePictureUrlDelegate getUserProfilePictureUrlDelegate);
		public abstract void GetFriendsToInvite(int maxCount, int offset, GetFriendsToInviteDelegate getFriendsToInviteDelegate);
		public abstract void InviteUser(string userId, string inviteText, InviteUserDelegate inviteUserDelegate);
		public abstract void PostMessage(string attachments, string message, PostMessageDelegate postMessageDelegate);
		public abstract void JoinGroup(string groupId, JoinGroupDelegate joinGroupDelegate);
	}
}
