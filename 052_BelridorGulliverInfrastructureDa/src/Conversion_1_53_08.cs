/*
 * Upgrades a project database from 1.53.07 to 1.53.08 in two ordered stages, Synchronization.sql
 * and then PostSync.sql, reporting a completed step after each one.
 */
#pragma warning disable SYSLIB1054

using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_53_08
    {
        #region Fields



        internal const string projectResourcePathPrefix_ConvertTo1_53_08 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_53_08.ProjectUpdateScripts.";

        /// <summary>
        /// Equals the two OnConversionStepCompletedInternal calls made by the method below.
        /// </summary>
        internal const int projectStepCount = 2;
        #endregion

        internal static void PerformProjectConversion1_53_07To1_53_08(IDBConversionInformation sqlConversionInformation)
        {
            // This runs first. A failure here throws out of the method, so PostSync never runs.
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, Conversion_1_53_08.projectResourcePathPrefix_ConvertTo1_53_08 + "Synchronization.sql");

            DatabaseVersionManager.OnConversionStepCompletedInternal();

            // This runs only after Synchronization has succeeded and been reported. Its report
            // makes two, matching projectStepCount.
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, Conversion_1_53_08.projectResourcePathPrefix_ConvertTo1_53_08 + "PostSync.sql");

            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }
}
