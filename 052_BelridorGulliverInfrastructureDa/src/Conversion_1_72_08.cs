/*
 * Runs the single embedded Synchronization.sql for this version against the project database, then
 * reports one conversion step as done. The method reads no configuration, passes no parameters and
 * returns nothing, so the whole effect of the upgrade is in the script.
 */
using System;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_72_08
    {
        /// <summary>
        /// Start of every project script resource name for this upgrade.
        /// </summary>
        internal const String projectResourcePathPrefix_ConvertTo1_72_08 =
            "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_72_08.ProjectUpdateScripts.";

        /// <summary>
        /// Must match the one OnConversionStepCompletedInternal call below.
        /// </summary>
        internal const Int32 projectStepCount = 1;

        internal static void PerformProjectConversion1_72_07To1_72_08(IDBConversionInformation sqlConversionInformation)
        {
            // The name must match the embedded resource exactly, including prefix, folder and file
            // name.
            ConversionUtilities.ExecuteResourceAsScript(
                sqlConversionInformation,
                "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_72_08.ProjectUpdateScripts.Synchronization.sql");
            // Not reached when the script throws.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }
}
