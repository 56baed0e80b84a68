/*
 * One-step upgrade of a project database to this version. The embedded Synchronization.sql stored
 * under this version's ProjectUpdateScripts folder is executed, and DatabaseVersionManager is then
 * told the step has finished. A throw from the script propagates out, and the step is not
 * reported.
 */
using System;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_72_20
    {
        /// <summary>
        /// Prefix of this version's project script resource names.
        /// </summary>
        internal const String projectResourcePathPrefix_ConvertTo1_72_20 =
            "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_72_20.ProjectUpdateScripts.";

        /// <summary>
        /// One step, reported once below.
        /// </summary>
        internal const Int32 projectStepCount = 1;

        internal static void PerformProjectConversion1_72_19To1_72_20(IDBConversionInformation sqlConversionInformation)
        {
            // Named in full as a string literal, so a renamed file must be updated here by hand.
            ConversionUtilities.ExecuteResourceAsScript(
                 sqlConversionInformation,
                 "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_72_20.ProjectUpdateScripts.Synchronization.sql");
            // The single report for this upgrade.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }
}
