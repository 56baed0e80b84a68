/*
 * Upgrades a project database from 1.48.74 to 1.48.75 through one embedded script followed by one
 * completion report.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework.Exceptions;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_48_75
    {
        internal const string projectResourcePathPrefix_ConvertTo1_48_75 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_48_75.ProjectUpdateScripts.";
        /// <summary>
        /// Set to 1 because exactly one step is reported below; change both together.
        /// </summary>
        internal const int projectStepCount = 1;

        internal static void PerformProjectConversion1_48_74To1_48_75(IDBConversionInformation sqlConversionInformation)
        {
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation,
                projectResourcePathPrefix_ConvertTo1_48_75 + "Synchronization.sql");
            // Not reached if the script throws, leaving the step uncounted.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }
}
