namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    using Belridor.Gulliver.Infrastructure.DatabaseFramework;

    /// <summary>
    /// The conversion steps for 1.68.10 to 1.68.11
    /// </summary>
    internal static class Conversion_1_68_11
    {
        #region Resource Path Names

        /// <summary>
        /// Namespace-style path of the UpgradeTo_1_68_11 script folder; each script is found by
        /// adding its file name.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_68_11 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_68_11.ProjectUpdateScripts.";

        #endregion Resource Path Names

        #region Step Count Definitions

        // The value of 1 refers to the end of Project Synchronization step
        internal const int projectStepCount = 1;

        #endregion Step Count Definitions

        #region Project Conversion

        internal static void PerformProjectConversion1_68_10To1_68_11(IDBConversionInformation sqlConversionInformation)
        {
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_68_11 + "Synchronization.sql");

            // The only progress report here, in line with projectStepCount of 1; skipped if the
            // script throws.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

        #endregion Project Conversion
    }
}
