/*
 * Upgrades a project database from 1.64.29 to 1.64.30 with one bundled script, after which one
 * conversion step is reported as done.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Microsoft.Data.SqlClient;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.CoreInfrastructure;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_64_30
    {
        /// <summary>
        /// Forms this version's resource names, e.g.
        /// "...UpgradeTo_1_64_30.ProjectUpdateScripts.Synchronization.sql" when
        /// "Synchronization.sql" is appended.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_64_30 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_64_30.ProjectUpdateScripts.";
        internal const int projectStepCount = 1;

        #region Performs the conversion steps

        internal static void PerformProjectConversion1_64_29To1_64_30(IDBConversionInformation sqlConversionInformation)
        {
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation,
                Conversion_1_64_30.projectResourcePathPrefix_ConvertTo1_64_30 + "Synchronization.sql");
            // Matches the single step in projectStepCount and is reached only after the script
            // call returns.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
        #endregion
    }

}
