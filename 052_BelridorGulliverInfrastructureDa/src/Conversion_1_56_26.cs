//---------------------------------------------------------------------------
//
//   FILENAME
//       Conversion_1_56_26.cs
//
//---------------------------------------------------------------------------

using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    /// <summary>
    /// Upgrades a project database from 1.56.25 to 1.56.26 by running Synchronization.sql and then
    /// PostSync.sql from embedded resources, reporting one completed step after each. This matches
    /// the step count of 2.
    /// </summary>
    internal static class Conversion_1_56_26
    {
        internal const int projectStepCount = 2;               // 1 Sync. 1 Post Sync Script
        /// <summary>
        /// Ends in a dot so that "Synchronization.sql" or "PostSync.sql" can be appended directly
        /// to form the embedded resource name.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_56_26 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_56_26.ProjectUpdateScripts.";

        internal static void PerformProjectConversion1_56_25To1_56_26(IDBConversionInformation sqlConversionInformation)
        {
            #region Project Logic
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_56_26 + "Synchronization.sql");
            DatabaseVersionManager.OnConversionStepCompletedInternal();

            // Runs only after the synchronization script and its report have succeeded, so it
            // always sees the synchronized schema.
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_56_26 + "PostSync.sql");
            DatabaseVersionManager.OnConversionStepCompletedInternal();
            #endregion
        }
    }
}
