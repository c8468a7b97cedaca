// Stand-in for the Appodeal ads SDK (AppodealAds.Unity.Api / .Common): not rebuilt. Ads are always
// loaded; show calls the listener back at once (banner shown; interstitial shown then closed;
// rewarded video shown, finished with 1, closed). Each call logs one line.
using UnityEngine;

namespace AppodealAds.Unity.Common
{
    public interface IBannerAdListener
    {
        void onBannerShown();
    }

    public interface IInterstitialAdListener
    {
        void onInterstitialShown();
        void onInterstitialClosed();
    }

    public interface IRewardedVideoAdListener
    {
        void onRewardedVideoShown();
        void onRewardedVideoFinished(int amount, string name);
        void onRewardedVideoClosed();
    }
}

namespace AppodealAds.Unity.Api
{
    using AppodealAds.Unity.Common;

    public static class Appodeal
    {
        public const int INTERSTITIAL = 1;
        public const int BANNER_BOTTOM = 8;
        public const int REWARDED_VIDEO = 128;

        private static IBannerAdListener _bannerListener;
        private static IInterstitialAdListener _interstitialListener;
        private static IRewardedVideoAdListener _rewardedVideoListener;

        public static void disableNetwork(string network) { Debug.Log("[Appodeal] disable network " + network); }
        public static void disableLocationPermissionCheck() { Debug.Log("[Appodeal] disable location permission check"); }
        public static void disableWriteExternalStoragePermissionCheck() { Debug.Log("[Appodeal] disable write external storage permission check"); }
        public static void setLogging(bool logging) { Debug.Log("[Appodeal] logging " + logging); }
        public static void setTesting(bool testing) { Debug.Log("[Appodeal] testing " + testing); }
        public static void setBannerCallbacks(IBannerAdListener listener) { _bannerListener = listener; }
        public static void setInterstitialCallbacks(IInterstitialAdListener listener) { _interstitialListener = listener; }
        public static void setRewardedVideoCallbacks(IRewardedVideoAdListener listener) { _rewardedVideoListener = listener; }

        /// <summary>
        /// The app key is ignored and no ad network is started; the real SDK needs the key to
        /// register the app and begin loading ads.
        /// </summary>
        public static void initialize(string appKey, int adTypes)
        {
            Debug.Log("[Appodeal] initialize " + Name(adTypes));
        }

        /// <summary>
        /// The real SDK answers false until an ad of that type has been fetched and cached.
        /// </summary>
        public static bool isLoaded(int adType)
        {
            return true;
        }

        public static bool show(int adType)
        {
            Debug.Log("[Appodeal] show " + Name(adType));
            if ((adType & BANNER_BOTTOM) != 0)
            {
                _bannerListener?.onBannerShown();
            }
            if ((adType & INTERSTITIAL) != 0)
            {
                _interstitialListener?.onInterstitialShown();
                _interstitialListener?.onInterstitialClosed();
            }
            if ((adType & REWARDED_VIDEO) != 0)
            {
                _rewardedVideoListener?.onRewardedVideoShown();
                _rewardedVideoListener?.onRewardedVideoFinished(1, "reward");
                _rewardedVideoListener?.onRewardedVideoClosed();
            }
            return true;
        }

        /// <summary>
        /// Only logs, so a shown banner stays as it was, where the real SDK takes it off the
        /// screen.
        /// </summary>
        public static void hide(int adType)
        {
            Debug.Log("[Appodeal] hide " + Name(adType));
        }

        private static string Name(int adTypes)
        {
            var names = new System.Collections.Generic.List<string>();
            if ((adTypes & INTERSTITIAL) != 0) names.Add("interstitial");
            if ((adTypes & BANNER_BOTTOM) != 0) names.Add("banner");
            if ((adTypes & REWARDED_VIDEO) != 0) names.Add("rewarded video");
            return string.Join(", ", names);
        }
    }
}
