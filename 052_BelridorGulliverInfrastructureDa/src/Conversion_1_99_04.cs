/*
 * Upgrades a project database from 1.99.03 to 1.99.04 by running one embedded synchronization
 * script and then reporting its step as completed.
 */
using System.Data.Common;

using Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_99_04
    {
        /// <summary>
        /// Prefix shared by this version's embedded scripts, joined with a file name to form a
        /// resource name.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_99_04 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_99_04.ProjectUpdateScripts.";

        /// <summary>
        /// Counts the single script run below.
        /// </summary>
        internal const int projectStepCount = ( /* Synchronization.sql */ 1 );

        #region PerformProjectConversion

        internal static void PerformProjectConversion1_99_03To1_99_04(IDBConversionInformation sqlConversionInformation)
        {
           ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_99_04 + "Synchronization.sql");
            // Comes after the script, so each report follows finished work.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

        #endregion

    }
}
