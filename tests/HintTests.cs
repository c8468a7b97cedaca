/*
 * Tests for hints, skip-level, the extra-word bonus goal and the hint tutorial cursor. Each test
 * builds its own Play, so it starts on a fresh data folder with the default hint count. The test
 * drives the game with typed script lines and then checks three things: PlayerSettings.Instance,
 * the words-list state string and the text dump that a "screen" line returns. A player who has
 * used nothing holds 10 hints, as the paid-skip test shows, so each later count is 10 minus hints
 * spent plus hints won.
 */
using System;
using Fillwords.Models;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

namespace Tests
{
    public class HintTests
    {
        // Pack 0 level 0: the one word "cat" (letters t, a, c; "act" is an extra word).
        private const string OpenLevel = "touch PackProgressView\nwait 1\ntap TutorialInfoDialogController.OnCloseButtonClick\nwait 1";
        private const string Hint = "tap GameController.OnHintClick\nwait 1";

        /// <summary>
        /// Returns the words-list state; for the "cat" level the tests read it as "cat;N", where N
        /// rises by one with each revealed letter and reaches 3 when the word is fully shown.
        /// </summary>
        private static string Words(Play play)
        {
            return play.Host.Scene.Game.wordsListController.GetWordsListState();
        }

        /// <summary>
        /// Uses activeSelf, so this reads the skip button's own flag even if a parent object is
        /// inactive.
        /// </summary>
        private static bool SkipShown(Play play)
        {
            return play.Host.Scene.Game.skipLevelButton.gameObject.activeSelf;
        }

        [Fact]
        public void AHintRevealsTheNextLetterCostsOneShowsTheCountAndComesBackWithTheBoard()
        {
            using (var play = new Play().Start())
            {
                var screen = play.Do(OpenLevel + "\n" + Hint + "\nscreen");

                // One hint costs one: 10 - 1 = 9, and the badge shows the same number.
                Assert.Equal(9, PlayerSettings.Instance.HintsAmount);
                Assert.Equal("cat;1", Words(play));
                // The hint reveals only the first letter, C; the next letter, A, stays hidden.
                Assert.Contains("Content/Character: C", screen);
                Assert.DoesNotContain("Content/Character: A", screen);
                Assert.Contains("HintButton/Badge/Count: 9", screen);
                Assert.True(SkipShown(play));

                // Start on the same Play makes a new host with the same Options and DataPath, so
                // the checks below prove that the revealed letter and the hint count were saved.
                play.Start();
                screen = play.Do(OpenLevel + "\nscreen");
                Assert.Equal("cat;1", Words(play));
                Assert.Contains("Content/Character: C", screen);
                Assert.Equal(9, PlayerSettings.Instance.HintsAmount);
            }
        }

        [Fact]
        public void WithNoLetterLeftToRevealAHintCostsNothingAndSkipIsHidden()
        {
            using (var play = new Play().Start())
            {
                // Three hints reveal all three letters of "cat" and cost 3 (10 - 3 = 7); the skip
                // button then hides because nothing is left to reveal.
                play.Do(OpenLevel + "\n" + Hint + "\n" + Hint + "\n" + Hint);
                Assert.Equal("cat;3", Words(play));
                Assert.Equal(7, PlayerSettings.Instance.HintsAmount);
                Assert.False(SkipShown(play));

                // A fourth hint finds no letter left, so the count stays at 7 and no store dialog
                // opens.
                var screen = play.Do(Hint + "\nscreen");
                Assert.Equal(7, PlayerSettings.Instance.HintsAmount);
                Assert.Contains("HintButton/Badge/Count: 7", screen);
                // The second line of the screen dump lists the open dialogs; nothing after
                // "dialogs: " means none is open.
                Assert.Equal("dialogs: ", screen.Split('\n')[1]);
            }
        }

        [Fact]
        public void ZeroHintsOpenTheStoreOrOnARussianDeviceTheVkPostOnceTheLastPostIsOld()
        {
            using (var play = new Play().Start())
            {
                play.Do(OpenLevel);
                // Set after the level opens, so the next hint tap takes the zero-hints path.
                PlayerSettings.Instance.HintsAmount = 0;
                Assert.Contains("dialogs: StoreDialog(Clone)", play.Do(Hint + "\nscreen"));
                Assert.Equal("cat;0", Words(play));
            }

            using (var play = new Play(SystemLanguage.Russian).Start())
            {
                play.Do(OpenLevel);
                PlayerSettings.Instance.HintsAmount = 0;
                // Eleven hours since the last post is too recent, so even a Russian device gets
                // the store.
                PlayerSettings.Instance.LastSocialMessagePostDate = DateTime.Now.AddHours(-11);
                Assert.Equal("dialogs: StoreDialog(Clone)", play.Do(Hint + "\nscreen").Split('\n')[1]);

                // Thirteen hours is old enough; the cutoff lies somewhere between these two
                // values.
                PlayerSettings.Instance.LastSocialMessagePostDate = DateTime.Now.AddHours(-13);
                Assert.Contains("VkPostHintBonusDialog(Clone)", play.Do(Hint + "\nscreen").Split('\n')[1]);
                // Opening the post dialog grants nothing by itself.
                Assert.Equal(0, PlayerSettings.Instance.HintsAmount);
            }
        }

