/*
 * Logs exceptions and raises user-facing notices. Both public ProcessException paths get a
 * localized caption for the severity and wrap any exception that is not a BelridorException. They
 * then log unless the severity is BusinessRule, and stop after logging for LogOnly. For other
 * severities the processor raises ExceptionEventHandler when it has a subscriber, or otherwise
 * falls back to the Windows Forms thread-exception mechanism.
 */
using System;
using System.Windows.Forms;
using Microsoft.Extensions.Logging;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.Infrastructure.ExceptionFramework
{
    [BelridorLogging]
    public static partial class ExceptionProcessor
    {
        #region Events

        /// <summary>
        /// Static and shared by the whole process. A subscriber receives the wrapped exception, the
        /// severity, the message, the caption and the blocking flag.
        /// </summary>
        public static event ExceptionEventDelegate ExceptionEventHandler;
        
        #endregion Events

        #region Exception Handling

        /// <summary>
        /// The form that 029's cloud-service managers call: a BelridorException keeps the severity it
        /// carries, any other exception is processed with Unknown severity.
        /// </summary>
        public static void ProcessException(Exception exception)
        {
            ProcessException(exception, (exception as BelridorException)?.Severity ?? ExceptionSeverity.Unknown);
        }

        public static void ProcessException(Exception exception, ExceptionSeverity severity)
        {
            ProcessException(exception, severity, false);
        }

        public static void ProcessException(Exception exception, ExceptionSeverity severity, bool isBlocking)
        {
            string caption = string.Empty;
            string userMessage = string.Empty;

            // Out arguments bind by position, so the local named caption receives the method's
            // null user message and the local named userMessage receives the severity caption. The
            // next call passes them in that order, so the private overload gets a null user
            // message and the severity caption.
            GetCaptionAndUserMessage(severity, null, null, out caption, out userMessage);

            ProcessException(caption, userMessage, exception, severity, isBlocking);
        }

        /// <summary>
        /// The form that 036's catalogue objects call: the caller's message with the exception, at the
        /// severity that ProcessException(Exception) gives it.
        /// </summary>
        public static void ProcessException(string message, Exception exception)
        {
            ProcessException(message, exception, (exception as BelridorException)?.Severity ?? ExceptionSeverity.Unknown);
        }

        public static void ProcessException(string message, Exception exception, ExceptionSeverity severity)
        {
            string caption = string.Empty;
            string userMessage = string.Empty;
            
            GetCaptionAndUserMessage(severity, null, null, out caption, out userMessage);
            
            // Here the caller's message becomes the user message and the severity caption becomes
            // the caption.
            ProcessException(message, userMessage, exception, severity);
        }

        private static void ProcessException(string userMessage, string caption, Exception exception, ExceptionSeverity severity)
        {
            ProcessException(userMessage, caption, exception, severity, false);
        }
        
        private static void ProcessException(string userMessage, string caption, Exception exception, ExceptionSeverity severity, bool isBlocking)
        {

            string message = string.Empty;

            BelridorException convertedException;

            // A non-Belridor exception is wrapped in NonBelridorException with an empty message; a
            // BelridorException passes through as it is.
            convertedException = ConvertToBelridorException(message, exception);

            if (LogToFile(severity))
            {
                // Log the exception to the log file 
                // when the user message is not set or when it has already been logged as a part of the InvalidValues belridor generic exception
                if (userMessage == string.Empty || userMessage == null)
                {
                    Log.LogError(exception);
                }
                else
                {
                    Log.LogError(exception, "{UserMessage}", userMessage);
                }
            }

            // LogOnly ends here after logging, so it never reaches a subscriber or the Windows
            // Forms handler.
            if (severity == ExceptionSeverity.LogOnly)
            {
                return;
            }

            // Display the message to the user
            if (ShowToUser(severity))
            {
                if (ExceptionEventHandler != null)
                {
                    ExceptionEventHandler(new ExceptionEventArgs(convertedException, severity, userMessage, caption) { IsBlocking = isBlocking });
                }
                else
                {
                    // All we can do here is fire the standard Windows Forms handler for unhandled exceptions
                    convertedException.Layer = ApplicationLayer.ExceptionHandler;
                    // Marks the exception with the ExceptionHandler layer, then raises the Windows
                    // Forms thread exception, which goes to Application.ThreadException
                    // subscribers or the default error dialog.
                    RaiseThreadException(convertedException);
                }
            }

            // Its own method, so Windows Forms is loaded only when the event is really raised.
            static void RaiseThreadException(Exception e) => Application.OnThreadException(e);
        }
        

        /// <summary>
        /// The two key parameters are unused. Only the severity decides the caption, and the user
        /// message is always null.
        /// </summary>
        private static void GetCaptionAndUserMessage(ExceptionSeverity severity, I18NStringKey messageStringKey, I18NStringKey captionStringKey, out string userMessage, out string caption)
        {
            caption = GetSeverityCaption(severity);

            userMessage = null;
        }

        private static string GetSeverityCaption(ExceptionSeverity severity)
        {
            string caption;

            try
            {
                var reader = BelridorI18NReader.GetReader().GetInstance();

                // BusinessRule and ConversionFailure share one caption key; every other severity
                // uses the second.
                if (severity == ExceptionSeverity.BusinessRule ||
                    severity == ExceptionSeverity.ConversionFailure)
                {
                    caption = reader.GetString((I18NStringKey)2978);
                }
                else
                {
                    caption = reader.GetString((I18NStringKey)2979);
                }

            }
            catch
            {
                // Any failure while reading the caption, such as a missing resource file, falls
                // back to fixed English text so exception handling does not itself fail.
                caption = "Error";
            }

            return caption;
        }

        private static bool ShowToUser(ExceptionSeverity severity)
        {
            return severity switch
            {
                ExceptionSeverity.LogOnly => false,
                _ => true,
            };
        }

        private static bool LogToFile(ExceptionSeverity severity)
        {
            return severity switch
            {
                ExceptionSeverity.BusinessRule => false,
                _ => true,
            };
        }
        #endregion Exception Handling

        #region Exception Conversion
        /// <summary>
        /// An exception that is already a BelridorException is returned as the same object, so it is
        /// never wrapped twice.
        /// </summary>
        public static BelridorException ConvertToBelridorException(string message, Exception exception)
        {
            BelridorException belridorException = exception as BelridorException;
            return belridorException ?? new NonBelridorException(message, exception);
        }

        #endregion Exception Conversion

        private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
        private class LogT { }
    }
}
