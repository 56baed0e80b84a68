/*
 * Moves a project database from 1.64.04 to 1.64.05 by executing one embedded script and then
 * reporting the step complete.
 */

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    /// <summary>
    /// Database 1.64.05
    /// Adding PAJObRuleProcessor property
    /// </summary>
    internal static class Conversion_1_64_05
    {
        internal const string projectResourcePathPrefix_ConvertTo1_64_05 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_64_05.ProjectUpdateScripts.";

        /// <summary>
        /// Count of completion reports the method makes, which here is one.
        /// </summary>
        internal const int projectStepCount = 1;

        internal static void PerformProjectConversion1_64_04To1_64_05(IDBConversionInformation sqlConversionInformation)
        {
            // Built from this class's own prefix, so the script comes from the UpgradeTo_1_64_05
            // folder.
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, Conversion_1_64_05.projectResourcePathPrefix_ConvertTo1_64_05 + "Synchronization.sql");
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }
}
