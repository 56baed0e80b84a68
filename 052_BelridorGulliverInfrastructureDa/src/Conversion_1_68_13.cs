namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    using Belridor.Gulliver.Infrastructure.DatabaseFramework;

    /// <summary>
    /// The conversion steps for 1.68.12 to 1.68.13
    /// </summary>
    internal static class Conversion_1_68_13
    {
        #region Resource Path Names

        /// <summary>
        /// Trailing dot included, so prefix plus Synchronization.sql is the complete embedded
        /// resource name.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_68_13 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_68_13.ProjectUpdateScripts.";

        #endregion Resource Path Names

        #region Step Count Definitions

        // The value of 1 refers to the end of Project Synchronization step
        internal const int projectStepCount = 1;

        #endregion Step Count Definitions

        #region Project Conversion

        internal static void PerformProjectConversion1_68_12To1_68_13(IDBConversionInformation sqlConversionInformation)
        {
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_68_13 + "Synchronization.sql");

            // Placed after the script so that a failure there leaves this step unreported; the one
            // call matches projectStepCount.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

        #endregion Project Conversion
    }
}
