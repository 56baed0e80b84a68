/*
 * Converts a project database from 1.65.00 to 1.65.01 by executing one bundled script, then
 * reporting the single conversion step.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Microsoft.Data.SqlClient;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.CoreInfrastructure;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_65_01
    {
        /// <summary>
        /// The 1.65.01 resource prefix; "Synchronization.sql" resolves to
        /// "...UpgradeTo_1_65_01.ProjectUpdateScripts.Synchronization.sql".
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_65_01 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_65_01.ProjectUpdateScripts.";
        internal const int projectStepCount = 1;

        #region Performs the conversion steps

        internal static void PerformProjectConversion1_65_00To1_65_01(IDBConversionInformation sqlConversionInformation)
        {
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation,
                Conversion_1_65_01.projectResourcePathPrefix_ConvertTo1_65_01 + "Synchronization.sql");

            // Reached only after the script returns normally, and it counts the one step in
            // projectStepCount.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

        #endregion
    }
}
