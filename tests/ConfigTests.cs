/*
 * Checks the startup path from config download to analytics: the URL that is asked for, retries
 * after a failed download, how a label picks one config of a group and is kept in PlayerPrefs, the
 * events each analytics stub receives, and the JSON that Utils writes.
 */
using BeltaRix;
using BeltaRix.config;
using UnityEngine;
using Xunit;

public class ConfigTests : World {
    ConfigManager manager => ConfigManager.Instance;

    [Fact]
    public void startup_downloads_the_config_and_answers_from_it() {
        launch(group(config(debug: true)));
        Assert.NotNull(GameObject.Find("__gamePluginObject__"));
        // Unix time in milliseconds has 13 digits for any present-day time, and 1.0 is the version
        // fixed in the engine stub.
        Assert.Matches(@"config url:http://localhost:8000/config\.json\?version=1\.0&t=\d{13}", printed);
        Assert.Equal(7, manager.GetConfig().adShowGameOverInterval);
        Assert.True(manager.isAdOn());
        Assert.True(manager.isDebug());
    }

    [Fact]
    public void a_failed_download_is_asked_for_again_every_5_seconds_and_no_ad_starts_before() {
        // With no config to download, the first request and two retries fit in ten seconds, giving
        // 3; once a config is served, the next retry, five seconds on, succeeds and starts the
        // SDK.
        launch();
        Engine.run(10);
        Assert.Equal(3, count("config url:"));
        Assert.False(manager.isAdOn());
        Assert.DoesNotContain("MoPub", printed);

        serve(group(config()));
        Engine.run(5);
        Assert.Equal(4, count("config url:"));
        Assert.Contains("MoPub InitializeSdk(u-reward)", printed);
    }

    [Fact]
    public void a_saved_label_keeps_its_group() {
        // The saved B wins despite its ratio of 0, because an exact label match returns before any
        // weighted pick.
        PlayerPrefs.SetString("userLabel", "B");
        launch(group(config("A", 100), config("B", 0)));
        Assert.Equal("B", manager.GetConfig().userLabel);
        Assert.Contains("FirebasePlugin.setUserProperty(B, UserABTag)", printed);
    }

    [Fact]
    public void without_a_saved_label_the_picked_group_is_saved_and_sent() {
        // Ratios 0 and 100 make the pick certain: pick is in 0 to 99, A takes off 0 and never goes
        // below 0, and B takes off 100 and always does.
        launch(group(config("A", 0), config("B", 100)));
        Assert.Equal("B", PlayerPrefs.GetString("userLabel"));
        Assert.Contains("FirebasePlugin.setUserProperty(B, UserABTag)", printed);
    }

    [Fact]
    public void an_unknown_or_empty_label_never_picks_a_group_of_ratio_0() {
        // A total ratio of 1 makes Random.Range(0, 1) always 0; A takes off 0 and leaves 0, which
        // is not below 0, then B takes off 1 and leaves -1, so B is picked every time.
        var configs = JsonUtility.FromJson<GameConfigGroup>(group(config("A", 0), config("B", 1), config("C", 0)));
        for (int i = 0; i < 20; i++) {
            Assert.Equal("B", configs.GetConfigByLabel("").userLabel);
            Assert.Equal("B", configs.GetConfigByLabel("dropped").userLabel);
        }
    }

    [Fact]
    public void analytics_start_track_and_stop_the_session() {
        launch(group(config()));
        Assert.Contains($"TalkingData SessionStarted({AppConfig.Instance.talkingDataKey}, toutiao_and)", printed);
        Assert.Contains("TalkingData TrackEvent(EnterGame)", printed);
        Assert.Contains("FirebasePlugin.logEvent(EnterGame, null)", printed);

        TalkingDataManager.Instance.trackEvent("Level", new System.Collections.Generic.Dictionary<string, string> { { "level", "3" }, { "note", null } });
        // A null value prints as empty in the TalkingData line but as JSON null in the JSON given
        // to Firebase and Facebook; the TalkingData label A comes from the picked config.
        Assert.Contains("TalkingData TrackEventWithParameters(Level, A, level=3, note=)", printed);
        Assert.Contains("FirebasePlugin.logEvent(Level, {\"level\":\"3\",\"note\":null})", printed);
        Assert.Contains("FacebookPlugin.logEvent(Level, {\"level\":\"3\",\"note\":null})", printed);

        // Engine.quit runs OnDestroy on each component, and the session stop is expected from
        // that.
        Engine.quit();
        Assert.Contains("TalkingData SessionStoped()", printed);
    }

    [Fact]
    public void DictionaryToJson_escapes_quotes_and_backslashes_and_writes_null() {
        var pairs = new System.Collections.Generic.Dictionary<string, string> { { "a\"b", "c\\d\n" }, { "e", null } };
        // Relaxed escaping still escapes the quote, the backslash and the newline; each shows up
        // doubled here through C# string escaping.
        Assert.Equal("{\"a\\\"b\":\"c\\\\d\\n\",\"e\":null}", Utils.DictionaryToJson(pairs));
    }

    [Fact]
    public void reportComment_tracks_the_action() {
        launch(group(config()));
        // The action string is appended to commentClick_ to form the event name.
        GameObject.Find("__gamePluginObject__").SendMessage("reportComment", "like");
        Assert.Contains("TalkingData TrackEvent(commentClick_like)", printed);
    }
}
