/*
 * Tests for the main menu and the screens around it: the pack ring, the pack list with its locks
 * and scroll fading, the daily level, back-button navigation, and the progress arc with its bots.
 * Each test runs the game through Play scripts and reads the results from PlayerSettings.Instance,
 * from the "screen" dump and from scene components. Field reads private instance fields by
 * reflection, so a renamed field makes GetField return null and the test throw. Bot tests set the
 * last simulation time and then visit the pack list and come back, which is how the menu is made
 * to run the simulation.
 */
using System;
using System.Reflection;
using Fillwords.Models;
using Fillwords.Views;
using Fillwords.Views.Packs;
using Xunit;

namespace Tests
{
    public class MenuTests
    {
        private const string OpenPacks = "tap MainMenuController.OnSelectPackClick\nwait 1";
        private const string BackToMenu = "tap SelectPackController.OnMainMenuClick\nwait 1";
        private const string Daily = "tap MainMenuController.OnDailyLevelClick\nwait 1";

        /// <summary>
        /// Only finds non-public instance fields declared on the runtime type; a missing name gives
        /// a null FieldInfo and a NullReferenceException.
        /// </summary>
        private static T Field<T>(object target, string name)
        {
            return (T)target.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(target);
        }

        [Fact]
        public void TheRingShowsTheUnlockedPackAndItsTouchStartsIt()
        {
            using (var play = new Play().Start())
            {
                PlayerSettings.Instance.UnlockedPackId = 1;
                // Visiting the pack list and returning refreshes the ring, so it shows pack 1
                // ("Morning") at 0%.
                var screen = play.Do(OpenPacks + "\n" + BackToMenu + "\nscreen");
                Assert.Contains("PackRing/PackTitle: Morning", screen);
                Assert.Contains("PackRing/Radial/Value: 0%", screen);

                // Touching the ring starts the unlocked pack, making it the last active one.
                screen = play.Do("touch PackProgressView\nwait 1\nscreen");
                Assert.Contains("view: GameView", screen);
                Assert.Equal(1, PlayerSettings.Instance.LastActivePackId);
                Assert.Contains("Character: E", screen); // pack 1: "tae"
            }
        }

        [Fact]
        public void ThePackListLocksAfterTheUnlockedPackFadesEdgeCellsAndOnlyUnlockedCellsStart()
        {
            using (var play = new Play().Start())
            {
                PlayerSettings.Instance.UnlockedPackId = 1;
                play.Do(OpenPacks);
                // The test indexes the found cells as pack ids, so cells[2] is pack 2, "Garden".
                var cells = UnityEngine.Object.FindObjectsOfType<PackItemView>();
                Assert.Equal("Garden", cells[2].packTitleText.text);
                for (var i = 0; i < cells.Length; i++)
                {
                    // Packs up to the unlocked id 1 show a progress mask; later ones use the lock
                    // material.
                    Assert.Equal(i <= 1, cells[i].progressImageMask.gameObject.activeSelf);
                    Assert.Equal(i > 1, cells[i].packIconImage.material == cells[i].lockImageMaterial);
                }

                // Content at 400: cell 0 (centre 130) is out of sight, cell 1 (centre 350) shows its lower quarter.
                play.Do("tap SelectPackController.OnScroll 0,400");
                Assert.Equal(0f, cells[0].contentView.GetComponent<UnityEngine.CanvasGroup>().alpha);
                Assert.Equal(0.25f, cells[1].contentView.GetComponent<UnityEngine.CanvasGroup>().alpha, 3);
                Assert.Equal(1f, cells[2].contentView.GetComponent<UnityEngine.CanvasGroup>().alpha);

                // Tapping a locked pack keeps the list open and leaves the last active pack at 0.
                Assert.Contains("view: SelectPacksView", play.Do("tap PackItemView.OnSelectPack 2\nwait 1\nscreen"));
                Assert.Equal(0, PlayerSettings.Instance.LastActivePackId);

                Assert.Contains("view: GameView", play.Do("tap PackItemView.OnSelectPack 1\nwait 1\nscreen"));
                Assert.Equal(1, PlayerSettings.Instance.LastActivePackId);
            }
        }

