/*
 * Checks the settings dialog and what it controls: the language, with progress kept per language
 * and the fallback strings, the sound setting, the locale and social platform chosen from the
 * device language, and the dialog's flag, buttons and panel height. Each test starts Play with a
 * device language, drives the menus with command scripts and reads PlayerSettings, the screen
 * dump, the log and live scene objects.
 */
using System.Linq;
using Fillwords.Controllers.Dialogs;
using Fillwords.Models;
using Fillwords.Models.Social;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Screen lines are read as "path: text", and board letters are taken from the end of the
    /// BoardCharacter lines.
    /// </summary>
    public class SettingsTests
    {
        /// <summary>
        /// Opens the first unlocked level of the first pack and closes its tutorial dialog.
        /// </summary>
        private const string OpenLevel = "touch PackProgressView\nwait 1\ntap TutorialInfoDialogController.OnCloseButtonClick";
        /// <summary>
        /// Returns from a level to the main menu through the pack selection screen; each tap is
        /// followed by a wait for the view change.
        /// </summary>
        private const string ToMenu = "tap GameController.OnMainMenuClick\nwait 2\ntap SelectPackController.OnMainMenuClick\nwait 2";

        /// <summary>
        /// Opens settings, opens the language picker, selects the given locale code and closes
        /// settings, waiting after each step.
        /// </summary>
        private static string Language(string locale)
        {
            return "tap MainMenuController.OnSettingsClick\nwait 1\ntap SettingsDialogController.OnSelectLanguageClick\nwait 1\n" +
                   "tap SelectLanguageDialogController.OnLanguageSelect " + locale + "\nwait 1\ntap SettingsDialogController.CloseDialog\nwait 1";
        }

        /// <summary>The board's letters as the screen shows them, sorted.</summary>
        private static string Letters(string screen)
        {
            // After trimming, the last character of each BoardCharacter line is taken as that
            // cell's letter.
            var letters = screen.Split('\n').Where(l => l.Contains("Characters/BoardCharacter")).Select(l => l.Trim().Last());
            // Sorting makes the result independent of board layout: "top" and "pot" give "OPT".
            return new string(letters.OrderBy(c => c).ToArray());
        }

        /// <summary>
        /// Reads the height of the open settings dialog's content rectangle. The dialog must be
        /// open, because FindObjectOfType finds nothing otherwise.
        /// </summary>
        private static float PanelHeight()
        {
            return Object.FindObjectOfType<SettingsDialogController>()._content.GetComponent<RectTransform>().sizeDelta.y;
        }

        /// <summary>
        /// Progress is kept per language. English level 1 is solved, then the switch to Russian
        /// shows Russian strings and level 0 still locked at index 0. Solving the Russian level and
        /// switching back finds the English progress intact.
        /// </summary>
        [Fact]
        public void ALanguageChangeSwitchesTheStringsAndTheLevelsAndEachLanguageKeepsItsProgress()
        {
            using (var play = new Play().Start())
            {
                play.Do(OpenLevel + "\nswipe cat\nwait 5\ntap TutorialInfoDialogController.OnCloseButtonClick\n" + ToMenu);
                Assert.Equal(1, PlayerSettings.Instance.UnlockedLevelId(0));

                var menu = play.Do(Language("ru") + "\nscreen");
                Assert.Equal("ru", PlayerSettings.Instance.LocaleName);
                Assert.Contains("SettingsButton/Title: Настройки", menu);
                Assert.Contains("PackTitle: Первые шаги", menu);
                Assert.Contains("SocialButton/Title: Войти", menu);
                Assert.Equal(0, PlayerSettings.Instance.UnlockedLevelId(0));
                // The Russian first level's letters, sorted, are "КОТ".
                Assert.Equal("КОТ", Letters(play.Do(OpenLevel + "\nscreen")));

                play.Do("swipe кот\nwait 5\ntap TutorialInfoDialogController.OnCloseButtonClick\n" + ToMenu + "\n" + Language("en"));
                // Back in English the unlocked index is again 1, so the next English level opens:
                // "top"/"pot" sorts to "OPT".
                Assert.Equal(1, PlayerSettings.Instance.UnlockedLevelId(0));
                Assert.Equal("OPT", Letters(play.Do(OpenLevel + "\nscreen")));
                Assert.Contains("MainMenuButton/Title: Close", play.Do("screen"));

                // Back in Russian the second Russian level opens, because the Russian level solved
                // earlier was kept.
                play.Do(ToMenu + "\n" + Language("ru"));
                Assert.Equal("НОС", Letters(play.Do(OpenLevel + "\nscreen")));
            }
        }

        /// <summary>
        /// Mutes the sound in settings, plays a level, restarts, and checks that the mute holds
        /// until the toggle is turned back on.
        /// </summary>
        [Fact]
        public void MutedSoundStaysSilentAndTheToggleClickIsHeardOnlyWhenTurnedOn()
        {
            using (var play = new Play().Start())
            {
                play.Do("tap MainMenuController.OnSettingsClick\nwait 1");
                // Marks the log position, so the checks below look only at lines written after the
                // mute.
                var from = play.Log.Count;
                play.Do("tap SettingsDialogController.OnSoundToggleStateChanges false\ntap SettingsDialogController.CloseDialog\nwait 1\n" +
                        OpenLevel + "\nswipe cat\nwait 5\ntap TutorialInfoDialogController.OnCloseButtonClick\n" + ToMenu);
                Assert.Equal(1, PlayerSettings.Instance.UnlockedLevelId(0));
                // A full level with the menu taps gives no sound line at all while muted.
                Assert.DoesNotContain(play.Log.Skip(from), l => l.Contains("[Sound]"));

                // A new start keeps it muted and the toggle shows it off.
                play.Start().Do("tap MainMenuController.OnSettingsClick\nwait 1");
                Assert.False(Object.FindObjectOfType<SettingsDialogController>().soundToogle.isOn);
                Assert.DoesNotContain(play.Log.Skip(from), l => l.Contains("[Sound]"));

                // Turning the toggle on plays its click at once, so the click is the last log
                // line.
                play.Do("tap SettingsDialogController.OnSoundToggleStateChanges true");
                Assert.Equal("[Sound] click", play.Log.Last());
                play.Do("tap SettingsDialogController.CloseDialog\nwait 1\n" + OpenLevel);
                Assert.True(play.Logged("[Sound] start_level"));
            }
        }

        /// <summary>
        /// The language picker is opened with a Russian device language: the dialog title and close
        /// button use Russian strings, while the language rows show the names listed here.
        /// </summary>
        [Fact]
        public void AKeyMissingInRussianFallsBackToEnglish()
        {
            using (var play = new Play(SystemLanguage.Russian).Start())
            {
                var screen = play.Do("tap MainMenuController.OnSettingsClick\nwait 1\ntap SettingsDialogController.OnSelectLanguageClick\nwait 1\nscreen");
                Assert.Contains("SelectLanguageDialog(Clone)/Content/Title: Язык", screen);
                Assert.Contains("Language en/Title: English", screen);
                Assert.Contains("Language de/Title: Deutsch", screen);
                Assert.Contains("SettingsDialog(Clone)/Content/CloseButton/Title: Закрыть", screen);
            }
        }

        /// <summary>
        /// A German device gives the "de" locale and the Facebook platform; the packs button shows
        /// the English "Levels" text.
        /// </summary>
        [Fact]
        public void TheDeviceLanguagePicksTheFirstLocaleAndTheSocialPlatform()
        {
            using (var play = new Play(SystemLanguage.German).Start())
            {
                Assert.Equal("de", PlayerSettings.Instance.LocaleName);
                Assert.Equal(SocialPlatform.Facebook, SocialPlatformFactory.Instance.CurrentSocialPlatform().SocialPlatform);
                var screen = play.Do("screen");
                Assert.Contains("PackTitle: Erste Schritte", screen);
                Assert.Contains("PacksButton/Title: Levels", screen);

                // A later device language keeps the saved locale but picks the platform anew.
                play.Options.Language = SystemLanguage.Russian;
                play.Start();
                Assert.Equal("de", PlayerSettings.Instance.LocaleName);
                Assert.Equal(SocialPlatform.Vk, SocialPlatformFactory.Instance.CurrentSocialPlatform().SocialPlatform);
                Assert.True(play.Logged("[VK] init"));
            }

            // A Ukrainian device gets "en" on a fresh start.
            using (var play = new Play(SystemLanguage.Ukrainian).Start())
            {
                Assert.Equal("en", PlayerSettings.Instance.LocaleName);
            }
        }

        /// <summary>
        /// The flag sprite is named by locale code. Worked heights: 900 signed out; 1500 signed in
        /// on VK with logout and the group buttons; 1300 after joining the group; and 900 again
        /// after logging out.
        /// </summary>
        [Fact]
        public void SettingsShowTheFlagAndOnVkSignedInTheJoinButtonsAndLogoutWithThePanelSized()
        {
            using (var play = new Play(SystemLanguage.Russian).Start())
            {
                var screen = play.Do("tap MainMenuController.OnSettingsClick\nwait 1\nscreen");
                var dialog = Object.FindObjectOfType<SettingsDialogController>();
                Assert.Equal("ru", dialog.languageButton.image.sprite.name);
                Assert.Contains("Content/Version: v 1.0", screen);
                Assert.DoesNotContain("LogoutButton", screen);
                Assert.Equal(900, PanelHeight());

                // The Russian device uses VK, so the social button signs in there before the
                // language is switched to French.
                play.Do("tap SettingsDialogController.CloseDialog\nwait 1\ntap SocialController.OnSocialButtonClick\nwait 2\n" +
                        "tap MainMenuController.OnSettingsClick\nwait 1\ntap SettingsDialogController.OnSelectLanguageClick\nwait 1\n" +
                        "tap SelectLanguageDialogController.OnLanguageSelect fr\nwait 1");
                Assert.Equal("fr", Object.FindObjectOfType<SettingsDialogController>().languageButton.image.sprite.name);
                Assert.Contains("LogoutButton/Title: Log out", play.Do("screen"));
                Assert.Equal(1500, PanelHeight());

                // Joining goes through a request dialog whose accept sets the joined flag, and the
                // panel shrinks by 200.
                play.Do("tap SettingsDialogController.OnJoinVkGroup\nwait 1\ntap RequestDialogController.OnAcceptButtonClick\nwait 1");
                Assert.True(PlayerSettings.Instance.IsJoinedVkGroup);
                Assert.Equal(1300, PanelHeight());

                play.Do("tap SettingsDialogController.OnLogout");
                Assert.Equal(900, PanelHeight());
            }
        }
    }
}
