/*
 * Upgrades a project database from 1.99.02 to 1.99.03 with a single embedded synchronization
 * script followed by one progress report.
 */
using System.Data.Common;

using Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_99_03
    {
        /// <summary>
        /// Namespace-qualified prefix under which this version's update scripts are embedded.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_99_03 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_99_03.ProjectUpdateScripts.";

        /// <summary>
        /// Matches the one completion report below.
        /// </summary>
        internal const int projectStepCount = ( /* Synchronization.sql */ 1 );

        #region PerformProjectConversion

        internal static void PerformProjectConversion1_99_02To1_99_03(IDBConversionInformation sqlConversionInformation)
        {
            // The full resource name is this prefix plus the script file name.
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_99_03 + "Synchronization.sql");
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

        #endregion

    }
}
