/*
 * Moves a project database from 1.78.13 to 1.78.14 by running two embedded scripts,
 * Synchronization and then Synchronization2. A step is reported to DatabaseVersionManager after
 * each one.
 */
using System;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_78_14
    {
        /// <summary>
        /// The trailing dot lets script names be appended directly, for example giving
        /// "...UpgradeTo_1_78_14.ProjectUpdateScripts.Synchronization2.sql".
        /// </summary>
        internal const String projectResourcePathPrefix_ConvertTo1_78_14 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_78_14.ProjectUpdateScripts.";
        /// <summary>
        /// Two, one for each completion report in the method below.
        /// </summary>
        internal const int projectStepCount = 2;

        /// <summary>
        /// Both scripts get the same conversion context, and each report follows its own script.
        /// </summary>
        internal static void PerformProjectConversion1_78_13To1_78_14(IDBConversionInformation sqlConversionInformation)
        {
            // The resource file names must be lexicographically increasing in order;
            // this code doesn't sort them; it just executes them in the order given.
            // All project conversions must start from a snapshot file.

            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_78_14 + "Synchronization.sql");
            // 1 of 2 completed
            DatabaseVersionManager.OnConversionStepCompletedInternal();

            // Runs only after the first step has been reported, so it sees the database as
            // Synchronization.sql left it.
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_78_14 + "Synchronization2.sql");
            // 2 of 2 completed
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }
}
