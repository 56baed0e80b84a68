/*
 * Starts from 1.64.00 rather than from a 1.63 version, upgrading the project to 1.64.01 by running
 * one embedded script and reporting one completed step.
 */

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    /// <summary>
    /// Database 1.64.01
    /// Adding new lines parameters for Belridor EffectNet Bridge and Sunrise Platinum
    /// </summary>
    internal static class Conversion_1_64_01
    {
        internal const string projectResourcePathPrefix_ConvertTo1_64_01 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_64_01.ProjectUpdateScripts.";

        /// <summary>
        /// Equals the single completion report made by the method below.
        /// </summary>
        internal const int projectStepCount = 1;

        internal static void PerformProjectConversion1_64_00To1_64_01(IDBConversionInformation sqlConversionInformation)
        {
            // The script name is the UpgradeTo_1_64_01 prefix plus Synchronization.sql.
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, Conversion_1_64_01.projectResourcePathPrefix_ConvertTo1_64_01 + "Synchronization.sql");
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }
}
