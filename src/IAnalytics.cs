using System.Collections.Generic;

/// <summary>
/// Analytics events by name, with optional properties.
/// </summary>
public interface IAnalytics
{
    void LogEvent(string eventNames);
    void LogEvent(string eventNames, IDictionary<string, object> props);
}
