namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    using Belridor.Gulliver.Infrastructure.DatabaseFramework;

    /// <summary>
    /// The conversion steps for 1.69.07 to 1.69.08
    /// </summary>
    internal static class Conversion_1_69_08
    {
        #region Resource Path Names

        /// <summary>
        /// The final dot means a bare file name completes the embedded resource name.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_69_08 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_69_08.ProjectUpdateScripts.";

        #endregion Resource Path Names

        #region Step Count Definitions

        // The value of 1 refers to the end of Project Synchronization step
        internal const int projectStepCount = 1;

        #endregion Step Count Definitions

        #region Project Conversion

        /// <summary>
        /// Runs its two calls in fixed order with no branching; a normal return always reports
        /// exactly one step, as projectStepCount says.
        /// </summary>
        internal static void PerformProjectConversion1_69_07To1_69_08(IDBConversionInformation sqlConversionInformation)
        {
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_69_08 + "Synchronization.sql");

            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

        #endregion Project Conversion
    }
}
