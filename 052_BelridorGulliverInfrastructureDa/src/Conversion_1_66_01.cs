/*
 * Upgrades a project from 1.66.00 to 1.66.01 in two ordered steps, Synchronization.sql and then
 * PostSync.sql, reporting progress after each.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Microsoft.Data.SqlClient;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.CoreInfrastructure;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_66_01
    {
        /// <summary>
        /// For example, this prefix plus "PostSync.sql" gives
        /// "...UpgradeTo_1_66_01.ProjectUpdateScripts.PostSync.sql".
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_66_01 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_66_01.ProjectUpdateScripts.";
        /// <summary>
        /// Two, matching the two OnConversionStepCompletedInternal calls in the method below.
        /// </summary>
        internal const int projectStepCount = 2;

        #region Performs the conversion steps

        internal static void PerformProjectConversion1_66_00To1_66_01(IDBConversionInformation sqlConversionInformation)
        {
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation,
                Conversion_1_66_01.projectResourcePathPrefix_ConvertTo1_66_01 + "Synchronization.sql");
            DatabaseVersionManager.OnConversionStepCompletedInternal();

            // Runs only after Synchronization.sql returned and its step was reported; if the first
            // script throws, neither this script nor the second report happens.
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation,
                Conversion_1_66_01.projectResourcePathPrefix_ConvertTo1_66_01 + "PostSync.sql");
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

        #endregion
    }
}
