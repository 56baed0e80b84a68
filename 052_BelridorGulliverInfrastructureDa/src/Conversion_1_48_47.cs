/*
 * Upgrades a project database from 1.48.46 to 1.48.47 through one script step followed by a single
 * completion report.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework.Exceptions;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_48_47
    {
        internal const string projectResourcePathPrefix_ConvertTo1_48_47 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_48_47.ProjectUpdateScripts.";
        /// <summary>
        /// Set to 1 because the method reports exactly one completed step; change both together.
        /// </summary>
        internal const int projectStepCount = 1;

        internal static void PerformProjectConversion1_48_46To1_48_47(IDBConversionInformation sqlConversionInformation)
        {
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation,
                projectResourcePathPrefix_ConvertTo1_48_47 + "Synchronization.sql");
            // Reached only when the script call returns without throwing, which keeps the step
            // count accurate.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }
}
