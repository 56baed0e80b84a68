/*
 * Moves a project database from 1.71.16 to 1.71.17. It runs one embedded script,
 * Synchronization.sql, and then reports one completed conversion step.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_71_17
    {
        #region Resource paths and step info

        /// <summary>
        /// The trailing dot is needed because script names are appended directly, so the full name
        /// becomes "...UpgradeTo_1_71_17.ProjectUpdateScripts.Synchronization.sql".
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_71_17 =
            "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_71_17.ProjectUpdateScripts.";

        /// <summary>
        /// Matches the single step-completion call made by the method below.
        /// </summary>
        internal const int projectStepCount = 1;
        #endregion
        #region Upgrade and implementation methods

        /// <summary>
        /// The step is reported only after the script call returns. An exception from the script
        /// leaves the step unreported.
        /// </summary>
        internal static void PerformProjectConversion1_71_16To1_71_17(IDBConversionInformation sqlConversionInformation)
        {
            // Synchronization.sql
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation,
                Conversion_1_71_17.projectResourcePathPrefix_ConvertTo1_71_17 + "Synchronization.sql");

            // Increment the conversion step.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

        #endregion
    }
}
