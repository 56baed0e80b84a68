/*
 * Moves a project database forward one version in a single step. It runs one embedded SQL script
 * with the supplied conversion information, and only after that does it report the step as
 * finished. The full resource name is written out as a string, so nothing checks it at compile
 * time.
 */
using System;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_71_65
    {

        /// <summary>
        /// Resource-name prefix shared by this upgrade's scripts; the name passed below begins with
        /// it.
        /// </summary>
        internal const String projectResourcePathPrefix_ConvertTo1_71_65 =
            "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_71_65.ProjectUpdateScripts.";

        /// <summary>
        /// Kept equal to the number of completion reports the method makes, which is one.
        /// </summary>
        internal const Int32 projectStepCount = 1;

        internal static void PerformProjectConversion1_71_64To1_71_65(IDBConversionInformation sqlConversionInformation)
        {
            ConversionUtilities.ExecuteResourceAsScript(
                sqlConversionInformation,
                "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_71_65.ProjectUpdateScripts.Synchronization.sql");
            // Reached only when the script call returns, so a script that throws leaves this step
            // unreported.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }
}
