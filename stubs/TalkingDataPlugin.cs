// Stand-in for the TalkingData SDK: prints the session's start and stop and each event it is given.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class TalkingDataPlugin {
    /// <summary>
    /// Both setters ignore their argument here, whereas the TalkingData SDK switches its own
    /// logging on or off.
    /// </summary>
    public static void SetLogEnabled(bool enabled) { }
    public static void SetExceptionReportEnabled(bool enabled) { }

    public static void SessionStarted(string appKey, string channelId) {
        Debug.Log($"TalkingData SessionStarted({appKey}, {channelId})");
    }

    public static void SessionStoped() { Debug.Log("TalkingData SessionStoped()"); }

    public static void TrackEvent(string eventId) { Debug.Log($"TalkingData TrackEvent({eventId})"); }

    public static void TrackEventWithParameters(string eventId, string label, Dictionary<string, object> parameters) {
        Debug.Log($"TalkingData TrackEventWithParameters({eventId}, {label}, {string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value))})");
    }
}
