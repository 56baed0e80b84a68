/*
 * Upgrades a project database from 1.53.05 to 1.53.06 by running one embedded Synchronization.sql
 * script and then reporting one finished step.
 */
#pragma warning disable SYSLIB1054

using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_53_06
    {
        #region Fields

        /// <summary>
        /// This prefix plus "Synchronization.sql" forms the embedded resource name executed below.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_53_06 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_53_06.ProjectUpdateScripts.";

        internal const int projectStepCount = 1;

        #endregion

        internal static void PerformProjectConversion1_53_05To1_53_06(IDBConversionInformation sqlConversionInformation)
        {
            // If the script throws, the exception leaves the method and the step below is never
            // reported.
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, Conversion_1_53_06.projectResourcePathPrefix_ConvertTo1_53_06 + "Synchronization.sql");

            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

    }
}
