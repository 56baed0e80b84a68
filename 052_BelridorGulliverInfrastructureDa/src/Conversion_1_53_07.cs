/*
 * Upgrades a project database from 1.53.06 to 1.53.07 by running its embedded Synchronization.sql
 * script, then signalling one completed conversion step.
 */
#pragma warning disable SYSLIB1054

using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_53_07
    {
        #region Fields

        /// <summary>
        /// Appending the script file name to this prefix yields the full embedded resource name.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_53_07 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_53_07.ProjectUpdateScripts.";

        internal const int projectStepCount = 1;

        #endregion

        internal static void PerformProjectConversion1_53_06To1_53_07(IDBConversionInformation sqlConversionInformation)
        {
            // Completion is reported only after this returns; there is no catch, so a failure
            // skips the report.
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, Conversion_1_53_07.projectResourcePathPrefix_ConvertTo1_53_07 + "Synchronization.sql");

            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

    }
}
