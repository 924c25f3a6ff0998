/*
 * Checks the ad layer end to end against the MoPub and TalkingData stubs. Each test starts the
 * game from a config given to launch, drives frames with Engine, and asserts on the lines the
 * stubs print and on the calls a Recorder listener hears. The stub SDK answers each request only
 * on a later frame, so tests step frames before a load or show can land. Clicks, expiry and
 * failures never come from the stub, so tests raise those MoPubManager events by hand. Ad unit
 * names follow a base name with -reward, -inter or -banner, and group(config()) gives the base u.
 */
using HyperCasual.Ads;
using UnityEngine;
using Xunit;

public class AdTests : World {
    AdManager ads => AdManager.Instance;
    readonly Recorder listener = new Recorder();

    // Launched and past the first preload, so both formats are ready.
    void ready() {
        launch(group(config()));
        // With 100 ms a frame, ten seconds is 100 frames, enough for both loads to answer.
        Engine.run(10);
    }

    [Fact]
    public void ads_start_one_mopub_manager_per_ad_config_with_one_banner_each_where_enabled() {
        // Two AdConfigs give two managers, each starting its own SDK session and loading its
        // plugins, but v has banner: false, so only u loads banner plugins.
        launch(group(config(ads: ad("u") + "," + ad("v", banner: false))));
        Assert.Contains("MoPub InitializeSdk(u-reward)", printed);
        Assert.Contains("MoPub InitializeSdk(v-reward)", printed);
        Assert.Contains("MoPub LoadInterstitialPluginsForAdUnits(v-inter)", printed);
        Assert.DoesNotContain("LoadBannerPluginsForAdUnits(v-banner)", printed);
        // Exactly one CreateBanner: the composite sends the banner to both managers, and v, with
        // its banner off, makes none.
        Assert.Equal(1, count("CreateBanner(u-banner, BottomCenter)"));
        Assert.DoesNotContain("CreateBanner(v-banner", printed);
    }

    [Fact]
    public void ads_off_start_nothing_and_show_nothing() {
        // With adOn false, even after 10 seconds no manager exists: both shows reach no listener,
        // no MoPub line is printed and both queries stay false.
        launch(group(config(adOn: false)));
        Engine.run(10);
        ads.ShowInterstitialWithKey(listener, "p");
        ads.ShowRewardBasedVideoWithKey(listener, "p");
        Engine.run(1);
        Assert.Empty(listener.calls);
        Assert.DoesNotContain("MoPub", printed);
        Assert.False(ads.canShowFullScreenAd());
        Assert.False(ads.canShowRewardAd());
    }

    [Fact]
    public void a_hidden_banner_is_destroyed_and_created_again_when_shown() {
        launch(group(config()));
        // Two hides destroy only once, so the second finds no banner. The count of 2 creates is
        // the one from startup plus the one from showBannerAd.
        ads.hideBannerAd();
        ads.hideBannerAd();
        ads.showBannerAd();
        Assert.Equal(1, count("MoPub DestroyBanner(u-banner)"));
        Assert.Equal(2, count("MoPub CreateBanner(u-banner, BottomCenter)"));
    }

    [Fact]
    public void preloading_requests_only_when_not_loading_and_not_ready() {
        launch(group(config()));
        while (count("RequestInterstitialAd") == 0) Engine.frame();
        // The loop stopped at the first frame with the requests out, so preloadAd runs while both
        // loads are pending; the counts staying at 1 show that a pending load is not asked for
        // again.
        ads.preloadAd();
        Assert.Equal(1, count("RequestInterstitialAd(u-inter)"));
        Assert.Equal(1, count("RequestRewardedVideo(u-reward)"));

        // Once both formats have loaded, later preloads find them ready and send no new request.
        Engine.run(10);
        Assert.True(ads.canShowFullScreenAd());
        Assert.True(ads.canShowRewardAd());
        Assert.Equal(1, count("RequestInterstitialAd(u-inter)"));

        // Expiry and a load failure are raised by hand, since the stub never sends them; both
        // formats turn not ready at once, and the next 10 seconds bring a second request of each.
        MoPubManager.OnInterstitialExpiredEvent("u-inter");
        MoPubManager.OnRewardedVideoFailedEvent("u-reward", "timeout");
        Assert.False(ads.canShowFullScreenAd());
        Assert.False(ads.canShowRewardAd());
        Engine.run(10);
        Assert.Equal(2, count("RequestInterstitialAd(u-inter)"));
        Assert.Equal(2, count("RequestRewardedVideo(u-reward)"));
    }

