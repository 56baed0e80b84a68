/*
 * Moves a project database from 1.48.59 to 1.48.60 by executing one embedded script, then counting
 * one completed step.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework.Exceptions;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_48_60
    {
        /// <summary>
        /// Adding Synchronization.sql to this dotted prefix forms the resource name passed to the
        /// script runner.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_48_60 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_48_60.ProjectUpdateScripts.";
        internal const int projectStepCount = 1;

        internal static void PerformProjectConversion1_48_59To1_48_60(IDBConversionInformation sqlConversionInformation)
        {
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation,
                projectResourcePathPrefix_ConvertTo1_48_60 + "Synchronization.sql");
            // Comes after the script, so a script that throws leaves this step unreported.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }
}
