/*
 * Lazily created singleton that parses the LocalizedStrings JSON resource once and looks strings
 * up by key and current locale.
 */
using SimpleJSON;
using UnityEngine;

namespace Fillwords.Utils.Localization
{
    public class LocalizedStringHelper
    {
        private static LocalizedStringHelper _instance;

        private JSONNode _stringsJson;

        private LocalizedStringHelper()
        {
            // Runs on first Instance access; if the resource is missing or not a TextAsset, the
            // cast yields null and reading text throws.
            _stringsJson = JSON.Parse((Resources.Load("LocalizedStrings/LocalizedStrings") as TextAsset).text);
        }

        public static LocalizedStringHelper Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new LocalizedStringHelper();
                }

                return _instance;
            }
        }

        public string LocalizedString(string key, string defaultString = "")
        {
            var currentLocaleName = LocalizationUtils.Instance.GetLocaleName();

            // Lookup order is current locale, then en, then defaultString; e.g. a key with only an
            // en entry viewed in de returns the English text.
            var result = _stringsJson[key][currentLocaleName].Value;

            if (string.IsNullOrEmpty(result))
            {
                result = _stringsJson[key]["en"].Value;
            }

            if (string.IsNullOrEmpty(result))
            {
                result = defaultString;
            }

            return result;
        }
    }
}
