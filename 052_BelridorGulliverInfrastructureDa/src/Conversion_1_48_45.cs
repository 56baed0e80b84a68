/*
 * Runs the one embedded Synchronization.sql script that moves a project database from 1.48.44 to
 * 1.48.45, then counts one completed step.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework.Exceptions;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_48_45
    {
        internal const string projectResourcePathPrefix_ConvertTo1_48_45 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_48_45.ProjectUpdateScripts.";
        /// <summary>
        /// Equals the number of completion reports in the method below, so keep the two in step
        /// when scripts are added.
        /// </summary>
        internal const int projectStepCount = 1;

        internal static void PerformProjectConversion1_48_44To1_48_45(IDBConversionInformation sqlConversionInformation)
        {
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation,
                projectResourcePathPrefix_ConvertTo1_48_45 + "Synchronization.sql");
            // Skipped when the script call throws, so progress counts only scripts that finished.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }
}
