/*
 * Converts a project database from 1.64.26 to 1.64.27 through one bundled SQL script, followed by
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
    internal static class Conversion_1_64_27
    {
        /// <summary>
        /// With "Synchronization.sql" appended, this prefix gives
        /// "...UpgradeTo_1_64_27.ProjectUpdateScripts.Synchronization.sql".
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_64_27 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_64_27.ProjectUpdateScripts.";
        internal const int projectStepCount = 1;

        #region Performs the conversion steps

        internal static void PerformProjectConversion1_64_26To1_64_27(IDBConversionInformation sqlConversionInformation)
        {
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation,
                Conversion_1_64_27.projectResourcePathPrefix_ConvertTo1_64_27 + "Synchronization.sql");
            // The single reported step that projectStepCount declares; an exception from the
            // script skips it.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

        #endregion
    }
}
