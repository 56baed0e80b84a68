/*
 * Takes a project database from 1.64.16 to 1.64.17 by running one bundled SQL script and then
 * reporting that one step is done.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Microsoft.Data.SqlClient;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.CoreInfrastructure;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_64_17
    {
        /// <summary>
        /// Concatenated with a script name, so "Synchronization.sql" becomes
        /// "...UpgradeTo_1_64_17.ProjectUpdateScripts.Synchronization.sql".
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_64_17 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_64_17.ProjectUpdateScripts.";
        internal const int projectStepCount = 1;

        #region Performs the conversion steps

        internal static void PerformProjectConversion1_64_16To1_64_17(IDBConversionInformation sqlConversionInformation)
        {
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation,
                Conversion_1_64_17.projectResourcePathPrefix_ConvertTo1_64_17 + "Synchronization.sql");
            // Counts the one step declared by projectStepCount; an exception from the script call
            // leaves it unreported.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }


        #endregion
    }
}
