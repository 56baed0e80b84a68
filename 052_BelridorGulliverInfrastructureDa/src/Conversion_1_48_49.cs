/*
 * Takes a project database from 1.48.48 to 1.48.49 by running one embedded script and then
 * recording one completed step.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework.Exceptions;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_48_49
    {
        internal const string projectResourcePathPrefix_ConvertTo1_48_49 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_48_49.ProjectUpdateScripts.";
        /// <summary>
        /// Matches the single OnConversionStepCompletedInternal call below; adding a script means
        /// raising this value.
        /// </summary>
        internal const int projectStepCount = 1;

        internal static void PerformProjectConversion1_48_48To1_48_49(IDBConversionInformation sqlConversionInformation)
        {
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation,
                projectResourcePathPrefix_ConvertTo1_48_49 + "Synchronization.sql");
            // Runs only if the script call returned, so a failing script is never reported as
            // done.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }
}
