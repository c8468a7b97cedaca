/*
 * Fills one store entry's labels from a StoreItem model using localized format strings, and caches
 * the object's Animator for other code to drive. Awake must run before the Animator property is
 * read, and SetupView can be called again to refill the labels.
 */
using Fillwords.Utils.Localization;
using UnityEngine;
using UnityEngine.UI;
using Fillwords.Models.Store;

namespace Fillwords.Views.Store
{
    public class StoreItemView : MonoBehaviour
    {
        public Image backgroundImage;
        public Text hintsAmountText;
        public Text itemDescriptionText;
        public Text priceText;

        private StoreItem _storeItem;
        private Animator _animator;

        public Animator Animator
        {
            get
            {
                return _animator;
            }
        }

        private void Awake()
        {
            // If the object has no Animator, this stores null and the Animator property returns
            // null.
            _animator = GetComponent<Animator>();
        }

        public void SetupView(StoreItem storeItem)
        {
            _storeItem = storeItem;
            itemDescriptionText.text = LocalizedStringHelper.Instance.LocalizedString("Dialog.Store.Item.NoAds");
            // With no bonus, the plain format shows only hintsAmount; otherwise the bonus format
            // receives TotalHintsAmount().
            if (_storeItem.bonusHintsAmount == 0) {
                hintsAmountText.text = string.Format(
                    LocalizedStringHelper.Instance.LocalizedString("Dialog.Store.Item.HintAmount"), _storeItem.hintsAmount);
            } else {
                hintsAmountText.text = string.Format(
                    LocalizedStringHelper.Instance.LocalizedString("Dialog.Store.Item.HintAmountWithBonus"),
                    _storeItem.TotalHintsAmount());
            }
            // The price string is shown exactly as stored, with no localization or number
            // formatting.
            priceText.text = _storeItem.price;
        }
    }
}
