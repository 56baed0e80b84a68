/*
 * Runs this version's Update_del_Zone.sql against the project database and reports it as the
 * single step counted in projectStepCount. The resource name is the version prefix with the file
 * name appended.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    /// <summary>
    /// Conversions applicable to project database
    /// </summary>
    static class Conversion_1_71_16
    {
        /// <summary>
        /// The 1_71_03 conversion also has an Update_del_Zone.sql; this prefix selects the
        /// UpgradeTo_1_71_16 copy instead.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_71_16 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_71_16.ProjectUpdateScripts.";

        //Don't forget to update this value if you are adding or removing any conversion steps.
        internal const int projectStepCount = 1;

        /// <summary>
        /// Combine operation conversion
        /// </summary>
        /// <param name="sqlConversionInformation">Conversion information of the project SQL database in correct order</param>
        internal static void PerformProjectConversion1_71_15To1_71_16(IDBConversionInformation sqlConversionInformation)
        {
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_71_16 + "Update_del_Zone.sql");
            // This is reached only if the script returns without throwing.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }
}
