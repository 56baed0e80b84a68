/*
 * Runs one embedded script for the 1.48.63 to 1.48.64 project upgrade, then reports one step as
 * completed.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework.Exceptions;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_48_64
    {
        internal const string projectResourcePathPrefix_ConvertTo1_48_64 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_48_64.ProjectUpdateScripts.";
        internal const int projectStepCount = 1;

        internal static void PerformProjectConversion1_48_63To1_48_64(IDBConversionInformation sqlConversionInformation)
        {
            // The flag this call returns is not examined, so the step is reported whenever the
            // call returns without throwing.
            ConversionUtilities.ExecuteResourceAsScriptWithReturn(sqlConversionInformation,
                projectResourcePathPrefix_ConvertTo1_48_64 + "Synchronization.sql");
            // Skipped only if the script call throws.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }
}