        [Fact]
        public void TheDailyLevelShowsItsTutorialOnceRewardsIsRefusedWithinTheDelayAndWrapsAround()
        {
            using (var play = new Play().Start())
            {
                var menu = play.Host.Scene.Router.mainMenuView.GetComponent<Fillwords.Controllers.MainMenuController>();
                // The daily tutorial cursor shows on a fresh start and hides once the daily level
                // is opened.
                Assert.True(menu.dailyLevelTutorialCursorView.gameObject.activeSelf);

                var screen = play.Do(Daily + "\nscreen");
                Assert.Contains("dialogs: DailyLevelTutorialDialog", screen);
                Assert.Contains("Character: P", screen); // daily 0: "petnla"
                Assert.False(menu.dailyLevelTutorialCursorView.gameObject.activeSelf);

                // Back closes the tutorial dialog. The five words finish daily level 0 and give 5
                // hints (10 + 5 = 15), a notification is scheduled 86400 seconds ahead, and the
                // daily index moves to 1.
                screen = play.Do("back\nwait 1\nswipe ant\nswipe pet\nswipe plan\nswipe plane\nswipe planet\nwait 3\nscreen");
                Assert.Contains("Message: You received 5 hints!", screen);
                Assert.Equal(15, PlayerSettings.Instance.HintsAmount);
                Assert.Equal(86400, NotificationUtil.Scheduled[1].Delay);
                Assert.Equal(1, PlayerSettings.Instance.LastActiveLevelId(-1));

                Assert.Contains("view: MainMenuView", play.Do("tap ReceiveHintsDialogController.OnCloseButtonClick\nwait 3\nscreen"));
                // Within the delay the daily level is refused.
                Assert.Contains("view: MainMenuView", play.Do(Daily + "\nscreen"));

                // Moving the completion 25 hours back lets the daily level open again, this time
                // without the tutorial dialog.
                PlayerSettings.Instance.LastDailyLevelCompleteDate = DateTime.Now.AddHours(-25);
                screen = play.Do(Daily + "\nscreen");
                Assert.Contains("view: GameView", screen);
                Assert.Contains("dialogs: \n", screen.Replace("\r", ""));
                Assert.Contains("Character: W", screen); // daily 1: "leofrw"

                // Finishing daily level 1 sets the daily index back to 0.
                play.Do("swipe owl\nswipe few\nswipe flow\nswipe wolf\nswipe flower\nwait 8");
                Assert.Equal(0, PlayerSettings.Instance.LastActiveLevelId(-1));
                // Back closes the hints dialog as its button does: to the menu.
                Assert.Contains("view: MainMenuView", play.Do("back\nwait 3\nscreen"));
            }
        }

        [Fact]
        public void BackClosesTheTopDialogExceptTheRateDialogThenGoesBackAScreenThenQuits()
        {
            using (var play = new Play().Start())
            {
                // Back from the settings screen returns to the menu with no dialog open and does
                // not quit.
                var screen = play.Do("tap MainMenuController.OnSettingsClick\nwait 1\nback\nwait 1\nscreen");
                Assert.Contains("view: MainMenuView\ndialogs: \n", screen.Replace("\r", ""));
                Assert.False(play.Host.Quit);

                var closed = 0;
                // A dialog opened directly is closed by back, which runs its callback exactly
                // once.
                Fillwords.Controllers.Dialogs.DialogsManager.Instance.ShowInfoDialog("", "", () => closed++);
                play.Do("wait 1\nback\nwait 1");
                Assert.Equal(1, closed);

                // Pack 2 offers the rate dialog, which back can't close.
                PlayerSettings.Instance.UnlockedPackId = 2;
                screen = play.Do("touch PackProgressView\nwait 1\nback\nwait 1\nscreen");
                // The rate dialog stays open after back.
                Assert.Contains("view: GameView\ndialogs: RateAppDialog", screen.Replace("\r", ""));

                // After Later closes the rate dialog, each back steps one screen: pack list, then
                // menu, then quitting the game.
                Assert.Contains("view: SelectPacksView", play.Do("tap RateAppDialogController.OnLaterClick\nwait 1\nback\nwait 1\nscreen"));
                Assert.Contains("view: MainMenuView", play.Do("back\nwait 1\nscreen"));
                Assert.False(play.Host.Quit);
                play.Do("back");
                Assert.True(play.Host.Quit);
            }
        }

