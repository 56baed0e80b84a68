/*
 * Moves a project database from 1.48.80 to 1.48.81 by running one embedded script, then reports
 * one completed step.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework.Exceptions;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_48_81
    {
        /// <summary>
        /// Appending Synchronization.sql after the trailing dot produces the full embedded resource
        /// name used below.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_48_81 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_48_81.ProjectUpdateScripts.";
        internal const int projectStepCount = 1;

        internal static void PerformProjectConversion1_48_80To1_48_81(IDBConversionInformation sqlConversionInformation)
        {
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation,
                projectResourcePathPrefix_ConvertTo1_48_81 + "Synchronization.sql");
            // Placed after the script, so a script exception leaves this step unreported.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }
}
