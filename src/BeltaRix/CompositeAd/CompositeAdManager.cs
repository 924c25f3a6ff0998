/*
 * Fans every IAdManager call out to a list of managers that init builds, one per entry of the
 * config held by ConfigManager, each set up with that entry's own app ID, key and AdConfig. Loads
 * and banner calls reach every manager in list order. A show goes to one manager only, while a
 * readiness query is true when any manager says so. Until init has run the list is empty, so every
 * query is false, shows and loads do nothing and getConfig gives null.
 */
using System.Collections.Generic;
using BeltaRix.ad;
using BeltaRix.config;

namespace BeltaRix.CompositeAd {
    /// <summary>
    /// One MopubAdManager per AdConfig of the loaded config: loads and the banner go to every one,
    /// a show goes to the first that can show that format.
    /// </summary>
    public class CompositeAdManager : IAdManager {
        private readonly List<IAdManager> adManagers = new List<IAdManager>();

        // The arguments are ignored: the AdConfigs come from ConfigManager.
        public void init(string appID, string appKey, AdConfig config) {
            foreach (AdConfig adConfig in ConfigManager.Instance.GetConfig().adConfigs) {
                IAdManager adManager = new MopubAdManager();
                adManager.init(adConfig.appID, adConfig.appKey, adConfig);
                adManagers.Add(adManager);
            }
        }

        public void preloadRewardVideoAd(bool vertical, AdLoadListener listener) {
            adManagers.ForEach(m => m.preloadRewardVideoAd(vertical, listener));
        }

        public void preloadFullScreenAd(int width, int height, bool vertical, AdLoadListener listener) {
            adManagers.ForEach(m => m.preloadFullScreenAd(width, height, vertical, listener));
        }

        public void hideBanner() {
            adManagers.ForEach(m => m.hideBanner());
        }

        public void showBannerAd(int width, int height, bool showAtTop, AdShowListener listener) {
            adManagers.ForEach(m => m.showBannerAd(width, height, showAtTop, listener));
        }

        public void showFullScreenAd(AdShowListener listener, string position) {
            // When no manager is ready, Find gives null and the ?. skips the call, so the listener
            // hears nothing at all, not even onError.
            adManagers.Find(m => m.canShowFullScreenAd())?.showFullScreenAd(listener, position);
        }

        public void showRewardVideo(AdShowListener listener, string position) {
            adManagers.Find(m => m.canShowRewardAd())?.showRewardVideo(listener, position);
        }

        public bool canShowAd(string codeID) {
            return adManagers.Exists(m => m.canShowAd(codeID));
        }

        public bool canShowRewardAd() {
            return adManagers.Exists(m => m.canShowRewardAd());
        }

        public bool canShowFullScreenAd() {
            return adManagers.Exists(m => m.canShowFullScreenAd());
        }

        public AdConfig getConfig() {
            // The first manager's config stands for all of them; with two AdConfigs, the second
            // one's settings are never returned here.
            return adManagers.Count > 0 ? adManagers[0].getConfig() : null;
        }
    }
}
