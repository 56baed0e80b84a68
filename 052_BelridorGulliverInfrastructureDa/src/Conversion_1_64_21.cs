/*
 * Converts a project database from 1.64.20 to 1.64.21 by running one bundled SQL script, then
 * reporting its single step as complete.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Microsoft.Data.SqlClient;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.CoreInfrastructure;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_64_21
    {
        /// <summary>
        /// Names this version's scripts; "Synchronization.sql" appended gives
        /// "...UpgradeTo_1_64_21.ProjectUpdateScripts.Synchronization.sql".
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_64_21 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_64_21.ProjectUpdateScripts.";
        internal const int projectStepCount = 1;

        #region Performs the conversion steps

        internal static void PerformProjectConversion1_64_20To1_64_21(IDBConversionInformation sqlConversionInformation)
        {
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation,
                Conversion_1_64_21.projectResourcePathPrefix_ConvertTo1_64_21 + "Synchronization.sql");
            // Matches projectStepCount of 1; it is skipped if the script call throws, because
            // nothing catches the exception here.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

        #endregion
    }
}
