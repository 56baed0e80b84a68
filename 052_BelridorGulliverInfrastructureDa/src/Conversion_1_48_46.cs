/*
 * Moves a project database from 1.48.45 to 1.48.46 by executing one embedded script and then
 * reporting one step done.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework.Exceptions;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_48_46
    {
        /// <summary>
        /// Appending Synchronization.sql to this prefix yields the resource name read by the script
        /// runner.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_48_46 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_48_46.ProjectUpdateScripts.";
        internal const int projectStepCount = 1;

        internal static void PerformProjectConversion1_48_45To1_48_46(IDBConversionInformation sqlConversionInformation)
        {
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation,
                projectResourcePathPrefix_ConvertTo1_48_46 + "Synchronization.sql");
            // Reported after the script, never before it, so a failed script is not counted as
            // progress.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }
}
