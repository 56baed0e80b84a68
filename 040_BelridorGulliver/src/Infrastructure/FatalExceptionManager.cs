/*
 * Last-chance handler for fatal exceptions. It first lets the host discard project files and
 * records the exception for the next session. It then either passes the exception to the shared
 * exception processor or, for exceptions raised through the exception-handler layer, shows a
 * dialog itself and shuts down. The three delegate properties are the hooks through which the host
 * supplies its UI and shutdown behaviour, and any hook left unset is skipped by the
 * null-conditional calls.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Configuration;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Microsoft.Extensions.Logging;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using System;
using System.Text;


namespace Belridor.Gulliver.Infrastructure
{
    [BelridorLogging]
    public static class FatalExceptionManager
    {
        private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
        private class LogT { }

        /// <summary>
        /// Receives the message text and a flag, and both calls here pass false.
        /// </summary>
        public static Action<string, bool> ShowError { get; set; }
        public static Action ShutDown { get; set; }
        public static Action CleanUpProjectFiles { get; set; }

        /// <summary>
        /// Handles fatal, application-level exceptions by performing cleanup, caching, and conditional termination logic.
        /// </summary>
        /// <param name="ex">The exception to process.</param>
        /// <param name="isBlocking">Indicates whether user interaction is blocked. Default is false.</param>
        public static void HandleFatalException(Exception ex, bool isBlocking = false)
        {
            // Cleanup and caching run before any classification, so they happen for every fatal
            // exception, including the ones that return early below.
            CleanUpProjectFiles?.Invoke();
            LastSessionExceptionCacheManager.Instance.CacheException(ex);

            BelridorException? belridorLogException = ExtractException(ex);

            // Log the CPU and memory usage when memory runs out
            if (ex is OutOfMemoryException)
            {
                CPUAndMemoryUtilizationLogger.Instance.LogCPUAndMemoryUsage();
                CPUAndMemoryUtilizationLogger.Instance.Dispose();
            }

            if (belridorLogException == null)
            {
                // Exceptions that are not of the base exception type, even after unwrapping, go to
                // the processor with application-fatal severity, and this path does not call
                // ShutDown.
                ExceptionProcessor.ProcessException(ex, ExceptionSeverity.ApplicationFatal, isBlocking);
                return;
            }

            // For non-UI, unhandled exceptions
            if (belridorLogException.Layer != ApplicationLayer.ExceptionHandler)
            {
                // Exceptions from any other layer keep their own severity and are left to the
                // processor, again without calling ShutDown here.
                ExceptionProcessor.ProcessException(belridorLogException, belridorLogException.Severity, isBlocking);
                return;
            }

            // For Main UI Thread only

            Exception? innerException = ex.InnerException;
            try
            {
                // Only this branch shows the inner exception's details. A failure while logging or
                // building the dialog falls through to the fallback message, and a failure there
                // is swallowed so that ShutDown is still reached.
                if (innerException != null)
                {
                    Log.LogError(innerException);
                    ShowThreadExceptionDialog(innerException);
                }
                else
                {
                    ShowFallbackMessage();
                }
            }
            catch
            {
                try
                {
                    ShowFallbackMessage();
                }
                catch
                {
                }
            }

            ShutDown?.Invoke();
        }

        private static void ShowThreadExceptionDialog(Exception e)
        {
            // Two localized texts, looked up by numeric id, surround the exception message and the
            // stack trace, separated by blank lines. The stack trace follows the second text
            // directly with no separator.
            string errorMessage =
                BelridorI18NReader.GetReader().GetInstance().GetString(2995) +
                Environment.NewLine + Environment.NewLine +
                e.Message + Environment.NewLine + Environment.NewLine +
                BelridorI18NReader.GetReader().GetInstance().GetString(3001) +
                e.StackTrace;
            ShowError?.Invoke(errorMessage, false);
        }

        private static BelridorException? ExtractException(Exception ex)
        {
            // Normalize exception for uniform logging (extract inner exception if AsBuiltException).
            Exception? exception = ex;

            // Only a direct inner AsBuiltException is unwrapped, and it is returned only if it is
            // also of the base exception type; otherwise the result is null.
            if (ex.InnerException is AsBuiltException)
            {
                exception = ex.InnerException;
            }

            return exception as BelridorException;
        }

        private static void ShowFallbackMessage()
        {
            string message;

            try
            {
                // The localized lookup can itself fail during a fatal error, so a fixed English
                // text is used instead.
                message = BelridorI18NReader.GetReader().GetInstance().GetString(2994);
            }
            catch
            {
                message = "Fatal Windows Forms Error";
            }

            ShowError?.Invoke(message, false);
        }
    }
}
