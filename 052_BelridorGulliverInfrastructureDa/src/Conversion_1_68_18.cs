namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    using Belridor.Gulliver.Infrastructure.DatabaseFramework;

    /// <summary>
    /// The conversion steps for 1.68.17 to 1.68.18
    /// </summary>
    internal static class Conversion_1_68_18
    {
        #region Resource Path Names

        /// <summary>
        /// Dotted path of this version's ProjectUpdateScripts folder; adding Synchronization.sql
        /// yields the resource that runs below.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_68_18 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_68_18.ProjectUpdateScripts.";

        #endregion Resource Path Names

        #region Step Count Definitions

        // The value of 1 refers to the end of Project Synchronization step
        internal const int projectStepCount = 1;

        #endregion Step Count Definitions

        #region Project Conversion

        internal static void PerformProjectConversion1_68_17To1_68_18(IDBConversionInformation sqlConversionInformation)
        {
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_68_18 + "Synchronization.sql");

            // Follows the script so progress counts only completed work; there is one call, as
            // projectStepCount is 1.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

        #endregion Project Conversion
    }
}
