using System.Collections.Generic;
using Fillwords.Controllers.Dialogs;
using Fillwords.Models;
using Fillwords.Models.Store;
using Fillwords.Utils;
using Fillwords.Views.Hints;
using UnityEngine;
using UnityEngine.Purchasing;

namespace Fillwords.Controllers
{
    /// <summary>
    /// Sells the store items, the sale items and the skip-level product through Unity IAP, and
    /// shows rewarded videos for a hint.
    /// </summary>
    public class PurchasesController : Singleton<PurchasesController>, IStoreListener
    {
        private const string StorePurchasePlace = "store";
        private const string SaleDialogPurchasePlace = "sale_dialog";
        private const string SkipLevelPurchasePlace = "skip_level";

        public List<StoreItem> storeItems = new List<StoreItem>();
        public List<StoreItem> saleStoreItems = new List<StoreItem>();

        public string skipLevelProductId = "skip_level";

        private IStoreController _storeController;

        /// <summary>
        /// Where the purchase in progress started, for analytics and the sale bonus.
        /// </summary>
        private string _purchasePlace;

        #region LifeCycle

        private void Start()
        {
            var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

            foreach (var storeItem in storeItems)
            {
                builder.AddProduct(storeItem.itemId, ProductType.Consumable);
            }

            foreach (var saleStoreItem in saleStoreItems)
            {
                builder.AddProduct(saleStoreItem.itemId, ProductType.Consumable);
            }

            builder.AddProduct(skipLevelProductId, ProductType.Consumable);

            UnityPurchasing.Initialize(this, builder);
        }

        #endregion

        #region Public

        /// <summary>
        /// Refreshes every shown hint count and the hint button's badge.
        /// </summary>
        public static void UpdateAllHintsAmountText()
        {
            foreach (var hintsAmountText in FindObjectsOfType<HintsAmountText>())
            {
                hintsAmountText.UpdateHintsAmount();
            }

            Singleton<GameController>.Instance.hintButtonView.UpdateState();
        }

        public void OpenStore()
        {
            Singleton<DialogsManager>.Instance.ShowStoreDialog();
        }

        public void BuyItem(int itemIndex)
        {
            BuyProduct(storeItems[itemIndex].itemId, StorePurchasePlace);
        }

        /// <summary>
        /// Buys the current sale's item, from the sale dialog or from the store.
        /// </summary>
        public void BuySaleItem(bool fromSaleDialog)
        {
            BuyProduct(saleStoreItems[PlayerSettings.Instance.CurrentSaleItemIndex].itemId,
                fromSaleDialog ? SaleDialogPurchasePlace : StorePurchasePlace);
        }

        public void BuySkipLevel()
        {
            BuyProduct(skipLevelProductId, SkipLevelPurchasePlace);
        }

        /// <summary>
        /// The reward itself comes from AdsController once the video is finished.
        /// </summary>
        public void ShowRewardedVideo()
        {
            if (Singleton<AdsController>.Instance.IsRewardedVideoAvailable())
            {
                Singleton<AdsController>.Instance.ShowRewardedVideo();
            }
        }

        #endregion

        #region IStoreListener

        public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            _storeController = controller;
        }

        public void OnInitializeFailed(InitializationFailureReason error)
        {
            Debug.LogError("Purchases are unavailable: " + error);
        }

        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
        {
            var productId = e.purchasedProduct.definition.id;

            if (productId == skipLevelProductId)
            {
                Singleton<GameController>.Instance.OnSkipLevelBought();
                Singleton<Analytics>.Instance.TrackIAP(e, 0, _purchasePlace);

                return PurchaseProcessingResult.Complete;
            }

            var saleItemIndex = saleStoreItems.FindIndex(item => item.itemId == productId);
            var storeItem = saleItemIndex >= 0 ? saleStoreItems[saleItemIndex] : storeItems.Find(item => item.itemId == productId);
            var hintsAmount = storeItem.TotalHintsAmount();

            if (saleItemIndex >= 0)
            {
                // The sale bonus is given while a sale runs: the sale dialog is only open during
                // its countdown, and the store only offers the item while the scheduled sale runs.
                if (_purchasePlace == SaleDialogPurchasePlace || Singleton<SaleController>.Instance.GetSaleTimeLeftSeconds() > 0)
                {
                    hintsAmount += storeItem.saleBonusHintAmount;
                }

                PlayerSettings.Instance.MaxSoldSaleItemIndex = saleItemIndex;
            }

            PlayerSettings.Instance.HintsAmount += hintsAmount;
            PlayerSettings.Instance.NoAds = true;

            UpdateAllHintsAmountText();
            Singleton<DialogsManager>.Instance.ShowReceiveHintsDialog(hintsAmount);

            var storeDialogController = FindObjectOfType<StoreDialogController>();
            if (storeDialogController != null)
            {
                storeDialogController.OnPurchaseComplete();
            }

            Singleton<Analytics>.Instance.TrackIAP(e, hintsAmount, _purchasePlace);

            return PurchaseProcessingResult.Complete;
        }

        /// <summary>
        /// An unpaid purchase changes nothing.
        /// </summary>
        public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
        {
        }

        #endregion

        #region Private

        private void BuyProduct(string productId, string purchasePlace)
        {
            _purchasePlace = purchasePlace;

            _storeController.InitiatePurchase(productId);
        }

        #endregion
    }
}
