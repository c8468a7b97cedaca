/*
 * Fills the sibling UI Text with the localized string for resourceKey, formatting in parameter
 * when set, on Awake and on each enable.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Fillwords.Utils.Localization
{
    [RequireComponent(typeof(Text))]
    public class LocalizableText : MonoBehaviour
    {
        public string resourceKey;
        public string parameter = string.Empty;

        void Awake()
        {
            UpdateText();
        }

        void OnEnable()
        {
            UpdateText();
        }

        public void UpdateText()
        {
            // The key itself is the fallback, so a missing translation shows the raw key instead
            // of empty text.
            string text = LocalizedStringHelper.Instance.LocalizedString(resourceKey, resourceKey);
            if (parameter.Length > 0)
            {
                text = string.Format(text, parameter);
            }

            GetComponent<Text>().text = text;
        }
    }
}
