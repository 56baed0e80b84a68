/*
 * Moves a project database from 1.78.32 to 1.78.33: the embedded Synchronization script runs, then
 * one completed step is reported.
 */
using System;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_78_33
    {
        /// <summary>
        /// Appending "Synchronization.sql" to this dot-terminated path gives the resource for this
        /// version.
        /// </summary>
        internal const String projectResourcePathPrefix_ConvertTo1_78_33 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_78_33.ProjectUpdateScripts.";
        /// <summary>
        /// One, equal to the completion report below.
        /// </summary>
        internal const int projectStepCount = 1;

        /// <summary>
        /// The step is reported only after the script call returns without throwing.
        /// </summary>
        internal static void PerformProjectConversion1_78_32To1_78_33(IDBConversionInformation sqlConversionInformation)
        {
            // The resource file names must be lexicographically increasing in order;
            // this code doesn't sort them; it just executes them in the order given.
            // All project conversions must start from a snapshot file.

            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_78_33 + "Synchronization.sql");
            // 1 of 1 completed
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }
}
