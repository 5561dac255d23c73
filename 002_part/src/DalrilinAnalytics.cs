using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

/// <summary>
/// Keeps analytics events in a log saved to prefs, so unsent events outlive restarts. Posts the
/// whole log every timeBuffer seconds.
/// </summary>
public class DalrilinAnalytics : DalrilinSingleton<DalrilinAnalytics> {

    [System.Serializable]
    class LogEvent {
        public string message;
        public int timestamp;
        public List<string> keys;
        public List<string> values;
    }

    /// <summary>
    /// Events not yet confirmed sent. Every change is written back to prefs.
    /// </summary>
    List<LogEvent> log;

    public float timeBuffer = 10f;

    void Awake () {
        log = (List<LogEvent>) DalrilinPrefs.Object["DalrilinAnalytics:Log", new List<LogEvent>()];
        StartCoroutine(AutoFlushCoroutine());
    }

    /// <summary>
    /// Log the specified message.
    /// </summary>
    /// <param name='message'>The name of the event.</param>
    public static void Log (string message) {
        LogEvent evt = new LogEvent();
        evt.message = message;
        // Timestamps are Unix seconds, taken from local time.
        evt.timestamp = DateTimeExt.ToUnixTime(System.DateTime.Now);
        Instance.log.Add(evt);
        DalrilinPrefs.Object["DalrilinAnalytics:Log"] = Instance.log;
    }

    public static void Log (string message, object payload) {
        LogEvent evt = new LogEvent();
        evt.message = message;
        evt.timestamp = DateTimeExt.ToUnixTime(System.DateTime.Now);
        evt.keys = new List<string>();
        evt.values = new List<string>();
        System.Type type = payload.GetType();
        // Only public properties are sent. Fields are ignored, and a property reading null throws
        // at ToString.
        PropertyInfo[] properties = type.GetProperties();
        for (int i = 0; i < properties.Length; i++) {
            evt.keys.Add(properties[i].Name);
            evt.values.Add(properties[i].GetValue(payload, null).ToString());
        }
        Instance.log.Add(evt);
        DalrilinPrefs.Object["DalrilinAnalytics:Log"] = Instance.log;
    }

    public static void Log (string message, Dictionary<string, string> payload) {
        LogEvent evt = new LogEvent();
        evt.message = message;
        evt.timestamp = DateTimeExt.ToUnixTime(System.DateTime.Now);
        evt.keys = new List<string>();
        evt.values = new List<string>();
        foreach (KeyValuePair<string, string> val in payload) {
            evt.keys.Add(val.Key);
            evt.values.Add(val.Value);
        }
        Instance.log.Add(evt);
        DalrilinPrefs.Object["DalrilinAnalytics:Log"] = Instance.log;
    }

    public static void Flush () {
        Instance.StartCoroutine(Instance.RequestAnalyticsCoroutine());
    }

    IEnumerator AutoFlushCoroutine () {
        while (true) {
            yield return new WaitForSeconds(timeBuffer);
            if (log.Count > 0) {
                Flush();
            }
        }
    }
    
    IEnumerator RequestAnalyticsCoroutine () {
        DalrilinRequest req = new DalrilinRequest();
        // Events in this request. Each flush keeps its own list, so only a successful post removes
        // them from the log, and only the events that post carried.
        List<LogEvent> pending = new List<LogEvent>();
        for (int i = 0; i < log.Count; i++) {
            string message = log[i].message;
            // Two events with the same name would write to the same fields, so a later one waits
            // in the log for the next flush.
            if (pending.Exists(delegate (LogEvent sent) { return sent.message == message; })) {
                continue;
            }
            pending.Add(log[i]);
            if (log[i].keys == null) {
                // An event with no payload is sent as e[name]=time. An event with a payload sends
                // its time under e[name][t] and each key under e[name][key].
                req["e[" + message + "]"] = log[i].timestamp.ToString();
            } else {
                req["e[" + message + "][t]"] = log[i].timestamp.ToString();
                for (int j = 0; j < log[i].keys.Count; j++) {
                    req["e[" + message + "][" + log[i].keys[j] + "]"] = log[i].values[j];
                }
            }
        }
        yield return req.Post("analytics", true);
        
        // On failure the events stay in the log and are sent again with the next flush.
        if (req.Error == null) {
            for (int i = 0; i < pending.Count; i++) {
                log.Remove(pending[i]);
            }
            DalrilinPrefs.Object["DalrilinAnalytics:Log"] = log;
            if (Debug.isDebugBuild) {
                Debug.Log("DalrilinAnalytics: Logged.");
            }
        } else {
            if (Debug.isDebugBuild) {
                Debug.LogError("DalrilinAnalytics: Failed to send event data: " + req.Error);
            }
        }
    }

}
