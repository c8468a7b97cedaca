/*
 * Covers sign-in and what hangs on it: the one-time login bonus and its dialog, the Play Games
 * save, linking the server profile to a Facebook id, friends on the arc, restoring a profile on
 * another device, the VK invite list with its paging and first-invite bonus, and the VK post
 * bonus. The tests set the fake FB and VK users and friends, play through Play scripts, and check
 * PlayerSettings, screen dumps, logs and, where a Server runs, its oauth answers.
 */
using System;
using System.Linq;
using System.Text;
using Facebook.Unity;
using Fillwords.Models;
using Fillwords.Models.Social;
using Fillwords.Views.Social;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine;
using VK.Unity;
using Xunit;

namespace Tests
{
    /// <summary>Sign-in with its bonus, the server profile, friends, invites and the VK post.</summary>
    public class SocialTests
    {
        /// <summary>
        /// Taps the social button, which signs in or, once signed in, opens the invite dialog.
        /// </summary>
        private const string Login = "tap SocialController.OnSocialButtonClick\nwait 1";
        private const string OpenLevel = "touch PackProgressView\nwait 1\ntap TutorialInfoDialogController.OnCloseButtonClick";
        /// <summary>
        /// Closes the hints-received dialog that a bonus opens.
        /// </summary>
        private const string CloseReceived = "tap ReceiveHintsDialogController.OnCloseButtonClick\nwait 1";

        /// <summary>
        /// A Facebook id unique to each call, "fb-" plus 32 hex digits, so profiles on one server
        /// never collide.
        /// </summary>
        private static string NewUser() => "fb-" + Guid.NewGuid().ToString("N");

        /// <summary>
        /// The screen dump's second line lists the open dialogs.
        /// </summary>
        private static string Dialogs(string screen) => screen.Split('\n')[1];

        /// <summary>
        /// The friend rows currently in the scene, used to count and read the invite list.
        /// </summary>
        private static SocialUserInfoView[] Rows() => UnityEngine.Object.FindObjectsOfType<SocialUserInfoView>();

        /// <summary>A player who finished the first level and logged in as that Facebook user.</summary>
        private static void PlayAndLogIn(string user)
        {
            using (var play = new Play().Start())
            {
                // The user is set before play, so the login after the restart signs in as this id
                // with the level already finished.
                FB.LocalUser = (user, "Player", string.Empty);
                play.Do(OpenLevel + "\nswipe cat\nwait 6");
                play.Start();
                play.Do(Login);
            }
        }

        /// <summary>
        /// A first login gives 10 hints, 10 + 10 = 20, shows the received dialog and writes the
        /// state to the Play Games save.
        /// </summary>
        [Fact]
        public void TheFirstLoginGivesTheBonusOnceWithItsDialogAndSavesToPlayGames()
        {
            using (var play = new Play().Start())
            {
                var screen = play.Do(Login + "\nscreen");
                Assert.Equal("dialogs: ReceiveHintsDialog(Clone)", Dialogs(screen));
                Assert.Contains("Message: You received 10 hints!", screen);
                Assert.Contains("SocialButton/Title: Invite friends", screen);
                Assert.Equal(20, PlayerSettings.Instance.HintsAmount);
                Assert.Contains("\"hints\":20", Encoding.UTF8.GetString(SavedGameClient.Files["game_state"]));

                // After a restart the button reads "Log in" again, and logging in once more opens
                // no dialog and leaves 20 hints: the bonus is not given twice.
                play.Start();
                screen = play.Do("screen");
                Assert.Contains("SocialButton/Title: Log in", screen);
                Assert.DoesNotContain("SocialButton/Bonus", screen);
                Assert.Equal("dialogs: ", Dialogs(play.Do(Login + "\nscreen")));
                Assert.Equal(20, PlayerSettings.Instance.HintsAmount);
            }
        }

        /// <summary>
        /// The friend's profile is made and linked first, and the server answers the token "token:"
        /// + id with that profile's session code.
        /// </summary>
        [Fact]
        public void LoginLinksANewProfileAndPutsLinkedFriendsOnTheArc()
        {
            using (var server = new Server())
            {
                var friend = NewUser();
                PlayAndLogIn(friend);
                var friendCode = server.Ask("oauth/fb", "token", "token:" + friend);
                Assert.NotEmpty(friendCode);

                using (var play = new Play().Start())
                {
                    // Only the friend is listed for this new user, so linked friends can come only
                    // from that id.
                    FB.LocalUser = (NewUser(), "Me", string.Empty);
                    FB.LocalFriends.Add((friend, "Friend", Host.Scene.PictureUrl));
                    play.Do(Login);

                    // The new login gets its own session code, and the server maps this user's id
                    // to that code.
                    Assert.True(PlayerSettings.Instance.IsSocialNetworkLinked(SocialPlatform.Facebook));
                    Assert.NotEqual(friendCode, PlayerSettings.Instance.SessionCode);
                    Assert.Equal(PlayerSettings.Instance.SessionCode, server.Ask("oauth/fb", "token", "token:" + FB.LocalUser.Id));
                    // The friend list has exactly one entry, the linked friend, with the
                    // description shown.
                    Assert.Equal(friend + " 1 False 100", Assert.Single(PlayerSettings.Instance.FriendsInfoList).Description());
                    // The friend's pin on the arc shows its downloaded picture (the host's 64x64 PNG).
                    var pins = UnityEngine.Object.FindObjectsOfType<Fillwords.Views.PlayerProfilePinView>();
                    Assert.Single(pins, pin => pin.avatarImage.sprite.rect.width == 64);
                }
            }
        }

