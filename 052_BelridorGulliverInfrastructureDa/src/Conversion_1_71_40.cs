/*
 * Moves a project database from 1.71.39 to 1.71.40. It runs the 1_71_40 Synchronization.sql and
 * then reports one completed step.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_71_40
    {
        #region Resource paths and step info

        /// <summary>
        /// Appending the script name gives
        /// "...UpgradeTo_1_71_40.ProjectUpdateScripts.Synchronization.sql".
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_71_40 =
            "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_71_40.ProjectUpdateScripts.";

        /// <summary>
        /// Matches the single report call below.
        /// </summary>
        internal const int projectStepCount = 1;
        #endregion
        #region Upgrade and implementation methods

        /// <summary>
        /// If the script throws, the step is not reported.
        /// </summary>
        internal static void PerformProjectConversion1_71_39To1_71_40(IDBConversionInformation sqlConversionInformation)
        {
            // Synchronization.sql
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation,
                Conversion_1_71_40.projectResourcePathPrefix_ConvertTo1_71_40 + "Synchronization.sql");

            // Increment the conversion step.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

        #endregion
    }
}
