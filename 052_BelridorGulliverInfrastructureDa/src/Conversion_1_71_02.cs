/*
 * Runs one embedded SQL script against the project database and then reports it as the single
 * conversion step, matching projectStepCount of 1. The resource name is the version-specific
 * prefix followed by the script's file name.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    /// <summary>
    /// Conversions applicable to project database
    /// </summary>
    static class Conversion_1_71_02
    {
        /// <summary>
        /// Only the folder segment of this prefix differs from the other conversions, so a
        /// Synchronization.sql here resolves to a different resource from any other version's
        /// Synchronization.sql.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_71_02 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_71_02.ProjectUpdateScripts.";

        //Don't forget to update this value if you are adding or removing any conversion steps.
        internal const int projectStepCount = 1;

        /// <summary>
        /// Combine operation conversion
        /// </summary>
        /// <param name="sqlConversionInformation">Conversion information of
        /// the project SQL database in correct order</param>
        internal static void PerformProjectConversion1_71_01To1_71_02(IDBConversionInformation sqlConversionInformation)
        {
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_71_02 + "Synchronization.sql");
            // This completion is reported only if the script above returned without throwing.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }
}
