/*
 * Upgrades a project database from 1.48.61 to 1.48.62 through a single script, then reports one
 * step complete.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework.Exceptions;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_48_62
    {
        internal const string projectResourcePathPrefix_ConvertTo1_48_62 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_48_62.ProjectUpdateScripts.";
        /// <summary>
        /// Matches the one completion report below; change both together when adding scripts.
        /// </summary>
        internal const int projectStepCount = 1;

        internal static void PerformProjectConversion1_48_61To1_48_62(IDBConversionInformation sqlConversionInformation)
        {
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation,
                projectResourcePathPrefix_ConvertTo1_48_62 + "Synchronization.sql");
            // Runs only if the script returned normally.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }
}
