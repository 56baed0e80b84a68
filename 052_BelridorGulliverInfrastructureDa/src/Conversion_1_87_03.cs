using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    /// <summary>
    /// Module for Version 1.87.03
    /// </summary>
    internal static class Conversion_1_87_03
    {
        /// <summary>
        /// Project Resource Path
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_87_03 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_87_03.ProjectUpdateScripts.";

        /// <summary>
        /// Step count (or) Script file count
        /// </summary>
        internal const int projectStepCount = 3;

        /// <summary>
        /// Method to perform project conversion from Version 1.87.02 to 1.87.03
        /// </summary>
        /// <param name="sqlConversionInformation">Conversion information</param>
        internal static void PerformProjectConversion1_87_02To1_87_03(IDBConversionInformation sqlConversionInformation)
        {
            // Create virtual "myProjectSummaryView" based on Project and Settings table
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_87_03 + "MyProjectDetails" + ".sql");

            // Sync progress
            DatabaseVersionManager.OnConversionStepCompletedInternal();

            // Create virtual "myProjectObjectsMapView" to collective information of how many module created
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_87_03 + "MyProjectObjectsMap" + ".sql");

            // Sync progress
            DatabaseVersionManager.OnConversionStepCompletedInternal();

            // Sproc - DeleteObjectByObject - common delete sproc for Component [switching leg local occupancy settings] and Entity [switching leg local occupancy settings]
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_87_03 + "DeleteObjectByObject" + ".sql");

            // Sync progress
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }
}
