using System;
using System.Text;
using Fillword.Utils;
using Fillwords.Controllers.Dialogs;
using Fillwords.Models;
using Fillwords.Models.Server;
using Fillwords.Models.Social;
using Fillwords.Utils;
using Fillwords.Views.Social;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine;

namespace Fillwords.Controllers
{
    /// <summary>
    /// Sign-in with the current social platform (VK on a Russian device, else Facebook), its login
    /// and invite bonuses, the server profile of the account, friends' scores on the progress arc,
    /// and the Play Games cloud save of the game state.
    /// </summary>
    public class SocialController : Singleton<SocialController>
    {
        private const string SavedGameName = "game_state";

        public SocialButtonView socialButtonView;

        private void Start()
        {
            var socialPlatform = SocialPlatformFactory.Instance.CurrentSocialPlatform();
            socialPlatform.Init(() =>
            {
                socialPlatform.ActivateApp();
                // A session kept from an earlier run refreshes the friends, and links the account
                // to a profile if that has not happened yet.
                if (socialPlatform.IsLoggedIn)
                {
                    Singleton<Analytics>.Instance.SetSocialUserId(socialPlatform.SocialPlatform, socialPlatform.UserId);
                    if (!PlayerSettings.Instance.IsSocialNetworkLinked(socialPlatform.SocialPlatform))
                    {
                        SignInToServer(socialPlatform, () => { });
                    }
                    UpdateFriends(socialPlatform);
                }
                UpdateLoginButtonState();
            });
            UpdateLoginButtonState();

            if (Application.platform == RuntimePlatform.Android)
            {
                PlayGamesPlatform.InitializeInstance(new PlayGamesClientConfiguration.Builder().EnableSavedGames().Build());
                PlayGamesPlatform.Activate();
                PlayGamesPlatform.Instance.Authenticate(success => { });
            }
        }

        #region Public

        public void UpdateLoginButtonState()
        {
            socialButtonView.UpdateState(SocialPlatformFactory.Instance.CurrentSocialPlatform());
        }

        /// <summary>
        /// The first login gives SocialLoginBonusHintsCount hints once; showDialog says whether
        /// that bonus shows the receive-hints dialog. onComplete runs whatever the outcome, so
        /// callers check IsLoggedIn.
        /// </summary>
        public void Login(bool showDialog, Action onComplete = null)
        {
            var socialPlatform = SocialPlatformFactory.Instance.CurrentSocialPlatform();
            socialPlatform.LogIn(() =>
            {
                if (socialPlatform.IsLoggedIn)
                {
                    Singleton<Analytics>.Instance.SetSocialUserId(socialPlatform.SocialPlatform, socialPlatform.UserId);
                    // The bonus comes after the server step, so a restored profile state can't
                    // replace it.
                    SignInToServer(socialPlatform, () =>
                    {
                        if (!PlayerSettings.Instance.IsReceiveSocialLoginBonus)
                        {
                            PlayerSettings.Instance.IsReceiveSocialLoginBonus = true;
                            GiveBonusHints(Consts.SocialLoginBonusHintsCount, showDialog, "social_login", socialPlatform);
                        }
                    });
                    UpdateFriends(socialPlatform);
                }

                UpdateLoginButtonState();

                if (onComplete != null)
                {
                    onComplete();
                }
            });
        }

        /// <summary>
        /// Invites friends (Facebook's invite, or the game's invite dialog on VK); the first
        /// successful invite gives SocialInviteFriendsBonusHintsCount hints once.
        /// </summary>
        public void InviteFriends()
        {
            var socialPlatform = SocialPlatformFactory.Instance.CurrentSocialPlatform();
            socialPlatform.AppInvite(invited =>
            {
                if (invited && !PlayerSettings.Instance.IsReceiveSocialInviteFriendsBonus)
                {
                    PlayerSettings.Instance.IsReceiveSocialInviteFriendsBonus = true;
                    GiveBonusHints(Consts.SocialInviteFriendsBonusHintsCount, true, "social_invite", socialPlatform);
                }

                UpdateLoginButtonState();
            });
        }

