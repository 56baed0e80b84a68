/*
 * Upgrades a project database from 1.64.10 to 1.64.11 by executing the embedded
 * Synchronization.sql and reporting one completed step.
 */

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    /// <summary>
	/// Database 1.64.11
	/// Adding EMS Green Power device and dropped Iridium
	/// </summary>
    internal static class Conversion_1_64_11
    {
        internal const string projectResourcePathPrefix_ConvertTo1_64_11 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_64_11.ProjectUpdateScripts.";

        /// <summary>
        /// One step, matching the single completion call in the method.
        /// </summary>
        internal const int projectStepCount = 1;

        internal static void PerformProjectConversion1_64_10To1_64_11(IDBConversionInformation sqlConversionInformation)
        {
            // Uses this class's own prefix, so the script is read from the UpgradeTo_1_64_11
            // resources.
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, Conversion_1_64_11.projectResourcePathPrefix_ConvertTo1_64_11 + "Synchronization.sql");
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }
}
