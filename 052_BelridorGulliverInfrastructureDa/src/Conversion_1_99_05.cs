/*
 * Upgrades a project database from 1.99.04 to 1.99.05: the embedded synchronization script runs
 * first, then one completed step is reported.
 */
using System.Data.Common;

using Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_99_05
    {
        /// <summary>
        /// Appending the script file name to this prefix yields the embedded resource name.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_99_05 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_99_05.ProjectUpdateScripts.";

        /// <summary>
        /// One step, matching the one report below.
        /// </summary>
        internal const int projectStepCount = ( /* Synchronization.sql */ 1 );

        #region PerformProjectConversion

        internal static void PerformProjectConversion1_99_04To1_99_05(IDBConversionInformation sqlConversionInformation)
        {
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_99_05 + "Synchronization.sql");
            // Reported after the script call returns, closing this conversion.
            DatabaseVersionManager.OnConversionStepCompletedInternal();            
        }

        #endregion

    }
}