        /// <summary>
        /// Writes the current GameState to the Play Games saved game; nothing happens until Play
        /// Games is signed in.
        /// </summary>
        public void SaveGame()
        {
            if (!PlayGamesPlatform.Instance.IsAuthenticated())
            {
                return;
            }

            var savedGameClient = PlayGamesPlatform.Instance.SavedGame;
            savedGameClient.OpenWithAutomaticConflictResolution(SavedGameName, DataSource.ReadCacheOrNetwork,
                ConflictResolutionStrategy.UseLongestPlaytime, (status, metadata) =>
                {
                    if (status == SavedGameRequestStatus.Success)
                    {
                        savedGameClient.CommitUpdate(metadata, new SavedGameMetadataUpdate.Builder().Build(),
                            Encoding.UTF8.GetBytes(new GameState().ToString()), (commitStatus, commitMetadata) => { });
                    }
                });
        }

        #endregion

        #region Events

        /// <summary>
        /// The one social button logs in, and once logged in invites friends.
        /// </summary>
        public void OnSocialButtonClick()
        {
            Singleton<SoundController>.Instance.PlayClickSound();

            if (SocialPlatformFactory.Instance.CurrentSocialPlatform().IsLoggedIn)
            {
                InviteFriends();
            }
            else
            {
                Login(true);
            }
        }

        #endregion

        #region Private

        private void GiveBonusHints(int hintsCount, bool showDialog, string itemType, BaseSocialPlatform socialPlatform)
        {
            PlayerSettings.Instance.HintsAmount += hintsCount;
            PurchasesController.UpdateAllHintsAmountText();
            if (showDialog)
            {
                Singleton<DialogsManager>.Instance.ShowReceiveHintsDialog(hintsCount, null);
            }

            Singleton<Analytics>.Instance.TrackHintsAmountChanges(true, hintsCount, itemType, socialPlatform.SocialPlatform.StringValue());
        }

        /// <summary>
        /// The server finds the profile linked to the account: it becomes this device's profile,
        /// its state is taken when newer and the merged state goes back up. An account linked to
        /// no profile is linked to the current one. onComplete runs whatever the outcome.
        /// </summary>
        private void SignInToServer(BaseSocialPlatform socialPlatform, Action onComplete)
        {
            var platform = socialPlatform.SocialPlatform;
            var token = socialPlatform.AccessToken;

            ServerRequestManager.Instance.SendRequest(new AuthRequest(platform, token, sessionCode =>
            {
                if (sessionCode == null)
                {
                    ServerRequestManager.Instance.SendRequest(new LinkRequest(platform, token, () =>
                    {
                        PlayerSettings.Instance.SetSocialNetworkLinked(platform, true);
                        onComplete();
                    }, onComplete));
                }
                else
                {
                    PlayerSettings.Instance.SetSocialNetworkLinked(platform, true);
                    PlayerSettings.Instance.LoadAndRestorePlayerSettings(() =>
                    {
                        ServerRequestManager.Instance.SendRequest(new SetDataRequest(new GameState(), null, null));
                        onComplete();
                    }, onComplete);
                }
            }, onComplete));
        }

        /// <summary>
        /// The friends who play and their scores replace the bots on the progress arc. With no
        /// such friends the arc keeps what it has.
        /// </summary>
        private void UpdateFriends(BaseSocialPlatform socialPlatform)
        {
            socialPlatform.GetFriendsUsingApp(friendIds =>
            {
                if (friendIds.Count == 0)
                {
                    return;
                }

                ServerRequestManager.Instance.SendRequest(new ScoreListRequest(socialPlatform.SocialPlatform, friendIds, playerInfos =>
                {
                    if (playerInfos.Count == 0)
                    {
                        return;
                    }

                    PlayerSettings.Instance.FriendsInfoList = playerInfos;

                    if (MainMenuController.Instance.gameObject.activeSelf)
                    {
                        MainMenuController.Instance.gameProgressArcView.UpdatePlayerInfos();
                    }
                }, null));
            });
        }

        #endregion
    }
}
