/*
 * Moves a project database from 1.78.24 to 1.78.25 by running one embedded Synchronization script
 * and then reporting its single completed step.
 */
using System;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_78_25
    {
        /// <summary>
        /// Dot-terminated so the "Synchronization.sql" file name can be appended to give the
        /// resource name.
        /// </summary>
        internal const String projectResourcePathPrefix_ConvertTo1_78_25 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_78_25.ProjectUpdateScripts.";
        /// <summary>
        /// One, matching the completion report in the method below.
        /// </summary>
        internal const int projectStepCount = 1;

        /// <summary>
        /// The report follows the script, so progress advances only after the script call returns.
        /// </summary>
        internal static void PerformProjectConversion1_78_24To1_78_25(IDBConversionInformation sqlConversionInformation)
        {
            // The resource file names must be lexicographically increasing in order;
            // this code doesn't sort them; it just executes them in the order given.
            // All project conversions must start from a snapshot file.

            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_78_25 + "Synchronization.sql");
            // 1 of 1 completed
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }
}
