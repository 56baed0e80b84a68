/*
 * Executes the embedded Synchronization.sql script for the 1.48.47 to 1.48.48 project upgrade,
 * then reports one finished step.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework.Exceptions;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_48_48
    {
        /// <summary>
        /// Ends with a dot, so the file name appended below completes the dotted embedded resource
        /// name.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_48_48 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_48_48.ProjectUpdateScripts.";
        internal const int projectStepCount = 1;

        internal static void PerformProjectConversion1_48_47To1_48_48(IDBConversionInformation sqlConversionInformation)
        {
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation,
                projectResourcePathPrefix_ConvertTo1_48_48 + "Synchronization.sql");
            // Comes after the script on purpose: an exception from the script skips this report.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }
}
