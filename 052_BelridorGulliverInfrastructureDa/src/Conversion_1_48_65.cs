/*
 * Upgrades a project database from 1.48.64 to 1.48.65 by running one embedded script and then
 * recording one finished step.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework.Exceptions;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_48_65
    {
        /// <summary>
        /// The prefix ends with a dot so that Synchronization.sql completes the embedded resource
        /// name.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_48_65 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_48_65.ProjectUpdateScripts.";
        internal const int projectStepCount = 1;

        internal static void PerformProjectConversion1_48_64To1_48_65(IDBConversionInformation sqlConversionInformation)
        {
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation,
                projectResourcePathPrefix_ConvertTo1_48_65 + "Synchronization.sql");
            // Placed after the script so that progress advances only on success.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }
}
