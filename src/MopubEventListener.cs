using UnityEngine;
using HyperCasual;
using BeltaRix.ad;

/// <summary>
/// Keeps the per-format loading and ready flags, and forwards MoPub SDK events to the listener and
/// placement last stored on MopubAdManager.
/// </summary>
public class MopubEventListener
{
    private MopubAdManager _adManager;
    private bool _rewardLoading;
    private bool _rewardReady;
    private bool _interstitialLoading;
    private bool _interstitialReady;

    public bool RewardLoading
    {
        get => _rewardLoading;
        set => _rewardLoading = value;
    }

    public bool RewardReady
    {
        get => _rewardReady;
        set => _rewardReady = value;
    }

    public bool InterstitialLoading
    {
        get => _interstitialLoading;
        set => _interstitialLoading = value;
    }

    public bool InterstitialReady
    {
        get => _interstitialReady;
        set => _interstitialReady = value;
    }

    public MopubEventListener(MopubAdManager adManager)
    {
        _adManager = adManager;
        
        // Ads
        MoPubManager.OnSdkInitializedEvent += OnSdkInitialized;
        MoPubManager.OnAdLoadedEvent += OnAdLoaded;
        MoPubManager.OnAdFailedEvent += OnAdFailed;
        MoPubManager.OnAdClickedEvent += OnAdClicked;
        MoPubManager.OnAdExpandedEvent += OnAdExpanded;
        MoPubManager.OnAdCollapsedEvent += OnAdCollapsed;
        
        // Interstitials
        MoPubManager.OnInterstitialLoadedEvent += OnInterstitialLoaded;
        MoPubManager.OnInterstitialFailedEvent += OnInterstitialFailed;
        MoPubManager.OnInterstitialDismissedEvent += OnInterstitialDismissed;
        MoPubManager.OnInterstitialExpiredEvent += OnInterstitialExpired;
        MoPubManager.OnInterstitialShownEvent += OnInterstitialShown;
        MoPubManager.OnInterstitialClickedEvent += OnInterstitialClicked;
          
        // Rewarded Videos
        MoPubManager.OnRewardedVideoLoadedEvent += OnRewardedVideoLoaded;
        MoPubManager.OnRewardedVideoFailedEvent += OnRewardedVideoFailed;
        MoPubManager.OnRewardedVideoExpiredEvent += OnRewardedVideoExpired;
        MoPubManager.OnRewardedVideoShownEvent += OnRewardedVideoShown;
        MoPubManager.OnRewardedVideoClickedEvent += OnRewardedVideoClicked;
        MoPubManager.OnRewardedVideoFailedToPlayEvent += OnRewardedVideoFailedToPlay;
        MoPubManager.OnRewardedVideoReceivedRewardEvent += OnRewardedVideoReceivedReward;
        MoPubManager.OnRewardedVideoClosedEvent += OnRewardedVideoClosed;
        MoPubManager.OnRewardedVideoLeavingApplicationEvent += OnRewardedVideoLeavingApplication;
    }
    
    /// <summary>
    /// This is the point where the banner gets created, because showBannerAd is a no-op until the
    /// SDK reports that it is initialised.
    /// </summary>
    private void OnSdkInitialized(string adUnitId) {
        _adManager.showBannerAd(0,0,false,null);
    }
    
    /******************* Ad Event Handlers ******************/
    private void OnAdLoaded(string adUnitId, float height) {
        Debug.Log("Mopub OnAdLoaded!");
    }

    // Fired when an ad fails to load.
    private void OnAdFailed(string adUnitId, string errorMsg) {
        Debug.Log($"Mopub OnAdFailed! {errorMsg}");
    }

    // Fired when the user taps on the ad.
    private void OnAdClicked(string adUnitId) {
        Debug.Log("Mopub OnAdClicked!");
    }

    // Fired when the ad successfully loads and is presented on the screen.
    private void OnAdExpanded(string adUnitId) {
        Debug.Log("Mopub OnAdExpanded!");
    }

    // Fired when the ad is animating off the screen.
    private void OnAdCollapsed(string adUnitId) {
        Debug.Log("Mopub OnAdCollapsed!");
    }
    
    /******************* Rewarded Video Event Handlers ******************/
    
    // This is called when the rewarded video ad has successfully loaded.
    private void OnRewardedVideoLoaded(string adUnitId)
    {
        Debug.Log("Mopub OnRewardedVideoLoaded!");
        // Clearing loading lets preloadRewardVideoAd request again later, and setting ready makes
        // canShowRewardAd true.
        _rewardLoading = false;
        _rewardReady = true;
    }

    // This is called when the rewarded video ad has failed to load (e.g. due to network timeout).
    private void OnRewardedVideoFailed(string adUnitId, string errorMsg)
    {
        Debug.Log($"Mopub OnRewardedVideoFailed! {errorMsg}");
        // Both flags are cleared, so the next preload sends a fresh request.
        _rewardLoading = false;
        _rewardReady = false;
    }

    // This is called when the rewarded video ad has has expired.
    private void OnRewardedVideoExpired(string adUnitId)
    {
        Debug.Log("Mopub OnRewardedVideoExpired!");
        // Loading is already false once an ad has loaded, so only ready needs clearing before the
        // next preload can reload.
        _rewardReady = false;
    }

