/*
 * Upgrades a project database from 1.48.76 to 1.48.77 with a single embedded script and one
 * progress report afterwards.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework.Exceptions;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_48_77
    {
        internal const string projectResourcePathPrefix_ConvertTo1_48_77 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_48_77.ProjectUpdateScripts.";
        /// <summary>
        /// Equals the single completion report below; keep the two in step.
        /// </summary>
        internal const int projectStepCount = 1;

        internal static void PerformProjectConversion1_48_76To1_48_77(IDBConversionInformation sqlConversionInformation)
        {
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation,
                projectResourcePathPrefix_ConvertTo1_48_77 + "Synchronization.sql");
            // Reached only once the script call has returned without throwing.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }
}
