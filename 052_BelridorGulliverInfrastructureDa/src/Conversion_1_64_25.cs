/*
 * Upgrades a project database from 1.64.24 to 1.64.25 by executing one bundled SQL script, then
 * reporting the single step.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Microsoft.Data.SqlClient;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.CoreInfrastructure;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_64_25
    {
        /// <summary>
        /// Script names are formed from this prefix, so "Synchronization.sql" resolves to
        /// "...UpgradeTo_1_64_25.ProjectUpdateScripts.Synchronization.sql".
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_64_25 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_64_25.ProjectUpdateScripts.";
        internal const int projectStepCount = 1;

        #region Performs the conversion steps

        internal static void PerformProjectConversion1_64_24To1_64_25(IDBConversionInformation sqlConversionInformation)
        {
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation,
                Conversion_1_64_25.projectResourcePathPrefix_ConvertTo1_64_25 + "Synchronization.sql");
            // The one progress call, in line with projectStepCount of 1; it is not reached if the
            // script throws.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

        #endregion
    }
}
