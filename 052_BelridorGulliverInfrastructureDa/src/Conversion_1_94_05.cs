/*
 * Upgrades a project database from 1.94.04 to 1.94.05 by executing the embedded
 * Synchronization.sql script once. It then signals one finished step to DatabaseVersionManager, as
 * projectStepCount declares.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_94_05
    {
        #region Constants 

        internal const string projectResourcePathPrefix_ConvertTo1_94_05 = @"Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_94_05.ProjectUpdateScripts.";

        internal const int projectStepCount = 1;

        #endregion

        #region Conversion Method

        /// <summary>
        /// The step is reported only after the script call returns. If the script throws, the
        /// exception propagates and no progress is reported for this conversion.
        /// </summary>
        internal static void PerformProjectConversion1_94_04To1_94_05(Belridor.Gulliver.Infrastructure.DatabaseFramework.IDBConversionInformation sqlConversionInformation)
        {
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_94_05 + "Synchronization.sql");
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

        #endregion
    }
}
