/*
 * Moves a project database from 1.78.35 to 1.78.36. A PreSync script runs first through
 * ExecuteResourceAsScriptWithReturn. When that call returns true, a localized warning keyed by the
 * target version is queued in DatabaseVersionManager's shared ProjectConversionMessageStore. The
 * Synchronization script then runs, and the single step is reported.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_78_36
    {
        /// <summary>
        /// Ends in a dot so "PreSync.sql" or "Synchronization.sql" can be appended directly.
        /// </summary>
        internal const String projectResourcePathPrefix_ConvertTo1_78_36 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_78_36.ProjectUpdateScripts.";
        /// <summary>
        /// One: no completion report follows PreSync.sql, so only Synchronization.sql counts as a
        /// step.
        /// </summary>
        internal const int projectStepCount = 1;

        /// <summary>
        /// PreSync.sql must run before Synchronization.sql, because its result is read before the
        /// conversion changes anything.
        /// </summary>
        internal static void PerformProjectConversion1_78_35To1_78_36(IDBConversionInformation sqlConversionInformation)
        {
            // The pre sync resource file names must be lexicographically increasing in order;
            // this code doesn't sort them; it just executes them in the order given.
            // All project conversions must start from a snapshot file.

            // Store any warning messages to display.
            if (ConversionUtilities.ExecuteResourceAsScriptWithReturn(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_78_36 + "PreSync.sql"))
            {
                // PreSync Warning Conditions
                var downgradeLastAppVersion = new Dictionary<String, object>();
                // Keyed by the target version string; the dictionary is new and holds only this
                // entry, so Add cannot meet a duplicate key.
                downgradeLastAppVersion.Add("1.78.36", 
                    BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.PROJ_DB_DOWNGRADE_NEED_BACKUP));
                // Queued as a Warning before Synchronization.sql runs, so the message is already
                // stored even if that script then throws.
                DatabaseVersionManager.ProjectConversionMessageStore.AddMessages(ConversionMessageType.Warning,
                    downgradeLastAppVersion);
            }

            // New project settings v1.78.35 converts to v1.78.36.
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_78_36 + "Synchronization.sql");
            // 1 of 1 completed
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }
}
