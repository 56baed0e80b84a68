/*
 * Upgrades a project database from 1.90.00 to 1.90.01. Synchronization.sql runs only when the
 * configured product type is RadiantRA3. One step is reported either way.
 */
namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    using Belridor.Gulliver.Infrastructure.Configuration;
    using Belridor.PCDesigner.DatabaseAccessServices;


    internal static class Conversion_1_90_01
    {
        #region --- Upgrade to 1.90.01 for Project ---

        internal const string projectResourcePathPrefix_ConvertTo1_90_01 = @"Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_90_01.ProjectUpdateScripts.";
        internal const int projectStepCount = 1;

        internal static void PerformProjectConversion1_90_00To1_90_01(IDBConversionInformation sqlConversionInformation)
        {
            // Any other product type skips the script entirely.
            if (GulliverConfiguration.Instance.ProductType == ProductType.RadiantRA3)
            {
                ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, $"{projectResourcePathPrefix_ConvertTo1_90_01}Synchronization.sql");
            }
            // Outside the if, so the single step in projectStepCount is reported even when the
            // script is skipped, and progress still completes.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
        #endregion
    }
}
