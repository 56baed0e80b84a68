namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    using Belridor.Gulliver.Infrastructure.DatabaseFramework;

    /// <summary>
    /// The conversion steps for 1.68.15 to 1.68.16
    /// </summary>
    internal static class Conversion_1_68_16
    {
        #region Resource Path Names

        /// <summary>
        /// Prefix for embedded script names; the file name is appended with no extra separator.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_68_16 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_68_16.ProjectUpdateScripts.";

        #endregion Resource Path Names

        #region Step Count Definitions

        // The value of 1 refers to the end of Project Synchronization step
        internal const int projectStepCount = 1;

        #endregion Step Count Definitions

        #region Project Conversion

        /// <summary>
        /// Has no branches, so a run that does not throw always reports exactly one step, matching
        /// projectStepCount of 1.
        /// </summary>
        internal static void PerformProjectConversion1_68_15To1_68_16(IDBConversionInformation sqlConversionInformation)
        {
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_68_16 + "Synchronization.sql");

            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

        #endregion Project Conversion
    }
}
