//---------------------------------------------------------------------------
//
//   FILENAME
//       Conversion_1_56_16.cs
//
//---------------------------------------------------------------------------

using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    /// <summary>
    /// Upgrades a project database from 1.56.15 to 1.56.16 by running the embedded
    /// Synchronization.sql script and then reporting one completed step.
    /// </summary>
    internal static class Conversion_1_56_16
    {
        internal const int projectStepCount = 1;
        /// <summary>
        /// Ends in a dot so that appending "Synchronization.sql" gives the full embedded resource
        /// name.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_56_16 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_56_16.ProjectUpdateScripts.";

        internal static void PerformProjectConversion1_56_15To1_56_16(IDBConversionInformation sqlConversionInformation)
        {
            #region Project Logic
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_56_16 + "Synchronization.sql");
            // Reached only if the script returned without throwing.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
            #endregion
        }
    }
}
