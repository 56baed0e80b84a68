/*
 * Moves a project database from 1.78.29 to 1.78.30 by running one embedded Synchronization script
 * and reporting its single completed step.
 */
using System;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_78_30
    {
        /// <summary>
        /// Appending "Synchronization.sql" to this dot-terminated prefix gives the resource name.
        /// </summary>
        internal const String projectResourcePathPrefix_ConvertTo1_78_30 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_78_30.ProjectUpdateScripts.";
        /// <summary>
        /// One, equal to the completion report below.
        /// </summary>
        internal const int projectStepCount = 1;

        /// <summary>
        /// If the script call throws, the method exits before the step is reported.
        /// </summary>
        internal static void PerformProjectConversion1_78_29To1_78_30(IDBConversionInformation sqlConversionInformation)
        {
            // The resource file names must be lexicographically increasing in order;
            // this code doesn't sort them; it just executes them in the order given.
            // All project conversions must start from a snapshot file.

            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_78_30 + "Synchronization.sql");
            // 1 of 1 completed
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }
}
