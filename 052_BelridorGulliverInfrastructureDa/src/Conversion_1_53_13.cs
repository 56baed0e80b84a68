/*
 * Upgrades a project database from 1.53.12 to 1.53.13 by running a single embedded
 * Synchronization.sql script and then reporting that step as finished.
 */
#pragma warning disable SYSLIB1054

using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_53_13
    {
        #region Fields

        /// <summary>
        /// Joined with "Synchronization.sql" below, this prefix gives the embedded resource name
        /// passed to the script runner.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_53_13 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_53_13.ProjectUpdateScripts.";

        internal const int projectStepCount = 1;

        #endregion

        internal static void PerformProjectConversion1_53_12To1_53_13(IDBConversionInformation sqlConversionInformation)
        {
            // If this throws, the exception propagates and the completion call is skipped.
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, Conversion_1_53_13.projectResourcePathPrefix_ConvertTo1_53_13 + "Synchronization.sql");

            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

    }
}
