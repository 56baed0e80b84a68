/*
 * Upgrades a project database from schema 1.64.11 to 1.64.12 by running one bundled SQL script,
 * then signalling that the single conversion step has finished.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Microsoft.Data.SqlClient;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.CoreInfrastructure;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_64_12
    {
        /// <summary>
        /// Joined with a file name to form the resource name, so adding "Synchronization.sql" gives
        /// "...UpgradeTo_1_64_12.ProjectUpdateScripts.Synchronization.sql".
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_64_12 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_64_12.ProjectUpdateScripts.";
        internal const int projectStepCount = 1;

        #region Performs the conversion steps

        internal static void PerformProjectConversion1_64_11To1_64_12(IDBConversionInformation sqlConversionInformation)
        {
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation,
                Conversion_1_64_12.projectResourcePathPrefix_ConvertTo1_64_12 + "Synchronization.sql");
            // Reported once, which matches projectStepCount of 1; if the script call throws, this
            // line is never reached.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }


        #endregion
    }
}
