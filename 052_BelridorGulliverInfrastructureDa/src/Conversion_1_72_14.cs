/*
 * A one-step project database upgrade that executes the embedded Synchronization.sql for this
 * version and reports the step once the call returns. The report and the step count of one must
 * stay paired, so adding or removing a script means changing both.
 */
using System;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_72_14
    {
        /// <summary>
        /// Dotted prefix of the embedded scripts for this version.
        /// </summary>
        internal const String projectResourcePathPrefix_ConvertTo1_72_14 =
            "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_72_14.ProjectUpdateScripts.";

        /// <summary>
        /// One, for the single report.
        /// </summary>
        internal const Int32 projectStepCount = 1;

        internal static void PerformProjectConversion1_72_13To1_72_14(IDBConversionInformation sqlConversionInformation)
        {
            // Must name the embedded resource exactly, including the .sql file name.
            ConversionUtilities.ExecuteResourceAsScript(
                 sqlConversionInformation,
                 "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_72_14.ProjectUpdateScripts.Synchronization.sql");
            // Skipped when the script call throws.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }
}
