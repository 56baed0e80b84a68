namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    using Belridor.Gulliver.Infrastructure.DatabaseFramework;

    /// <summary>
    /// The conversion steps for 1.68.5 to 1.68.6
    /// </summary>
    internal static class Conversion_1_68_06
    {
        #region Resource Path Names

        /// <summary>
        /// Shared by every script name in this step; appending Synchronization.sql yields the full
        /// embedded resource name.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_68_06 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_68_06.ProjectUpdateScripts.";

        #endregion Resource Path Names

        #region Step Count Definitions

        // The value of 1 refers to the end of Project Synchronization step
        internal const int projectStepCount = 1;

        #endregion Step Count Definitions

        #region Project Conversion

        internal static void PerformProjectConversion1_68_05To1_68_06(IDBConversionInformation sqlConversionInformation)
        {
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_68_06 + "Synchronization.sql");

            // Kept after the script so progress advances only for work that has already run.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

        #endregion Project Conversion
    }
}
