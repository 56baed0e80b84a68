/*
 * Runs at startup to find corrupted LocalDB instances and repair them, and ends the process when
 * repair cannot go ahead. CheckAndFixLocalDBCorruption picks the instance name, with a
 * troubleshooting override winning over configuration, and hands it to DatabaseRepairer. It then
 * asks DatabaseHealthChecker for corrupted instances and, if there are any, repairs them and
 * checks again. If another copy of the application is running, or corruption remains after repair,
 * it shows a localized error, shuts logging down and kills its own process. So the method returns
 * only when nothing was corrupted or the repair worked, and only a successful repair sends a
 * timing event.
 */
using Belridor.Gulliver.CoreInfrastructure.Configuration;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace Belridor.Gulliver.QuantumResi
{
    /// <summary>
    /// Database Repair manager to check and fix local db corruption.
    /// </summary>
    [BelridorLogging]

    internal class DatabaseRepairManager
    {
        /// <summary>
        /// Lock used only while the singleton is first created.
        /// </summary>
        private static readonly object objectLock = new object();

        private static DatabaseRepairManager instance;

        /// <summary>
        /// Gets database repair manager instance
        /// </summary>
        internal static DatabaseRepairManager Instance
        {
            get
            {
                // The unlocked check avoids taking the lock once the instance exists; the second
                // check inside the lock stops two threads that both saw null from each creating
                // one.
                if (instance == null)
                {
                    lock (objectLock)
                    {
                        if (instance == null)
                        {
                            instance = new DatabaseRepairManager();
                        }
                    }
                }
                return instance;
            }
        }

        /// <summary>
        /// Check and Fix local db corruption.
        /// </summary>
        internal static void CheckAndFixLocalDBCorruption()
        {
            // Start time for the duration reported after a successful repair; it covers the scan,
            // the repair and the recheck.
            DateTime methodEntryTime = DateTime.Now;
            var configuration = AppConfiguration.Configuration();
            string localDBInstanceName = configuration["SQLLocalDBInstanceName"];
            // A non-whitespace troubleshooting name overrides the configured
            // SQLLocalDBInstanceName.
            if (!string.IsNullOrWhiteSpace(GulliverCoreConfiguration.Instance.LocalDbInstanceNameForTroubleshooting))
            {
                localDBInstanceName = GulliverCoreConfiguration.Instance.LocalDbInstanceNameForTroubleshooting;
            }

            if (!string.IsNullOrEmpty(localDBInstanceName))
            {
                DatabaseRepairer.CreateInstance(localDBInstanceName);
            }
            Log.LogInformation("Checking local db connection started.");
            // The first scan passes true for needToCheckLocalDbCorruption, while the
            // verification after repair passes false.
            var corruptInstances = DatabaseHealthChecker.GetAllCorruptedInstances(true);

            if (corruptInstances.Any())
            {
                Log.LogInformation("Checking local db connection completed and found local db corruption for instances {CorruptedInstances}", string.Join(",", corruptInstances));
                Log.LogInformation("Repairing database by recreating local db ");
                if (!CommunicationUtilities.IsFirstInstanceOfApplication)
                {
                    // Other instance of the application is running and repairing local db will fail when localdb is held by other instance of the application.
                    Log.LogInformation("Not Repairing because other instance of application is running.");
                    MessageDialogService messageDialogService = new MessageDialogService();
                    messageDialogService.ShowError(VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.IDS_MainWindow_Missing_CheckSpace), false);
                    // Logging is shut down first because Kill ends the process at once, without
                    // running normal shutdown code.
                    BelridorLogging.ShutdownLogging();
                    Process.GetCurrentProcess().Kill();
                }
                DatabaseRepairer.RepairInstances(corruptInstances);
                Log.LogInformation("Repairing database completed ");
                // Any instance still corrupted after repair is treated as fatal and ends the
                // process the same way.
                if (DatabaseHealthChecker.GetAllCorruptedInstances(needToCheckLocalDbCorruption: false).Any())
                {
                    Log.LogInformation("Repairing Failed.");
                    MessageDialogService messageDialogService = new MessageDialogService();
                    messageDialogService.ShowError(VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.IDS_Html_NoDatabaseModelConnection), false);
                    BelridorLogging.ShutdownLogging();
                    Process.GetCurrentProcess().Kill();
                }
                Log.LogInformation("Successfully repaired the database.");

                // Reached only after a successful repair, so a clean startup sends no event.
                LogLocalDBCorruptionToAppCenter((DateTime.Now - methodEntryTime).TotalMilliseconds);
            }

            Log.LogInformation("Checking local db connection completed and not found any database corruption.");
        }

        /// <summary>
        /// Logs the local DB corruption to app center.
        /// </summary>
        /// <param name="timeTakenInMs">The time taken in ms.</param>
        private static void LogLocalDBCorruptionToAppCenter(double timeTakenInMs)
        {
            // The elapsed milliseconds are sent as the range string from ConvertTimeIntoTimeRange
            // rather than as the raw number.
            DaldeVoUtilities.LogAppCenterEvent(
                "Check And Repair Local DB",
                new Dictionary<string, string>
                {
                    { "Time Taken", timeTakenInMs.ConvertTimeIntoTimeRange() }
                });
        }

        private static ILogger<DatabaseRepairManager> Log => BelridorLogging<DatabaseRepairManager>.Log;
    }
}
