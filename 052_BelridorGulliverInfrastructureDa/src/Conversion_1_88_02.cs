using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    /// <summary>
    /// Module for Version 1.88.02
    /// </summary>
    internal static class Conversion_1_88_02
    {
        /// <summary>
        /// Project Resource Path
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_88_02 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_88_02.ProjectUpdateScripts.";

        /// <summary>
        /// Step count (or) Script file count
        /// </summary>
        internal const int projectStepCount = 3;

        /// <summary>
        /// Method to perform project conversion from Version 1.88.01 to 1.88.02
        /// </summary>
        /// <param name="sqlConversionInformation">Conversion information</param>
        internal static void PerformProjectConversion1_88_01To1_88_02(IDBConversionInformation sqlConversionInformation)
        {
            // New database element is introduced to store sensor connection information
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_88_02 + "AddSensorConnection" + ".sql");

            // Sync progress
            DatabaseVersionManager.OnConversionStepCompletedInternal();

            // New database element is introduced to store sensor settings information
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_88_02 + "AddSensorSettings" + ".sql");

            // Sync progress
            DatabaseVersionManager.OnConversionStepCompletedInternal();

            // Sproc - DeleteObjectByObject - common delete sproc for Component [switching leg local occupancy settings] and Entity [switching leg local occupancy settings]
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_88_02 + "DeleteObjectByObject" + ".sql");

            // Sync progress
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }
}
