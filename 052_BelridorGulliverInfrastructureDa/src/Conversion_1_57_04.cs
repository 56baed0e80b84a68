//---------------------------------------------------------------------------
//
//   FILENAME
//       Conversion_1_57_04.cs
//
//---------------------------------------------------------------------------

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    /// <summary>
    /// Upgrades a project database from 1.57.03 to 1.57.04 by running the embedded
    /// Synchronization.sql script and then reporting one completed step.
    /// </summary>
    internal static class Conversion_1_57_04
    {
        internal const int projectStepCount = 1;               // 1 Sync
        /// <summary>
        /// Ends in a dot because "Synchronization.sql" is appended directly to form the embedded
        /// resource name.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_57_04 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_57_04.ProjectUpdateScripts.";

        internal static void PerformProjectConversion1_57_03To1_57_04(IDBConversionInformation sqlConversionInformation)
        {
            #region Project Logic
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_57_04 + "Synchronization.sql");
            // Not reached if the script throws, so a failed step is never counted.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
            #endregion
        }
    }
}
