/*
 * Takes a project database from 1.65.01 to 1.65.02 by running one bundled SQL script and reporting
 * one finished step.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Microsoft.Data.SqlClient;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.CoreInfrastructure;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_65_02
    {
        /// <summary>
        /// With "Synchronization.sql" added, this becomes
        /// "...UpgradeTo_1_65_02.ProjectUpdateScripts.Synchronization.sql".
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_65_02 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_65_02.ProjectUpdateScripts.";
        internal const int projectStepCount = 1;

        #region Performs the conversion steps

        internal static void PerformProjectConversion1_65_01To1_65_02(IDBConversionInformation sqlConversionInformation)
        {
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation,
                Conversion_1_65_02.projectResourcePathPrefix_ConvertTo1_65_02 + "Synchronization.sql");

            // One report for the one declared step; an exception from the script means it never
            // runs.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

        #endregion
    }
}
