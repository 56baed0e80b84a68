using System.Collections.Generic;

namespace Belridor.AppMonitorServices.DataObjects;

/// <summary>
/// Represents analytic event data that to be logged
/// </summary>
public record AnalyticEventData
{
    /// <summary>
    /// Namespace of application for which this event triggered
    /// </summary>
    public string AppNamespace { get; init; }

    /// <summary>
    /// Indicates os application is installed on
    /// </summary>
    public string OsName { get; init; }

    /// <summary>
    /// Application version
    /// </summary>
    public string ApplicationVersion { get; init; }

    /// <summary>
    /// Timestamp when event was triggered
    /// </summary>
    public string Timestamp { get; init;}

    /// <summary>
    /// Identifies primary user
    /// </summary>
    public string UserReferenceId { get; init; }

    /// <summary>
    /// Indicated whether is online
    /// </summary>
    public bool IsOnline { get; init; }

    /// <summary>
    /// Analytic event name
    /// </summary>
    public string EventName { get; init; }

    /// <summary>
    /// Additional event data
    /// </summary>
    public IDictionary<string, string> Properties { get; init; }
}
