// Stand-in for the Amplitude analytics SDK (global Amplitude class), not available here: events are written with
// Debug.Log as "Amplitude: <name> <json of properties>" instead of being sent.
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

public class Amplitude
{
    private static Amplitude _instance;

    public static Amplitude Instance => _instance ?? (_instance = new Amplitude());

    public void init(string apiKey, string userId)
    {
    }

    public void logEvent(string eventName) => logEvent(eventName, null);

    public void logEvent(string eventName, IDictionary<string, object> eventProperties)
    {
        Debug.Log("Amplitude: " + eventName + " " +
                  JsonConvert.SerializeObject(eventProperties ?? new Dictionary<string, object>()));
    }
}
