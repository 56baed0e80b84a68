/*
 * Moves a project database from 1.78.26 to 1.78.27 by running one embedded Synchronization script
 * and reporting its single step to DatabaseVersionManager.
 */
using System;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_78_27
    {
        /// <summary>
        /// Ends with a dot so "Synchronization.sql" can be appended as is.
        /// </summary>
        internal const String projectResourcePathPrefix_ConvertTo1_78_27 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_78_27.ProjectUpdateScripts.";
        /// <summary>
        /// One, equal to the single completion report below.
        /// </summary>
        internal const int projectStepCount = 1;

        /// <summary>
        /// The step is reported only after the script call has finished without throwing.
        /// </summary>
        internal static void PerformProjectConversion1_78_26To1_78_27(IDBConversionInformation sqlConversionInformation)
        {
            // The resource file names must be lexicographically increasing in order;
            // this code doesn't sort them; it just executes them in the order given.
            // All project conversions must start from a snapshot file.

            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_78_27 + "Synchronization.sql");
            // 1 of 1 completed
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }
}
