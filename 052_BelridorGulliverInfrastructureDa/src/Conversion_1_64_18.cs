/*
 * Upgrades a project database from 1.64.17 to 1.64.18 by executing one bundled script, then
 * signalling one completed conversion step.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Microsoft.Data.SqlClient;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.CoreInfrastructure;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_64_18
    {
        /// <summary>
        /// Forms full resource names for this version; appending "Synchronization.sql" gives
        /// "...UpgradeTo_1_64_18.ProjectUpdateScripts.Synchronization.sql".
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_64_18 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_64_18.ProjectUpdateScripts.";
        internal const int projectStepCount = 1;

        #region Performs the conversion steps

        internal static void PerformProjectConversion1_64_17To1_64_18(IDBConversionInformation sqlConversionInformation)
        {
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation,
                Conversion_1_64_18.projectResourcePathPrefix_ConvertTo1_64_18 + "Synchronization.sql");
            // Reached only when the script returns normally; it is the single step that
            // projectStepCount of 1 declares.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

        #endregion
    }
}
