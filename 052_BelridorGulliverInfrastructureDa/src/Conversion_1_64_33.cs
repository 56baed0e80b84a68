/*
 * Upgrades a project from 1.64.32 to 1.64.33 by first running PreSync.sql, whose boolean result
 * decides whether Synchronization.sql runs at all.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Microsoft.Data.SqlClient;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.CoreInfrastructure;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_64_33
    {
        /// <summary>
        /// Both PreSync.sql and Synchronization.sql are read from resources under this prefix.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_64_33 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_64_33.ProjectUpdateScripts.";
        internal const int projectStepCount = 1;

        #region Performs the conversion steps

        internal static void PerformProjectConversion1_64_32To1_64_33(IDBConversionInformation sqlConversionInformation)
        {
            // A false result from PreSync.sql skips Synchronization.sql entirely; only a true
            // result runs it.
            if (ConversionUtilities.ExecuteResourceAsScriptWithReturn(sqlConversionInformation,
                Conversion_1_64_33.projectResourcePathPrefix_ConvertTo1_64_33 + "PreSync.sql"))
            {
                ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation,
                Conversion_1_64_33.projectResourcePathPrefix_ConvertTo1_64_33 + "Synchronization.sql");
            }
            
            // Called whether or not the main script ran, so the single counted step
            // (projectStepCount 1) is reported in both cases.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

        #endregion
    }
}
