/*
 * Static entry points for SQL Server administration tasks. Each call creates a new
 * Dbo.SQLServerAdministrator and hands the task straight to it, so the only state kept here is the
 * last progress value. Backup and restore attach a handler to that instance's PercentChanged for
 * the length of the call. When raiseProgressEvents is true, the handler copies each reported value
 * into PercentComplete, which raises this class's static PercentChanged only when the value has
 * changed. Detach, drop and kill-processes log the request before delegating; the other operations
 * just delegate and return any result.
 */
using System;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Logging;
using Dbo = DatabaseOperationsManager;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer
{
    [BelridorLogging]
    public class SQLServerAdministrator
    {
        private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
        private class LogT { }

        public delegate void PercentHandler(int x);
        /// <summary>
        /// Last value raised. Because it is static, every caller and every operation share it. It
        /// starts at 0, so a first report of 0 raises no event.
        /// </summary>
        static int percent;
        public static event PercentHandler PercentChanged;

        /// <summary>
        /// Write-only gate for progress: a write equal to the stored value is dropped. For example,
        /// reports of 10, 10, 20 raise the event twice, once for 10 and once for 20.
        /// </summary>
        private static int PercentComplete
        {
            set
            {
                if (value != percent)
                {
                    percent = value;
                    OnPercentChanged(percent);
                }
            }
        }

        private static void OnPercentChanged(int percent)
        {
            // Null when no one has subscribed; the value is still stored but is not passed on.
            if (PercentChanged != null)
                PercentChanged(percent);
        }

        public static void BackupDatabase(string connectionString, string databaseName,
            string backupTempFilePath, int statementTimeout, bool raiseProgressEvents)
        {
            Dbo.IDatabaseAdministrator sqlServerAdministrator = new Dbo.SQLServerAdministrator();
            // The handler ignores every report unless raiseProgressEvents is true, so when the
            // flag is false nothing reaches PercentComplete.
            Dbo.PercentHandler admininstratorPercentChanged = percentComplete =>
                {
                    if (raiseProgressEvents)
                        PercentComplete = percentComplete;
                };
            sqlServerAdministrator.PercentChanged += admininstratorPercentChanged;
            sqlServerAdministrator.BackupDatabase(connectionString, databaseName, backupTempFilePath, statementTimeout, raiseProgressEvents);
            // Unsubscribes after the backup returns; this line runs only when BackupDatabase does
            // not throw.
            sqlServerAdministrator.PercentChanged -= admininstratorPercentChanged;
        }

        public static bool RestoreDatabase(string connectionString, String databaseName, String filePath,
            String physicalDataPath, String physicalLogPath, bool raiseProgressEvents, bool removeOldFiles, out String errMsg)
        {
            // An out parameter must be assigned before any return; the restore call then
            // overwrites it.
            errMsg = string.Empty;
            Dbo.IDatabaseAdministrator sqlServerAdministrator = new Dbo.SQLServerAdministrator();
            Dbo.PercentHandler admininstratorPercentChanged = percentComplete =>
                {
                    if (raiseProgressEvents)
                        PercentComplete = percentComplete;
                };
            sqlServerAdministrator.PercentChanged += admininstratorPercentChanged;
            // The finally block detaches the handler whether the restore returns true, returns
            // false or throws.
            try
            {
                return sqlServerAdministrator.RestoreDatabase(connectionString, databaseName, filePath,
                    physicalDataPath,
                    physicalLogPath, raiseProgressEvents, removeOldFiles, out errMsg);
            }
            finally
            {
                sqlServerAdministrator.PercentChanged -= admininstratorPercentChanged;
            }
        }

        public static void DetachDatabase(string connectionString, String databaseName, bool updateStatistics)
        {
            Dbo.IDatabaseAdministrator sqlServerAdministrator = new Dbo.SQLServerAdministrator();
            Log.LogInformation("Detaching database {DatabaseName} (updateStatistics={UpdateStatistics})", databaseName, updateStatistics);
            sqlServerAdministrator.DetachDatabase(connectionString, databaseName, updateStatistics);
        }

        public static void DropDatabase(string connectionString, String databaseName, bool clearConnections = false)
        {
            Dbo.IDatabaseAdministrator sqlServerAdministrator = new Dbo.SQLServerAdministrator();
            Log.LogInformation("Dropping database {DatabaseName} (clearConnections={ClearConnections})", databaseName, clearConnections);
            sqlServerAdministrator.DropDatabase(connectionString, databaseName, clearConnections);
        }

        public static bool SetDatabaseOnline(string connectionString, string databaseName, int statementTimeout)
        {
            Dbo.IDatabaseAdministrator sqlServerAdministrator = new Dbo.SQLServerAdministrator();
            return sqlServerAdministrator.SetDatabaseOnline(connectionString, databaseName, statementTimeout);
        }

        public static void DisableAutoClose(string connectionString, string databaseName)
        {
            Dbo.IDatabaseAdministrator sqlServerAdministrator = new Dbo.SQLServerAdministrator();
            sqlServerAdministrator.DisableAutoClose(connectionString, databaseName);
        }

        public static void ShrinkDB(string connectionString, String databaseName, int newSizeInMB)
        {
            Dbo.IDatabaseAdministrator sqlServerAdministrator = new Dbo.SQLServerAdministrator();
            sqlServerAdministrator.ShrinkDB(connectionString, databaseName, newSizeInMB);
        }

        /// <summary>
        /// The size is passed as kilobytes in a Double, unlike ShrinkDB, which takes whole
        /// megabytes; no conversion happens here.
        /// </summary>
        public static void AlterSize(string connectionString, String databaseName, Double newSizeinKB)
        {
            Dbo.IDatabaseAdministrator sqlServerAdministrator = new Dbo.SQLServerAdministrator();
            sqlServerAdministrator.AlterSize(connectionString, databaseName, newSizeinKB);
        }
        public static void KillAllProcessesOnDatabase(string connectionString, string databaseName)
        {
            Dbo.IDatabaseAdministrator sqlServerAdministrator = new Dbo.SQLServerAdministrator();
            Log.LogInformation("Killing all processes on database {DatabaseName}", databaseName);
            sqlServerAdministrator.KillAllProcessesOnDatabase(connectionString, databaseName);
        }
    }
}
