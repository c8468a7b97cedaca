/*
 * Tests that play whole levels through Play scripts. They check the board layout, the success,
 * failure and duplicate sounds, extra words, the quest bar, shuffling, resuming a saved board, the
 * last pack, per-locale progress, and that every locale's level file fits the scene. Small helpers
 * read the live scene: letter cells in hierarchy order, word rows, and each row's shown letters.
 * Sounds clears the log before running lines, so it only sees sounds that those lines played.
 * UpdateProgress(n, locale) is used as a count of completed levels: with 13 done, one more level
 * makes the score 14.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using Fillwords.Controllers;
using Fillwords.Models;
using Fillwords.Utils.Localization;
using UnityEngine;
using Xunit;

namespace Tests
{
    // en pack 0: "cat" (letters tac, extra "act"), then "top"/"pot" (letters tpo, extra "opt").
    public class LevelTests
    {
        private const string Open = "touch PackProgressView\nwait 1";
        private const string Close = "tap TutorialInfoDialogController.OnCloseButtonClick\nwait 1";
        /// <summary>
        /// Leaves a level through the main-menu button followed by one back press, with waits for
        /// the transitions.
        /// </summary>
        private const string Leave = "tap GameController.OnMainMenuClick\nwait 2\nback\nwait 2";

        /// <summary>
        /// Returns the cells in hierarchy order, so Letters gives "tac" for the first level rather
        /// than the word "cat".
        /// </summary>
        private static BoardCharacterController[] Cells(Play play)
        {
            return play.Host.Scene.Game.charactersBoardController.GetComponentsInChildren<BoardCharacterController>();
        }

        private static string Letters(Play play)
        {
            return string.Concat(Cells(play).Select(c => c.Character));
        }

        private static WordController[] Rows(Play play)
        {
            return play.Host.Scene.Game.wordsListController.wordsContainer.GetComponentsInChildren<WordController>();
        }

        /// <summary>Each row's cells as shown, "_" for an empty cell.</summary>
        private static string Shown(Play play)
        {
            // For example, after "top" is found on a level with two three-letter words, this gives
            // "TOP ___".
            return string.Join(" ", Rows(play).Select(r => string.Concat(r.Characters.Select(c => c.characterText.text == "" ? "_" : c.characterText.text))));
        }

        private static bool Sounds(Play play, string lines, string sound)
        {
            // Clearing first keeps a sound played by earlier lines from matching.
            play.Log.Clear();
            play.Do(lines);
            return play.Logged("[Sound] " + sound);
        }

        [Fact]
        public void StartGameLaysLettersEmptyRowsAndTheTutorial()
        {
            using (var play = new Play().Start())
            {
                Assert.Contains("Message: Swipe across the letters to make a word!", play.Do(Open + "\nscreen"));
                Assert.Equal("tac", Letters(play));
                // Every cell sits 250 units from the board centre (checked to one decimal place),
                // so the letters lie on a circle.
                Assert.All(Cells(play), c => Assert.Equal(250f, c.RectTransform.anchoredPosition.magnitude, 1));
                Assert.Equal("___", Shown(play));

                var cursor = play.Host.Scene.Game.charactersBoardController.tutorialCursor;
                // The hint cursor stays hidden while the tutorial dialog is open; once the dialog
                // closes it appears and moves within half a second.
                Assert.False(cursor.gameObject.activeSelf);
                play.Do(Close);
                var at = cursor.position;
                play.Do("wait 0.5");
                Assert.True(cursor.gameObject.activeSelf);
                Assert.NotEqual(at, cursor.position);
            }
        }

        [Fact]
        public void ALevelPlayedToItsEndMovesToTheNextLevelAndPack()
        {
            using (var play = new Play().Start())
            {
                var game = play.Host.Scene.Game;
                play.Do(Open + "\n" + Close);
                var colour = game.charactersBoardController.pathDrawer.color;
                // Solving the level plays word_success and changes the path colour; the pack ring
                // reads 0.5 because this is the first of the pack's two levels.
                Assert.True(Sounds(play, "swipe cat\nwait 4.3", "word_success"));
                Assert.NotEqual(colour, game.charactersBoardController.pathDrawer.color);
                Assert.True(game.gameProgressController.progressView.gameObject.activeSelf);
                Assert.Equal(0.5f, game.gameProgressController.packProgressView.radialProgressView.radialProgressImage.fillAmount);
                play.Do("wait 2\n" + Close);
                Assert.Equal("tpo", Letters(play));

                // The first wrong word only plays the failure sound; the same wrong word a second
                // time also opens the not-in-dictionary message.
                Assert.True(Sounds(play, "swipe tpo\nwait 1", "word_failed"));
                Assert.Contains("dialogs: \n", play.Do("screen"));
                Assert.True(Sounds(play, "swipe tpo\nwait 1", "word_failed"));
                Assert.Contains("Message: The word TPO is not in the dictionary", play.Do("screen"));
                play.Do("tap InfoDialogController.OnCloseButtonClick\nwait 1");

                Assert.True(Sounds(play, "swipe top\nwait 1", "word_success"));
                Assert.Equal("TOP ___", Shown(play));
                // Repeating a found word plays word_already_found and, 0.1 s later, its row is
                // scaled above 1.
                Assert.True(Sounds(play, "swipe top\nwait 0.1", "word_already_found"));
                Assert.True(Rows(play)[0].transform.localScale.x > 1f);

                // An extra word counts the bonus goal down by exactly one.
                var bonus = PlayerSettings.Instance.BonusHintsRemainWordsAmount;
                Assert.True(Sounds(play, "swipe opt\nwait 1", "word_success"));
                Assert.Contains("Message: You found an extra word!", play.Do("screen"));
                Assert.Equal(bonus - 1, PlayerSettings.Instance.BonusHintsRemainWordsAmount);
                play.Do(Close);

                play.Log.Clear();
                // "pot" finishes the last level of pack 0, so pack 1 ("tae", two empty rows)
                // opens. The log shows the next_pack sound, a score of 2 for the two levels, and
                // progress 100 reported for pack 1's achievement.
                play.Do("swipe pot\nwait 10");
                Assert.Equal(1, PlayerSettings.Instance.LastActivePackId);
                Assert.Equal("tae", Letters(play));
                Assert.Equal("___ ___", Shown(play));
                Assert.True(play.Logged("[Sound] next_pack"));
                Assert.True(play.Logged("[Social] report score 2 to"));
                Assert.True(play.Logged("[Social] report progress 100 for <ACHIEVEMENT_PACK_1_ID>"));
            }
        }

        [Fact]
        public void AFullQuestBarGivesAHint()
        {
            using (var play = new Play().Start())
            {
                // The extra word raises the bar from 90 to 95 with no reward. Solving the level
                // then leaves 5 and one more hint, which fits a gain of 10 past a 100-point bar:
                // 95 + 10 = 105, keeping 5.
                PlayerSettings.Instance.QuestProgress = 90;
                play.Do(Open + "\n" + Close + "\nswipe act\nwait 1\n" + Close + "\nwait 3");
                Assert.Equal(95, PlayerSettings.Instance.QuestProgress);
                Assert.Equal(10, PlayerSettings.Instance.HintsAmount);

                Assert.True(Sounds(play, "swipe cat\nwait 4", "quest_complete"));
                Assert.Equal(5, PlayerSettings.Instance.QuestProgress);
                Assert.Equal(11, PlayerSettings.Instance.HintsAmount);
            }
        }

        [Fact]
        public void ShuffleMovesTheLetters()
        {
            using (var play = new Play().Start())
            {
                // Thirteen completed levels opens the level whose six letters appear in the
                // last-pack test below.
                PlayerSettings.Instance.UpdateProgress(13, "en");
                play.Do(Open);
                var before = Cells(play).Select(c => c.RectTransform.anchoredPosition).ToList();
                var moved = false;
                // A shuffle can leave the same order, so up to five are tried. Each must only
                // permute the old positions, within 0.01.
                for (var i = 0; i < 5 && !moved; i++)
                {
                    play.Do("tap GameController.OnShuffleCharactersClick\nwait 1");
                    var after = Cells(play).Select(c => c.RectTransform.anchoredPosition).ToList();
                    Assert.All(after, p => Assert.Contains(before, b => (b - p).magnitude < 0.01f));
                    moved = !after.SequenceEqual(before);
                }

                Assert.True(moved);
            }
        }

        [Fact]
        public void ALevelResumesFromItsSavedBoard()
        {
            using (var play = new Play().Start())
            {
                // One completed level opens pack 0's second level ("tpo"). There "top" is found
                // and "opt" is taken as an extra word before leaving.
                PlayerSettings.Instance.UpdateProgress(1, "en");
                play.Do(Open + "\n" + Close + "\nswipe top\nwait 1\nswipe opt\nwait 1\n" + Close + "\n" + Leave);
                // Another language's progress, as a server state brings it, leaves this board alone.
                PlayerSettings.Instance.UpdateProgress(5, "ru");

                // Restarts on the same data folder, so the board must come back from storage.
                play.Start();
                play.Do(Open + "\n" + Close);
                Assert.Equal("TOP ___", Shown(play));
                // Both the saved extra word and the saved main word now count as already found.
                Assert.True(Sounds(play, "swipe opt\nwait 1", "word_already_found"));
                Assert.True(Sounds(play, "swipe top\nwait 1", "word_already_found"));
            }
        }

        [Fact]
        public void TheLastPackReportsTheFullScoreAndLeaves()
        {
            using (var play = new Play().Start())
            {
                PlayerSettings.Instance.UpdateProgress(13, "en");
                // All five words finish the final level; the game returns to the pack list, and
                // the score of 14 and the last achievement are reported.
                play.Do(Open + "\nswipe tin\nswipe wet\nswipe wire\nswipe twin\nswipe winter\nwait 8");
                Assert.StartsWith("view: SelectPacksView", play.Do("screen"));
                Assert.Equal(14, PlayerSettings.Instance.CurrentScore(null));
                Assert.True(play.Logged("[Social] report score 14 to"));
                Assert.True(play.Logged("[Social] report progress 100 for <ACHIEVEMENT_PACK_13_ID>"));
            }
        }

        [Fact]
        public void ProgressIsKeptPerLocale()
        {
            using (var play = new Play().Start())
            {
                // One en level is completed before switching locale; the ru board then opens at
                // its own first level ("окт").
                play.Do(Open + "\n" + Close + "\nswipe cat\nwait 6\n" + Leave);
                PlayerSettings.Instance.LocaleName = "ru";
                play.Do(Open);
                Assert.Equal("окт", Letters(play));
                play.Do(Close + "\nswipe кот\nwait 6\n" + Leave);
                Assert.Equal(1, PlayerSettings.Instance.CurrentScore("ru"));

                PlayerSettings.Instance.LocaleName = "en";
                play.Do(Open);
                // Back in en, the game resumes at the second level with its score of 1, untouched
                // by the ru progress.
                Assert.Equal("tpo", Letters(play));
                Assert.Equal(1, PlayerSettings.Instance.CurrentScore("en"));
            }
        }

        [Fact]
        public void EveryLocalesLevelDataFitsTheScene()
        {
            using (new Play().Start())
            {
                foreach (var locale in LocalizationUtils.Instance.LocaleNames)
                {
                    // Reads Levels/<locale>.json from the resources folder. Its per-pack level
                    // counts must equal packLevelsCount entry by entry, and its daily list must
                    // match dailyLevelsCount.
                    var data = JsonDocument.Parse(File.ReadAllText(Path.Combine(Engine.ResourcesPath, "Levels", locale + ".json"))).RootElement;
                    var packs = data.GetProperty("packs").EnumerateArray().ToList();
                    Assert.Equal(PacksInfo.Instance.packLevelsCount, packs.Select(p => p.GetArrayLength()).ToArray());
                    Assert.Equal(PacksInfo.Instance.dailyLevelsCount, data.GetProperty("daily").GetArrayLength());

                    foreach (var level in packs.SelectMany(p => p.EnumerateArray()).Concat(data.GetProperty("daily").EnumerateArray()))
                    {
                        var letters = level.GetProperty("letters").GetString();
                        foreach (var word in level.GetProperty("words").EnumerateArray().Select(w => w.GetString()))
                        {
                            // Each word must be spelled from the level's letters with each letter
                            // used at most once. List.Remove returns false once no copy is left,
                            // and All stops there. For example, "cat" from "tac" removes c, a and
                            // t, but "cat" from "ta" fails at c.
                            var left = new List<char>(letters);
                            Assert.True(word.All(left.Remove), locale + ": " + word + " from " + letters);
                        }
                    }
                }
            }
        }
    }
}
