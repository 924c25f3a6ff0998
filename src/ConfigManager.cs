/*
 * Fetches the remote game configuration at startup and makes it available to the rest of the game.
 * Start keeps calling loadConfig until a download succeeds, then starts ads if the chosen config
 * turns them on. The downloaded group is narrowed to one GameConfig by the user label stored in
 * PlayerPrefs, and that config's own label is saved back for later runs and for analytics.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Runtime.InteropServices;
using BeltaRix.config;

[Serializable]
public class GameConfig
{
	public bool adOn = false;
	public AdConfig[] adConfigs;
	public int adShowGameOverInterval = 3; //每3次游戏则一次广告
	public bool debug = false;
	public string userLabel = "_Default"; 
	public int labelRatio = 100;
}

public class ConfigManager : MonoBehaviour {

	private static ConfigManager instance;

	[DllImport("__Internal",EntryPoint="_showCommentPrompt")]
	static extern void _showCommentPrompt();

	GameConfig config;
	BeltaRix.GameConfigGroup _configGroup;
	AppConfig appConfig;
	bool configLoaded = false;

	// 单例
	public static ConfigManager Instance
	{
		get
		{
			if (instance == null) { instance = new ConfigManager (); }
			return instance;
		}
	}

	void Awake()
	{
		// Keeps this object across scene loads and creates a separate object with a GamePlugin
		// under a fixed name.
		DontDestroyOnLoad(this.gameObject);
		instance = this;
		GameObject plugin = new GameObject ();
		plugin.name = "__gamePluginObject__";
		plugin.AddComponent<GamePlugin> ();
	}

	IEnumerator Start(){

		appConfig = AppConfig.Instance;

		// There is no retry limit: each failed request waits five seconds and then tries again.
		while (!configLoaded) {
			yield return loadConfig ();
			if (configLoaded) {
				break;
			}
			yield return new WaitForSeconds (5);
		}

		Debug.Log ("abc" );

		if (isAdOn ()) {
			HyperCasual.Ads.AdManager.Instance.InitAd ();
		}
	}

	IEnumerator loadConfig ()
	{
		// The URL template is given the app version and the current Unix time in milliseconds, so
		// each request uses a different URL.
		string url = string.Format (appConfig.configURL, Application.version, DateTimeOffset.Now.ToUnixTimeMilliseconds());
		using WWW www = new WWW (url);
		Debug.Log ("config url:" + url);
		yield return www;
		// After an error, configLoaded stays false, so Start waits and tries again.
		if (!string.IsNullOrEmpty(www.error)) {
			configLoaded = false;
			yield break;
		} else {
			configLoaded = true;
		}
		Debug.Log (www.text);
		_configGroup = JsonUtility.FromJson<BeltaRix.GameConfigGroup> (www.text);

		string userLabel = GetUserLabel ();
		Debug.Log ("UserLabel:" + userLabel);
		config = _configGroup.GetConfigByLabel (userLabel);

		// The label saved is the one in the returned config, not the one used for the lookup, so
		// the stored label follows the group's choice.
		userLabel = config.userLabel;
		PlayerPrefs.SetString ("userLabel", userLabel);
		Debug.Log ("UserLabel:" + userLabel);
		TalkingDataManager.Instance.UpdateUserLabel ();
		yield return 0;
	}
		
	public static string GetUserLabel ()
	{
		return PlayerPrefs.GetString ("userLabel");
	}

	public GameConfig GetConfig()
	{
		return config;
	}

	public bool isAdOn()
	{
		// Returns false until a config has loaded.
		return config != null && config.adOn;
	}

	public bool isDebug()
	{
		return config != null && config.debug;
	}
}
