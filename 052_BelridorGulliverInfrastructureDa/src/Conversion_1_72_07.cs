/*
 * Upgrades a project database by one version through one script and one progress report. The
 * Synchronization.sql embedded under this version's ProjectUpdateScripts folder runs with the
 * supplied conversion information. After it returns, DatabaseVersionManager records the step.
 */
using System;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_72_07
    {
        /// <summary>
        /// Prefix for this version's embedded project scripts, in the same dotted form as the full
        /// name below.
        /// </summary>
        internal const String projectResourcePathPrefix_ConvertTo1_72_07 =
            "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_72_07.ProjectUpdateScripts.";

        /// <summary>
        /// One, because the method reports exactly one completed step.
        /// </summary>
        internal const Int32 projectStepCount = 1;

        internal static void PerformProjectConversion1_72_06To1_72_07(IDBConversionInformation sqlConversionInformation)
        {
            ConversionUtilities.ExecuteResourceAsScript(
                sqlConversionInformation,
                "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_72_07.ProjectUpdateScripts.Synchronization.sql");
            // Comes after the script, so a report always means the script finished.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }
}
