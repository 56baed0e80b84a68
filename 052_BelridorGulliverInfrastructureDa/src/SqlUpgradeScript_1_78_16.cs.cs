/*
 * Moves a project database from 1.78.15 to 1.78.16: one embedded Synchronization script runs, then
 * one completed step is reported to DatabaseVersionManager.
 */
using System;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_78_16
    {
        /// <summary>
        /// With "Synchronization.sql" appended, this names the resource under UpgradeTo_1_78_16;
        /// the final dot is the separator.
        /// </summary>
        internal const String projectResourcePathPrefix_ConvertTo1_78_16 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_78_16.ProjectUpdateScripts.";
        /// <summary>
        /// One, the count of completion reports in the method below.
        /// </summary>
        internal const int projectStepCount = 1;

        /// <summary>
        /// The step is reported only after the script call returns without throwing.
        /// </summary>
        internal static void PerformProjectConversion1_78_15To1_78_16(IDBConversionInformation sqlConversionInformation)
        {
            // The resource file names must be lexicographically increasing in order;
            // this code doesn't sort them; it just executes them in the order given.
            // All project conversions must start from a snapshot file.

            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_78_16 + "Synchronization.sql");
            // 1 of 1 completed
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }
}
