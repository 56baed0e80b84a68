using System;
using System.Collections.Generic;

namespace Belridor.CrashReporting;

/// <summary>
/// Provides support for crash reporting
/// </summary>
public interface IBelridorCrashReporting
{
    /// <summary>
    /// Initializes crash reporting service
    /// </summary>
    /// <param name="configFilePath">Path to services configuration file</param>
    /// <param name="exceptionHandler">Failed to send report event handler</param>
    void Init(string configFilePath, EventHandler<Exception> exceptionHandler);

    /// <summary>
    /// Event that gets triggered when service failed to send crash report exception
    /// </summary>
    event EventHandler<Exception> OnFailedToSendCrashReport;
    
    /// <summary>
    /// Enables/disables crash reporting
    /// </summary>
    /// <param name="enabled">Determine whether to enable/disable crash reporting service</param>
    void SetEnableAsync(bool enabled);
    
    /// <summary>
    /// Reports an exception as error
    /// </summary>
    /// <param name="ex">Exception</param>
    /// <param name="properties">Additional event properties</param>
    void ReportCrashAsync(Exception ex, IDictionary<string, string> properties = null);
    
    /// <summary>
    /// Reports an exception as warning
    /// </summary>
    /// <param name="ex">Exception</param>
    /// <param name="properties">Additional event properties</param>
    void ReportCrashAsWarningAsync(Exception ex, IDictionary<string, string> properties = null);
}
