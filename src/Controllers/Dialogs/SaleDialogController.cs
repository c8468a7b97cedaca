/*
 * Sale dialog with the offer's text and a countdown. Update subtracts each frame's time from a
 * seconds counter, writes it as hh:mm:ss into a localized string, and closes the dialog once the
 * counter drops below zero.
 */
using Fillwords.Models.Storage;
using Fillwords.Models.Store;
using Fillwords.Utils;
using Fillwords.Utils.Localization;
using UnityEngine;
using UnityEngine.UI;

namespace Fillwords.Controllers.Dialogs
{
    public class SaleDialogController : BaseDialogController
    {
        public Text saleMessageText;
        public Text saleAdditionalMessageText;
        public Text saleTimerText;

        private double _saleTimer;

        public void SetupDialogViews(StoreItem saleItem, int saleTimer)
        {
            _saleTimer = saleTimer;

            // Shows total hints as base plus bonus (10 + 5 shows 15), with the price.
            saleMessageText.text = string.Format(LocalizedStringHelper.Instance.LocalizedString("Dialog.Sale.Message"), saleItem.hintsAmount + saleItem.bonusHintsAmount, saleItem.price);
            saleAdditionalMessageText.text = string.Format(LocalizedStringHelper.Instance.LocalizedString("Dialog.Sale.AdditionalMessage"), saleItem.saleBonusHintAmount);
        }

        private void Update()
        {
            // A negative start closes on the first frame; the IsDialogOpen check stops repeated
            // closing during the fade.
            if (_saleTimer < 0)
            {
                if (IsDialogOpen)
                {
                    CloseDialog();
                }

                return;
            }

            _saleTimer -= Time.deltaTime;

            if (_saleTimer < 0)
            {
                CloseDialog();
                return;
            }

            // Truncated to whole seconds: 3725.7 becomes 3725, which is 1 h 2 min 5 s, shown as
            // "01:02:05". Hours are not capped at 24.
            var sec = (int)_saleTimer;

            var seconds = sec % 60;
            sec = sec / 60;

            var min = sec % 60;
            sec = sec / 60;

            var hour = sec;

            var strHour = (hour < 10 ? "0" : string.Empty) + hour;
            var strMin = (min < 10 ? "0" : string.Empty) + min;
            var strSec = (seconds < 10 ? "0" : string.Empty) + seconds;

            var timerText = string.Format("{0}:{1}:{2}", strHour, strMin, strSec);
            saleTimerText.text = string.Format(LocalizedStringHelper.Instance.LocalizedString("Dialog.Sale.Timer"), timerText);
        }

        /// <summary>
        /// Buying does not close the dialog here.
        /// </summary>
        public void BuySaleItem()
        {
            PurchasesController.Instance.BuySaleItem(true);
        }
    }
}
