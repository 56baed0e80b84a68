/*
 * Upgrades a project database from 1.97.05 to 1.97.06 by running one embedded SQL script, then
 * reporting one finished step.
 */
using System.Data.Common;

using Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_97_06
    {
        /// <summary>
        /// Embedded resource name prefix; appending a script file name to it gives the full
        /// resource name.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_97_06 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_97_06.ProjectUpdateScripts.";

        /// <summary>
        /// Equals the one completion report made below.
        /// </summary>
        internal const int projectStepCount = ( 1 );

        #region PerformProjectConversion

        internal static void PerformProjectConversion1_97_05To1_97_06(IDBConversionInformation sqlConversionInformation)
        {
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_97_06 + "Synchronization.sql");
            // Runs only after the script call returns.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

        #endregion
    }
}
