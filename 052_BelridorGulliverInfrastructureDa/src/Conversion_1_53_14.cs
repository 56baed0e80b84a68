/*
 * Upgrades a project database from 1.53.13 to 1.53.14 by running one embedded Synchronization.sql
 * script, then signalling DatabaseVersionManager that the step is done.
 */
#pragma warning disable SYSLIB1054

using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_53_14
    {
        #region Fields

        /// <summary>
        /// The trailing dot lets this prefix be joined directly with a script file name to form the
        /// resource name.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_53_14 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_53_14.ProjectUpdateScripts.";

        internal const int projectStepCount = 1;

        #endregion

        internal static void PerformProjectConversion1_53_13To1_53_14(IDBConversionInformation sqlConversionInformation)
        {
            // Progress is reported only after this returns, because an exception here leaves the
            // method before the report.
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, Conversion_1_53_14.projectResourcePathPrefix_ConvertTo1_53_14 + "Synchronization.sql");

            DatabaseVersionManager.OnConversionStepCompletedInternal();

        }

    }
}
