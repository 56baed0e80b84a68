/*
 * Runs this version's one embedded Synchronization script for every product type, then reports one
 * completed step to the version manager.
 */
using Belridor.Gulliver.Infrastructure.Configuration;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_101_03
    {
        #region constants

        internal const string projectResourcePathPrefix_ConvertTo1_101_03 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_101_03.ProjectUpdateScripts.";

        /// <summary>
        /// One step, matching the single completion report the method below makes after its script.
        /// </summary>
        internal const int projectStepCount = 1;

        #endregion constants

        internal static void PerformProjectConversion1_101_02To1_101_03(IDBConversionInformation sqlConversionInformation)
        {
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, Conversion_1_101_03.projectResourcePathPrefix_ConvertTo1_101_03 + "Synchronization.sql");
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }
}
