/*
 * Upgrades a project database from 1.53.17 to 1.53.18 by running one embedded Synchronization.sql
 * script, then reporting the single step as finished.
 */
#pragma warning disable SYSLIB1054

using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer;
using Belridor.PCDesigner.DatabaseAccessServices;
namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_53_18
    {
        #region Fields

        /// <summary>
        /// This prefix concatenated with the script file name forms the embedded resource name the
        /// runner loads.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_53_18 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_53_18.ProjectUpdateScripts.";

        internal const int projectStepCount = 1;

        #endregion

        internal static void PerformProjectConversion1_53_17To1_53_18(IDBConversionInformation sqlConversionInformation)
        {
            // The completion call below is reached only if this returns; an exception propagates
            // to the caller first.
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, Conversion_1_53_18.projectResourcePathPrefix_ConvertTo1_53_18 + "Synchronization.sql");

            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

    }
}
