/*
 * Upgrades a project database from 1.68.0 to 1.68.1: one embedded SQL script runs with the given
 * conversion information, then one finished step is reported to DatabaseVersionManager.
 */
namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    using Belridor.Gulliver.Infrastructure.DatabaseFramework;

    /// <summary>
    /// The conversion steps for 1.68.0 to 1.68.1
    /// </summary>
    internal static class Conversion_1_68_01
    {
        #region Resource Path Names

        /// <summary>
        /// Ends in a dot so a file name can be appended directly; for example, this prefix plus
        /// Synchronization.sql names the embedded resource that runs below.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_68_01 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_68_01.ProjectUpdateScripts.";

        #endregion Resource Path Names

        #region Step Count Definitions

        // The value of 1 refers to the end of Project Synchronization step
        internal const int projectStepCount = 1;

        #endregion Step Count Definitions

        #region Project Conversion

        internal static void PerformProjectConversion1_68_00To1_68_01(IDBConversionInformation sqlConversionInformation)
        {
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_68_01 + "Synchronization.sql");

            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

        #endregion Project Conversion
    }
}
