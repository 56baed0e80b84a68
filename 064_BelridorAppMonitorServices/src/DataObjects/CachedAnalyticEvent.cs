namespace Belridor.AppMonitorServices.DataObjects;

/// <summary>
/// Cached analytic event
/// </summary>
public class CachedAnalyticEvent
{
    /// <summary>
    /// Event id
    /// </summary>
    public int? Id { get; init; }

    /// <summary>
    /// Cached analytic event data
    /// </summary>
    public AnalyticEventData AnalyticEvent { get; init; }
}
