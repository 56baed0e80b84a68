/*
 * Runs six embedded SQL scripts against the project database in two ordered groups, calling
 * OnConversionStepCompletedInternal after each group, which gives the two steps counted in
 * projectStepCount. Every resource name is this version's prefix plus a file name, so scripts that
 * share a file name with another version's scripts are still distinct resources.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    /// <summary>
    /// Conversions applicable to project database
    /// </summary>
    static class Conversion_1_71_03
    {
        internal const string projectResourcePathPrefix_ConvertTo1_71_03 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_71_03.ProjectUpdateScripts.";

        //Don't forget to update this value if you are adding or removing any conversion steps.
        internal const int projectStepCount = 2;

        /// <summary>
        /// Combine operation conversion
        /// </summary>
        /// <param name="sqlConversionInformation">Conversion information of the project SQL database in correct order</param>
        internal static void PerformProjectConversion1_71_02To1_71_03(IDBConversionInformation sqlConversionInformation)
        {
            // The four scripts in the first step run in the order listed, and the step is reported
            // only after the last of them returns.
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_71_03 + "AddEmitterController.sql");
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_71_03 + "Emitter.sql");
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_71_03 + "Update_del_Zone.sql");
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_71_03 + "Add_sel_SmartLampsInFixture.sql");
            DatabaseVersionManager.OnConversionStepCompletedInternal();

            // The second step begins with Synchronization.sql and ends with a reworked
            // Update_del_ObjectByObject.sql. Both run only after every first-step script has
            // finished.
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_71_03 + "Synchronization.sql");
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_71_03 + "Update_del_ObjectByObject.sql");
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }
}
