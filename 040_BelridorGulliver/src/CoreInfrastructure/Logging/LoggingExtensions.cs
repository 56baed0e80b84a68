/*
 * Extension methods that log an exception at a chosen level. The message template holds only the
 * exception's type name, so the details travel in the exception argument. The Warning, Error and
 * Critical helpers all route through the level-taking Log overload.
 */
using Microsoft.Extensions.Logging;
using System;

namespace Belridor.Gulliver.CoreInfrastructure.Logging
{
    /// <summary>
    /// Every helper reads the exception's type name, so passing a null exception throws
    /// NullReferenceException before anything is logged.
    /// </summary>
    public static class LoggingExtensions
    {
        /// <summary>
        /// Logs an exception with a specific log level. This is a way to log exceptions that are custom exception classes.
        /// </summary>
        /// <param name="logger">Non-null logger</param>
        /// <param name="logLevel">Log level</param>
        /// <param name="exception">Non-null exception that needs to be logged.</param>
        public static void Log(this Microsoft.Extensions.Logging.ILogger logger, Microsoft.Extensions.Logging.LogLevel logLevel, Exception exception) =>
            logger.Log(logLevel, exception, "{ExceptionType}", exception.GetType().Name);

        /// <summary>
        /// Specially used to log a warning. Log warnings only when you know that it is probably fixable in terms of configuration.
        /// </summary>
        /// <param name="logger">Non-null logger</param>
        /// <param name="exception">Non-null exception that needs to be logged.</param>
        public static void LogWarning(this Microsoft.Extensions.Logging.ILogger logger, Exception exception)
        {
            // A FileNotFoundException logs the text FileNotFoundException, with ExceptionType as a
            // structured property and the exception attached.
            logger.Log(Microsoft.Extensions.Logging.LogLevel.Warning, exception);
        }

        /// <summary>
        /// Specially used to log an error. When something unwanted happens indicatively but the service can still
        /// function in some capacity then use this.
        /// </summary>
        /// <param name="logger">Non-null logger</param>
        /// <param name="exception">Non-null exception that needs to be logged.</param>
        public static void LogError(this Microsoft.Extensions.Logging.ILogger logger, Exception exception)
        {
            // Used by CPUAndMemoryUtilizationLogger when its counter setup fails.
            logger.Log(Microsoft.Extensions.Logging.LogLevel.Error, exception);
        }

        /// <summary>
        /// Specially used to log a critical. When the service can no longer function, log it as Critical.
        /// </summary>
        /// <param name="logger">Non-null logger</param>
        /// <param name="exception">Non-null exception that needs to be logged.</param>
        public static void LogCritical(this Microsoft.Extensions.Logging.ILogger logger, Exception exception)
        {
            // Follows the same path as the Warning and Error helpers; only the level differs.
            logger.Log(Microsoft.Extensions.Logging.LogLevel.Critical, exception);
        }
    }
}
