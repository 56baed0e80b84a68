/*
 * Upgrades a project database from 1.48.69 to 1.48.70 with one embedded script, then counts that
 * step as done.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework.Exceptions;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_48_70
    {
        internal const string projectResourcePathPrefix_ConvertTo1_48_70 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_48_70.ProjectUpdateScripts.";
        /// <summary>
        /// One script and one report below, hence 1; keep them equal.
        /// </summary>
        internal const int projectStepCount = 1;

        internal static void PerformProjectConversion1_48_69To1_48_70(IDBConversionInformation sqlConversionInformation)
        {
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation,
                projectResourcePathPrefix_ConvertTo1_48_70 + "Synchronization.sql");
            // Reached only when the script call returns without an exception.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }
}
