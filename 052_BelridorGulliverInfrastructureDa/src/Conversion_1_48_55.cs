/*
 * Moves a project database from 1.48.54 to 1.48.55 by executing one embedded script, then reports
 * that step done.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework.Exceptions;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_48_55
    {
        internal const string projectResourcePathPrefix_ConvertTo1_48_55 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_48_55.ProjectUpdateScripts.";
        /// <summary>
        /// Must equal the number of completion reports the method makes, which is one here.
        /// </summary>
        internal const int projectStepCount = 1;

        internal static void PerformProjectConversion1_48_54To1_48_55(IDBConversionInformation sqlConversionInformation)
        {
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation,
                projectResourcePathPrefix_ConvertTo1_48_55 + "Synchronization.sql");
            // If the script call throws, this line is skipped and the step is not counted.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }
}