        [Fact]
        public void LoginOnAnotherDeviceRestoresTheLinkedProfile()
        {
            using (var server = new Server())
            {
                var user = NewUser();
                PlayAndLogIn(user);
                var code = server.Ask("oauth/fb", "token", "token:" + user);

                using (var play = new Play().Start())
                {
                    // A fresh install logging in as a linked user gets that user's server profile:
                    // the same code and the score of 1.
                    Assert.Contains("Message: You received 10 hints!", play.Do(Login + "\nscreen"));
                    Assert.Equal(code, PlayerSettings.Instance.SessionCode);
                    Assert.Equal(1, PlayerSettings.Instance.CurrentScore("en"));
                    // The profile's 20 hints, then this device's own login bonus.
                    Assert.Equal(30, PlayerSettings.Instance.HintsAmount);
                }
            }
        }

        /// <summary>
        /// With a Russian device (VK) and 25 friends, the invite dialog pages through the friend
        /// list as it scrolls. The first invite sent gives a bonus once.
        /// </summary>
        [Fact]
        public void TheVkInviteDialogPagesThrough25FriendsAndTheFirstInviteGivesTheBonusOnce()
        {
            using (var play = new Play(SystemLanguage.Russian))
            {
                play.Options.Friends = 25;
                play.Start().Do(Login + "\n" + CloseReceived);
                // Offline no friend's score comes: the arc keeps its bots.
                Assert.All(PlayerSettings.Instance.FriendsInfoList, info => Assert.True(info.isBot));

                play.Do("tap SocialController.OnSocialButtonClick\nwait 1\ntap AppInviteDialogController.OnScroll 0,1000\nwait 1");
                // The first page holds 20 rows; the later scrolls bring the remaining 5.
                Assert.Equal(20, Rows().Length);
                play.Do("tap AppInviteDialogController.OnScroll 0,2300\nwait 1\ntap AppInviteDialogController.OnScroll 0,3000\nwait 1");
                // Rows keep friend order, named "Friend" and the number on a new line.
                Assert.Equal(Enumerable.Range(1, 25).Select(i => "Friend\n" + i), Rows().Select(row => row.nameText.text));
                // The short second page ends the paging.
                Assert.Equal(2, play.Log.Count(line => line.Contains("apps.getFriendsList extended=1")));

                play.Do("tap AppInviteDialogController.CloseDialog\nwait 1");
                // Closing the dialog without inviting anyone leaves the 10 + 10 = 20 hints from
                // start and login.
                Assert.Equal(20, PlayerSettings.Instance.HintsAmount);

                // Row index 2 is the third friend, so the request goes to vk-friend-3, and that
                // row's invite button is hidden.
                play.Do("tap SocialController.OnSocialButtonClick\nwait 1\ntap SocialUserInfoView.OnInviteClick 2\nwait 1");
                Assert.True(play.Logged("[VK] API apps.sendRequest user_id=vk-friend-3&"));
                Assert.False(Rows()[2].inviteButton.gameObject.activeSelf);
                var screen = play.Do("tap AppInviteDialogController.CloseDialog\nwait 1\nscreen");
                // The bonus dialog opens when the invite dialog closes: 20 + 10 = 30 hints, and
                // the bonus badge is gone.
                Assert.Equal("dialogs: ReceiveHintsDialog(Clone)", Dialogs(screen));
                Assert.Equal(30, PlayerSettings.Instance.HintsAmount);
                Assert.DoesNotContain("SocialButton/Bonus", screen);

                // A second invite, to another row, opens no dialog and gives nothing.
                play.Do(CloseReceived + "\ntap SocialController.OnSocialButtonClick\nwait 1\ntap SocialUserInfoView.OnInviteClick 4\nwait 1");
                Assert.Equal("dialogs: ", Dialogs(play.Do("tap AppInviteDialogController.CloseDialog\nwait 1\nscreen")));
                Assert.Equal(30, PlayerSettings.Instance.HintsAmount);
            }
        }

        /// <summary>
        /// With 0 hints, the hint button offers the VK post. Posting logs in first when needed,
        /// then posts.
        /// </summary>
        [Fact]
        public void TheVkPostLogsInIfNeededPostsAndGivesItsHints()
        {
            using (var play = new Play(SystemLanguage.Russian).Start())
            {
                play.Do(OpenLevel);
                PlayerSettings.Instance.HintsAmount = 0;
                var screen = play.Do("tap GameController.OnHintClick\nwait 1\ntap VkPostHintBonusDialogController.OnPost\nwait 1\nscreen");

                Assert.True(VKSDK.IsLoggedIn);
                Assert.True(play.Logged("[VK] API wall.post"));
                // Only the post's dialog shows; the login bonus comes without one.
                Assert.Equal("dialogs: ReceiveHintsDialog(Clone)", Dialogs(screen));
                Assert.Contains("Message: Вы получили подсказки: 10!", screen);
                // 0 + 10 from the login bonus + 10 from the post = 20, with only the post's dialog
                // shown.
                Assert.Equal(20, PlayerSettings.Instance.HintsAmount);
                Assert.True((DateTime.Now - PlayerSettings.Instance.LastSocialMessagePostDate).TotalMinutes < 1);

                // Signed in, a later post gives the post's hints alone.
                PlayerSettings.Instance.HintsAmount = 0;
                // The post date is moved 13 hours back so that a new post is accepted.
                PlayerSettings.Instance.LastSocialMessagePostDate = DateTime.Now.AddHours(-13);
                play.Do(CloseReceived + "\ntap GameController.OnHintClick\nwait 1\ntap VkPostHintBonusDialogController.OnPost\nwait 1");
                Assert.Equal(10, PlayerSettings.Instance.HintsAmount);
                // The second post reuses the session, so only one VK login appears in the log.
                Assert.Equal(1, play.Log.Count(line => line.StartsWith("[VK] login")));
            }
        }
    }
}
