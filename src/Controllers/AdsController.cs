using System;
using AppodealAds.Unity.Api;
using AppodealAds.Unity.Common;
using Fillword.Utils;
using Fillwords.Controllers.Dialogs;
using Fillwords.Models;
using Fillwords.Utils;
using UnityEngine;

namespace Fillwords.Controllers
{
    public class AdsController : Singleton<AdsController>, IRewardedVideoAdListener, IInterstitialAdListener, IBannerAdListener
    {
        public bool testing;
        public bool logging;

        public string androidAppKey = string.Empty;
        public string iOSAppKey = string.Empty;

        public int interstitialAdLevelsDelayMin = 4;
        public int interstitialAdLevelsDelayMax = 6;

        public float forceInterstitialAdProbability = 0.7f;

        public GameObject noAdsView;

        private DateTime _lastViewedInterstitialAdTime = DateTime.MinValue;

        private int _interstitialAdLevelsDelay;

        private void Start()
        {
            var appKey = androidAppKey;

#if UNITY_IOS
            appKey = iOSAppKey;
#endif

            Appodeal.disableNetwork("startapp");
            Appodeal.disableNetwork("chartboost");
            Appodeal.disableNetwork("inmobi");
            Appodeal.disableNetwork("applovin");   
                     
            Appodeal.disableLocationPermissionCheck();
            Appodeal.disableWriteExternalStoragePermissionCheck();
            
            Appodeal.setLogging(logging);
            Appodeal.setTesting(testing);
            Appodeal.setInterstitialCallbacks(this);
            Appodeal.setBannerCallbacks(this);

            if (PlayerSettings.Instance.NoAds)
            {
                Appodeal.initialize(appKey, Appodeal.REWARDED_VIDEO);
            }
            else
            {
                Appodeal.initialize(appKey, Appodeal.INTERSTITIAL | Appodeal.BANNER_BOTTOM | Appodeal.REWARDED_VIDEO);
            }

            Appodeal.setRewardedVideoCallbacks(this);

            _interstitialAdLevelsDelay =
                UnityEngine.Random.Range(interstitialAdLevelsDelayMin, interstitialAdLevelsDelayMax + 1);
        }

        public void ShowInterstitialAd(bool force = false)
        {
            if ((DateTime.Now - _lastViewedInterstitialAdTime).TotalSeconds < 30)
            {
                force = false;
            }
            else if (force)
            {
                force = UnityEngine.Random.Range(0, 1f) < forceInterstitialAdProbability;
            }

            if (!PlayerSettings.Instance.NoAds)
            {
                _interstitialAdLevelsDelay--;

                if (_interstitialAdLevelsDelay <= 0 || force)
                {
                    if (Appodeal.isLoaded(Appodeal.INTERSTITIAL))
                    {
                        Appodeal.show(Appodeal.INTERSTITIAL);
                        _lastViewedInterstitialAdTime = DateTime.Now;
                        _interstitialAdLevelsDelay =
                            UnityEngine.Random.Range(interstitialAdLevelsDelayMin, interstitialAdLevelsDelayMax + 1);
                    }
                }
            }
        }

        public void ShowBannerAd()
        {
            if (!PlayerSettings.Instance.NoAds)
            {
                Appodeal.show(Appodeal.BANNER_BOTTOM);
            }
        }

        public void HideBannerAd()
        {
            noAdsView.SetActive(false);
            Appodeal.hide(Appodeal.BANNER_BOTTOM);
        }

        public bool IsRewardedVideoLoaded()
        {
            return Appodeal.isLoaded(Appodeal.REWARDED_VIDEO);
        }

        public bool IsRewardedVideoAvailable()
        {
            var timePassed = (DateTime.Now - PlayerSettings.Instance.LastRewardedVideoViewedTime).TotalMinutes >
                             PlayerSettings.Instance.RewardedVideoDelay;
            return timePassed && IsRewardedVideoLoaded();
        }

        public void ShowRewardedVideo()
        {
            Appodeal.show(Appodeal.REWARDED_VIDEO);
        }

        public void onRewardedVideoLoaded()
        {
        }

        public void onRewardedVideoFailedToLoad()
        {
        }

        public void onRewardedVideoShown()
        {
        }

        public void onRewardedVideoFinished(int amount, string name)
        {
            PlayerSettings.Instance.HintsAmount++;
            PurchasesController.UpdateAllHintsAmountText();
            DialogsManager.Instance.ShowReceiveHintsDialog(1);
            PlayerSettings.Instance.LastRewardedVideoViewedTime = DateTime.Now;
            
            PlayerSettings.Instance.RewardedVideoDelay =
                Consts.RewardedVideoDelayMinutes[PlayerSettings.Instance.RewardedVideoDelayIndex];
            PlayerSettings.Instance.RewardedVideoDelayIndex = PlayerSettings.Instance.RewardedVideoDelayIndex + 1;

            var storeDialogController = FindObjectOfType<StoreDialogController>();
            if (storeDialogController != null)
            {
                storeDialogController.UpdateRewardedVideoTimer();
            }
            
            Analytics.Instance.TrackHintsAmountChanges(true, 1, "reward", "videoAds");
        }

        public void onRewardedVideoClosed()
        {
        }

        public void onInterstitialLoaded()
        {
        }

        public void onInterstitialFailedToLoad()
        {
        }

        public void onInterstitialShown()
        {
            Analytics.Instance.TrackEvent("ad_inters_shown");
        }

        public void onInterstitialClosed()
        {
        }

        public void onInterstitialClicked()
        {
            Analytics.Instance.TrackEvent("ad_inters_click");
        }

        public void onBannerLoaded()
        {
        }

        public void onBannerFailedToLoad()
        {
        }

        public void onBannerShown()
        {
            noAdsView.SetActive(true);
        }

        public void onBannerClicked()
        {
        }
    }
}
