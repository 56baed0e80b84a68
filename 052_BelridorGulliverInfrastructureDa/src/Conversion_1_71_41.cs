/*
 * Moves a project database from 1.71.40 to 1.71.41. It runs Synchronization2.sql, not
 * Synchronization.sql, and then reports one completed step.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_71_41
    {
        #region Resource paths and step info

        /// <summary>
        /// With the script name appended this becomes
        /// "...UpgradeTo_1_71_41.ProjectUpdateScripts.Synchronization2.sql".
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_71_41 =
            "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_71_41.ProjectUpdateScripts.";

        /// <summary>
        /// Equals the one report call below.
        /// </summary>
        internal const int projectStepCount = 1;
        #endregion
        #region Upgrade and implementation methods

        /// <summary>
        /// The script name ends in "2", so a resource named Synchronization.sql would not be found
        /// here.
        /// </summary>
        internal static void PerformProjectConversion1_71_40To1_71_41(IDBConversionInformation sqlConversionInformation)
        {
            // Synchronization2.sql
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation,
                Conversion_1_71_41.projectResourcePathPrefix_ConvertTo1_71_41 + "Synchronization2.sql");

            // Increment the conversion step.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

        #endregion
    }
}
