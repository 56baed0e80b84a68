/*
 * Moves a project database from 1.78.28 to 1.78.29 by running two embedded scripts, ControlStation
 * and then ControlStationDevice. A step is reported to DatabaseVersionManager after each one.
 */
using System;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_78_29
    {
        /// <summary>
        /// The trailing dot lets "ControlStation.sql" or "ControlStationDevice.sql" be appended
        /// directly.
        /// </summary>
        internal const String projectResourcePathPrefix_ConvertTo1_78_29 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_78_29.ProjectUpdateScripts.";
        /// <summary>
        /// Two, one for each completion report in the method below.
        /// </summary>
        internal const int projectStepCount = 2;

        /// <summary>
        /// Both scripts share the conversion context, and each report follows its own script.
        /// </summary>
        internal static void PerformProjectConversion1_78_28To1_78_29(IDBConversionInformation sqlConversionInformation)
        {
            // The resource file names must be lexicographically increasing in order;
            // this code doesn't sort them; it just executes them in the order given.
            // All project conversions must start from a snapshot file.

            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_78_29 + "ControlStation.sql");
            // 1 of 2 completed
            DatabaseVersionManager.OnConversionStepCompletedInternal();

            // Runs only after ControlStation.sql has finished and its step has been reported, so
            // it sees the database as that script left it.
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_78_29 + "ControlStationDevice.sql");
            // 2 of 2 completed
            DatabaseVersionManager.OnConversionStepCompletedInternal();


        }
    }
}
