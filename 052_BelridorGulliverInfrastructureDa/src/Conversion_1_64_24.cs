/*
 * Carries a project database from 1.64.23 to 1.64.24 by running one bundled script and then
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
    internal static class Conversion_1_64_24
    {
        /// <summary>
        /// This version's resource prefix; with "Synchronization.sql" added it reads
        /// "...UpgradeTo_1_64_24.ProjectUpdateScripts.Synchronization.sql".
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_64_24 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_64_24.ProjectUpdateScripts.";
        internal const int projectStepCount = 1;

        #region Performs the conversion steps

        internal static void PerformProjectConversion1_64_23To1_64_24(IDBConversionInformation sqlConversionInformation)
        {
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation,
                Conversion_1_64_24.projectResourcePathPrefix_ConvertTo1_64_24 + "Synchronization.sql");
            // Reported only after a normal return from the script, matching the single step in
            // projectStepCount.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

        #endregion
    }
}
