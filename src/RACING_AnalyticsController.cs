/*
 * Counts sessions and sends named events to Unity Analytics. Start registers the static instance
 * and logs a "First Session" or "Successive Session" event, depending on the "EstablishedUser"
 * key. The logging methods are static, so callers need no instance.
 */
using UnityEngine;
using UnityEngine.Analytics;
using System.Collections.Generic;

public class RACING_AnalyticsController : MonoBehaviour {

    private static RACING_AnalyticsController _instance = null;
    public static RACING_AnalyticsController instance
    {
        get { return _instance; }
        set { _instance = value; }

    }

    void Start()
    {
        instance = this;
        // The key is created at 1 on the first run. Each later run adds one, so the third launch
        // stores 3.
        if (!PlayerPrefs.HasKey("EstablishedUser"))
        {
            LogAnalyticsEvent("First Session");
            PlayerPrefs.SetInt("EstablishedUser", 1);
        }
        else
        {
            LogAnalyticsEvent("Successive Session");
            PlayerPrefs.SetInt("EstablishedUser", PlayerPrefs.GetInt("EstablishedUser") + 1);
        }
    }
    public static void LogAnalyticsEvent(string eventName)
    {
        // Time.time is seconds since startup, not a wall-clock time.
        Debug.Log("Attempting to log data for event " + eventName + " at timestamp " + Time.time);
        Analytics.CustomEvent(eventName);
    }
    public static void LogAnalyticsEvent(string eventName, Dictionary<string, object> eventData)
    {
        Debug.Log("Attempting to log data for event " + eventName + " at timestamp " + Time.time);
        Analytics.CustomEvent(eventName, eventData);
    }
}
