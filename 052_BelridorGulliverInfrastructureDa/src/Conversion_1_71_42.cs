/*
 * Moves a project database from 1.71.41 to 1.71.42. It runs the 1_71_42 Synchronization.sql and
 * then reports one completed step.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_71_42
    {
        #region Resource paths and step info

        /// <summary>
        /// Script names follow the trailing dot directly, as in
        /// "...UpgradeTo_1_71_42.ProjectUpdateScripts.Synchronization.sql".
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_71_42 =
            "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_71_42.ProjectUpdateScripts.";

        /// <summary>
        /// One, matching the report call below.
        /// </summary>
        internal const int projectStepCount = 1;
        #endregion
        #region Upgrade and implementation methods

        /// <summary>
        /// The step is reported only after the script call returns without throwing.
        /// </summary>
        internal static void PerformProjectConversion1_71_41To1_71_42(IDBConversionInformation sqlConversionInformation)
        {
            // Synchronization.sql
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation,
                Conversion_1_71_42.projectResourcePathPrefix_ConvertTo1_71_42 + "Synchronization.sql");

            // Increment the conversion step.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

        #endregion
    }
}
