//---------------------------------------------------------------------------
//
//   FILENAME
//       Conversion_1_57_06.cs
//
//---------------------------------------------------------------------------

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    /// <summary>
    /// Upgrades a project database from 1.57.05 to 1.57.06 by running the embedded
    /// Synchronization.sql script and then reporting one completed step.
    /// </summary>
    internal static class Conversion_1_57_06
    {
        internal const int projectStepCount = 1;               // 1 Sync
        /// <summary>
        /// Ends in a dot because "Synchronization.sql" is appended directly to form the embedded
        /// resource name.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_57_06 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_57_06.ProjectUpdateScripts.";

        internal static void PerformProjectConversion1_57_05To1_57_06(IDBConversionInformation sqlConversionInformation)
        {
            #region Project Logic
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_57_06 + "Synchronization.sql");
            // Not reached if the script throws, so a failed step is never counted.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
            #endregion
        }
    }
}
