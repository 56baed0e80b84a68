namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    using Belridor.Gulliver.Infrastructure.DatabaseFramework;

    /// <summary>
    /// The conversion steps for 1.69.02 to 1.69.03
    /// </summary>
    internal static class Conversion_1_69_03
    {
        #region Resource Path Names

        /// <summary>
        /// Dotted folder path for this version's project scripts; the name of each script file is
        /// appended to it.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_69_03 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_69_03.ProjectUpdateScripts.";

        #endregion Resource Path Names

        #region Step Count Definitions

        // The value of 1 refers to the end of Project Synchronization step
        internal const int projectStepCount = 1;

        #endregion Step Count Definitions

        #region Project Conversion

        internal static void PerformProjectConversion1_69_02To1_69_03(IDBConversionInformation sqlConversionInformation)
        {
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_69_03 + "Synchronization.sql");

            // Comes after the script so that progress reflects finished work; the one call here
            // matches projectStepCount.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

        #endregion Project Conversion
    }
}
