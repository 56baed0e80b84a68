/*
 * Upgrades a project database from 1.48.71 to 1.48.72 by executing one embedded script and
 * recording one step.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework.Exceptions;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_48_72
    {
        internal const string projectResourcePathPrefix_ConvertTo1_48_72 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_48_72.ProjectUpdateScripts.";
        /// <summary>
        /// Matches the number of completion reports made by the method below, which is one.
        /// </summary>
        internal const int projectStepCount = 1;

        internal static void PerformProjectConversion1_48_71To1_48_72(IDBConversionInformation sqlConversionInformation)
        {
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation,
                projectResourcePathPrefix_ConvertTo1_48_72 + "Synchronization.sql");
            // Skipped whenever the script call throws.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }
}
