/*
 * Reads the rows that the GetAllLogs procedure returns from the common project database. It either
 * copies every row into the application log or picks out the last non-blank user-facing error.
 * Each method opens its own provider and runs the procedure again. Neither lets a database
 * exception escape; the exception is logged instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    [BelridorLogging]
    internal class Ra2ToNhConversionLogger
    {
        private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
        private class LogT { }

        /// <summary>
        /// One GetAllLogs row: when it was written, its debug text and the text of its
        /// ErrorLogForUser column.
        /// </summary>
        internal struct LogMessage
        {
            internal DateTime OperationTime { get; set; }
            internal string DebugLog { get; set; }
            internal string ErrorLog { get; set; }
        }


        internal static void WriteAllConvesionLogs()
        {
            List<LogMessage> allLogMessages = new List<LogMessage>();
            try
            {
                // Rows are buffered into the list inside the using block, so the provider is
                // disposed before any logging starts.
                using (var dbProvider = DataAccessManager.NewSQLTextProvider("exec GetAllLogs", Configuration.GulliverConfiguration.Instance.CommonProjectConnectionString, Configuration.DataStorageType.AccessDataBase))
                {
                    var logReader = dbProvider.ExecuteReader();
                    while (logReader.Read())
                    {
                        LogMessage logMessage = new LogMessage();
                        logMessage.OperationTime = logReader.GetNotNullDateTime("OperationTime");
                        logMessage.DebugLog = logReader.GetString("DebugLog");
                        logMessage.ErrorLog = logReader.GetString("ErrorLogForUser");
                        allLogMessages.Add(logMessage);
                    }
                }

                foreach (var logMessage in allLogMessages)
                {
                    Log.LogInformation("Ra2 To NH conversion log - {OperationTime} - {DebugLog} - with User error log - {ErrorLog}", logMessage.OperationTime, logMessage.DebugLog, logMessage.ErrorLog);
                }
            }
            catch (Exception e)
            {
                // A failure while reading skips the logging loop entirely, so rows already
                // buffered are not written either.
                Log.LogError(e);
            }
        }

        internal static string GetLastErrorLogForUser()
        {
            List<string> allErrorMessagesForUser = new List<string>();
            try
            {
                using (var dbProvider = DataAccessManager.NewSQLTextProvider("exec GetAllLogs", Configuration.GulliverConfiguration.Instance.CommonProjectConnectionString, Configuration.DataStorageType.AccessDataBase))
                {
                    var logReader = dbProvider.ExecuteReader();
                    while (logReader.Read())
                    {
                        allErrorMessagesForUser.Add(logReader.GetString("ErrorLogForUser"));
                    }
                }
            }
            catch (Exception e)
            {
                Log.LogError(e);
            }
            // Null, empty and whitespace-only entries are skipped. For rows "Timeout", "" and " "
            // the result is "Timeout". With no rows read, or all of them blank, the result is
            // null.
            return allErrorMessagesForUser.LastOrDefault(error => !string.IsNullOrWhiteSpace(error));
        }
    }
}