        [Fact]
        public void TwoBacksOneFrameApartInALevelEndOnTheMenuAndLevelsStillOpensThePackList()
        {
            using (var play = new Play().Start())
            {
                // Two backs with no wait between them still end on the menu, with the loading
                // screen hidden and the pack list still reachable.
                play.Do("touch PackProgressView\nwait 1\ntap TutorialInfoDialogController.OnCloseButtonClick\nwait 1\nback\nback\nwait 2");
                Assert.StartsWith("view: MainMenuView", play.Do("screen"));
                Assert.False(play.Host.Scene.Dialogs.LoadingScreenController.gameObject.activeSelf);
                Assert.StartsWith("view: SelectPacksView", play.Do(OpenPacks + "\nscreen"));
            }
        }

        [Fact]
        public void TheArcShowsThePlayerAndTenBotsAndADragStaysWithinItsBounds()
        {
            using (var play = new Play().Start())
            {
                var arc = play.Host.Scene.Router.mainMenuView.GetComponentInChildren<GameProgressArcView>();
                // Eleven pins: one for the player and one for each of the 10 bots.
                Assert.Equal(11, arc.GetComponentsInChildren<PlayerProfilePinView>(true).Length);
                Assert.Equal(10, PlayerSettings.Instance.FriendsInfoList.Count);

                // A large drag to the right stops the offset at -90; one to the left stops it at
                // 13 * 30 - 140 = 250.
                play.Do("drag GameProgressArcView 3000 0");
                Assert.Equal(-90f, Field<float>(arc, "_angleOffset"));
                play.Do("drag GameProgressArcView -3000 0");
                Assert.Equal(13 * 30f - 140, Field<float>(arc, "_angleOffset"));
            }
        }

        [Fact]
        public void AfterTheWholeGameTheMenuArcPinsThePlayerAtTheEndOfTheLastPack()
        {
            using (var play = new Play().Start())
            {
                PlayerSettings.Instance.UpdateProgress(13, "en");
                // Finishing the final level and going back to the menu leaves the arc showing the
                // player's pin.
                play.Do("touch PackProgressView\nwait 1\nswipe tin\nswipe wet\nswipe wire\nswipe twin\nswipe winter\nwait 8\n" + BackToMenu);
                var arc = play.Host.Scene.Router.mainMenuView.GetComponentInChildren<GameProgressArcView>();
                Assert.Equal(11, arc.GetComponentsInChildren<PlayerProfilePinView>(true).Length);
                Assert.True(Field<System.Collections.Generic.List<UnityEngine.RectTransform>>(arc, "_playerProfilePinViews")[0].gameObject.activeSelf);
                // 13 * 30 - 90 = 300.
                Assert.Equal(13 * 30f - 90, Field<float>(arc, "_angleOffset")); // the end of pack 12, the last
            }
        }

        [Fact]
        public void ABotThatReachesTheTotalScoreIsDroppedAndReplaced()
        {
            using (var play = new Play().Start())
            {
                // A single bot already at the full score of 14, with the last simulation an hour
                // ago, so the next menu visit simulates.
                PlayerSettings.Instance.FriendsInfoList = new System.Collections.Generic.List<PlayerInfo> { new PlayerInfo("5", 14, true, 100) };
                PlayerSettings.Instance.LastBotsSimulationDate = DateTime.Now.AddHours(-1);
                play.Do(OpenPacks + "\n" + BackToMenu);
                var bots = PlayerSettings.Instance.FriendsInfoList;
                // That bot is dropped, and the list is refilled to 10 bots, all below 14.
                Assert.Equal(10, bots.Count);
                Assert.DoesNotContain(bots, bot => bot.score >= 14);
            }
        }

        [Fact]
        public void BotsMoveOnOnlyForWholeHoursSinceTheLastSimulation()
        {
            using (var play = new Play().Start())
            {
                // Under an hour since the last simulation leaves the stored time exactly as set.
                var lessThanAnHour = DateTime.Now.AddMinutes(-59);
                PlayerSettings.Instance.LastBotsSimulationDate = lessThanAnHour;
                play.Do(OpenPacks + "\n" + BackToMenu);
                Assert.Equal(lessThanAnHour, PlayerSettings.Instance.LastBotsSimulationDate);

                // Five hours back triggers a simulation, which sets the time to about now and
                // keeps 10 bots.
                PlayerSettings.Instance.LastBotsSimulationDate = DateTime.Now.AddHours(-5);
                play.Do(OpenPacks + "\n" + BackToMenu);
                Assert.True((DateTime.Now - PlayerSettings.Instance.LastBotsSimulationDate).TotalMinutes < 1);
                Assert.Equal(10, PlayerSettings.Instance.FriendsInfoList.Count);
            }
        }
    }
}
