namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    using Belridor.Gulliver.Infrastructure.DatabaseFramework;

    /// <summary>
    /// The conversion steps for 1.68.11 to 1.68.12
    /// </summary>
    internal static class Conversion_1_68_12
    {
        #region Resource Path Names

        /// <summary>
        /// Combined with a file name below to select the embedded script for this version.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_68_12 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_68_12.ProjectUpdateScripts.";

        #endregion Resource Path Names

        #region Step Count Definitions

        // The value of 1 refers to the end of Project Synchronization step
        internal const int projectStepCount = 1;

        #endregion Step Count Definitions

        #region Project Conversion

        /// <summary>
        /// Both calls run in order with no branching, so every run that returns normally reports
        /// exactly one step, as projectStepCount states.
        /// </summary>
        internal static void PerformProjectConversion1_68_11To1_68_12(IDBConversionInformation sqlConversionInformation)
        {
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_68_12 + "Synchronization.sql");

            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

        #endregion Project Conversion
    }
}
