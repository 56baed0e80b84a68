namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    using Belridor.Gulliver.Infrastructure.DatabaseFramework;

    /// <summary>
    /// The conversion steps for 1.68.14 to 1.68.15
    /// </summary>
    internal static class Conversion_1_68_15
    {
        #region Resource Path Names

        /// <summary>
        /// Each script name in this step is this prefix plus its file name, such as the
        /// Synchronization.sql used below.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_68_15 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_68_15.ProjectUpdateScripts.";

        #endregion Resource Path Names

        #region Step Count Definitions

        // The value of 1 refers to the end of Project Synchronization step
        internal const int projectStepCount = 1;

        #endregion Step Count Definitions

        #region Project Conversion

        internal static void PerformProjectConversion1_68_14To1_68_15(IDBConversionInformation sqlConversionInformation)
        {
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_68_15 + "Synchronization.sql");

            // Reported only after the script returns; there is one call here, as projectStepCount
            // of 1 says.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

        #endregion Project Conversion
    }
}
