/*
 * Upgrades a project database from 1.48.50 to 1.48.51 using one embedded script, then reports the
 * step as completed.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework.Exceptions;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_48_51
    {
        /// <summary>
        /// This prefix plus Synchronization.sql gives the full embedded resource name; the trailing
        /// dot separates the two parts.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_48_51 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_48_51.ProjectUpdateScripts.";
        internal const int projectStepCount = 1;

        internal static void PerformProjectConversion1_48_50To1_48_51(IDBConversionInformation sqlConversionInformation)
        {
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation,
                projectResourcePathPrefix_ConvertTo1_48_51 + "Synchronization.sql");
            // Placed after the script so that a script exception leaves the step unreported.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }
}
