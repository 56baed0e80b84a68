/*
 * Upgrades a project database from 1.65.02 to 1.65.03 with one bundled script, followed by one
 * completed-step report.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Microsoft.Data.SqlClient;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.CoreInfrastructure;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_65_03
    {
        /// <summary>
        /// This prefix plus "Synchronization.sql" yields
        /// "...UpgradeTo_1_65_03.ProjectUpdateScripts.Synchronization.sql".
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_65_03 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_65_03.ProjectUpdateScripts.";
        internal const int projectStepCount = 1;

        #region Performs the conversion steps

        internal static void PerformProjectConversion1_65_02To1_65_03(IDBConversionInformation sqlConversionInformation)
        {
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation,
                Conversion_1_65_03.projectResourcePathPrefix_ConvertTo1_65_03 + "Synchronization.sql");

            // Matches projectStepCount of 1 and is reached only after the script returns without
            // throwing.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

        #endregion
    }
}
