/*
 * Executes the embedded Synchronization.sql for the 1.64.08 to 1.64.09 project upgrade and then
 * reports a single completed step.
 */

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    /// <summary>
    /// Database 1.64.09
    /// Adding CCO Relay Control and LumShield
    /// </summary>
    internal static class Conversion_1_64_09
    {
        internal const string projectResourcePathPrefix_ConvertTo1_64_09 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_64_09.ProjectUpdateScripts.";

        /// <summary>
        /// Equals the number of step-completion reports below, which is one.
        /// </summary>
        internal const int projectStepCount = 1;

        internal static void PerformProjectConversion1_64_08To1_64_09(IDBConversionInformation sqlConversionInformation)
        {
            // The script and the progress report run in this fixed order, so progress never counts
            // the step before its script has finished.
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, Conversion_1_64_09.projectResourcePathPrefix_ConvertTo1_64_09 + "Synchronization.sql");
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }
}
