/*
 * Upgrades a project database from 1.48.53 to 1.48.54 with a single embedded script, followed by
 * one progress report.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework.Exceptions;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_48_54
    {
        /// <summary>
        /// The dot at the end lets Synchronization.sql be appended to form the resource name
        /// without an extra separator.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_48_54 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_48_54.ProjectUpdateScripts.";
        internal const int projectStepCount = 1;

        internal static void PerformProjectConversion1_48_53To1_48_54(IDBConversionInformation sqlConversionInformation)
        {
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation,
                projectResourcePathPrefix_ConvertTo1_48_54 + "Synchronization.sql");
            // Follows the script so that progress advances only after the script succeeds.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }
}
