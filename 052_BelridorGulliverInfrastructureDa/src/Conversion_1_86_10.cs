using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    /// <summary>
    /// Module for Version 1.86.10
    /// </summary>
    internal static class Conversion_1_86_10
    {
        /// <summary>
        /// Project Resource Path
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_86_10 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_86_10.ProjectUpdateScripts.";

        /// <summary>
        /// Step count (or) Script file count
        /// </summary>
        internal const int projectStepCount = 1;

        /// <summary>
        /// Method to perform project conversion from Version 1.86.09 to 1.86.10
        /// </summary>
        /// <param name="sqlConversionInformation">Conversion information</param>
        internal static void PerformProjectConversion1_86_09To1_86_10(IDBConversionInformation sqlConversionInformation)
        {
            // Project Version column added to InstallationUnitTemplateTagTable
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_86_10 + "Synchronization" + ".sql");

            // Sync progress
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }
}
