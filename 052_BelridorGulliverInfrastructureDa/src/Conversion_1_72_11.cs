/*
 * Upgrades a project database by a single version with one step. The embedded Synchronization.sql
 * for this version runs with the caller's conversion information, and once it returns the step is
 * reported to DatabaseVersionManager. If the script throws, the exception leaves the method and no
 * step is reported.
 */
using System;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_72_11
    {
        /// <summary>
        /// Resource prefix for this version's project update scripts.
        /// </summary>
        internal const String projectResourcePathPrefix_ConvertTo1_72_11 =
            "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_72_11.ProjectUpdateScripts.";

        /// <summary>
        /// One step, matching the one completion call.
        /// </summary>
        internal const Int32 projectStepCount = 1;

        internal static void PerformProjectConversion1_72_10To1_72_11(IDBConversionInformation sqlConversionInformation)
        {
            // The resource name is a string literal and is not checked at compile time.
            ConversionUtilities.ExecuteResourceAsScript(
                sqlConversionInformation,
                "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_72_11.ProjectUpdateScripts.Synchronization.sql");
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }
}
