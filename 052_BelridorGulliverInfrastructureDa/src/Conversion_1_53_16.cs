/*
 * Upgrades a project database from 1.53.15 to 1.53.16 by running its embedded Synchronization.sql
 * script and then reporting one completed conversion step.
 */
#pragma warning disable SYSLIB1054

using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_53_16
    {
        #region Fields

        /// <summary>
        /// Adding "Synchronization.sql" to this prefix gives the full embedded resource name
        /// executed below.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_53_16 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_53_16.ProjectUpdateScripts.";

        internal const int projectStepCount = 1;

        #endregion

        internal static void PerformProjectConversion1_53_15To1_53_16(IDBConversionInformation sqlConversionInformation)
        {
            // There is no catch here, so a script failure propagates and the step below is never
            // counted.
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, Conversion_1_53_16.projectResourcePathPrefix_ConvertTo1_53_16 + "Synchronization.sql");

            DatabaseVersionManager.OnConversionStepCompletedInternal();

        }

    }
}
