/*
 * Single-script upgrade step: executes the embedded Synchronization script for this version and
 * reports one completed step, with no product-type check.
 */
using Belridor.Gulliver.Infrastructure.Configuration;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_102_01
    {
        #region constants

        /// <summary>
        /// The prefix ends in "UpgradeTo_1_102_01.ProjectUpdateScripts.", so only the scripts under
        /// that version's folder are picked up.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_102_01 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_102_01.ProjectUpdateScripts.";

        internal const int projectStepCount = 1;

        #endregion constants

        internal static void PerformProjectConversion1_102_00To1_102_01(IDBConversionInformation sqlConversionInformation)
        {
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, Conversion_1_102_01.projectResourcePathPrefix_ConvertTo1_102_01 + "Synchronization.sql");
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }
}
