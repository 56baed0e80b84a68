/*
 * Runs one embedded script to move a project database from 1.48.52 to 1.48.53 and then counts one
 * step as finished.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework.Exceptions;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_48_53
    {
        internal const string projectResourcePathPrefix_ConvertTo1_48_53 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_48_53.ProjectUpdateScripts.";
        /// <summary>
        /// One script runs and one completion is reported below, so the value stays 1.
        /// </summary>
        internal const int projectStepCount = 1;

        internal static void PerformProjectConversion1_48_52To1_48_53(IDBConversionInformation sqlConversionInformation)
        {
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation,
                projectResourcePathPrefix_ConvertTo1_48_53 + "Synchronization.sql");
            // Reached only once the script call has returned without an exception.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }
}
