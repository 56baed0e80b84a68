/*
 * Upgrades a project database from 1.99.01 to 1.99.02 by executing one embedded synchronization
 * script and reporting one completed step.
 */
using System.Data.Common;

using Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_99_02
    {
        /// <summary>
        /// Combined with the file name to locate the embedded script.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_99_02 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_99_02.ProjectUpdateScripts.";

        /// <summary>
        /// One reported step for one script.
        /// </summary>
        internal const int projectStepCount = ( 1 );
        
        #region PerformProjectConversion

        internal static void PerformProjectConversion1_99_01To1_99_02(IDBConversionInformation sqlConversionInformation)
        {
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_99_02 + "Synchronization.sql");
            // Reported only once the script call has returned, so the progress count never gets
            // ahead of the work.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

        #endregion
    }
}
