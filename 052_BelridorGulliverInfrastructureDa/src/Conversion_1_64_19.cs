/*
 * Advances a project database from 1.64.18 to 1.64.19 through one bundled SQL script, followed by
 * one progress report.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Microsoft.Data.SqlClient;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.CoreInfrastructure;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_64_19
    {
        /// <summary>
        /// This prefix plus "Synchronization.sql" yields the resource name
        /// "...UpgradeTo_1_64_19.ProjectUpdateScripts.Synchronization.sql".
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_64_19 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_64_19.ProjectUpdateScripts.";
        internal const int projectStepCount = 1;

        #region Performs the conversion steps

        internal static void PerformProjectConversion1_64_18To1_64_19(IDBConversionInformation sqlConversionInformation)
        {
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation,
                Conversion_1_64_19.projectResourcePathPrefix_ConvertTo1_64_19 + "Synchronization.sql");
            // The one progress call for the one script; a throwing script means this step is never
            // reported.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

        #endregion
    }
}
