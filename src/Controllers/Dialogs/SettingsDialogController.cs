/*
 * Shows the settings dialog: localized labels, the flag of the current locale, the sound switch
 * and, on Vk with a logged-in user, buttons to join two groups and to log out. ShowDialog and a
 * language change both go through UpdateDialogViews, which refills every view from PlayerSettings
 * and the localization helpers and then calls UpdateVkButtons. UpdateVkButtons picks which social
 * buttons show and resizes the content to fit them. Logout and group joins call UpdateVkButtons
 * again when they finish, so the dialog shrinks as buttons go away. On close, scene labels and
 * parts of the main menu are refreshed so a changed language reaches views outside the dialog.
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
    public class SettingsDialogController : BaseDialogController
    {
        /// <summary>
        /// Content height with no social buttons shown; UpdateVkButtons adds 200 for each of the
        /// three buttons that is active.
        /// </summary>
        public float defaultDialogHeight;

        public Text titleText;
        public Text languageTitleText;
        public Text soundTitleText;
        public Text versionText;        

        public Button languageButton;

        public Toggle soundToogle;

        public RectTransform joinVkGroupButton;
        public RectTransform joinVkGamesGroupButton;
        public RectTransform logoutButton;

        public LocalizableText logoutLocalizableText;        

        /// <summary>
        /// Only assigned in UpdateDialogViews, so UpdateVkButtons relies on that method having run
        /// at least once before it resizes the content.
        /// </summary>
        private RectTransform _contentRectTransform;

        public override void ShowDialog()
        {
            base.ShowDialog();

            UpdateDialogViews();
        }

        private void UpdateDialogViews()
        {
            _contentRectTransform = _content.GetComponent<RectTransform>();

            titleText.text = LocalizedStringHelper.Instance.LocalizedString("Dialog.Settings.Title");
            languageTitleText.text = LocalizedStringHelper.Instance.LocalizedString("Dialog.Settings.Language");
            soundTitleText.text = LocalizedStringHelper.Instance.LocalizedString("Dialog.Settings.Sound");
            versionText.text = string.Format("v {0}", Application.version);
            // The logout label is a LocalizableText and refreshes itself, so it follows a language
            // just picked in this dialog.
            logoutLocalizableText.UpdateText();

            // The flag sprite is loaded from Resources by the current locale name, at the path
            // Flags/<locale name>.
            languageButton.image.sprite = Resources.Load<Sprite>(string.Format("Flags/{0}", LocalizationUtils.Instance.GetLocaleName()));

            // The toggle shows sound on while the stored flag says muted, hence the negation;
            // OnSoundToggleStateChanges inverts it back when saving.
            soundToogle.isOn = !PlayerSettings.Instance.IsSoundMuted;

            UpdateVkButtons();
        }

        private void UpdateVkButtons()
        {
            BaseSocialPlatform currentSocialPlatform = SocialPlatformFactory.Instance.CurrentSocialPlatform();
            bool isVk = currentSocialPlatform.SocialPlatform == SocialPlatform.Vk;
            // Both join buttons need Vk, a logged-in user and that group not yet recorded as
            // joined in PlayerSettings; the logout button needs only the first two.
            joinVkGroupButton.gameObject.SetActive(isVk && currentSocialPlatform.IsLoggedIn && !PlayerSettings.Instance.IsJoinedVkGroup);
            joinVkGamesGroupButton.gameObject.SetActive(isVk && currentSocialPlatform.IsLoggedIn && !PlayerSettings.Instance.IsJoinedVkGamesGroup);
            logoutButton.gameObject.SetActive(isVk && currentSocialPlatform.IsLoggedIn);

            // Example: on Vk, logged in, with only the first group joined, two buttons stay active
            // and the height becomes defaultDialogHeight + 400.
            float height = defaultDialogHeight;
            height += joinVkGroupButton.gameObject.activeSelf ? 200f : 0f;
            height += joinVkGamesGroupButton.gameObject.activeSelf ? 200f : 0f;
            height += logoutButton.gameObject.activeSelf ? 200f : 0f;
            // Only the height changes; the width is kept from the current sizeDelta.
            _contentRectTransform.sizeDelta = new Vector2(_contentRectTransform.sizeDelta.x, height);
        }

        public void OnSelectLanguageClick()
        {
            Singleton<SoundController>.Instance.PlayClickSound();
            // Captured before the language dialog opens so the callback can tell whether the pick
            // differs and report both the old and the new value.
            string currentLanguage = LocalizationUtils.Instance.GetLocaleName();

            Singleton<DialogsManager>.Instance.ShowSelectLanguageDialog(
                (language) =>
                {
                    // Picking the same language does nothing: no save, no refresh and no analytics
                    // event.
                    if (!language.Equals(currentLanguage))
                    {
                        PlayerSettings.Instance.LocaleName = language;

                        UpdateDialogViews();

                        // The value is old-new, e.g. switching from locale A to locale B sends
                        // A-B.
                        Singleton<Analytics>.Instance.TrackEvent("settings_change_language", "language", string.Format("{0}-{1}", currentLanguage, language));
                    }
                }
            );
        }

        public void OnSoundToggleStateChanges(bool isOn)
        {
            PlayerSettings.Instance.IsSoundMuted = !isOn;
            Singleton<SoundController>.Instance.PlayClickSound();

            // Only muting is reported to analytics; turning sound back on sends no event.
            if (PlayerSettings.Instance.IsSoundMuted)
            {
                Singleton<Analytics>.Instance.TrackEvent("settings_sound_mute");
            }
        }

        public override void CloseDialog()
        {
            base.CloseDialog();

            // Labels outside this dialog keep the old language until refreshed here;
            // FindObjectsOfType returns only active objects, so inactive labels are skipped by
            // this loop.
            LocalizableText[] localizableTexts = FindObjectsOfType<LocalizableText>();
            for (int i = 0; i < localizableTexts.Length; i++)
            {
                localizableTexts[i].UpdateText();
            }

            // The main menu and the login button are refreshed as well, since a language change or
            // a logout made in this dialog affects what they show.
            Singleton<MainMenuController>.Instance.UpdatePackProgressView();
            Singleton<MainMenuController>.Instance.gameProgressArcView.UpdatePlayerInfos();
            Singleton<SocialController>.Instance.UpdateLoginButtonState();
        }

        public void OnLogout()
        {
            // UpdateVkButtons runs as soon as LogOut returns and reads IsLoggedIn, so the buttons
            // drop here only if the platform reports the user as logged out by then.
            SocialPlatformFactory.Instance.CurrentSocialPlatform().LogOut();
            UpdateVkButtons();
        }

        public void OnJoinVkGroup()
        {
            // A confirmation dialog comes first; only its confirm action calls JoinGroup, with the
            // group id read from the localized strings.
            Singleton<DialogsManager>.Instance.ShowRequestDialog(
                LocalizedStringHelper.Instance.LocalizedString("Dialog.Warning.Title"),
                LocalizedStringHelper.Instance.LocalizedString("Social.JoinVkGroupMessage"),
                LocalizedStringHelper.Instance.LocalizedString("Social.JoinVkGroup.Join"),
                () =>
                {
                    SocialPlatformFactory.Instance.CurrentSocialPlatform().JoinGroup(LocalizedStringHelper.Instance.LocalizedString("Social.JoinVkGroup.Id"), (result) =>
                    {
                        // Only a successful join is saved; buttons are re-evaluated either way, so
                        // after a failure the join button stays.
                        if (result)
                        {
                            PlayerSettings.Instance.IsJoinedVkGroup = true;
                        }
                        UpdateVkButtons();
                    });
                },
                null);
        }

        public void OnJoinVkGamesGroup()
        {
            // Same flow as OnJoinVkGroup, but with the games group id, message and its own
            // PlayerSettings flag.
            Singleton<DialogsManager>.Instance.ShowRequestDialog(
                LocalizedStringHelper.Instance.LocalizedString("Dialog.Warning.Title"),
                LocalizedStringHelper.Instance.LocalizedString("Social.JoinVkGamesGroupMessage"),
                LocalizedStringHelper.Instance.LocalizedString("Social.JoinVkGroup.Join"),
                () =>
                {
                    SocialPlatformFactory.Instance.CurrentSocialPlatform().JoinGroup(LocalizedStringHelper.Instance.LocalizedString("Social.JoinVkGamesGroup.Id"), (result) =>
                    {
                        if (result)
                        {
                            PlayerSettings.Instance.IsJoinedVkGamesGroup = true;
                        }
                        UpdateVkButtons();
                    });
                },
                null);
        }
    } 
}
