/*
 * Gives each test a reset global state: the engine is quit, saved prefs are cleared, the config
 * server is pointed at a new empty path, and console output is captured. Tests then write config
 * JSON built by the helpers, launch a ConfigManager, and check the captured text or the listener
 * calls. Recorder keeps every ad callback as one string, in the order it arrived. Parallel runs
 * are turned off because the console and these globals are shared.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using BeltaRix.ad;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts from a fresh world of the stand-ins: no objects, no saved prefs, a config
// served from a file of its own, and what is printed captured.
public abstract class World : IDisposable {
    readonly StringWriter output = new StringWriter();
    readonly TextWriter console = Console.Out;
    readonly string file = Path.GetTempFileName();

    protected World() {
        Engine.quit();
        PlayerPrefs.DeleteAll();
        // GetTempFileName creates an empty file; deleting it means nothing is served until serve
        // writes one.
        File.Delete(file);
        ConfigServer.start(file);
        Console.SetOut(output);
    }

    public void Dispose() {
        Engine.quit();
        // The real console is restored even if the test failed, so later output is not lost.
        Console.SetOut(console);
        File.Delete(file);
    }

    protected string printed => output.ToString();
    /// <summary>
    /// Escaping makes the text match literally; matches do not overlap, so "ab" in "ababab" counts
    /// 3.
    /// </summary>
    protected int count(string text) => Regex.Matches(printed, Regex.Escape(text)).Count;

    protected void serve(string json) => File.WriteAllText(file, json);

    // As the scene does: ConfigManager on an object, then a second of game time.
    protected void launch(string json = null) {
        // A null json keeps the file as it is, which may be absent.
        if (json != null) serve(json);
        new GameObject("ConfigManager").AddComponent<ConfigManager>();
        Engine.run(1);
    }

    static string js(bool value) => value ? "true" : "false";

    protected static string group(params string[] configs) => "{\"configs\":[" + string.Join(",", configs) + "]}";

    /// <summary>
    /// By default this holds one ad for unit "u", with ids "u-banner", "u-inter" and "u-reward".
    /// </summary>
    protected static string config(string label = "A", int ratio = 100, bool adOn = true, bool debug = false, string ads = null) =>
        $"{{\"userLabel\":\"{label}\",\"labelRatio\":{ratio},\"adOn\":{js(adOn)},\"debug\":{js(debug)},\"adShowGameOverInterval\":7,\"adConfigs\":[{ads ?? ad("u")}]}}";

    protected static string ad(string unit, bool banner = true) =>
        $"{{\"appID\":\"app\",\"appKey\":\"key\",\"bannerID\":\"{unit}-banner\",\"interstitialID\":\"{unit}-inter\",\"rewardID\":\"{unit}-reward\",\"enableBanner\":{js(banner)},\"enableInterstitial\":true,\"enableReward\":true}}";
}

public class Recorder : AdShowListener {
    /// <summary>
    /// An entry looks like "onError u-inter msg": the name, the unit id, then any message.
    /// </summary>
    public readonly List<string> calls = new List<string>();
    public override void onAdShow(string adUnitId) => calls.Add("onAdShow " + adUnitId);
    public override void onAdClicked(string adUnitId) => calls.Add("onAdClicked " + adUnitId);
    public override void onError(string adUnitId, string errorMsg) => calls.Add("onError " + adUnitId + " " + errorMsg);
    public override void onClose(string adUnitId) => calls.Add("onClose " + adUnitId);
    public override void onDissmiss(string adUnitId) => calls.Add("onDissmiss " + adUnitId);
}
