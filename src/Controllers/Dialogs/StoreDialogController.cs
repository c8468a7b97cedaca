/*
 * Runs the store dialog: the hint count, the store items, an optional sale item with a countdown,
 * and a rewarded-video button that is replaced by a timer during its cooldown. SetupDialogViews
 * loads the sale time left and the video cooldown into two second counters, and Update counts both
 * down each frame, switching the sale item and the video button on or off as they pass zero. Buy
 * and video actions are handed to PurchasesController. OnPurchaseComplete records a purchase so
 * that closing the dialog does not offer an instant sale. Closing also brings back the banner ad
 * hidden on open when the game view is active.
 */
using System;
using System.Collections.Generic;

using Fillword.Utils;

using Fillwords.Models;
using Fillwords.Models.Store;
using Fillwords.Utils;
using Fillwords.Utils.Localization;
using Fillwords.Views.Store;

using UnityEngine;
using UnityEngine.UI;

namespace Fillwords.Controllers.Dialogs
{
    public class StoreDialogController : BaseDialogController
    {
        public Text currentHintsAmountText;

        public StoreItemView saleItemView;
        public GameObject videoItemView;
        public StoreItemView[] storeItemViews;

        public Button playRewardedVideoButton;
        public Text rewardedVideoTimer;

        /// <summary>
        /// Set by OnPurchaseComplete; CloseDialog offers the instant sale only while this is false.
        /// </summary>
        private bool _hasCompletedPurchase;
        /// <summary>
        /// Seconds left on the sale and on the video cooldown; a negative value means none is
        /// running, which is how Update hides the sale item or shows the video button.
        /// </summary>
        private double _saleTimer = -1;
        private double _rewardedVideoTimer = -1;

        public override void ShowDialog()
        {
            base.ShowDialog();

            SetupDialogViews();

            Singleton<AdsController>.Instance.HideBannerAd();
            Singleton<Analytics>.Instance.TrackEvent("store_open");
        }

        private void SetupDialogViews()
        {
            // A positive time means a sale is running; the sale item is then bound to the entry at
            // CurrentSaleItemIndex.
            _saleTimer = Singleton<SaleController>.Instance.GetSaleTimeLeftSeconds();
            if (_saleTimer > 0)
            {
                saleItemView.SetupView(Singleton<PurchasesController>.Instance.saleStoreItems[PlayerSettings.Instance.CurrentSaleItemIndex]);
            }

            currentHintsAmountText.text = string.Format(LocalizedStringHelper.Instance.LocalizedString("Dialog.Store.CurrentHintsAmount"), PlayerSettings.Instance.HintsAmount);

            List<StoreItem> storeItems = Singleton<PurchasesController>.Instance.storeItems;
            // Views beyond the number of store items are hidden; items beyond the number of views
            // get no view.
            for (int i = 0; i < storeItemViews.Length; i++)
            {
                if (i >= storeItems.Count)
                {
                    storeItemViews[i].gameObject.SetActive(false);
                }
                else
                {
                    storeItemViews[i].SetupView(storeItems[i]);
                }
            }

            // Only the first view that has an Animator can animate, and only with no sale: with a
            // sale the flag starts true and every animator is disabled; without one the first
            // animator is enabled and the flag then disables the rest.
            bool isAnimatorEnabled = _saleTimer > 0;
            foreach (StoreItemView storeItemView in storeItemViews)
            {
                if (storeItemView.Animator != null)
                {
                    storeItemView.Animator.enabled = !isAnimatorEnabled;
                    isAnimatorEnabled = true;
                }
            }

            UpdateRewardedVideoTimer();
        }

