/*
 * Upgrades a project database from 1.53.00 to 1.53.01 by running a single embedded
 * Synchronization.sql script, then reporting that one step as finished.
 */
#pragma warning disable SYSLIB1054

using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_53_01
    {
        #region Fields

        /// <summary>
        /// Joined with "Synchronization.sql" below, this prefix gives the resource name the script
        /// runner loads.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_53_01 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_53_01.ProjectUpdateScripts.";

        internal const int projectStepCount = 1;

        #endregion

        internal static void PerformProjectConversion1_53_00To1_53_01(IDBConversionInformation sqlConversionInformation)
        {
            // Nothing catches a script failure here, so an exception propagates and the completion
            // call is not reached.
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, Conversion_1_53_01.projectResourcePathPrefix_ConvertTo1_53_01 + "Synchronization.sql");

            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

    }
}
