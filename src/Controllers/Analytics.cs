/*
 * Sends game events to both Firebase Analytics and GameAnalytics, usually mirroring each one into
 * both services. A purchase logs a Firebase event, then tries to read the store receipt to send a
 * Google Play business event. It then records the hints as a resource gain and tags the user as a
 * purchaser. Parameterised events become GameAnalytics design events by joining the name and
 * values with colons.
 */
using System;

namespace Fillwords.Controllers
{
    using Firebase.Analytics;
    using Fillwords.Models.Social;
    using Fillwords.Utils;
    using Fillwords.Utils.Localization;
    using GameAnalyticsSDK;
    using SimpleJSON;
    using UnityEngine.Purchasing;

    public class Analytics : Singleton<Analytics>
    {
        public void TrackIAP(PurchaseEventArgs args, int hintsAmount, string purchasePlace)
        {
            FirebaseAnalytics.LogEvent("store_finish_buy_product", "product_id", args.purchasedProduct.definition.id);

            // If parsing fails or a key is absent, the exception is swallowed. Only the business
            // event is skipped; the hint tracking and purchaser tag below still run.
            try
            {
                var receipt = JSON.Parse(args.purchasedProduct.receipt);

                // The receipt's Payload field is itself a JSON string, so it is parsed a second
                // time to reach the signed data and signature.
                var payload = JSON.Parse(receipt["Payload"].Value);

                var signedData = payload["json"].Value;
                var signature = payload["signature"].Value;
               
                // The price is sent in hundredths of the currency unit and truncated to an int.
                // For example, a localized price of 1.99 gives 199.
                GameAnalytics.NewBusinessEventGooglePlay(args.purchasedProduct.metadata.isoCurrencyCode, (int) (args.purchasedProduct.metadata.localizedPrice*100), "hintsPack",
                    args.purchasedProduct.definition.id, purchasePlace, signedData, signature);
            }
            catch (Exception)
            {
            }

            TrackHintsAmountChanges(true, hintsAmount, "purchase", args.purchasedProduct.definition.id);
            GameAnalytics.SetCustomDimension01("purchaser");
        }

        public void TrackHintsAmountChanges(bool addHints, int amount, string itemType, string itemId)
        {
            // Adding hints is reported as a resource source and spending them as a sink, both
            // under the "hint" currency with the given item type and id.
            GameAnalytics.NewResourceEvent(addHints ? GAResourceFlowType.Source : GAResourceFlowType.Sink, "hint",
                amount, itemType, itemId);
        }

        public void TrackLevelProgress(bool start, int packId, int levelId)
        {
            GameAnalytics.NewProgressionEvent(
                start ? GAProgressionStatus.Start : GAProgressionStatus.Complete, "level", "pack_" + packId,
                "level_" + levelId);
        }

        public void SetSocialUserId(SocialPlatform socialPlatform, string userId)
        {
            // The property name is the platform enum's text followed directly by "user_id", so
            // Facebook gives "Facebookuser_id".
            FirebaseAnalytics.SetUserProperty(socialPlatform + "user_id", userId);

            if (socialPlatform == SocialPlatform.Facebook)
            {
                GameAnalytics.SetFacebookId(userId);
            }
        }

        public void TrackEvent(string eventName)
        {
            FirebaseAnalytics.LogEvent(eventName);
            GameAnalytics.NewDesignEvent(eventName);
        }

        public void TrackEvent(string eventName, string parameterName, int parameterValue)
        {
            FirebaseAnalytics.LogEvent(eventName, parameterName, parameterValue);
            // For example, ("hint_used", "level", 5) becomes the design event "hint_used:level:5".
            GameAnalytics.NewDesignEvent(string.Format("{0}:{1}:{2}", eventName, parameterName, parameterValue));
        }

        public void TrackEvent(string eventName, string parameterName, string parameterValue)
        {
            FirebaseAnalytics.LogEvent(eventName, parameterName, parameterValue);
            GameAnalytics.NewDesignEvent(string.Format("{0}:{1}:{2}", eventName, parameterName, parameterValue));
        }

        public void TrackPlayingLevelTime(int levelId, int playingLevelTime)
        {
            var completeLevelParams = new[]
            {
                new Parameter(FirebaseAnalytics.ParameterLevel, levelId),
                new Parameter("locale", LocalizationUtils.Instance.GetLocaleName()),
                new Parameter("playing_time", playingLevelTime),
            };

            FirebaseAnalytics.LogEvent("complete_level", completeLevelParams);
            // The locale is read again here, so both services receive the same level, locale and
            // time values.
            GameAnalytics.NewDesignEvent(string.Format("complete_level:{0}:{1}:{2}", levelId,
                LocalizationUtils.Instance.GetLocaleName(), playingLevelTime));
        }
    }
}
