/*
 * Takes a project database from 1.64.27 to 1.64.28 by running one bundled script, then reporting
 * one finished conversion step.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Microsoft.Data.SqlClient;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.CoreInfrastructure;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_64_28
    {
        /// <summary>
        /// Prefix for this upgrade's resources; "Synchronization.sql" becomes
        /// "...UpgradeTo_1_64_28.ProjectUpdateScripts.Synchronization.sql".
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_64_28 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_64_28.ProjectUpdateScripts.";
        internal const int projectStepCount = 1;

        #region Performs the conversion steps

        internal static void PerformProjectConversion1_64_27To1_64_28(IDBConversionInformation sqlConversionInformation)
        {
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation,
                Conversion_1_64_28.projectResourcePathPrefix_ConvertTo1_64_28 + "Synchronization.sql");
            // Runs only after the script returns normally, so it counts the one step in
            // projectStepCount.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

        #endregion
    }
}
