/*
 * Rate-app prompt whose state lives in PlayerPrefs: one flag hides it for good, and a UTC time
 * keeps it hidden until that moment. Cancel and Rate set the flag, Later moves the time a day
 * ahead, and the back key can't close it.
 */
using System;
using Fillword.Utils;
using UnityEngine;

namespace Fillwords.Controllers.Dialogs
{
    public class RateAppDialogController : BaseDialogController
    {
        private static readonly string IsRateAppShownPropertyName = "_IsRateAppShownProperty";
        private static readonly string DelayRateAppPropertyName = "_DelayRateAppProperty";

        public static bool IsRateAppShown
        {
            // Stored as an int; any positive value means shown.
            get { return PlayerPrefs.GetInt(IsRateAppShownPropertyName, 0) > 0; }
            set
            {
                PlayerPrefs.SetInt(IsRateAppShownPropertyName, value ? 1 : 0);
                PlayerPrefs.Save();
            }
        }

        public static DateTime DelayRateAppDateTime
        {
            get
            {
                var stringValue = PlayerPrefs.GetString(DelayRateAppPropertyName, string.Empty);
                if (string.IsNullOrEmpty(stringValue))
                {
                    // With no stored value it returns yesterday, so on first use the dialog counts
                    // as due.
                    return DateTime.UtcNow.AddDays(-1);
                }

                // Parsed with the current culture, the same one ToString used when saving.
                return DateTime.Parse(stringValue);
            }
            set
            {
                PlayerPrefs.SetString(DelayRateAppPropertyName, value.ToString());
                PlayerPrefs.Save();
            }
        }

        public static bool IsDialogAvailable()
        {
            // Available only when not flagged and the current UTC time has reached the delay time.
            return !IsRateAppShown && DateTime.UtcNow.CompareTo(DelayRateAppDateTime) >= 0;
        }

        public void OnCancelClick()
        {
            IsRateAppShown = true;
            CloseDialog();
        }

        public void OnLaterClick()
        {
            DelayRateAppDateTime = DateTime.UtcNow.AddDays(1);
            CloseDialog();
        }

        public void OnRateClick()
        {
            IsRateAppShown = true;

            Application.OpenURL(Consts.StoreLink);

            CloseDialog();
        }

        public override bool IsCancelable()
        {
            return false;
        }
    }
}
