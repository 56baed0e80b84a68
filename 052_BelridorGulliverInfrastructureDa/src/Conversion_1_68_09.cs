namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    using Belridor.Gulliver.Infrastructure.DatabaseFramework;

    /// <summary>
    /// The conversion steps for 1.68.8 to 1.68.9
    /// </summary>
    internal static class Conversion_1_68_09
    {
        #region Resource Path Names

        /// <summary>
        /// Prefix plus Synchronization.sql gives the resource name used below.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_68_09 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_68_09.ProjectUpdateScripts.";

        #endregion Resource Path Names

        #region Step Count Definitions

        // The value of 1 refers to the end of Project Synchronization step
        internal const int projectStepCount = 1;

        #endregion Step Count Definitions

        #region Project Conversion

        /// <summary>
        /// Any exception from the script runner passes straight out of this method, before progress
        /// is reported.
        /// </summary>
        internal static void PerformProjectConversion1_68_08To1_68_09(IDBConversionInformation sqlConversionInformation)
        {
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_68_09 + "Synchronization.sql");

            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

        #endregion Project Conversion
    }
}
