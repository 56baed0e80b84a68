/*
 * Moves a project database from 1.71.36 to 1.71.37. It runs the 1_71_37 Synchronization.sql and
 * then reports one completed step.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_71_37
    {
        #region Resource paths and step info

        /// <summary>
        /// Prefix plus script name must equal the embedded resource name, including the 1_71_37
        /// segment.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_71_37 =
            "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_71_37.ProjectUpdateScripts.";

        /// <summary>
        /// Matches the single report below.
        /// </summary>
        internal const int projectStepCount = 1;
        #endregion
        #region Upgrade and implementation methods

        /// <summary>
        /// The step is counted only once the script returns.
        /// </summary>
        internal static void PerformProjectConversion1_71_36To1_71_37(IDBConversionInformation sqlConversionInformation)
        {
            // Synchronization.sql
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation,
                Conversion_1_71_37.projectResourcePathPrefix_ConvertTo1_71_37 + "Synchronization.sql");

            // Increment the conversion step.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

        #endregion
    }
}
