namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    using Belridor.Gulliver.Infrastructure.DatabaseFramework;

    /// <summary>
    /// The conversion steps for 1.68.7 to 1.68.8
    /// </summary>
    internal static class Conversion_1_68_08
    {
        #region Resource Path Names

        /// <summary>
        /// Dotted resource path of this step's ProjectUpdateScripts folder; the script file name is
        /// appended to it without a separator.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_68_08 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_68_08.ProjectUpdateScripts.";

        #endregion Resource Path Names

        #region Step Count Definitions

        // The value of 1 refers to the end of Project Synchronization step
        internal const int projectStepCount = 1;

        #endregion Step Count Definitions

        #region Project Conversion

        internal static void PerformProjectConversion1_68_07To1_68_08(IDBConversionInformation sqlConversionInformation)
        {
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_68_08 + "Synchronization.sql");

            // One report per run, matching projectStepCount of 1; a throwing script skips it.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

        #endregion Project Conversion
    }
}
