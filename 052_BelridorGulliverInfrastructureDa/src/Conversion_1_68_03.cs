namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    using Belridor.Gulliver.Infrastructure.DatabaseFramework;

    /// <summary>
    /// The conversion steps for 1.68.2 to 1.68.3
    /// </summary>
    internal static class Conversion_1_68_03
    {
        #region Resource Path Names

        /// <summary>
        /// The trailing dot lets a file name be appended as is, giving the embedded resource name
        /// of each script in this upgrade folder.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_68_03 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_68_03.ProjectUpdateScripts.";

        #endregion Resource Path Names

        #region Step Count Definitions

        // The value of 1 refers to the end of Project Synchronization step
        internal const int projectStepCount = 1;

        #endregion Step Count Definitions

        #region Project Conversion

        internal static void PerformProjectConversion1_68_02To1_68_03(IDBConversionInformation sqlConversionInformation)
        {
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_68_03 + "Synchronization.sql");

            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

        #endregion Project Conversion
    }
}
