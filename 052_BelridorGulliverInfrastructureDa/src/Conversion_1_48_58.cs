/*
 * Upgrades a project database from 1.48.57 to 1.48.58 by running one embedded script, then records
 * one completed step.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework.Exceptions;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_48_58
    {
        /// <summary>
        /// Appending Synchronization.sql after the trailing dot gives the full embedded resource
        /// name.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_48_58 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_48_58.ProjectUpdateScripts.";
        internal const int projectStepCount = 1;

        internal static void PerformProjectConversion1_48_57To1_48_58(IDBConversionInformation sqlConversionInformation)
        {
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation,
                projectResourcePathPrefix_ConvertTo1_48_58 + "Synchronization.sql");
            // Reached only when the script call does not throw, so progress reflects finished
            // scripts.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }
}
