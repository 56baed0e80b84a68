namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    using Belridor.Gulliver.Infrastructure.DatabaseFramework;

    /// <summary>
    /// The conversion steps for 1.68.4 to 1.68.5
    /// </summary>
    internal static class Conversion_1_68_05
    {
        #region Resource Path Names

        internal const string projectResourcePathPrefix_ConvertTo1_68_05 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_68_05.ProjectUpdateScripts.";

        #endregion Resource Path Names

        #region Step Count Definitions

        // The value of 1 refers to the end of Project Synchronization step
        internal const int projectStepCount = 1;

        #endregion Step Count Definitions

        #region Project Conversion

        internal static void PerformProjectConversion1_68_04To1_68_05(IDBConversionInformation sqlConversionInformation)
        {
            // The resource name is the prefix plus the file, so here it ends in
            // UpgradeTo_1_68_05.ProjectUpdateScripts.Synchronization.sql.
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_68_05 + "Synchronization.sql");

            // Not reached if the script throws, so a failed run reports no progress.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

        #endregion Project Conversion
    }
}
