/*
 * Upgrades a project database from 1.99.00 to 1.99.01: one embedded synchronization script runs,
 * then one step is reported as done.
 */
using System.Data.Common;

using Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_99_01
    {
        /// <summary>
        /// Resource name prefix; the script file name is appended to it.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_99_01 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_99_01.ProjectUpdateScripts.";
        /// <summary>
        /// Equals the number of completion reports made below, here one.
        /// </summary>
        internal const int projectStepCount = ( 1 ); // Synchronization.sql
        #region PerformProjectConversion
        internal static void PerformProjectConversion1_99_00To1_99_01(IDBConversionInformation sqlConversionInformation)
        {
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_99_01 + "Synchronization.sql");
            // Follows the script, so the report marks finished work.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
        #endregion
    }
}
