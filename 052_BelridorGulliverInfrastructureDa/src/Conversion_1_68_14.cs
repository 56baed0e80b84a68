namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    using Belridor.Gulliver.Infrastructure.DatabaseFramework;

    /// <summary>
    /// The conversion steps for 1.68.13 to 1.68.14
    /// </summary>
    internal static class Conversion_1_68_14
    {
        #region Resource Path Names

        /// <summary>
        /// Resource path of the UpgradeTo_1_68_14 ProjectUpdateScripts folder, written with dots as
        /// embedded resource names are.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_68_14 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_68_14.ProjectUpdateScripts.";

        #endregion Resource Path Names

        #region Step Count Definitions

        // The value of 1 refers to the end of Project Synchronization step
        internal const int projectStepCount = 1;

        #endregion Step Count Definitions

        #region Project Conversion

        internal static void PerformProjectConversion1_68_13To1_68_14(IDBConversionInformation sqlConversionInformation)
        {
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_68_14 + "Synchronization.sql");

            // Single progress report, paired with projectStepCount of 1; it does not run if the
            // script throws.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

        #endregion Project Conversion
    }
}
