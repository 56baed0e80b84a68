/*
 * Moves a project database from 1.78.12 to 1.78.13 by running the single embedded Synchronization
 * script and then reporting its one completed step.
 */
using System;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_78_13
    {
        /// <summary>
        /// Joined with "Synchronization.sql" to form the resource name; the trailing dot separates
        /// the folder path from the file name.
        /// </summary>
        internal const String projectResourcePathPrefix_ConvertTo1_78_13 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_78_13.ProjectUpdateScripts.";
        /// <summary>
        /// One step, matching the single completion report below.
        /// </summary>
        internal const int projectStepCount = 1;

        /// <summary>
        /// The report comes only after the script call returns, so an exception leaves the step
        /// unreported.
        /// </summary>
        internal static void PerformProjectConversion1_78_12To1_78_13(IDBConversionInformation sqlConversionInformation)
        {
            // The resource file names must be lexicographically increasing in order;
            // this code doesn't sort them; it just executes them in the order given.
            // All project conversions must start from a snapshot file.

            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_78_13 + "Synchronization.sql");
            // 1 of 1 completed must be last step count
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }
}
