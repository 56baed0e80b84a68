/*
 * Upgrades a project database from 1.51.10 to 1.51.11 by running its embedded Synchronization.sql
 * script, then signalling DatabaseVersionManager that the one step finished.
 */
#pragma warning disable SYSLIB1054

using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_51_11
    {
        #region Fields

        /// <summary>
        /// Combined with "Synchronization.sql" below to build the embedded resource name the script
        /// runner reads.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_51_11 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_51_11.ProjectUpdateScripts.";

        internal const int projectStepCount = 1;

        #endregion

        internal static void PerformProjectConversion1_51_10To1_51_11(IDBConversionInformation sqlConversionInformation)
        {
            // Progress is reported only after this returns; an exception skips the report and
            // propagates to the caller.
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, Conversion_1_51_11.projectResourcePathPrefix_ConvertTo1_51_11 + "Synchronization.sql");

            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

    }
}
