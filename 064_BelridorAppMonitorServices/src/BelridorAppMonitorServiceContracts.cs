/*
 * Lists the monitoring services that can be chosen, and defines contracts for telling which
 * service handles analytics and which handles crash reports, and for sending one analytic event to
 * the Belridor service.
 */
using System.Threading.Tasks;
using Belridor.AppMonitorServices.DataObjects;

namespace Belridor.AppMonitorServices;

/// <summary>
/// Represents anlytics service type
/// </summary>
public enum AppMonitorServiceType
{
    /// <summary>
    /// Uses Belridor analytic services
    /// </summary>
    Belridor = 1,
    
    /// <summary>
    /// Uses Sentry to log events
    /// </summary>
    Sentry = 2,
}

/// <summary>
/// Interface that provides service type used for monitoring
/// </summary>
public interface IAppMonitorServiceTypeProvider
{
    /// <summary>
    /// Analytics and crash reporting each get their own value, so the two can be served by
    /// different services.
    /// </summary>
    AppMonitorServiceType AnalyticsServiceType { get; }
    AppMonitorServiceType CrashReportingServiceType { get; }
}

/// <summary>
/// Provides support for sending of Belridor analytic events
/// </summary>
public interface IBelridorAnalyticsService
{
    /// <summary>
    /// Sends analytic data
    /// </summary>
    /// <param name="eventData">Analytic data</param>
    /// <returns>Task that represents the asynchronous operation. The task result contains
    /// a <see cref="SendEventResponse"/></returns>
    Task<SendEventResponse> SendEvent(AnalyticEventData eventData);
}
