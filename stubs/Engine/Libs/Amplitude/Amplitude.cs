// Stand-in for the Amplitude analytics SDK (global Amplitude class), not available here: events are written with
// Debug.Log as "Amplitude: <name> <json of properties>" instead of being sent.
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

public class Amplitude
{
    private static Amplitude _instance;

    public static Amplitude Instance => _instance ?? (_instance = new Amplitude());

    public string ApiKey { get; private set; }
    public string UserId { get; private set; }

    public void init(string apiKey, string userId)
    {
        ApiKey = apiKey;
        UserId = userId;
    }

    public void logEvent(string eventName) => logEvent(eventName, null);

    public void logEvent(string eventName, IDictionary<string, object> eventProperties)
    {
        Debug.Log("Amplitude: " + eventName + " " +
                  JsonConvert.SerializeObject(eventProperties ?? new Dictionary<string, object>()));
    }
}
