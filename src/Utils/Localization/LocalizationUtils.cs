/*
 * Lazily created singleton that decides the UI language: a locale saved in PlayerSettings wins,
 * otherwise one is picked from the device language and saved there, so later calls keep returning
 * it even if the device language changes. LocaleNames lists the supported codes, the same set
 * IdentifyLocale can return.
 */
using System.Collections.Generic;
using Fillwords.Models;
using UnityEngine;

namespace Fillwords.Utils.Localization
{
    public class LocalizationUtils
    {
        public readonly List<string> LocaleNames = new List<string>() {"en", "ru", "de", "fr", "es", "pt"};

        private static LocalizationUtils _instance;

        public static LocalizationUtils Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new LocalizationUtils();
                }

                return _instance;
            }
        }

        public string GetLocaleName()
        {
            var localeName = PlayerSettings.Instance.LocaleName;

            // Null or empty both count as no saved choice.
            if (string.IsNullOrEmpty(localeName))
            {
                localeName = IdentifyLocale();
                PlayerSettings.Instance.LocaleName = localeName;
            }

            return localeName;
        }

        /// <summary>
        /// Checks the device language directly, ignoring any saved locale choice.
        /// </summary>
        public bool IsRussianDeviceLocale()
        {
            return Application.systemLanguage == SystemLanguage.Russian;
        }

        private string IdentifyLocale()
        {
            if (Application.systemLanguage == SystemLanguage.Russian)
            {
                return "ru";
            }
            else if (Application.systemLanguage == SystemLanguage.German)
            {
                return "de";
            }
            else if (Application.systemLanguage == SystemLanguage.French)
            {
                return "fr";
            }
            else if (Application.systemLanguage == SystemLanguage.Spanish)
            {
                return "es";
            }
            else if (Application.systemLanguage == SystemLanguage.Portuguese)
            {
                return "pt";
            }
            // Any other device language, e.g. Italian, falls back to English.
            return "en";
        }
    }
}
