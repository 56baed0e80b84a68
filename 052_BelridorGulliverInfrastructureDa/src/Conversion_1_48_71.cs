/*
 * Runs the embedded script that moves a project database from 1.48.70 to 1.48.71, then reports one
 * completed step.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework.Exceptions;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_48_71
    {
        /// <summary>
        /// Appending Synchronization.sql after the trailing dot yields the full embedded resource
        /// name.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_48_71 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_48_71.ProjectUpdateScripts.";
        internal const int projectStepCount = 1;

        internal static void PerformProjectConversion1_48_70To1_48_71(IDBConversionInformation sqlConversionInformation)
        {
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation,
                projectResourcePathPrefix_ConvertTo1_48_71 + "Synchronization.sql");
            // Follows the script so that a failing script is not reported as progress.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }
}
