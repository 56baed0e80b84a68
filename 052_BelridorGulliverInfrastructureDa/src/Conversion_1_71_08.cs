/*
 * Runs this version's Synchronization.sql against the project database and reports it as the
 * single step counted in projectStepCount. The resource name is the version prefix followed by the
 * script's file name.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    /// <summary>
    /// Conversions applicable to project database
    /// </summary>
    static class Conversion_1_71_08
    {
        /// <summary>
        /// Resolves to the UpgradeTo_1_71_08 project script folder, so this Synchronization.sql is
        /// separate from every other version's.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_71_08 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_71_08.ProjectUpdateScripts.";

        //Don't forget to update this value if you are adding or removing any conversion steps.
        internal const int projectStepCount = 1;

        /// <summary>
        /// Combine operation conversion
        /// </summary>
        /// <param name="sqlConversionInformation">Conversion information of the project SQL database in correct order</param>
        internal static void PerformProjectConversion1_71_07To1_71_08(IDBConversionInformation sqlConversionInformation)
        {
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_71_08 + "Synchronization.sql");
            // This is reached only if the script above returns normally.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }
}
