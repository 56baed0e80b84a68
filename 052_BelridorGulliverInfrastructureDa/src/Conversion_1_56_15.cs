//---------------------------------------------------------------------------
//
//   FILENAME
//       Conversion_1_56_15.cs
//
//---------------------------------------------------------------------------

using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    /// <summary>
    /// Upgrades a project database from 1.56.14 to 1.56.15 by running three embedded SQL scripts in
    /// a fixed order: PreSync, Synchronization, then PostSync. After each script it reports one
    /// completed step to DatabaseVersionManager.
    /// </summary>
    internal static class Conversion_1_56_15
    {
        internal const int projectStepCount = 3;
        /// <summary>
        /// Embedded resource names join folders with dots, so this prefix ends in a dot and a
        /// script file name is appended directly, as in prefix + "PreSync.sql".
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_56_15 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_56_15.ProjectUpdateScripts.";

        internal static void PerformProjectConversion1_56_14To1_56_15(IDBConversionInformation sqlConversionInformation)
        {
            #region Project Logic
            // Each report comes after its script, so if a script throws, that step is never
            // reported and the later scripts never run.
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_56_15 + "PreSync.sql");
            DatabaseVersionManager.OnConversionStepCompletedInternal();

            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_56_15 + "Synchronization.sql");
            DatabaseVersionManager.OnConversionStepCompletedInternal();

            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_56_15 + "PostSync.sql");
            DatabaseVersionManager.OnConversionStepCompletedInternal();
            #endregion
        }
    }
}
