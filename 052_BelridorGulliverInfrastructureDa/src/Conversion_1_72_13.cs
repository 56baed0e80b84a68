/*
 * Runs this version's embedded Synchronization.sql on a project database and then reports one
 * completed conversion step. Nothing is configured or parameterised here. A change to what this
 * upgrade does belongs in the script itself, while a new script also needs a new report and a
 * higher step count.
 */
using System;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_72_13
    {
        /// <summary>
        /// Prefix shared by this upgrade's project script resource names.
        /// </summary>
        internal const String projectResourcePathPrefix_ConvertTo1_72_13 =
            "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_72_13.ProjectUpdateScripts.";

        /// <summary>
        /// Number of completion reports below: one.
        /// </summary>
        internal const Int32 projectStepCount = 1;

        internal static void PerformProjectConversion1_72_12To1_72_13(IDBConversionInformation sqlConversionInformation)
        {
            // Receives only the conversion information, with no named parameters.
            ConversionUtilities.ExecuteResourceAsScript(
                 sqlConversionInformation,
                 "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_72_13.ProjectUpdateScripts.Synchronization.sql");
            // Follows the script, so the report marks finished work.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }
}
