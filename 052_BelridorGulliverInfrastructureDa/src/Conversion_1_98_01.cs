/*
 * Upgrades a project database from 1.98.00 to 1.98.01 by running its embedded synchronization
 * script and then reporting one completed step.
 */
using System.Data.Common;

using Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_98_01
    {
        /// <summary>
        /// Prefix for this version's embedded scripts; the file name is appended to form the
        /// resource name.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_98_01 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_98_01.ProjectUpdateScripts.";

        /// <summary>
        /// One step, for the single script run below.
        /// </summary>
        internal const int projectStepCount = ( 1 );

        #region PerformProjectConversion

        internal static void PerformProjectConversion1_98_00To1_98_01(IDBConversionInformation sqlConversionInformation)
        {            
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_98_01 + "Synchronization.sql");
            // Reported after the script call returns.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

        #endregion
    }
}
