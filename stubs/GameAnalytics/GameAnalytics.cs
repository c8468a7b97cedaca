// Stand-in for the GameAnalytics SDK (GameAnalyticsSDK): not rebuilt; each event and setting is
// logged as one line with its values.
using UnityEngine;

namespace GameAnalyticsSDK
{
    public enum GAResourceFlowType
    {
        Source = 1,
        Sink = 2
    }

    /// <summary>
    /// This enum has no Fail, unlike the SDK's enum, which also has Undefined as 0 and Fail as 3.
    /// </summary>
    public enum GAProgressionStatus
    {
        Start = 1,
        Complete = 2
    }

    public static class GameAnalytics
    {
        public static void NewBusinessEventGooglePlay(string currency, int amount, string itemType, string itemId,
            string cartType, string receipt, string signature)
        {
            Debug.Log("[GameAnalytics] business " + currency + " " + amount + " " + itemType + ":" + itemId + " cart " +
                      cartType + " receipt " + receipt + " signature " + signature);
        }

        public static void NewResourceEvent(GAResourceFlowType flowType, string currency, float amount, string itemType,
            string itemId)
        {
            Debug.Log("[GameAnalytics] resource " + flowType + " " + currency + " " + amount + " " + itemType + ":" + itemId);
        }

        public static void NewProgressionEvent(GAProgressionStatus status, string progression01, string progression02,
            string progression03)
        {
            Debug.Log("[GameAnalytics] progression " + status + " " + progression01 + ":" + progression02 + ":" + progression03);
        }

        public static void NewDesignEvent(string eventName) { Debug.Log("[GameAnalytics] design " + eventName); }
        public static void SetCustomDimension01(string dimension) { Debug.Log("[GameAnalytics] custom dimension 01 " + dimension); }
        public static void SetFacebookId(string facebookId) { Debug.Log("[GameAnalytics] facebook id " + facebookId); }
    }
}
