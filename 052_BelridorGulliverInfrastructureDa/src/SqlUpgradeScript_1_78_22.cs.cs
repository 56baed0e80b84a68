/*
 * Moves a project database from 1.78.21 to 1.78.22: its embedded Synchronization script runs, then
 * one completed step is reported.
 */
using System;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_78_22
    {
        /// <summary>
        /// The trailing dot joins this path to the "Synchronization.sql" file name to give the full
        /// resource name.
        /// </summary>
        internal const String projectResourcePathPrefix_ConvertTo1_78_22 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_78_22.ProjectUpdateScripts.";
        /// <summary>
        /// One, matching the completion report in the method below.
        /// </summary>
        internal const int projectStepCount = 1;

        /// <summary>
        /// The script runs before the report, so an exception from it leaves the step unreported.
        /// </summary>
        internal static void PerformProjectConversion1_78_21To1_78_22(IDBConversionInformation sqlConversionInformation)
        {
            // The resource file names must be lexicographically increasing in order;
            // this code doesn't sort them; it just executes them in the order given.
            // All project conversions must start from a snapshot file.

            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_78_22 + "Synchronization.sql");
            // 1 of 1 completed
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }
}
