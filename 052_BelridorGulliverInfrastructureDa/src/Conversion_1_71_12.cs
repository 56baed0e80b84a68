/*
 * Runs this version's Synchronization.sql against the project database and reports the single step
 * counted in projectStepCount. The resource is located by appending the file name to the
 * version-specific prefix.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    /// <summary>
    /// Conversions applicable to project SQL database
    /// </summary>
    static class Conversion_1_71_12
    {
        /// <summary>
        /// Resolves to the UpgradeTo_1_71_12 project script folder, so this script is distinct from
        /// other versions' Synchronization.sql.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_71_12 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_71_12.ProjectUpdateScripts.";
        //Don't forget to update this value if you are adding or removing any conversion steps.
        internal const int projectStepCount = 1;

        /// <summary>
        /// This method is responsible for doing conversion operations of project database, corresponding to this version
        /// </summary>
        /// <param name="sqlConversionInformation">Conversion information of the project SQL database in correct order</param>
        internal static void PerformProjectConversion1_71_11To1_71_12(IDBConversionInformation sqlConversionInformation)
        {
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_71_12 + "Synchronization.sql");
            // One report here keeps progress in line with projectStepCount of 1; a throwing script
            // skips it.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }
}
