/*
 * Moves a project from 1.63.11 to 1.63.12 by running the embedded Synchronization.sql script and
 * reporting one completed step afterwards.
 */

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_63_12
    {
        internal const string            projectResourcePathPrefix_ConvertTo1_63_12 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_63_12.ProjectUpdateScripts.";

        /// <summary>
        /// One step, matching the single completion call in the method below.
        /// </summary>
        internal const int projectStepCount = 1;

        internal static void PerformProjectConversion1_63_11To1_63_12(IDBConversionInformation sqlConversionInformation)
        {
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, Conversion_1_63_12.projectResourcePathPrefix_ConvertTo1_63_12 + "Synchronization.sql");
            // Progress is reported only after the script call returns.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }
}
