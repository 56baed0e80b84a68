/*
 * Initializes the Sentry SDK once from the configuration file, then reports exceptions to it on
 * the thread pool. Reporting is gated by a flag that starts false and changes only through
 * SetEnableAsync, so nothing is sent until a caller enables it. Setup errors go to the handler
 * passed to Init. Send errors raise OnFailedToSendCrashReport instead of being thrown.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Belridor.CrashReporting;
using Sentry;

namespace Belridor.AppMonitorServices.Sentry
{
    internal class BelridorSentryCrashReporting : IBelridorCrashReporting
    {
        /// <summary>
        /// Every report returns early while this is false; Init does not change it.
        /// </summary>
        private volatile bool canReportCrash = false;
        private event EventHandler<Exception> ExceptionHandler;
        public event EventHandler<Exception> OnFailedToSendCrashReport;

        /// <summary>
        /// Skipped when the SDK is already enabled, so a second call, or another initializer, keeps
        /// the existing options. An empty DSN or environment fails validation, and the SDK is then
        /// left uninitialized.
        /// </summary>
        public void Init(string configFilePath, EventHandler<Exception> exceptionHandler)
        {
            this.ExceptionHandler = exceptionHandler;

            try
            {
                if (!SentrySdk.IsEnabled)
                {
                    BelridorSentryConfigurationProvider belridorSentryConfigurationProvider =
                        new BelridorSentryConfigurationProvider(exceptionHandler);
                    BelridorSentryConfigurations sentryConfigurations =
                        belridorSentryConfigurationProvider.GetConfigurations(configFilePath);

                    if (ValidateSentryConfigurations(sentryConfigurations))
                    {
                        SentrySdk.Init((sentryOptions) =>
                        {
                            sentryOptions.Dsn = sentryConfigurations.DSN;
                            sentryOptions.Environment = sentryConfigurations.Environment;
                            sentryOptions.CacheDirectoryPath = sentryConfigurations.CacheDirectoryPath;
                            sentryOptions.AutoSessionTracking = sentryConfigurations.AutoSessionTracking;

                            // disable the exception capture for unobserved task exception.
                            sentryOptions.DisableUnobservedTaskExceptionCapture();
                        });
                    }
                }
            }
            catch (Exception exception)
            {
                ExceptionHandler?.Invoke(this, exception);
            }
        }

        /// <summary>
        /// async void, so callers cannot await the capture or catch its errors. Failures raised by
        /// CaptureException are passed to OnFailedToSendCrashReport, and the properties become
        /// Sentry tags.
        /// </summary>
        public async void ReportCrashAsync(Exception ex, IDictionary<string, string> properties = null)
        {
            if (!canReportCrash) return;

            await Task.Run(() =>
            {
                try
                {
                    SentrySdk.CaptureException(ex, (scope) =>
                    {
                        if (properties != null) scope.SetTags(properties);
                    });
                }
                catch (Exception exception)
                {
                    OnFailedToSendCrashReport?.Invoke(this, exception);
                }

            });
        }

        /// <summary>
        /// Same path as ReportCrashAsync, except that the scope level is set to Warning, so the
        /// event is recorded at warning severity.
        /// </summary>
        public async void ReportCrashAsWarningAsync(Exception ex, IDictionary<string, string> properties = null)
        {
            if (!canReportCrash) return;

            await Task.Run(() =>
            {
                try
                {
                    SentrySdk.CaptureException(ex, (scope) =>
                    {
                        if (properties != null) scope.SetTags(properties);
                        scope.Level = SentryLevel.Warning;
                    });
                }
                catch (Exception exception)
                {
                    OnFailedToSendCrashReport?.Invoke(this, exception);
                }

            });
        }

        /// <summary>
        /// The flag is assigned on the calling thread before the method returns.
        /// </summary>
        public async void SetEnableAsync(bool enabled)
        {
            canReportCrash = enabled;
            await Task.CompletedTask;
        }

        /// <summary>
        /// Reports the failure through the handler as an InvalidOperationException instead of
        /// throwing, so Init returns normally.
        /// </summary>
        private bool ValidateSentryConfigurations(BelridorSentryConfigurations sentryConfigurations)
        {
            if (sentryConfigurations == null || string.IsNullOrWhiteSpace(sentryConfigurations.DSN) ||
                string.IsNullOrWhiteSpace(sentryConfigurations.Environment))
            {
                ExceptionHandler?.Invoke(this,
                    new InvalidOperationException(
                        "Both DSN and Environment must not be null or empty to send data to Sentry."));
                return false;
            }

            return true;
        }
    }
}
