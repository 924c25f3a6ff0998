/*
 * Serializable holder for ad unit identifiers, app key, test device and per-format enable flags.
 */
namespace BeltaRix.config {
    [System.Serializable]
    public class AdConfig {
        public string appID = "";
        public string rewardID = "";
        public string interstitialID = "";
        public string bannerID = "";
        public string appKey = "";
        public string testDevice = "";
        public bool enableInterstitial;
        public bool enableReward;
        public bool enableBanner;
        /// <summary>
        /// Unlike the other strings, adID has no initializer and starts null.
        /// </summary>
        public string adID;
        public bool isMtgInterstitialVideo = false;
    }
}
