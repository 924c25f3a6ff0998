// The start: plays the engine's part and then makes the game's calls.
// Usage: dotnet run --project example [config.json]
using System;
using System.IO;
using BeltaRix.ad;
using HyperCasual.Ads;
using UnityEngine;

class PrintingListener : AdShowListener {
    public override void onAdShow(string adUnitId) { Debug.Log("listener onAdShow " + adUnitId); }
    public override void onAdClicked(string adUnitId) { Debug.Log("listener onAdClicked " + adUnitId); }
    public override void onError(string adUnitId, string errorMsg) { Debug.Log("listener onError " + adUnitId + " " + errorMsg); }
    public override void onClose(string adUnitId) { Debug.Log("listener onClose " + adUnitId); }
    public override void onDissmiss(string adUnitId) { Debug.Log("listener onDissmiss " + adUnitId); }
}

static class Program {
    static void Main(string[] args) {
        ConfigServer.start(Path.GetFullPath(args.Length > 0 ? args[0] : Path.Combine(AppContext.BaseDirectory, "config.json")));

        // As the scene would: an object with ConfigManager on it.
        new GameObject("ConfigManager").AddComponent<ConfigManager>();
        // The config, the SDK's start and the first 10-second preload.
        Engine.run(11);

        var listener = new PrintingListener();
        AdManager.Instance.ShowInterstitialWithKey(listener, "example_interstitial");
        Engine.run(0.5f);
        AdManager.Instance.ShowRewardBasedVideoWithKey(listener, "example_reward");
        Engine.run(0.5f);
        // AdManager's banner calls need InitAd, which runs only with ads on.
        if (ConfigManager.Instance.isAdOn()) {
            AdManager.Instance.hideBannerAd();
            Engine.run(0.5f);
            AdManager.Instance.showBannerAd();
            Engine.run(0.5f);
        }
        GameObject.Find("__gamePluginObject__").SendMessage("reportComment", "good");
        Engine.run(0.5f);

        Engine.quit();
    }
}
