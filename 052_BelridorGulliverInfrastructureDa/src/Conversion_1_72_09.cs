/*
 * One-step upgrade of a project database: this version's embedded Synchronization.sql is executed
 * through ConversionUtilities, and DatabaseVersionManager is then notified that the step finished.
 * The only order that matters is that the report follows the script, so a report never comes
 * before the work it stands for.
 */
using System;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_72_09
    {
        /// <summary>
        /// Dotted prefix naming the folder that holds this version's project scripts.
        /// </summary>
        internal const String projectResourcePathPrefix_ConvertTo1_72_09 =
            "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_72_09.ProjectUpdateScripts.";

        /// <summary>
        /// Count of completion reports the method makes, here one.
        /// </summary>
        internal const Int32 projectStepCount = 1;

        internal static void PerformProjectConversion1_72_08To1_72_09(IDBConversionInformation sqlConversionInformation)
        {
            // Called without a parameter list, unlike upgrades that pass configured values.
            ConversionUtilities.ExecuteResourceAsScript(
                sqlConversionInformation,
                "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_72_09.ProjectUpdateScripts.Synchronization.sql");
            // One report for the one script.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }
}
