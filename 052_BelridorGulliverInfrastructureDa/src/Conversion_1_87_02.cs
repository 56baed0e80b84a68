using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    /// <summary>
    /// Module for Version 1.87.02
    /// </summary>
    internal static class Conversion_1_87_02
    {
        /// <summary>
        /// Project Resource Path
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_87_02 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_87_02.ProjectUpdateScripts.";

        /// <summary>
        /// Step count (or) Script file count
        /// </summary>
        internal const int projectStepCount = 1;

        /// <summary>
        /// Method to perform project conversion from Version 1.87.01 to 1.87.02
        /// </summary>
        /// <param name="sqlConversionInformation">Conversion information</param>
        internal static void PerformProjectConversion1_87_01To1_87_02(IDBConversionInformation sqlConversionInformation)
        {
            // Fix inconsistency in some entity/device entries
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_87_02 + "Synchronization" + ".sql");

            // Sync progress
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }
}
