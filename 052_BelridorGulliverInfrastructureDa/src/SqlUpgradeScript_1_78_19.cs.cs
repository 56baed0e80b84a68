/*
 * Moves a project database from 1.78.18 to 1.78.19 by running one embedded Synchronization script
 * and reporting its single completed step to DatabaseVersionManager.
 */
using System;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_78_19
    {
        /// <summary>
        /// The final dot separates this path from the appended "Synchronization.sql" file name.
        /// </summary>
        internal const String projectResourcePathPrefix_ConvertTo1_78_19 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_78_19.ProjectUpdateScripts.";
        /// <summary>
        /// One, matching the single completion report below.
        /// </summary>
        internal const int projectStepCount = 1;

        /// <summary>
        /// The report follows the script call, so the step counts only once that call has returned.
        /// </summary>
        internal static void PerformProjectConversion1_78_18To1_78_19(IDBConversionInformation sqlConversionInformation)
        {
            // The resource file names must be lexicographically increasing in order;
            // this code doesn't sort them; it just executes them in the order given.
            // All project conversions must start from a snapshot file.

            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_78_19 + "Synchronization.sql");
            // 1 of 1 completed
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }
}
