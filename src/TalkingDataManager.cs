/*
 * Sends analytics events to TalkingData and also to the Firebase and Facebook Android Java
 * plugins. Awake sets up the plugin classes. Start opens the TalkingData session and records
 * EnterGame, and OnDestroy stops the session. trackEvent sends each event to every backend it has,
 * and UpdateUserLabel copies the label saved by ConfigManager into a Firebase user property.
 */
using UnityEngine;
using System.Collections.Generic;
using BeltaRix;
using HyperCasual;
using System.Runtime.InteropServices;
using BeltaRix.config;

public class TalkingDataManager : SingletonMonoBehaviour<TalkingDataManager> {

	[DllImport("__Internal",EntryPoint="_firebaseTrackEvent")]
	static extern void _firebaseTrackEvent(string eventID,string parameters);

	AndroidJavaClass firebasePlugin;
	AndroidJavaClass facebookPlugin;

	void Awake ()
	{
		initPlugins ();
	}

	// Use this for initialization
	void Start ()
	{
		TalkingDataPlugin.SetLogEnabled (true);
		TalkingDataPlugin.SetExceptionReportEnabled (true);

		TalkingDataPlugin.SessionStarted (AppConfig.Instance.talkingDataKey, "toutiao_and");
		trackEvent ("EnterGame");
		UpdateUserLabel ();
	}

	public void UpdateUserLabel()
	{
		string userLabel = ConfigManager.GetUserLabel ();
		// Does nothing while no label is stored yet; ConfigManager calls this again after it saves
		// a label.
		if (!string.IsNullOrEmpty (userLabel) && firebasePlugin!=null) {
			firebasePlugin.CallStatic ("setUserProperty",userLabel,"UserABTag");
		}
	}

	void initPlugins()
	{
		// The current Unity activity is the context passed to each plugin's init call.
		AndroidJavaObject activity=new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
		firebasePlugin = new AndroidJavaClass("cn.jalrorio.plugin.FirebasePlugin");
		if (firebasePlugin != null) {
			firebasePlugin.CallStatic ("init",activity);
		}
		facebookPlugin = new AndroidJavaClass("cn.jalrorio.plugin.FacebookPlugin");
		if (facebookPlugin != null) {
			facebookPlugin.CallStatic ("init",activity);
		}
	}

	// Update is called once per frame
	void Update () {
		
	}

	void OnDestroy ()
	{
		TalkingDataPlugin.SessionStoped ();
		Debug.Log ("onDestroy");
	}

	public void trackEvent(string eventName, Dictionary<string, string> parameters = null)
	{
		// paraJson stays null when no parameters are given, and the Java logEvent calls then
		// receive that null.
		string paraJson = null;
		Dictionary<string, object> paras = new Dictionary<string, object> ();
        
		if (parameters != null) {
			paraJson = Utils.DictionaryToJson (parameters);
			foreach (KeyValuePair<string, string> entry in parameters) {
				// Null values become empty strings for TalkingData, so {a: null} is sent as {a:
				// ""}.
				paras[entry.Key] = entry.Value == null ? "" : entry.Value;
			}
		}

		Debug.Log ("+++++++++++++++++++++trackEvent:" + eventName	);
            
		string userLabel = ConfigManager.GetUserLabel ();
		if (userLabel == null) {
			userLabel = "";
		}
		// Only the call with parameters includes the user label; events without parameters are
		// sent without it.
		if (parameters != null) {
			TalkingDataPlugin.TrackEventWithParameters (eventName, userLabel, paras);
		} else {
			TalkingDataPlugin.TrackEvent (eventName);
		}
		if (firebasePlugin != null) {
			firebasePlugin.CallStatic ("logEvent",eventName,paraJson);
		}
		if (facebookPlugin != null) {
			facebookPlugin.CallStatic ("logEvent",eventName,paraJson);
		}
	}
}
