namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    using Belridor.Gulliver.Infrastructure.DatabaseFramework;

    /// <summary>
    /// The conversion steps for 1.69.08 to 1.69.09
    /// </summary>
    internal static class Conversion_1_69_09
    {
        #region Resource Path Names

        /// <summary>
        /// Prefix shared by the scripts of the UpgradeTo_1_69_09 folder; Synchronization.sql is
        /// appended to it below.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_69_09 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_69_09.ProjectUpdateScripts.";

        #endregion Resource Path Names

        #region Step Count Definitions

        // The value of 1 refers to the end of Project Synchronization step
        internal const int projectStepCount = 1;

        #endregion Step Count Definitions

        #region Project Conversion

        internal static void PerformProjectConversion1_69_08To1_69_09(IDBConversionInformation sqlConversionInformation)
        {
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_69_09 + "Synchronization.sql");

            // The single progress report, in step with projectStepCount; an exception from the
            // script leaves it unreached.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

        #endregion Project Conversion
    }
}
