/*
 * Converts a project database from 1.64.15 to 1.64.16 by running one bundled script, after which
 * one conversion step is reported as finished.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Microsoft.Data.SqlClient;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.CoreInfrastructure;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_64_16
    {
        /// <summary>
        /// Resource names for this upgrade start with this text; for example, "Synchronization.sql"
        /// resolves to "...UpgradeTo_1_64_16.ProjectUpdateScripts.Synchronization.sql".
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_64_16 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_64_16.ProjectUpdateScripts.";
        internal const int projectStepCount = 1;

        #region Performs the conversion steps

        internal static void PerformProjectConversion1_64_15To1_64_16(IDBConversionInformation sqlConversionInformation)
        {
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation,
                Conversion_1_64_16.projectResourcePathPrefix_ConvertTo1_64_16 + "Synchronization.sql");
            // A single report that matches the single counted step; it is skipped if
            // ExecuteResourceAsScript throws.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }


        #endregion
    }
}
