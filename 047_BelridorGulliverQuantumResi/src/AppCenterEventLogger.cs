/*
 * Sends a single monitoring event when an exception matches one chosen database case and ignores
 * every other exception.
 */
using System;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Microsoft.Data.SqlClient;
using Belridor.Gulliver.DomainObjects;

namespace Belridor.Gulliver.QuantumResi
{
    /// <summary>
    /// Only a BelridorException whose inner exception is a SqlException with Number 824 is reported,
    /// as an event text naming that number; other wrappers, other inner types and other SQL numbers
    /// produce nothing.
    /// </summary>
    public static class AppCenterEventLogger
    {
        /// <summary>
        /// This is used to log the unexpected behavior per the scenario.
        /// Avoid this method if adding the unexpected behavior isn't needed.
        /// </summary>
        /// <param name="ex"></param>
        public static void LogSpecificEvent(Exception ex)
        {
            // Add a handling for specific exception, if needed to log in app center
            if (ex is BelridorException belridorException)
            {
                // SQL exception
                if (belridorException.InnerException is SqlException sqlException && sqlException.Number == 824)
                {
                    // Handling for SqlException
                    DaldeVoUtilities.LogAppCenterEvent($"SQL Server error number {sqlException.Number}");
                }
            }
        }
    }
}
