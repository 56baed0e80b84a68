using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    /// <summary>
    /// Module for Version 1.87.06
    /// </summary>
    internal static class Conversion_1_87_06
    {
        /// <summary>
        /// Project Resource Path
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_87_06 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_87_06.ProjectUpdateScripts.";

        /// <summary>
        /// Step count (or) Script file count
        /// </summary>
        internal const int projectStepCount = 3;

        /// <summary>
        /// Method to perform project conversion from Version 1.87.05 to 1.87.06
        /// </summary>
        /// <param name="sqlConversionInformation">Conversion information</param>
        internal static void PerformProjectConversion1_87_05To1_87_06(IDBConversionInformation sqlConversionInformation)
        {
            // Database element view updated to remove local occupancy settings from emitter element
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_87_06 + "MyProjectDetails" + ".sql");

            // Sync progress
            DatabaseVersionManager.OnConversionStepCompletedInternal();

            // Database element view updated to remove local occupancy settings from emitter element
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_87_06 + "MyProjectObjectsMap" + ".sql");

            // Sync progress
            DatabaseVersionManager.OnConversionStepCompletedInternal();

            // Sproc - DeleteObjectByObject - common delete sproc for Component [switching leg local occupancy settings] and Entity [switching leg local occupancy settings]
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_87_06 + "DeleteObjectByObject" + ".sql");

            // Sync progress
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }
}
