/*
 * Runs this version's SmartLamp.sql against the project database and reports it as the one step
 * counted in projectStepCount. The resource name is the version prefix followed by the script's
 * file name.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    /// <summary>
    /// Conversions applicable to project SQL database
    /// </summary>
    static class Conversion_1_71_15
    {
        /// <summary>
        /// Resolves to the UpgradeTo_1_71_15 project folder, so this SmartLamp.sql is not the one
        /// used by the 1_71_10 or 1_71_14 conversions.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_71_15 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_71_15.ProjectUpdateScripts.";
        //Don't forget to update this value if you are adding or removing any conversion steps.
        internal const int projectStepCount = 1;

        /// <summary>
        /// This method is responsible for doing conversion operations of project database, corresponding to this version
        /// </summary>
        /// <param name="sqlConversionInformation">Conversion information of the project SQL database in correct order</param>
        internal static void PerformProjectConversion1_71_14To1_71_15(IDBConversionInformation sqlConversionInformation)
        {
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_71_15 + "SmartLamp.sql");
            // One report here matches projectStepCount of 1, and it happens only after the script
            // returns.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }
}
