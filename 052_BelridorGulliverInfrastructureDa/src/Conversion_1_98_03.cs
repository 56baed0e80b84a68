/*
 * Upgrades a project database from 1.98.02 to 1.98.03 by running one embedded synchronization
 * script, then signaling one completed step.
 */
using System.Data.Common;

using Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_98_03
    {
        /// <summary>
        /// Prefix of the embedded resource names for this version's scripts.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_98_03 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_98_03.ProjectUpdateScripts.";

        /// <summary>
        /// The inline note names the only script this count covers.
        /// </summary>
        internal const int projectStepCount = ( /* Synchronization.sql */ 1 );

        #region PerformProjectConversion

        internal static void PerformProjectConversion1_98_02To1_98_03(IDBConversionInformation sqlConversionInformation)
        {
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_98_03 + "Synchronization.sql");
            // Called after the script, so progress never runs ahead of it.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

        #endregion
    }
}
