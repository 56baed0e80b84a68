/*
 * Moves a project database from 1.64.12 to 1.64.13 by executing a single bundled script and
 * reporting one completed step afterwards.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Microsoft.Data.SqlClient;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.CoreInfrastructure;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_64_13
    {
        /// <summary>
        /// Every script name for this upgrade is built on this prefix, so "Synchronization.sql"
        /// becomes "...UpgradeTo_1_64_13.ProjectUpdateScripts.Synchronization.sql".
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_64_13 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_64_13.ProjectUpdateScripts.";
        internal const int projectStepCount = 1;

        #region Performs the conversion steps

        internal static void PerformProjectConversion1_64_12To1_64_13(IDBConversionInformation sqlConversionInformation)
        {
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation,
                Conversion_1_64_13.projectResourcePathPrefix_ConvertTo1_64_13 + "Synchronization.sql");
            // One progress report for the one script, in step with projectStepCount; an exception
            // from the script skips it.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }


        #endregion
    }
}
