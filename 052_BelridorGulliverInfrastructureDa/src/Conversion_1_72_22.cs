/*
 * Moves a project database up one version by running this version's embedded Synchronization.sql
 * from the ProjectUpdateScripts folder. It then reports one completed step to
 * DatabaseVersionManager. The method takes only the conversion information, reads no configuration
 * and returns nothing.
 */
using System;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_72_22
    {
        /// <summary>
        /// Prefix of the embedded project script names for this upgrade.
        /// </summary>
        internal const String projectResourcePathPrefix_ConvertTo1_72_22 =
            "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_72_22.ProjectUpdateScripts.";

        /// <summary>
        /// Must equal the number of completion reports, here one.
        /// </summary>
        internal const Int32 projectStepCount = 1;

        internal static void PerformProjectConversion1_72_21To1_72_22(IDBConversionInformation sqlConversionInformation)
        {
            // Passed no named parameters.
            ConversionUtilities.ExecuteResourceAsScript(
                 sqlConversionInformation,
                 "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_72_22.ProjectUpdateScripts.Synchronization.sql");
            // Follows the script, so a report means the script returned.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }
}
