/*
 * Upgrades a project database from 1.53.10 to 1.53.11 by running one embedded Synchronization.sql
 * script and then reporting one finished conversion step.
 */
#pragma warning disable SYSLIB1054

using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_53_11
    {
        #region Fields

        /// <summary>
        /// This prefix followed by "Synchronization.sql" names the embedded script run below.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_53_11 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_53_11.ProjectUpdateScripts.";

        internal const int projectStepCount = 1;

        #endregion

        internal static void PerformProjectConversion1_53_10To1_53_11(IDBConversionInformation sqlConversionInformation)
        {
            // A thrown exception here ends the method before the completion call, so the step is
            // only counted on success.
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, Conversion_1_53_11.projectResourcePathPrefix_ConvertTo1_53_11 + "Synchronization.sql");

            DatabaseVersionManager.OnConversionStepCompletedInternal();

        }

    }
}
