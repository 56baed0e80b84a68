/*
 * Upgrades a project database from 1_78_08 to 1_78_09 by running two embedded scripts in a fixed
 * order, EmitterController and then SmartLamp, and then reporting one finished step. Both scripts
 * together count as the single step the step count declares.
 */
using System;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    /// <summary>
    /// Represents the conversion for 1_78_09 package.
    /// </summary>
    internal static class Conversion_1_78_09
    {
        /// <summary>
        /// Project resource path prefix for 1_78_09 package.
        /// </summary>
        internal const String projectResourcePathPrefix_ConvertTo1_78_09 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_78_09.ProjectUpdateScripts.";
        /// <summary>
        /// Project step count for 1_78_09 package.
        /// </summary>
        internal const Int32 projectStepCount = 1;

        /// <summary>
        /// Performs the project conversion from 1_78_08 to 1_78_09 version.
        /// </summary>
        /// <param name="sqlConversionInformation">An object of type IDBConversionInformation that represents the conversion information.</param>
        internal static void PerformProjectConversion1_78_08To1_78_09(IDBConversionInformation sqlConversionInformation)
        {
            // Runs first, and the SmartLamp script starts only after this call returns. An
            // exception here stops both the second script and the report.
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_78_09.ProjectUpdateScripts.EmitterController.sql");
            // Second script, run only after the first has completed.
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_78_09.ProjectUpdateScripts.SmartLamp.sql");
            // Reported once although two scripts ran, matching projectStepCount of 1.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }
}