        [Fact]
        public void SkipLevelAsksThenUnpaidChangesNothingAndPaidRevealsEveryLetter()
        {
            using (var play = new Play().Start())
            {
                var screen = play.Do(OpenLevel + "\ntap GameController.OnSkipLevelClick\nwait 1\nscreen");
                Assert.Contains("Message: Skip this level? All its words will be revealed.", screen);
                // Back dismisses the first confirmation, which the test expects to be logged as
                // skip_level_bought_cancel; the second tap reopens the request for the accept
                // below.
                play.Do("back\nwait 1\ntap GameController.OnSkipLevelClick\nwait 1");
                Assert.True(play.Logged("skip_level_bought_cancel"));

                // Accepting with no payment queued is logged as unpaid and leaves the board and
                // the skip button as they were.
                play.Do("tap RequestDialogController.OnAcceptButtonClick\nwait 1");
                Assert.True(play.Logged("[IAP] purchase skip_level: unpaid"));
                Assert.Equal("cat;0", Words(play));
                Assert.True(SkipShown(play));

                // This makes the next purchase pay, so this skip reveals every letter without
                // spending hints (still 10) and saves the solved board.
                UnityPurchasing.PayNextPurchase();
                play.Do("tap GameController.OnSkipLevelClick\nwait 1\ntap RequestDialogController.OnAcceptButtonClick\nwait 1");
                Assert.Equal("cat;3", Words(play));
                Assert.False(SkipShown(play));
                Assert.Equal(10, PlayerSettings.Instance.HintsAmount);
                Assert.Equal("\ncat;3", PlayerSettings.Instance.GetBoardState(0));
            }
        }

        [Fact]
        public void NewExtraWordsCountTheBonusGoalDownToItsHintsAndANewGoal()
        {
            using (var play = new Play().Start())
            {
                // Pack 9: "dragne", whose extra words include "age" and "and".
                PlayerSettings.Instance.UnlockedPackId = 9;
                PlayerSettings.Instance.LastActivePackId = 9;
                PlayerSettings.Instance.IsExtraWordsTutorialShown = true;
                PlayerSettings.Instance.BonusHintsAimWordsAmount = 24;
                PlayerSettings.Instance.BonusHintsRemainWordsAmount = 2;

                // The second "age" is a duplicate, so only one word counts: 2 - 1 = 1 left, and
                // the reward shown is 24 / 12 = 2 hints.
                var screen = play.Do("touch PackProgressView\nwait 1\nswipe age\nwait 1\nswipe age\nwait 1\nscreen");
                Assert.Equal(1, PlayerSettings.Instance.BonusHintsRemainWordsAmount);
                Assert.Contains("BonusHintsButton/BonusInfo: 1", screen);
                Assert.Contains("BonusHintsButton/BonusHints: 2", screen);

                // "and" finishes the goal: 10 + 2 = 12 hints. A new aim is drawn as a multiple of
                // 12 from 36 to 72, and its reward is aim / 12; for example, 48 gives 4.
                screen = play.Do("swipe and\nwait 1\nscreen");
                var aim = PlayerSettings.Instance.BonusHintsAimWordsAmount;
                Assert.Equal(12, PlayerSettings.Instance.HintsAmount);
                Assert.True(aim >= 36 && aim <= 72 && aim % 12 == 0);
                Assert.Equal(aim, PlayerSettings.Instance.BonusHintsRemainWordsAmount);
                Assert.Contains("DoneMessage: You found 24 extra words!", screen);
                Assert.Contains("HintsAmount: +2 hints", screen);
                Assert.Contains("NewBonusMessage: Next goal: find " + aim + " extra words to get " + aim / 12 + " hints.", screen);
                Assert.Contains("BonusHintsButton/BonusInfo: " + aim, screen);
                Assert.Contains("HintButton/Badge/Count: 12", screen);

                // Closing the reward dialog and tapping the bonus info button shows the new goal's
                // remaining count and reward.
                screen = play.Do("tap BonusHintsInfoDialogController.CloseDialog\nwait 1\ntap GameController.OnBonusHintsInfoClick\nwait 1\nscreen");
                Assert.Contains("Message: Extra words left to find: " + aim + ". Reward: " + aim / 12 + " hints.", screen);
            }
        }

        [Fact]
        public void TheHintCursorShowsAfterEnoughWrongWordsUntilAHintIsUsed()
        {
            using (var play = new Play().Start())
            {
                var cursor = play.Host.Scene.Game.hintTutorialCursorView.gameObject;
                // Two wrong words are not enough to show the cursor; the third wrong word below
                // shows it.
                play.Do(OpenLevel + "\nswipe tca\nwait 1\nswipe atc\nwait 1");
                Assert.False(cursor.activeSelf);

                play.Do("swipe cta\nwait 1");
                Assert.True(cursor.activeSelf);

                // Once a hint is used, the same three wrong words no longer bring the cursor back,
                // and the tutorial is marked as shown.
                play.Do(Hint + "\nswipe tca\nwait 1\nswipe atc\nwait 1\nswipe cta\nwait 1");
                Assert.False(cursor.activeSelf);
                Assert.True(PlayerSettings.Instance.IsHintsTutorialShown);
            }
        }
    }
}
