/*
 * Applies three embedded scripts for scenes, scene templates and engraving positions, in that
 * order. Each is followed by one step-completion report, so progress advances three times.
 */
using Belridor.Gulliver.Infrastructure.Configuration;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_101_07
    {
        #region constants

        internal const string projectResourcePathPrefix_ConvertTo1_101_07 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_101_07.ProjectUpdateScripts.";

        /// <summary>
        /// Three, one for each script-and-report pair in the method below.
        /// </summary>
        internal const int projectStepCount = 3;

        #endregion constants

        /// <summary>
        /// Scene.sql runs before SceneTemplate.sql, and both run before EngravingPosition.sql. Each
        /// later script therefore sees the schema as the earlier ones left it. A throw stops the
        /// sequence before any later script or report.
        /// </summary>
        internal static void PerformProjectConversion1_101_06To1_101_07(IDBConversionInformation sqlConversionInformation)
        {
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, Conversion_1_101_07.projectResourcePathPrefix_ConvertTo1_101_07 + "Scene.sql");
            DatabaseVersionManager.OnConversionStepCompletedInternal();
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, Conversion_1_101_07.projectResourcePathPrefix_ConvertTo1_101_07 + "SceneTemplate.sql");
            DatabaseVersionManager.OnConversionStepCompletedInternal();
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, Conversion_1_101_07.projectResourcePathPrefix_ConvertTo1_101_07 + "EngravingPosition.sql");
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }
}
