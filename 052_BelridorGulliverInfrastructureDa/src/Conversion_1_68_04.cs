namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    using Belridor.Gulliver.Infrastructure.DatabaseFramework;

    /// <summary>
    /// The conversion steps for 1.68.3 to 1.68.4
    /// </summary>
    internal static class Conversion_1_68_04
    {
        #region Resource Path Names

        internal const string projectResourcePathPrefix_ConvertTo1_68_04 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_68_04.ProjectUpdateScripts.";

        #endregion Resource Path Names

        #region Step Count Definitions

        // The value of 1 refers to the end of Project Synchronization step
        internal const int projectStepCount = 1;

        #endregion Step Count Definitions

        #region Project Conversion

        /// <summary>
        /// The conversion information only flows through to the script runner; nothing else in this
        /// step reads it.
        /// </summary>
        internal static void PerformProjectConversion1_68_03To1_68_04(IDBConversionInformation sqlConversionInformation)
        {
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_68_04 + "Synchronization.sql");

            // Keep one call here per unit in projectStepCount; this single call matches the value
            // 1 above.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

        #endregion Project Conversion
    }
}
