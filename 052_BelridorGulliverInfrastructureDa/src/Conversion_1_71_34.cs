/*
 * Moves a project database from 1.71.33 to 1.71.34. It runs the 1_71_34 Synchronization.sql and
 * then reports one completed step.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_71_34
    {
        #region Resource paths and step info

        /// <summary>
        /// Appending "Synchronization.sql" yields
        /// "...UpgradeTo_1_71_34.ProjectUpdateScripts.Synchronization.sql".
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_71_34 =
            "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_71_34.ProjectUpdateScripts.";

        /// <summary>
        /// Matches the single report call below.
        /// </summary>
        internal const int projectStepCount = 1;
        #endregion
        #region Upgrade and implementation methods

        /// <summary>
        /// If the script throws, the step is not reported.
        /// </summary>
        internal static void PerformProjectConversion1_71_33To1_71_34(IDBConversionInformation sqlConversionInformation)
        {
            // Synchronization.sql
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation,
                Conversion_1_71_34.projectResourcePathPrefix_ConvertTo1_71_34 + "Synchronization.sql");

            // Increment the conversion step.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

        #endregion
    }
}
