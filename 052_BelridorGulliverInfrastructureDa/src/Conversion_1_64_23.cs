/*
 * Brings a project database from 1.64.22 to 1.64.23 with one bundled SQL script, then reports that
 * the one step is done.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Microsoft.Data.SqlClient;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.CoreInfrastructure;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_64_23
    {
        /// <summary>
        /// Appending "Synchronization.sql" to this prefix gives the resource name
        /// "...UpgradeTo_1_64_23.ProjectUpdateScripts.Synchronization.sql".
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_64_23 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_64_23.ProjectUpdateScripts.";
        internal const int projectStepCount = 1;

        #region Performs the conversion steps

        internal static void PerformProjectConversion1_64_22To1_64_23(IDBConversionInformation sqlConversionInformation)
        {
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation,
                Conversion_1_64_23.projectResourcePathPrefix_ConvertTo1_64_23 + "Synchronization.sql");
            // Corresponds to the one step in projectStepCount; an exception from the script
            // prevents this call.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

        #endregion
    }
}
