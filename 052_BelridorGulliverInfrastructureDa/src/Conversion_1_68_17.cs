namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    using Belridor.Gulliver.Infrastructure.DatabaseFramework;

    /// <summary>
    /// The conversion steps for 1.68.16 to 1.68.17
    /// </summary>
    internal static class Conversion_1_68_17
    {
        #region Resource Path Names

        // Per-db file paths
        internal const string CDSResourcePathPrefix_ConvertTo1_68_17 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_68_17.CDSUpdateScripts.";

        #endregion Resource Path Names

        #region Step Count Definitions

        // The value of 1 refers to the end of CDS Synchronization
        internal const int CDSStepCount = 1;

        #endregion Step Count Definitions

        #region CDS Conversion

        /// <summary>
        /// Uses CDSResourcePathPrefix, so the script is read from CDSUpdateScripts rather than
        /// ProjectUpdateScripts.
        /// </summary>
        internal static void PerformCDSConversion1_68_16To1_68_17(IDBConversionInformation sqlConversionInformation)
        {
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, CDSResourcePathPrefix_ConvertTo1_68_17 + "Synchronization.sql");

            // One report, matching CDSStepCount of 1; not reached if the script throws.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

        #endregion CDS Conversion
    }
}
