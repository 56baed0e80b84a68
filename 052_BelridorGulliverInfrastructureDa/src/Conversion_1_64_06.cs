/*
 * Runs the embedded Synchronization.sql that takes a project from 1.64.05 to 1.64.06, then signals
 * one completed step.
 */

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    /// <summary>
    /// Database 1.64.06
    /// Adding LumArea Capacitance Compensation properties
    /// </summary>
    internal static class Conversion_1_64_06
    {
        /// <summary>
        /// Appending the script file name after the trailing dot gives the full embedded resource
        /// name.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_64_06 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_64_06.ProjectUpdateScripts.";

        internal const int projectStepCount = 1;

        internal static void PerformProjectConversion1_64_05To1_64_06(IDBConversionInformation sqlConversionInformation)
        {
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, Conversion_1_64_06.projectResourcePathPrefix_ConvertTo1_64_06 + "Synchronization.sql");
            // Not reached if the script throws, since nothing here catches exceptions.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }
}
