/*
 * Moves a project database from 1.48.73 to 1.48.74 with a single embedded script, then reports the
 * step completed.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework.Exceptions;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_48_74
    {
        /// <summary>
        /// This prefix plus Synchronization.sql names the embedded resource; the trailing dot joins
        /// the two parts.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_48_74 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_48_74.ProjectUpdateScripts.";
        internal const int projectStepCount = 1;

        internal static void PerformProjectConversion1_48_73To1_48_74(IDBConversionInformation sqlConversionInformation)
        {
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation,
                projectResourcePathPrefix_ConvertTo1_48_74 + "Synchronization.sql");
            // Runs only after the script returns normally, so progress counts finished scripts
            // only.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }
}
