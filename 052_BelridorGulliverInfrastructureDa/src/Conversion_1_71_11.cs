/*
 * Runs this version's Synchronization.sql against the project database and reports it as one step,
 * in line with projectStepCount of 1. The resource name is built from the version prefix and the
 * file name.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    /// <summary>
    /// Conversions applicable to project SQL database
    /// </summary>
    static class Conversion_1_71_11
    {
        /// <summary>
        /// Resolves to the UpgradeTo_1_71_11 project script folder, which separates this
        /// Synchronization.sql from the identically named scripts of other versions.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_71_11 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_71_11.ProjectUpdateScripts.";
        //Don't forget to update this value if you are adding or removing any conversion steps.
        internal const int projectStepCount = 1;

        /// <summary>
        /// This method is responsible for doing conversion operations of project database, corresponding to this version
        /// </summary>
        /// <param name="sqlConversionInformation">Conversion information of the project SQL database in correct order</param>
        internal static void PerformProjectConversion1_71_10To1_71_11(IDBConversionInformation sqlConversionInformation)
        {
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_71_11 + "Synchronization.sql");
            // This is reported only after the script returns; an exception skips the report.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }
}
