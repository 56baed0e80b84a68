/*
 * Upgrades a project database from 1.53.11 to 1.53.12 by running its embedded Synchronization.sql
 * script, then marking the single step complete.
 */
#pragma warning disable SYSLIB1054

using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_53_12
    {
        #region Fields

        /// <summary>
        /// The embedded resource name is formed by concatenating this prefix with the script file
        /// name.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_53_12 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_53_12.ProjectUpdateScripts.";

        internal const int projectStepCount = 1;

        #endregion

        internal static void PerformProjectConversion1_53_11To1_53_12(IDBConversionInformation sqlConversionInformation)
        {
            // Nothing catches a failure here, so the progress report below runs only if the script
            // returns normally.
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, Conversion_1_53_12.projectResourcePathPrefix_ConvertTo1_53_12 + "Synchronization.sql");

            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

    }
}
