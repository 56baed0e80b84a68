namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    using Belridor.Gulliver.Infrastructure.DatabaseFramework;

    /// <summary>
    /// The conversion steps for 1.68.6 to 1.68.7
    /// </summary>
    internal static class Conversion_1_68_07
    {
        #region Resource Path Names

        internal const string projectResourcePathPrefix_ConvertTo1_68_07 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_68_07.ProjectUpdateScripts.";

        #endregion Resource Path Names

        #region Step Count Definitions

        // The value of 2 refers to the end of the two Project Synchronization steps
        internal const int projectStepCount = 2;

        #endregion Step Count Definitions

        #region Project Conversion

        internal static void PerformProjectConversion1_68_06To1_68_07(IDBConversionInformation sqlConversionInformation)
        {
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_68_07 + "Synchronization.sql");

            DatabaseVersionManager.OnConversionStepCompletedInternal();

            // Runs only after the first script and its report, so the second script works on the
            // schema the first one left.
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_68_07 + "Synchronization2.sql");

            // Second and last report; if this method gains or loses a report, projectStepCount
            // must change with it.
            DatabaseVersionManager.OnConversionStepCompletedInternal();            
        }

        #endregion Project Conversion
    }
}
