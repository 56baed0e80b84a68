//---------------------------------------------------------------------------
//
//   FILENAME
//       Conversion_1_57_05.cs
//
//---------------------------------------------------------------------------

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    /// <summary>
    /// Upgrades a project database from 1.57.04 to 1.57.05 by running three embedded scripts in a
    /// fixed order, PreSync, Synchronization and PostSync, and reporting one completed step after
    /// each. Three reports match the step count of 3.
    /// </summary>
    internal static class Conversion_1_57_05
    {
        internal const int projectStepCount = 3;               // 1 PreSync, 1 Sync, 1 PostSync
        /// <summary>
        /// Ends in a dot so that each script file name can be appended directly to form the
        /// embedded resource name.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_57_05 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_57_05.ProjectUpdateScripts.";

        internal static void PerformProjectConversion1_57_04To1_57_05(IDBConversionInformation sqlConversionInformation)
        {
            #region Project Logic
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_57_05 + "PreSync.sql");
            DatabaseVersionManager.OnConversionStepCompletedInternal();

            // Runs only after PreSync has finished and been reported, so it works on the database
            // as PreSync left it.
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_57_05 + "Synchronization.sql");
            DatabaseVersionManager.OnConversionStepCompletedInternal();

            // Runs last. If any earlier script throws, this script is skipped and its step is
            // never reported.
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_57_05 + "PostSync.sql");
            DatabaseVersionManager.OnConversionStepCompletedInternal();
            #endregion
        }
    }
}
