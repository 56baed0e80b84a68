/*
 * Applies the 1.48.55 to 1.48.56 project upgrade by running one embedded script and reporting one
 * completed step afterwards.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework.Exceptions;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_48_56
    {
        /// <summary>
        /// Concatenated with Synchronization.sql below to name the embedded script resource; the
        /// trailing dot joins the two parts.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_48_56 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_48_56.ProjectUpdateScripts.";
        internal const int projectStepCount = 1;

        internal static void PerformProjectConversion1_48_55To1_48_56(IDBConversionInformation sqlConversionInformation)
        {
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation,
                projectResourcePathPrefix_ConvertTo1_48_56 + "Synchronization.sql");
            // Comes after the script so that only a finished script advances progress.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }
}
