/*
 * Moves a project database from 1.71.24 to 1.71.25. It runs the 1_71_25 Synchronization.sql and
 * then reports one completed step.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_71_25
    {
        #region Resource paths and step info

        /// <summary>
        /// The version folder in this prefix keeps the same-named Synchronization.sql scripts of
        /// different versions apart.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_71_25 =
            "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_71_25.ProjectUpdateScripts.";

        /// <summary>
        /// One, matching the single report below.
        /// </summary>
        internal const int projectStepCount = 1;
        #endregion
        #region Upgrade and implementation methods

        /// <summary>
        /// The step is counted only after the script call finishes without throwing.
        /// </summary>
        internal static void PerformProjectConversion1_71_24To1_71_25(IDBConversionInformation sqlConversionInformation)
        {
            // Synchronization.sql
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation,
                Conversion_1_71_25.projectResourcePathPrefix_ConvertTo1_71_25 + "Synchronization.sql");

            // Increment the conversion step.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

        #endregion
    }
}
