/*
 * Upgrades a project database from 1.94.03 to 1.94.04 by running one embedded script,
 * Synchronization.sql, through ConversionUtilities. It then reports a single completed step to
 * DatabaseVersionManager, which matches projectStepCount.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_94_04
    {
        #region Constants 

        /// <summary>
        /// Joined with "Synchronization.sql" this forms the full resource name. Without the
        /// trailing dot, the folder and the file name would run together.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_94_04 = @"Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_94_04.ProjectUpdateScripts.";

        internal const int projectStepCount = 1;

        #endregion

        #region Conversion Method

        internal static void PerformProjectConversion1_94_03To1_94_04(Belridor.Gulliver.Infrastructure.DatabaseFramework.IDBConversionInformation sqlConversionInformation)
        {
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_94_04 + "Synchronization.sql");
            DatabaseVersionManager.OnConversionStepCompletedInternal();

        }

        #endregion
    }
}
