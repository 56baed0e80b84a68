/*
 * Moves a project database from 1.78.22 to 1.78.23 by running one embedded Synchronization script
 * and reporting its single completed step.
 */
using System;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_78_23
    {
        /// <summary>
        /// Appending "Synchronization.sql" to this prefix, which ends in a dot, gives the resource
        /// name.
        /// </summary>
        internal const String projectResourcePathPrefix_ConvertTo1_78_23 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_78_23.ProjectUpdateScripts.";
        /// <summary>
        /// One, the count of completion reports made below.
        /// </summary>
        internal const int projectStepCount = 1;

        /// <summary>
        /// The step is reported only once the script call returns without throwing.
        /// </summary>
        internal static void PerformProjectConversion1_78_22To1_78_23(IDBConversionInformation sqlConversionInformation)
        {
            // The resource file names must be lexicographically increasing in order;
            // this code doesn't sort them; it just executes them in the order given.
            // All project conversions must start from a snapshot file.

            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_78_23 + "Synchronization.sql");
            // 1 of 1 completed
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }
}
