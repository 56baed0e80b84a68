/*
 * Upgrades a project database from 1.51.08 to 1.51.09 in three ordered stages, PreSync.sql,
 * Synchronization.sql and PostSync.sql, reporting a completed step after each one.
 */
#pragma warning disable SYSLIB1054

using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_51_09
    {
        #region Fields

        internal const string projectResourcePathPrefix_ConvertTo1_51_09 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_51_09.ProjectUpdateScripts.";

        /// <summary>
        /// Equals the three OnConversionStepCompletedInternal calls made by the method below.
        /// </summary>
        internal const int projectStepCount = 3;

        #endregion

        internal static void PerformProjectConversion1_51_08To1_51_09(IDBConversionInformation sqlConversionInformation)
        {
            // PreSync runs first. Because nothing catches exceptions, a failure here stops the
            // method before Synchronization or PostSync can run.
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, Conversion_1_51_09.projectResourcePathPrefix_ConvertTo1_51_09 + "PreSync.sql");

            DatabaseVersionManager.OnConversionStepCompletedInternal();

            // This runs only after PreSync has succeeded and been reported; it is the second of
            // the three counted steps.
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, Conversion_1_51_09.projectResourcePathPrefix_ConvertTo1_51_09 + "Synchronization.sql");

            DatabaseVersionManager.OnConversionStepCompletedInternal();

            // This is the last stage. Its report brings the completed count to three, matching
            // projectStepCount.
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, Conversion_1_51_09.projectResourcePathPrefix_ConvertTo1_51_09 + "PostSync.sql");

            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

    }
}
