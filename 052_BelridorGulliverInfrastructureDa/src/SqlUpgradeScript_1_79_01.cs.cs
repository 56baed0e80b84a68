/*
 * Moves a project database from 1.79.00 to 1.79.01 by running one embedded Synchronization script
 * and reporting its single completed step to DatabaseVersionManager.
 */
using System;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_79_01
    {
        /// <summary>
        /// Appending "Synchronization.sql" to this dot-terminated prefix gives the resource name
        /// under UpgradeTo_1_79_01.
        /// </summary>
        internal const String projectResourcePathPrefix_ConvertTo1_79_01 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_79_01.ProjectUpdateScripts.";
        /// <summary>
        /// One, equal to the single completion report below.
        /// </summary>
        internal const int projectStepCount = 1;

        /// <summary>
        /// The step is reported only after the script call has returned without throwing.
        /// </summary>
        internal static void PerformProjectConversion1_79_00To1_79_01(IDBConversionInformation sqlConversionInformation)
        {
            // The resource file names must be lexicographically increasing in order;
            // this code doesn't sort them; it just executes them in the order given.
            // All project conversions must start from a snapshot file.

            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_79_01 + "Synchronization.sql");
            // 1 of 1 completed
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }
}
