//---------------------------------------------------------------------------
//
//   FILENAME
//       Conversion_1_56_19.cs
//
//---------------------------------------------------------------------------

using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    /// <summary>
    /// Upgrades a project database from 1.56.18 to 1.56.19 by running the embedded
    /// Synchronization.sql script and then reporting one completed step.
    /// </summary>
    internal static class Conversion_1_56_19
    {
        internal const int projectStepCount = 1;               // 1 Sync
        /// <summary>
        /// Ends in a dot because a script file name such as "Synchronization.sql" is appended
        /// directly to form the embedded resource name.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_56_19 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_56_19.ProjectUpdateScripts.";

        internal static void PerformProjectConversion1_56_18To1_56_19(IDBConversionInformation sqlConversionInformation)
        {
            #region Project Logic
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_56_19 + "Synchronization.sql");
            // Not reached if the script throws, so a failed step is never counted.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
            #endregion
        }
    }
}
