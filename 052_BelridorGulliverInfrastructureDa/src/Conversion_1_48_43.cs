/*
 * Upgrades a project database from 1.48.42 to 1.48.43 with a single script step, then reports that
 * step as completed.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework.Exceptions;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_48_43
    {
        /// <summary>
        /// The trailing dot lets a file name be appended directly, so this prefix plus
        /// Synchronization.sql forms the full embedded resource name.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_48_43 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_48_43.ProjectUpdateScripts.";
        internal const int projectStepCount = 1;

        internal static void PerformProjectConversion1_48_42To1_48_43(IDBConversionInformation sqlConversionInformation)
        {
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation,
                projectResourcePathPrefix_ConvertTo1_48_43 + "Synchronization.sql");
            // Runs only after the script call returns, so a script that throws leaves this step
            // uncounted.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }
}
