/*
 * Moves a project database from 1.78.34 to 1.78.35: its embedded Synchronization script runs, then
 * one completed step is reported.
 */
using System;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_78_35
    {
        /// <summary>
        /// The trailing dot joins this path to "Synchronization.sql" to give the resource name.
        /// </summary>
        internal const String projectResourcePathPrefix_ConvertTo1_78_35 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_78_35.ProjectUpdateScripts.";
        /// <summary>
        /// One, the number of completion reports in the method below.
        /// </summary>
        internal const int projectStepCount = 1;

        /// <summary>
        /// The report follows the script, so progress advances only after the script call returns.
        /// </summary>
        internal static void PerformProjectConversion1_78_34To1_78_35(IDBConversionInformation sqlConversionInformation)
        {
            // The resource file names must be lexicographically increasing in order;
            // this code doesn't sort them; it just executes them in the order given.
            // All project conversions must start from a snapshot file.

            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_78_35 + "Synchronization.sql");
            // 1 of 1 completed
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }
}
