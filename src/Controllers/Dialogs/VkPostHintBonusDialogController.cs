/*
 * Offers bonus hints for posting a wall message on the current social platform, logging in first
 * if needed. OnPost disables the post button and then posts either at once or after a login
 * attempt. PostWallMessage grants the hints on success and closes only this dialog, while the
 * overridden CloseDialog, used when the dialog is dismissed, also reopens the store.
 */
using System;

using Fillwords.Models;
using Fillwords.Models.Social;
using Fillwords.Utils;
using Fillwords.Utils.Localization;

using UnityEngine;
using UnityEngine.UI;

namespace Fillwords.Controllers.Dialogs
{
    public class VkPostHintBonusDialogController : BaseDialogController
    {
        public Text messageText;
        public Button postButton;

        private void Awake()
        {
            // Filled once when the object awakes, with the bonus hint count inserted into the
            // localized text.
            messageText.text = string.Format(LocalizedStringHelper.Instance.LocalizedString("Social.WallPost.Dialog.Message"), Fillword.Utils.Consts.SocialPostMessageBonusHintsCount);
        }

        public void OnPost()
        {
            // Disabled so a second tap cannot start another post or login while one is pending.
            postButton.interactable = false;

            BaseSocialPlatform socialPlatform = SocialPlatformFactory.Instance.CurrentSocialPlatform();
            if (socialPlatform.IsLoggedIn)
            {
                PostWallMessage(socialPlatform);
            }
            else
            {
                Singleton<SocialController>.Instance.Login(false, () =>
                {
                    // The login state is checked again after the attempt; a failed login gives the
                    // button back.
                    if (socialPlatform.IsLoggedIn)
                    {
                        PostWallMessage(socialPlatform);
                    }
                    else
                    {
                        postButton.interactable = true;
                    }
                });
            }
        }

        private void PostWallMessage(BaseSocialPlatform socialPlatform)
        {
            socialPlatform.PostMessage(LocalizedStringHelper.Instance.LocalizedString("Social.WallPost.Attachments"),
                LocalizedStringHelper.Instance.LocalizedString("Social.WallPost.Message"),
                (result) =>
                {
                    if (result)
                    {
                        // The hint total rises by the bonus, and every hint counter in view is
                        // refreshed to match.
                        PlayerSettings.Instance.HintsAmount += Fillword.Utils.Consts.SocialPostMessageBonusHintsCount;
                        PurchasesController.UpdateAllHintsAmountText();
                        Singleton<DialogsManager>.Instance.ShowReceiveHintsDialog(Fillword.Utils.Consts.SocialPostMessageBonusHintsCount, null);
                        // Records when this bonus was earned, after the hints and the receive
                        // dialog are handled.
                        PlayerSettings.Instance.LastSocialMessagePostDate = DateTime.Now;

                        Singleton<Analytics>.Instance.TrackHintsAmountChanges(true, Fillword.Utils.Consts.SocialPostMessageBonusHintsCount, "social_post", "vk");
                        // base.CloseDialog skips this class's override, so a successful post does
                        // not reopen the store.
                        base.CloseDialog();
                    }
                    // Re-enabled after any result, as after a failed login.
                    postButton.interactable = true;
                });
        }

        public override void CloseDialog()
        {
            base.CloseDialog();
            // Dismissing the dialog without posting returns the player to the store dialog.
            Singleton<DialogsManager>.Instance.ShowStoreDialog();
        }
    } 
}
