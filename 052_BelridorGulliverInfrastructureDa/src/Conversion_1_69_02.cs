namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    using Belridor.Gulliver.Infrastructure.DatabaseFramework;

    /// <summary>
    /// The conversion steps for 1.69.01 to 1.69.02
    /// </summary>
    internal static class Conversion_1_69_02
    {
        #region Resource Path Names

        /// <summary>
        /// Prefix plus Synchronization.sql is the embedded resource executed below.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_69_02 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_69_02.ProjectUpdateScripts.";

        #endregion Resource Path Names

        #region Step Count Definitions

        // The value of 1 refers to the end of Project Synchronization step
        internal const int projectStepCount = 1;

        #endregion Step Count Definitions

        #region Project Conversion

        internal static void PerformProjectConversion1_69_01To1_69_02(IDBConversionInformation sqlConversionInformation)
        {
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_69_02 + "Synchronization.sql");

            // The only progress call, agreeing with projectStepCount of 1; reached only if the
            // script returns normally.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

        #endregion Project Conversion
    }
}