    // This is called when the rewarded video ad has been shown.
    private void OnRewardedVideoShown(string adUnitId)
    {
        Debug.Log("Mopub OnRewardedVideoShown!");
        // Reset on every show, so the close handler judges only this showing.
        _rewardReceived = false;
        _adManager.rewardShowListener?.onAdShow(adUnitId);
        TalkingDataManager.Instance.trackEvent("MoPub_RewardedVideo_Show",new System.Collections.Generic.Dictionary<string, string>{ { "position", _adManager.lastRewardPosition } });
    }

    // This is called when the rewarded video ad has been tapped on.
    private void OnRewardedVideoClicked(string adUnitId)
    {
        Debug.Log("Mopub OnRewardedVideoClicked!");
        _adManager.rewardShowListener?.onAdClicked(adUnitId);
        TalkingDataManager.Instance.trackEvent("MoPub_RewardedVideo_Click",new System.Collections.Generic.Dictionary<string, string>{ { "position", _adManager.lastRewardPosition } });
    }

    // This is called when the rewarded video ad has failed to play during playback.
    private void OnRewardedVideoFailedToPlay(string adUnitId, string errorMsg)
    {
        Debug.Log("Mopub OnRewardedVideoFailedToPlay!");
        // Only ready is cleared, so canShowRewardAd turns false and the next preload asks for a
        // new ad.
        _rewardReady = false;
        _adManager.rewardShowListener?.onError(adUnitId, errorMsg);
    }

    // This is called when the user should be rewarded for watching a rewarded video.
    private bool _rewardReceived;
    /// <summary>
    /// onClose here means the reward was earned. When this event comes before the close event, the
    /// listener gets onClose and no onDissmiss.
    /// </summary>
    private void OnRewardedVideoReceivedReward(string adUnitId, string label, float amount)
    {
        Debug.Log("Mopub OnRewardedVideoReceivedReward!");
        _rewardReceived = true;
        _adManager.rewardShowListener?.onClose(adUnitId);
    }

    // This is called when the rewarded video ad is dismissed without completing the video.
    private void OnRewardedVideoClosed(string adUnitId)
    {
        Debug.Log("Mopub OnRewardedVideoClosed!");
        // A shown ad is used up. Loading is left as it is, so a new preload is needed before the
        // next show.
        _rewardReady = false;
        // If the reward event arrives after close, onDissmiss has already fired, and onClose still
        // follows.
        if (!_rewardReceived)
        {
            _adManager.rewardShowListener?.onDissmiss(adUnitId);
        }
    }

    // This is called just before the user leaves your app and is redirected to the system web browser.
    private void OnRewardedVideoLeavingApplication(string adUnitId)
    {
        Debug.Log("Mopub OnRewardedVideoLeavingApplication!");
    }
    
    /******************* Interstitial eventHandlers ***********************/
    
    // Fired when the SDK has loaded an ad.
    private void OnInterstitialLoaded(string adUnitId)
    {
        Debug.Log("Mopub OnInterstitialLoaded!");
        _interstitialLoading = false;
        _interstitialReady = true;
    }

    // Fired when the SDK fails to load an ad.
    private void OnInterstitialFailed(string adUnitId, string errorCode)
    {
        Debug.Log($"Mopub OnInterstitialFailed! {errorCode}");
        _interstitialLoading = false;
        _interstitialReady = false;
    }

    // Fired when the interstitial ad is dismissed.
    private void OnInterstitialDismissed(string adUnitId)
    {
        Debug.Log("Mopub OnInterstitialDismissed!");
        // The interstitial path has no reward step, so dismissal is the only close callback the
        // listener receives.
        _interstitialReady = false;
        _adManager.interstitialShowListener?.onDissmiss(adUnitId);
    }

    // Fired when the interstitial ad "times-out".
    private void OnInterstitialExpired(string adUnitId)
    {
        Debug.Log("Mopub OnInterstitialExpired!");
        // Expiry clears both flags, so the next preload requests a new interstitial.
        _interstitialLoading = false;
        _interstitialReady = false;
    }

    // Fired when the ad is shown.
    private void OnInterstitialShown(string adUnitId)
    {
        Debug.Log("Mopub OnInterstitialShown!");
        _adManager.interstitialShowListener?.onAdShow(adUnitId);
        // The position comes from the most recent successful showFullScreenAd call.
        TalkingDataManager.Instance.trackEvent("MoPub_InterstitialVideo_Show",new System.Collections.Generic.Dictionary<string, string>{ { "position", _adManager.lastInterstitialPosition } });
    }

    // Fired when the interstitial ad is clicked.
    private void OnInterstitialClicked(string adUnitId)
    {
        Debug.Log("Mopub OnInterstitialClicked!");
        _adManager.interstitialShowListener?.onAdClicked(adUnitId);
        TalkingDataManager.Instance.trackEvent("MoPub_InterstitialVideo_Click",new System.Collections.Generic.Dictionary<string, string>{ { "position", _adManager.lastInterstitialPosition } });
    }
}
