/*
 * Declares what the ad layer asks of a manager: setup from an app ID, key and AdConfig,
 * preloading, banner show and hide, full-screen and rewarded shows, and readiness queries.
 */
using BeltaRix.config;

namespace BeltaRix.ad {
    public interface IAdManager {
        void init(string appID, string appKey, AdConfig config);
        void preloadRewardVideoAd(bool vertical, AdLoadListener listener);
        void preloadFullScreenAd(int width, int height, bool vertical, AdLoadListener listener);
        void hideBanner();
        void showBannerAd(int width, int height, bool showAtTop, AdShowListener listener);
        void showFullScreenAd(AdShowListener listener, string position);
        void showRewardVideo(AdShowListener listener, string position);
        bool canShowAd(string codeID);
        bool canShowRewardAd();
        bool canShowFullScreenAd();
        AdConfig getConfig();
    }
}
