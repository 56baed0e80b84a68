/*
 * Advances a project database from 1.64.28 to 1.64.29 by executing one bundled SQL script and then
 * reporting its single step.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Microsoft.Data.SqlClient;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.CoreInfrastructure;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_64_29
    {
        /// <summary>
        /// Appending "Synchronization.sql" to this prefix yields the resource name
        /// "...UpgradeTo_1_64_29.ProjectUpdateScripts.Synchronization.sql".
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_64_29 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_64_29.ProjectUpdateScripts.";
        internal const int projectStepCount = 1;

        #region Performs the conversion steps

        internal static void PerformProjectConversion1_64_28To1_64_29(IDBConversionInformation sqlConversionInformation)
        {
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation,
                Conversion_1_64_29.projectResourcePathPrefix_ConvertTo1_64_29 + "Synchronization.sql");
            // One report for one script, matching projectStepCount; if the script throws, this
            // step goes unreported.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

        #endregion
    }
}
