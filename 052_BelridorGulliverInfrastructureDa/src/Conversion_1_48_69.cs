/*
 * Applies the 1.48.68 to 1.48.69 project upgrade by running one embedded script and then reporting
 * one completed step.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework.Exceptions;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_48_69
    {
        /// <summary>
        /// Joined with Synchronization.sql below; the trailing dot separates folder from file in
        /// the resource name.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_48_69 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_48_69.ProjectUpdateScripts.";
        internal const int projectStepCount = 1;

        internal static void PerformProjectConversion1_48_68To1_48_69(IDBConversionInformation sqlConversionInformation)
        {
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation,
                projectResourcePathPrefix_ConvertTo1_48_69 + "Synchronization.sql");
            // Reported after the script, so a script exception prevents the count.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }
}
