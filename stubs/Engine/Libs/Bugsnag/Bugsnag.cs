// Stand-in for the Bugsnag crash-report SDK (global Bugsnag class), not available here: keeps the settings it is
// given and the breadcrumbs left; nothing is sent.
using System.Collections.Generic;
using UnityEngine;

public class Bugsnag : MonoBehaviour
{
    public enum LogSeverity { Error }

    private const int MaxBreadcrumbs = 100;
    private static readonly List<string> _breadcrumbs = new List<string>();

    public static LogSeverity NotifyLevel { get; set; } = LogSeverity.Error;
    public static string ReleaseStage { get; set; }
    public static string ApiKey { get; private set; }
    public static string UserId { get; private set; }
    public static string UserName { get; private set; }

    /// <summary>Adds the Bugsnag component to the given object and keeps the API key.</summary>
    public static Bugsnag createBugsnagInstance(GameObject gameObject, string apiKey)
    {
        ApiKey = apiKey;
        var b = gameObject.GetComponent<Bugsnag>();
        if (b == null) b = gameObject.AddComponent<Bugsnag>();
        return b;
    }

    public static void SetUser(string userId, string email, string name)
    {
        UserId = userId;
        UserName = name;
    }

    public static void LeaveBreadcrumb(string message)
    {
        _breadcrumbs.Add(message);
        if (_breadcrumbs.Count > MaxBreadcrumbs) _breadcrumbs.RemoveAt(0);
    }
}
