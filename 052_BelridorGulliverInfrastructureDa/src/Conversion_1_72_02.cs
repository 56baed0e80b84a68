/*
 * Upgrades a project database one version by running a single embedded script and then reporting
 * the step as finished. The script is SmartLampUpdate.sql rather than the Synchronization.sql used
 * by the neighbouring upgrades. The call passes no parameter list, so the script gets only the
 * conversion information.
 */
using System;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_72_02
    {

        /// <summary>
        /// Prefix of this version's embedded project scripts; the SmartLampUpdate.sql name below
        /// extends it.
        /// </summary>
        internal const String projectResourcePathPrefix_ConvertTo1_72_02 =
            "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_72_02.ProjectUpdateScripts.";

        /// <summary>
        /// Matches the single completion report below.
        /// </summary>
        internal const Int32 projectStepCount = 1;

        internal static void PerformProjectConversion1_72_01To1_72_02(IDBConversionInformation sqlConversionInformation)
        {
            ConversionUtilities.ExecuteResourceAsScript(
                sqlConversionInformation,
                "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_72_02.ProjectUpdateScripts.SmartLampUpdate.sql");
            // Follows the script call, so a throw there skips this report.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }
}
