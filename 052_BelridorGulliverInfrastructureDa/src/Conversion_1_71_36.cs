/*
 * Moves a project database from 1.71.35 to 1.71.36. It runs the 1_71_36 Synchronization.sql and
 * then reports one completed step.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_71_36
    {
        #region Resource paths and step info

        /// <summary>
        /// Script names are appended after the trailing dot, giving
        /// "...UpgradeTo_1_71_36.ProjectUpdateScripts.Synchronization.sql".
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_71_36 =
            "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_71_36.ProjectUpdateScripts.";

        /// <summary>
        /// One, matching the report call in the method.
        /// </summary>
        internal const int projectStepCount = 1;
        #endregion
        #region Upgrade and implementation methods

        /// <summary>
        /// An exception from the script skips the step report.
        /// </summary>
        internal static void PerformProjectConversion1_71_35To1_71_36(IDBConversionInformation sqlConversionInformation)
        {
            // Synchronization.sql
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation,
                Conversion_1_71_36.projectResourcePathPrefix_ConvertTo1_71_36 + "Synchronization.sql");

            // Increment the conversion step.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

        #endregion
    }
}
