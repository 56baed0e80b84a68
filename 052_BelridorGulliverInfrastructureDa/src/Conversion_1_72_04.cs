/*
 * Upgrades a project database one version in two ordered steps. EnclosureUpdate.sql runs first,
 * then EnclosureDeviceUpdate.sql, and each is followed by its own completion report. Because the
 * calls are sequential, a throw from the first script means the second never runs and no step is
 * reported.
 */
using System;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_72_04
    {

        /// <summary>
        /// Both script names below start with this prefix.
        /// </summary>
        internal const String projectResourcePathPrefix_ConvertTo1_72_04 =
            "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_72_04.ProjectUpdateScripts.";

        /// <summary>
        /// Two, one for each completion report in the method.
        /// </summary>
        internal const Int32 projectStepCount = 2;

        internal static void PerformProjectConversion1_72_03To1_72_04(IDBConversionInformation sqlConversionInformation)
        {
            ConversionUtilities.ExecuteResourceAsScript(
                sqlConversionInformation,
                "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_72_04.ProjectUpdateScripts.EnclosureUpdate.sql");
            // Reports the first step before the device script starts.
            DatabaseVersionManager.OnConversionStepCompletedInternal();

            // Runs second, after the enclosure script has finished.
            ConversionUtilities.ExecuteResourceAsScript(
                sqlConversionInformation,
                "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_72_04.ProjectUpdateScripts.EnclosureDeviceUpdate.sql");
            // Second and last report, bringing the total to the declared two.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }
}
