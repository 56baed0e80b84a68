/*
 * Applies the 1.48.75 to 1.48.76 project upgrade by running one embedded script, then counting one
 * completed step.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework.Exceptions;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_48_76
    {
        /// <summary>
        /// The trailing dot lets Synchronization.sql be appended directly to form the resource
        /// name.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_48_76 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_48_76.ProjectUpdateScripts.";
        internal const int projectStepCount = 1;

        internal static void PerformProjectConversion1_48_75To1_48_76(IDBConversionInformation sqlConversionInformation)
        {
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation,
                projectResourcePathPrefix_ConvertTo1_48_76 + "Synchronization.sql");
            // Comes after the script so that only a successful script advances progress.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }
}
