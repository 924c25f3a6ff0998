/*
 * Wraps a composite ad manager in a Unity singleton that offers banner, interstitial and
 * rewarded-video calls. InitAd must run first: it builds the underlying manager, shows the banner
 * and starts endless preload loops. Every show and can-show call first checks the ConfigManager ad
 * switch. In debug mode the can-show checks report true and rewarded videos close at once.
 */
using BeltaRix.ad;
using BeltaRix.config;
using BeltaRix.CompositeAd;
using System.Collections;
using UnityEngine;

namespace HyperCasual.Ads {
    public class AdManager : SingletonMonoBehaviour<AdManager> {
        private IAdManager adManagerInstance;
       /// <summary>
       /// Order matters: the banner and preload calls use adManagerInstance, so it is created and
       /// initialised before them.
       /// </summary>
       public void InitAd() {


            adManagerInstance = new CompositeAdManager();
            adManagerInstance.init(null, null, null);

            showBannerAd();
            preloadAd();
        }

        public void hideBannerAd () {
            adManagerInstance.hideBanner();
        }

        public void showBannerAd () {
            // The banner spans half the screen width at a 640:100 aspect. For example, a
            // 1080-pixel screen gives width 540 and height 100*540/640 = 84 after truncation.
            int width = (int)(Screen.width * 0.5f);
            int height = (int)((100f * width) / 640f);
            adManagerInstance.showBannerAd(width, height, false, new AdShowListener());

        }
        public void preloadAd() {
            preloadInterstitialAd();
            preloadRewardAd();
        }
        public void preloadInterstitialAd()
        {
            if (!ConfigManager.Instance.isAdOn()) return;
            // The coroutine runs on ConfigManager, so it stops if that object is destroyed, not
            // this one.
            ConfigManager.Instance.StartCoroutine(_preloadFullScreenAd());
        }

        public void preloadRewardAd()
        {
            if (!ConfigManager.Instance.isAdOn()) return;
            ConfigManager.Instance.StartCoroutine(_preloadRewardVideoAd());
        }
        
        IEnumerator _preloadFullScreenAd(bool delay = false)
        {
            if (delay)
                yield return new WaitForSeconds(5);

            adManagerInstance.preloadFullScreenAd(1080, 1920, true, new AdLoadListener());
            
            // After each request the loop waits 10 seconds and then runs itself again with the
            // same delay flag, so preloading repeats while the host runs it.
            yield return new WaitForSeconds(10f);
            yield return _preloadFullScreenAd(delay);
        }
        IEnumerator _preloadRewardVideoAd(bool delay = false)
        {
            if (delay)
                yield return new WaitForSeconds(10);

            Debug.Log("preload reward video!");
            adManagerInstance.preloadRewardVideoAd(true, new AdLoadListener());
            
            yield return new WaitForSeconds(10f);
            yield return _preloadRewardVideoAd(delay);
        }


        public void ShowInterstitialWithKey(AdShowListener listener, string position)
        {
            if (!ConfigManager.Instance.isAdOn()) return;

            TalkingDataManager.Instance.trackEvent("Interstitial_ReqeustShow", null);
            adManagerInstance.showFullScreenAd(listener, position);
        }

        public void ShowRewardBasedVideoWithKey(AdShowListener listener, string position) {
            if (!ConfigManager.Instance.isAdOn()) return;

            // In debug mode the listener is closed at once with an empty string, and no ad or
            // tracking event is requested.
            if (ConfigManager.Instance.isDebug()) {
                listener.onClose("");
                return;
            }

            TalkingDataManager.Instance.trackEvent("RewardVideo_ReqeustShow", null);
            adManagerInstance.showRewardVideo(listener, position);
        }

        public bool canShowRewardAd () {
            // If the ad switch is off the result is false, in debug mode it is true, and only an
            // initialised manager is asked.
            if (!ConfigManager.Instance.isAdOn()) return false;
            if (ConfigManager.Instance.isDebug()) return true;
            if (adManagerInstance == null) return false;
            return adManagerInstance.canShowRewardAd();
        }

        public bool canShowFullScreenAd()
        {
            if (!ConfigManager.Instance.isAdOn()) return false;
            if (ConfigManager.Instance.isDebug()) return true;
            if (adManagerInstance == null) return false;
            return adManagerInstance.canShowFullScreenAd();
        }
    }

}
