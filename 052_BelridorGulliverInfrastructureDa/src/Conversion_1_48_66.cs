/*
 * Moves a project database from 1.48.65 to 1.48.66 with one embedded script, followed by one
 * completion report.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework.Exceptions;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_48_66
    {
        internal const string projectResourcePathPrefix_ConvertTo1_48_66 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_48_66.ProjectUpdateScripts.";
        /// <summary>
        /// Equals the single completion report below; raise both if another script is added.
        /// </summary>
        internal const int projectStepCount = 1;

        internal static void PerformProjectConversion1_48_65To1_48_66(IDBConversionInformation sqlConversionInformation)
        {
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation,
                projectResourcePathPrefix_ConvertTo1_48_66 + "Synchronization.sql");
            // Not reached if the script throws, so the step stays uncounted.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }
}