    [Fact]
    public void canShow_is_false_before_InitAd_and_true_once_an_ad_is_ready() {
        // The config is served and ConfigManager is added directly, so the test can look between
        // frames: after two frames ads are on but no manager can show yet, and by 11 seconds both
        // formats have loaded.
        serve(group(config()));
        new GameObject().AddComponent<ConfigManager>();
        Engine.frame();
        Engine.frame();
        Assert.True(ConfigManager.Instance.isAdOn());
        Assert.False(ads.canShowFullScreenAd());
        Assert.False(ads.canShowRewardAd());
        Engine.run(11);
        Assert.True(ads.canShowFullScreenAd());
        Assert.True(ads.canShowRewardAd());
    }

    [Fact]
    public void an_interstitial_is_shown_and_tracked_with_its_position() {
        ready();
        ads.ShowInterstitialWithKey(listener, "level_end");
        // One frame lets the stub raise shown and dismissed; the click raised after them is still
        // tracked with level_end, the position given to the show.
        Engine.frame();
        MoPubManager.OnInterstitialClickedEvent("u-inter");
        Assert.Equal(new[] { "onAdShow u-inter", "onDissmiss u-inter", "onAdClicked u-inter" }, listener.calls);
        Assert.Contains("TalkingData TrackEvent(Interstitial_ReqeustShow)", printed);
        Assert.Contains("TrackEventWithParameters(MoPub_InterstitialVideo_Show, A, position=level_end)", printed);
        Assert.Contains("TrackEventWithParameters(MoPub_InterstitialVideo_Click, A, position=level_end)", printed);
    }

    [Fact]
    public void with_no_ready_ad_nothing_is_shown() {
        launch(group(config()));
        // Right after launch no load has answered yet, so both shows find no ready ad, and no
        // MoPub Show line appears.
        ads.ShowInterstitialWithKey(listener, "p");
        ads.ShowRewardBasedVideoWithKey(listener, "p");
        Engine.frame();
        Assert.Empty(listener.calls);
        Assert.DoesNotContain("MoPub Show", printed);
    }

    [Fact]
    public void a_rewarded_video_gives_onClose_with_the_reward_and_is_tracked_with_its_position() {
        ready();
        // With the stub's reward event between shown and closed, the listener hears onClose rather
        // than onDissmiss.
        ads.ShowRewardBasedVideoWithKey(listener, "revive");
        Engine.frame();
        MoPubManager.OnRewardedVideoClickedEvent("u-reward");
        Assert.Equal(new[] { "onAdShow u-reward", "onClose u-reward", "onAdClicked u-reward" }, listener.calls);
        Assert.Contains("TalkingData TrackEvent(RewardVideo_ReqeustShow)", printed);
        Assert.Contains("TrackEventWithParameters(MoPub_RewardedVideo_Show, A, position=revive)", printed);
        Assert.Contains("TrackEventWithParameters(MoPub_RewardedVideo_Click, A, position=revive)", printed);
    }

    [Fact]
    public void a_rewarded_video_closed_without_the_reward_dismisses_and_one_failing_to_play_errs() {
        ready();
        // Shown and closed are raised by hand with no reward between them, which gives onDissmiss
        // instead of onClose.
        ads.ShowRewardBasedVideoWithKey(listener, "p");
        MoPubManager.OnRewardedVideoShownEvent("u-reward");
        MoPubManager.OnRewardedVideoClosedEvent("u-reward");
        Assert.Equal(new[] { "onAdShow u-reward", "onDissmiss u-reward" }, listener.calls);

        // Marking the video loaded by hand lets the second show find a ready ad; a failure to play
        // then adds onError, the third entry after the first show's two, and leaves the format not
        // ready.
        MoPubManager.OnRewardedVideoLoadedEvent("u-reward");
        ads.ShowRewardBasedVideoWithKey(listener, "p");
        MoPubManager.OnRewardedVideoFailedToPlayEvent("u-reward", "broken");
        Assert.Equal("onError u-reward broken", listener.calls[2]);
        Assert.False(ads.canShowRewardAd());
    }

    [Fact]
    public void debug_mode_closes_a_rewarded_video_at_once_and_can_always_show() {
        // In debug mode both formats count as ready straight after launch, and a rewarded show
        // calls onClose at once with an empty ad unit ID, with no SDK call and no tracking.
        launch(group(config(debug: true)));
        Assert.True(ads.canShowFullScreenAd());
        Assert.True(ads.canShowRewardAd());
        ads.ShowRewardBasedVideoWithKey(listener, "p");
        Assert.Equal(new[] { "onClose " }, listener.calls);
        Engine.frame();
        Assert.DoesNotContain("MoPub ShowRewardedVideo", printed);
        Assert.DoesNotContain("RewardVideo_ReqeustShow", printed);
    }
}
