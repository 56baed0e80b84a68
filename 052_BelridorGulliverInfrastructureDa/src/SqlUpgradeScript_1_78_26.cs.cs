/*
 * Moves a project database from 1.78.25 to 1.78.26: its embedded Synchronization script runs, then
 * one completed step is reported.
 */
using System;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_78_26
    {
        /// <summary>
        /// Appending "Synchronization.sql" to this dot-terminated path gives the resource for this
        /// version.
        /// </summary>
        internal const String projectResourcePathPrefix_ConvertTo1_78_26 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_78_26.ProjectUpdateScripts.";
        /// <summary>
        /// One, the number of completion reports in the method below.
        /// </summary>
        internal const int projectStepCount = 1;

        /// <summary>
        /// A script call that throws ends the method before its step is reported.
        /// </summary>
        internal static void PerformProjectConversion1_78_25To1_78_26(IDBConversionInformation sqlConversionInformation)
        {
            // The resource file names must be lexicographically increasing in order;
            // this code doesn't sort them; it just executes them in the order given.
            // All project conversions must start from a snapshot file.

            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_78_26 + "Synchronization.sql");
            // 1 of 1 completed
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }
}
