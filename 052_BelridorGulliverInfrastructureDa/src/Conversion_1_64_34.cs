/*
 * Carries a project database from 1.64.33 to 1.64.34 by running one bundled SQL script and then
 * reporting one completed step.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Microsoft.Data.SqlClient;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.CoreInfrastructure;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_64_34
    {
        /// <summary>
        /// Appending "Synchronization.sql" gives the resource
        /// "...UpgradeTo_1_64_34.ProjectUpdateScripts.Synchronization.sql".
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_64_34 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_64_34.ProjectUpdateScripts.";
        internal const int projectStepCount = 1;

        #region Performs the conversion steps

        internal static void PerformProjectConversion1_64_33To1_64_34(IDBConversionInformation sqlConversionInformation)
        {
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation,
                Conversion_1_64_34.projectResourcePathPrefix_ConvertTo1_64_34 + "Synchronization.sql");

            // The single progress report matching projectStepCount; it is skipped when the script
            // throws.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

        #endregion
    }
}
