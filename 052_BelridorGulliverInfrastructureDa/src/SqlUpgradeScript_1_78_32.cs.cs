/*
 * Moves a project database from 1.78.31 to 1.78.32 by running one embedded Synchronization script
 * and then reporting its single completed step.
 */
using System;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_78_32
    {
        /// <summary>
        /// The final dot separates this path from the appended "Synchronization.sql" file name.
        /// </summary>
        internal const String projectResourcePathPrefix_ConvertTo1_78_32 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_78_32.ProjectUpdateScripts.";
        /// <summary>
        /// One, the count of completion reports in the method below.
        /// </summary>
        internal const int projectStepCount = 1;

        /// <summary>
        /// The script runs before the report, so an exception from it leaves the step unreported.
        /// </summary>
        internal static void PerformProjectConversion1_78_31To1_78_32(IDBConversionInformation sqlConversionInformation)
        {
            // The resource file names must be lexicographically increasing in order;
            // this code doesn't sort them; it just executes them in the order given.
            // All project conversions must start from a snapshot file.

            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_78_32 + "Synchronization.sql");
            // 1 of 1 completed
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }
}
