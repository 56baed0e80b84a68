/*
 * Pushes the processor system's NTP configuration to one processor as a post-activation step.
 * CanExecute checks a feature flag and requires the system's configuration type to be something
 * other than NONE. Execute then does the work on a thread-pool task: it reads the same
 * system-level properties, checks the processor's Leap version, opens a Leap connection and sends
 * the settings. Any status other than Good is written back onto the processor model view.
 * Cancellation and exceptions inside the task are only logged.
 */
namespace Belridor.Gulliver.QuantumResi.Activate;

using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Belridor.Services.Core.LAPFramework;
using Belridor.Services.Core.LAPFramework.Enums;
using Microsoft.Extensions.Logging;

/// <summary>
/// Post activation Step: Used to update NTP server settings on the processor.
/// </summary>
[BelridorLogging]
public class UpdateNtpServerSettingsStep : IUpdateNtpServerSettingsStep, IActivationStep
{
    /// <summary>
    /// The minimum supported Leap version required for updating NTP server settings.
    /// </summary>
    private const int MinimumSupportedLeapVersionForNtpServerSettings = 251;

    /// <summary>
    /// Determines whether the NTP server settings update step can be executed on the specified processor.
    /// </summary>
    /// <param name="processor">The processor model view.</param>
    /// <returns><c>true</c> if the NTP server settings update step can be executed on the specified processor; otherwise, <c>false</c>.</returns>
    public bool CanExecute(ProcessorModelView processor)
    {
        // Both conditions must hold. The properties come from the processor's assigned system, so
        // every processor in one system gets the same answer for the configuration-type check.
        return FeatureFlagType.QUANTUM_ENABLE_NTP_SETTINGS.IsFeatureFlagEnabled() && GetNtpServerProperties(processor).ConfigurationType != NtpServerConfigurationType.None;
    }

    /// <summary>
    /// Executes the NTP server settings update step on the specified processor.
    /// </summary>
    /// <param name="processorModelView">The processor model view.</param>
    /// <param name="cancellationTokenSource">The cancellation token source.</param>
    /// <returns>A task that represents the asynchronous operation.</returns>
    public Task<ProcessorStatus> Execute(ProcessorModelView processorModelView, CancellationTokenSource cancellationTokenSource)
    {
        // Only the result of UpdateNtpServerSettingsOnProcessor replaces this value, so a
        // cancellation or exception caught inside the task returns Good.
        var status = ProcessorStatus.Good;
        Log.LogInformation("Post Activation Steps: Updating NTP server settings for processorId :{ProcessorId}, {IPAddress}", processorModelView.Id, processorModelView.IPAddress);

        // Because the token is passed to Task.Run, a source that is already cancelled before the
        // task starts produces a cancelled task and the body never runs.
        var task = Task.Run(() =>
        {
            try
            {
                var ntpSettings = GetNtpServerProperties(processorModelView);

                // This check comes after the settings are read and before any connection is
                // opened. A cancellation requested by then throws here and is logged without the
                // processor being contacted.
                cancellationTokenSource.Token.ThrowIfCancellationRequested();
                status = UpdateNtpServerSettingsOnProcessor(processorModelView, ntpSettings, cancellationTokenSource);
            }
            catch (OperationCanceledException)
            {
                Log.LogInformation("Post Activation Steps: Operation was canceled while updating NTP server settings for processor {ProcessorId}, {IPAddress}", processorModelView.Id, processorModelView.IPAddress);
            }
            catch (Exception ex)
            {
                Log.LogError(ex, "Post Activation Steps: An exception occured while updating NTP server settings for processor :{ProcessorId}, {IPAddress}", processorModelView.Id, processorModelView.IPAddress);
            }
    
            return status;
        }, cancellationTokenSource.Token);

        // The body catches every exception, so this continuation runs only if the task faults
        // outside the try. The discard means the continuation itself is never awaited.
        _ = task.ContinueWith(t =>
        {
            if (t.Exception != null)
            {
                Log.LogError(t.Exception);
            }
        }, TaskContinuationOptions.OnlyOnFaulted);

        return task;
    }

    /// <summary>
    /// Updates the NTP server settings on the processor.
    /// </summary>
    /// <param name="processorModelView">The processor model view.</param>
    /// <param name="ntpServerProperties">The NTP server properties.</param>
    /// <param name="cancellationTokenSource">The cancellation token source.</param>
    /// <returns>The status of the NTP server settings update.</returns>
    private static ProcessorStatus UpdateNtpServerSettingsOnProcessor(ProcessorModelView processorModelView, NtpServerProperties ntpServerProperties, CancellationTokenSource cancellationTokenSource)
    {
        // Returns Good when the processor's Leap version meets the 251 minimum. Any other
        // status skips the connection and goes straight to the status update below.
        var status = processorModelView.CheckLeapVersionCompatiblity(MinimumSupportedLeapVersionForNtpServerSettings);
        if (status == ProcessorStatus.Good)
        {
            // The using block disposes the Leap client after the single update call, even when
            // that call throws.
            using (var processorLeapClient = processorModelView.CreateLeapConnection(cancellationTokenSource.Token))
            {
                // ConfigurationType is sent as the enum member's name. For STATIC, one server
                // entry carrying the system's hostname is sent. For any other type the server list
                // is sent empty.
                var ntpServerSettings = new NtpServerSettings
                {
                    ConfigurationType = ntpServerProperties.ConfigurationType.ToString(),
                    StaticNTPServers = ntpServerProperties.ConfigurationType == NtpServerConfigurationType.Static ? new[] { new NtpServerAddress { Host = ntpServerProperties.Hostname } }
                                                                                                                        : Array.Empty<NtpServerAddress>(),
                };

                // A false return from the processor maps to NtpServerSettingFailed.
                status = processorLeapClient.UpdateNTPServerProperties(ntpServerSettings) ? ProcessorStatus.Good : ProcessorStatus.NtpServerSettingFailed;
            }
        }

        // A failed version check and a failed update are both recorded on the model view. On
        // Good the processor's current status is left as it is.
        if (status != ProcessorStatus.Good)
        {
            processorModelView.UpdateProcessorStatus(status);
        }

        return status;
    }

    /// <summary>
    /// Retrieves the NTP server properties for the specified processor.
    /// </summary>
    /// <param name="processorModelView">The processor model view.</param>
    /// <returns>The NTP server properties.</returns>
    private static NtpServerProperties GetNtpServerProperties(ProcessorModelView processorModelView)
    {
        // The settings are stored on the processor's assigned system, not on the processor, so
        // AssignedProcessorSystemModelView must be set before CanExecute or Execute is called.
        return processorModelView.AssignedProcessorSystemModelView.ProcessorSystem.NtpServerProperties;
    }

    /// <summary>
    /// Gets the logger.
    /// </summary>
    private static ILogger<UpdateNtpServerSettingsStep> Log => BelridorLogging<UpdateNtpServerSettingsStep>.Log;

    /// <inheritdoc />
    public void Dispose()
    {
        // Follows the standard dispose pattern. Dispose(bool) has no body, so nothing is released.
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Releases resources associated with the instance.
    /// </summary>
    /// <param name="disposing">Indicates whether to release managed resources.</param>
    protected virtual void Dispose(bool disposing)
    {
    }
}
