namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    using Belridor.Gulliver.Infrastructure.DatabaseFramework;

    /// <summary>
    /// The conversion steps for 1.68.9 to 1.68.10
    /// </summary>
    internal static class Conversion_1_68_10
    {
        #region Resource Path Names

        /// <summary>
        /// Ends with ProjectUpdateScripts and a dot, so appending a bare file name such as
        /// Synchronization.sql forms the embedded resource name.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_68_10 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_68_10.ProjectUpdateScripts.";

        #endregion Resource Path Names

        #region Step Count Definitions

        // The value of 1 refers to the end of Project Synchronization step
        internal const int projectStepCount = 1;

        #endregion Step Count Definitions

        #region Project Conversion

        internal static void PerformProjectConversion1_68_09To1_68_10(IDBConversionInformation sqlConversionInformation)
        {
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_68_10 + "Synchronization.sql");

            // Called after the script so progress never runs ahead of the work done.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

        #endregion Project Conversion
    }
}
