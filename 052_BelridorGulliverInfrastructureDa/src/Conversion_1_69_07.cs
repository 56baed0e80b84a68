namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    using Belridor.Gulliver.Infrastructure.DatabaseFramework;

    /// <summary>
    /// The conversion steps for 1.69.06 to 1.69.07
    /// </summary>
    internal static class Conversion_1_69_07
    {
        #region Resource Path Names

        /// <summary>
        /// Folder path, in embedded-resource form, of this version's ProjectUpdateScripts;
        /// Synchronization.sql is appended below.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_69_07 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_69_07.ProjectUpdateScripts.";

        #endregion Resource Path Names

        #region Step Count Definitions

        // The value of 1 refers to the end of Project Synchronization step
        internal const int projectStepCount = 1;

        #endregion Step Count Definitions

        #region Project Conversion

        internal static void PerformProjectConversion1_69_06To1_69_07(IDBConversionInformation sqlConversionInformation)
        {
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_69_07 + "Synchronization.sql");

            // Placed after the script, so progress never runs ahead of the work; the one call
            // matches projectStepCount.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

        #endregion Project Conversion
    }
}
