/*
 * Upgrades a project database one version in three ordered steps, each an embedded script followed
 * by a completion report: ColorSwatchTemplate.sql, then OblaniaLightLevel.sql, then
 * AssignmentCommandParameter.sql. None of the scripts receives parameters. Because each report
 * follows its script, the reports made before any throw match the scripts that finished.
 */
using System;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_72_12
    {
        internal const String projectResourcePathPrefix_ConvertTo1_72_12 =
            "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_72_12.ProjectUpdateScripts.";

        /// <summary>
        /// Three, matching the three completion reports below; adding a script means raising this.
        /// </summary>
        internal const Int32 projectStepCount = 3;

        internal static void PerformProjectConversion1_72_11To1_72_12(IDBConversionInformation sqlConversionInformation)
        {
            ConversionUtilities.ExecuteResourceAsScript(
                sqlConversionInformation,
                "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_72_12.ProjectUpdateScripts.ColorSwatchTemplate.sql");
            // Reported before OblaniaLightLevel.sql starts, so it counts only the colour swatch
            // script.
            DatabaseVersionManager.OnConversionStepCompletedInternal();

            ConversionUtilities.ExecuteResourceAsScript(
                sqlConversionInformation,
                "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_72_12.ProjectUpdateScripts.OblaniaLightLevel.sql");
            // Second report; the assignment parameter script has not run yet.
            DatabaseVersionManager.OnConversionStepCompletedInternal();

            // Synchronization of assignment command parameter
            ConversionUtilities.ExecuteResourceAsScript(
                sqlConversionInformation,
                "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_72_12.ProjectUpdateScripts.AssignmentCommandParameter.sql");
            // Third report, reached only after all three scripts have returned.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }
}
