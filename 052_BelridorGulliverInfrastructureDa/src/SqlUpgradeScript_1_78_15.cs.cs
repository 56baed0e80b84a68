/*
 * Moves a project database from 1.78.14 to 1.78.15 by running one embedded Synchronization script
 * and reporting its single completed step to DatabaseVersionManager.
 */
using System;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_78_15
    {
        /// <summary>
        /// Ends in a dot so "Synchronization.sql" can be appended to make the full resource name.
        /// </summary>
        internal const String projectResourcePathPrefix_ConvertTo1_78_15 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_78_15.ProjectUpdateScripts.";
        /// <summary>
        /// One, matching the single completion report made below.
        /// </summary>
        internal const int projectStepCount = 1;

        /// <summary>
        /// If the script call throws, the step is never reported, because the report follows it
        /// with nothing caught in between.
        /// </summary>
        internal static void PerformProjectConversion1_78_14To1_78_15(IDBConversionInformation sqlConversionInformation)
        {
            // The resource file names must be lexicographically increasing in order;
            // this code doesn't sort them; it just executes them in the order given.
            // All project conversions must start from a snapshot file.

            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_78_15 + "Synchronization.sql");
            // 1 of 1 completed
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }
}
