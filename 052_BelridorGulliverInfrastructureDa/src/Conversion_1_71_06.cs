/*
 * Runs this version's Synchronization.sql against the project database and reports it as the one
 * conversion step counted in projectStepCount. The full resource name is the version-specific
 * prefix followed by the file name.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    /// <summary>
    /// Conversions applicable to project database
    /// </summary>
    static class Conversion_1_71_06
    {
        /// <summary>
        /// This prefix differs from the other conversions only by its version folder, which keeps
        /// same-named scripts separate.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_71_06 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_71_06.ProjectUpdateScripts.";

        //Don't forget to update this value if you are adding or removing any conversion steps.
        internal const int projectStepCount = 1;

        /// <summary>
        /// Combine operation conversion
        /// </summary>
        /// <param name="sqlConversionInformation">Conversion information of the project SQL database in correct order</param>
        internal static void PerformProjectConversion1_71_05To1_71_06(IDBConversionInformation sqlConversionInformation)
        {
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_71_06 + "Synchronization.sql");
            // This is reached only if the script completes without throwing.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }
}
