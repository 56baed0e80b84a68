/*
 * Moves a project database from 1.78.17 to 1.78.18 by running two embedded scripts, PowerOnState
 * and then EmitterController. The two scripts are treated as one step, with a single progress
 * report after both.
 */
using System;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_78_18
    {
        /// <summary>
        /// The trailing dot lets "PowerOnState.sql" or "EmitterController.sql" be appended
        /// directly.
        /// </summary>
        internal const String projectResourcePathPrefix_ConvertTo1_78_18 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_78_18.ProjectUpdateScripts.";
        /// <summary>
        /// One, although two scripts run, because only one completion report is made.
        /// </summary>
        internal const int projectStepCount = 1;

        internal static void PerformProjectConversion1_78_17To1_78_18(IDBConversionInformation sqlConversionInformation)
        {
            // The resource file names must be lexicographically increasing in order;
            // this code doesn't sort them; it just executes them in the order given.
            // All project conversions must start from a snapshot file.

            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_78_18 + "PowerOnState.sql");
            // Runs right after PowerOnState.sql with no report between them, so a failure in
            // either script leaves the single step unreported.
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_78_18 + "EmitterController.sql");
            // 1 of 1 completed
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }
}
