//---------------------------------------------------------------------------
//
//   FILENAME
//       Conversion_1_57_02.cs
//
//---------------------------------------------------------------------------

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    /// <summary>
    /// Upgrades a project database from 1.57.01 to 1.57.02 by running Synchronization.sql and then
    /// PostSync.sql from embedded resources, reporting one completed step after each.
    /// </summary>
    internal static class Conversion_1_57_02
    {
        internal const int projectStepCount = 2;               // 1 Sync, 1 PostSync
        /// <summary>
        /// Ends in a dot so that "Synchronization.sql" or "PostSync.sql" can be appended directly
        /// to form the embedded resource name.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_57_02 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_57_02.ProjectUpdateScripts.";

        internal static void PerformProjectConversion1_57_01To1_57_02(IDBConversionInformation sqlConversionInformation)
        {
            #region Project Logic
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_57_02 + "Synchronization.sql");
            DatabaseVersionManager.OnConversionStepCompletedInternal();

            // Runs only after the synchronization script and its report succeed, so a failure
            // there leaves this script unrun.
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_57_02 + "PostSync.sql");
            DatabaseVersionManager.OnConversionStepCompletedInternal();
            #endregion
        }
    }
}
