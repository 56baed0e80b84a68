/*
 * Upgrades a project database from 1.48.56 to 1.48.57 in two steps: Synchronization.sql runs
 * first, then PostSync.sql, and each one is reported as completed as soon as it returns.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework.Exceptions;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_48_57
    {
        internal const string projectResourcePathPrefix_ConvertTo1_48_57 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_48_57.ProjectUpdateScripts.";
        /// <summary>
        /// Two, because the method reports two completed steps, one after each script; keep this
        /// value matching the number of reports.
        /// </summary>
        internal const int projectStepCount = 2;

        internal static void PerformProjectConversion1_48_56To1_48_57(IDBConversionInformation sqlConversionInformation)
        {
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation,
                projectResourcePathPrefix_ConvertTo1_48_57 + "Synchronization.sql");
            DatabaseVersionManager.OnConversionStepCompletedInternal();
            // PostSync.sql starts only after Synchronization.sql has returned and been counted, so
            // an exception in the first script means the second never runs.
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation,
                projectResourcePathPrefix_ConvertTo1_48_57 + "PostSync.sql");
            // Second and final report; if PostSync.sql throws, only one of the two steps is
            // counted.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }
}
