/*
 * Upgrades a project database from 1_78_04 to 1_78_05 by running one bundled synchronization
 * script and then reporting the completed step. The constants use the string and int keywords,
 * which name the same types as String and Int32 in the other conversion classes.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    /// <summary>
    /// Represents the conversion for 1_78_05 package.
    /// </summary>
    internal static class Conversion_1_78_05
    {
        /// <summary>
        /// Project resource path prefix for 1_78_05 package.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_78_05 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_78_05.ProjectUpdateScripts.";
        /// <summary>
        /// Project step count for 1_78_05 package.
        /// </summary>
        internal const int projectStepCount = 1;

        /// <summary>
        /// Performs the project conversion from 1_78_04 to 1_78_05 version.
        /// </summary>
        /// <param name="sqlConversionInformation">An object of type IDBConversionInformation that represents the conversion information.</param>
        internal static void PerformProjectConversion1_78_04To1_78_05(IDBConversionInformation sqlConversionInformation)
        {
            // The resource name begins with the class prefix. An exception here propagates and
            // skips the step report.
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_78_05.ProjectUpdateScripts.Synchronization.sql");
            // Reached only after the script has run to completion.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }
}
