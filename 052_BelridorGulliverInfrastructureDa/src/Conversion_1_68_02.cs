namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    using Belridor.Gulliver.Infrastructure.DatabaseFramework;

    /// <summary>
    /// The conversion steps for 1.68.1 to 1.68.2
    /// </summary>
    internal static class Conversion_1_68_02
    {
        #region Resource Path Names

        internal const string projectResourcePathPrefix_ConvertTo1_68_02 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_68_02.ProjectUpdateScripts.";

        #endregion Resource Path Names

        #region Step Count Definitions

        // The value of 1 refers to the end of Project Synchronization step
        internal const int projectStepCount = 1;

        #endregion Step Count Definitions

        #region Project Conversion

        /// <summary>
        /// Takes the conversion information and passes it unchanged to the script runner.
        /// </summary>
        internal static void PerformProjectConversion1_68_01To1_68_02(IDBConversionInformation sqlConversionInformation)
        {
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_68_02 + "Synchronization.sql");

            // Runs only once the script call has returned, so if the script throws, no progress is
            // reported for this step.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

        #endregion Project Conversion
    }
}
