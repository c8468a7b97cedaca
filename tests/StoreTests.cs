using System;
using System.Linq;
using Fillwords.Controllers;
using Fillwords.Controllers.Dialogs;
using Fillwords.Models;
using Fillwords.Views.Store;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Checks the store, the sales and the ads: purchases paid or not, the scheduled sale and its
    /// reminder, the sale dialog with its countdown and bonus, the instant sale offered on closing
    /// the store, rewarded video cooldowns, banner and interstitial calls, and the rate-app
    /// dialog's timing. The tests drive Play scripts, move saved dates in PlayerSettings and
    /// restart to make time-based rules fire, and read dialogs, the log and the store badge.
    /// </summary>
    public class StoreTests
    {
        private const string OpenStore = "tap PurchasesController.OpenStore\nwait 1";
        private const string CloseStore = "tap StoreDialogController.CloseDialog\nwait 1";
        private const string EnterLevel = "touch PackProgressView\nwait 1";

        // Pack 0's two tutorial levels, ending at the start of pack 1.
        private const string PlayToPackOne = EnterLevel + "\ntap TutorialInfoDialogController.OnCloseButtonClick\nswipe cat\nwait 8\n" +
            "tap TutorialInfoDialogController.OnCloseButtonClick\nswipe top\nswipe pot\nwait 8";

        /// <summary>
        /// Counts log lines after index from that contain text, so each check sees only what its
        /// own steps wrote.
        /// </summary>
        private static int Count(Play play, int from, string text)
        {
            return play.Log.Skip(from).Count(line => line.Contains(text));
        }

        /// <summary>
        /// Strips the "dialogs: " prefix from the screen's second line, so an empty string means no
        /// dialog is open.
        /// </summary>
        private static string Dialogs(string screen)
        {
            return screen.Split('\n')[1].Substring("dialogs: ".Length);
        }

        /// <summary>
        /// Reports whether the badge on the main menu's store icon is visible, which the tests tie
        /// to a running sale.
        /// </summary>
        private static bool Badge(Play play)
        {
            return play.Host.Scene.Router.mainMenuView.GetComponentInChildren<StoreIconView>().badgeImage.gameObject.activeSelf;
        }

        // Restarts the game (same data) with a sale that started hoursAgo.
        private static string StartWithSale(Play play, double hoursAgo)
        {
            // The date is set before Start, so the restart reads it from the saved data.
            PlayerSettings.Instance.SaleStartDate = DateTime.Now.AddHours(-hoursAgo);
            return play.Start().Do("wait 1\nscreen");
        }

        [Fact]
        public void UnpaidPurchaseChangesNothingPaidOneAddsHintsAndTurnsAdsOff()
        {
            using (var play = new Play().Start())
            {
                // An unpaid purchase leaves the store open, the hints at 10 and the ads on.
                Assert.Equal("StoreDialog(Clone)", Dialogs(play.Do(OpenStore + "\ntap StoreDialogController.BuyItem 1\nwait 1\nscreen")));
                Assert.Equal(10, PlayerSettings.Instance.HintsAmount);
                Assert.False(PlayerSettings.Instance.NoAds);

                // Makes the next purchase succeed. Item 1 then gives 35 hints, 10 + 35 = 45, and
                // turns ads off; its product id in the event is hints_30.
                UnityPurchasing.PayNextPurchase();
                var screen = play.Do("tap StoreDialogController.BuyItem 1\nwait 1\nscreen");
                Assert.Equal(45, PlayerSettings.Instance.HintsAmount);
                Assert.True(PlayerSettings.Instance.NoAds);
                Assert.Contains("Content/HintsAmount: You have 45 hints", screen);
                Assert.Contains("Content/Message: You received 35 hints!", screen);
                Assert.True(play.Logged("[Firebase] event store_finish_buy_product product_id=hints_30"));

                screen = play.Do("tap ReceiveHintsDialogController.OnCloseButtonClick\n" + CloseStore + "\nscreen");
                Assert.Equal(string.Empty, Dialogs(screen));

                // With ads off, entering a level logs no banner.
                var from = play.Log.Count;
                play.Do(EnterLevel);
                Assert.Equal(0, Count(play, from, "[Appodeal] show banner"));
            }
        }

        [Fact]
        public void FirstStartSchedulesTheSaleTwoDaysAheadWithItsReminder()
        {
            using (var play = new Play().Start())
            {
                // The sale is set 48 hours after the first start, and scheduled notification index
                // 2 is due within a minute after that.
                Assert.InRange((PlayerSettings.Instance.SaleStartDate - DateTime.Now).TotalHours, 47.99, 48);
                Assert.InRange(NotificationUtil.Scheduled[2].Delay, 48 * 3600, 48 * 3600 + 60);
                // Before the sale starts, the time left is -1 and no badge or dialog shows.
                Assert.Equal(-1, SaleController.Instance.GetSaleTimeLeftSeconds());
                Assert.False(Badge(play));
                Assert.Equal(string.Empty, Dialogs(play.Do("screen")));
            }
        }

        [Fact]
        public void SaleItemBoughtInItsSaleGetsTheBonusAndAFullCycleLaterTheNextIsOnSale()
        {
            using (var play = new Play().Start())
            {
                // A sale that started an hour ago opens its dialog at start, offering the first
                // sale item.
                var screen = StartWithSale(play, 1);
                Assert.Contains("Content/Message: 60 hints for only $1.99!", screen);
                Assert.True(Badge(play));

                UnityPurchasing.PayNextPurchase();
                screen = play.Do("tap SaleDialogController.BuySaleItem\nwait 1\nscreen");
                // Bought during its sale, the item gives 80 hints, 10 + 80 = 90, and records sale
                // item 0 as sold.
                Assert.Contains("Content/Message: You received 80 hints!", screen);
                Assert.Equal(90, PlayerSettings.Instance.HintsAmount);
                Assert.Equal(0, PlayerSettings.Instance.MaxSoldSaleItemIndex);

                // The same sale shows its dialog once only.
                Assert.DoesNotContain("SaleDialog", play.Start().Do("wait 1\nscreen"));

                // Sixty-one hours back starts a new sale now, offering the next item at index 1.
                PlayerSettings.Instance.SaleStartDate = DateTime.Now.AddHours(-61);
                screen = play.Start().Do("wait 1\nscreen");
                Assert.InRange((DateTime.Now - PlayerSettings.Instance.SaleStartDate).TotalMinutes, 0, 1);
                Assert.Equal(1, PlayerSettings.Instance.CurrentSaleItemIndex);
                Assert.Contains("Content/Message: 180 hints for only $4.99!", screen);
            }
        }

        [Fact]
        public void TheSaleDialogCountsDownAndClosesAtZero()
        {
            using (var play = new Play().Start())
            {
                // The sale started 5 seconds short of 12 hours ago, so the timer shows
                // single-digit seconds, and after 6 seconds the dialog has closed.
                Assert.Contains("Timer: Ends in 00:00:0", StartWithSale(play, 12 - 5 / 3600.0));
                Assert.Equal(string.Empty, Dialogs(play.Do("wait 6\nscreen")));
            }
        }

        [Fact]
        public void ClosingTheStoreOffersTheInstantSaleOncePerDelayAndNotDuringASale()
        {
            using (var play = new Play().Start())
            {
                // Closing the store with no sale running offers an instant sale with 30 to 59
                // seconds left.
                var screen = play.Do(OpenStore + "\n" + CloseStore + "\nscreen");
                Assert.Contains("Content/Message: 60 hints for only $1.99!", screen);
                Assert.Matches("Content/Timer: Ends in 00:00:[3-5]\\d", screen);

                // A second close right after gives no offer, because the delay has not passed.
                screen = play.Do("tap SaleDialogController.CloseDialog\nwait 1\n" + OpenStore + "\n" + CloseStore + "\nscreen");
                Assert.Equal(string.Empty, Dialogs(screen));

                // The last offer is a day old, but a sale started an hour ago is running, so
                // closing the store again offers nothing.
                PlayerSettings.Instance.LastInstantSaleDate = DateTime.Now.AddHours(-25);
                StartWithSale(play, 1);
                screen = play.Do("tap SaleDialogController.CloseDialog\nwait 1\n" + OpenStore + "\n" + CloseStore + "\nscreen");
                Assert.Equal(string.Empty, Dialogs(screen));
            }
        }

        [Fact]
        public void RewardedVideoGivesAHintAndItsCooldownMovesAlong()
        {
            using (var play = new Play(SystemLanguage.Russian).Start())
            {
                // A video gives 1 hint, 10 + 1 = 11, and starts a cooldown of under a minute, so
                // no second video is available at once.
                var store = play.Do(OpenStore + "\ntap StoreDialogController.ShowRewardedVideo\nwait 1\nscreen");
                Assert.Equal(11, PlayerSettings.Instance.HintsAmount);
                Assert.Contains("Content/Message: Вы получили подсказки: 1!", store);
                Assert.Contains("VideoItem/Timer: 00:00:5", store);
                Assert.False(AdsController.Instance.IsRewardedVideoAvailable());

                // The last view is moved 2 minutes back so the video can run again. The dialogs
                // that open on the way are closed first: the received dialog, the store and the
                // instant sale offer.
                PlayerSettings.Instance.LastRewardedVideoViewedTime = DateTime.Now.AddMinutes(-2);
                store = play.Do("tap ReceiveHintsDialogController.OnCloseButtonClick\n" + CloseStore + "\ntap SaleDialogController.CloseDialog\n" +
                                OpenStore + "\ntap StoreDialogController.ShowRewardedVideo\nwait 1\nscreen");
                // After the second view the delay becomes 5, and the timer shows just under five
                // minutes.
                Assert.Equal(12, PlayerSettings.Instance.HintsAmount);
                Assert.Equal(5, PlayerSettings.Instance.RewardedVideoDelay);
                Assert.Contains("VideoItem/Timer: 00:04:5", store);
            }
        }

        [Fact]
        public void BannerShowsInALevelHidesInTheStoreAndAtItsEndInterstitialsComeOnLeaving()
        {
            using (var play = new Play().Start())
            {
                play.Do(EnterLevel + "\ntap TutorialInfoDialogController.OnCloseButtonClick");
                var from = play.Log.Count;
                play.Do(OpenStore + "\n" + CloseStore + "\ntap SaleDialogController.CloseDialog\nswipe cat\nwait 8");
                var banner = play.Log.Skip(from).Where(line => line.Contains("banner")).ToList();
                // The banner is hidden and shown again around the store, then hidden and shown
                // again around the level's end.
                Assert.Equal(new[] { "[Appodeal] hide banner", "[Appodeal] show banner", "[Appodeal] hide banner", "[Appodeal] show banner" }, banner);

                from = play.Log.Count;
                // Six exits from a level and six re-entries give one or two interstitials, not one
                // on every exit.
                for (var i = 0; i < 6; i++)
                {
                    play.Do("tap GameController.OnMainMenuClick\nwait 1\n" + EnterLevel);
                }

                Assert.InRange(Count(play, from, "[Appodeal] show interstitial"), 1, 2);
            }
        }

        [Fact]
        public void RateDialogFromPackTwoOnlyButtonsCloseItLaterWaitsADayRateAndCancelEndIt()
        {
            const string Enter = EnterLevel + "\nscreen";
            using (var play = new Play().Start())
            {
                // Finishing pack 0 opens no rate dialog; it comes only after the first level of
                // pack 1 is solved and the player goes back.
                Assert.Contains("view: GameView\ndialogs: \n", play.Do(PlayToPackOne + "\nscreen"));
                Assert.Equal("RateAppDialog(Clone)", Dialogs(play.Do("swipe eat\nswipe tea\nwait 8\nback\nwait 1\nscreen")));

                play.Do("tap RateAppDialogController.OnLaterClick");
                // "Later" holds the dialog back for 24 hours in UTC, so the next start shows
                // nothing.
                Assert.InRange((RateAppDialogController.DelayRateAppDateTime - DateTime.UtcNow).TotalHours, 23.9, 24);
                Assert.Equal(string.Empty, Dialogs(play.Start().Do(Enter)));

                // Once the delay has passed the dialog comes back. Rating opens the store page and
                // stops the dialog for good.
                RateAppDialogController.DelayRateAppDateTime = DateTime.UtcNow.AddMinutes(-1);
                Assert.Equal("RateAppDialog(Clone)", Dialogs(play.Start().Do(Enter)));
                play.Do("tap RateAppDialogController.OnRateClick");
                Assert.True(play.Logged("Application.OpenURL https://play.google.com/store/apps/details?id="));
                Assert.Equal(string.Empty, Dialogs(play.Start().Do(Enter)));

                // With the shown flag cleared the dialog comes back; cancel stops it the same way
                // rating does.
                RateAppDialogController.IsRateAppShown = false;
                play.Start().Do(Enter + "\ntap RateAppDialogController.OnCancelClick");
                Assert.Equal(string.Empty, Dialogs(play.Start().Do(Enter)));
            }
        }
    }
}
