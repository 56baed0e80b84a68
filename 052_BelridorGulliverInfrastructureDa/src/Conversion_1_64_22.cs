/*
 * Moves a project database from 1.64.21 to 1.64.22 by executing one bundled script and reporting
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
    internal static class Conversion_1_64_22
    {
        /// <summary>
        /// Joined with "Synchronization.sql" to give the resource
        /// "...UpgradeTo_1_64_22.ProjectUpdateScripts.Synchronization.sql".
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_64_22 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_64_22.ProjectUpdateScripts.";
        internal const int projectStepCount = 1;

        #region Performs the conversion steps

        internal static void PerformProjectConversion1_64_21To1_64_22(IDBConversionInformation sqlConversionInformation)
        {
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation,
                Conversion_1_64_22.projectResourcePathPrefix_ConvertTo1_64_22 + "Synchronization.sql");
            // A single progress report for the single script; it happens only after the script
            // returns without throwing.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

        #endregion
    }
}
