/*
 * Moves a project database from 1.78.16 to 1.78.17 by running its embedded Synchronization script
 * and then reporting one completed step.
 */
using System;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_78_17
    {
        /// <summary>
        /// Ends with a dot, so appending "Synchronization.sql" yields the full resource name for
        /// this version's script.
        /// </summary>
        internal const String projectResourcePathPrefix_ConvertTo1_78_17 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_78_17.ProjectUpdateScripts.";
        /// <summary>
        /// One, equal to the completion reports made below; keep the two in step.
        /// </summary>
        internal const int projectStepCount = 1;

        /// <summary>
        /// The script runs first and the progress report follows, so a failing script leaves
        /// progress unchanged.
        /// </summary>
        internal static void PerformProjectConversion1_78_16To1_78_17(IDBConversionInformation sqlConversionInformation)
        {
            // The resource file names must be lexicographically increasing in order;
            // this code doesn't sort them; it just executes them in the order given.
            // All project conversions must start from a snapshot file.

            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_78_17 + "Synchronization.sql");
            // 1 of 1 completed
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }
}
