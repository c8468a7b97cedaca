/*
 * Shows the player's hint count in a Text, either as a bare number or inserted into a localized
 * format string when a key is set; call UpdateHintsAmount after Awake has run.
 */
using Fillwords.Models;
using Fillwords.Utils.Localization;
using UnityEngine;
using UnityEngine.UI;

namespace Fillwords.Views.Hints
{
    [RequireComponent(typeof(Text))]
    public class HintsAmountText : MonoBehaviour
    {
        /// <summary>
        /// When set, the localized string it names is used as a format string with the count as
        /// argument {0}.
        /// </summary>
        public string localizedStringKey;
        
        private Text _text;
        
        #region LifeCycle
        
        private void Awake()
        {
            _text = GetComponent<Text>();
        }
                
        #endregion
        
        #region Public
        
        public void UpdateHintsAmount()
        {
            if (string.IsNullOrEmpty(localizedStringKey))
            {
                _text.text = PlayerSettings.Instance.HintsAmount.ToString();
            }
            else
            {
                // The localized fallback is an empty string, so a missing entry leaves the text
                // empty.
                _text.text = string.Format(LocalizedStringHelper.Instance.LocalizedString(localizedStringKey, string.Empty), PlayerSettings.Instance.HintsAmount);
            }
        }
        
        #endregion
    }
}
