/*
 * Moves a saved project database from schema 1.58.07 to 1.58.08 in two reported steps: it drops
 * the default constraint on tblfixture.IsIntegratedControl, then runs the embedded
 * Synchronization.sql script.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_58_08
    {
        internal const string projectResourcePathPrefix_ConvertTo1_58_08 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_58_08.ProjectUpdateScripts.";
        /// <summary>
        /// Two, one for each OnConversionStepCompletedInternal call in the method below.
        /// </summary>
        internal const int projectStepCount = 2;

        internal static void PerformProjectConversion1_58_07To1_58_08(IDBConversionInformation sqlConversionInformation)
        {
            // Runs before Synchronization.sql, so the script meets the IsIntegratedControl column
            // with its default constraint already removed.
            ConversionCommon.DeleteDefaultConstraintOnAGivenTableForAGivenColumn(sqlConversionInformation, "tblfixture", "IsIntegratedControl");
            DatabaseVersionManager.OnConversionStepCompletedInternal();

            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_58_08 + "Synchronization.sql");
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }
}
