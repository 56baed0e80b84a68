using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    /// <summary>
    /// Module for Version 1.87.05
    /// </summary>
    internal static class Conversion_1_87_05
    {
        /// <summary>
        /// Project Resource Path
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_87_05 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_87_05.ProjectUpdateScripts.";

        /// <summary>
        /// Step count (or) Script file count
        /// </summary>
        internal const int projectStepCount = 3;

        /// <summary>
        /// Method to perform project conversion from Version 1.87.04 to 1.87.05
        /// </summary>
        /// <param name="sqlConversionInformation">Conversion information</param>
        internal static void PerformProjectConversion1_87_04To1_87_05(IDBConversionInformation sqlConversionInformation)
        {
            // New database element (Switchleg local occupancy settings) and entity (Emitter Local Occupancy Settings) are introduced to store local occupancy settings in the respective entities
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_87_05 + "EmitterLocalOccupancySettings" + ".sql");

            // Sync progress
            DatabaseVersionManager.OnConversionStepCompletedInternal();

            // New database element (Switchleg local occupancy settings) and entity (Emitter Local Occupancy Settings) are introduced to store local occupancy settings in the respective entities
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_87_05 + "SwitchlegLocalOccupancySettings" + ".sql");

            // Sync progress
            DatabaseVersionManager.OnConversionStepCompletedInternal();

            // Sproc - DeleteObjectByObject - common delete sproc for Component [switching leg local occupancy settings] and Entity [switching leg local occupancy settings]
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_87_05 + "DeleteObjectByObject" + ".sql");

            // Sync progress
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }
}
