//---------------------------------------------------------------------------
//
//   FILENAME
//       Conversion_1_57_03.cs
//
//---------------------------------------------------------------------------

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    /// <summary>
    /// Upgrades a project database from 1.57.02 to 1.57.03 by running two embedded scripts in
    /// order, Synchronization.sql then Synchronization2.sql, and reporting one completed step after
    /// each.
    /// </summary>
    internal static class Conversion_1_57_03
    {
        internal const int projectStepCount = 2;               // 1 Sync, 1 Sync2
        /// <summary>
        /// Ends in a dot so that either script file name can be appended directly to form the
        /// embedded resource name.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_57_03 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_57_03.ProjectUpdateScripts.";

        internal static void PerformProjectConversion1_57_02To1_57_03(IDBConversionInformation sqlConversionInformation)
        {
            #region Project Logic
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_57_03 + "Synchronization.sql");
            DatabaseVersionManager.OnConversionStepCompletedInternal();

            // Runs only after the first script and its report have succeeded, so this second
            // script always sees the first one's changes.
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_57_03 + "Synchronization2.sql");
            DatabaseVersionManager.OnConversionStepCompletedInternal();
            #endregion
        }
    }
}
