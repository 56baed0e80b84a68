/*
 * Moves a project database from 1.78.23 to 1.78.24: the embedded Synchronization script runs, then
 * one step is reported to DatabaseVersionManager.
 */
using System;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_78_24
    {
        /// <summary>
        /// The final dot lets "Synchronization.sql" be appended directly to form the resource name.
        /// </summary>
        internal const String projectResourcePathPrefix_ConvertTo1_78_24 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_78_24.ProjectUpdateScripts.";
        /// <summary>
        /// One, equal to the single completion report below.
        /// </summary>
        internal const int projectStepCount = 1;

        /// <summary>
        /// Nothing is caught, so if the script throws, no progress is reported.
        /// </summary>
        internal static void PerformProjectConversion1_78_23To1_78_24(IDBConversionInformation sqlConversionInformation)
        {
            // The resource file names must be lexicographically increasing in order;
            // this code doesn't sort them; it just executes them in the order given.
            // All project conversions must start from a snapshot file.

            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_78_24 + "Synchronization.sql");
            // 1 of 1 completed
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }
}
