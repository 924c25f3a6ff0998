/*
 * Puts the MoPub Android plugin behind IAdManager for banner, interstitial and rewarded video ads.
 * init stores the config, starts the SDK, loads plugins for each enabled ad unit, then creates a
 * MopubEventListener that owns the loading and ready flags these methods read and set. The show
 * methods store the caller's listener and position in public fields, which the event listener
 * reads when SDK events arrive. init must run first, because the preload, show and canShow methods
 * dereference _config and the listener.
 */
using HyperCasual;
using BeltaRix.ad;
using BeltaRix.config;
using UnityEngine;

public class MopubAdManager : IAdManager
{
    private AdConfig _config;
    private MopubEventListener _mopubEventListener;
    /// <summary>
    /// Set when CreateBanner is called and cleared by DestroyBanner, so each path runs at most once
    /// in a row.
    /// </summary>
    private bool bannerCreated;

    // 播放激励视频广告后的回调
    public AdShowListener rewardShowListener = null;
    
    // 播放插屏广告后的回调
    public AdShowListener interstitialShowListener = null;

    // 打点用
    public string lastRewardPosition;
    public string lastInterstitialPosition;

    public void init(string appID, string appKey, AdConfig config)
    {
        _config = config;
        
        MoPubAndroid.InitializeSdk(config.rewardID);
        
        if (_config.enableBanner)
        {
            MoPubAndroid.LoadBannerPluginsForAdUnits(new []{_config.bannerID});
        }
        
        if (_config.enableInterstitial)
        {
            MoPubAndroid.LoadInterstitialPluginsForAdUnits(new []{_config.interstitialID});
        }

        if (_config.enableReward)
        {
            MoPubAndroid.LoadRewardedVideoPluginsForAdUnits(new []{_config.rewardID});
        }
        
        // Its OnSdkInitialized handler calls showBannerAd, so the banner appears once the SDK
        // reports it is ready.
        _mopubEventListener = new MopubEventListener(this);
    }

    public void preloadRewardVideoAd(bool vertical, AdLoadListener listener)
    {
        if (!MoPubAndroid.IsSdkInitialized)
        {
            return;
        }
        
        if (!_config.enableReward)
        {
            return;
        }
        
        // Only one rewarded request is outstanding at a time, and none is made while a loaded ad
        // is still unused.
        if (_mopubEventListener.RewardLoading || canShowRewardAd())
        {
            return;
        }

        // The listener clears Loading on the loaded or failed event, and sets Ready only on
        // loaded.
        _mopubEventListener.RewardLoading = true;
        _mopubEventListener.RewardReady = false;
        MoPubAndroid.RequestRewardedVideo(_config.rewardID);
    }

    public void preloadFullScreenAd(int width, int height, bool vertical, AdLoadListener listener)
    {
        if (!MoPubAndroid.IsSdkInitialized)
        {
            return;
        }
        
        if (!_config.enableInterstitial)
        {
            return;
        }

        if (_mopubEventListener.InterstitialLoading || canShowFullScreenAd())
        {
            return;
        }

        _mopubEventListener.InterstitialLoading = true;
        _mopubEventListener.InterstitialReady = false;
        MoPubAndroid.RequestInterstitialAd(_config.interstitialID);
    }

    public void hideBanner()
    {
        if (this.bannerCreated)
        {
            MoPubAndroid.DestroyBanner(_config.bannerID);
            this.bannerCreated = false;
        }
    }

    public void showBannerAd(int width, int height, bool showAtTop, AdShowListener listener)
    {
        if (!_config.enableBanner || this.bannerCreated || !MoPubAndroid.IsSdkInitialized)
        {
            return;
        }
        // The banner is always anchored at bottom centre.
        MoPubAndroid.CreateBanner(_config.bannerID, MoPubBase.AdPosition.BottomCenter);
        this.bannerCreated = true;
    }

    public void showFullScreenAd(AdShowListener listener, string position)
    {
        if (canShowFullScreenAd())
        {
            // These are stored before showing so the listener's show and click handlers can report
            // to this listener and track this position.
            interstitialShowListener = listener;
            lastInterstitialPosition = position;
            MoPubAndroid.ShowInterstitialAd(_config.interstitialID);
        }
    }

    public void showRewardVideo(AdShowListener listener, string position)
    {
        if (canShowRewardAd())
        {
            rewardShowListener = listener;
            lastRewardPosition = position;
            MoPubAndroid.ShowRewardedVideo(_config.rewardID);
        }
    }

    public bool canShowAd(string codeID)
    {
        return true;
    }

    public bool canShowRewardAd()
    {
        // The listener clears the ready flag on close, expiry or playback failure, so each shown
        // ad needs a new preload.
        return _config.enableReward && _mopubEventListener.RewardReady;
    }

    public bool canShowFullScreenAd()
    {
        return _config.enableInterstitial && _mopubEventListener.InterstitialReady;
    }

    public AdConfig getConfig()
    {
        return _config;
    }
}
