using System.Collections.Generic;

/// <summary>
/// Analytics events by name, with optional properties.
/// </summary>
public interface IAnalytics
{
    void LogEvent(string eventName);
    void LogEvent(string eventName, IDictionary<string, object> props);
}
