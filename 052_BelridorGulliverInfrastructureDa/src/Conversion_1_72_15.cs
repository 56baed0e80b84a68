/*
 * Upgrades a project database one version by executing a single embedded script,
 * Synchronization.sql, through ConversionUtilities. It then signals DatabaseVersionManager that
 * one step is done. The signal is given only after the script returns, so a failing script leaves
 * the step unreported.
 */
using System;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_72_15
    {
        /// <summary>
        /// Names the embedded script folder for this upgrade.
        /// </summary>
        internal const String projectResourcePathPrefix_ConvertTo1_72_15 =
            "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_72_15.ProjectUpdateScripts.";

        /// <summary>
        /// Matches the one completion call in the method.
        /// </summary>
        internal const Int32 projectStepCount = 1;

        internal static void PerformProjectConversion1_72_14To1_72_15(IDBConversionInformation sqlConversionInformation)
        {
            // No parameter list is passed to this script.
            ConversionUtilities.ExecuteResourceAsScript(
                 sqlConversionInformation,
                 "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_72_15.ProjectUpdateScripts.Synchronization.sql");
            // The only completion report of this upgrade.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }
}
