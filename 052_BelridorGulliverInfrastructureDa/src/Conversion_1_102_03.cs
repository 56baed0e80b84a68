/*
 * Advances the project schema one version by running the embedded Synchronization.sql for this
 * version, unconditionally, and reporting one finished step.
 */
using Belridor.Gulliver.Infrastructure.Configuration;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_102_03
    {
        #region constants

        internal const string projectResourcePathPrefix_ConvertTo1_102_03 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_102_03.ProjectUpdateScripts.";

        /// <summary>
        /// One step, equal to the single completion report in the method below.
        /// </summary>
        internal const int projectStepCount = 1;

        #endregion constants

        internal static void PerformProjectConversion1_102_02To1_102_03(IDBConversionInformation sqlConversionInformation)
        {
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, Conversion_1_102_03.projectResourcePathPrefix_ConvertTo1_102_03 + "Synchronization.sql");
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }
}
