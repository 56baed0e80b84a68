using System.Collections.Generic;
using System.Threading.Tasks;

namespace Belridor.AnalyticsReporting;

/// <summary>
/// Provides support for logging of Belridor analytic reports
/// </summary>
public interface IBelridorAnalytics
{
    /// <summary>
    /// Initializes anlytic reporting
    /// </summary>
    /// <param name="configFilePath">Path to configuration file</param>
    /// <param name="exceptionHandler">Logging failed event exception handler</param>
    void Init(string configFilePath, System.EventHandler<System.Exception> exceptionHandler);

    /// <summary>
    /// Sets analytic to enabled/disabled
    /// </summary>
    /// <param name="enabled">Deternmines whether analytic should be enabled/disabled</param>
    /// <param name="userInfo">User info</param>
    void SetEnableAsync(bool enabled, AppMonitorServices.UserInfo userInfo);

    /// <summary>
    /// Logs analytic event
    /// </summary>
    /// <param name="eventName">Analytic event name</param>
    /// <param name="properties">Event properties</param>
    void LogEventAsync(string eventName, IDictionary<string, string> properties = null);

    /// <summary>
    /// Logs channel activity
    /// </summary>
    /// <param name="eventName">Event name</param>
    /// <param name="userInfo">User info to be logged with event</param>
    /// <param name="fullProperties">Full set of properties associated with event</param>
    /// <returns>An awaitable <see cref="Task"/></returns>
    Task LogChannelActivityAsync(
        string eventName,
        AppMonitorServices.UserInfo userInfo,
        IDictionary<string, string> fullProperties = null);
}
