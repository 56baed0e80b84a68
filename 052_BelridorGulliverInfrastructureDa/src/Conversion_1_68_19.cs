namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    using Belridor.Gulliver.Infrastructure.DatabaseFramework;

    /// <summary>
    /// The conversion steps for 1.68.18 to 1.68.19
    /// </summary>
    internal static class Conversion_1_68_19
    {
        #region Resource Path Names

        internal const string projectResourcePathPrefix_ConvertTo1_68_19 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_68_19.ProjectUpdateScripts.";

        #endregion Resource Path Names

        #region Step Count Definitions

        // The value of 2 refers to the end of the two Project Synchronization steps
        internal const int projectStepCount = 2;

        #endregion Step Count Definitions

        #region Project Conversion

        internal static void PerformProjectConversion1_68_18To1_68_19(IDBConversionInformation sqlConversionInformation)
        {
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_68_19 + "Synchronization.sql");

            DatabaseVersionManager.OnConversionStepCompletedInternal();

            // Conditional synchronization, only execute if the condition is met
            if (ConversionUtilities.ExecuteResourceAsScriptWithReturn(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_68_19 + "PreSync.sql"))
            {
                // Skipped when PreSync.sql returns false, leaving the database as the first script
                // left it.
                ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_68_19 + "Synchronization1.sql");
            }

            // Outside the if, so a run that skips Synchronization1.sql still reports its second
            // step and progress reaches 2.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

        #endregion Project Conversion
    }
}
