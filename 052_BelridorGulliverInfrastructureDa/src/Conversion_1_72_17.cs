/*
 * Carries a project database up one version in one step. The Synchronization.sql embedded for this
 * version runs with the supplied conversion information, and DatabaseVersionManager then records
 * the completed step. No configuration values feed into this upgrade.
 */
using System;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_72_17
    {
        /// <summary>
        /// Resource prefix for this version's ProjectUpdateScripts folder.
        /// </summary>
        internal const String projectResourcePathPrefix_ConvertTo1_72_17 =
            "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_72_17.ProjectUpdateScripts.";

        /// <summary>
        /// Equals the number of completion reports, one.
        /// </summary>
        internal const Int32 projectStepCount = 1;

        internal static void PerformProjectConversion1_72_16To1_72_17(IDBConversionInformation sqlConversionInformation)
        {
            // The string must match the embedded resource name exactly; it is not checked when
            // compiling.
            ConversionUtilities.ExecuteResourceAsScript(
                 sqlConversionInformation,
                 "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_72_17.ProjectUpdateScripts.Synchronization.sql");
            // Reached only after the script returns normally.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }
}
