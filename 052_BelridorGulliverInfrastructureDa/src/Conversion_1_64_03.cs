/*
 * Upgrades a project from 1.64.02 to 1.64.03 by running two embedded scripts in order,
 * Synchronization.sql and then Synchronization2.sql, and reports a completed step after each. The
 * method executes only these two scripts.
 */

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    /// <summary>
    /// Database 1.64.03
    /// Inventry tables renamed to be shorter. Views, SPs, and fields renamed to Inventory.
    /// 'dot dot slash dot dot slash' references to a project's inventory will be lost, replace them with
	/// the UHID reference query (the last .sql file) to perform a manual conversion after upgrading the database.
    /// </summary>
    internal static class Conversion_1_64_03
    {
        internal const string projectResourcePathPrefix_ConvertTo1_64_03 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_64_03.ProjectUpdateScripts.";

        /// <summary>
        /// Two, one per script run below.
        /// </summary>
        internal const int projectStepCount = 2;

        internal static void PerformProjectConversion1_64_02To1_64_03(IDBConversionInformation sqlConversionInformation)
        {
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, Conversion_1_64_03.projectResourcePathPrefix_ConvertTo1_64_03 + "Synchronization.sql");
            DatabaseVersionManager.OnConversionStepCompletedInternal();
            // Starts only after the first script has returned and its step has been reported; if
            // the first script throws, this one never runs.
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, Conversion_1_64_03.projectResourcePathPrefix_ConvertTo1_64_03 + "Synchronization2.sql");
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }
}
