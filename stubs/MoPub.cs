// Stand-in for the MoPub SDK: an ad service, not rebuilt. It prints what it is asked and answers on a
// later frame, as the real SDK does. Failures, expiry and clicks come only from whoever raises the
// MoPubManager events, as a test does.
using System;
using UnityEngine;

public static class MoPubManager {
    public static Action<string> OnSdkInitializedEvent;

    public static Action<string, float> OnAdLoadedEvent;
    public static Action<string, string> OnAdFailedEvent;
    public static Action<string> OnAdClickedEvent;
    public static Action<string> OnAdExpandedEvent;
    public static Action<string> OnAdCollapsedEvent;

    public static Action<string> OnInterstitialLoadedEvent;
    public static Action<string, string> OnInterstitialFailedEvent;
    public static Action<string> OnInterstitialDismissedEvent;
    public static Action<string> OnInterstitialExpiredEvent;
    public static Action<string> OnInterstitialShownEvent;
    public static Action<string> OnInterstitialClickedEvent;

    public static Action<string> OnRewardedVideoLoadedEvent;
    public static Action<string, string> OnRewardedVideoFailedEvent;
    public static Action<string> OnRewardedVideoExpiredEvent;
    public static Action<string> OnRewardedVideoShownEvent;
    public static Action<string> OnRewardedVideoClickedEvent;
    public static Action<string, string> OnRewardedVideoFailedToPlayEvent;
    public static Action<string, string, float> OnRewardedVideoReceivedRewardEvent;
    public static Action<string> OnRewardedVideoClosedEvent;
    public static Action<string> OnRewardedVideoLeavingApplicationEvent;

    // The engine's quit ends the SDK's session with the world.
    internal static void reset() {
        foreach (var field in typeof(MoPubManager).GetFields()) field.SetValue(null, null);
        MoPubAndroid.IsSdkInitialized = false;
    }
}

public class MoPubBase {
    public enum AdPosition { BottomCenter }
}

public static class MoPubAndroid {
    public static bool IsSdkInitialized { get; internal set; }

    static void log(string call) { Debug.Log("MoPub " + call); }

    public static void InitializeSdk(string adUnitId) {
        log($"InitializeSdk({adUnitId})");
        Engine.later(() => {
            IsSdkInitialized = true;
            MoPubManager.OnSdkInitializedEvent?.Invoke(adUnitId);
        });
    }

    public static void LoadBannerPluginsForAdUnits(string[] adUnitIds) { log($"LoadBannerPluginsForAdUnits({string.Join(", ", adUnitIds)})"); }
    public static void LoadInterstitialPluginsForAdUnits(string[] adUnitIds) { log($"LoadInterstitialPluginsForAdUnits({string.Join(", ", adUnitIds)})"); }
    public static void LoadRewardedVideoPluginsForAdUnits(string[] adUnitIds) { log($"LoadRewardedVideoPluginsForAdUnits({string.Join(", ", adUnitIds)})"); }

    public static void CreateBanner(string adUnitId, MoPubBase.AdPosition position) {
        log($"CreateBanner({adUnitId}, {position})");
        // The load is reported on the next frame with a fixed height of 50; the real SDK reports
        // after the ad server answers, with the banner's own height.
        Engine.later(() => MoPubManager.OnAdLoadedEvent?.Invoke(adUnitId, 50));
    }

    public static void DestroyBanner(string adUnitId) { log($"DestroyBanner({adUnitId})"); }

    public static void RequestInterstitialAd(string adUnitId) {
        log($"RequestInterstitialAd({adUnitId})");
        Engine.later(() => MoPubManager.OnInterstitialLoadedEvent?.Invoke(adUnitId));
    }

    public static void RequestRewardedVideo(string adUnitId) {
        log($"RequestRewardedVideo({adUnitId})");
        Engine.later(() => MoPubManager.OnRewardedVideoLoadedEvent?.Invoke(adUnitId));
    }

    public static void ShowInterstitialAd(string adUnitId) {
        log($"ShowInterstitialAd({adUnitId})");
        // Shown and dismissed are raised together on the next frame; in the real SDK dismissal
        // comes only when the user closes the ad.
        Engine.later(() => {
            MoPubManager.OnInterstitialShownEvent?.Invoke(adUnitId);
            MoPubManager.OnInterstitialDismissedEvent?.Invoke(adUnitId);
        });
    }

    public static void ShowRewardedVideo(string adUnitId) {
        log($"ShowRewardedVideo({adUnitId})");
        // Every video pays a reward named reward worth 1 and closes at once; the real SDK closes
        // when the user does.
        Engine.later(() => {
            MoPubManager.OnRewardedVideoShownEvent?.Invoke(adUnitId);
            MoPubManager.OnRewardedVideoReceivedRewardEvent?.Invoke(adUnitId, "reward", 1);
            MoPubManager.OnRewardedVideoClosedEvent?.Invoke(adUnitId);
        });
    }
}
