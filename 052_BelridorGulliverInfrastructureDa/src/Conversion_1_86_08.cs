using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    /// <summary>
    /// Module for Version 1.86.08
    /// </summary>
    internal static class Conversion_1_86_08
    {
        /// <summary>
        /// Project Resource Path
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_86_08 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_86_08.ProjectUpdateScripts.";

        /// <summary>
        /// Step count (or) Script file count
        /// </summary>
        internal const int projectStepCount = 1;

        /// <summary>
        /// Method to perform project conversion from Version 1.86.07 to 1.86.08
        /// </summary>
        /// <param name="sqlConversionInformation">Conversion information</param>
        internal static void PerformProjectConversion1_86_07To1_86_08(IDBConversionInformation sqlConversionInformation)
        {
            // A new database element is introduced to store common behaviour for switched load
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_86_08 + "Synchronization" + ".sql");

            // Sync progress
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }
}
