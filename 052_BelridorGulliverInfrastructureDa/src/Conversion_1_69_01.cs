namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    using Belridor.Gulliver.Infrastructure.DatabaseFramework;

    /// <summary>
    /// The conversion steps for 1.69.0 to 1.69.01
    /// </summary>
    internal static class Conversion_1_69_01
    {
        #region Resource Path Names

        /// <summary>
        /// Resource path of the UpgradeTo_1_69_01 ProjectUpdateScripts folder; script file names
        /// are appended directly after the final dot.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_69_01 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_69_01.ProjectUpdateScripts.";

        #endregion Resource Path Names

        #region Step Count Definitions

        // The value of 1 refers to the end of Project Synchronization step
        internal const int projectStepCount = 1;

        #endregion Step Count Definitions

        #region Project Conversion

        internal static void PerformProjectConversion1_69_0To1_69_01(IDBConversionInformation sqlConversionInformation)
        {
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_69_01 + "Synchronization.sql");

            // One report for the one script, matching projectStepCount; an exception from the
            // script prevents it.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

        #endregion Project Conversion
    }
}
