/*
 * Upgrades a project database from 1.53.02 to 1.53.03 by running the embedded Synchronization.sql
 * script, passing the conversion information straight through to the script runner.
 */
#pragma warning disable SYSLIB1054

using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_53_03
    {
        #region Fields

        /// <summary>
        /// The embedded resource name is this prefix followed by the script file name, so the
        /// trailing dot is required.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_53_03 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_53_03.ProjectUpdateScripts.";

        internal const int projectStepCount = 1;

        #endregion

        internal static void PerformProjectConversion1_53_02To1_53_03(IDBConversionInformation sqlConversionInformation)
        {
            // Any exception from the script propagates to the caller, because this method has no
            // handling of its own.
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, Conversion_1_53_03.projectResourcePathPrefix_ConvertTo1_53_03 + "Synchronization.sql");
        }

    }
}
