/*
 * Brings a project database up one version by running one embedded SQL script and then reporting
 * one finished step. The script is this version's Synchronization.sql, selected by its full
 * resource name. This code reads and writes no other state.
 */
using System;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_72_10
    {
        /// <summary>
        /// Prefix of the embedded resource names for this upgrade's project scripts.
        /// </summary>
        internal const String projectResourcePathPrefix_ConvertTo1_72_10 =
            "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_72_10.ProjectUpdateScripts.";

        /// <summary>
        /// Kept at one to match the single report below.
        /// </summary>
        internal const Int32 projectStepCount = 1;

        internal static void PerformProjectConversion1_72_09To1_72_10(IDBConversionInformation sqlConversionInformation)
        {
            // Only the conversion information is passed; the script gets no named parameters.
            ConversionUtilities.ExecuteResourceAsScript(
                sqlConversionInformation,
                "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_72_10.ProjectUpdateScripts.Synchronization.sql");
            // Runs only once the script call has returned.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }
}
