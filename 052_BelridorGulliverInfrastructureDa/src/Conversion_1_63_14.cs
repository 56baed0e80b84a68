/*
 * Applies the 1.63.13 to 1.63.14 project upgrade through the shared conversion utilities as one
 * embedded Synchronization.sql run, followed by a single progress report.
 */

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    /// <summary>
    /// This is a change to enable 1-WAY and 2-WAY AM Occ Sensors to generate motion events.  It adds BehaviorTypeLine and DwellTime properties
    /// to the AccessorySensingProperties table. This should have been done in 1.62, but unfortunately was not.
    /// </summary>
    internal static class Conversion_1_63_14
    {
        internal const string            projectResourcePathPrefix_ConvertTo1_63_14 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_63_14.ProjectUpdateScripts.";

        /// <summary>
        /// Matches the one completion call in the method below.
        /// </summary>
        internal const int projectStepCount = 1;
        
        internal static void PerformProjectConversion1_63_13To1_63_14(IDBConversionInformation sqlConversionInformation)
        {
            // There is no try/catch here, so an exception from the script call propagates before
            // the step is reported complete.
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, Conversion_1_63_14.projectResourcePathPrefix_ConvertTo1_63_14 + "Synchronization.sql");
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }
}
