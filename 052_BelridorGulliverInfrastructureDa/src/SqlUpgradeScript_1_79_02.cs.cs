/*
 * Moves a project database from 1.79.01 to 1.79.02: its embedded Synchronization script runs, then
 * one completed step is reported.
 */
using System;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_79_02
    {
        /// <summary>
        /// Ends with a dot so "Synchronization.sql" can be appended to form the resource name.
        /// </summary>
        internal const String projectResourcePathPrefix_ConvertTo1_79_02 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_79_02.ProjectUpdateScripts.";
        /// <summary>
        /// One, matching the completion report in the method below.
        /// </summary>
        internal const int projectStepCount = 1;

        /// <summary>
        /// The script runs before the report, so an exception from it leaves progress unchanged.
        /// </summary>
        internal static void PerformProjectConversion1_79_01To1_79_02(IDBConversionInformation sqlConversionInformation)
        {
            // The resource file names must be lexicographically increasing in order;
            // this code doesn't sort them; it just executes them in the order given.
            // All project conversions must start from a snapshot file.

            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_79_02 + "Synchronization.sql");
            // 1 of 1 completed
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }
}
