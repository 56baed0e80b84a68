/*
 * Brings a project database from 1.64.31 to 1.64.32 by executing one bundled script, then
 * signalling the single finished step.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Microsoft.Data.SqlClient;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.CoreInfrastructure;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_64_32
    {
        /// <summary>
        /// Joined with "Synchronization.sql" to give
        /// "...UpgradeTo_1_64_32.ProjectUpdateScripts.Synchronization.sql".
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_64_32 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_64_32.ProjectUpdateScripts.";
        internal const int projectStepCount = 1;

        #region Performs the conversion steps

        internal static void PerformProjectConversion1_64_31To1_64_32(IDBConversionInformation sqlConversionInformation)
        {
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation,
                Conversion_1_64_32.projectResourcePathPrefix_ConvertTo1_64_32 + "Synchronization.sql");
            // Counted as the one step in projectStepCount; it is only reached when the script does
            // not throw.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

        #endregion
    }
}