        public void UpdateRewardedVideoTimer()
        {
            // Available once more minutes than RewardedVideoDelay have passed since the last view.
            bool isAvailable = (DateTime.Now - PlayerSettings.Instance.LastRewardedVideoViewedTime).TotalMinutes > PlayerSettings.Instance.RewardedVideoDelay;
            playRewardedVideoButton.gameObject.SetActive(isAvailable);
            rewardedVideoTimer.gameObject.SetActive(!isAvailable);
            if (!isAvailable)
            {
                // Seconds left on the cooldown, e.g. a delay of 30 with the last view 10 minutes
                // ago gives 1800 - 600 = 1200; while the video is available this counter is left
                // unchanged.
                _rewardedVideoTimer = PlayerSettings.Instance.RewardedVideoDelay * 60f - (DateTime.Now - PlayerSettings.Instance.LastRewardedVideoViewedTime).TotalSeconds;
            }
        }

        private void Update()
        {
            // With no sale counter running the sale item stays hidden.
            if (_saleTimer < 0)
            {
                saleItemView.gameObject.SetActive(false);
            }
            else
            {
                // Once the counter drops to zero or below, the item hides and its text stops
                // updating; a negative counter sends later frames into the hidden branch.
                _saleTimer -= Time.deltaTime;
                saleItemView.gameObject.SetActive(_saleTimer > 0);
                if (_saleTimer > 0)
                {
                    // The time left is truncated to whole seconds before formatting.
                    saleItemView.itemDescriptionText.text = string.Format(LocalizedStringHelper.Instance.LocalizedString("Dialog.Store.Item.Sale.Description"), Utils.Utils.TimeToStringFormat((int)_saleTimer));
                }
            }

            if (_rewardedVideoTimer < 0)
            {
                playRewardedVideoButton.gameObject.SetActive(true);
                rewardedVideoTimer.gameObject.SetActive(false);
            }
            else
            {
                _rewardedVideoTimer -= Time.deltaTime;
                // The button comes back once the counter passes below zero; from then on the first
                // branch keeps it shown and the timer hidden.
                playRewardedVideoButton.gameObject.SetActive(_rewardedVideoTimer < 0);
                rewardedVideoTimer.gameObject.SetActive(_rewardedVideoTimer > 0);
                if (_rewardedVideoTimer > 0)
                {
                    rewardedVideoTimer.text = Utils.Utils.TimeToStringFormat((int)_rewardedVideoTimer);
                }
            }
        }

        public void BuySaleItem()
        {
            Singleton<SoundController>.Instance.PlayClickSound();
            Singleton<PurchasesController>.Instance.BuySaleItem(false);
        }

        public void BuyItem(int itemId)
        {
            Singleton<SoundController>.Instance.PlayClickSound();
            Singleton<PurchasesController>.Instance.BuyItem(itemId);
        }

        public void ShowRewardedVideo()
        {
            Singleton<SoundController>.Instance.PlayClickSound();
            Singleton<PurchasesController>.Instance.ShowRewardedVideo();
        }

        public void OnPurchaseComplete()
        {
            _hasCompletedPurchase = true;
        }

        public override void CloseDialog()
        {
            // The banner hidden in ShowDialog comes back only when the game view is active.
            if (Singleton<RouterController>.Instance.gameView.gameObject.activeSelf)
            {
                Singleton<AdsController>.Instance.ShowBannerAd();
            }

            if (!_hasCompletedPurchase)
            {
                // An instant sale is offered only if the last one was more than
                // InstantSaleDelayHours ago and no sale is running now.
                if ((DateTime.Now - PlayerSettings.Instance.LastInstantSaleDate).TotalHours > Consts.InstantSaleDelayHours && Singleton<SaleController>.Instance.GetSaleTimeLeftSeconds() < 0)
                {
                    // Stamped before the sale dialog opens, so another close within the delay
                    // skips the offer.
                    PlayerSettings.Instance.LastInstantSaleDate = DateTime.Now;
                    Singleton<DialogsManager>.Instance.ShowSaleDialog(
                        Singleton<PurchasesController>.Instance.saleStoreItems[PlayerSettings.Instance.CurrentSaleItemIndex],
                        UnityEngine.Random.Range(Consts.InstantSaleTimeSecond.x, Consts.InstantSaleTimeSecond.y));
                }
            }

            // The base close runs last, after the sale dialog may already have been requested.
            base.CloseDialog();
        }
    } 
}
